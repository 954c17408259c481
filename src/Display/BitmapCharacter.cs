using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Animation;
using RenroZo.Data;
using RenroZo.LoaderInfo;
using RenroZo.Camera;
using System.Collections.Generic;
using System;

using RenroZo.Character;
using RenroZo.Core;
using RenroZo.RSEffect;
using RenroZo.RSEffect.Particle;
using RenroZo.Skill;
using RenroZo.Sound;


namespace RenroZo.Display
{
    public class BitmapCharacter : BitmapObj
    {
        #region 定数
        public enum ChrType
        {
            Player,
            AI
        };
        public enum DirectionType
        {
            Right,
            Left,
            Top,
            Bottom
        };
        #endregion

        #region protectedフィールド
        protected Animation.MotionList _MotionList;
        #endregion

        #region privateフィールド
        private Motion _CurrentMotion;
        #endregion

        #region publicフィールド
        public float CurrentFrame;
        public AnimationID.ID CurrentAnimation;
        protected bool _isMoveAnimation;
        public Rectangle CharaRect;
        public ChrParam ChrParam;
        public DirectionType Dir;
        public ActionQueue CurrentActionQueue;
        public bool isAlive;
        public Vector3 Force;
        #endregion

        #region privateフィールド
        private Shadow _Shadow;
        #endregion

        #region publicフィールド
        public float ComboFrame;
        public int ComboIndex;
        public ChrEvent Event;
        public bool IsOperation;
        protected CharacterSkill _CurrentSkill;
        protected SkillList _SkillList;
        private Item.Weapon _CurrentWeapon;
        private bool _IsEndPlay;
        //プレイヤー用
        public Texture2D IconImage;
        /// <summary>キャラの名前</summary>
        public Texture2D NameImage;
        /// <summary>ステータス</summary>
        public ChrStatus ChrStatus;
        private ShakeController _Shake;
        private float _LastDamageFrame;
        private bool _IsShootUp;
        public bool IsVisible;
        private int _JumpCount;
        protected int _JumpCountMax;
        protected PEmitter _PEmitter;
        #endregion

        #region privateフィールド
        private Animation.ImageItem _WeaponSrcImage;
        private Animation.ImageItem _WeaponTargetImage;
        #endregion

        #region コンストラクタ
        public BitmapCharacter(Queue<BitmapObj> queue)
            : base(queue)
        {
            ZIndex = 5000;
            ChrParam = new ChrParam();
            Event = new ChrEvent();
            CurrentActionQueue = new ActionQueue();
            ChrStatus = new ChrStatus(this);
            _Shake = new ShakeController();
            _WeaponSrcImage = new Animation.ImageItem();
        }
        #endregion

        #region 初期化
        public virtual void Init(Rectangle rect, ChrInfo chrInfo, MotionList motion_list, SkillList skill_list)
        {
            base.Init(rect);
            CharaRect = rect;
            IsVisible = true;
            isAlive = true;
            _LastDamageFrame = 0f;
            ComboFrame = 0f;
            Force = new Vector3();
            _CurrentWeapon = null;
            _WeaponSrcImage.SetImage(null);

            //キャラパラメータ設定
            ChrParam.SetParam(chrInfo);
            _MotionList = motion_list;
            int index_b_r=_MotionList.ImageKeys[StringDB.buki_r];
            if(index_b_r<0)
            {
                _WeaponTargetImage = _WeaponSrcImage;
            }
            else
            {
                _WeaponTargetImage = _MotionList.Images[index_b_r];
            }
            CurrentAnimation = AnimationID.ID.None;
            SetAnimation(AnimationID.ID.Idle_Left);
            SetSkillList(skill_list);

            IconImage = DataManager.ImagesResource[chrInfo.IconKey];
            NameImage = DataManager.ImagesResource[chrInfo.NameImgKey];
            _Shadow = BitmapScreen.DB.GetShadow(this, ChrParam.Size, ZIndex - 1);

            ChrStatus.Update();
            CurrentActionQueue.IsActive = false;
            _CurrentEffect.Reset();
            Event.Reset();
        }
        #endregion

        #region アニメーションを設定
        public void SetAnimation(AnimationID.ID animationID)
        {
            if (CurrentAnimation == animationID)
            {
                //同じアニメーションなので何もしない
                return;
            }

            CurrentAnimation = animationID;
            _CurrentMotion = _MotionList.Motions[(int)animationID];
            CurrentFrame = 0f;

        }
        #endregion

