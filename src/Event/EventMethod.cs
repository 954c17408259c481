/*
 * Holds one event call: the function name, its arguments, the variable that receives the result,
 * and a name-to-index table copied into a new VarIndexDictionary, so later changes to the caller's
 * dictionary don't reach it. EventArgsClone gets one empty ReturnValue per argument, and the
 * constructor leaves MethodInfo unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenroZo.Event;
using RenroZo.RSEffect;
using System.Reflection;

namespace RenroZo.Event
{
    public class EventMethod
    {
        public string FunctionName;
        public object[] EventArgs;
        public ReturnValue[] EventArgsClone;
        public EventFunction.DelegateMethod MethodInfo;
        public string ReturnVarName;
        public VarIndexDictionary VarIndexList;

        public EventMethod(string function_name, object[] event_args, string return_var_name, Dictionary<string, int> var_index_list)
        {
            FunctionName = function_name;
            ReturnVarName = return_var_name;
            VarIndexList = new VarIndexDictionary(var_index_list.Count);
            foreach (string key in var_index_list.Keys)
            {
                VarIndexList.Add(key, var_index_list[key]);
            }

            EventArgs = event_args;
            EventArgsClone = new ReturnValue[EventArgs.Length];
            for(int i=0;i<EventArgsClone.Length;i++)
            {
                EventArgsClone[i] = new ReturnValue();
            }
        }
    }
}
