/*
 * Holds the filter chain of one evaluation and runs it. Loading, adding, removing and clearing go
 * through the filter table for that evaluation. Each filter is watched, so any property change
 * rewrites its row, resorts the list and is passed on as a change of the list. Filter creates one
 * module instance per parameter set in list order and pushes each document through all of them. It
 * keeps the results in the evaluation's filtered-document cache, so a later run takes them from
 * there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DalreVia.Documents;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;
using DalreVia.Projects.SQLite;
using DalreVia.Properties;
using GenericHelpers.Collections;

namespace DalreVia.Projects
{
	/// <summary>
	/// The filters of one evaluation in the order of their FilterPosition, synced to the filter
	/// table. Any change of a filter rewrites its row and is raised as a change of the list.
	/// </summary>
	class FilterList : StorageList<FilterParameters>
	{
		readonly ProjectTables tables;
		readonly FilterTable filterTable;
		readonly Evaluation evaluation;

		public FilterList(ProjectTables tables, Evaluation evaluation)
		{
			this.tables = tables;
			filterTable = tables.FilterTable;
			this.evaluation = evaluation;
			Sorted = true;
		}

		protected override IEnumerable<FilterParameters> StorageLoadAll()
		{
			// Rows come back in table order, so they are ordered by FilterPosition before the list
			// sees them.
			var filters = filterTable.LoadAll(evaluation).OrderBy(f => f.FilterPosition).ToArray();
			foreach (var filter in filters)
				filter.PropertyChanged += FilterPropertyChanged;
			return filters;
		}

		protected override void StorageAdd(FilterParameters entry)
		{
			filterTable.Update(evaluation, entry);
			entry.PropertyChanged += FilterPropertyChanged;
		}

		protected override bool StorageRemove(FilterParameters entry)
		{
			entry.PropertyChanged -= FilterPropertyChanged;
			return filterTable.Remove(entry);
		}

		protected override void StorageClear()
		{
			// Clearing removes every filter row of this evaluation at once.
			filterTable.Remove(evaluation);
		}

		/// <summary>
		/// The list is kept sorted; this orders it with the default comparison of FilterParameters.
		/// </summary>
		protected override void DoSort()
		{
			List.Sort();
		}

		void FilterPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property, not just the position, rewrites the row; the re-sort then moves a
			// filter whose position changed.
			filterTable.Update(evaluation, (FilterParameters)sender);
			DoSort();
			OnPropertyChanged(e.PropertyName);
		}

		/// <summary>
		/// Copies every filter (with a new instance id) to the target evaluation.
		/// </summary>
		public FilterList Copy(Evaluation target)
		{
			var copy = new FilterList(tables, target);
			foreach (var filter in this)
				copy.Add(filter.Copy());
			return copy;
		}

		/// <summary>
		/// Runs the filters over every document group. A document already in the evaluation's
		/// cache is taken from there; any other is copied, filtered and stored in the cache.
		/// </summary>
		public IEnumerable<IReadOnlyDocument>[] Filter(IProcessController processController, IProgressIndicator unboundedIndicator, Project project, FilteredDocumentCache cache)
		{
			var instances = new List<IFilter>();
			try
			{
				processController.Progress.Report(0, Resources.FilterList_Initializing_Filter_Modules);
				processController.Log.Write(Resources.FilterList_Initializing_Filter_Modules);
				foreach (var parameters in this)
				{
					processController.Log.Write(string.Format(Resources.FilterList_Initializing___0_, parameters.Title));
					// The instance is added before Initialize is called, so the finally block also
					// destructs one whose Initialize threw.
					var instance = (IFilter)parameters.CreateInstance();
					instances.Add(instance);
					instance.Initialize(processController);
				}

				processController.Log.Write(Resources.FilterList_Start_filtering_documents);
				processController.Progress.Report(0, Resources.FilterList_Filtering_documents);
				// The groups are copied to arrays first, so the total can be counted and each
				// group walked once.
				var groups = project.DocumentGroups.Select(g => g.ToArray()).ToArray();
				var total = groups.Sum(g => g.Length);
				var done = 0;
				var empty = 0;
				var filtered = new Dictionary<Guid, IReadOnlyDocument>();
				var result = new IEnumerable<IReadOnlyDocument>[groups.Length];
				for (var i = 0; i < groups.Length; i++)
				{
					var documents = new List<IReadOnlyDocument>();
					foreach (var document in groups[i])
					{
						processController.CheckForPendingCancellation();
						// Progress counts documents in all groups: with 4 documents it reports 0,
						// 25, 50 and 75. The total cannot be zero here, because this line runs
						// only for an existing document.
						processController.Progress.Report(done++ * 100 / total, string.Format(Resources.FilterList_Filtering__X_, document.Title));
						// A document present in both groups is filtered once per run, and both
						// groups get the same OfflineDocument.
						if (!filtered.TryGetValue(document.DocumentId, out var filteredDocument))
						{
							if (!cache.Contains(document))
							{
								// The filters work on a SimpleDocument copy. They run on it in
								// list order, each seeing the previous one's output.
								var copy = new SimpleDocument(document);
								foreach (var instance in instances)
									AvailableFilter.Filter(instance, copy, processController);
								if (string.IsNullOrWhiteSpace(copy.ToString()))
								{
									processController.Log.Write(string.Format(Resources.FilterList_WARNING__The_document__X__is_empty_after_filtering_, copy.Title));
									// Only documents filtered in this run are counted; an empty
									// document taken from the cache is not reported again.
									empty++;
								}
								cache.Update(copy);
							}
							filteredDocument = new OfflineDocument(cache, document);
							filtered.Add(document.DocumentId, filteredDocument);
						}
						documents.Add(filteredDocument);
					}
					result[i] = documents;
				}
				processController.Log.Write(Resources.FilterList_Filtering_completed);
				processController.Log.Write(Resources.FilterList_Looking_for_empty_documents_completed);
				if (empty > 0)
					processController.Log.Write(string.Format(Resources.FilterList_WARNING___X__empty_documents_found, empty));
				return result;
			}
			catch (Exception e)
			{
				// The error is logged and rethrown for the caller; the finally block still
				// destructs every instance created so far.
				processController.Log.WriteException(Resources.FilterList_Error_while_filtering, e);
				throw;
			}
			finally
			{
				processController.Progress.Report(Resources.FilterList_Cleaning_up);
				foreach (var instance in instances)
					instance.Destruct(processController);
			}
		}
	}
}
