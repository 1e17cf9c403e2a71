/*
 * Declares stdcall bindings to native functions in RSCode.dll, loaded from an x86 subfolder. Every
 * entry point takes raw int and byte pointers, so callers must keep the buffers pinned for the
 * whole call; RSHelper does this for DecodeMatrix.
 */
using System.Runtime.InteropServices;

namespace RSUtility
{
    public class RSCode
    {
        /// <summary>
        /// This is const because attribute arguments must be compile-time constants, which lets it
        /// be joined into each DllImport path.
        /// </summary>
        const string pre = "x86";

        [DllImport(pre + "\\RSCode.dll", CallingConvention = CallingConvention.StdCall)]
        public unsafe extern static void CreateMatrix(int m, int k, int w, int* matrix);

        [DllImport(pre + "\\RSCode.dll", CallingConvention = CallingConvention.StdCall)]
        public unsafe extern static void Encode(int k, int m, int w, int* matrix, byte** data_ptrs, byte** coding_ptrs, int size);

        [DllImport(pre + "\\RSCode.dll", CallingConvention = CallingConvention.StdCall)]
        public unsafe extern static void Decode(int k, int m, int w, int* matrix, int row_k_ones, int* erasures,byte** data_ptrs, byte** coding_ptrs, int size);

        [DllImport(pre + "\\RSCode.dll", CallingConvention = CallingConvention.StdCall)]
        public unsafe extern static void DecodeMatrix(int k, int m, int w, int* matrix, int* erased, int* decoding_matrix, int* dm_ids);

        [DllImport(pre + "\\RSCode.dll", CallingConvention = CallingConvention.StdCall)]
        public unsafe extern static void MatrixDotprod(int k, int w, int* decoding_matrix, int* dm_ids, int dest_id, byte** data_ptrs, byte** coding_ptrs, int size);
    }
}
