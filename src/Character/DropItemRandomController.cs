/*
 * Chooses one drop item per call by a random draw in which larger weights win more often.
 * SetDropItemList loads up to ten entries, each with a key and a weight. GetItem draws a value
 * from zero up to each slot's weight, sorts the slots by value in descending order and returns the
 * top key. Unused slots get weight -1, so their draws fall in (-1, 0].
 */
using System;
using RenroZo.Core;
using RenroZo.LoaderInfo;
using System.Collections.Generic;

namespace RenroZo.Character
{

    public class DropItemRandomController
    {
        private RandomValue[] _RandomValues;

        static private DropValueComparer DropValueComparer = new DropValueComparer(); 

        public bool IsActive;

        public DropItemRandomController()
        {
            _RandomValues = new RandomValue[10];
            for (int i = 0; i < _RandomValues.Length; i++)
            {
                _RandomValues[i] = new RandomValue();
            }

            Array.Sort(_RandomValues, DropValueComparer);

        }

        /// <summary>
        /// ドロップアイテムリストをセットします
        /// </summary>
        /// <param name="drop_item_list"></param>
        public void SetDropItemList(ChrDropItemInfo[] drop_item_list)
        {
            if (drop_item_list == null)
            {
                IsActive = false;
                return;
            }

            IsActive = true;
            int i = 0;
            // drop_item_list may hold at most ten entries, or indexing _RandomValues throws.
            for (i = 0; i < drop_item_list.Length; i++)
            {
                RandomValue rv = _RandomValues[i];
                ChrDropItemInfo d_info = drop_item_list[i];
                rv.Init(d_info);

            }

            for (; i < _RandomValues.Length; i++)
            {
                RandomValue rv = _RandomValues[i];
                rv.Reset();
            }

        }

        /// <summary>
        /// アイテムを取得します
        /// </summary>
        /// <returns></returns>
        public string GetItem()
        {
            if (!IsActive)
            {
                return null;
            }

            for (int i = 0; i < _RandomValues.Length; i++)
            {
                _RandomValues[i].Random();
            }

            Array.Sort(_RandomValues, DropValueComparer);

            // An empty list leaves every slot unused, so GetItem returns null. A single entry with
            // a positive weight almost always wins against the unused slots.
            return _RandomValues[0].ItemKey;
        }



    }

    internal class RandomValue
    {
        public string ItemKey;

        private float _RandomValue;

        public float Value;

        public void Init(ChrDropItemInfo drop_info)
        {
            ItemKey = drop_info.ItemKey;
            _RandomValue = drop_info.RandomValue;
            Value = 0;
        }

        public void Reset()
        {
            ItemKey = null;
            _RandomValue = -1;
            Value = -1;
        }

        public void Random()
        {
            Value = (float)(RenroZoMain.Random.NextDouble() * _RandomValue);
        }


    }

    internal class DropValueComparer : IComparer<RandomValue>
    {
        public int Compare(RandomValue x, RandomValue y)
        {
            // The arguments are swapped so that sorting is descending by Value.
            return y.Value.CompareTo(x.Value);
        }
    }

}
