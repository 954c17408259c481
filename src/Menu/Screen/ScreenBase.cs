/*
 * Base for menu screens: at construction it takes the shared content manager and graphics from
 * MenuController and starts active and visible. Subclasses override the empty input, update, draw
 * and dispose hooks, and CloseAfter raises CloseEvent when it has subscribers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using RenroZo.Display;
using RenroZo.Event;

namespace RenroZo.Menu.Screen
{
    public class ScreenBase : System.IDisposable
    {
        public delegate void CloseEventHandler(ScreenBase sender);
        public event CloseEventHandler CloseEvent;

        // 描画クラス

        protected Graphics _Graphics;

        // コンテンツ

        protected ContentManager _Content;

        // Screen情報

        public bool IsHidden;
        /// <summary>
        /// The main loop checks IsActive before input and update and checks IsHidden before
        /// drawing, so a screen can be frozen but still drawn.
        /// </summary>
        public bool IsActive;

        public ScreenBase()
        {
            _Content = MenuController.ContentManager;
            _Graphics = MenuController.Graphics;

            IsActive = true;
            IsHidden = false;
        }


        public virtual void HandleInput(InputState input) { }
        public virtual void Update(GameTime gameTime) { }
        public virtual void Draw() { }
        public virtual void CloseAfter()
        {
            if (CloseEvent != null)
            {
                CloseEvent(this);
            }
        }

        public virtual void Dispose() { }
    }
}
