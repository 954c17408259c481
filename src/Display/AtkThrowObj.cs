/*
 * A thrown attack object. Each frame it asks the screen's character controller whether its
 * rectangle hits anyone, and on a hit it plays an optional sound and calls the overridable
 * _HitAfter hook. Init sets up the image and shadow through PhyObj, copies the thrower's position,
 * and stores the attack value, blow force, wait frames and effect key that every hit check passes
 * on. An optional sound repeats on a timer while the object is alive. Update uses BitmapScreen, so
 * the object must belong to a screen first.
 */
using System.Collections.Generic;
using RenroZo.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Animation;
using RenroZo.Display;
using RenroZo.Character;

namespace RenroZo.Display
{
    public class AtkThrowObj : PhyObj
    {
        //攻撃用
        protected const int Z_AREA = 40;
        public BitmapCharacter Actor;
        /// <summary>
        /// Hit checks use PosZ, which is the thrower's Z at Init time, while Trans.Z is set one
        /// higher.
        /// </summary>
        public float PosZ;
        private int _AtkValue;
        private Vector2 _BlowForce;
        private int _TargetWaitFrame;

        //特殊
        protected string _HitAfterSoundKey;
        private string _HitAfterEffectKey;
        //移動音
        private bool _IsIdleSound;
        private string _IdleSoundKey;
        private int _IdleSoundTick;
        private float _IdleSoundTimer;

        //---------------
        public AtkThrowObj(Queue<BitmapObj> queue)
            : base(queue)
        {
        }

        /* 初期化 */
        public void Init(BitmapCharacter actor,
                         Texture2D Image, 
                         int atk_value, 
                         Vector2 throw_force, 
                         Vector2 blow_force,
                         int target_wait_frame,
                         int offsetY,
                         bool use_shadow,
                         string hit_after_sound_key,
                         string hit_after_effect_key,
                         int idle_sound_tick,
                         string idle_sound_key)
        {
            Init(Image, new Rectangle(0, 0, Image.Width, Image.Height), use_shadow);

            //攻撃力
            Actor = actor;
            // With a null actor, the position stays as PhyObj's Init left it.
            if (Actor != null)
            {
                this.PosZ = Actor.Trans.Z;
                this.Trans.X = Actor.Trans.X;
                // offsetY raises the starting point, because PhyObj treats Y below zero as
                // airborne.
                this.Trans.Y = Actor.Trans.Y - offsetY;
                this.Trans.Z = Actor.Trans.Z + 1;
            }

            _AtkValue = atk_value;
            // Only X and Y of throw_force are copied, so Force.Z keeps whatever value it already
            // held.
            Force.X = throw_force.X;
            Force.Y = throw_force.Y;
            _BlowForce = blow_force;
            this._TargetWaitFrame = target_wait_frame;

            _HitAfterSoundKey = hit_after_sound_key;
            _HitAfterEffectKey = hit_after_effect_key;

            // The idle sound runs only with a key and a positive interval. For example, a tick of
            // 150 replays it after more than 150 scaled milliseconds.
            this._IsIdleSound = idle_sound_key != null && idle_sound_tick > 0;
            this._IdleSoundTick = idle_sound_tick;
            this._IdleSoundKey = idle_sound_key;
            this._IdleSoundTimer = 0;
        }

        //--------------------
        //アップデート
        public override void Update(GameTime gameTime)
        {
            if (this._IsIdleSound)
            {
                // The time is scaled by TimeManager.Scale, so a slower scale spaces the sounds
                // further apart. Resetting to 0 drops any overshoot.
                this._IdleSoundTimer += gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale;
                if (this._IdleSoundTimer > this._IdleSoundTick)
                {
                    this._IdleSoundTimer = 0;
                    Sound.SoundController.Play(_IdleSoundKey);
                }
            }

            // ATK returns true on a hit, which triggers the sound and _HitAfter. base.Update runs
            // afterwards, so the object still moves on the frame of a hit.
            if (BitmapScreen.ChrController.ATK(Actor, this.Trans.Rect, this.Trans.X, PosZ, Z_AREA, _AtkValue, _BlowForce, _TargetWaitFrame, _HitAfterEffectKey))
            {
                if (_HitAfterSoundKey != null)
                {
                    Sound.SoundController.Play(_HitAfterSoundKey);
                }
                _HitAfter();
            }
            base.Update(gameTime);
        }

        /* 攻撃後の処理（継承用） */
        public virtual void _HitAfter()
        {

        }
    }
}
