/*
 * Maps string keys to integer indices in a fixed-size array of reusable entries that Add fills in
 * call order. Clear resets every entry in place instead of reallocating. Lookups scan the slots
 * linearly and compare keys with string equality.
 */
using System;

namespace RenroZo.Event
{
    /// <summary>
    /// 変数のインデックス保存
    /// </summary>

    public class VarIndexDictionary
    {
        private VarIndexKeyItem[] _Keys;
        private int _AddIndex;

        public VarIndexDictionary(int length)
        {
            _Keys = new VarIndexKeyItem[length];

            for (int i = 0; i < _Keys.Length; i++)
            {
                _Keys[i] = new VarIndexKeyItem();
            }
        }

        public int Count
        {
            get
            {
                return _AddIndex;
            }
        }

        public VarIndexKeyItem GetAt(int index)
        {
            return _Keys[index];
        }

        public void Clear()
        {
            _AddIndex = 0;

            for (int i = 0; i < _Keys.Length; i++)
            {
                VarIndexKeyItem item = _Keys[i];

                item.Index = -1;
                item.Key = null;
            }
        }

        public void Add(string key, int index)
        {
            // The slot at Count is written and Count then grows, so more Add calls than the
            // constructor length throws IndexOutOfRangeException.
            VarIndexKeyItem item = _Keys[_AddIndex++];

            item.Key = key;
            item.Index = index;
        }

        public int this[string key]
        {
            get
            {
                // Scans every slot, not just the first Count; the first matching key wins, and -1
                // means the key was not found.
                for (int i = 0; i < _Keys.Length; i++)
                {
                    VarIndexKeyItem item = _Keys[i];

                    if (item.Key == key)
                    {
                        return item.Index;
                    }
                }

                return -1;
            }
            set
            {
                for (int i = 0; i < _Keys.Length; i++)
                {
                    VarIndexKeyItem item = _Keys[i];

                    // The setter updates every slot holding the key and never adds one, so
                    // assigning to an unknown key has no effect.
                    if (item.Key == key)
                    {
                        item.Index = value;
                    }
                }
            }
        }
    }

    public class VarIndexKeyItem
    {
        public string Key;
        public int Index;

        public VarIndexKeyItem()
        {
            Index = -1;
        }
    }


}
