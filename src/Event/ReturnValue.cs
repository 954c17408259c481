/*
 * Carries an event command's result in four typed slots at once (int, float, string and bool),
 * each read or written separately through its property. SetValue stores an object in the slot that
 * matches its runtime type, and SetReturnValue copies all four slots from another value.
 */
using System;

namespace RenroZo.Event
{
    /// <summary>
    /// イベントコマンドの戻り値保持
    /// </summary>
    public struct ReturnValue
    {
        /// <summary>int型の戻り値</summary>
        private int _Int;
        /// <summary>float型の戻り値</summary>
        private float _Float;
        /// <summary>string型の戻り値</summary>
        private string _String;
        /// <summary>bool型の戻り値</summary>
        private bool _Bool;

        /// <summary>
        /// int型で戻り値を扱う
        /// </summary>
        public int Int
        {
            get { return _Int; }
            set { _Int = value; }
        }
        /// <summary>
        /// float型で戻り値を扱う
        /// </summary>
        public float Float
        {
            get { return _Float; }
            set { _Float = value; }
        }
        /// <summary>
        /// string型で戻り値を扱う
        /// </summary>
        public string String
        {
            get { return _String; }
            set { _String = value; }
        }
        /// <summary>
        /// bool型で戻り値を扱う
        /// </summary>
        public bool Bool
        {
            get { return _Bool; }
            set { _Bool = value; }
        }


        /// <summary>
        /// 値オブジェクトを入力して戻り値をセットする
        /// </summary>
        /// <param name="ret_value"></param>
        public void SetReturnValue(ReturnValue ret_value)
        {
            // All four slots are copied, including those the source never set, which hold their
            // defaults.
            _Int = ret_value._Int;
            _Float = ret_value._Float;
            _String = ret_value._String;
            _Bool = ret_value._Bool;
        }

        /// <summary>
        /// オブジェクトでSet値を設定する
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(object value)
        {
            // Only the slot matching the boxed type changes and the others keep their values; a
            // boxed double or long matches none of these checks, and null changes nothing.
            if (value is int) _Int = (int)value;
            if (value is float) _Float = (float)value;
            if (value is string) _String = (string)value;
            if (value is bool) _Bool = (bool)value;
            // A boxed ReturnValue copies all four slots, the same as SetReturnValue.
            if (value is ReturnValue) 
            {
                var ret_value = (ReturnValue)value;
                _Int = ret_value._Int;
                _Float = ret_value._Float;
                _String = ret_value._String;
                _Bool = ret_value._Bool;
            }
        }
    }
}