        #region スキルリストを設定
        public void SetSkillList(SkillList skill_list)
        {
            _SkillList = skill_list;
            _SetSkill(SkillList.SkillType.Hand);
        }
        protected void _SetSkill(SkillList.SkillType type)
        {
            _CurrentSkill = _SkillList.Skills[(int)type];
        }
        #endregion

        #region 攻撃ルーチン
        protected void _Attack_Proc(Skill.CharacterSkillElement skill_element)
        {
            //コンボの処理
            if (!skill_element.IsActive) return;

            if (skill_element.ComboCount <= ComboIndex)
            {
                ComboIndex = 0;
            }
#if true
            ulong comboCnt = (ulong)(skill_element.Combo[ComboIndex].ComboFrame);
            if ((RenroZoMain.TotalFrame - ComboFrame) < comboCnt)
            {
                ComboIndex++;
                if (ComboIndex > (skill_element.ComboCount - 1))
                {
                    ComboIndex = 0;
                }
            }
            else
            {
                ComboIndex = 0;
            }
#endif
            SkillElement skill = skill_element.Combo[ComboIndex];

            //スキルのステータスを判断
            if (skill.UseHP > ChrParam.HP ||
                skill.UseMP > ChrParam.MP)
            {
                //発動できないので素手で攻撃する
                _Attack_Proc(_CurrentSkill.Special0);
                return;
            }
            ChrParam.HP -= skill.UseHP;
            ChrParam.MP -= skill.UseMP;

            //モーションをセットする
            if (Dir == DirectionType.Right)
            {
                SetAnimation(skill.AnimRight);
                if (Trans.Y >= 0)
                {
                    Force.X += skill.Force.X;
                }
            }
            else if (Dir == DirectionType.Left)
            {
                SetAnimation(skill.AnimLeft);
                if (Trans.Y >= 0)
                {
                    Force.X += skill.Force.X * -1;
                }
            }

            CurrentFrame = 0f;
            _IsEndPlay = true;

            CurrentActionQueue.Init(ActionQueue.ActionType.ATK_NEAR,
                skill_element.AtkRange,
                skill.HitFrames,
                skill.WaitTime,
                skill.HitPoints,
                skill.AtkFactor,
                skill.BlowForce,
                skill.TargetWaitFrame,
                skill.Throws,
                skill.Effect,
                skill.HitAfterSoundKey,
                skill.HitAfterEffectKey,
                skill.StrikeInfo);

            //サウンド
            if (skill.SoundKey != null)
            {
                SoundController.Play(skill.SoundKey);
            }

            //モーション
            ComboFrame = RenroZoMain.TotalFrame;

            ChrStatus.Update();

        }
        #endregion

        #region 移動
        public void Move(float x, float y)
        {
            if (Trans.Y < 0) return;//空中にいるので移動しない

            if (x == 0)
            {
                if (Dir == DirectionType.Left)
                {
                    SetAnimation((Math.Abs(x) + Math.Abs(y) >= 1f) ? AnimationID.ID.Walk_Left : AnimationID.ID.Idle_Left);
                }
                else
                {
                    SetAnimation((Math.Abs(x) + Math.Abs(y) >= 1f) ? AnimationID.ID.Walk_Right : AnimationID.ID.Idle_Right);
                }
            }
            else if (x < 0)
            {
                SetAnimation((Math.Abs(x) + Math.Abs(y) >= .8f) ? AnimationID.ID.Walk_Left : AnimationID.ID.Idle_Left);
                Dir = DirectionType.Left;
            }
            else
            {
                SetAnimation((Math.Abs(x) + Math.Abs(y) >= 1f) ? AnimationID.ID.Walk_Right : AnimationID.ID.Idle_Right);
                Dir = DirectionType.Right;
            }

            Trans.X += x * ChrParam.Speed * TimeManager.Scale;
            Trans.Z += y * ChrParam.Speed * TimeManager.Scale;
            _isMoveAnimation = true;
        }
        #endregion

