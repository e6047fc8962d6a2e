using System.Collections.Generic;

namespace GenericHelpers.Collections
{
    public abstract partial class CachedDictionary<TKey, TValue>
    {
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            TValue value;
            // A hit needs the key present and equal values under the default comparer.
            return TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }
    }
}
