/*
 * Holds one drawable part of an animation frame: an image plus position, rotation, flip, scale and
 * alpha. A new item starts with an empty ImageItem, which Init either fills from a texture or
 * replaces outright. Clone copies the transform values into a fresh item.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace RenroZo.Animation
{
    /// <summary>
    /// アニメーションの一要素
    /// </summary>
    public class AnimationItem : IDisposable
    {
        /// <summary>
        /// 表示するイメージのパス
        /// </summary>
        public ImageItem Image;

        public float X;
        public float Y;
        public float Rad;

        public SpriteEffects Flip;
        public Vector2 Scale;
        public float Alpha;

        public AnimationItem()
        {
            Image = new ImageItem();
        }

        public void Init(Texture2D image)
        {
            SetImage(image);
        }

        public void Init(ImageItem image)
        {
            Image = image;
        }

        public AnimationItem Clone()
        {
            var ret = new AnimationItem();

            // The clone gets the same ImageItem reference rather than a copy, so both items share
            // it.
            ret.Init(this.Image);
            ret.X = this.X;
            ret.Y = this.Y;
            ret.Rad = this.Rad;
            ret.Flip = this.Flip;
            ret.Scale = new Vector2(this.Scale.X, this.Scale.Y);
            ret.Alpha = this.Alpha;

            return ret;
        }

        public void Dispose()
        {
            this.Image = null;
        }

        public void SetImage(Texture2D image)
        {
            // The existing Index is passed back into ImageItem.Init, so replacing the texture
            // keeps the image's index.
            int index = -1;

            if (this.Image != null)
            {
                index = this.Image.Index;
            }

            this.Image.Init(image, index);
        }
    }
}
