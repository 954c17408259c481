/*
 * Keeps a fixed pool of instances of one sound effect in a queue. Play takes the next free
 * instance and starts it, allowing at most one start per game frame. Stop applies a volume, pitch
 * and pan transition to every instance in the pool and marks each one stopped.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using RenroZo.Core;

namespace RenroZo.Sound
{
    class SoundItem
    {
        private Queue<SoundQueueItem> _Queue;
        private float _LastPlayFrame;
        private SoundQueueItem[] _SoundQueueItems;

        public SoundItem(SoundEffect sound_effect, int max, bool is_loop)
        {
            // Each item is given the shared queue; the array keeps every item reachable for Stop,
            // even while it is out of the queue.
            _Queue = new Queue<SoundQueueItem>(max);
            _SoundQueueItems = new SoundQueueItem[max];
            for (int i = 0; i < max; i++)
            {
                var q = new SoundQueueItem(_Queue, sound_effect.CreateInstance(), is_loop);
                _Queue.Enqueue(q);
                _SoundQueueItems[i] = q;
            }
        }

        public SoundQueueItem Play()
        {
            // A second Play in the same frame returns null, as does a call made while every
            // instance is in use; _LastPlayFrame starts at 0, so a call made while TotalFrame
            // equals 0 is refused until Reset sets it to -1.
            if (RenroZoMain.TotalFrame == _LastPlayFrame) return null;
            if (_Queue.Count == 0)
            {
                return null;
            }
            _LastPlayFrame = RenroZoMain.TotalFrame;
            var item = _Queue.Dequeue();
            item.IsStop = false;
            item.SoundEffectInstance.Play();
            return item;
        }

        public void Stop(int trans_time, float volume, float pitch, float pan)
        {
            foreach (var item in _SoundQueueItems)
            {
                item.SetTrans(trans_time, volume, pitch, pan);
                item.IsStop = true;
            }
        }


        public void Reset()
        {
            _LastPlayFrame = -1;
        }
    }
}
