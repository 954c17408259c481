/*
 * Draws a scaled image that follows a target object. Init sizes it from the image and copies the
 * target's position and camera weight, Update copies the target's X, Y and Z each frame, and Draw
 * centers it on X and Z, with the camera offset scaled by CameraWeight.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using RenroZo.Camera;

namespace RenroZo.Display
{
    public class Shadow : BitmapImageObj
    {
        public const float DEFAULT_SIZE = 40;

        public BitmapObj Target;

        public Shadow(Queue<BitmapObj> queue)
            : base(queue)
        {
        }

        public void Init(BitmapObj target, float size, int zindex, Texture2D image)
        {
            // size is relative to DEFAULT_SIZE: size 20 on a 64x32 image gives a factor of 0.5 and
            // a 32x16 rectangle.
            size /= DEFAULT_SIZE;
            base.Init(new Rectangle(0, 0, (int)(image.Width * size), (int)(image.Height * size)));
            _AnimItem.Init(image);
            ZIndex = zindex;
            Target = target;
            Trans.X = Target.Trans.X;
            Trans.Y = Target.Trans.Y;
            Trans.Z = Target.Trans.Z;

            CameraWeight = Target.CameraWeight;
        }

        public override void Update(GameTime gameTime)
        {
            Trans.X = Target.Trans.X;
            Trans.Y = Target.Trans.Y;
            Trans.Z = Target.Trans.Z;
        }

        public override void Draw(Graphics g, Camera2D camera)
        {
            g.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.NonPremultiplied);
            
            // The vertical position uses Trans.Z rather than Y, with the camera's Y subtracted
            // after scaling by CameraWeight; subtracting half the width and height centers the
            // image on the point.
            g.SpriteBatch.Draw(_AnimItem.Image.Texture, 
                new Rectangle(
                    (int)(Trans.X - (camera.Trans.X * CameraWeight) - Trans.Rect.Width / 2),
                    (int)(Trans.Z - (camera.Trans.Y * CameraWeight) - Trans.Rect.Height / 2), Trans.Rect.Width, Trans.Rect.Height), 
                    _AnimItem.Image.Rect, Color.White);
            
            g.SpriteBatch.End();
        }
    }
}
