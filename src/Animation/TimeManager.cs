/*
 * Drives a global slow-motion factor, Scale, which CameraShake multiplies into its elapsed time.
 * SetTime starts a three-phase sequence that Update steps through once per frame. Scale eases down
 * over start_time ms, holds at the given scale for scale_time ms, then eases back to 1 over
 * end_time ms. All state is static, so only one sequence runs at a time and each SetTime restarts
 * it.
 */
using Microsoft.Xna.Framework;
using System;

namespace RenroZo.Animation
{
    /// <summary>
    /// アニメーションのタイミング管理
    /// </summary>
    public class TimeManager
    {
        /// <summary>
        /// 0〜1(逆数)
        /// </summary>
        public static float Scale = 1;

        /// <summary>
        /// Phase 3 matches no case, so Scale stays where it is until SetTime is called.
        /// </summary>
        private static int _Session = 3;

        private static float _StartTime;
        private static float _EndTime;
        private static float _ScaleTime;
        private static float _Scale;

        private static float _CurrentTime;

        public static void SetTime(float start_time, float end_time, float scale_time, float scale)
        {
            _StartTime = start_time;
            _EndTime = end_time;
            _ScaleTime = scale_time;
            // _Scale stores how deep the slowdown goes, not the target value: scale 0.3 gives 0.7.
            _Scale = (1f - scale);

            _Session = 0;
            _CurrentTime = 0;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            _CurrentTime += gameTime.ElapsedGameTime.Milliseconds;

            switch (_Session)
            {
                case 0:
                    // 星時陰⇒スケールまで
                    Scale = (float)Math.Sin((1f - (_CurrentTime / _StartTime * _Scale)) * (Math.PI / 2));
                    if (_CurrentTime > _StartTime)
                    {
                        _CurrentTime = 0;
                        Scale = 1 - _Scale;
                        _Session++;
                    }
                    break;

                case 1:
                    Scale = 1 - _Scale;
                    if (_CurrentTime > _ScaleTime)
                    {
                        _CurrentTime = 0;
                        _Session++;
                    }
                    break;

                case 2:
                    // This mirrors phase 0: the sine argument climbs from (1 - _Scale)·π/2 back to
                    // π/2, so Scale returns to 1.
                    Scale = (float)Math.Sin(((1f - _Scale) + (_CurrentTime / _EndTime * _Scale)) * (Math.PI / 2));
                    if (_CurrentTime > _EndTime)
                    {
                        _CurrentTime = 0;
                        Scale = 1f;
                        _Session++;
                    }
                    break;
            }
        }
    }
}
