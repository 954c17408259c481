/*
 * Produces a shrinking, wobbling offset in Position for shaking something on screen. Init picks
 * random start amplitudes and start angles and arms the controller. Each Update then advances a
 * millisecond timer scaled by TimeManager.Scale and recomputes Position from the cosine and sine
 * of angles that sweep forward while the amplitude falls linearly to zero. Update does nothing
 * until Init has been called, and it stops once the play time has passed.
 */
using System;
using Microsoft.Xna.Framework;
using RenroZo.Animation;
using RenroZo.Core;

namespace RenroZo.Display
{
    /// <summary>
    /// 揺れクラス
    /// </summary>
    public class ShakeController
    {
        // 座標
        public Vector2 Position;

        // 所有時間
        private float _CurrentTime;     // 現在タイム
        private int _PlayTime;       // 再生時間
        private bool _IsActive;         // 再生中

        /// <summary>
        /// Starting amplitude per axis; Random.Next(10, 15) gives a whole number from 10 to 14.
        /// </summary>
        private Vector2 _Start_Length;

        private Vector2 _Start_Rad;
        private Vector2 _End_Rad;

        public ShakeController()
        {

        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="play_time">再生時間MS</param>
        public void Init(int play_time)
        {
            _CurrentTime = 0;
            _PlayTime = play_time;
            _IsActive = true;

            _Start_Length.X = RenroZoMain.Random.Next(10, 15);
            _Start_Length.Y = RenroZoMain.Random.Next(10, 15);

            _Start_Rad.X = (float)RenroZoMain.Random.NextDouble();
            _Start_Rad.Y = (float)RenroZoMain.Random.NextDouble();

            // The end value is stored as the sweep added to the start angle, so at percent 1 the X
            // angle lands between 20 and 25 radians and the Y angle between 15 and 25.
            _End_Rad.X = 20 + (float)RenroZoMain.Random.NextDouble() * 5 - _Start_Rad.X;
            _End_Rad.Y = 15 + (float)RenroZoMain.Random.NextDouble() * 10 - _Start_Rad.Y;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!_IsActive)
            {
                return;
            }

            _CurrentTime += gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale;

            // With a 500 ms play time and 250 ms elapsed, percent is 0.5 and the amplitude is half
            // its start value.
            float percent = _CurrentTime / _PlayTime;

            // Past the end, percent is clamped to 1, so the amplitude is exactly zero and Position
            // settles at the origin on the last update.
            if (_CurrentTime > _PlayTime)
            {
                _IsActive = false;
                percent = 1;
            }

            float length_x = _Start_Length.X - _Start_Length.X * percent;
            float length_y = _Start_Length.Y - _Start_Length.Y * percent;

            float rad_x = _Start_Rad.X + _End_Rad.X * percent;
            float rad_y = _Start_Rad.Y + _End_Rad.Y * percent;

            Position.X = (float)Math.Cos(rad_x) * length_x;
            Position.Y = (float)Math.Sin(rad_y) * length_y;
        }
    }
}