        #region 移動スキル
        protected void _Roll(float x, float y)
        {
            if (Trans.Y != 0) return;
            if (Dir == DirectionType.Left)
            {
                SetAnimation(AnimationID.ID.Roll_Left);
            }
            else
            {
                SetAnimation(AnimationID.ID.Roll_Right);
            }

            CurrentFrame = 0;

            Force.X = x;
            Force.Y = 0;
            Force.Z = y;
            Force.Normalize();
            Force.X *= 70;
            Force.Z *= 70;

            CurrentActionQueue.Init(ActionQueue.ActionType.ROLL, 30);
        }
        #endregion

        #region ジャンプ
        public void Jump(float dx, float dy)
        {
            if ((Trans.Y < 0) && (_JumpCount >= _JumpCountMax)) return;//モーションキャンセル系


            _JumpCount++;
            if (Trans.Y == 0)
            {
                Trans.Y = -1;
                Force.X += dx * ChrParam.Speed;
                Force.Y = ChrParam.Jump;
                Force.Z += dy * ChrParam.Speed;
            }
            else
            {
                Force.Y = ChrParam.Jump * 0.8f;
            }


            if (Dir == DirectionType.Left)
            {
                SetAnimation(AnimationID.ID.Jump_Left);
            }
            else if (Dir == DirectionType.Right)
            {
                SetAnimation(AnimationID.ID.Jump_Right);
            }

        }
        #endregion

        #region 更新
        public override void Update(GameTime gameTime)
        {
            //座標を更新する
            base.Update(gameTime);
            _Shake.Update(gameTime);

            //アニメーションを更新する
            CurrentFrame += 0.32f * TimeManager.Scale;
            if (CurrentFrame >= _CurrentMotion.FrameCount)
            {
                _IsEndPlay = false;
                CurrentFrame = 0;
            }

            //現在の行動が終了したら待機する
            if (CurrentActionQueue.IsActive)
            {
                if (CurrentActionQueue.Update() == true)
                {
                    _ApplyAction();
                    CurrentActionQueue.CurrentIndex++;
                }
            }
            else
            {
                //move()後に動かないときは待機モーション
                if ((_isMoveAnimation == false) && isAlive && (Trans.Y == 0) && (_IsEndPlay == false))
                {
                    if (Dir == DirectionType.Left)
                    {
                        SetAnimation(AnimationID.ID.Idle_Left);
                    }
                    else
                    {
                        SetAnimation(AnimationID.ID.Idle_Right);
                    }
                }
                _isMoveAnimation = false;
            }

            if (IsVisible)
            {
                //物理計算を適用する
                Trans.X += Force.X * TimeManager.Scale;
                Trans.Y -= Force.Y * TimeManager.Scale;
                Trans.Z += Force.Z * TimeManager.Scale;

                if (Trans.Y < 0)
                {
                    Force.Y -= 0.98f * TimeManager.Scale;
                    if ((Trans.Y - Force.Y) > 0)
                    {
                        _JumpCount = 0;
                        Force.X = 0;
                        Force.Y = 0;
                        Force.Z = 0;
                        Trans.Y = 0;
                        if (_IsShootUp == true)
                        {
                            //大ダメージを受けて倒れる
                            if (Dir == DirectionType.Left)
                            {
                                SetAnimation(AnimationID.ID.ShootUpDown_Left);
                            }
                            else
                            {
                                SetAnimation(AnimationID.ID.ShootUpDown_Right);
                            }
                            SoundController.Play(StringDB.sound_effect_hit11);
                            BitmapEffect effect = BitmapScreen.DB.GetBitmapEffect(StringDB.effect_blow_hit, Trans.X, Trans.Y, Trans.Z + 1f);
                            if (effect != null)
                            {
                                BitmapScreen.Add(effect);
                            }

                            _CurrentEffect.Init(100, 6f, 0f);
                            _Shake.Init(300);
                        }
                        _IsShootUp = false;
                    }
                }
                else
                {
                    Trans.Y = 0;
                    Force.X *= (0.7f * TimeManager.Scale);
                    Force.Z *= (0.7f * TimeManager.Scale);
                }
            }

            return;
            }



        #endregion

