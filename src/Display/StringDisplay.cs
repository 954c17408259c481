/*
 * Shows a line of text centered horizontally on a fixed 1280x720 screen and fades it in; when
 * given a positive display time, it also fades the text out and removes itself from its screen.
 * Init measures the text to place it and works out the shadow or border positions from that place.
 * Update turns the elapsed time into an alpha, and Draw uses that alpha for both the outline
 * passes and the main text.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Camera;

namespace RenroZo.Display
{
    public class StringDisplay : BitmapObj
    {
        public enum Align
        {
            Top,
            Middle,
            Bottom
        }
        public enum Styles
        {
            /// <summary>描画なし</summary>
            None,
            /// <summary>影を追加して文字列を描画する</summary>
            DropShadow,
            /// <summary>周囲を縁取った文字列を描画する</summary>
            Boader
        }

        private const int _FadeTime = 500;

        private SpriteFont _Font;
        /// <summary>描画する文字列</summary>
        private string _Text;
        /// <summary>描画座標</summary>
        private Vector2 _Pos;
        /// <summary>影による描画座標</summary>
        private Vector2 _DropShadowPos;
        /// <summary>縁取りによる描画座標</summary>
        private Vector2[] _BoaderPosList;
        /// <summary>タイマー</summary>
        private int _Timer;
        private int _Time;

        private float _Alpha;

        private Styles _Style;
        private Color _FontColor;

        public StringDisplay(Queue<BitmapObj> queue)
            : base(queue)
        {
            ZIndex = 200000;
            // Draw ignores its camera argument, so the text is always placed in screen
            // coordinates.
            CameraWeight = 0;
            _BoaderPosList = new Vector2[4];
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="font">フォント</param>
        /// <param name="text">描画する文字列</param>
        /// <param name="time">描画時間</param>
        /// <param name="align">配置</param>
        /// <param name="offset">オフセット値</param>
        /// <param name="style">描画スタイル</param>
        /// <param name="font_color">文字列の色</param>
        public void Init(SpriteFont font, string text, int time, Align align, Vector2 offset, Styles style, Color font_color)
        {
            base.Init(new OffsetRect(0, 0, 1280, 720));

            _Timer = 0;
            // _Font must be set before SetText, which measures the string with it.
            _Font = font;
            _Time = time;
            _Style = style;
            _FontColor = font_color;
            SetText(text, align, offset);

            // The outline positions are derived from _Pos only here, so a later SetText call moves
            // the main text but not its shadow or border.
            switch (_Style)
            {
                case Styles.DropShadow:
                    _DropShadowPos = _Pos + new Vector2(3, 3);
                    break;
                case Styles.Boader:
                    // The border is four copies shifted 2 px left, up, right and down; the drop
                    // shadow is one copy shifted 3 px right and down.
                    _BoaderPosList[0] = _Pos + new Vector2(-2, 0);
                    _BoaderPosList[1] = _Pos + new Vector2(0, -2);
                    _BoaderPosList[2] = _Pos + new Vector2(2, 0);
                    _BoaderPosList[3] = _Pos + new Vector2(0, 2);
                    break;
            }
        }

        /// <summary>
        /// 描画する文字列を新しくセットする
        /// </summary>
        /// <param name="text">描画する文字列</param>
        /// <param name="align">配置</param>
        /// <param name="offset">オフセット値</param>
        public void SetText(string text, Align align, Vector2 offset)
        {
            _Text = text;
            var size = _Font.MeasureString(_Text);
            switch (align)
            {
                // Every alignment centers horizontally as (1280 - width) / 2, so a 200-pixel-wide
                // string starts at x 540; the offset is added afterwards.
                case Align.Top: _Pos = new Vector2((1280.0F - size.X) / 2.0f, 0); break;
                case Align.Middle: _Pos = new Vector2((1280.0f - size.X) / 2.0f, (720.0f - size.Y) / 2.0f); break;
                case Align.Bottom: _Pos = new Vector2((1280.0f - size.X) / 2.0f, 720.0f - size.Y); break;
            }
            _Pos += offset;
        }


        public override void Update(GameTime gameTime)
        {
            _Timer += gameTime.ElapsedGameTime.Milliseconds;

            float a = 1.0f;
            // For the first 500 ms the alpha ramps from 0 to 1; this branch takes priority, so the
            // fade-out checks only begin after it.
            if (_Timer < _FadeTime)
            {
                a = (float)_Timer / (float)_FadeTime;
            }
            else if (_Time > 0)
            {
                // A display time of zero or less never reaches this test, so such text stays fully
                // visible; past _Time the object sets alpha 0 and removes itself from its screen.
                if (_Time > 0 && _Timer > _Time)
                {
                    a = 0;
                    BitmapScreen.Remove(this);
                }
                else if (_Time > 0 && _Timer > _Time - _FadeTime)
                {
                    // The fade-out covers the last 500 ms: with _Time 3000 and the timer at 2750,
                    // alpha is 1 - (2750 - 3000 + 500) / 500 = 0.5.
                    a = 1.0f - (float)(_Timer - _Time + _FadeTime) / (float)_FadeTime;
                }
            }
            _Alpha = a;
        }

        

        public override void Draw(Graphics g, Camera2D camera)
        {
            g.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.NonPremultiplied);
            if (_Style == Styles.DropShadow)
            {
                // The outline passes are drawn in black with the same alpha, before the main text
                // so that it sits on top.
                g.SpriteBatch.DrawString(_Font, _Text, _DropShadowPos, new Color(0, 0, 0, _Alpha));
            }
            else if (_Style == Styles.Boader)
            {
                for (int i = 0; i < _BoaderPosList.Length; i++)
                {
                    g.SpriteBatch.DrawString(_Font, _Text, _BoaderPosList[i], new Color(0, 0, 0, _Alpha));
                }
            }
            // Only the RGB of font_color is used; its alpha is replaced by the fade alpha, which
            // NonPremultiplied blending treats as straight alpha.
            g.SpriteBatch.DrawString(_Font, _Text, _Pos, 
                new Color(_FontColor.R / 255.0f, _FontColor.G / 255.0f, _FontColor.B / 255.0f, _Alpha));
            g.SpriteBatch.End();
        }
    }
}
