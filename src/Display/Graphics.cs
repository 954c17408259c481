using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
#if ANDROID
using Microsoft.Xna.Framework.Input.Touch;
#endif

namespace RenroZo.Display {
    /// <summary>
    /// グラフィック制御用クラス
    /// 図形描画やウィンドウサイズ指定などの、グラフィック関連の制御を行うサブシステムです。
    /// </summary>
    public class Graphics {
        /// <summary>
        /// OS及びデバイスのグラフィック機能をラッピングする
        /// 内部的に使用する、グラフィック制御インスタンスです。
        /// </summary>
        private GraphicsDeviceManager _GraphicsDeviceManager = null;

        /// <summary>
        /// コンテンツ操作を行うインスタンス
        /// </summary>
        private ContentManager _Content = null;

        /// <summary>
        /// 主に文字列描画で使用する、スプライトバッチ管理インスタンス
        /// </summary>
        public SpriteBatch SpriteBatch;

        /// <summary>
        /// 各種オブジェクト描画時に使用する、OpenGL管理インスタンス
        /// </summary>
        private BasicEffect _Effect;

        /// <summary>
        /// OpenGL観点でのデバイス操作インスタンス
        /// </summary>
        public GraphicsDevice GraphicsDevice;

        private VertexPositionColor[] _VertexPositionColorList2;
        private VertexPositionColor[] _VertexPositionColorList5;
        private VertexPositionColor[] _VertexPositionColorList6;

        public Graphics(Game Game, ContentManager Content) {
            _Content = Content;

            _GraphicsDeviceManager = new GraphicsDeviceManager(Game);

            GraphicsDevice = _GraphicsDeviceManager.GraphicsDevice;
        }

        public Graphics(GraphicsDevice GraphicsDevice, ContentManager Content) {
            this.GraphicsDevice = GraphicsDevice;

            _Content = Content;
        }

        public void SetDisplaySize(int width, int height) {
            if (_GraphicsDeviceManager != null) {
                _GraphicsDeviceManager.PreferredBackBufferWidth = width;
                _GraphicsDeviceManager.PreferredBackBufferHeight = height;
            }
        }

        public bool IsFullScreen {
            get {
                return _GraphicsDeviceManager != null ?
                    _GraphicsDeviceManager.IsFullScreen : false;
            }
            set {
                if (_GraphicsDeviceManager != null) {
                    _GraphicsDeviceManager.IsFullScreen = value;
                }
            }
        }

        public void LoadContent() {
            if (GraphicsDevice == null && _GraphicsDeviceManager != null) {
                GraphicsDevice = _GraphicsDeviceManager.GraphicsDevice;
            }

            SpriteBatch = new SpriteBatch(GraphicsDevice);

            _Effect = new BasicEffect(GraphicsDevice);
            _Effect.VertexColorEnabled = true;

            _VertexPositionColorList2 = new VertexPositionColor[2];
            _VertexPositionColorList5 = new VertexPositionColor[5];
            _VertexPositionColorList6 = new VertexPositionColor[6];
        }

        public void DrawString(string text, SpriteFont font, Vector2 position, Color color) {
            SpriteBatch.Begin();
            SpriteBatch.DrawString(font, text, position, color);
            SpriteBatch.End();
        }

        public void DrawString(string text, SpriteFont font,
            Vector2 position, Color color, Color lineColor) {
            SpriteBatch.Begin();
            SpriteBatch.DrawString(font, text,
                new Vector2(position.X - 1, position.Y + 0), lineColor
                );
            SpriteBatch.DrawString(font, text,
                new Vector2(position.X + 0, position.Y - 1), lineColor
                );
            SpriteBatch.DrawString(font, text,
                new Vector2(position.X + 1, position.Y + 0), lineColor
                );
            SpriteBatch.DrawString(font, text,
                new Vector2(position.X + 0, position.Y + 1), lineColor
                );
            SpriteBatch.DrawString(font, text,
                new Vector2(position.X + 0, position.Y + 0), color
                );
            SpriteBatch.End();
        }

        public void DrawString(string text, SpriteFont font, Vector2 position, Color color, float scale) {
            SpriteBatch.Begin();
            SpriteBatch.DrawString(font, text,
                position, color, 0.0F, new Vector2(), scale, SpriteEffects.None, 0.0F
                );
            SpriteBatch.End();
        }