        #region アクションの内容を適用
        private void _ApplyAction()
            {
            //選択されたアクションを処理する
            switch (CurrentActionQueue.Type)
                {
                    default:
                        return;


                    case ActionQueue.ActionType.ATK_NEAR:

                        #region 近接攻撃
                        if (CurrentActionQueue.Points[CurrentActionQueue.CurrentIndex] != null)
                        {
                            //攻撃判定を加えます
                            Point hit_point = CurrentActionQueue.Points[CurrentActionQueue.CurrentIndex].Value;

                            Rectangle rect = CurrentActionQueue.AtkRange;
                            if (Dir == DirectionType.Right)
                            {
                                rect.X += hit_point.X + ChrParam.Size;
                            }
                            else if (Dir == DirectionType.Left)
                            {
                                rect.X += hit_point.X * -1 - ChrParam.Size;
                            }
                            rect.X += (int)Trans.X - rect.Width / 2;
                            rect.Y += (int)Trans.Z + hit_point.Y + (int)Trans.Y - rect.Height;

                            int atk = (int)(ChrParam.Atk * CurrentActionQueue.AtkFactor);
                            int target_wf = CurrentActionQueue.TargetWaitFrame;
                            Vector2 atk_blow_force = CurrentActionQueue.BlowForce;
                            string after_sound_key = CurrentActionQueue.HitAfterSoundKey;
                            string after_effect_key = CurrentActionQueue.HitAfterEffectKey;

                            if (_CurrentWeapon != null)
                            {
                                atk += _CurrentWeapon.Damage;
                                target_wf += _CurrentWeapon.TargetWaitFrame;
                                after_sound_key = _CurrentWeapon.HitAfterSoundKey;
                                after_effect_key = _CurrentWeapon.HitAfterEffectKey;
                            }
                            if (Trans.Y < 0)
                            {//空中のため吹き飛ばしを半減させる
                                atk_blow_force.X *= .5f;
                                atk = (int)(atk * 1.5f);
                                target_wf = (int)(target_wf * 1.5f);
                            }


                            //串刺し攻撃かどうか
                            if (CurrentActionQueue.StrikeInfo != null)
                            {
                                //範囲内のキャラを取得
                                BitmapCharacter chr = BitmapScreen.ChrController.GetChrInRect(this, rect, Trans.X, Trans.Z, ChrParam.Size);
                                if (chr != null)
                                {
                                    IsVisible = false;
                                    chr.IsVisible = false;
                                    CurrentActionQueue.Init(ActionQueue.ActionType.Strike, CurrentActionQueue.StrikeInfo, chr);
                                    if (after_effect_key != null)
                                    {
                                        //攻撃エフェクト
                                        BitmapEffect effect = BitmapScreen.DB.GetBitmapEffect(after_effect_key, Trans.X, Trans.Y, Trans.Z + 1f);
                                        if (effect != null)
                                        {
                                            BitmapScreen.Add(effect);
                                        }
                                    }
                                    if (after_sound_key != null)
                                    {
                                        //音
                                        SoundController.Play(after_sound_key);
                                    }
                                }
                            }
                            else if (BitmapScreen.ChrController.ATK(this, rect, Trans.X, Trans.Z, ChrParam.Size,
                                 atk, atk_blow_force, target_wf, after_effect_key))
                            {

                                if (after_sound_key != null)
                                {
                                    //音
                                    SoundController.Play(after_sound_key);
                                }
                                if (_CurrentWeapon != null)
                                {
                                    //武器耐久値を更新
                                    if (_CurrentWeapon.HP >= 0)
                                    {
                                        _CurrentWeapon.HP--;
                                    }
                                    if (_CurrentWeapon.HP < 0)
                                    {
                                        ThrowWeapon(0f, 0f);
                                    }
                                }
                                if (Trans.Y < 0)
                                {
                                    //ヒットして跳ね返る
                                    Force.Y = 3;
                                    CurrentActionQueue.WaitFrame *= 0.75f * TimeManager.Scale;
                                }
                            }
                        }
                        #endregion

                        #region 接触攻撃投げ飛ばし攻撃
                        if (CurrentActionQueue.Throws != null)
                        {
                            //外部のオブジェクトを投げる
                            if (CurrentActionQueue.Throws[CurrentActionQueue.CurrentIndex] != null)
                            {
                                AtkThrowObj atk_throw_obj = BitmapScreen.DB.GetAtkThrowObj(
                                    CurrentActionQueue.Throws[CurrentActionQueue.CurrentIndex],
                                    this,
                                    (int)(ChrParam.Atk * CurrentActionQueue.AtkFactor));// ThrowInfoから生成する
                                if (Dir == DirectionType.Left) atk_throw_obj.Force.X *= -1;
                                BitmapScreen.Add(atk_throw_obj);
                            }
                        }
                        #endregion



                        #region 攻撃時エフェクト追加
                        if (CurrentActionQueue.Effect != null)
                        {
                            BitmapEffect obj = BitmapScreen.DB.GetBitmapEffect(CurrentActionQueue.Effect, Trans.X, Trans.Y, Trans.Z + 1);
                            if (obj != null)
                            {
                                if (Dir == DirectionType.Right)
                                {
                                    obj.SetAnimation(AnimationID.ID.Idle_Right);
                                }
                                BitmapScreen.Add(obj);
                            }
                        }
                        #endregion

                        break;

                    case ActionQueue.ActionType.DED:
                        BitmapScreen.ChrController.RemoveChr(this);
                        if (ChrParam.IsDedBomb)
                        {
                            BitmapEffect effect = BitmapScreen.DB.GetBitmapEffect(StringDB.effect_bomb_big, Trans.X, Trans.Y, Trans.Z + 1f);
                            if (effect != null)
                            {
                                BitmapScreen.Add(effect);
                            }
                            BitmapScreen.ChrController.ATK(this, new Rectangle((int)Trans.X - 250, (int)Trans.Z - 100, 500, 200),
                                Trans.X, Trans.Z, ChrParam.Size, ChrParam.Atk * 8, new Vector2(15f, 20f), 100, StringDB.effect_bomb);

                            SoundController.Play(StringDB.sound_effect_gun19);
                            BitmapScreen.CameraController.ShakeCamera(350, 1000f, 6f);
                        }
                        break;

                    case ActionQueue.ActionType.Strike:
                        // 串刺し
                        IsVisible = true;
                        CurrentActionQueue.TargetChr.IsVisible = true;
                        Force.Y = 0;
                        Trans.Y = -2;
                        CurrentActionQueue.TargetChr.Trans.X = Trans.X;
                        CurrentActionQueue.TargetChr.Trans.Y = Trans.Y - 10;
                        CurrentActionQueue.TargetChr.Trans.Z = Trans.Z;
                        if (CurrentActionQueue.StrikeInfo.EffectKey != null)
                        {
                            //接触エフェクト
                            BitmapEffect effect = BitmapScreen.DB.GetBitmapEffect(CurrentActionQueue.StrikeInfo.EffectKey, Trans.X, Trans.Y, Trans.Z + 1f);
                            if (effect != null)
                            {
                                BitmapScreen.Add(effect);
                            }
                        }
                        if (CurrentActionQueue.StrikeInfo.SoundKey != null)
                        {
                            SoundController.Play(CurrentActionQueue.StrikeInfo.SoundKey);
                        }
                        Vector2 blow_force = CurrentActionQueue.BlowForce;
                        if (Dir == DirectionType.Left)
                        {
                            blow_force.X *= -1.0f;
                        }
                        CurrentActionQueue.TargetChr.Damage((int)(ChrParam.Atk * CurrentActionQueue.AtkFactor),
                            CurrentActionQueue.TargetWaitFrame, blow_force);
                        CurrentActionQueue.TargetChr.Force.X += blow_force.X;
                        if (CurrentActionQueue.StrikeInfo.Bomb != null)
                        {
                            //特殊連続攻撃
                            BitmapScreen.ChrController.ATK(this, new Rectangle((int)Trans.X - CurrentActionQueue.StrikeInfo.Bomb.Rect.Width / 2,
                                (int)Trans.Z - CurrentActionQueue.StrikeInfo.Bomb.Rect.Height / 2, CurrentActionQueue.StrikeInfo.Bomb.Rect.Width, CurrentActionQueue.StrikeInfo.Bomb.Rect.Height),
                                Trans.X, Trans.Z, ChrParam.Size, (int)(ChrParam.Atk * CurrentActionQueue.AtkFactor) + CurrentActionQueue.StrikeInfo.Bomb.Damage,
                                CurrentActionQueue.StrikeInfo.Bomb.BlowForce, CurrentActionQueue.StrikeInfo.Bomb.TargetWaitFrame, CurrentActionQueue.HitAfterEffectKey);
                        }
                        CurrentActionQueue.TargetChr = null;
                        BitmapScreen.CameraController.ShakeCamera(100, 450f, 6f);
                        TimeManager.SetTime(100f, 100f, 300f, 0.005f);
                        break;

                    case ActionQueue.ActionType.Teleport:
                        // 交代行動
                        Trans.X += Core.RenroZoMain.Random.Next(-200, 200);
                        Trans.Y += Core.RenroZoMain.Random.Next(-600, 0);
                        Force.X = 0f;
                        Force.Y = 0f;
                        Force.Z = 0f;
                        BitmapEffect effect2 = BitmapScreen.DB.GetBitmapEffect(StringDB.effect_bomb, Trans.X, Trans.Y, Trans.Z + 1f);
                        if (effect2 != null)
                        {
                            BitmapScreen.Add(effect2);
                        }
                        SoundController.Play(StringDB.sound_effect_gun19);
                        IsVisible = true;
                        _CurrentEffect.Init(500, -1f, 0f);

                        if (ChrParam.SubstitutionAfter != null)
                        {
                            this._Attack_Proc(_CurrentSkill.Skills[ChrParam.SubstitutionAfter]);
                            CurrentActionQueue.CurrentIndex = -1;
                        }
                        break;

                    case ActionQueue.ActionType.Charge:
                        _ChargeAfter();
                        break;

                    case ActionQueue.ActionType.Rush:
                        if (_PEmitter != null)
                        {
                            BitmapScreen.Remove(_PEmitter);
                            _PEmitter = null;
                        }
                        break;

                    case ActionQueue.ActionType.DMG:
                        break;
                    case ActionQueue.ActionType.ROLL:
                        break;
                    case ActionQueue.ActionType.WAIT:
                        break;
                }
            }

