/*
 * Shows a number as up to three digit images that rise, fade out and then remove themselves from
 * BitmapScreen. Init picks the digit textures and a centered start position, Update moves and
 * fades the object by scaled elapsed milliseconds, and Draw paints the digits left to right
 * relative to the camera.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.RSMath;
using RenroZo.Data;

namespace RenroZo.Display
{
    /// <summary>
    /// 数字描画
    /// </summary>
    public class BitmapNumberObj : RSEffect.EffectDisplayItem
    {
        private static string[] IMAGE_PATH_LIST =
        {
            "/sys/num/0.png",
            "/sys/num/1.png",
            "/sys/num/2.png",
            "/sys/num/3.png",
            "/sys/num/4.png",
            "/sys/num/5.png",
            "/sys/num/6.png",
            "/sys/num/7.png",
            "/sys/num/8.png",
            "/sys/num/9.png"
        };

        //演出時間
        private const int PLAY_TIME1 = 300;
        private const int PLAY_TIME2 = 200;

        //描画パラメータ
        private const int IMAGE_WIDTH = 30;
        private Texture2D[] _Images;
        private float _Alpha;

        //再生時間
        private float _CurrentPlayTime;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="queue"></param>
        public BitmapNumberObj(Queue<BitmapObj> queue) : base(queue)
        {
            // Three slots cap the display at three digits; for longer numbers only the three
            // highest positions are requested.
            _Images = new Texture2D[3];
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(int number, float x, float z)
        {
            base.Init(new Rectangle(0, 0, 100, 50));

            //桁数を求める
            int col = number > 0 ? (int)Math.Log10(number) + 1 : 1;

            //桁数を更新する
            for (int i = 0; i < _Images.Length; i++)
            {
                // Slots past the digit count are cleared because Init can run again on the same
                // object and would otherwise leave digits from an earlier number.
                if (col <= i)
                {
                    _Images[i] = null;
                    continue;
                }

                // Slot 0 asks for position col - 1, so digits fill left to right from the highest
                // position; the result indexes the ten-entry path list and so must be 0 to 9.
                int n = RSMath.Lib.NumberAt(number, col - 1 - i);
                _Images[i] = DataManager.ImagesResource[IMAGE_PATH_LIST[n]];
            }

            // Shifts left by whole digit widths for half the digit count, using integer division:
            // one digit gives no shift, while two or three digits give 30.
            Trans.X = x - ((col/2) * IMAGE_WIDTH);
            Trans.Z = z;

            ZIndex = 20000; 
            _Alpha = 1f;
            _CurrentPlayTime = 0f;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            //移動
            float t1 = _CurrentPlayTime / PLAY_TIME1;
            float v1 = (float)Math.Sin(t1 * (Math.PI / 2));
            // t1 keeps growing past 1, so Y peaks at -100 at 300 ms and then sinks again, for
            // example about -50 at 500 ms.
            Trans.Y = v1 * -100f;

            //透明度
            if (_CurrentPlayTime > PLAY_TIME1)
            {
                float t2 = (_CurrentPlayTime - PLAY_TIME1) / PLAY_TIME2;
                float v2 = (float)Math.Sin(t2 * (Math.PI / 2));
                // Alpha falls from 1 to 0 over the last 200 ms, for example about 0.29 at 400 ms.
                _Alpha = 1f - (v2);
            }

            //更新
            _CurrentPlayTime += (gameTime.ElapsedGameTime.Milliseconds * Animation.TimeManager.Scale);

            if (_CurrentPlayTime > PLAY_TIME1 + PLAY_TIME2)
                BitmapScreen.Remove(this);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(Graphics g, Camera.Camera2D camera)
        {
            g.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            for (int n = 0; n < _Images.Length; n++)
            {
                Texture2D image = _Images[n];

                // Trans.Z acts as the base screen height and Trans.Y as the rise offset; both are
                // added before the camera position is subtracted.
                if (image != null)
                    g.SpriteBatch.Draw(image, new Vector2(Trans.X + (n * IMAGE_WIDTH) - camera.Trans.X,
                                                          Trans.Y + Trans.Z - camera.Trans.Y),
                                              new Color(1f,1f,1f,_Alpha));
            }

            g.SpriteBatch.End();
        }
    }
}
