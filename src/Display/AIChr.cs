/*
 * An enemy character that steers itself on top of BitmapCharacter. Each Update runs the base
 * update and, if the character is operable and alive, either plays the current action queue (a
 * rush that moves and hits, or a charge that waits with sound cues) or runs the AI. The AI finds
 * the nearest enemy, starts a new AIQueue whenever none is active, counts its frames down and
 * moves or attacks according to its type. A Charge queue hands control to the action queue, and
 * _ChargeAfter then picks a rush or a skill. InCamera caches visibility for the next Update,
 * Damage can answer with a teleport, and ApplyDefeat may drop an item.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using RenroZo;
using RenroZo.AI;
using RenroZo.Animation;
using RenroZo.Camera;
using RenroZo.Character;
using RenroZo.Core;
using RenroZo.Data;
using RenroZo.Display.Item;
using RenroZo.Skill;
using RenroZo.Sound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace RenroZo.Display
{
    public class AIChr: BitmapCharacter
    {
        /// <summary>
        /// Follow moves at full speed beyond this distance and at half speed between
        /// TARGET_NEAR_LENGTH and this, and does not close in below TARGET_NEAR_LENGTH.
        /// </summary>
        private const float TARGET_FAR_LENGTH = 300;
        private const float TARGET_NEAR_LENGTH = 100;
        /// <summary>
        /// Because the timer is post-incremented and compared with &gt;, a cue fires when the old
        /// value is 11, that is, once every 12 updates.
        /// </summary>
        private const int ACTION_TIME = 10;

        public BitmapCharacter Target;              // ターゲット
        public AIQueue CurrentAIQueue;              // AIキュー情報
        /// <summary>
        /// Refreshed only when a new AI queue starts, so it stays stale while a queue runs.
        /// </summary>
        private float _TargetLength;                // ターゲットとの距離
        public DropItemRandomController DropItemRandomController;
        
        /// <summary>
        /// Written by InCamera, so Update acts on the visibility from the last camera check.
        /// </summary>
        private bool _IsInCamera;

        /// <summary>
        /// Set by _ChargeAfter to 3 or -3 according to facing, and used as the X step for each rush
        /// update.
        /// </summary>
        private float _RushVector;

        /// <summary>
        /// Shared by the rush and charge cues and not reset when the action type changes.
        /// </summary>
        private int _ActionTimer;
        //************************************************************
        public AIChr(Queue<BitmapObj> queue)
            : base(queue)
        {
            CurrentAIQueue = new AIQueue();
            DropItemRandomController = new DropItemRandomController();
        }
        public override void Init(Rectangle rect, LoaderInfo.ChrInfo chrInfo, MotionList motion_list, SkillList skill_list)
        {
            base.Init(rect, chrInfo, motion_list, skill_list);

            CurrentAIQueue.Init(ChrParam);
        }
        public override void Update(GameTime gameTime)
        {
            //通常
            base.Update(gameTime);
            // Even when the AI is skipped, the base update still runs first.
            if (IsOperation == false)
            {
                return;
            }

            if (isAlive == false)
            {
                return;
            }

            //アクションキューがONの場合
            if (CurrentActionQueue.IsActive)
            {
                if (CurrentActionQueue.Type == ActionQueue.ActionType.Rush)
                {
                    if (_ActionTimer++ > ACTION_TIME)
                    {
                        _ActionTimer = 0;
                        // Next(0, 100) gives 0 to 99, so 49 of the 100 values play the first shot
                        // sound and 51 play the second.
                        if (RenroZoMain.Random.Next(0, 100) > 50)
                        {
                            SoundController.Play(StringDB.sound_effect_gun20_a);
                        }
                        else
                        {
                            SoundController.Play(StringDB.sound_effect_gun21);
                        }

                        _CurrentEffect.Init(100, 1.0f, 0.0f);
                    }
                    //前方向に進む
                    Move(this._RushVector, 0);

                    //当ってたら攻撃してもう一度射撃待ち
                    if (BitmapScreen.ChrController.ATK(this, Trans.Rect, Trans.X, Trans.Z, 40, ChrParam.Atk, new Vector2(3,30), 30, StringDB.effect_blow_hit))
                    {
                        // The hit sound plays only when ATK reports a hit; the rush goes on after
                        // a hit until the action queue ends it.
                        SoundController.Play(StringDB.sound_effect_hit32_d);
                    }
                    // Keeps the rush emitter on the character, offset by 1 on Z.
                    if (_PEmitter != null)
                    {
                        _PEmitter.Trans.X = Trans.X;
                        _PEmitter.Trans.Y = Trans.Y;
                        _PEmitter.Trans.Z = Trans.Z + 1;
                    }

                }
                else if (CurrentActionQueue.Type == ActionQueue.ActionType.Charge)
                {
                    if (_ActionTimer++ > ACTION_TIME)
                    {
                        _ActionTimer = 0;
                        SoundController.Play(StringDB.sound_effect_byoro01_a);
                        _CurrentEffect.Init(100, 1.0f, 0.0f);
                    }
                }
                // While an action queue is active the AI below does not run at all.
                return;
            }

            //ターゲット捜索
            if (Target == null)
            {
                // With no enemy found, nothing more happens this update; the search repeats on the
                // next one.
                Target = BitmapScreen.ChrController.GetNearEnemy(this);
                if (Target == null)
                {
                    //敵が死んだ
                    return;
                }
            }
            else
            {
                //敵が死んだら何もしない
                if (Target.isAlive == false)
                {
                    // Dropping a dead target makes the next update search for a new one.
                    Target = null;
                    return;
                }
            }

            //AI
            if (CurrentAIQueue.IsActive == false)
            {
                //枠外＋追従指定の場合は枠内に戻る
                if (_IsInCamera == false)
                {
                    //枠外にいる＋追従指定＝枠外に行かないようにする
                    if(CurrentAIQueue.IsFollow)
                    {
                        // Off camera with following enabled, a 40-frame Follow is forced instead
                        // of a random choice.
                        CurrentAIQueue.Type = AIQueue.Types.Follow;
                        CurrentAIQueue.Frame = 40;
                        CurrentAIQueue.IsActive = true;
                    }else{
                        // Next(20, 40) passes a value from 20 to 39.
                        CurrentAIQueue.Random(RenroZoMain.Random.Next(20, 40));
                    }
                }
                else
                {
                    //AIキューランダム
                    CurrentAIQueue.Random(RenroZoMain.Random.Next(20, 40));
                }

                //ターゲットとの距離算出
                _TargetLength =ChrController.GetLength(Target, this);
            }

            //フレームが終わったので初期化
            CurrentAIQueue.Frame--;
            // The new queue's first frame is counted in the same update. A Follow started with 40
            // acts while Frame runs from 39 down to 0, and on the next update it drops to -1 and
            // the queue ends without acting.
            if (CurrentAIQueue.Frame < 0)
            {
                CurrentAIQueue.IsActive = false;
                return;
            }

            //ターゲットとの角度を算出
            float radian = ChrController.GetRadian(this, Target);
            // Cosine and sine of the angle give a unit step, split between X and Z.
            float moveX = (float)Math.Cos(radian);
            float moveZ = (float)Math.Sin(radian);

            switch(CurrentAIQueue.Type)
            {
                // Types not listed make the character stand still until the queue's frames run
                // out.
                default:
                    break;
                case AIQueue.Types.Follow:
                    //同じZ軸
                    if ((Trans.Rect.X < Target.Trans.Rect.X && Target.Trans.Rect.X < this.Trans.Rect.Right) ||
                        (Trans.Rect.X < Target.Trans.Rect.Right && Target.Trans.Rect.X < this.Trans.Rect.Right))
                    {
                        // The rectangles already overlap on X; when Z also lies within the
                        // target's Size, the character faces the target, attacks with its normal
                        // skill and ends the queue.
                        if (Target.Trans.Z - Target.ChrParam.Size < Trans.Z && Trans.Z < Target.Trans.Z + Target.ChrParam.Size)
                        {
                            Dir = (moveX < 0) ? DirectionType.Left : DirectionType.Right;
                            _Attack_Proc(_CurrentSkill.Normal);
                            CurrentAIQueue.IsActive = false;
                            break;
                        }
                    }
                    
                    //ターゲットが遠い場合
                    if (_TargetLength > TARGET_FAR_LENGTH)
                    {
                        Move(moveX, moveZ);
                    }
                    else
                    {
                        // When not lined up on Z, the step is almost all Z (0.9) with a little X
                        // (0.1) until it is lined up.
                        if (Trans.Z < Target.Trans.Z - Target.ChrParam.Size || Target.Trans.Z + Target.ChrParam.Size < Trans.Z)
                        {
                            Move(moveX > 0 ? 0.1f : -0.1f, moveZ > 0 ? 0.9f : -0.9f);
                            break;
                        }
                        //少し近くなったらストップ
                        if (_TargetLength > TARGET_NEAR_LENGTH)
                        {
                            // Between 100 and 300 it closes in at half speed; at 100 or less this
                            // branch does not move.
                            Move(moveX * 0.5f, moveZ * 0.5f);
                            break;
                        }
                    }
                    break;
                case AIQueue.Types.Leave:
                    // Leave backs away at half speed, while Escape backs away at full speed.
                    Move(moveX * -0.5f, moveZ * -0.5f);
                    break;
                case AIQueue.Types.Escape:
                    Move(moveX * -1, moveZ * -1);
                    break;
                case AIQueue.Types.Jump:
                    Move(moveX, moveZ);
                    Jump(moveX, moveZ);
                    break;
                case AIQueue.Types.Special1:
                    // Like Follow, it first lines up on Z and keeps the queue active meanwhile,
                    // then faces the target and fires Special1 once.
                    if (Trans.Z < Target.Trans.Z - Target.ChrParam.Size || Target.Trans.Z + Target.ChrParam.Size < Trans.Z)
                    {
                        Move(moveX > 0 ? 0.1f : -0.1f, moveZ > 0 ? 0.9f : -0.9f);
                        break;
                    }

                    Dir = (moveX < 0) ? DirectionType.Left : DirectionType.Right;
                    _Attack_Proc(_CurrentSkill.Special1);
                    CurrentAIQueue.IsActive = false;
                    break;
                case AIQueue.Types.Special2:
                    // Special2 to Special4 fire at once without turning to face the target.
                    _Attack_Proc(_CurrentSkill.Special2);
                    CurrentAIQueue.IsActive = false;
                    break;
                case AIQueue.Types.Special3:
                    _Attack_Proc(_CurrentSkill.Special3);
                    CurrentAIQueue.IsActive = false;
                    break;
                case AIQueue.Types.Special4:
                    _Attack_Proc(_CurrentSkill.Special4);
                    CurrentAIQueue.IsActive = false;
                    break;
                case AIQueue.Types.Substitution:
                    _Teleport();
                    CurrentAIQueue.IsActive = false;
                    break;
                case AIQueue.Types.Charge:
                    // Starts the charge: attaches the charge emitter, plays the charge pose for
                    // the current facing and hands over to a Charge action queue that lasts
                    // AI_ChargeWaitFrame. From the next update on, the action-queue branch runs.
                    _PEmitter = BitmapScreen.DB.GetPEmitter(StringDB.effect_charge_p);
                    if (_PEmitter != null)
                    {
                        BitmapScreen.Add(_PEmitter);
                        _PEmitter.Trans.X = Trans.X;
                        _PEmitter.Trans.Y = Trans.Y;
                        _PEmitter.Trans.Z = Trans.Z + 1;
                    }
                    Dir = (moveX < 0) ? DirectionType.Left : DirectionType.Right;
                    if (Dir == DirectionType.Left)
                    {
                        SetAnimation(AnimationID.ID.Charge_Left);
                    }
                    else
                    {
                        SetAnimation(AnimationID.ID.Charge_Right);
                    }
                    CurrentActionQueue.Init(ActionQueue.ActionType.Charge, ChrParam.AI_ChargeWaitFrame);
                    CurrentAIQueue.IsActive = false;
                    break;
            }
        }

        /// <summary>
        /// Removes the charge emitter, then picks one of AI_ChargeSkills at random. Next(0, Length)
        /// gives 0 to Length minus 1, and an empty list gives 0, which then fails on the array
        /// access.
        /// </summary>
        public override void _ChargeAfter()
        {
            if (_PEmitter != null)
            {
                BitmapScreen.Remove(_PEmitter);
                _PEmitter = null;
            }

            //チャージ後スキル発動
            int index = RenroZoMain.Random.Next(0, ChrParam.AI_ChargeSkills.Length);
            string key = ChrParam.AI_ChargeSkills[index];

            // A rush starts a Rush action queue with 100, sets the rush step from the facing and
            // attaches the rush emitter; any other key fires the skill stored under that key.
            if (key == StringDB.rush)
            {
                CurrentActionQueue.Init(ActionQueue.ActionType.Rush, 100);
                _RushVector = (Dir == DirectionType.Right) ? 3 : -3;
                _PEmitter = BitmapScreen.DB.GetPEmitter(StringDB.effect_rush_p);
                if (_PEmitter != null)
                {
                    BitmapScreen.Add(_PEmitter);
                    _PEmitter.Trans.X = Trans.X;
                    _PEmitter.Trans.Y = Trans.Y;
                    _PEmitter.Trans.Z = Trans.Z + 1;
                }
            }
            else
            {
                _Attack_Proc(_CurrentSkill.Skills[key]);
            }

            CurrentActionQueue.CurrentIndex = -1;
        }

        /// <summary>
        /// The teleport is tried only when the base reports that the damage was applied and the
        /// character survived.
        /// </summary>
        public override bool Damage(int atk, int wait_frame, Vector2 blow_force)
        {
            bool flag = base.Damage(atk, wait_frame, blow_force);

            if (flag == true)
            {
                if (isAlive)
                {
                    //たまにテレポートで回避
                    if (ChrParam.DamageSubstitution > (RenroZoMain.Random.Next(0, 10) * 0.1f))
                    {
                        // Next(0, 10) * 0.1 ranges from 0.0 to 0.9, so a DamageSubstitution of
                        // 0.25 passes for draws 0, 1 and 2, 3 times in 10.
                        this._Teleport();
                        return flag;
                    }
                }
            }

            return flag;
        }

        public override bool InCamera(Camera2D camera)
        { 
            // Cached for the next Update, which uses it to choose between a forced Follow and a
            // random queue.
            _IsInCamera = base.InCamera(camera);
            return _IsInCamera;
        }

        public override void ApplyDefeat()
        {
            base.ApplyDefeat();

            string key = DropItemRandomController.GetItem();
            // A null key means no drop this time.
            if (key != null)
            {
                DropItem item = BitmapScreen.DB.GetDropItem(key);
                item.Trans.X = Trans.X;
                item.Trans.Y = Trans.Y;
                item.Trans.Z = Trans.Z;
                // Next's upper bound is exclusive, so the item is thrown with an X force from -5
                // to 4 and a Y force from 10 to 29.
                item.Force.X = RenroZoMain.Random.Next(-5, 5);
                item.Force.Y = RenroZoMain.Random.Next(10, 30);
                item.Force.Z = 0;
                BitmapScreen.Add(item);
            }
        }
    }
}
