/*
 * Hands out a list of a derived type as an IList of its base type without copying. Reads go
 * straight to the source, so later changes there show at once, and every method that would change
 * the list throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DalreVia
{
	/// <summary>
	/// A live read-only view of a list as a list of a base type of its items.
	/// </summary>
	class ReadOnlyBaseList<TBase, T> : IList<TBase> where T : TBase
	{
		readonly IList<T> source;

		public ReadOnlyBaseList(IList<T> source)
		{
			this.source = source;
		}

		public TBase this[int index]
		{
			get { return source[index]; }
			set { throw new NotSupportedException(); }
		}

		public int Count => source.Count;

		public bool IsReadOnly => true;

		public bool Contains(TBase item) => IndexOf(item) >= 0;

		public int IndexOf(TBase item)
		{
			// A linear search with static Equals, which also matches two nulls.
			for (var i = 0; i < source.Count; i++)
				if (Equals(source[i], item))
					return i;
			return -1;
		}

		public void CopyTo(TBase[] array, int arrayIndex)
		{
			// Array bounds are not checked first; a too-small array throws midway, after some
			// items are written.
			foreach (var item in source)
				array[arrayIndex++] = item;
		}

		public IEnumerator<TBase> GetEnumerator()
		{
			foreach (var item in source)
				yield return item;
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public void Add(TBase item) => throw new NotSupportedException();

		public void Clear() => throw new NotSupportedException();

		public void Insert(int index, TBase item) => throw new NotSupportedException();

		public bool Remove(TBase item) => throw new NotSupportedException();

		public void RemoveAt(int index) => throw new NotSupportedException();
	}
}
