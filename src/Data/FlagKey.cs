/*
 * A fixed-capacity table from string keys to bool flags, kept in a preallocated array of
 * FlagKeyItem slots in which a null Key marks a free slot. Add, the indexer's getter and its
 * setter all scan the slots in order, so the first matching slot wins. Clear frees every slot
 * without reallocating, and the table never grows beyond the length given to the constructor.
 */
#region Using declarations
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo;
#endregion

namespace RenroZo.Data
{
    public class FlagKey
    {
        public FlagKeyItem[] Keys;

        #region コンストラクタ
        public FlagKey(int length)
        {
            Keys = new FlagKeyItem[length];
            for (int count = 0; count < Keys.Length; count++)
            {
                Keys[count] = new FlagKeyItem();
            }
        }
        #endregion

        //************************************************************

        public void Clear()
        {
            for (int count = 0; count < Keys.Length; count++)
            {
                FlagKeyItem item = Keys[count];
                // Only the key is reset; the stale Flag is overwritten when Add reuses the slot.
                item.Key = null;
            }
        }

        /// <summary>
        /// Takes the first free slot and does not look for an existing key. When every slot is
        /// full, the pair is silently dropped.
        /// </summary>
        public void Add(string key, bool flag)
        {
            for (int count = 0; count < Keys.Length; count++)
            {
                FlagKeyItem item = Keys[count];
                if (item.Key == null)
                {
                    item.Key = key;
                    item.Flag = flag;
                    return;
                }
            }
        }

        public bool this[string key]
        {
            get
            {
                for (int count = 0; count < Keys.Length; count++)
                {
                    FlagKeyItem item = Keys[count];
                    if (item.Key == key)
                    {
                        return item.Flag;
                    }
                }

                // An unknown key reads as false.
                return false;
            }
            set
            {
                for (int count = 0; count < Keys.Length; count++)
                {
                    FlagKeyItem item = Keys[count];
                    if (item.Key == key)
                    {
                        item.Flag = value;
                        return;
                    }
                }
                // An unknown key is added, so on a full table the value is lost and later reads of
                // that key give false.
                Add(key, value);
            }
        }
    }
}
