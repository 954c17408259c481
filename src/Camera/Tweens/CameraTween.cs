/*
 * Base for camera tweens: Init starts a countdown, and a subclass's Update calls _GetCurrentValue
 * each frame to turn the remaining time into a progress value from 0 to 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using RenroZo.Animation;

namespace RenroZo.Camera.Tweens
{
    class CameraTween
    {
        int _PlayTime;
        float _CurrentPlayTime;

        public bool IsActive;

        public CameraTween()
        {
        }

        public void Init(int play_time)
        {
            IsActive = true;
            _CurrentPlayTime = _PlayTime = play_time;
        }

        public virtual void Update(GameTime gameTime, Camera2D camera)
        {

        }

        /// <summary>経過時間を取得する</summary>
        protected float _GetCurrentValue(GameTime gameTime)
        {
            // Time counts down by the frame's elapsed milliseconds scaled by TimeManager.Scale;
            // with play_time 1000 and 250 ms elapsed at scale 1, 750 remains and the method
            // returns 0.25.
            _CurrentPlayTime -= gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale;
            if (_CurrentPlayTime < 0)
            {
                // Once the time runs out, the tween deactivates itself and reports full progress.
                IsActive = false;
                return 1;
            }
            return 1.0f - _CurrentPlayTime / _PlayTime;
        }
    }
}
