/*
 * Positions a 2D camera each frame: it can centre on the average position of the active players,
 * then advances any running move or limit-rectangle tween, then adds a shake offset. Camera Trans
 * holds the view's top-left corner, while callers of MoveCamera pass the point they want in view.
 * The overloads convert that point by subtracting half the view width and the view height less
 * CAM_OFFSET_Y, the same offsets the follow step uses. A zero duration on MoveCamera or
 * MoveLimitRect sets the value at once instead of starting a tween.
 */
using System;
using Microsoft.Xna.Framework;
using RenroZo.Camera.Tweens;
using RenroZo.Display;
using RenroZo.Core;

namespace RenroZo.Camera
{
    public class CameraController
    {
        Camera2D _Camera;
        public bool IsFollowPlayer;
        CameraTweenController _CameraTweenController;
        CameraShake _CameraShake;
        RenroZo.Menu.Screen.GameScreen _GameScreen;

        /// <summary>
        /// Vertical lift of the followed point: the target sits this many pixels above the view's
        /// bottom edge rather than at its centre.
        /// </summary>
        private const int CAM_OFFSET_Y = 200;

        public CameraController(Camera2D camera, RenroZo.Menu.Screen.GameScreen game_screen)
        {
            _Camera = camera;
            _GameScreen = game_screen;
            _CameraTweenController = new CameraTweenController(camera);
            _CameraShake = new CameraShake();
        }

        public void Update(GameTime gameTime)
        {
            if (IsFollowPlayer && _GameScreen.ChrController.PlayerCount != 0)
            {
                // Trans is reset and used as an accumulator, so while following, the shake offset
                // added below lands on a fresh base each frame instead of piling up.
                _Camera.Trans.X = 0;
                _Camera.Trans.Y = 0;
                for (int i = 0; i < _GameScreen.ChrController.Players.Length; i++)
                {
                    PlayerObj player = _GameScreen.ChrController.Players[i];
                    if (player.IsActive)
                    {
                        _Camera.Trans.X += player.Trans.X;
                        // The vertical sum adds Y and Z, so a player's height in Z also raises the
                        // camera.
                        _Camera.Trans.Y += (player.Trans.Y + player.Trans.Z);
                    }
                }
                // The sum is divided by PlayerCount. Example: players at X 100 and 300,
                // PlayerCount 2 and a view width of 800 give 400 / 2 - 400 = -200, putting X 200
                // in the horizontal centre.
                _Camera.Trans.X = _Camera.Trans.X / _GameScreen.ChrController.PlayerCount - _Camera.Trans.Rect.Width / 2;
                // Example: one player with Y+Z 500 and a view height of 600 gives 500 - 600 + 200
                // = 100, so the player sits 200 pixels above the bottom edge.
                _Camera.Trans.Y = _Camera.Trans.Y / _GameScreen.ChrController.PlayerCount - _Camera.Trans.Rect.Height + CAM_OFFSET_Y;
            }
            if (_CameraTweenController.IsActive)
                _CameraTweenController.Update(gameTime);
            if (_CameraShake.IsActive)
            {
                _CameraShake.Update(gameTime);
                _Camera.Trans.X += _CameraShake.Position.X;
                _Camera.Trans.Y += _CameraShake.Position.Y;
            }
        }

        public void ShakeCamera(int time, float start_rad1, float start_rad2, float end_rad1, float end_rad2, float start_length1, float end_length1, float start_length2, float end_length2)
        {
            _CameraShake.SetTween(time, start_rad1, start_rad2, end_rad1, end_rad2, start_length1, end_length1, start_length2, end_length2);
        }
        public void ShakeCamera(int time, float rad, float power)
        {
            // Random start angles lie in [0, π); each end angle turns a further π times rad, so
            // rad 2 adds one full turn.
            float start_rad1 = ((float)RenroZoMain.Random.NextDouble() * (float)Math.PI);
            float start_rad2 = ((float)RenroZoMain.Random.NextDouble() * (float)Math.PI);
            float end_rad1 = start_rad1 + (float)Math.PI * rad;
            float end_rad2 = start_rad2 + (float)Math.PI * rad;
            // Start amplitudes lie in [power, 11 × power), so power 2 gives 2 to 22, and both fall
            // to zero by the end of the shake.
            float start_length1 = power + (float)RenroZoMain.Random.NextDouble() * power * 10;
            float end_length1 = 0;
            float start_length2 = power + (float)RenroZoMain.Random.NextDouble() * power * 10;
            float end_length2 = 0;

            _CameraShake.SetTween(time, start_rad1, start_rad2, end_rad1, end_rad2, start_length1, end_length1, start_length2, end_length2);
        }

        public void MoveCamera(int time, BitmapObj bobj)
        {
            // Passes the object's Z, not its Y, as the vertical target.
            MoveCamera(time, bobj.Trans.X, bobj.Trans.Z);
        }
        public void MoveCamera(int time, float end_x, float end_y)
        {
            // Starts from the point currently in view, rebuilt from Trans by undoing the offsets
            // the five-argument overload applies, so the tween begins where the camera already is.
            MoveCamera(time, _Camera.Trans.X + _Camera.Trans.Rect.Width / 2, _Camera.Trans.Y + _Camera.Trans.Rect.Height - CAM_OFFSET_Y,
                                end_x, end_y);
        }
        public void MoveCamera(int time, float start_x, float start_y, float end_x, float end_y)
        {
            // Converts view-point coordinates to the top-left Trans. Example: width 800, height
            // 600 and point (1000, 700) give Trans (600, 300).
            start_x = start_x - _Camera.Trans.Rect.Width / 2;
            end_x = end_x - _Camera.Trans.Rect.Width / 2;
            start_y = start_y - (_Camera.Trans.Rect.Height - CAM_OFFSET_Y);
            end_y = end_y - (_Camera.Trans.Rect.Height - CAM_OFFSET_Y);
            // A zero time jumps at once.
            if (time == 0)
            {
                _Camera.Trans.X = end_x;
                _Camera.Trans.Y = end_y;
                return;
            }
            // Otherwise the tween controller, advanced in Update, carries the camera from start to
            // end over time.
            _CameraTweenController.CameraMoveTween(time, new Vector2(start_x, start_y), new Vector2(end_x, end_y));
        }

        public void MoveLimitRect(int time, int x, int y, int width, int height)
        {
            if (time == 0)
            {
                _Camera.LimitRect.X = x;
                _Camera.LimitRect.Y = y;
                _Camera.LimitRect.Width = width;
                _Camera.LimitRect.Height = height;
                return;
            }
            // The tween starts from the current LimitRect, so a change already in progress
            // continues from wherever it stands.
            _CameraTweenController.CameraLimitTween(time,
                _Camera.LimitRect,
                new Rectangle(x, y, width, height)
                );
        }
    }
}
