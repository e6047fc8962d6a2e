/*
 * Keeps a project's evaluations in step with the evaluation table. Loading, adding and removing go
 * through the table, and each evaluation in the list is watched: a changed Title is written back
 * as a row replacement and reported as a change of the list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DalreVia.Projects.SQLite;
using GenericHelpers.Collections;

namespace DalreVia.Projects
{
	/// <summary>
	/// The evaluations of a project, synced to the evaluation table. A changed title is written
	/// back here, because the evaluation itself stores nothing.
	/// </summary>
	class EvaluationList : StorageList<Evaluation>
	{
		readonly EvaluationTable evaluationTable;

		public EvaluationList(ProjectTables tables)
		{
			evaluationTable = tables.EvaluationTable;
		}

		protected override IEnumerable<Evaluation> StorageLoadAll()
		{
			var evaluations = evaluationTable.LoadAll();
			foreach (var evaluation in evaluations)
				evaluation.PropertyChanged += EvaluationPropertyChanged;
			return evaluations;
		}

		protected override void StorageAdd(Evaluation entry)
		{
			evaluationTable.Replace(entry);
			entry.PropertyChanged += EvaluationPropertyChanged;
		}

		protected override bool StorageRemove(Evaluation entry)
		{
			// Unsubscribing before the row is removed means later title changes of a removed
			// evaluation no longer write to the table.
			entry.PropertyChanged -= EvaluationPropertyChanged;
			return evaluationTable.Remove(entry);
		}

		protected override void StorageClear()
		{
			evaluationTable.Clear();
		}

		void EvaluationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property changes are ignored here; only Title leads to a table write and a
			// list notification.
			if (e.PropertyName != nameof(Evaluation.Title)) return;
			evaluationTable.Replace((Evaluation)sender);
			OnPropertyChanged(e.PropertyName);
		}
	}
}
