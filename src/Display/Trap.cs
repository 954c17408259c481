/*
 * Implements a stage hazard that can move, blink between shown and hidden states, and damage
 * characters inside its hit box while shown. Init copies the settings, which TrapInfo mirrors, and
 * starts the trap shown with the Idle_Left animation. Update moves the trap and toggles visibility
 * on a timer, firing an optional throw object on each appearance. It also counts down to
 * self-removal and runs the attack check. An optional shadow is created in Init and joins and
 * leaves the screen together with the trap.
 */
using RenroZo.Animation;
using RenroZo.Display.Magic;
using RenroZo.Sound;
using System.Collections.Generic;

namespace RenroZo.Display
{
    public class Trap : BitmapAnimationObj
    {
        /// <summary>
        /// 攻撃範囲
        /// </summary>
        private Microsoft.Xna.Framework.Rectangle _DefaultAtkRange;

        /// <summary>
        /// 攻撃力
        /// </summary>
        private int _AtkValue;

        /// <summary>
        /// 攻撃衝撃
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 _BlowForce;

        /// <summary>
        /// 攻撃時間
        /// </summary>
        private int _TargetWaitFrame;

        /// <summary>
        /// ヒットエフェクトのキー
        /// </summary>
        private string _HitEffectKey;

        /// <summary>
        /// ヒット時音
        /// </summary>
        private string _HitAfterSoundKey;

        /// <summary>
        /// 速度
        /// </summary>
        private Microsoft.Xna.Framework.Vector3 _Speed;

        /// <summary>
        /// 速度の加算値
        /// </summary>
        private Microsoft.Xna.Framework.Vector3 _SpeedAdd;

        /// <summary>
        /// 表示タイマー
        /// </summary>
        private int _ShowTimer;

        /// <summary>
        /// 表示タイマー初期値
        /// </summary>
        private int _DefaultShowTimer;

        /// <summary>
        /// 移動タイマー
        /// </summary>
        private int _MoveTimer;

        /// <summary>
        /// 削除タイマー
        /// </summary>
        private int _RemoveTimer;

        /// <summary>
        /// 表示座標のタイマーを見るか否か
        /// </summary>
        private bool _IsShowTimer;

        /// <summary>
        /// 削除座標のタイマーを見るか否か
        /// </summary>
        private bool _IsRemoveTimer;

        /// <summary>
        /// 表示音
        /// </summary>
        private string _ShowSoundKey;

        private Display.Shadow _Shadow;

        private bool _IsShow;

        private ThrowParameter _ThrowParameter;

        public Trap(Queue<BitmapObj> queue)
            : base(queue)
        {
        }

