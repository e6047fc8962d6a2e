/*
 * Holds the single evaluator parameter set of one evaluation, saves it in the project's evaluator
 * table, and reports a replacement both as collection remove/add events and as a property change.
 * Edits inside the parameters are written back to the table and forwarded as a property change,
 * which Evaluation uses to clear results. Evaluate creates an evaluator instance from the
 * parameters, hands it the evaluation context, and runs it as a complex or simple evaluator.
 * Whether the run succeeds or fails, it then destructs the evaluator and flushes results and
 * cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using GenericHelpers.Collections;
using GenericHelpers.Progress;

using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Evaluators;
using DalreVia.Projects.SQLite;

namespace DalreVia.Projects
{
	class EvaluatorStorage : INotifyCollectionChanged<EvaluatorParameters>, INotifyPropertyChanged
	{
		readonly EvaluatorTable evaluatorTable;
		EvaluatorParameters evaluatorParameters;

		public Evaluation Evaluation { get; }

		public EvaluatorParameters EvaluatorParameters
		{
			get
			{ return evaluatorParameters; }
			set
			{
				// Assigning the same instance again does nothing. Otherwise the old parameters are
				// unhooked, removed from the table and reported as removed before the new ones are
				// stored, written, hooked and reported as added. Assigning null only removes the
				// old ones.
				if (ReferenceEquals(evaluatorParameters, value)) return;

				if (evaluatorParameters != null)
				{
					evaluatorParameters.PropertyChanged -= EvaluatorParametersPropertyChanged;
					evaluatorTable.Remove(Evaluation);
					OnEntriesRemoved(new EvaluatorParameters[] { evaluatorParameters });
				}
				evaluatorParameters = value;
				if (evaluatorParameters != null)
				{
					evaluatorTable.Update(Evaluation, evaluatorParameters);
					evaluatorParameters.PropertyChanged += EvaluatorParametersPropertyChanged;
					OnEntriesAdded(new EvaluatorParameters[] { evaluatorParameters });
				}
				// The property name passed is "EvaluatorStorage", and the event is raised after
				// every real replacement.
				OnPropertyChanged(nameof(EvaluatorStorage));
			}
		}

		/// <summary>
		/// Any edit to the current parameters rewrites this evaluation's table entry and is
		/// forwarded to listeners.
		/// </summary>
		void EvaluatorParametersPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			evaluatorTable.Update(Evaluation, evaluatorParameters);
			OnPropertyChanged(nameof(EvaluatorStorage));
		}

		#region INotifyCollectionChanged<EvaluatorParameters>
		public event CollectionChangedEventHandler<EvaluatorParameters> CollectionChanged;
		#endregion

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected virtual void OnCollectionChanged(IEnumerable<EvaluatorParameters> entries, CollectionChangedEventType type)
		{
			CollectionChanged?.Invoke(this, new CollectionChangedEventArgs<EvaluatorParameters>(entries, type));
		}

		protected virtual void OnCleared()
		{
			// A clear event carries null instead of a list of entries.
			OnCollectionChanged(null, CollectionChangedEventType.clear);
		}

		protected virtual void OnEntriesAdded(IEnumerable<EvaluatorParameters> entries)
		{
			OnCollectionChanged(entries, CollectionChangedEventType.add);
		}

		protected virtual void OnEntriesRemoved(IEnumerable<EvaluatorParameters> entries)
		{
			OnCollectionChanged(entries, CollectionChangedEventType.remove);
		}

		public EvaluatorStorage(ProjectTables projectTables, Evaluation evaluation)
		{
			evaluatorTable = projectTables.EvaluatorTable;
			Evaluation = evaluation;
			// The load may return null when no evaluator is stored. The handler is attached
			// directly instead of through the setter, so loading writes nothing back and raises no
			// events.
			evaluatorParameters = evaluatorTable.Load(evaluation);
			if (evaluatorParameters != null)
				evaluatorParameters.PropertyChanged += EvaluatorParametersPropertyChanged;
		}

		public EvaluatorStorage(EvaluatorStorage evaluatorStorageTemplate, ProjectTables projectTables, Evaluation evaluation)
		{
			evaluatorTable = projectTables.EvaluatorTable;
			Evaluation = evaluation;
			// Going through the setter writes the copied parameters to the table under the new
			// evaluation and hooks their changes; a template without parameters leaves this one
			// empty.
			EvaluatorParameters = evaluatorStorageTemplate.EvaluatorParameters?.Copy();
		}

		public void Clear()
		{
			// Sets the field directly, so no property or collection change event is raised.
			evaluatorParameters = null;
			evaluatorTable.Remove(Evaluation);
		}

		public void Evaluate(DalreVia.Plugins.Progress.IProcessController processController, DalreVia.Plugins.Progress.IProgressIndicator indicator, Project project, IEnumerable<IReadOnlyDocument>[] documentGroups, ResultCache results, EvaluationCache cache)
		{
			// Requires parameters to be set, since their Title is read at once. An uninstalled
			// plugin throws before any instance is created.
			processController.WayPointStart(string.Format(DalreVia.Properties.Resources.EvaluatorStorage_Evaluation_Module__X_, evaluatorParameters.Title), true);

			if (evaluatorParameters.Plugin == null)
				throw new Exception(string.Format(DalreVia.Properties.Resources.EvaluatorStorage_The_Evaluation_Module__X__is_not_installed_on_this_system_, evaluatorParameters.Title));

			// This controller carries the caller's indicator and is used for Initialize and
			// Destruct, while Execute and the progress reports use processController.
			DalreVia.Plugins.Progress.IProcessController controller = new ProxyProcessController(processController, processController.Log, indicator);
			processController.Progress.Report(0, DalreVia.Properties.Resources.Global_Initialization);
			processController.Progress.Disable();

			// The instance is created outside the try block, so a failure here skips Destruct and
			// the flushes below.
			IEvaluator evaluator = (IEvaluator)evaluatorParameters.CreateInstance();

			try
			{
				evaluator.Evaluation = Evaluation;
				evaluator.Project = project;
				evaluator.DocumentGroups = documentGroups;
				evaluator.Results = results;
				evaluator.Cache = cache;
				evaluator.Initialize(controller);
				processController.Progress.Report(0, DalreVia.Properties.Resources.Global_Evaluation_Session_started);
				// Complex evaluators are checked first, so one that implements both interfaces
				// runs through Execute. Simple evaluators are driven over the document groups by
				// AvailableEvaluator.SimpleEvaluation. An evaluator implementing neither does
				// nothing between initialization and the completion report.
				switch (evaluator)
				{
					case IComplexEvaluator complexEvaluator:
						processController.Log.WriteDebug(DalreVia.Properties.Resources.EvaluatorStorage_The_Evaluation_Module_implements_IComplexEvaluator);
						complexEvaluator.Execute(processController);
						break;
					case ISimpleEvaluator simpleEvaluator:
						AvailableEvaluator.SimpleEvaluation(processController, simpleEvaluator, project, documentGroups, results);
						break;
				}
				processController.Progress.Report(100, DalreVia.Properties.Resources.Global_Evaluation_Session_completed);
			}
			catch (Exception e) // report evaluation error
			{
				processController.Log.WriteException(DalreVia.Properties.Resources.Global_The_Evaluation_Session_was_terminated_due_to_an_error_, e);
				throw;
			}
			finally
			{
				// These steps run on success and on failure: the evaluator is always destructed,
				// and results and cache are flushed so partial results are saved.
				processController.Progress.Report(100, DalreVia.Properties.Resources.EvaluatorStorage_Completing_the_Evaluation_Session);
				processController.Progress.Disable();
				evaluator.Destruct(controller);
				processController.Progress.Report(DalreVia.Properties.Resources.Global_Saving_results);
				processController.Log.Write(DalreVia.Properties.Resources.Global_Saving_results);
				results.Flush();
				processController.Progress.Report(DalreVia.Properties.Resources.Global_Saving_cache);
				cache.Flush();
				processController.Progress.Report(100, DalreVia.Properties.Resources.EvaluatorStorage_Clean_up_completed);
				processController.WayPointFinish(string.Format(DalreVia.Properties.Resources.EvaluatorStorage_Evaluation_Module__X_, evaluatorParameters.Title));
			}
		}
	}
}
