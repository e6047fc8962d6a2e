/*
 * Event data that pairs the affected entries with the kind of change, both as public fields.
 */
using System;
using System.Collections.Generic;

namespace GenericHelpers.Collections
{
	public class CollectionChangedEventArgs<T> : EventArgs
	{
		public CollectionChangedEventArgs(IEnumerable<T> entries, CollectionChangedEventType type)
		{
			Entries = entries;
			Type = type;
		}

		public IEnumerable<T> Entries;
		public CollectionChangedEventType Type;
	}
}
