/*
 * A static image object. Init loads a texture into its animation item, sets bounds to the image
 * size anchored at bottom-center, and places the object. The two Draw overloads render it offset
 * by the camera position times CameraWeight. Dispose frees the animation item after the base
 * transform.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Camera;
using RenroZo.Animation;
using RenroZo.RSEffect;

namespace RenroZo.Display
{
    public class BitmapImageObj : BitmapObj
    {
        protected AnimationItem _AnimItem;

        public BitmapImageObj(Queue<BitmapObj> queue)
            : base(queue)
        {
            // Created once in the constructor so that each Init only reloads it.
            _AnimItem = new AnimationItem();
        }

        public void Init(Texture2D Image, float x, float y, float z, int z_index, float camera_weight)
        {
            _AnimItem.Init(Image);
            // The offset (-w/2, -h) makes X the horizontal center and Y the bottom edge. For
            // example, a 100x60 image at (300, 400) covers x 250..350 and y 340..400.
            Trans.SetOffestRect(new OffsetRect(Image.Width / -2,
                                                    Image.Height * -1,
                                                    Image.Width,
                                                    Image.Height));
            Trans.X = x;
            Trans.Y = y;
            Trans.Z = z;
            ZIndex = z_index;
            // A weight of 0 pins the image to the screen, 1 scrolls it fully with the camera, and
            // values in between give parallax.
            CameraWeight = camera_weight;
        }

        public override void Draw(Graphics g, Camera2D camera)
        {
            this.DrawBegin(g);

            // Left is X - camX*weight - w/2 and top is Y + Z - camY*weight - h, so Z pushes the
            // image down. For example, X 300, camera X 100, weight 0.5 and width 100 give left
            // 200. The int casts snap to whole pixels.
            g.SpriteBatch.Draw(_AnimItem.Image.Texture,
                                    new Vector2(
                                        (int)(Trans.X - (camera.Trans.X * CameraWeight) - Trans.Rect.Width / 2),
                                        (int)(Trans.Y + Trans.Z - (camera.Trans.Y * CameraWeight) - Trans.Rect.Height)),
                                        Color.White);

            this.DrawEnd(g);
        }
        /// <summary>
        /// The origin is the texture center, so the image center lands on (X, Y+Z). That places it
        /// half its height lower than the plain overload, with no pixel rounding.
        /// </summary>
        public override void Draw(Graphics g, Camera2D camera,float rad,float alpha,Vector2 scale)
        {
            // alpha in the 0..1 range becomes the tint's alpha, which DrawBegin's NonPremultiplied
            // blend applies as given.
            Color color = new Color(1.0f, 1.0f, 1.0f, alpha);
            this.DrawBegin(g);

            g.SpriteBatch.Draw(_AnimItem.Image.Texture,
                                    new Vector2(
                                        Trans.X - (camera.Trans.X * CameraWeight),
                                        Trans.Y + Trans.Z - (camera.Trans.Y * CameraWeight)),
                                    null,
                                    color,
                                    rad,
                                    new Vector2((float)Trans.Rect.Width / 2.0f, (float)Trans.Rect.Height / 2.0f),
                                    scale,
                                    SpriteEffects.None,
                                    0.0f);

            this.DrawEnd(g);
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_AnimItem != null)
            {
                _AnimItem.Dispose();
            }
        }
    }

}
