/*
 * A named rectangular area used to trigger an event; Init switches it on and sets its name and
 * rectangle.
 */
#region Using declarations

using Microsoft.Xna.Framework;
#endregion

namespace RenroZo.Scean
{
    /// <summary>
    /// イベントエリア
    /// </summary>
    public class EventArea
    {
        /// <summary>
        /// Init leaves this unchanged, so a reused area keeps its earlier value.
        /// </summary>
        public bool IsOver;             //上書き判定
        public string EventName;        //イベント名
        public Rectangle Rect;          //位置
        /// <summary>
        /// False on a new area until Init sets it to true.
        /// </summary>
        public bool IsActive;           //有効化

        //************************************************************

        public EventArea()
        { 
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="event_name"></param>
        /// <param name="rect"></param>
        public void Init(string event_name, Rectangle rect)
        {
            IsActive = true;
            EventName = event_name;
            Rect = rect;
        }
    }
}
