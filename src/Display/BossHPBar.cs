/*
 * Draws a boss's HP gauge with a numeric "current / max" readout, reading HP and HP_MAX from the
 * bound character every frame. Init binds the character and position and starts a one-second
 * fade-in. Remove starts a one-second fade-out, after which the bar takes itself off the screen.
 * Update prepares the digit textures and their x offsets. Draw uses them after drawing the back
 * plate, fill and frame in one immediate sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Data;
using RenroZo.RSMath;
using System;
using System.Collections.Generic;

namespace RenroZo.Display
{
    class BossHPBar : BitmapObj
    {
        private static string[] HP_IMAGE_PATH_LIST = new string[]
        {
            "/sys/num3/0.png",
            "/sys/num3/1.png",
            "/sys/num3/2.png",
            "/sys/num3/3.png",
            "/sys/num3/4.png",
            "/sys/num3/5.png",
            "/sys/num3/6.png",
            "/sys/num3/7.png",
            "/sys/num3/8.png",
            "/sys/num3/9.png",
        };

        /// <summary>
        /// At full HP the fill is 325 px wide; it is drawn 8 px tall at offset (4, 6) inside the
        /// back plate.
        /// </summary>
        private const int BAR_WIDTH = 325;
        private const int BAR_HEIGHT = 8;

        private const int PLAY_TIME = 1000;
        private const int NUM_IMAGE_WIDTH = 8;

        private Texture2D _BarImageHP;
        private Texture2D _BarBack;
        private Texture2D _BarOver;

        private BitmapCharacter _Chr;

        /// <summary>
        /// Grows by 0.05 per Update up to 1, so the fill sweeps in over 20 frames however long each
        /// frame takes.
        /// </summary>
        private float _StartAnimValue;

        private int _CurrentTime;

        private Color _Color;

        private bool _IsRemove;

        private Texture2D[] _ImageList_HP_Now;
        private Texture2D[] _ImageList_HP_Max;

        private Texture2D _SlashTxt;

        private int _XPos_HP_Now;
        private int _XPos_HP_Max;

        public BossHPBar(Queue<BitmapObj> queue) : base(queue)
        {
            _BarImageHP = DataManager.ImagesResource["/sys/ui/status_bar_hp.png"];
            _BarBack = DataManager.ImagesResource["/sys/ui/status_bar_boss_back.png"];
            _BarOver = DataManager.ImagesResource["/sys/ui/status_bar_boss_over.png"];
            ZIndex = 12000;

            _Color = Color.White;
            CameraWeight = 0;

            // Each array has four slots, so at most four digits of each number are shown.
            _ImageList_HP_Now = new Texture2D[4];
            _ImageList_HP_Max = new Texture2D[4];

            _SlashTxt = DataManager.ImagesResource["/sys/num3/s.png"];
        }

        public void Init(BitmapCharacter chr, float pos_x, float pos_y)
        {
            _Chr = chr;

            _StartAnimValue = 0;

            _CurrentTime = 0;
            _Color.A = 0;

            _IsRemove = false;

            Trans.X = pos_x;
            Trans.Y = pos_y;
        }

        private void _UpdateImageList(int keta, Texture2D[] image_list, float number, string[] image_key_list)
        {
            // A negative digit count is raised to one digit.
            if (keta < 0)
            {
                keta = 1;
            }

            for (int i = 0; i < image_list.Length; i++)
            {
                if (keta <= i)
                {
                    image_list[i] = null;
                }
                else
                {
                    // Slot i asks NumberAt for position keta-1-i, so slot 0 takes the highest
                    // position. Slots at or beyond keta are cleared, so no stale digits from a
                    // longer number remain.
                    int n = RSMath.Lib.NumberAt(number, keta - 1 - i);
                    image_list[i] = DataManager.ImagesResource[image_key_list[n]];
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (_StartAnimValue < 1)
            {
                _StartAnimValue += 0.05f;

                if (_StartAnimValue > 1)
                {
                    _StartAnimValue = 1;
                }
            }

            _CurrentTime += gameTime.ElapsedGameTime.Milliseconds;
            // Within the first PLAY_TIME ms, alpha ramps from 0 to 255, or from 255 to 0 after
            // Remove; 250 ms into a fade-in it is 63. After that it stays at 255, or, when
            // removing, the bar drops itself from the screen.
            if (_CurrentTime > PLAY_TIME)
            {
                if (_IsRemove)
                {
                    _Color.A = 0;
                    BitmapScreen.Remove(this);
                }
                else
                {
                    _Color.A = 255;
                }
            }
            else
            {
                if (_IsRemove)
                {
                    _Color.A = (byte)(255 - (255 * (_CurrentTime / (float)PLAY_TIME)));
                }
                else
                {
                    _Color.A = (byte)(255 * (_CurrentTime / (float)PLAY_TIME));
                }
            }

            // The digit count is floor(log10(n)) + 1: 1234 gives 4 and 9 gives 1.
            int keta_now = (int)Math.Log10(_Chr.ChrParam.HP) + 1;
            int keta_max = (int)Math.Log10(_Chr.ChrParam.HP_MAX) + 1;

            _UpdateImageList(keta_now, _ImageList_HP_Now, _Chr.ChrParam.HP, HP_IMAGE_PATH_LIST);
            _UpdateImageList(keta_max, _ImageList_HP_Max, _Chr.ChrParam.HP_MAX, HP_IMAGE_PATH_LIST);

            // The max value is right-aligned to end at x 320 with 8 px per digit. The current
            // value sits further left, leaving 12 px for the slash. For HP 1234 of 5000, max
            // starts at 288 and current at 244.
            _XPos_HP_Max = 320 - keta_max * NUM_IMAGE_WIDTH;
            _XPos_HP_Now = _XPos_HP_Max - keta_now * NUM_IMAGE_WIDTH - 12; // "/"の幅
        }

        public override void Draw(Graphics g, RenroZo.Camera.Camera2D camera)
        {
            g.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            g.SpriteBatch.Draw(_BarBack, new Vector2(Trans.X, Trans.Y), _Color);

            float width;
            width = (float)_Chr.ChrParam.HP / (float)_Chr.ChrParam.HP_MAX;

            // The fill is HP/HP_MAX of the bar width, scaled by the sweep-in value.
            width *= _StartAnimValue;

            g.SpriteBatch.Draw(_BarImageHP, new Rectangle((int)Trans.X + 4, (int)Trans.Y + 6, (int)(width * BAR_WIDTH), BAR_HEIGHT), _Color);
            g.SpriteBatch.Draw(_BarOver, new Vector2(Trans.X, Trans.Y), _Color);

            // The slash and digits use Color.White, so they do not follow the bar's fade.
            g.SpriteBatch.Draw(_SlashTxt, new Vector2(this.Trans.X + this._XPos_HP_Max - 10, this.Trans.Y + 6), Color.White);
            _DrawImageList(g, _ImageList_HP_Now, new Vector2(this.Trans.X + this._XPos_HP_Now, this.Trans.Y + 4));
            _DrawImageList(g, _ImageList_HP_Max, new Vector2(this.Trans.X + this._XPos_HP_Max, this.Trans.Y + 4));

            g.SpriteBatch.End();
        }

        private void _DrawImageList(Graphics g, Texture2D[] image_list, Vector2 pos)
        {
            // Digits are laid out left to right, advancing by each texture's own width; empty
            // slots take no space.
            int d = 0;
            for (int i = 0; i < image_list.Length; i++)
            {
                Texture2D t = image_list[i];

                if (t != null)
                {
                    g.SpriteBatch.Draw(t, new Vector2(pos.X + d, pos.Y), Color.White);
                    d += t.Width;
                }
            }
        }

        /// <summary>
        /// Restarts the timer so that Update fades the bar out over PLAY_TIME and then removes it.
        /// </summary>
        public void Remove()
        {
            _CurrentTime = 0;
            _IsRemove = true;
        }
    }
}
