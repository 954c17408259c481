/*
 * Describes one image placed on a map: its type, image key, cell position, draw order, and the
 * flag conditions that control it.
 */
using System;
using Microsoft.Xna.Framework;

namespace RenroZo.Map
{
    public class MapImageInfo
    {
        public enum ImageType
        {
            /// <summary>
            /// These members have the values 0 and 1; the Type field below is stored as a plain
            /// int.
            /// </summary>
            BitmapObj, BitmapAnimationObj
        }

        /// <summary>描画するイメージのタイプ</summary>
        public int Type;
        public string ImageKey;
        /// <summary>マス単位</summary>
        public Point Position;
        public int ZIndex;
        /// <summary>フラグ条件</summary>
        public string[] Flags;
        /// <summary>フラグ処理を逆転するか</summary>
        public bool IsFlagReverse;
        /// <summary>オブジェクトのフラグ性質</summary>
        public int FlagType;

        public MapImageInfo()
        {

        }
    }
}
