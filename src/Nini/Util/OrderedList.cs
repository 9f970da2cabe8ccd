using System;
using System.Collections;

namespace Nini.Util
{
	/// <summary>
	/// A collection of key/value entries kept in the order they were added.
	/// </summary>
	public class OrderedList : ICollection
	{
		ArrayList list = new ArrayList ();

		/// <summary>
		/// Gets the number of entries.
		/// </summary>
		public int Count {
			get { return list.Count; }
		}

		/// <summary>
		/// Gets the sync root.
		/// </summary>
		public object SyncRoot {
			get { return list.SyncRoot; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is synchronized.
		/// </summary>
		public bool IsSynchronized {
			get { return list.IsSynchronized; }
		}

		/// <summary>
		/// Gets the value at the index.
		/// </summary>
		public object this[int index] {
			get { return ((DictionaryEntry)list[index]).Value; }
		}

		/// <summary>
		/// Gets the value of the key, or null.
		/// </summary>
		public object this[object key] {
			get {
				int index = IndexOf (key);
				return (index < 0) ? null : this[index];
			}
		}

		/// <summary>
		/// Returns true if the key is in the list.
		/// </summary>
		public bool Contains (object key) {
			return IndexOf (key) >= 0;
		}

		/// <summary>
		/// Adds an entry at the end of the list.
		/// </summary>
		public void Add (object key, object value) {
			if (Contains (key))
				throw new ArgumentException ("An entry with this key is already in the list");

			list.Add (new DictionaryEntry (key, value));
		}

		/// <summary>
		/// Removes the entry of the key.
		/// </summary>
		public void Remove (object key) {
			int index = IndexOf (key);
			if (index >= 0)
				list.RemoveAt (index);
		}

		/// <summary>
		/// Copies the values, in order, to an array.
		/// </summary>
		public void CopyTo (Array array, int index) {
			for (int i = 0; i < list.Count; i++)
				array.SetValue (this[i], index + i);
		}

		/// <summary>
		/// Gets the enumerator over the entries.
		/// </summary>
		public OrderedListEnumerator GetEnumerator () {
			return new OrderedListEnumerator (list);
		}

		IEnumerator IEnumerable.GetEnumerator () {
			return GetEnumerator ();
		}

		private int IndexOf (object key) {
			for (int i = 0; i < list.Count; i++) {
				if (((DictionaryEntry)list[i]).Key.Equals (key))
					return i;
			}
			return -1;
		}

		internal static double ComputeRoot (double value, int a, char b) {
			return Math.Sqrt (value);
		}
	}
}
