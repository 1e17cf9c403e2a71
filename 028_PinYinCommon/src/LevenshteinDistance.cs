/*
 * Scores how alike two strings are on a 0 to 1 scale by filling the edit-distance table, where
 * each insert, delete or substitution costs 1, and scaling the final distance by the longer
 * length.
 */
using System;
using System.Linq;

namespace PinYinCommon
{
    /// <summary>
    /// 利用莱文斯坦距离计算原理，返回0-1之间的相似率
    /// </summary>
    public class LevenshteinDistance
    {

        public float Levenshtein(string str1, string str2)
        {
            int len1 = str1.Length;
            int len2 = str2.Length;
            int[,] dif = new int[len1 + 1, len2 + 1];
            int temp;
            for (int i = 0; i <= len1; i++)
            {
                dif[i, 0] = i;
            }
            for (int j = 0; j <= len2; j++)
            {
                dif[0, j] = j;
            }

            for (int i = 1; i <= len1; i++)
            {
                for (int j = 1; j <= len2; j++)
                {
                    if (str1[i - 1] == str2[j - 1])
                    {
                        temp = 0;
                    }
                    else
                    {
                        temp = 1;
                    }
                    dif[i, j] = Math.Min(dif[i - 1, j - 1] + temp, Math.Min(dif[i, j - 1] + 1, dif[i - 1, j] + 1));
                }
            }
            int maxLength = Math.Max(str1.Length, str2.Length);
            if (maxLength == 0)
            {
                return 1.0F;
            }
            // Two empty strings count as identical. Otherwise, for example, KITTEN vs SITTING has
            // distance 3, so the score is 1 - 3/7 ≈ 0.571. The score cannot go below 0 because the
            // distance never exceeds the longer length.
            return 1.0F - (float)dif[len1, len2] / maxLength;
        }

    }
}
