using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telriria.Programmer.Core {
	// We use this list primarily for the service and characteristics UUID
	// Those UUID do generate the same hash regardless of the ordering of the elements.
	internal class HashableOrderedList<T> : IList<T> where T : UUID {

		#region Public API
		public uint GetHash() => _listHash;
		#endregion

		private uint _listHash = 0;
		private List<T> _backingList;

		public T this[int index] {
			// Setting by index inserts rather than replaces, and the list is then re-sorted, so
			// the item rarely ends at that index.
			get => _backingList[index]; set => Insert(index, value); // For simplicity reasons we don't care about overwriting the element at a specific index.
		}

		/// <summary>
		/// It safely get the element at the given index if and only if the hash is the same
		/// as the hash provided.
		/// Throws <see cref="IndexOutOfRangeException"/> if the hash does not match
		/// with the last calculated one.
		/// </summary>
		public T this[int index, uint hash] {
			// The hash acts as a version stamp: an index taken before any mutation is rejected
			// once the contents change.
			get {
				if (hash != _listHash) {
					throw new IndexOutOfRangeException("Invalid hash provided.");
				}

				return _backingList[index];
			}
		}

		public int Count => _backingList.Count;

		public bool IsReadOnly => false;

		public HashableOrderedList(IEnumerable<T> elements) {
			_backingList = new List<T>(elements);
			SortAndRebuildHash();
		}

		public HashableOrderedList() {
			_backingList = new List<T>();
		}

		private void SortAndRebuildHash() {

			// An empty list hashes to 0; a non-empty list could in principle also produce 0.
			if (_backingList.Count == 0) {
				_listHash = 0;
				return;
			}

			// Sort the UUID by their byte notation. Right to left lexicographic ordering
			_backingList.Sort(UUID.Compare);

			// Sorting first makes the hash independent of insertion order, e.g. {A,B} and {B,A}
			// give the same hash.
			var bytes = _backingList.SelectMany(x => x.ToByteArray()).ToArray();
			var hash = Standart.Hash.xxHash.xxHash32.ComputeHash(bytes, bytes.Length, 0);

			// In the end update the hash value
			_listHash = hash;
		}

		/// <summary>
		/// Every mutation re-sorts and rehashes the whole list, so each call costs O(n log n).
		/// </summary>
		public void Add(T item) {
			_backingList.Add(item);
			SortAndRebuildHash();
		}

		public void Clear() {
			_backingList.Clear();
			SortAndRebuildHash();
		}

		public bool Contains(T item) => _backingList.Contains(item);

		public void CopyTo(T[] array, int arrayIndex) => _backingList.CopyTo(array, arrayIndex);

		public IEnumerator<T> GetEnumerator() => _backingList.GetEnumerator();

		public int IndexOf(T item) => _backingList.IndexOf(item);

		public void Insert(int index, T item) {
			_backingList.Insert(index, item);
			SortAndRebuildHash();
		}

		public bool Remove(T item) {
			var instance = _backingList.Remove(item);
			SortAndRebuildHash();
			return instance;
		}

		public void RemoveAt(int index) {
			_backingList.RemoveAt(index);
			SortAndRebuildHash();
		}

		IEnumerator IEnumerable.GetEnumerator() => _backingList.GetEnumerator();
	}
}
