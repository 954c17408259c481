/*
 * Holds an object's world X, Y and Z and keeps the integer screen rectangle Rect in step with
 * them: every setter recomputes Rect's position from the coordinates and the offset rectangle,
 * with Y and Z added together for Rect.Y.
 */
using System;
using Microsoft.Xna.Framework;
using RenroZo.RSMath;

namespace RenroZo.Display
{
    /// <summary>
    /// 座標情報を扱う
    /// </summary>
    public struct Transform : IDisposable
    {
        /// <summary>実際の座標X</summary>
        float _X;
        /// <summary>実際の座標Y</summary>
        float _Y;
        /// <summary>落下などをシミュレートしたY座標</summary>
        float _Z;

        /// <summary>画面上の位置と大きさ</summary>
        public Rectangle Rect;
        /// <summary>オフセット</summary>
        OffsetRect _OffsetRect;




        /// <summary>
        /// Left and Top of the OffsetRect are added to the position, while Right and Bottom become
        /// Rect's width and height rather than edges; with offset (-16, -32, 32, 32), X 100, Y 200
        /// and Z -10 give Rect (84, 158, 32, 32).
        /// </summary>
        public void SetOffestRect(OffsetRect offset_rect)
        {
            _OffsetRect = offset_rect;
            Rect.X = 0;
            Rect.Y = 0;
            Rect.Width = _OffsetRect.Right;
            Rect.Height = _OffsetRect.Bottom;

            Rect.X = (int)(_X + _OffsetRect.Left);
            Rect.Y = (int)(_Y + _Z + _OffsetRect.Top);
        }

        public float X
        {
            get
            {
                return _X;
            }
            set
            {
                _X = value;
                // The int cast truncates toward zero, so fractional positions are dropped in Rect
                // but kept in _X.
                Rect.X = (int)(value + _OffsetRect.Left);
            }
        }

        public float Y
        {
            get
            {
                return _Y;
            }
            set
            {
                _Y = value;
                Rect.Y = (int)(_Y + _Z + _OffsetRect.Top);
            }
        }
        public float Z
        {
            get
            {
                return _Z;
            }
            set
            {
                _Z = value;
                // Changing Z moves Rect.Y just as changing Y does, so Rect shows the object at Y +
                // Z.
                Rect.Y = (int)(_Y + _Z + _OffsetRect.Top);
            }
        }

        public void Dispose()
        {

        }
    }

    public struct OffsetRect
    {
        public int Top;
        public int Bottom;
        public int Left;
        public int Right;

        public OffsetRect(int left, int top, int right, int bottom)
        {
            Top = top;
            Bottom = bottom;
            Left = left;
            Right = right;
        }
    }
}