        /// <summary>チャージ攻撃後のイベントを実行する</summary>
        public virtual void _ChargeAfter()
            {
            }
        #endregion

        #region 描画
        public override void Draw(Graphics g, Camera2D camera)
            {
            if (!IsVisible)
                {
                return;
                }
            _WeaponTargetImage.Texture = _WeaponSrcImage.Texture;
            _WeaponTargetImage.Rect = _WeaponSrcImage.Rect;

            //描画開始
            DrawBegin(g);



            Frame frm = _CurrentMotion.Frames[(int)CurrentFrame];

            //画像1コマに入っている要素数分繰り返す
            for (int j = 0; j < frm.ElementCount; j++)
                {
                AnimationItem element = frm.Elements[j];

                //ロードされていない画像は処理しない
                if (element.Image.Texture == null) continue;

                g.SpriteBatch.Draw(element.Image.Texture,
                    new Vector2((int)(Trans.X + element.X - camera.Trans.X - CharaRect.Width / 2 + _Shake.Position.X),
                        (int)(Trans.Y + Trans.Z + element.Y - camera.Trans.Y - CharaRect.Height + _Shake.Position.Y)),
                    element.Image.Rect,
                    Color.White, element.Rad, new Vector2(), element.Scale, element.Flip, 0f);
                }

            DrawEnd(g);
            }

