/*
 * A thrown magic projectile built on AtkThrowObj that can carry a particle emitter, play a looping
 * directional motion, expire after a lifetime and trigger follow-up effects. Init sets the base
 * throw values first, then these extras. Update advances the motion, picks the left or right idle
 * by the sign of Force.X, counts down the life and keeps the emitter on the projectile. On hit or
 * landing, the matching ThrowAfter removes the projectile and its emitter, spawns an effect and
 * can deal an area attack; a null ThrowAfter leaves the projectile in play.
 */
using System.Collections.Generic;
using RenroZo;
using RenroZo.Display;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.RSEffect.Particle;
using RenroZo.Animation;
using RenroZo.LoaderInfo;
using RenroZo.Sound;

namespace RenroZo.Display.Magic
{
    class ThrowMagic : AtkThrowObj
    {
        private PEmitter _Emitter;
        private ThrowAfter _Hit_ThrowAfter;
        private ThrowAfter _Land_ThrowAfter;

        /// <summary>
        /// Lifetime in scaled milliseconds; zero or less means no time limit.
        /// </summary>
        private int _Life;
        private float _CurrentTime;

        private bool _IsMotion;
        private float _CurrentFrame;
        /// <summary>
        /// Frames advanced per update at time scale 1; a 4-frame motion loops about every 13
        /// updates.
        /// </summary>
        private float _FrameFactor = 0.32f;
        private Motion _CurrentMotion;
        private MotionList _MotionList;
        private AnimationID.ID _CurrentAnimation;

        public ThrowMagic(Queue<BitmapObj> queue)
            :base(queue)
        {
        }

        public void Init(BitmapCharacter actor, Texture2D Image, int atk_value, Vector2 throw_force, Vector2 blow_force,
            int rot_speed, int target_wait_frame, int offsetY, bool use_shadow,
            PEmitter emitter, ThrowAfter hit_after, ThrowAfter land_after, 
            float friction, float gravity,
            int life, string hit_after_sound_key, string hit_after_effect_key, 
            MotionList motion_list, int idle_sound_tick, string idle_sound_key, bool is_move_for_dir)
        {
            Init(actor, Image, atk_value, throw_force, blow_force, target_wait_frame, offsetY, use_shadow, hit_after_sound_key, hit_after_effect_key, idle_sound_tick, idle_sound_key);

            _Emitter = emitter;
            SetRotSpeed(rot_speed, is_move_for_dir);
            _Hit_ThrowAfter = hit_after;
            _Land_ThrowAfter = land_after;
            _Friction = friction;
            _Gravity = gravity;
            _Life = life;
            _CurrentTime = 0;

            _MotionList = motion_list;
            // Motion drawing is enabled only when a motion list is given; otherwise only the base
            // drawing appears.
            _IsMotion = _MotionList != null;
            _CurrentMotion = null;
            if (_IsMotion)
            {
                // Clearing the current ID first keeps SetAnimation's early return from skipping
                // the reset, so a reinitialised instance always starts Idle_Left at frame 0.
                _CurrentAnimation = AnimationID.ID.None;
                SetAnimation(AnimationID.ID.Idle_Left);
            }
        }

        public void SetAnimation(AnimationID.ID animationID)
        {
            // Repeated calls with the active ID are ignored, which lets Update request a direction
            // on every frame without restarting the loop.
            if (_CurrentAnimation == animationID)
                return;
            _CurrentAnimation = animationID;
            // The motion list is indexed by the numeric value of the ID.
            _CurrentMotion = _MotionList.Motions[(int)animationID];
            _CurrentFrame = 0;
        }


        public override void Draw(Graphics g, RenroZo.Camera.Camera2D camera)
        {
            base.Draw(g, camera);
            if (_IsMotion)
            {
                DrawBegin(g);
                // Truncates the fractional frame counter to pick the frame to draw.
                Frame frame = _CurrentMotion.Frames[(int)_CurrentFrame];
                for (int i = 0; i < frame.ElementCount; i++)
                {
                    AnimationItem aitem = frame.Elements[i];
                    if (aitem.Image.Texture != null)
                    {
                        // Offsets put the motion's bottom centre at the object: half the motion
                        // width to the left and its full height up from Y plus Z, with the camera
                        // position scaled by CameraWeight.
                        g.SpriteBatch.Draw(aitem.Image.Texture,
                            new Vector2(Trans.X + aitem.X - camera.Trans.X * CameraWeight - _MotionList.Rect.Width / 2,
                                Trans.Y + Trans.Z + aitem.Y - camera.Trans.Y * CameraWeight - _MotionList.Rect.Height),
                            aitem.Image.Rect,
                            new Color(1.0f, 1.0f, 1.0f, aitem.Alpha),
                            aitem.Rad, Vector2.Zero, aitem.Scale, aitem.Flip, 0);
                    }
                }
                DrawEnd(g);
            }
        }

