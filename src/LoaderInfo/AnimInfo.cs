/*
 * Data holder with public fields only; nothing here computes or checks its values.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo
{
    public class AnimInfo
    {
        public int ImageID;
        public float X;
        public float Y;
        public float ScaleX;
        public float ScaleY;
        public float Rad;
        public int Filp;
        public float Alpha;
    }
}
