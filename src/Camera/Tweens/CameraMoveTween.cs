/*
 * Slides a camera's translation from a start position toward an end position, scaled by the
 * progress value that the CameraTween base reports on each update.
 */
#region Using declarations
using RenroZo.Camera;
using RenroZo.Display;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace RenroZo.Camera.Tweens
{
    class CameraMoveTween: CameraTween
    {
        private Vector2 _StartPosition;
        private Vector2 _EndPosition;
        //************************************************************
        #region コンストラクタ
        public CameraMoveTween()
        {
        }
        #endregion

        public void Init(int play_time, Vector2 start_pos, Vector2 end_pos)
        {
            Init(play_time);

            _StartPosition = start_pos;
            // Holds the offset from start to end, not the end point: a start of (100,0) and an end
            // of (300,50) store (200,50).
            _EndPosition = end_pos - _StartPosition;
        }

        public override void Update(GameTime gameTime, Camera2D camera)
        {
            float addValue = _GetCurrentValue(gameTime);

            // With that offset, a progress value of 0.5 puts the camera at (200,25).
            camera.Trans.X = _StartPosition.X + _EndPosition.X * addValue;
            camera.Trans.Y = _StartPosition.Y + _EndPosition.Y * addValue;
        }
    }
}