        public override void AddedBitmapScreen()
        {
            base.AddedBitmapScreen();
            // The emitter joins the screen with the projectile, so both are added and removed
            // together.
            if (_Emitter != null)
                BitmapScreen.Add(_Emitter);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (_IsMotion)
            {
                _CurrentFrame += _FrameFactor * TimeManager.Scale;
                // Wraps to 0 rather than by the overshoot, so a counter of 4.16 in a 4-frame
                // motion restarts exactly at frame 0.
                if (_CurrentFrame >= _CurrentMotion.FrameCount)
                {
                    _CurrentFrame = 0;
                }

                // Zero X force counts as rightward.
                if (Force.X < 0)
                    SetAnimation(AnimationID.ID.Idle_Left);
                else
                    SetAnimation(AnimationID.ID.Idle_Right);
            }

            if (_Life > 0)
            {
                // Elapsed time is scaled like the animation, so slow motion also stretches the
                // lifetime.
                _CurrentTime += gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale;
                if (_CurrentTime > _Life)
                {
                    BitmapScreen.Remove(this);
                    if(_Emitter != null)
                        BitmapScreen.Remove(_Emitter);
                }
            }
            if (_Emitter != null)
            {
                // The emitter follows the projectile on every axis so particles appear where it
                // is.
                _Emitter.Trans.X = Trans.X;
                _Emitter.Trans.Y = Trans.Y;
                _Emitter.Trans.Z = Trans.Z;
            }
        }

        public override void _HitAfter()
        {
            if (_Hit_ThrowAfter == null)
                return;
            _ApplyThrowAfter(_Hit_ThrowAfter);
        }
        protected override void _LandAfter()
        {
            if (_Land_ThrowAfter == null)
                return;
            // The after sound plays on landing, and only when a land ThrowAfter exists.
            if(_HitAfterSoundKey != null)
                SoundController.Play(_HitAfterSoundKey);
            _ApplyThrowAfter(_Land_ThrowAfter);
        }

        private void _ApplyThrowAfter(ThrowAfter throw_after)
        {
            BitmapScreen.Remove(this);
            if (_Emitter != null)
                BitmapScreen.Remove(_Emitter);
            if (throw_after.Effect != null)
            {
                RSEffect.BitmapEffect bmp_effect = BitmapScreen.DB.GetBitmapEffect(throw_after.Effect, Trans.X, Trans.Y, Trans.Z);
                if(bmp_effect != null)
                    BitmapScreen.Add(bmp_effect);
            }
            if (throw_after.Bomb != null)
            {
                // The bomb area is centred on (X, Z) with the bomb's size. Example: X 300, Z 100
                // and an 80 by 40 bomb give the rectangle (260, 80, 80, 40).
                BitmapScreen.ChrController.ATK(Actor, new Rectangle((int)Trans.X - throw_after.Bomb.Rect.Width / 2, (int)Trans.Z - throw_after.Bomb.Rect.Height / 2, throw_after.Bomb.Rect.Width, throw_after.Bomb.Rect.Height), Trans.X, Trans.Z, Z_AREA, throw_after.Bomb.Damage, throw_after.Bomb.BlowForce, throw_after.Bomb.TargetWaitFrame);
            }
        }
    }

    public class ThrowAfter
    {
        public RSEffect.EffectInstanceParameter Effect;
        public ThrowAfterBomb Bomb;
        /// <summary>
        /// Loads the effect description through the content manager only when an effect name is
        /// set, leaving Effect null otherwise; Bomb is taken over as given.
        /// </summary>
        public ThrowAfter(ThrowAfterInfo throw_after_info)
        {
            if (throw_after_info.Effect != "")
            {
                Effect = new RenroZo.RSEffect.EffectInstanceParameter(Data.DataManager.ContentManager.Load<RenroZo.LoaderInfo.EffectInfo>(throw_after_info.Effect));
            }
            Bomb = throw_after_info.Bomb;
        }
    }
}