        public void Init(MotionList motion_list, int z_index, float camera_weight,
            Microsoft.Xna.Framework.Rectangle atk_range, int atk_value,
            Microsoft.Xna.Framework.Vector2 blow_force, int target_wait_frame,
            string hit_effect_key, string hit_after_sound_key,
            Microsoft.Xna.Framework.Vector3 speed, Microsoft.Xna.Framework.Vector3 speed_add,
            int show_timer, int move_timer, int remove_timer,
            string show_sound_key, bool is_shadow, ThrowParameter throwParameter)
        {
            Init(motion_list, z_index, camera_weight, false);

            _DefaultAtkRange = atk_range;
            _AtkValue = atk_value;
            _BlowForce = blow_force;
            _TargetWaitFrame = target_wait_frame;

            _HitEffectKey = hit_effect_key;
            _HitAfterSoundKey = hit_after_sound_key;

            _Speed = speed;
            _SpeedAdd = speed_add;

            _DefaultShowTimer = _ShowTimer = show_timer;
            _MoveTimer = move_timer;
            _RemoveTimer = remove_timer;

            // A negative show_timer disables toggling and leaves the trap always shown. Timed
            // removal needs a positive remove_timer, so 0 keeps the trap until something else
            // removes it. With show_timer 500 the trap is shown for 500 ms, hidden for 500 ms, and
            // so on.
            _IsShowTimer = (0 <= show_timer);
            _IsRemoveTimer = (0 < remove_timer);

            _IsShow = true;

            _ShowSoundKey = show_sound_key;

            _ThrowParameter = throwParameter;

            if (is_shadow)
            {
                _Shadow = BitmapScreen.DB.GetShadow(this, Shadow.DEFAULT_SIZE, this.ZIndex - 1);
            }

            SetAnimation(Animation.AnimationID.ID.Idle_Left);
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.Update(gameTime);

            // _MoveTimer counts down on every Update and is never reset, so once it drops below
            // zero the trap moves on every later frame. _SpeedAdd is added to the velocity before
            // each step, which acts as a per-frame acceleration.
            _MoveTimer -= gameTime.ElapsedGameTime.Milliseconds;

            if (_MoveTimer < 0)
            {
                _Speed += _SpeedAdd;

                Trans.X += _Speed.X;
                Trans.Y += _Speed.Y;
                Trans.Z += _Speed.Z;
            }

            // Movement above runs even off screen. Everything below, namely show toggling, the
            // removal timer and attacks, is skipped while the trap is outside the camera, so those
            // timers pause.
            if (!InCamera(BitmapScreen.Camera))
            {
                return;
            }

            if (_IsShowTimer)
            {
                _ShowTimer -= gameTime.ElapsedGameTime.Milliseconds;

                if (_ShowTimer < 0)
                {
                    // The timer reloads from its initial value, so shown and hidden spells last
                    // equally long.
                    _ShowTimer = _DefaultShowTimer;

                    // The Idle_Right animation is used for the hidden state, and Idle_Left with the
                    // sound and projectile for the switch to shown.
                    if (_IsShow)
                    {
                        SetAnimation(Animation.AnimationID.ID.Idle_Right);
                    }
                    else
                    {
                        SetAnimation(Animation.AnimationID.ID.Idle_Left);

                        if (_ShowSoundKey != null)
                        {
                            RenroZo.Sound.SoundController.Play(_ShowSoundKey);
                        }

                        if (_ThrowParameter != null)
                        {
                            // Each switch to shown fires one projectile from the trap's own
                            // position, with Z raised by 1, built from the throw parameter and the
                            // trap's attack value.
                            var magic = BitmapScreen.DB.GetAtkThrowObj(_ThrowParameter, null, _AtkValue);
                            magic.PosZ = this.Trans.Z;

                            magic.Trans.X = this.Trans.X;
                            magic.Trans.Y = this.Trans.Y;
                            magic.Trans.Z = this.Trans.Z + 1f;

                            BitmapScreen.Add(magic);
                        }
                    }

                    _IsShow = !_IsShow;
                }
            }

            if (_IsRemoveTimer)
            {
                _RemoveTimer -= gameTime.ElapsedGameTime.Milliseconds;

                if (_RemoveTimer < 0)
                {
                    BitmapScreen.Remove(this);
                }
            }

            if (_IsShow)
            {
                // The hit box has the configured size and is centred horizontally on X and
                // vertically on Y + Z. A 40×20 range at X 100, Y 0, Z 200 gives a rectangle whose
                // corner is at (80, 190).
                var range = new Microsoft.Xna.Framework.Rectangle(
                    (int)(Trans.X - _DefaultAtkRange.Width / 2),
                    (int)(Trans.Y + Trans.Z - (_DefaultAtkRange.Height / 2)),
                    _DefaultAtkRange.Width, _DefaultAtkRange.Height);

                // The check runs on every Update while the trap is shown, and the hit sound plays
                // for each Update in which ATK reports a hit.
                bool is_hit = BitmapScreen.ChrController.ATK(null, range,
                    Trans.X, Trans.Z, _DefaultAtkRange.Height / 2, _AtkValue, _BlowForce, _TargetWaitFrame,
                    _HitEffectKey);

                if (is_hit)
                {
                    if (_HitAfterSoundKey != null)
                    {
                        SoundController.Play(_HitAfterSoundKey);
                    }
                }
            }
        }

        public override void AddedBitmapScreen()
        {
            base.AddedBitmapScreen();

            if (_Shadow != null)
            {
                BitmapScreen.Add(_Shadow);
            }
        }

        public override void RemovedBitmapScreen()
        {
            // The shadow reference is also dropped here, so it is removed only once.
            if (_Shadow != null)
            {
                BitmapScreen.Remove(_Shadow);
                _Shadow = null;
            }

            base.RemovedBitmapScreen();
        }
    }
}
