/*
 * A worker loop that runs one queued EventItem at a time, meant to run on its own thread. Init
 * stores an item and raises _IsQueue. While the static EventFunction.IsActive holds, Run polls
 * every millisecond for a queued item and then runs its methods in order. For each method it
 * refills the arguments, fills in values bound to variables, invokes the method and stores a named
 * return value for later methods. When the item ends, the flag is cleared and Complete is raised.
 */
#region Using declarations
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using RenroZo.Event;
#endregion

namespace XNATest.Event
{
    class EventThread
    {
        public delegate void CompleteEventHandler(EventThread sender);

        private static object[] NULL_ARGS = new object[]{};

        public event CompleteEventHandler Complete;

        private EventFunction _EventFunction;                   // イベント管理クラス
        private EventItem _EventItem;                           // イベント情報
        public ThreadQueueItem ThreadQueueItem;
        private VarDictionary _Vars;                            // 変数保存
        /// <summary>
        /// Set by Init and cleared by Run after the item has finished.
        /// </summary>
        private bool _IsQueue;                                  // キューが登録されているか

        public EventThread(EventFunction event_function)
        {
            _EventFunction = event_function;
            _Vars = new VarDictionary(10);
        }

        public void Init(EventItem event_item)
        {
            _EventItem = event_item;

            _IsQueue = true;
        }

        public void Run()
        {
            while (EventFunction.IsActive)
            {
                // Polls once a millisecond and leaves Run altogether if events are switched off
                // while it waits.
                while (_IsQueue == false)
                {
                    if (EventFunction.IsActive == false)
                    {
                        return;
                    }
                    Thread.Sleep(1);
                }

                // Variables live only for one item's run.
                _Vars.Clear();
                //イベント命令
                for (int count = 0; count < _EventItem.EventMethods.Length; count++)
                {
                    EventMethod eventMethod = _EventItem.EventMethods[count];
                    // A null entry ends the list early, so the method array may hold trailing
                    // nulls.
                    if (eventMethod == null)
                    {
                        //終わる
                        break;
                    }

                    //引数にフィールドに保存している値を入れる
                    int arg;
                    for (arg = 0; arg < eventMethod.EventArgs.Length; arg++)
                    {
                        // Every argument is first reset from its stored value, so values from an
                        // earlier run do not carry over; variable values then override some of
                        // them.
                        eventMethod.EventArgsClone[arg].SetValue(eventMethod.EventArgs[arg]);
                    }

                    int i;
                    VarIndexKeyItem item;
                    for (i = 0; i < eventMethod.VarIndexList.Count; i++)
                    {
                        item = eventMethod.VarIndexList.GetAt(i);
                        // VarIndexList maps an argument position to a variable name, whose value
                        // came from an earlier method's return in this run.
                        eventMethod.EventArgsClone[item.Index].SetReturnValue(_Vars.Get(item.Key));
                    }

                    //stopを続けていると、スレッドがへんな挙動をするのでその予防
                    if (EventFunction.IsActive == false)
                    {
                        return;
                    }
                    ReturnValue returnValue = eventMethod.MethodInfo.Invoke(eventMethod.EventArgsClone);
                    //変数へ代入
                    if (eventMethod.ReturnVarName != null)
                    {
                        // An existing variable is updated in place; a new name is added.
                        if (_Vars.ContainsKey(eventMethod.ReturnVarName))
                        {
                            _Vars.SetReturnValue(eventMethod.ReturnVarName, returnValue);
                        }
                        else
                        {
                            _Vars.Add(eventMethod.ReturnVarName, returnValue);
                        }
                    }
                }
                // The flag is cleared before Complete, so a handler that calls Init queues an item
                // that the next pass of the loop runs rather than one that gets lost.
                _IsQueue = false;

                if (this.Complete != null)
                {
                    this.Complete(this);
                }
            }
        }
    }
}
