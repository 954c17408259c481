/*
 * Animated effect that lives for a set time, can carry a particle emitter and can follow a target
 * object. Init resets it for reuse, and the emitter is added to the screen with it and removed
 * first when it leaves. Each Update adds scaled elapsed time and removes the effect once that
 * passes its life.
 */
using System.Collections.Generic;
using RenroZo.Display;
using RenroZo.Animation;
using RenroZo.RSEffect.Particle;
using Microsoft.Xna.Framework;

namespace RenroZo.RSEffect
{
    public class BitmapEffect : BitmapAnimationObj
    {
        PEmitter _Emitter;
        int _Life;
        float _CurrentTime;
        BitmapObj _ConstrainTarget;

        public BitmapEffect(Queue<BitmapObj> queue) : base(queue) { }

        public void Init(MotionList motion_list, PEmitter emitter, int life,float x, float y, float z, int z_index,float camera_weight)
        {
            Init(motion_list, x, y, z, z_index, camera_weight,false);

            // Cleared on each Init so a reused effect does not keep following an earlier target.
            _ConstrainTarget = null;

            _CurrentTime = 0;
            _Life = life;
            _Emitter = emitter;

            if (_Emitter != null)
            {
                _Emitter.Trans.X = x;
                _Emitter.Trans.Y = y;
                _Emitter.Trans.Z = z;
            }

        }

        public override void AddedBitmapScreen()
        {
            base.AddedBitmapScreen();
            if (_Emitter != null)
            {
                BitmapScreen.Add(_Emitter);
            }
        }

        public override void RemovedBitmapScreen()
        {
            if (_Emitter != null)
            {
                BitmapScreen.Remove(_Emitter);
            }
            base.RemovedBitmapScreen();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Adds the frame's Milliseconds scaled by TimeManager.Scale; at 16 ms and a scale of
            // 0.5, a life of 100 ends after 13 frames, when the total reaches 104.
            _CurrentTime += gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale;
            if (_CurrentTime > _Life)
            {
                BitmapScreen.Remove(this);
            }

            if (_ConstrainTarget != null)
            {
                Trans.X = _ConstrainTarget.Trans.X;
                Trans.Y = _ConstrainTarget.Trans.Y;
                Trans.Z = _ConstrainTarget.Trans.Z;
            }
        }

        public void SetConstrain(PlayerObj playerObj)
        {
            _ConstrainTarget = playerObj;
        }
    }
}
