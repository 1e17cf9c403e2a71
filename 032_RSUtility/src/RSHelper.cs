/*
 * Lets callers pass managed arrays to the native DecodeMatrix by allocating its outputs and
 * pinning all four arrays with nested fixed blocks.
 */
namespace RSUtility
{
    public static class RSHelper
    {
        public static unsafe void DecodeMatrix(int k, int m, int w, int[] matrix, int[] erased,out int[] decoding_matrix, out int[] dm_ids)
        {
            // The outputs are sized here, for example 16 and 4 ints when k is 4.
            decoding_matrix = new int[k * k];
            dm_ids = new int[k];
            // A null or empty matrix or erased array is pinned as a null pointer.
            fixed (int* ptr = matrix)
            {
                fixed (int* erased_ptr = erased)
                {
                    fixed (int* decoding_ptr = decoding_matrix)
                    {
                        fixed (int* dm_ids_ptr = dm_ids)
                        {
                            RSCode.DecodeMatrix(k, m, w, ptr, erased_ptr, decoding_ptr, dm_ids_ptr);
                        }
                    }
                }
            }
        }
    }
}
