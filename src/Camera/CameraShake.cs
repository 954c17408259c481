/*
 * Computes a camera offset that travels along a path built from two rotating arms. SetTween fixes
 * start values and changes for two angles and two lengths and marks the shake active. Each Update
 * advances a countdown and puts Position at the sum of the two arm tips. Once the countdown runs
 * out, IsActive turns false, and later Updates keep producing the t = 1 position.
 */
using Microsoft.Xna.Framework;
using RenroZo.Animation;
using System;

namespace RenroZo.Camera
{
    class CameraShake
    {
        /// <summary>
        /// 再生時間
        /// </summary>
        public int PlayTime;

        /// <summary>
        /// 現在の再生時間
        /// </summary>
        private float _CurrentPlayTime;

        ///<summary>
        /// 最終座標
        /// </summary>
        public Vector2 Position;

        #region "0"からの距離を算出するための値
        private float _StartRad1;
        private float _StartRad2;
        private float _EndRad1;
        private float _EndRad2;

        private float _StartLength1;
        private float _EndLength1;
        private float _StartLength2;
        private float _EndLength2;
        #endregion

        /// <summary>
        /// 稼働中か否か
        /// </summary>
        private bool _IsActive;

        public CameraShake()
        {

        }

        /// <summary>
        /// 変化設定
        /// </summary>
        public void SetTween(int play_time,
            float start_rad1, float start_rad2,
            float end_rad1, float end_rad2,
            float start_length1, float end_length1,
            float start_length2, float end_length2)
        {
            _CurrentPlayTime = PlayTime = play_time;

            _StartRad1 = start_rad1;
            _StartRad2 = start_rad2;
            _EndRad1 = end_rad1;
            _EndRad2 = end_rad2;

            _StartLength1 = start_length1;
            // Lengths are stored as start plus difference, so they finish at end_length. The
            // angles are stored as given, so each one finishes at start_rad + end_rad.
            _EndLength1 = end_length1 - _StartLength1;
            _StartLength2 = start_length2;
            _EndLength2 = end_length2 - _StartLength2;

            _IsActive = true;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Elapsed time is multiplied by TimeManager.Scale, so a slowdown also slows the shake.
            _CurrentPlayTime -= gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale;

            // t is the finished fraction: PlayTime 200 with 50 ms left gives t = 0.75.
            float t = 1f - (_CurrentPlayTime / PlayTime);

            if (_CurrentPlayTime < 0)
            {
                t = 1;
                _IsActive = false;
            }

            float l1 = _StartLength1 + (_EndLength1) * t;
            float l2 = _StartLength2 + (_EndLength2) * t;
            float r1 = _StartRad1 + (_EndRad1) * t;
            float r2 = _StartRad2 + (_EndRad2) * t;
            // Each arm is a polar vector (length, angle), and Position is the sum of the two.
            Position.X = (float)(Math.Cos(r1) * l1 + Math.Cos(r2) * l2);
            Position.Y = (float)(Math.Sin(r1) * l1 + Math.Sin(r2) * l2);
        }

        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
        }
    }
}