        /// <summary>
        /// 自由に色を設定して描画する。基本的に半透明や青などの描画用です。
        /// </summary>
        /// <param name="g"></param>
        /// <param name="color">描画色</param>
        public void Draw(Graphics g, Camera2D camera, Color color)
            {
            Frame frm = _CurrentMotion.Frames[(int)CurrentFrame];

            //画像1コマに入っている要素数分繰り返す
            for (int j = 0; j < frm.ElementCount; j++)
                {
                AnimationItem element = frm.Elements[j];

                //ロードされていない画像は処理しない
                if (element.Image.Texture == null) continue;

                g.DrawImage(element.Image.Texture,
                    (int)(Trans.X + element.X - camera.Trans.X - CharaRect.Width / 2 + _Shake.Position.X),
                    (int)(Trans.Y + Trans.Z + element.Y - camera.Trans.Y - CharaRect.Height + _Shake.Position.Y), element.Rad, color);
                }
            }
        #endregion

        #region 廃棄
        public override void Dispose()
            {
            base.Dispose();
            _MotionList = null;
            _CurrentMotion = null;
            }
        #endregion

        #region 敗北
        /// <summary>やられた時に行う処理</summary>
        public virtual void ApplyDefeat()
            {
            isAlive = false;


            //パーティクル
            if (_PEmitter != null)
                {
                BitmapScreen.Remove(_PEmitter);
                _PEmitter = null;
                }

            //退場アニメーション再生
            _IsShootUp = false;
            if (Dir == DirectionType.Left)
                {
                SetAnimation(AnimationID.ID.Ded_Left);
                }
            else
                {
                SetAnimation(AnimationID.ID.Ded_Right);
                }


            //退場待ち
            CurrentActionQueue.Init(ActionQueue.ActionType.DED, 150, 150);

            //倒された時に解除するプログラムを呼び出す
            BitmapScreen.EventItemController.Exec(Event.Defeat);


            //退場パーティクル発生
            PEmitter wp = BitmapScreen.DB.GetPEmitter(StringDB.effect_soul_p);
            if (wp != null)
                {
                wp.Trans.X = Trans.X;
                wp.Trans.Y = Trans.Y;
                wp.Trans.Z = Trans.Z;
                BitmapScreen.Add(wp);
                }


            SoundController.Play(StringDB.sound_effect_don20);
            if (ChrParam.IsDedBomb)
                {
                SoundController.Play(StringDB.sound_effect_poyoro12_loop);

                _CurrentEffect.Init(4000, 0f, 3f);
                }
            else
                {
                _CurrentEffect.Init(2000, 1f, 0f);
                }
            }
        #endregion

