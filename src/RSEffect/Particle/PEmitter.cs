/*
 * An invisible particle source. Each Update adds elapsed, time-scaled milliseconds to a clock and
 * adds an emission amount whose per-update rate moves from the start rate to the end rate over the
 * life. For each whole unit gathered it spawns one particle from BitmapScreen.DB at a random point
 * in a width-by-height box around the emitter. Which Init was called last decides whether
 * particles are plain images or animations from a MotionList. With a positive life the emitter
 * removes itself from the screen once the clock passes it, while a life of zero or less emits
 * forever at the end rate.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo;
using RenroZo.Animation;
using RenroZo.Camera;
using RenroZo.Core;
using RenroZo.Data;
using RenroZo.Display;
#endregion

namespace RenroZo.RSEffect.Particle
{
    public class PEmitter: EffectDisplayItem
    {
        /// <summary>
        /// The emitter's own bounds are a 50 by 50 square.
        /// </summary>
        private const int EMITTER_SIZE = 50;
        enum ParticleRenderType
        {
            BitmapObj,
            BitmapAnimationObj,
        }


        /// <summary>
        /// Set by whichever Init overload ran last; Update branches on it for each particle.
        /// </summary>
        ParticleRenderType _ParticleRenderType;             //レンダリングタイプ
        ParticleParameter _BaseParameter;                   //元になるパラメータ
        ParticleParameter _RandomParameter;                 //元になるパラメータにランダムに加算する値
        Texture2D _Image;                                   //生成する画像
        MotionList _MotionList;                             //生成するモーションを格納したリスト

        /// <summary>
        /// Compared with the clock in _CurrentTime, which also counts scaled milliseconds.
        /// </summary>
        int _Life;                                          //寿命(m秒)
        float _OutPutStart;                                 //出力開始の速度
        float _OutPutEnd;                                   //出力終了の速度

        float _CurrentTime;                                 //現在の時間
        float _CurrentOut;                                  //現在の出力量

        /// <summary>
        /// _Width is the box's left offset, minus half the width, and _WidthRandom is the full
        /// width: a width of 40 gives offsets from -20 to 19. The height pair works the same way.
        /// </summary>
        int _Width;                                         //横軸
        int _WidthRandom;                                   //横軸のランダム値
        int _Height;                                        //縦軸
        int _HeightRandom;                                  //縦軸のランダム値

        //************************************************************

        public PEmitter(Queue<BitmapObj> queue)
            : base(queue)
        {
        }

        /// <summary>
        /// 情報の登録
        /// ParticleRenderType.BitmapObj
        /// </summary>
        /// <param name="Image"></param>
        public void Init(Texture2D Image, int z_index, float camera_weight, ParticleParameter base_parameter, ParticleParameter random_parameter, int life, float output_start, float output_end, int width, int height)
        {
            base.Init(new Rectangle(0, 0, EMITTER_SIZE, EMITTER_SIZE));

            //登録
            _ParticleRenderType = ParticleRenderType.BitmapObj;

            _Image = Image;
            ZIndex = z_index;
            CameraWeight = camera_weight;

            //移動パラメータ
            _BaseParameter = base_parameter;
            _RandomParameter = random_parameter;

            //粒生成パラメータ
            _Life = life;
            _OutPutStart = output_start;
            _OutPutEnd = output_end;

            //粒初期化パラメータ
            _CurrentTime = 0;
            _CurrentOut = 0;

            //横あたりからどれくらい離れているか
            _Width = width / -2;
            _WidthRandom = width;
            _Height = height / -2;
            _HeightRandom = height;
        }

        //************************************************************

        /// <summary>
        /// 情報の登録
        /// ParticleRenderType.BitmapAnimationObj
        /// </summary>
        /// <param name="motion_list"></param>
        public void Init(MotionList motion_list, int z_index, float camera_weight, ParticleParameter base_parameter, ParticleParameter random_parameter, int life, float output_start, float output_end, int width, int height)
        {
            base.Init(new Rectangle(0, 0, EMITTER_SIZE, EMITTER_SIZE));

            //情報を登録
            _ParticleRenderType = ParticleRenderType.BitmapAnimationObj;

            _MotionList = motion_list;
            ZIndex = z_index;
            CameraWeight = camera_weight;

            _BaseParameter = base_parameter;
            _RandomParameter = random_parameter;

            _Life = life;
            _OutPutStart = output_start;
            _OutPutEnd = output_end;

            _CurrentTime = 0;
            _CurrentOut = 0;

            //横あたりからどれくらい離れているか
            _Width = width / -2;
            _WidthRandom = width;
            _Height = height / -2;
            _HeightRandom = height;
        }

        //************************************************************

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            //出力処理
            _CurrentTime += (gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale);
            // Float division, so a life of 0 gives infinity or NaN here rather than an exception;
            // the else branch replaces it with 1. While the clock is within a positive life, per
            // stays between 0 and 1.
            float per = _CurrentTime / _Life;
            if (_Life > 0)
            {
                // The update that passes the life removes the emitter but still emits once more at
                // the end rate.
                if (_CurrentTime > _Life)
                {
                    //役割を終えた分だけここBitmapObjを削除する
                    this.BitmapScreen.Remove(this);
                    per = 1;
                }
            }
            else
            {
                per = 1;
            }

            // Rate per frame moves from start to end over the life. Start 0.5, end 1, halfway gives
            // 0.75.
            float out_per = _OutPutStart + (_OutPutEnd - _OutPutStart) * per;

            //現在の出力+出力量
            _CurrentOut += (out_per * TimeManager.Scale);
            // Emits one particle for each whole unit and keeps the remainder: 2.3 gives two
            // particles and leaves 0.3. Because the test is strict, exactly 1.0 waits for the next
            // update.
            while (_CurrentOut > 1)
            {
                _CurrentOut--;

                //粒を登録
                if (_ParticleRenderType == ParticleRenderType.BitmapObj)
                {
                    // The camera term vanishes at a CameraWeight of 1 and adds the full camera
                    // translation at 0. Each particle takes its own camera weight from the base
                    // parameter, not from the emitter.
                    BitmapParticle particle = BitmapScreen.DB.GetBitmapParticle(
                        _Image,
                        _BaseParameter,
                        _RandomParameter,
                        this.Trans.X + _Width + RenroZoMain.Random.Next(_WidthRandom) + BitmapScreen.Camera.Trans.X * (1 - CameraWeight),
                        this.Trans.Y + _Height + RenroZoMain.Random.Next(_HeightRandom) + BitmapScreen.Camera.Trans.Y * (1 - CameraWeight),
                        Trans.Z,
                        ZIndex,
                        _BaseParameter.CameraWeight);
                    // The pool can return null, and then no particle is added for that unit.
                    if (particle != null)
                    {
                        BitmapScreen.Add(particle);
                    }
                }
                else
                {
                    AnimationParticle particle = BitmapScreen.DB.GetAnimationParticle(
                       _MotionList,
                       _BaseParameter,
                       _RandomParameter,
                       this.Trans.X + _Width + RenroZoMain.Random.Next(_WidthRandom) + BitmapScreen.Camera.Trans.X * (1 - CameraWeight),
                       this.Trans.Y + _Height + RenroZoMain.Random.Next(_HeightRandom) + BitmapScreen.Camera.Trans.Y * (1 - CameraWeight),
                       Trans.Z,
                       ZIndex, 
                       _BaseParameter.CameraWeight);
                    if (particle != null)
                    {
                        BitmapScreen.Add(particle);
                    }
                }
            }
        }

        /// <summary>
        /// Empty on purpose in effect: only the particles are drawn.
        /// </summary>
        public override void Draw(Graphics g, Camera2D camera)
        {
        }
    }
}
