using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace GenericHelpers.Collections
{
    /// <summary>
    /// A list kept in step with a backing store: the entries are loaded from the store on first
    /// access, and every add, remove and clear goes to the list, then to the store, then out as
    /// CollectionChanged and PropertyChanged events.
    /// </summary>
    [Serializable]
    public abstract class StorageList<T> : IList<T>, IList, INotifyPropertyChanged, INotifyCollectionChanged<T>
    {
        /// <summary>
        /// Null until List is first read. This field and sorted are serialized; the timer and event
        /// handlers are not, so a deserialized instance has no subscribers and no timer.
        /// </summary>
        private List<T> list;
        private bool sorted;
        [NonSerialized]
        private System.Timers.Timer updateTimer;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event CollectionChangedEventHandler<T> CollectionChanged;

        #region accessing stored entries

        protected abstract IEnumerable<T> StorageLoadAll();

        protected abstract void StorageAdd(T entry);

        protected abstract bool StorageRemove(T entry);

        protected abstract void StorageClear();

        #endregion

        #region list handling for derived classes

        /// <summary>
        /// The entries, loaded from the store on first access.
        /// </summary>
        protected List<T> List
        {
            get
            {
                // list is assigned before AddRange, so if StorageLoadAll throws, the list stays
                // empty and non-null and loading is never retried.
                if (list == null)
                {
                    list = new List<T>();
                    list.AddRange(StorageLoadAll());
                }
                return list;
            }
        }

        protected bool Sorted
        {
            get { return sorted; }
            set { sorted = value; }
        }

        protected System.Timers.Timer UpdateTimer
        {
            get { return updateTimer; }
            set { updateTimer = value; }
        }

        protected virtual void ListAdd(T item)
        {
            List.Add(item);
        }

        protected virtual bool ListRemove(T item)
        {
            return List.Remove(item);
        }

        protected virtual void DoSort()
        {
        }

        protected void Refresh()
        {
            // Signals a change of Items without any CollectionChanged event, so collection
            // listeners receive no entries.
            OnPropertyChanged("Items");
        }

        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        protected void OnCollectionChanged(IEnumerable<T> entries, CollectionChangedEventType type)
        {
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new CollectionChangedEventArgs<T>(entries, type));
            }
        }

        #endregion

        #region IList<T>

        public T this[int index]
        {
            get { return List[index]; }
            // Positions come only from Add and sorting, so setting or inserting by index is
            // refused; the IList indexer setter and Insert end up here too.
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get { return List.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(T item)
        {
            // If StorageAdd throws, the item stays in the list and no event fires. Sorting runs
            // after the events, so handlers see the unsorted order.
            ListAdd(item);
            StorageAdd(item);
            OnCollectionChanged(new[] { item }, CollectionChangedEventType.add);
            OnPropertyChanged("Items");
            if (Sorted)
            {
                DoSort();
            }
        }

        public bool Remove(T item)
        {
            if (!ListRemove(item))
            {
                return false;
            }
            // The store's result is ignored; only the list decides the return value.
            StorageRemove(item);
            OnCollectionChanged(new[] { item }, CollectionChangedEventType.remove);
            OnPropertyChanged("Items");
            return true;
        }

        public void Clear()
        {
            List.Clear();
            StorageClear();
            // Clear events carry null entries, not the removed items.
            OnCollectionChanged(null, CollectionChangedEventType.clear);
            OnPropertyChanged("Items");
        }

        public bool Contains(T item)
        {
            return List.Contains(item);
        }

        public int IndexOf(T item)
        {
            return List.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            // Removes the first equal item, which with duplicates may sit before index.
            Remove(List[index]);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IList

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)List).SyncRoot; }
        }

        int IList.Add(object value)
        {
            Add((T)value);
            // Returns the first equal item's index, which differs from the added position when
            // duplicates exist or DoSort moved it.
            return IndexOf((T)value);
        }

        bool IList.Contains(object value)
        {
            // A null value never passes the is T test, so null is reported absent and ignored by
            // Remove even if the list holds null.
            return value is T && Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            if (value is T)
            {
                Remove((T)value);
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)List).CopyTo(array, index);
        }

        #endregion
    }
}
