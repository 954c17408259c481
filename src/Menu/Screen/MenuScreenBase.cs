/*
 * The base for menu screens. It draws a black overlay across the whole viewport at Alpha opacity
 * under the screen's own objects, and it passes all input to a MenuEntryController sized by the
 * constructor's capacity. Subclasses fill _Entry and can re-enable its input with _ResetActive.
 */
using RenroZo.Menu.Entry;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Data;

namespace RenroZo.Menu.Screen
{
    /* メニュー画面の基底画面 */
    //------------------------------------------------------
    class MenuScreenBase : BitmapScreen
    {
        public float Alpha;
        protected Texture2D _blankTexture;
        protected MenuEntryController _Entry;

        public MenuScreenBase(int capacity)
        {
            this.Alpha = 0.5f;
            _blankTexture = DataManager.ImagesResource["/sys/other/blank1.png"];
            _Entry = new MenuEntryController(this, capacity);
        }

        /* メニューが操作できる様に自身メニューが入力可能になる */
        protected void _ResetActive()
        {
            _Entry.IsActive = true;
        }

        /* 入力 */
        public override void HandleInput(InputState input)
        {
            _Entry.HandleInput(input);
        }

        /* 描画 */
        public override void Draw()
        {
            // The overlay is drawn first so the base objects appear on top of it.
            _DrawBack(Alpha);
            base.Draw();
        }
        /* 背景の描画（指定アルファ） */
        protected void _DrawBack(float alpha)
        {
            Viewport vp = _Graphics.GraphicsDevice.Viewport;
            _Graphics.SpriteBatch.Begin();
            // Alpha in 0..1 is scaled to a byte value. For example, 0.5 gives (int)127.5, which is
            // 127.
            _Graphics.SpriteBatch.Draw(_blankTexture, new Rectangle(0, 0, vp.Width, vp.Height), new Color(0, 0, 0, (int)(byte.MaxValue * alpha)));
            _Graphics.SpriteBatch.End();
        }
    }
}
