/*
 * Loaded data pairing an image file name with a Texture2D field.
 */
#region Using declarations
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace RenroZo.LoaderInfo
{
    public class ImageItemInfo
    {
        public string FileName;
        public Texture2D Image;
    }
}
