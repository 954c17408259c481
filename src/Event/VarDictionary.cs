/*
 * Fixed-size map from string keys to ReturnValue slots, searched linearly. The slot objects are
 * made once in the constructor and reused; Clear only drops the keys and resets the add position.
 */
using System;

namespace RenroZo.Event {

	public class VarDictionary {

		VarKeyItem[] _Keys;
		int _AddIndex;

		public VarDictionary(int length) {
			_Keys = new VarKeyItem[length];
			for (int i = 0; i < _Keys.Length; i++) {
				_Keys[i] = new VarKeyItem();
			}
		}

		public void Clear() {
			_AddIndex = 0;
			for (int i = 0; i < _Keys.Length; i++) {
				VarKeyItem item = _Keys[i];
				item.Key = null;
			}
		}

		public bool ContainsKey(string key) {
			for (int i = 0; i < _Keys.Length; i++) {
				VarKeyItem item = _Keys[i];
				if (item.Key == key) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A key that already exists is not checked for. A duplicate takes a new slot that lookups
		/// never reach, since they stop at the first match. Adding past the capacity throws from
		/// the array index.
		/// </summary>
		public void Add(string key, ReturnValue return_value) {
			VarKeyItem item = _Keys[_AddIndex++];
			item.Key = key;
			item.ReturnValue.SetReturnValue(return_value);
		}

		/// <summary>
		/// A key that is not present is ignored silently, whereas Get throws.
		/// </summary>
		public void SetReturnValue(string key, ReturnValue return_value) {
			for (int i = 0; i < _Keys.Length; i++) {
				VarKeyItem item = _Keys[i];
				if (item.Key == key) {
					item.ReturnValue.SetReturnValue(return_value);
					return;
				}
			}
		}

		public ReturnValue Get(string key) {
			for (int i = 0; i < _Keys.Length; i++) {
				VarKeyItem item = _Keys[i];
				if (item.Key == key) {
					return item.ReturnValue;
				}
			}
			throw new Exception("指定したキー[" + key + "]は存在しません");
		}
	}

	class VarKeyItem {
		public string Key;
		public ReturnValue ReturnValue;

		public VarKeyItem() {
			ReturnValue = new ReturnValue();
		}
	}
}
