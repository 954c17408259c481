/*
 * Pairs an event worker with its thread, and the constructor gives the worker a link back to this
 * pair.
 */
using System.Threading;
using XNATest.Event;

namespace RenroZo.Event
{
    class ThreadQueueItem
    {
        public EventThread EventThread;
        public Thread Thread;

        public ThreadQueueItem(EventThread event_thread,Thread thread)
        {
            EventThread = event_thread;
            Thread = thread;
            event_thread.ThreadQueueItem = this;
        }
    }
}