        #region テレポート
        protected void _Teleport()
            {
            if (_PEmitter != null)
                {
                BitmapScreen.Remove(_PEmitter);
                _PEmitter = null;
                }
            SoundController.Play(StringDB.sound_effect_gun19);
            BitmapEffect effect = BitmapScreen.DB.GetBitmapEffect(StringDB.effect_bomb, Trans.X, Trans.Y - 50, Trans.Z + 1f);
            if (effect != null)
            {
                BitmapScreen.Add(effect);
            }
            IsVisible = false;
            CurrentActionQueue.Init(ActionQueue.ActionType.Teleport, 50);


            Item.DropItem dp = BitmapScreen.DB.GetDropItem(StringDB.item_substitution);
            //身代わりになるアイテムを生成する
            dp.IsActiveItem = false;
            dp.SetRemoveTime(2000);
            dp.SetBlinkTime(500);
            dp.Trans.X = Trans.X;
            dp.Trans.Y = Trans.Y;
            dp.Trans.Z = Trans.Z;

            dp.Force.X = RenroZoMain.Random.Next(-5, 5);
            dp.Force.Y = RenroZoMain.Random.Next(15, 20);
            dp.Force.Z = 0;

            dp.SetRotSpeed(RenroZoMain.Random.Next(15, 30), false);
            BitmapScreen.Add(dp);
        }
        #endregion

        #region ダメージ
        //攻撃を受けたら呼ばれる
        public virtual bool Damage(int atk, int wait_frame, Vector2 blow_force)
        {
            //連撃避け
            if (_LastDamageFrame + 5f * TimeManager.Scale > RenroZoMain.TotalFrame) return false;
            _LastDamageFrame = RenroZoMain.TotalFrame;

            if (_PEmitter != null && ChrParam.IsDamageWait)
            {
                BitmapScreen.Remove(_PEmitter);
                _PEmitter = null;
            }

            //このキャラが持つ防御力に応じて攻撃力を下げる
            int total_atk = atk - ChrParam.Defense;
            if (total_atk <= 0) total_atk = 1;

            //HPを減らす
            if (isAlive == true)
            {
                ChrParam.HP -= total_atk;
                if (ChrParam.HP <= 0)
                {
                    ChrParam.HP = 0;

                    //やられたときの処理を行う
                    ApplyDefeat();
                }
                else if (ChrParam.IsDamageWait)
                {
                    //ダメージ行動中でないか、より長い硬直を受けた場合
                    if (!CurrentActionQueue.IsActive || CurrentActionQueue.Type != ActionQueue.ActionType.DMG
                        || (CurrentActionQueue.Type == ActionQueue.ActionType.DMG && CurrentActionQueue.IsActive && wait_frame > CurrentActionQueue.WaitFrame))
                    {
                        CurrentActionQueue.Init(ActionQueue.ActionType.DMG, wait_frame);
                    }

                    if (blow_force.Y > 0 || Trans.Y < 0)
                    {
                        //打ち上げる
                        if (blow_force.Y > 0)
                        {
                            Force.Y = blow_force.Y;
                        }
                        else
                        {
                            Force.Y = 7f;
                        }

                        if (_CurrentWeapon != null)
                        {
                            if (_CurrentWeapon.HP >= 0)
                            {
                                ThrowWeapon(0f, 0f);
                            }
                        }
                        //被攻撃中空中にいるか、攻撃力が高い場合
                        _IsShootUp = true;
                        if (Dir == DirectionType.Left)
                        {
                            SetAnimation(AnimationID.ID.ShootUp_Left);
                        }
                        else 
                        {
                            SetAnimation(AnimationID.ID.ShootUp_Right);
                        }
                    }
                    else
                    {
                        if (Dir == DirectionType.Left)
                        {
                            SetAnimation(AnimationID.ID.Dmg_Left);
                        }
                        else
                        {
                            SetAnimation(AnimationID.ID.Dmg_Right);
                        }
                    }
                    
                }

                //ダメージ量を表示する
                BitmapNumberObj obj=BitmapScreen.DB.GetBitmapNumberObj(total_atk,Trans.X,Trans.Y+Trans.Z);
                if (obj != null)
                {
                    BitmapScreen.Add(obj);
                }
            }
            if (isAlive)
            {
                _CurrentEffect.Init(100, 6f, 0f);
            }
            _Shake.Init(300);

            ChrStatus.Update();
            return true;
        }
        #endregion

