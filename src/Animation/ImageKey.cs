/*
 * Maps string key names to integer frame indices in a fixed-size array of KeyItem slots created up
 * front, so Clear and Add reuse the same objects instead of allocating. Add fills the slots in
 * order, the indexer looks names up by a linear scan, and Clear empties every slot so that adding
 * starts again from slot 0.
 */
using System;

namespace RenroZo.Animation
{
    public class ImageKey
    {
        KeyItem[] _Keys;
        int _AddIndex;

        public ImageKey(int length)
        {
            _Keys = new KeyItem[length];
            for (int i = 0; i < _Keys.Length; i++)
            {
                _Keys[i] = new KeyItem();
            }
        }

        /// <summary>
        /// 登録済みのキーを全て削除する
        /// </summary>
        public void Clear()
        {
            _AddIndex = 0;
            for (int i = 0; i < _Keys.Length; i++)
            {
                var key = _Keys[i];
                key.Index = -1;
                key.Key = null;
            }
        }

        /// <summary>
        /// キーを追加する
        /// </summary>
        /// <param name="key">キー名</param>
        /// <param name="index">コマ指標</param>
        public void Add(string key, int index)
        {
            // Slots are filled strictly in order; once length keys have been added without a
            // Clear, _AddIndex runs past the array and the next Add throws
            // IndexOutOfRangeException.
            _Keys[_AddIndex].Key = key;
            _Keys[_AddIndex].Index = index;
            _AddIndex++;
        }

        /// <summary>
        /// 指定のキーのコマ指標を返す
        /// </summary>
        /// <param name="key">キー名</param>
        /// <returns>指定のキーが設定されていない時は-1を返す</returns>
        public int this[string key]
        {
            get
            {
                for (int i = 0; i < _Keys.Length; i++)
                {
                    var item = _Keys[i];
                    // The first match wins; a null key matches an empty slot, whose Index is -1.
                    if (item.Key == key) return item.Index;
                }
                return -1;
            }
            set
            {
                for (int i = 0; i < _Keys.Length; i++)
                {
                    var item = _Keys[i];
                    // Every slot holding the name is updated; a name that was never added is not
                    // created here, so the setter does nothing for it.
                    if (item.Key == key) item.Index = value;
                }
            }
        }
    }

    class KeyItem
    {
        public string Key;
        public int Index;

        public KeyItem()
        {
            Index = -1;
        }
    }
}
