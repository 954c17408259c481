/*
 * Fixed-capacity key/value table searched linearly. The constructor preallocates every slot, and
 * Add, Remove and the indexer each scan the slots in order. A slot counts as free when its key is
 * null or equals default(KeyT).
 */
using System;

namespace RenroZo.Data
{
	public class DHash<KeyT, ValueT>
	{
		KeyItem<KeyT, ValueT>[] _Keys;

		public DHash ( int length )
		{
			_Keys = new KeyItem<KeyT, ValueT>[length];

			for ( int i = 0 ; i < _Keys.Length ; ++i ) {
				_Keys[i] = new KeyItem<KeyT, ValueT> ();
			}
		}

		public void Remove ( KeyT key )
		{
			for ( int i = 0 ; i < _Keys.Length ; ++i ) {
				KeyItem<KeyT, ValueT> item = _Keys[i];

				if ( item.Key != null && item.Key.Equals ( key ) ) {
					item.Key = default ( KeyT );
					item.Value = default ( ValueT );

					return;
				}
			}
		}

		/// <summary>
		/// Takes the first free slot without looking for an equal key, so adding a key twice stores
		/// a second entry; it throws when no slot is free.
		/// </summary>
		public void Add ( KeyT key, ValueT value )
		{
			for ( int i = 0 ; i < _Keys.Length ; ++i ) {
				KeyItem<KeyT, ValueT> item = _Keys[i];

				if ( item.Key == null || item.Key.Equals ( default ( KeyT ) ) ) {
					item.Key = key;
					item.Value = value;

					return;
				}
			}

			throw new Exception ( "空きがありませんでした" );
		}

		public ValueT this[KeyT key]
		{
			get
			{
				for ( int i = 0 ; i < _Keys.Length ; ++i ) {
					KeyItem<KeyT, ValueT> item = _Keys[i];

					if ( item.Key != null && item.Key.Equals ( key ) ) {
						return item.Value;
					}
				}

				// A missing key yields default(ValueT) rather than an exception.
				return default ( ValueT );
			}

			// Overwrites every entry with an equal key; an unknown key is ignored and no entry is
			// added.
			set
			{
				for ( int i = 0 ; i < _Keys.Length ; ++i ) {
					KeyItem<KeyT, ValueT> item = _Keys[i];

					if ( item.Key != null && item.Key.Equals ( key ) ) {
						item.Value = value;
					}
				}
			}
		}
	}


	class KeyItem<KeyT, ValueT>
	{
		public KeyT Key;
		public ValueT Value;

		public KeyItem ()
		{
			Key = default ( KeyT );
			Value = default ( ValueT );
		}
	}
}
