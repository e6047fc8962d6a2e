namespace GenericHelpers.Collections
{
	/// <summary>
	/// With clear, StorageList passes null entries; add and remove pass the single item.
	/// </summary>
	public enum CollectionChangedEventType
	{
		add,
		remove,
		clear
	}

	public delegate void CollectionChangedEventHandler<T>(object sender, CollectionChangedEventArgs<T> e);

	public interface INotifyCollectionChanged<T>
	{
		event CollectionChangedEventHandler<T> CollectionChanged;
	}
}