        public void DrawLine(float x0, float y0, float x1, float y1, Color color) {
            var w = GraphicsDevice.Viewport.Width / 2;
            var h = GraphicsDevice.Viewport.Height / 2;

            _VertexPositionColorList2[0] = new VertexPositionColor(new Vector3(-1.0F + (x0 / w), 1.0F - (y0 / h), 0.0F), color);
            _VertexPositionColorList2[1] = new VertexPositionColor(new Vector3(-1.0F + (x1 / w), 1.0F - (y1 / h), 0.0F), color);

            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; i++) {
                EffectPass pass = _Effect.CurrentTechnique.Passes[i];
                pass.Apply();
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, _VertexPositionColorList2, 0, 1);
            }
        }

        public void DrawRect(float x, float y, float w, float h, Color color) {
            var _w = GraphicsDevice.Viewport.Width / 2;
            var _h = GraphicsDevice.Viewport.Height / 2;

            _VertexPositionColorList5[0] = new VertexPositionColor(new Vector3(-1.0F + (x / _w), 1.0F - (y / _h), 0.0F), color);
            _VertexPositionColorList5[1] = new VertexPositionColor(new Vector3(-1.0F + ((x + w) / _w), 1.0F - (y / _h), 0.0F), color);
            _VertexPositionColorList5[2] = new VertexPositionColor(new Vector3(-1.0F + ((x + w) / _w), 1.0F - ((y + h) / _h), 0.0F), color);
            _VertexPositionColorList5[3] = new VertexPositionColor(new Vector3(-1.0F + (x / _w), 1.0F - ((y + h) / _h), 0.0F), color);
            _VertexPositionColorList5[4] = new VertexPositionColor(new Vector3(-1.0F + (x / _w), 1.0F - (y / _h), 0.0F), color);

            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; i++) {
                EffectPass pass = _Effect.CurrentTechnique.Passes[i];
                pass.Apply();
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, _VertexPositionColorList5, 0, 4);
            }
        }

        public void FillRect(float x, float y, float w, float h, Color color) {
            var _w = GraphicsDevice.Viewport.Width / 2;
            var _h = GraphicsDevice.Viewport.Height / 2;

            _VertexPositionColorList6[0] = new VertexPositionColor(new Vector3(-1.0F + (x / _w), 1.0F - (y / _h), 0.0F), color);
            _VertexPositionColorList6[1] = new VertexPositionColor(new Vector3(-1.0F + ((x + w) / _w), 1.0F - (y / _h), 0.0F), color);
            _VertexPositionColorList6[2] = new VertexPositionColor(new Vector3(-1.0F + ((x + w) / _w), 1.0F - ((y + h) / _h), 0.0F), color);
            _VertexPositionColorList6[3] = new VertexPositionColor(new Vector3(-1.0F + (x / _w), 1.0F - (y / _h), 0.0F), color); ;
            _VertexPositionColorList6[4] = new VertexPositionColor(new Vector3(-1.0F + ((x + w) / _w), 1.0F - ((y + h) / _h), 0.0F), color);
            _VertexPositionColorList6[5] = new VertexPositionColor(new Vector3(-1.0F + (x / _w), 1.0F - ((y + h) / _h), 0.0F), color);

            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; i++) {
                EffectPass pass = _Effect.CurrentTechnique.Passes[i];
                pass.Apply();
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, _VertexPositionColorList6, 0, 2);
            }
        }

        public void FillRect(Rectangle rect, Color color) {
            FillRect(rect.X, rect.Y, rect.Width, rect.Height, color);
        }

        public void DrawRect(Rectangle rect, Color color) {
            DrawRect(rect.X, rect.Y, rect.Width, rect.Height, color);
        }

        public void DrawImage(Texture2D image, Vector2 position) {
            SpriteBatch.Begin();
            SpriteBatch.Draw(image, position, Color.White);
            SpriteBatch.End();
        }

        public void DrawImage(Texture2D image, Vector2 position, Color color) {
            SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            SpriteBatch.Draw(image, position, color);
            SpriteBatch.End();
        }

        public void DrawImage(Texture2D image, float x, float y, float rad) {
            SpriteBatch.Begin();
            SpriteBatch.Draw(image, new Rectangle((int)x, (int)y, image.Width, image.Height), new Rectangle(0, 0, image.Width, image.Height), Color.White, rad, new Vector2(), SpriteEffects.None, 0.0F);
            SpriteBatch.End();
        }

        public void DrawImage(Texture2D image, float x, float y, float rad, Color color) {
            SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            SpriteBatch.Draw(image, new Rectangle((int)x, (int)y, image.Width, image.Height),
                new Rectangle(0, 0, image.Width, image.Height), color, rad, new Vector2(), SpriteEffects.None, 0.0F);
            SpriteBatch.End();
        }

        public void DrawImage(Texture2D image, Vector2 position, Rectangle rect) {
            SpriteBatch.Begin();
            SpriteBatch.Draw(image, position, rect, Color.White);
            SpriteBatch.End();
        }

        public void DrawImage(Texture2D image, Rectangle rect) {
            SpriteBatch.Begin();
            SpriteBatch.Draw(image, rect, Color.White);
            SpriteBatch.End();
        }
    }
}
