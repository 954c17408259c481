/*
 * Keeps a camera inside a limit rectangle and reports when it moves into a new horizontal slot.
 * Update clamps Trans against LimitRect, works out a column index from X, and raises
 * CameraIndexChange with the old and new index whenever that column differs from StageIndex.X.
 */
using RenroZo.Display;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace RenroZo.Camera
{
    public class Camera2D
    {
        public Transform Trans;
        public Rectangle LimitRect;
        public Point StageIndex;
        public event CameraIndexChangeEventHandler CameraIndexChange;
        public delegate void CameraIndexChangeEventHandler(int beforeIndex, int newIndex);

        public Camera2D(OffsetRect offsetRect, Rectangle limitRect)
        {
            Trans = new Transform();
            Trans.SetOffestRect(offsetRect);
            LimitRect = limitRect;
            // -1 means no slot has been seen yet, so the first Update with a non-negative X raises
            // the event.
            StageIndex = new Point(-1, -1);
        }

        public void Update()
        {
            if (Trans.X < LimitRect.Left)
            {
                Trans.X = LimitRect.Left;
            }
            else if (Trans.X > LimitRect.Right)
            {
                Trans.X = LimitRect.Right;
            }

            if (Trans.Y < LimitRect.Top)
            {
                Trans.Y = LimitRect.Top;
            }
            else if (Trans.Y + Trans.Rect.Height > LimitRect.Bottom)
            {
                Trans.Y = LimitRect.Bottom - Trans.Rect.Height;
            }

            // Each 1280 units of X is one index, with the value truncated toward zero. For
            // example, X 2600 gives 2.
            int index = (int)(Trans.X / 1280f);
            if (StageIndex.X != index)
            {
                int before = StageIndex.X;
                StageIndex.X = index;
                // A null check lets the camera run with no subscriber.
                if (CameraIndexChange != null)
                {
                    CameraIndexChange(before, index);
                }
            }
        }
    }
}
