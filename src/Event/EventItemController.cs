using System;
using System.Collections.Generic;
using RenroZo.Menu.Screen;
using RenroZo.Scean;
using System.Threading;
using XNATest.Event;

namespace RenroZo.Event
{
    /// <summary>
    /// Runs registered event scripts on a fixed pool of three worker threads, handing out one idle
    /// thread per Exec.
    /// </summary>
    public class EventItemController
    {
        Dictionary<string, EventItem> _EventItems;
        EventFunction _EventFunction;
        Queue<ThreadQueueItem> _ThreadQueues;
        ThreadQueueItem[] _ThreadQueueItems;
        public EventArea CurrentEventArea;

        public EventItemController(GameScreen screen)
        {
            _EventItems = new Dictionary<string, EventItem>();
            _EventFunction = new EventFunction(screen);

            int count = 3;
            _ThreadQueues = new Queue<ThreadQueueItem>(count);
            _ThreadQueueItems = new ThreadQueueItem[count];

            for (int i = 0; i < count; i++)
            {
                EventThread event_thread = new EventThread(_EventFunction);
                // When a thread finishes a script it puts itself back into the idle queue.
                event_thread.Complete += new EventThread.CompleteEventHandler(event_thread_Complete);
                Thread thread = new Thread(event_thread.Run);
                thread.Name = "event_script_" + i;
                thread.IsBackground = true;
                thread.Start();

                ThreadQueueItem item = new ThreadQueueItem(event_thread, thread);
                _ThreadQueues.Enqueue(item);
                _ThreadQueueItems[i] = item;
            }
        }

        void event_thread_Complete(EventThread sender)
        {
            // This runs on the worker thread while Exec dequeues on the caller's thread, so both
            // lock the queue.
            lock (_ThreadQueues)
            {
                _ThreadQueues.Enqueue(sender.ThreadQueueItem);
            }
        }

        public void Register(EventItem evn)
        {
            for (int i = 0; i < evn.EventMethods.Length; i++)
            {
                EventMethod em = evn.EventMethods[i];
                // A null entry ends the list; any methods after it are not bound.
                if (em == null)
                {
                    break;
                }

                em.MethodInfo = _EventFunction.GetDelegate(em.FunctionName);
                if (em.MethodInfo == null)
                {
                    // An unknown function name fails at registration instead of when the script
                    // runs.
                    throw new Exception("[" + em.FunctionName + "]というメソッドはありません");
                }
            }

            // Dictionary.Add throws if an event with the same name is already registered.
            _EventItems.Add(evn.EventName, evn);
        }

        public void Exec(string evn)
        {
            if (evn == null)
            {
                return;
            }

            // An unregistered event name throws KeyNotFoundException before a thread is taken from
            // the queue.
            EventItem event_item = _EventItems[evn];

            ThreadQueueItem thread_queue_item;
            lock (_ThreadQueues)
            {
                // If all three threads are busy the request is dropped without being queued.
                if (_ThreadQueues.Count == 0)
                {
                    return;
                }

                thread_queue_item = _ThreadQueues.Dequeue();
            }
            thread_queue_item.EventThread.Init(event_item);
        }

        public void Dispose()
        {
            // .NET has no Thread.Abort: with EventFunction.IsActive off the threads return at their
            // next command, and as background threads (set where they are created) any that is
            // still blocked ends with the process.
        }
    }
}
