/*
 * Data holder with public fields only; Rect starts as Rectangle.Empty, and the other fields keep
 * their type defaults until set.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo
{
    public class DropItemInfo
    {
        public string ImageKey;
        public Rectangle Rect = Rectangle.Empty;
        public int HP;
        public int MP;
        public int Exp;
        public int Atk;
        public string Effect;
        public string SoundKey_Use;
        public string SoundKey_LandAfter;
    }
}
