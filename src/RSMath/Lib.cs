/*
 * Two numeric helpers: the Euclidean distance between two vectors, and extraction of one decimal
 * digit from a number.
 */
using System;
using Microsoft.Xna.Framework;

namespace RenroZo.RSMath
{
    /// <summary>
    /// 数学系のライブラリ
    /// </summary>
    public class Lib
    {
        /// <summary>
        /// 二点間の距離を求める
        /// </summary>
        /// <param name="p1">比較対象１</param>
        /// <param name="p2">比較対象２</param>
        /// <returns>二点間の距離</returns>
        public static float Distance(Vector2 p1, Vector2 p2)
        {
            return (p2 - p1).Length();
        }

        public static int NumberAt(double n, double digit)
        {
            // Each step drops one decimal digit, so NumberAt(4725, 2) gives 472, then 47, and
            // returns 7. digit counts from 0 for the ones place and must be a whole number of zero
            // or more, because the loop stops only when it reaches exactly 0.
            while (digit-- != 0)
            {
                n = Math.Floor(n / 10);
            }
            return (int)(n % 10);
        }
    }
}
