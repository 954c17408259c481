using System.Collections.Generic;

namespace RenroZo.LoaderInfo {
    /// <summary>
    /// イベントメソッド情報クラス
    /// スキル発動時や、キャラ移動終了時などに呼び出される、
    /// イベントから呼ばれる汎用メソッドの、名前や戻り値・引数などの情報を格納したクラス。
    /// </summary>
    public class EventMethodInfo {
        /// <summary>
        /// イベント発生時に呼び出される汎用メソッドの名前
        /// </summary>
        public string FunctionName;

        /// <summary>
        /// イベント発生時に呼び出される汎用メソッドの引数
        /// </summary>
        public object[] EventArgs;

        /// <summary>
        /// イベント発生時に呼び出される汎用メソッドの戻り値
        /// </summary>
        public string ReturnVarName;

        /// <summary>
        /// Kept apart from EventArgs; nothing here ties its int values to that array.
        /// </summary>
        public Dictionary<string, int> VarIndexList;
    }
}
