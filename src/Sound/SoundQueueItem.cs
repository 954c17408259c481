/*
 * Wraps one SoundEffectInstance with a linear transition of volume, pitch and pan. SetTrans
 * records the current values and the change needed to reach the targets. Update interpolates by
 * elapsed milliseconds and stops the instance once the time is up if IsStop is set. RemoveQueue
 * puts the item into the queue given to the constructor.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;

namespace RenroZo.Sound
{
    class SoundQueueItem
    {
        //公開
        public SoundEffectInstance SoundEffectInstance;
        public bool IsStop;

        //マネージャ
        private Queue<SoundQueueItem> _Queue;

        //トランジション
        int _CurrentTime;

        //トランジション
        int _TransTime;
        float _Volume_Start, _Pitch_Start, _Pan_Start;
        float _Volume_End, _Pitch_End, _Pan_End;

        public SoundQueueItem(Queue<SoundQueueItem> queue, SoundEffectInstance sound_effect_instance, bool is_loop)
        {
            _Queue = queue;

            SoundEffectInstance = sound_effect_instance;
            SoundEffectInstance.IsLooped = is_loop;
        }

        /// <summary>
        /// トランジションを設定
        /// </summary>
        /// <param name="trans_time"></param>
        /// <param name="volume"></param>
        /// <param name="pitch"></param>
        /// <param name="pan"></param>
        public void SetTrans(int trans_time,float volume,float pitch,float pan)
        {
            _CurrentTime = 0;
            _TransTime = trans_time;

            _Volume_Start = SoundEffectInstance.Volume;
            _Pitch_Start = SoundEffectInstance.Pitch;
            _Pan_Start = SoundEffectInstance.Pan;

            // These hold the change, not the target: going from volume 0.2 to 1 stores 0.8.
            _Volume_End = volume - _Volume_Start;
            _Pitch_End = pitch - _Pitch_Start;
            _Pan_End = pan - _Pan_Start;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            _CurrentTime += gameTime.ElapsedGameTime.Milliseconds;

            float t;

            //トランジション時間を超えたか
            if (_TransTime <= _CurrentTime)
            {
                t = 1f;

                //停止
                if (IsStop)
                {
                    SoundEffectInstance.Stop();
                }
            }
            else
            {
                // For example, 150 ms into a 600 ms transition gives t of 0.25.
                t = (float)_CurrentTime / (float)_TransTime;                
            }

            SoundEffectInstance.Volume = _Volume_Start + _Volume_End * t;
            SoundEffectInstance.Pitch = _Pitch_Start + _Pitch_End * t;
            SoundEffectInstance.Pan = _Pan_Start + _Pan_End * t;
            
        }

        /// <summary>
        /// キューに追加する
        /// </summary>
        public void RemoveQueue()
        {
            // SoundController.Update calls this after dropping a stopped item from its playing
            // queue.
            _Queue.Enqueue(this);
        }
    }
}
