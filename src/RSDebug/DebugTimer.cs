/*
 * Keeps a running total of stopwatch ticks for profiling. Both methods carry Conditional("DEBUG"),
 * so calls to them are dropped in builds without DEBUG. Init must run before Write, because Write
 * reads the stopwatch.
 */
using System.Diagnostics;

namespace RenroZo.RSDebug
{
    /// <summary>
    /// [プロファイル用]時間計測タイマ
    /// </summary>
    public class DebugTimer
    {
        /// <summary>
        /// [プロファイル用]時間計測タイマ
        /// </summary>
        private static Stopwatch _DebugStopWatch;
        /// <summary>
        /// [プロファイル用]時間計測タイマのトータル時間
        /// </summary>
        private static long _TotalTime;

        /// <summary>
        /// [プロファイル用]時間計測タイマの初期化
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void Init()
        {
            _DebugStopWatch = new Stopwatch();
            _DebugStopWatch.Start();
            _TotalTime = 0;
        }

        /// <summary>
        /// [プロファイル用]時間計測タイマーの更新
        /// </summary>
        /// <param name="msg">メッセージ</param>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void Write(string msg)
        {
            // Adds the ticks since the last Init or Write, then restarts timing from zero.
            _TotalTime += _DebugStopWatch.ElapsedTicks;
            _DebugStopWatch.Reset();
            _DebugStopWatch.Start();
        }
    }
}
