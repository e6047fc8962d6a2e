namespace GenericHelpers
{
    /// <summary>
    /// One lazily created instance per closed type.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        /// <summary>
        /// Static fields are separate for each closed generic type, so Singleton&lt;A&gt; and
        /// Singleton&lt;B&gt; keep their own lock and instance.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static T instance;
        /// <summary>
        /// A flag rather than a null check, so a value type T is also created only once.
        /// </summary>
        private static bool created;

        public static T Instance
        {
            get
            {
                // The lock is taken on every read, not just the first.
                lock (SyncRoot)
                {
                    if (!created)
                    {
                        instance = new T();
                        created = true;
                    }
                    return instance;
                }
            }
        }
    }
}
