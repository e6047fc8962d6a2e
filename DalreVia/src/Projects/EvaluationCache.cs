/*
 * Caches string arrays per document on top of a CachedDictionary whose Storage hooks are
 * overridden to read and write the project's EvaluationCacheTable. Every storage call passes the
 * evaluation's current evaluator parameters, which it reads afresh on each call, so stored rows
 * are kept apart by those parameters. The document-based members turn a document into its string
 * key through Key and then call the matching string-keyed dictionary members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreVia.Plugins.Documents;
using DalreVia.Projects.SQLite;
using DalreVia.Plugins.Evaluators;
using GenericHelpers.Collections;
namespace DalreVia.Projects
{
    class EvaluationCache : CachedDictionary<string, string[]>, IEvaluationCache
    {
        readonly Evaluation mEvaluation;

        readonly EvaluationCacheTable mStorage;

        /// <summary>
        /// Sets WriteCache to an empty dictionary, marks it valid and sets MinFreeMemory to 300 *
        /// 1024 = 307200. These are base-class settings.
        /// </summary>
        public EvaluationCache(ProjectTables projectTables, Evaluation evaluation)
        {
            mEvaluation = evaluation;
            mStorage = projectTables.EvaluationCacheTable;
            WriteCacheIsValid = true;
            WriteCache = new Dictionary<string, string[]>();
            MinFreeMemory = 300 * 1024;
        }

        /// <summary>
        /// Looks up a key only among the rows stored under the current evaluator parameters, not
        /// across the whole table.
        /// </summary>
        protected override bool StorageTryGetValue(string key, out string[] value)
        {
            return mStorage.TryGetValue(mEvaluation.EvaluatorStorage.EvaluatorParameters, key, out value);
        }
        protected override void StorageUpdate(string key, string[] value)
        {
            mStorage.Add(mEvaluation.EvaluatorStorage.EvaluatorParameters, key, value);
        }
        protected override void StorageUpdate(IEnumerable<KeyValuePair<string, string[]>> values)
        {
            mStorage.Replace(mEvaluation.EvaluatorStorage.EvaluatorParameters, values);
        }
        protected override void StorageClear()
        {
            mStorage.Clear(mEvaluation.EvaluatorStorage.EvaluatorParameters);
        }
        /// <summary>
        /// Returns true whatever the table's Remove call does.
        /// </summary>
        protected override bool StorageRemove(string key)
        {
            mStorage.Remove(mEvaluation.EvaluatorStorage.EvaluatorParameters, key);
            return true;
        }
        protected override int StorageCount()
        {
            return mStorage.Count(mEvaluation.EvaluatorStorage.EvaluatorParameters);
        }
        protected override int StorageCountCache(string key)
        {
            return mStorage.Count(mEvaluation.EvaluatorStorage.EvaluatorParameters, key);
        }

        #region IEvaluationCache

        public string[] this[IReadOnlyDocument document]
        {
            get { return this[Key(document)]; }
            set { this[Key(document)] = value; }
        }
        /// <summary>
        /// Puts the new value at index 0 and shifts older values up by one. For example, adding "c"
        /// to ["a","b"] gives ["c","a","b"]. The result is then written back through the indexer.
        /// </summary>
        public void Add(IReadOnlyDocument document, string value)
        {
            string[] collection;
            if (TryGetValue(Key(document), out collection))
            {
                string[] new_collection = new string[collection.Length + 1];
                collection.CopyTo(new_collection, 1);
                collection = new_collection;
            }
            else
            {
                collection = new string[1];
            }
            collection[0] = value;
            this[Key(document)] = collection;
        }
        public void Add(IReadOnlyDocument document, string[] value)
        {
            this[Key(document)] = value;
        }
        /// <summary>
        /// Returns element 0, which holds the value most recently added through Add(document,
        /// string).
        /// </summary>
        public bool TryGetValue(IReadOnlyDocument document, out string value)
        {
            string[] values;
            if (TryGetValue(document, out values))
            {
                value = values[0];
                return true;
            }
            value = null;
            return false;
        }
        public bool TryGetValue(IReadOnlyDocument document, out string[] values)
        {
            return TryGetValue(Key(document), out values);
        }
        public bool Contains(IReadOnlyDocument document)
        {
            return ContainsKey(Key(document));
        }
        public bool ContainsFast(IReadOnlyDocument document)
        {
            return ContainsKeyFast(Key(document));
        }
        public bool Remove(IReadOnlyDocument document)
        {
            return Remove(Key(document));
        }
        /// <summary>
        /// Formats DocumentId with the "N" format string, so two documents with the same id share
        /// one entry.
        /// </summary>
        protected static string Key(IReadOnlyDocument document)
        {
            return document.DocumentId.ToString("N");
        }

        #endregion
    }
}
