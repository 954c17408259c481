/*
 * Shows a pickup that removes itself after a timeout. Update counts _RemoveTime down by scaled
 * elapsed milliseconds, starts blinking once it falls below _BlinkTime, and removes the item once
 * it goes negative. With the defaults of 10000 and 5000, the item blinks for its last 5000 scaled
 * milliseconds. Using the item and landing each play an optional sound.
 */
using System.Collections.Generic;



using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Camera;
using RenroZo.Sound;
using RenroZo.Animation;

namespace RenroZo.Display.Item
{
    public class DisplayItem : PhyObj
    {
        private int _BlinkCount;
        private bool _IsBlink;

        protected float _RemoveTime;

        private int _BlinkTime;

        public bool IsActiveItem;

        private string _SoundKeyLandAfter;
        private string _SoundKeyUse;


        public DisplayItem(Queue<BitmapObj> queue) : base(queue) { }

        public void Init(Texture2D Image, Rectangle rect, string soundkey_use, string soundkey_land_after)
        {
            base.Init(Image, rect, true);
            IsActiveItem = true;

            _SoundKeyUse = soundkey_use;
            _SoundKeyLandAfter = soundkey_land_after;

            _RemoveTime = 10000;
            _BlinkTime = 5000;

        }

        public void SetRemoveTime(int time)
        {
            _RemoveTime = time;
        }

        public void SetBlinkTime(int time)
        {
            _BlinkTime = time;
        }

        public virtual void UseItem(BitmapCharacter chr)
        {
            //サウンド
            if (_SoundKeyUse != null)
            {
                SoundController.Play(_SoundKeyUse);
            }

            return;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // ElapsedGameTime.Milliseconds is the millisecond component of the elapsed span, and
            // it is multiplied by TimeManager.Scale.
            _RemoveTime -= gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale;

            _IsBlink = _RemoveTime < _BlinkTime;

            if (_RemoveTime < 0)
            {
                BitmapScreen.Remove(this);
            }
        }

        public override void Draw(Graphics g, Camera2D camera)
        {
            if (_IsBlink)
            {
                // While blinking, one draw in five is skipped. Counts 0 to 3 draw; at 4 the count
                // resets to 0 and the method returns without drawing.
                if (_BlinkCount++ > 3)
                {
                    _BlinkCount = 0;
                    return;
                }
            }

            base.Draw(g, camera);
        }


        protected override void _LandAfter()
        {
            base._LandAfter();

            //サウンド
            if (_SoundKeyLandAfter != null)
            {
                SoundController.Play(_SoundKeyLandAfter);
            }
        }

    }

}
