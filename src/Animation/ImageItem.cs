/*
 * Holds one animation frame: a texture, an index, and a rectangle that follows the texture's size.
 * Init sets all three, SetImage swaps only the texture and resizes, and Clone builds a new item
 * through Init.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace RenroZo.Animation
{
    /// <summary>
    /// アニメーションに使用するイメージ情報を格納するアイテム
    /// </summary>
    public class ImageItem : IDisposable
    {
        /// <summary>
        /// イメージ
        /// </summary>
        public Texture2D Texture;
        /// <summary>
        /// インデックス
        /// </summary>
        public int Index;

        /// <summary>
        /// 矩形サイズ情報
        /// </summary>
        public Rectangle Rect;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImageItem()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="image">アニメーションのイメージ</param>
        /// <param name="index">インデックス</param>
        public void Init(Texture2D image, int index)
        {
            this.Texture = image;
            this.Index = index;

            // Rectも更新
            if (image != null)
            {
                // Init always resets the rectangle to the origin, so any earlier X/Y offset is
                // lost. A null image leaves Rect as it was.
                this.Rect = new Rectangle(0, 0, image.Width, image.Height);
            }
        }

        /// <summary>
        /// アニメーションのイメージをセット
        /// </summary>
        /// <param name="image"></param>
        public void SetImage(Texture2D image)
        {
            this.Texture = image;

            // Rectも更新
            if (image != null)
            {
                // Only the width and height follow the new texture, so an existing X/Y offset in
                // Rect is kept. A null image leaves Rect untouched.
                this.Rect.Width = image.Width;
                this.Rect.Height = image.Height;
            }
        }

        public void Dispose()
        {
            // Only drops the reference. The texture object itself is not disposed here.
            this.Texture = null;
        }

        /// <summary>
        /// オブジェクトのクローン
        /// </summary>
        internal ImageItem Clone()
        {
            var im = new ImageItem();
            // The clone shares the same texture instance. Its Rect is rebuilt by Init at the
            // origin with the texture's size rather than copied from this item.
            im.Init(this.Texture, this.Index);
            return im;
        }
    }
}