        #region 武器管理
        /// <summary>武器を装着する時に呼ぶ</summary>
        public void SetWeapon(Item.Weapon weapon)
        {
            //捨てる
            if (_CurrentWeapon != null)
            {
                ThrowWeapon(0, 0);
            }

            _CurrentWeapon = weapon;
            _SetSkill(weapon.SkillType);

            //武器の画像を設定する
            for (int i = 0; i < weapon.ImageKeys.Length; i++)
            {
                _WeaponSrcImage.SetImage(DataManager.ImagesResource[weapon.ImageKeys[i]]);
            }
        }

        /// <summary>武器を投げたい時に呼ぶ</summary>
        /// <param name="x">投げるベクトル：X成分方向</param>
        /// <param name="y">投げるベクトル：Y成分向</param>
        public void ThrowWeapon(float x, float y)
        {
            if (_CurrentWeapon == null)
            {
                return;
            }

            if (x == 0)
            {
                //自然落下
                _CurrentWeapon.IsActiveItem = true;
                _CurrentWeapon.Force = new Vector3(-10 + RenroZoMain.Random.Next(20), 30f, 0f);
                _CurrentWeapon.SetRotSpeed(RenroZoMain.Random.Next(30, 60), false);
                _CurrentWeapon.Trans.X = Trans.X;
                _CurrentWeapon.Trans.Y = Trans.Y;
                _CurrentWeapon.Trans.Z = Trans.Z;
                BitmapScreen.Add(_CurrentWeapon);
            }
            else
            {
                //武器を投げる
                Item.ThrowWeapon tw = BitmapScreen.DB.GetThrowWeapon(_CurrentWeapon, this, 
                    _CurrentWeapon.GetImage(), _CurrentWeapon.Damage + ChrParam.Atk,
                    new Vector2(x * _CurrentWeapon.ThrowForce.X, _CurrentWeapon.ThrowForce.Y), _CurrentWeapon.BlowForce,
                    RenroZoMain.Random.Next(30, 60),  _CurrentWeapon.TargetWaitFrame,
                    _CurrentWeapon.HitAfterSoundKey ,_CurrentWeapon.HitAfterEffectKey);

                BitmapScreen.Add(tw);
            }

            for (int i = 0; i < _CurrentWeapon.ImageKeys.Length; i++)
            {
                _WeaponSrcImage.SetImage(null);
            }

            _CurrentWeapon = null;
            _SetSkill(SkillList.SkillType.Hand);
        }
        public Item.Weapon GetWeapon()
        {
            return _CurrentWeapon;
        }
        #endregion

        #region Bitmap管理
        public override void AddedBitmapScreen()
        {
            base.AddedBitmapScreen();
            BitmapScreen.Add(_Shadow);
        }

        public override void RemovedBitmapScreen()
        {
            BitmapScreen.Remove(_Shadow);
            _Shadow = null;
            base.RemovedBitmapScreen();
        }
        #endregion

        public virtual int AddExp(int exp, bool is_anim)
        {
            ChrStatus.Update();
            return 0;
        }
    }
}
