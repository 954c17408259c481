/*
 * Moves a camera's limit rectangle from a start rectangle toward an end rectangle over the play
 * time given to Init. Each Update writes start plus scaled difference into camera.LimitRect.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.Camera.Tweens
{
    internal class CameraLimitTween : CameraTween
    {
        private Rectangle _StartLimit;
        private Rectangle _EndLimit;

        public void Init(int play_time, Rectangle start_limit, Rectangle end_limit)
        {
            base.Init(play_time);
            _StartLimit = start_limit;
            // _EndLimit holds the difference, not the end itself. For example, start X 0 and end X
            // 100 store 100, so a current value of 0.5 gives X 50.
            _EndLimit = new Rectangle(end_limit.X - _StartLimit.X, end_limit.Y - _StartLimit.Y,
                end_limit.Width - _StartLimit.Width, end_limit.Height - _StartLimit.Height);
        }

        public override void Update(GameTime gameTime, Camera2D camera)
        {
            float per = _GetCurrentValue(gameTime);

            camera.LimitRect.X = (int)(_StartLimit.X + _EndLimit.X * per);
            camera.LimitRect.Y = (int)(_StartLimit.Y + _EndLimit.Y * per);
            camera.LimitRect.Width = (int)(_StartLimit.Width + _EndLimit.Width * per);
            camera.LimitRect.Height = (int)(_StartLimit.Height + _EndLimit.Height * per);
        }
    }
}
