/*
 * Caches the pairwise scores of one evaluation. Scores are loaded from the result table into a
 * dictionary on first use, keyed by the ResultBuilder's key for the pair. Writes land both there
 * and in a pending dictionary that Flush writes to the table, while Clear and Remove change the
 * table at once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Projects.SQLite;

namespace DalreVia.Projects
{
	/// <summary>
	/// The scores of one evaluation, read from the result table on first access and written back
	/// by Flush. A pair without a score reads NaN. Evaluators read and write from several threads,
	/// so every access locks the instance.
	/// </summary>
	class ResultCache : IResultSet, INotifyPropertyChanged
	{
		readonly ResultTable resultTable;
		readonly Evaluation evaluation;
		/// <summary>
		/// Null until first read through Results; every caller of Results holds the lock.
		/// </summary>
		Dictionary<string, float> results;
		/// <summary>
		/// Scores set since the last Flush or Clear; only these are written by Flush.
		/// </summary>
		readonly Dictionary<string, float> changes = new Dictionary<string, float>();
		bool modified;

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public ResultCache(ProjectTables tables, Evaluation evaluation, ResultBuilder resultBuilder)
		{
			resultTable = tables.ResultTable;
			this.evaluation = evaluation;
			ResultBuilder = resultBuilder;
		}

		public ResultBuilder ResultBuilder { get; private set; }

		public bool Modified => modified;

		Dictionary<string, float> Results
		{
			get
			{
				if (results == null)
				{
					results = new Dictionary<string, float>();
					resultTable.LoadAll(evaluation, results, ResultBuilder);
				}
				return results;
			}
		}

		public float this[IReadOnlyDocument documentA, IReadOnlyDocument documentB]
		{
			get
			{
				TryGetValue(documentA, documentB, out var score);
				return score;
			}
			set
			{
				lock (this)
				{
					var key = ResultBuilder.CacheKey(documentA, documentB);
					Results[key] = value;
					changes[key] = value;
					modified = true;
				}
				// Raised after the lock is released, so handlers don't run while it is held.
				OnPropertyChanged("Item");
			}
		}

		public int Count
		{
			get { lock (this) return Results.Count; }
		}

		public bool TryGetValue(IReadOnlyDocument documentA, IReadOnlyDocument documentB, out float score)
		{
			lock (this)
			{
				if (Results.TryGetValue(ResultBuilder.CacheKey(documentA, documentB), out score))
					return true;
				score = float.NaN;
				return false;
			}
		}

		public bool Contains(IReadOnlyDocument documentA, IReadOnlyDocument documentB)
		{
			lock (this)
				return Results.ContainsKey(ResultBuilder.CacheKey(documentA, documentB));
		}

		public void Clear()
		{
			lock (this)
			{
				resultTable.Clear(evaluation);
				// A fresh empty dictionary, not null, so the cleared results are not loaded from
				// the table again.
				results = new Dictionary<string, float>();
				changes.Clear();
				modified = true;
			}
			OnPropertyChanged(nameof(Count));
		}

		/// <summary>
		/// Clears and fixes whether the new results are symmetric.
		/// </summary>
		public void Clear(bool symmetric)
		{
			lock (this)
				ResultBuilder = new ResultBuilder(symmetric);
			Clear();
		}

		/// <summary>
		/// Drops every score of the document.
		/// </summary>
		public void Remove(IReadOnlyDocument document)
		{
			lock (this)
			{
				resultTable.Remove(evaluation, document);
				var id = document.DocumentIdInt.ToString();
				// Keys are split at ';' and dropped when a part equals the document's id: for id
				// 12, a key "3;12" goes while "3;120" stays. ToArray copies the matching keys
				// first, because the dictionary cannot change while its keys are enumerated.
				foreach (var dictionary in new[] { Results, changes })
					foreach (var key in dictionary.Keys.Where(k => k.Split(';').Contains(id)).ToArray())
						dictionary.Remove(key);
				modified = true;
			}
			OnPropertyChanged(nameof(Count));
		}

		public void Flush()
		{
			lock (this)
			{
				// Without pending changes the table is not touched.
				if (changes.Count == 0) return;
				resultTable.Update(evaluation, changes);
				changes.Clear();
			}
		}
	}
}
