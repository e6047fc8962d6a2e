/*
 * A StorageList whose storage hooks do nothing: loading yields an empty list, adds and clears are
 * ignored, and removes report false.
 */
using System.Collections.Generic;

namespace GenericHelpers.Collections {
    public class NotifyList<T> : StorageList<T> {
        #region accessing stored entries

        protected override IEnumerable<T> StorageLoadAll() {
            return new List<T>();
        }

        protected override void StorageAdd(T entry) {
        }

        protected override bool StorageRemove(T entry) {
            return false;
        }

        protected override void StorageClear() {
        }

        #endregion
    }
}
