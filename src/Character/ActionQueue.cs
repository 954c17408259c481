/*
 * Describes one queued character action: its type, its attack and effect parameters, and two
 * countdowns run in scaled time. WaitFrame counts down the whole action and clears IsActive at
 * zero. A second countdown, loaded from an array of action frames, makes Update return true when a
 * trigger point is reached. An instance is reused by calling one of the Init overloads, each of
 * which sets IsActive and restarts the countdowns.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;
using RenroZo.Sound;
using RenroZo.Animation;
using RenroZo.Display;
using RenroZo.RSEffect;
using RenroZo.LoaderInfo;
using RenroZo.Display.Magic;

namespace RenroZo.Character
{
    public class ActionQueue
    {
        /// <summary>
        /// 行動タイプ
        /// </summary>
        public enum ActionType
        {
            ATK_NEAR = 0, //近接攻撃
            DMG = 1,      //ダメージ
            DED = 2,      //死亡
            ROLL = 3,     //ロール
            WAIT = 4,     //待機
            Strike = 5,//ストライク技
            Teleport = 6,//テレポートスキル
            Charge = 7,
            Rush = 8
        }

        //性能
        private int[] _ActionFrames;
        private bool _IsActionFrame;
        private float _CurrentActionFrame;
        private int _ActionFramesLength;

        //公開
        public float WaitFrame;
        public ActionType Type;
        public Point?[] Points;
        public int CurrentIndex;

        public float AtkFactor;
        public Vector2 BlowForce;
        public Rectangle AtkRange;
        public int TargetWaitFrame;
        public ThrowParameter[] Throws;
        public bool IsActive;
        public RenroZo.RSEffect.EffectInstanceParameter Effect;
        public string HitAfterSoundKey;
        public string HitAfterEffectKey;
        public SkillStrikeInfo StrikeInfo;
        public BitmapCharacter TargetChr;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionQueue()
        {
            // Placeholder array until the full Init replaces it with the caller's array; the
            // shorter Init overloads leave whatever array is here untouched.
            _ActionFrames = new int[10];
        }
        public void Init(ActionType type,
                         Rectangle atk_range,
                         int[] action_frames,
                         int wait_frame,
                         Point?[] points,
                         float atk_factor,
                         Vector2 blow_force,
                         int target_wait_frame,
                         ThrowParameter[] throws,
                         RenroZo.RSEffect.EffectInstanceParameter effect,
                         string hit_after_sound_key,
                         string hit_after_effect_key,
                         SkillStrikeInfo strike_info)
        {
            IsActive = true;
            Type = type;
            AtkRange = atk_range;

            // The caller's array is kept by reference, not copied, and must have at least one
            // entry because its first value starts the countdown.
            _ActionFrames = action_frames;
            _CurrentActionFrame = _ActionFrames[0];
            _IsActionFrame = true;
            _ActionFramesLength = _ActionFrames.Length;

            WaitFrame = wait_frame;

            Points = points;
            AtkFactor = atk_factor;

            BlowForce = blow_force;
            TargetWaitFrame = target_wait_frame;
            Throws = throws;
            Effect = effect;
            CurrentIndex = 0;
            HitAfterSoundKey = hit_after_sound_key;
            HitAfterEffectKey = hit_after_effect_key;
            StrikeInfo = strike_info;
        }

        public void Init(ActionType type,
                         SkillStrikeInfo strike_info,
                         BitmapCharacter target)
        {
            IsActive = true;
            Type = type;
            StrikeInfo = strike_info;

            // The strike's frame serves as both the trigger time and the total duration, so the
            // single trigger and the end of the action fall on the same Update.
            _CurrentActionFrame = strike_info.Frame;
            WaitFrame = strike_info.Frame;
            _IsActionFrame = true;
            _ActionFramesLength = 1;

            CurrentIndex = -1;
            TargetChr = target;
        }

        public void Init(ActionType type,
                         int wait_frame)
        {
            IsActive = true;
            Type = type;
            WaitFrame = wait_frame;
            _IsActionFrame = true;
            _ActionFramesLength = 1;
            // With the trigger equal to the duration, for example wait_frame 30 at scale 1, the
            // 30th Update both clears IsActive and returns true.
            _CurrentActionFrame = wait_frame;
            CurrentIndex = 0;
        }

        public void Init(ActionType type,
                         int action_frame,
                         int wait_frame)
        {
            IsActive = true;
            Type = type;
            // For example, action_frame 10 and wait_frame 30 at scale 1 return true on the 10th
            // Update, while IsActive stays set until the 30th.
            _CurrentActionFrame = action_frame;
            _IsActionFrame = true;
            _ActionFramesLength = 1;
            WaitFrame = wait_frame;
            CurrentIndex = 0;
        }
        /// <summary>
        /// Returns true on the call where the current action-frame countdown reaches zero;
        /// CurrentIndex is not advanced here, so the next countdown is loaded from the entry after
        /// whatever CurrentIndex holds.
        /// </summary>
        public bool Update()
        {
            WaitFrame -= TimeManager.Scale;

            // IsActive is cleared but the method continues, so a trigger that lands on the final
            // call is still reported.
            if (WaitFrame <= 0f)
            {
                IsActive = false;
            }

            if (_IsActionFrame)
            {
                if (_ActionFramesLength > CurrentIndex)
                {
                    _CurrentActionFrame -= TimeManager.Scale;

                    if (_CurrentActionFrame <= 0f)
                    {
                        // On the last entry the countdown is not reloaded and stays at or below
                        // zero.
                        if (_ActionFramesLength > CurrentIndex + 1)
                        {
                            _CurrentActionFrame = _ActionFrames[CurrentIndex + 1];
                        }

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
