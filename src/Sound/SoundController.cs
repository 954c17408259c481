/*
 * Static sound manager. Init loads the sound list and builds a SoundItem for each entry, keyed by
 * its asset path; it must run before any other member, since the collections start null. Play
 * takes an instance from a SoundItem and adds it to the playing queue. Update, called each frame,
 * advances every queued transition and hands back stopped items, while StopAll marks every playing
 * instance to fade and then stop.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;
using RenroZo.LoaderInfo;

namespace RenroZo.Sound
{
    /// <summary>
    /// サウンドマネージャ
    /// </summary>
    // ゲームサウンドの管理クラス
    class SoundController
    {
        //静的変数
        static Dictionary<string, SoundItem> _Sounds;
        static Queue<SoundQueueItem> _PlayingQueue;

        //インスタンス生成不可能
        public SoundController(){ throw new Exception("コンストラクタを作成できません"); }

        #region 初期化

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Init(ContentManager content)
        {
            // 16 is only a starting capacity; the queue grows as needed.
            _PlayingQueue = new Queue<SoundQueueItem>(16);

            SoundInfo sound = content.Load<SoundInfo>("sound\\sound"); 

            _Sounds = new Dictionary<string, SoundItem>();

            for (int a = 0; a < sound.SoundItemInfoList.Length; a++)
            {
                SoundItemInfo info = sound.SoundItemInfoList [a];
                SoundItem item = new SoundItem(content.Load<SoundEffect>(info.Path), info.InstanceCount,info.IsLoop);
                // Dictionary.Add throws if two entries share a path, and that path is the key
                // every Play and Stop call must pass.
                _Sounds.Add(info.Path, item);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime"></param>
        public static void Update(GameTime gameTime)
        {
            // Count is taken first so items put back during this pass are not visited again; items
            // that are still playing rotate back in their original order.
            int num = _PlayingQueue.Count;

            for (int b = 0; b < num; b++)
            {
                SoundQueueItem item = _PlayingQueue.Dequeue();
                item.Update(gameTime);

                if (item.SoundEffectInstance.State == SoundState.Stopped)
                {
                    // A stopped item is dropped from the playing queue and handed to the queue it
                    // was created with.
                    item.RemoveQueue();
                    continue;
                }
                else
                    _PlayingQueue.Enqueue(item);
            }
        }

        /// <summary>
        /// 再生中の全SEを止める
        /// </summary>
        public static void Reset()
        {
            SoundItem soundEffect;

            foreach (string key in _Sounds.Keys)
            {
                soundEffect = _Sounds[key];
                soundEffect.Reset();
            }
        }

        #endregion

        /// <summary>
        /// 効果音を再生する
        /// </summary>
        /// <param name="key">再生する効果音のキー</param>
        public static void Play(string key)
        {
            // A transition time of zero means the first Update sets volume 1, pitch 0 and pan 0 at
            // once.
            Play(key, 0, 1f, 0f, 0f);
        }

        /// <summary>
        /// トランジションを付けて効果音を再生する
        /// </summary>
        /// <param name="key">再生する効果音のキー</param>
        /// <param name="trans_time">トランジション時間</param>
        /// <param name="volume">変化後の音量</param>
        /// <param name="pitch">変化後のピッチ</param>
        /// <param name="pan">変化後のパン</param>
        public static void Play(string key, int trans_time, float volume, float pitch, float pan)
        {
            // An unknown key throws KeyNotFoundException from the dictionary indexer; a null
            // result from SoundItem.Play queues nothing.
            SoundItem soundEffect = _Sounds[key];
            SoundQueueItem item = soundEffect.Play();

            if (item != null)
            {
                // With a transition, the values start from 0 so that SetTrans records 0 as its
                // start; for example, trans_time 500 and volume 1 give about 0.5 after 250 ms.
                if (trans_time != 0)
                {
                    item.SoundEffectInstance.Volume = 0f;
                    item.SoundEffectInstance.Pitch = 0f;
                    item.SoundEffectInstance.Pan = 0f;
                }

                item.SetTrans(trans_time, volume, pitch, pan);
                _PlayingQueue.Enqueue(item);
            }
        }

        /// <summary>
        /// 効果音を停止する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="trans_time"></param>
        /// <param name="volume"></param>
        /// <param name="pitch"></param>
        /// <param name="pan"></param>
        public static void Stop(string key, int trans_time, float volume = 0f, float pitch = 0f, float pan = 0f)
        {
            SoundItem soundEffect = _Sounds[key];
            soundEffect.Stop(trans_time, volume, pitch, pan);
        }

        /// <summary>
        /// 再生しているキーを全て停止する
        /// </summary>
        /// <param name="trans_time"></param>
        /// <param name="volume"></param>
        /// <param name="pitch"></param>
        /// <param name="pan"></param>
        public static void StopAll(int trans_time, float volume, float pitch, float pan)
        {
            int num = _PlayingQueue.Count;

            for (int b = 0; b < num; b++)
            {
                SoundQueueItem item = _PlayingQueue.Dequeue();

                // Only the transition and the flag are set here; the instance stops in a later
                // Update once trans_time has elapsed, and sounds not in the playing queue are
                // untouched.
                item.SetTrans(trans_time, volume, pitch, pan);
                item.IsStop = true;

                _PlayingQueue.Enqueue(item);
            }
        }
    }
}
