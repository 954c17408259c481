/*
 * A full-view iris transition. Over one second a circle texture moves between the center of a
 * 1280x720 area and a given point, while four black rectangles fill the rest of that area around
 * it. Init and each Update recompute the geometry through _Update, and Draw works in screen
 * coordinates without using the camera. When time runs out, Complete fires once. With is_out false
 * the circle grows and the mask then removes itself, while with is_out true the circle shrinks to
 * nothing and the mask stays.
 */
using System.Collections.Generic;
using RenroZo.RSEffect;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Data;
using RenroZo.Camera;
using RenroZo.Animation;

namespace RenroZo.Display
{
    public class CircleMask : BitmapObj
    {
        /// <summary>
        /// The length of the transition in milliseconds.
        /// </summary>
        private const int _TIME = 1000;
        private Texture2D _BlackTexture;
        private Texture2D _CircleTexture;
        private int _Timer;
        private float _CurrentValue;
        private Vector2 _StartPos;
        private Vector2 _EndPos;
        private Vector2 _CurrentPos;
        private Rectangle _CircleRect;
        private Rectangle _BackRect_L;
        private Rectangle _BackRect_R;
        private Rectangle _BackRect_T;
        private Rectangle _BackRect_B;
        private bool _IsOut;
        public object Tag;
        public event CompleteEventHandler Complete;
        public delegate void CompleteEventHandler(CircleMask sender);
        private bool _IsComplete;
        private bool _IsCallComplete;

        //-------------
        public CircleMask(Queue<BitmapObj> queue)
            : base(queue)
        {
            _BlackTexture = DataManager.ImagesResource["/sys/other/blank1.png"];
            _CircleTexture = DataManager.ImagesResource["/sys/other/circle_mask.png"];
            ZIndex = 100000;
            CameraWeight = 0;
        }

        public void Init(Vector2 pos, bool is_out)
        {
            // Fixes the bounds to the same 1280 by 720 area that the black rectangles assume.
            Init(new OffsetRect(0, 0, 1280, 720));
            _StartPos = new Vector2(640, 360);
            _EndPos = pos;
            _Timer = 0;
            _IsOut = is_out;

            _IsComplete = false;
            _IsCallComplete = false;
            // Computing here means the first frame is already sized before any Update.
            _Update();
        }

        //--------------------
        //アップデート
        public override void Update(GameTime gameTime)
        {
            // Uses unscaled elapsed time, so TimeManager.Scale does not slow the transition.
            _Timer += gameTime.ElapsedGameTime.Milliseconds;
            _Update();
        }

        /* アップデート内容 */
        private void _Update()
        {
            // _IsCallComplete limits Complete to one call, and later frames keep the last
            // geometry.
            if (_IsComplete)
            {
                if (!_IsCallComplete)
                {
                    _IsCallComplete = true;
                    if (Complete != null)
                    {
                        Complete(this);
                    }
                }
                if (!_IsOut)
                {
                    BitmapScreen.Remove(this);
                }
                return;
            }

            // For example, 250 ms gives 0.25. Above 1000 the value clamps to 1 and the transition
            // is marked complete, while exactly 1000 still needs one more frame.
            _CurrentValue = (float)_Timer / (float)_TIME;
            if (_Timer > _TIME)
            {
                _CurrentValue = 1.0f;
                _IsComplete = true;
            }
            if (!_IsOut)
            {
                // Reversing the progress runs the same path backwards: the circle grows from 0 and
                // moves from the target point to the center.
                _CurrentValue = 1.0f - _CurrentValue;
            }

            // The center moves from _StartPos toward _EndPos as the value rises. The diameter is
            // (1 - v) * 1400, giving 1400 at 0, 700 at 0.5 and 0 at 1.
            _CurrentPos = Vector2.Lerp(_StartPos, _EndPos, _CurrentValue);
            
            //位置、サイズ
            _CircleRect.Width = (int)((1.0f - _CurrentValue) * 1400f);
            _CircleRect.Height = _CircleRect.Width;
            _CircleRect.X = (int)(_CurrentPos.X - _CircleRect.Width / 2);
            _CircleRect.Y = (int)(_CurrentPos.Y - _CircleRect.Height / 2);

            // The bands cover everything outside the circle's square. Left and right bands match
            // the circle's height, top and bottom bands span the full width, and positions not set
            // here stay at 0. For example, a 700 circle at (640, 360) gives left 0..290, right
            // 990..1280, top height 10 and bottom from 710 with height 10.
            _BackRect_L.Width = _CircleRect.X;
            _BackRect_L.Y = _CircleRect.Y;
            _BackRect_L.Height = _CircleRect.Height;

            _BackRect_R.Width = (1280 - _CircleRect.Right);
            _BackRect_R.X = _CircleRect.Right;
            _BackRect_R.Y = _CircleRect.Y;
            _BackRect_R.Height = _CircleRect.Height;

            _BackRect_T.Width = 1280;
            _BackRect_T.Height = _CircleRect.Y;

            _BackRect_B.Width = 1280;
            _BackRect_B.Y = _CircleRect.Bottom;
            _BackRect_B.Height = 720 - _CircleRect.Bottom;
        }

        /* 描画 */
        public override void Draw(Graphics g, Camera2D camera)
        {
            // Uses its own batch instead of DrawBegin, so _CurrentEffect is not applied.
            g.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            g.SpriteBatch.Draw(_CircleTexture, _CircleRect, Color.White);
            g.SpriteBatch.Draw(_BlackTexture, _BackRect_L, Color.White);
            g.SpriteBatch.Draw(_BlackTexture, _BackRect_R, Color.White);
            g.SpriteBatch.Draw(_BlackTexture, _BackRect_T, Color.White);
            g.SpriteBatch.Draw(_BlackTexture, _BackRect_B, Color.White);
            g.SpriteBatch.End();
        }
        public override bool InCamera(Camera2D camera)
        {
            return base.InCamera(camera);
        }
    }
}
