/*
 * An image object moved by a per-frame force with gravity, friction and spin, optionally with a
 * shadow. Y below zero counts as airborne. There, gravity lowers Force.Y each Update, and when the
 * next step would pass zero, all motion stops, Y snaps to 0 and _LandAfter runs. At Y zero or
 * above, friction scales down the X and Z forces instead. Every step is scaled by
 * TimeManager.Scale, and the shadow is added with the object and removed with it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Camera;
using RenroZo.RSEffect;
using RenroZo.Core;
using RenroZo.Animation;

namespace RenroZo.Display
{
    /* 重力、物理が働く物体クラス */
    public class PhyObj : BitmapImageObj
    {
        private bool _UseShadow;
        private Shadow _Shadow;

        //物理演算用
        public Vector3 Force;
        /// <summary>
        /// Grounded X and Z forces are multiplied by this each frame. At scale 1, a force of 10
        /// becomes 7, then 4.9.
        /// </summary>
        protected float _Friction = 0.7f;
        /// <summary>
        /// Subtracted from Force.Y on each airborne frame, scaled by TimeManager.Scale.
        /// </summary>
        protected float _Gravity = 0.98f;
        //回転
        private float _RotSpeed;
        private float _Rad;
        private Vector2 _CenterPos;
        private Vector2 _DrawOffset;
        private bool _IsMoveForDir;
        //-------------
        public PhyObj(Queue<BitmapObj> queue)
            : base(queue)
        {
        }

        public virtual void Init(Texture2D Image, Rectangle rect, bool use_shadow)
        {
            // Unlike BitmapImageObj, the bounds are centered on the position in both axes.
            Init(new OffsetRect(rect.Width / -2,
                                rect.Height / -2,
                                rect.Width,
                                rect.Height));
            _AnimItem.Init(Image);
            // Rotation turns around the texture center. _DrawOffset is the difference between half
            // the image rect and that center, and it is zero when they match.
            _CenterPos = new Vector2(Image.Width / 2, Image.Height / 2);
            _DrawOffset = new Vector2(_AnimItem.Image.Rect.Width / 2 - _CenterPos.X, _AnimItem.Image.Rect.Height / 2 - _CenterPos.Y);
            // Any earlier ZIndex is overwritten, and the shadow later takes ZIndex - 1.
            ZIndex = 5000;
            _UseShadow = use_shadow;
            // Cleared so that a shadow comes only from AddedBitmapScreen.
            _Shadow = null;
        }

        //回転情報
        public void SetRotSpeed(int rot, bool is_move_for_dir)
        {
            // Converts degrees to radians, so 30 gives about 0.524. The start angle is that speed
            // times a random value in [0, π), which means speed 0 always starts at 0.
            this._RotSpeed = (float)(rot * Math.PI / 180);
            this._Rad = this._RotSpeed * (float)(RenroZoMain.Random.NextDouble() * Math.PI);
            this._IsMoveForDir = is_move_for_dir;
        }

        //アップデート
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (_IsMoveForDir)
            {
                // Points the image along its motion. For example, Force (10, 0, 0) gives Atan2(10,
                // 0) = π/2, minus π/2, which is 0.
                this._Rad = (float)Math.Atan2(this.Force.X, this.Force.Y - this.Force.Z) - MathHelper.PiOver2;
            }
            else
            {
                _Rad += _RotSpeed * TimeManager.Scale;
            }

            Trans.X += (Force.X * TimeManager.Scale);
            // Subtracting means a positive Force.Y moves the object up toward negative Y.
            Trans.Y -= (Force.Y * TimeManager.Scale);
            Trans.Z += (Force.Z * TimeManager.Scale);
            if (Trans.Y < 0)
            {
                Force.Y -= (_Gravity * TimeManager.Scale);
                // Trans.Y - Force.Y estimates the next Y. For example, Y -5 with Force.Y -8 gives
                // 3, which is above 0, so the object lands now with rotation and spin cleared.
                if (Trans.Y - Force.Y > 0)
                {
                    Force.X = 0;
                    Force.Y = 0;
                    Force.Z = 0;
                    Trans.Y = 0;
                    _Rad = 0;
                    _RotSpeed = 0;
                    _LandAfter();
                }
            }
            else
            {
                // Friction is multiplied by Scale, so at scale 0.5 a force shrinks to 0.35 of its
                // value per frame.
                Force.X *= (_Friction * TimeManager.Scale);
                Force.Z *= (_Friction * TimeManager.Scale);
            }
        }

        /* 着地後の処理（継承用） */
        protected virtual void _LandAfter()
        {
        }

        public override void Draw(Graphics g, Camera2D camera)
        {
            DrawBegin(g);
            // The camera offset is subtracted in full, ignoring CameraWeight, and the texture
            // center is the origin.
            g.SpriteBatch.Draw(_AnimItem.Image.Texture,
                               new Vector2(Trans.X - camera.Trans.X - _DrawOffset.X, Trans.Y + Trans.Z - camera.Trans.Y - _DrawOffset.Y),
                               null,
                               Color.White,
                               _Rad,
                               _CenterPos,
                               1.0f,
                               SpriteEffects.None,
                               0.0f);

            DrawEnd(g);
        }
        public override void AddedBitmapScreen()
        {
            base.AddedBitmapScreen();
            if (_UseShadow)
            {
                // Gets the shadow from the screen's DB, one ZIndex below this object.
                _Shadow = BitmapScreen.DB.GetShadow(this, Shadow.DEFAULT_SIZE, ZIndex - 1);
                BitmapScreen.Add(_Shadow);
            }
        }
        public override void RemovedBitmapScreen()
        {
            // Clearing the reference means a later add creates a new shadow.
            if (_Shadow != null)
            {
                BitmapScreen.Remove(_Shadow);
                _Shadow = null;
            }
            base.RemovedBitmapScreen();
        }
    }
}
