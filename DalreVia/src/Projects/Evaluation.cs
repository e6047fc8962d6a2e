/*
 * Represents one evaluation in a project. It owns an evaluator setting, a filter list, a result
 * cache, a log and a cache of filtered documents, all built on the project's tables and tied to
 * this evaluation. The constructors wire change events from these parts so that changing the
 * filters or the evaluator, or removing project documents, clears stale cached documents and
 * results and marks the evaluation modified. Evaluate runs the pipeline: filters, if any, turn the
 * project's documents into document groups, then the evaluator storage runs the evaluation module
 * on those groups. Results and cache are flushed at the end whether the run succeeded or failed,
 * and errors other than cancellation may send an email notification before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using GenericHelpers;
using GenericHelpers.Collections;
using GenericHelpers.Progress;

using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Evaluation;
using DalreVia.Plugins.Logging;

namespace DalreVia.Projects
{
	class Evaluation : IEvaluation, INotifyPropertyChanged
	{
		readonly EvaluatorStorage evaluatorStorage;
		readonly FilteredDocumentCache filteredDocumentCache;
		readonly FilterList filterList;
		readonly Guid instanceId;
		/// <summary>
		/// Numeric id of this evaluation within the project; it is either given by the caller or
		/// drawn from the project's NextEvaluationId counter.
		/// </summary>
		readonly int instanceIdInt;
		readonly Logger logger;
		readonly Project project;
		readonly ResultCache resultCache;

		/// <summary>
		/// Dirty flag; it is set by every clearing operation and by log or result changes, and
		/// reset only in ProjectSaved.
		/// </summary>
		bool modified;
		string title;

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}


		public Evaluation(Guid instanceId, string title, Project project, int id = 0)
		{
			this.instanceId = instanceId;
			this.title = title;
			this.project = project;
			// A positive id is used as given and leaves the counter alone. An id of 0 or below
			// draws the next id: with NextEvaluationId 7 this evaluation gets 7 and the counter
			// becomes 8.
			if (id > 0)
				instanceIdInt = id;
			else
			{
				instanceIdInt = this.project.NextEvaluationId;
				this.project.NextEvaluationId++;
			}

			// The evaluator storage must exist before the result cache, because the
			// symmetric-results choice below reads its parameters.
			evaluatorStorage = new EvaluatorStorage(this.project.Tables, this);
			evaluatorStorage.PropertyChanged += EvaluatorPropertyChanged;
			filterList = new FilterList(this.project.Tables, this);
			filterList.PropertyChanged += FiltersPropertyChanged;
			// ResultBuilder gets true only when an evaluator is set, is available and reports
			// symmetric results; a missing or unavailable evaluator gives false.
			if (evaluatorStorage.EvaluatorParameters != null &&
				evaluatorStorage.EvaluatorParameters.IsAvailable &&
				evaluatorStorage.EvaluatorParameters.HasSymmetricResults)
				resultCache = new ResultCache(this.project.Tables, this, new ResultBuilder(true));
			else
				resultCache = new ResultCache(this.project.Tables, this, new ResultBuilder(false));
			resultCache.PropertyChanged += ResultsPropertyChanged;
			logger = new Logger(this.project.Tables, this);
			logger.PropertyChanged += LoggerPropertyChanged;
			filteredDocumentCache = new FilteredDocumentCache(this.project.Tables, this);
			// Listening to the project's document collection lets removed documents drop their
			// filtered-cache entries and results.
			this.project.Documents.CollectionChanged += DocumentsCollectionChanged;
		}

		/// <summary>
		/// copy constructor: creates a new evaluation from a template evaluation
		/// </summary>
		public Evaluation(Guid instanceId, string title, Evaluation evaluationTemplate)
		{
			this.instanceId = instanceId;
			this.title = title;
			project = evaluationTemplate.project;
			// A copy always draws a fresh id from the project counter and never reuses the
			// template's id.
			instanceIdInt = project.NextEvaluationId;
			project.NextEvaluationId++;
			// Evaluator parameters, filters and the filtered document cache are copied from the
			// template. The result cache and log are created for this evaluation instead of being
			// taken from the template.
			evaluatorStorage = new EvaluatorStorage(evaluationTemplate.evaluatorStorage, project.Tables, this);
			evaluatorStorage.PropertyChanged += EvaluatorPropertyChanged;
			filterList = evaluationTemplate.filterList.Copy(this);
			filterList.PropertyChanged += FiltersPropertyChanged;
			if (evaluatorStorage.EvaluatorParameters != null &&
				evaluatorStorage.EvaluatorParameters.IsAvailable &&
				evaluatorStorage.EvaluatorParameters.HasSymmetricResults)
				resultCache = new ResultCache(project.Tables, this, new ResultBuilder(true));
			else
				resultCache = new ResultCache(project.Tables, this, new ResultBuilder(false));

			resultCache.PropertyChanged += ResultsPropertyChanged;
			logger = new Logger(project.Tables, this);
			logger.PropertyChanged += LoggerPropertyChanged;
			filteredDocumentCache = new FilteredDocumentCache(project.Tables, this, evaluationTemplate.filteredDocumentCache);
			project.Documents.CollectionChanged += DocumentsCollectionChanged;
		}

		public Logger Log
		{ get { return logger; } }

		public bool Modified
		{
			get { return modified; }
			// PropertyChanged is raised only on an actual change, so the many Modified = true
			// calls in the clearing paths notify listeners once.
			internal set
			{
				if (value == modified) return;
				modified = value;
				OnPropertyChanged(nameof(Modified));
			}
		}

		public Project Project
		{
			get { return project; }
		}

		public FilterList Filters
		{
			get { return filterList; }
		}

		public EvaluatorStorage EvaluatorStorage
		{
			get { return evaluatorStorage; }
		}

		#region IEvaluation interface ILogReader Log
		ILogReader IEvaluation.Log
		{
			get { return logger; }
		}
		#endregion

		#region IEvaluation interface IProject Project
		IProject IEvaluation.Project
		{
			get { return project; }
		}
		#endregion

		#region IEvaluation interface IParametrizedPluginInformation Evaluator
		IParametrizedPluginInformation IEvaluation.Evaluator
		{
			get { return evaluatorStorage.EvaluatorParameters; }
		}
		#endregion

		#region IEvaluation interface IEnumerable<IParametrizedPluginInformation> Filters
		IEnumerable<IParametrizedPluginInformation> IEvaluation.Filters
		{
			// Plugins see the filters through a read-only wrapper, and each access creates a new
			// wrapper.
			get { return new ReadOnlyBaseList<IParametrizedPluginInformation, FilterParameters>(Filters); }
		}
		#endregion

		public string Title
		{
			get { return title; }
			set
			{
				if (title == value) return;
				title = value;
				OnPropertyChanged(nameof(Title));
			}
		}

		public Guid InstanceId
		{
			get { return instanceId; }
		}

		#region int InstanceIdInt
		public int InstanceIdInt
		{
			get { return instanceIdInt; }
		}
		#endregion

		#region IResultSet Results
		public IResultSet Results
		{
			get { return resultCache; }
		}
		#endregion

		/// <summary>
		/// Writes the field directly, so resetting the flag raises no PropertyChanged.
		/// </summary>
		void ProjectSaved(string message)
		{
			modified = false;
		}

		/// <summary>
		/// Results depend on which documents pass the filters, so any filter change discards both
		/// the filtered documents and all results.
		/// </summary>
		void FiltersPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ClearDocumentsCache();
			ClearResults();
		}

		void LoggerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Modified = true;
		}

		/// <summary>
		/// Only remove and clear events act; added documents leave both caches as they are. A
		/// removal clears only the entries of each removed document, while a clear empties both
		/// caches.
		/// </summary>
		void DocumentsCollectionChanged(object sender, CollectionChangedEventArgs<IReadOnlyDocument> e)
		{
			switch (e.Type)
			{
				case CollectionChangedEventType.remove:
					foreach (IReadOnlyDocument document in e.Entries)
					{
						ClearDocumentsCache(document);
						ClearResults(document);
					}
					break;
				case CollectionChangedEventType.clear:
					ClearDocumentsCache();
					ClearResults();
					break;
			}
		}

		/// <summary>
		/// An evaluator change clears results but keeps the filtered documents, since filtering
		/// here does not involve the evaluator.
		/// </summary>
		void EvaluatorPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ClearResults();
		}

		/// <summary>
		/// Only sets the flag when the result cache reports itself modified; it never resets it to
		/// false.
		/// </summary>
		void ResultsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (resultCache.Modified)
				Modified = true;
		}

		protected void ClearDocumentsCache(IReadOnlyDocument document)
		{
			filteredDocumentCache.Remove(document);
			Modified = true;
		}

		protected void ClearDocumentsCache()
		{
			filteredDocumentCache.Clear();
			Modified = true;
		}

		/// <summary>
		/// With an available evaluator, the cache's Clear receives its symmetric-results flag;
		/// otherwise the parameterless Clear is used. Viewer parameters stored for this evaluation
		/// are then deleted, so no viewer settings remain for results that are gone.
		/// </summary>
		protected void ClearResults()
		{
			if (evaluatorStorage.EvaluatorParameters != null && evaluatorStorage.EvaluatorParameters.IsAvailable)
				resultCache.Clear(evaluatorStorage.EvaluatorParameters.HasSymmetricResults);
			else
				resultCache.Clear();
			Modified = true;
			project.Tables.ViewerParametersTable.DeleteAll(this);
		}

		/// <summary>
		/// Removes only one document's results, yet the viewer parameters of the whole evaluation
		/// are still deleted.
		/// </summary>
		protected void ClearResults(IReadOnlyDocument document)
		{
			resultCache.Remove(document);
			Modified = true;
			project.Tables.ViewerParametersTable.DeleteAll(this);
		}

		public void Clear()
		{
			// Results are cleared first, while the evaluator parameters still exist, so the
			// symmetric-results flag can be read before evaluatorStorage.Clear removes them.
			ClearResults();
			ClearDocumentsCache();
			filterList.Clear();
			evaluatorStorage.Clear();
			Modified = true;
		}

		public SQLite.EvaluationCacheTable CacheTable
		{
			get { return Project.Tables.EvaluationCacheTable; }
		}

		/// <summary>
		/// Each call builds a new cache over the project tables; Evaluate creates one per run.
		/// </summary>
		public EvaluationCache CreateCache()
		{
			return new EvaluationCache(Project.Tables, this);
		}

		public void Evaluate(DalreVia.Plugins.Progress.IProcessController outsideController, DalreVia.Plugins.Progress.IProgressIndicator unboundedIndicator)
		{
			// Clearing the log first makes it hold only this run, and CloneLogWriter below writes
			// each message to both the caller's log and this log.
			Log.Clear();
			unboundedIndicator.Start();
			DalreVia.Plugins.Progress.IProcessController controller = new ProxyProcessController(outsideController, new CloneLogWriter(outsideController.Log, Log), outsideController.Progress);

			// The header is the product name followed by the assembly version; if Version is null,
			// only the name and a space are written.
			StringBuilder sb = new StringBuilder(Application.ProductName + " " + Assembly.GetExecutingAssembly().GetName().Version?.ToString());
			controller.Log.Write(sb.ToString());
			EvaluationCache evalCache = CreateCache();
			controller.WayPointStart(string.Format(DalreVia.Properties.Resources.Evaluation_Evaluation_Session__X_, Title), true);
			DalreVia.Plugins.Progress.IProcessController currentController = null;

			try
			{
				IEnumerable<IReadOnlyDocument>[] documentGroups;
				// With filters, the progress range is split so filtering and evaluation each get
				// half (proxy arguments 0, 50 and 50, 50). Without filters the evaluator gets the
				// whole range (0, 100).
				if (Filters.Count > 0)
				{
					documentGroups = Filters.Filter(new ProxyProcessController(controller, controller.Log, new ProxyProgressIndicator(controller.Progress, 0, 50, unboundedIndicator)), unboundedIndicator, project, filteredDocumentCache);
					currentController = new ProxyProcessController(controller, controller.Log, new ProxyProgressIndicator(controller.Progress, 50, 50, unboundedIndicator));
				}
				else
				{
					controller.Log.Write(DalreVia.Properties.Resources.Evaluation_No_filters_selected_);
					// Without filters, all of the project's document groups are passed to the
					// evaluator unfiltered.
					documentGroups = Project.DocumentGroups;
					currentController = new ProxyProcessController(controller, controller.Log, new ProxyProgressIndicator(controller.Progress, 0, 100, unboundedIndicator));
				}
				EvaluatorStorage.Evaluate(currentController, unboundedIndicator, project, documentGroups, resultCache, evalCache);
			}
			catch (Exception e) // report evaluation error
			{
				controller.Log.WriteException(DalreVia.Properties.Resources.Global_The_Evaluation_Session_was_terminated_due_to_an_error_, e);
				// A cancellation, thrown directly or wrapped as the immediate inner exception, is
				// still logged but sends no email. An email also needs notifications to be
				// configured for thrown exceptions.
				if (e.GetType() != typeof(CancelException) && (e.InnerException == null || e.InnerException.GetType() != typeof(CancelException)))
					if (Gui.ConfigureNotifications.CheckEmailNotification(Gui.ConfigureNotifications.NotificationLevel.ExceptionsThrown))
					{
						string strSubject = string.Format(DalreVia.Properties.Resources.Evaluation_Evaluation_aborted__PC____X__, SystemInformation.ComputerName);
						StringBuilder strBody = new StringBuilder();

						// The body starts with the current local time in the full date and short
						// time pattern "f".
						strBody.AppendLine(DateTime.Now.ToString("f"));
						strBody.AppendLine();
						strBody.AppendLine(string.Format(DalreVia.Properties.Resources.Evaluation_The_Evaluation_Session_on_the_PC___X___has_just_been_aborted_with_an_error_, SystemInformation.ComputerName));
						strBody.AppendLine();
						strBody.AppendLine(" * " + Title);
						strBody.AppendLine();
						strBody.AppendLine();
						strBody.AppendLine(DalreVia.Properties.Resources.Evaluation_Additional_information_);


						// ExceptionUtils.ExceptionMessage yields text lines for the exception, and
						// each is appended as one line of the body.
						foreach (string str in ExceptionUtils.ExceptionMessage(e))
							strBody.AppendLine(str);

						strBody.AppendLine();

						Gui.ConfigureNotifications.SendMail(strSubject, strBody.ToString(), true);
					}

				// The rethrow keeps the original stack trace, and the finally block still runs
				// before the exception leaves.
				throw;
			}
			finally
			{
				// currentController is still null if filtering threw before it was assigned; the
				// outer controller then takes its place so the finally steps can report progress.
				if (currentController == null)
					currentController = controller;

				currentController.Progress.Disable();
				currentController.Progress.Report(DalreVia.Properties.Resources.Global_Saving_results);
				// Flushing here also covers runs that failed before the evaluator storage ran, for
				// example during filtering, which the evaluator storage's own flushes never see.
				resultCache.Flush();
				currentController.Progress.Report(DalreVia.Properties.Resources.Global_Saving_cache);
				evalCache.Flush();
				// Closes the waypoint opened at the start of the run, using the same formatted
				// title.
				controller.WayPointFinish(string.Format(DalreVia.Properties.Resources.Evaluation_Evaluation_Session__X_, Title));
			}
		}
	}
}
