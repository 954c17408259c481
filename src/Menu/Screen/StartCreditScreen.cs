/*
 * Plays the opening credits: a short black hold, then a fade-in, a hold and a fade-out for each of
 * three images, after which the screen removes and disposes itself and opens GameStartScreen.
 * Update advances a session counter on a millisecond timer and sets the alpha of a black mask.
 * Draw paints that mask over the whole 1280x720 screen after the images, and Dispose unloads the
 * image set loaded in the constructor.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using RenroZo.Data;
using RenroZo.Display;

namespace RenroZo.Menu.Screen
{
    public class StartCreditScreen : BitmapScreen
    {
        const int START_TIME = 500;
        const int FADE_TIME = 200;
        const int SHOW_TIME = 1500;

        int _Timer;
        List<BitmapImageObj> _Images;
        int _ImgIndex;
        Texture2D _BlackTexture;
        /// <summary>マスクの色</summary>
        Color _MaskColor;

        /// <summary>
        /// -1 is the initial hold, 0 the fade-in, 1 the hold and 2 the fade-out; after a fade-out
        /// the counter returns to 0 for the next image.
        /// </summary>
        int _Session = -1;

        public StartCreditScreen()
            : base()
        {
            DataManager.LoadImage("img\\start_credit");
            QueueInitParameter param = new QueueInitParameter();
            param.BitmapImageObj = 6;
            DB.CreateInstance(this, param, true, false, false);

            _Images = new List<BitmapImageObj>()
            {
                DB.GetBitmapImageObj(DataManager.ImagesResource["/start_credit/vento_aureo.png"], 640, 0, 720, 0, 0f),
                DB.GetBitmapImageObj(DataManager.ImagesResource["/start_credit/sound.png"], 640, 0, 720, 0, 0f),
                DB.GetBitmapImageObj(DataManager.ImagesResource[string.Format("/start_credit/hd_warning_info_{0}.png", DataManager.Lang)], 640, 0, 720, 0, 0f)
            };

            // Only the first image is shown at the start; the others are swapped in one at a time,
            // the third chosen by the current language.
            Add(_Images[0]);

            _BlackTexture = DataManager.ImagesResource["/sys/other/blank1.png"];
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            _Timer += gameTime.ElapsedGameTime.Milliseconds;

            if (_Session == -1)
            {
                float n = (float)_Timer / (float)START_TIME;
                // Each phase resets the timer to 0 when it finishes, so any time past the end of a
                // phase is dropped.
                if (n > 1) { _Session++; _Timer = 0; }

                _MaskColor.A = 255;
            }
            else if (_Session == 0)
            {
                float n = (float)_Timer / (float)FADE_TIME;
                if (n > 1) { n = 1; _Session++; _Timer = 0; }

                // The fade-in lowers the mask alpha: 100 ms into the 200 ms phase, n is 0.5 and
                // the alpha is 127.
                _MaskColor.A = (byte)((1.0f - n) * 255);
            }
            else if (_Session == 1)
            {
                float n = (float)_Timer / (float)SHOW_TIME;
                if (n > 1) { n = 1; _Session++; _Timer = 0;
                }
            }
            else if (_Session == 2)//フェードアウト
            {
                float n = (float)_Timer / (float)FADE_TIME;
                if (n > 1) 
                {
                    n = 1;
                    _Session = 0;
                    _ImgIndex++;
                    _Timer = 0;
                    if (_ImgIndex >= _Images.Count)
                    {
                        //スタートメニューに推移
                        
                        MenuController.RemoveScreen(this, true, true);
                        MenuController.AddScreen(new GameStartScreen());
                    }
                    else
                    {
                        //次の画像を代入
                        Remove(_Images[_ImgIndex - 1]);
                        Add(_Images[_ImgIndex]);
                    }
                }

                // The fade-out raises the mask alpha from 0 back to 255.
                _MaskColor.A = (byte)(n * 255);
            }
        }

        public override void Draw()
        {
            base.Draw();

            _Graphics.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.NonPremultiplied);
            // The mask's RGB is never set and stays 0, so the blank texture is tinted black and
            // only its alpha changes.
            _Graphics.SpriteBatch.Draw(_BlackTexture, new Rectangle(0, 0, 1280, 720), _MaskColor);
            _Graphics.SpriteBatch.End();
        }

        public override void Dispose()
        {
            base.Dispose();
            DataManager.UnLoadImage("img\\start_credit");
        }
    }
}
