/*
 * Two fixed-capacity int lists, Add and Del, each holding up to three indexes. Clear empties both
 * by resetting their counts, so the same arrays are reused instead of reallocated.
 */
using System;

namespace RenroZo.Camera {
    public class CameraChangeIndexList {

        public IndexList Add;
        public IndexList Del;

        public CameraChangeIndexList() {
            Add = new IndexList(3);
            Del = new IndexList(3);
        }

        public void Clear() {
            Add.Clear();
            Del.Clear();
        }
    }

    public class IndexList {
        int[] _List;
        int _Count;

        public IndexList(int max) {
            _List = new int[max];
            Clear();
        }

        /// <summary>
        /// There is no capacity check here: a fourth Add before Clear runs past the array and
        /// throws IndexOutOfRangeException.
        /// </summary>
        public void Add(int index) {
            _List[_Count++] = index;
        }

        public int this[int index] {
            get {
                // The bounds are checked against the count, not the capacity, so values left
                // behind by Clear cannot be read.
                if (index < 0 || _Count <= index) {
                    throw new Exception("領域外です");
                }
                return _List[index];
            } set {
                if (index < 0 || _Count <= index) {
                    throw new Exception("領域外です");
                }
                _List[index] = value;
            }
        }

        public int Count {
            get {
                return _Count;
            }
        }

        public void Clear() {
            _Count = 0;
        }
    }
}
