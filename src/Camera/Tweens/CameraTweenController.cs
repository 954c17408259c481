/*
 * Runs two camera tweens, one for the camera's position and one for its limit rectangle, on one
 * Camera2D. Starting either tween sets IsActive. Each Update advances the tweens that are active
 * and clears IsActive once none of them is.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.Camera.Tweens
{
    class CameraTweenController
    {
        CameraTween[] _Tweens;
        public bool IsActive;

        Camera2D _Camera;
        CameraMoveTween _CameraMoveTween;
        CameraLimitTween _CameraLimitTween;

        public CameraTweenController(Camera2D camera)
        {
            _Camera = camera;
            _CameraMoveTween = new CameraMoveTween();
            _CameraLimitTween = new CameraLimitTween();
            _Tweens = new CameraTween[] { _CameraMoveTween,_CameraLimitTween };
        }

        public void Update(GameTime gameTime)
        {
            // A tween that finishes during this pass still counts as active, so IsActive is
            // cleared one Update after the last tween ends.
            int active_count = 0;
            for (int i = 0; i < _Tweens.Length; i++)
            {
                CameraTween tween = _Tweens[i];
                if (tween.IsActive)
                {
                    tween.Update(gameTime, _Camera);
                    active_count++;
                }
            }

            if (active_count == 0)
            {
                IsActive = false;
            }
        }

        internal void CameraMoveTween(int time, Vector2 start_pos, Vector2 end_pos)
        {
            IsActive = true;
            _CameraMoveTween.Init(time, start_pos, end_pos);
        }

        internal void CameraLimitTween(int time, Rectangle start_limit, Rectangle end_limit)
        {
            IsActive = true;
            _CameraLimitTween.Init(time, start_limit, end_limit);
        }
    }
}
