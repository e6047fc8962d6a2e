/*
 * Declares the contract between the host and its plugins: log records, abstract plugin bases, and
 * the interfaces for projects, evaluations, documents, converters, filters, evaluators, exporters
 * and viewers. Evaluators receive their inputs through write-only setters and write a float score
 * into an IResultSet, keyed by a pair of read-only documents. Converters fill writable IDocument
 * builders from files. Filters change whole documents or single strings. Long-running calls take
 * an IProcessController, which carries the log writer, the progress indicator and the cancellation
 * state.
 */
namespace DalreVia.Plugins.Logging
{
	/// <summary>
	/// Mutable log record whose fields are public and can be reassigned after construction.
	/// </summary>
	public class LogEntry {

		public string Message ;

		public LogSeverity Severity;

		public System.DateTime Timestamp;

		/// <summary>
		/// Only this constructor assigns fields; the two shorter ones chain into it.
		/// </summary>
		public LogEntry(System.DateTime timestamp, LogSeverity severity, string message) {
			Timestamp = timestamp;
			Severity = severity;
			Message = message;
		}
		/// <summary>
		/// Stamps the entry with local time from DateTime.Now, not UTC, at the moment of
		/// construction.
		/// </summary>
		public LogEntry(LogSeverity severity, string message) : this(System.DateTime.Now, severity, message) {
		}
		/// <summary>
		/// Defaults severity to LogSeverityInfo, so a plain message never counts as debug output or
		/// as an error.
		/// </summary>
		public LogEntry(string message) : this(System.DateTime.Now, LogSeverity.LogSeverityInfo, message) {
		}
	}
}

namespace DalreVia.Plugins.Filters
{
	/// <summary>
	/// Redeclares the IFilter lifecycle methods as abstract, so every concrete filter must
	/// implement both, alongside TypeId, Title and Description from PluginBase.
	/// </summary>
	public abstract class FilterBase : PluginBase, IFilter, IPlugin {
		public abstract void Initialize(DalreVia.Plugins.Progress.IProcessController processController);
		public abstract void Destruct(DalreVia.Plugins.Progress.IProcessController processController);
	}
}

namespace DalreVia.Plugins.Evaluators
{
	/// <summary>
	/// IEvaluator's inputs are set-only; here they get public setters and protected getters, so the
	/// host assigns them and only subclasses can read them back.
	/// </summary>
	public abstract class EvaluatorBase : PluginBase, IEvaluator, IPlugin {
		public abstract bool HasSymmetricResults { get; }
		public abstract void Initialize(DalreVia.Plugins.Progress.IProcessController processController);
		public abstract void Destruct(DalreVia.Plugins.Progress.IProcessController processController);
		public IProject Project { protected get ; set; }
		public IEvaluation Evaluation { protected get ; set; }
		/// <summary>
		/// One enumerable of documents per group; the array length is the number of groups.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DalreVia.Plugins.Documents.IReadOnlyDocument>[] DocumentGroups { protected get ; set; }
		public IEvaluationCache Cache { protected get ; set; }
		public IResultSet Results { protected get ; set; }
	}
}

namespace DalreVia.Plugins
{
	public interface IBaseParametrization {
		string[] FormattedParameters { get; }
	}
	public interface IEvaluation {
		IProject Project { get; }
		DalreVia.Plugins.Evaluation.IParametrizedPluginInformation Evaluator { get; }
		System.Collections.Generic.IEnumerable<DalreVia.Plugins.Evaluation.IParametrizedPluginInformation> Filters { get; }
		string Title { get; }
		System.Guid InstanceId { get; }
		/// <summary>
		/// Integer identifier exposed alongside the Guid InstanceId.
		/// </summary>
		int InstanceIdInt { get; }
		IResultSet Results { get; }
		DalreVia.Plugins.Logging.ILogReader Log { get; }
	}
	public interface IGlobalParametrization : IBaseParametrization {
		void GlobalConfiguration();
	}
	public interface IInstanceParametrization : IBaseParametrization {
		string Parameters { get; set; }
		bool Configure(IProject project);
	}
	public interface IPlugin {
		System.Guid TypeId { get; }
		string Title { get; }
		string Description { get; }
		System.Version Version { get; }
		string Company { get; }
		string Copyright { get; }
	}
	public interface IProject {
		System.Collections.Generic.IEnumerable<DalreVia.Plugins.Documents.IReadOnlyDocument>[] DocumentGroups { get; }
		System.Collections.Generic.IEnumerable<IEvaluation> Evaluations { get; }
		int DocumentComparisons { get; }
		string Title { get; }
		int DocumentCount { get; }
	}
	public interface IResultSet {
		/// <summary>
		/// Scores are addressed by an ordered pair of documents, documentA then documentB.
		/// </summary>
		float this[DalreVia.Plugins.Documents.IReadOnlyDocument documentA, DalreVia.Plugins.Documents.IReadOnlyDocument documentB] { get; set; }
		int Count { get; }
		/// <summary>
		/// Lets callers read a score without using the indexer; the bool result reports whether the
		/// pair was found.
		/// </summary>
		bool TryGetValue(DalreVia.Plugins.Documents.IReadOnlyDocument documentA, DalreVia.Plugins.Documents.IReadOnlyDocument documentB, out float score);
		bool Contains(DalreVia.Plugins.Documents.IReadOnlyDocument documentA, DalreVia.Plugins.Documents.IReadOnlyDocument documentB);
		void Clear();
		void Flush();
	}
}

namespace DalreVia.Plugins.Converters
{
	public interface IFileConverter : IPlugin {
		bool OneToManyConverter { get; }
		string SourceDescription { get; }
		string Filter { get; }
		string ToolTipInfo { get; }
		/// <summary>
		/// This overload fills a builder the caller supplies, while the next one creates its own
		/// list of documents and returns it through the out parameter.
		/// </summary>
		bool Convert(string fileName, DalreVia.Plugins.Documents.IDocument builder, DalreVia.Plugins.Progress.IProcessController processController);
		bool Convert(string fileName, out System.Collections.Generic.List<DalreVia.Plugins.Documents.IDocument> builder, DalreVia.Plugins.Progress.IProcessController processController);
	}
}

namespace DalreVia.Plugins.Documents
{
	/// <summary>
	/// Writable view of a document: Meta and Content hide the read-only members with mutable types,
	/// and Title and both ids gain setters.
	/// </summary>
	public interface IDocument : IReadOnlyDocument {
		IDocumentMeta Meta { get; }
		IDocumentContent Content { get; }
		string Title { get; set; }
		System.Guid DocumentId { get; set; }
		int DocumentIdInt { get; set; }
	}
	public interface IDocumentChapter : IReadOnlyDocumentChapter {
		System.Collections.Generic.List<IDocumentChapter> SubChapters { get; }
		string Title { get; set; }
		string Content { get; set; }
		/// <summary>
		/// Both Add overloads return the new chapter, so a caller can keep nesting content under
		/// it.
		/// </summary>
		IDocumentChapter Add(string content);
		IDocumentChapter Add(string title, string content);
	}
	public interface IDocumentContent : IReadOnlyDocumentContent {
		System.Collections.Generic.List<IDocumentChapter> Chapters { get; }
		IDocumentChapter Add(string content);
		IDocumentChapter Add(string title, string content);
	}
	public interface IDocumentMeta : IReadOnlyDocumentMeta {
		/// <summary>
		/// Concrete Dictionary types here, where the read-only meta interface exposes only
		/// IDictionary.
		/// </summary>
		System.Collections.Generic.Dictionary<string, string[]> ListValues { get; }
		System.Collections.Generic.Dictionary<string, string> Values { get; }
		void Clear();
		void Add(string key, string value);
		void Add(string key, string[] value);
	}
	public interface IReadOnlyDocument {
		System.Guid DocumentId { get; }
		int DocumentIdInt { get; }
		string Title { get; }
		IReadOnlyDocumentMeta Meta { get; }
		IReadOnlyDocumentContent Content { get; }
		string Hash { get; }
		string ToString();
		/// <summary>
		/// Typed Equals overload that compares against another read-only document instead of an
		/// object.
		/// </summary>
		bool Equals(IReadOnlyDocument document);
	}
	public interface IReadOnlyDocumentChapter {
		string Title { get; }
		string Content { get; }
		System.Collections.Generic.IEnumerable<IReadOnlyDocumentChapter> SubChapters { get; }
		string ToString();
	}
	public interface IReadOnlyDocumentContent {
		System.Collections.Generic.IEnumerable<IReadOnlyDocumentChapter> Chapters { get; }
		string ToString();
	}
	public interface IReadOnlyDocumentMeta {
		System.Collections.Generic.IDictionary<string, string> Values { get; }
		System.Collections.Generic.IDictionary<string, string[]> ListValues { get; }
		string ToString();
	}
}

namespace DalreVia.Plugins.Evaluation
{
	public interface IParametrizedPluginInformation : IPluginInformation {
		bool IsParameterized { get; }
		string[] FormattedParameters { get; }
	}
	public interface IPluginInformation {
		System.Guid TypeId { get; }
		bool IsAvailable { get; }
		string Title { get; }
		string Description { get; }
		System.Version Version { get; }
		string Company { get; }
		string Copyright { get; }
	}
}

namespace DalreVia.Plugins.Evaluators
{
	public interface IComplexEvaluator {
		void Execute(DalreVia.Plugins.Progress.IProcessController processController);
	}
	public interface IEvaluationCache {
		/// <summary>
		/// Cached values per document are string arrays; the single-string Add and TryGetValue
		/// overloads are a second way in to the same cache.
		/// </summary>
		string[] this[DalreVia.Plugins.Documents.IReadOnlyDocument document] { get; set; }
		void Add(DalreVia.Plugins.Documents.IReadOnlyDocument document, string value);
		void Add(DalreVia.Plugins.Documents.IReadOnlyDocument document, string[] value);
		bool TryGetValue(DalreVia.Plugins.Documents.IReadOnlyDocument document, out string value);
		bool TryGetValue(DalreVia.Plugins.Documents.IReadOnlyDocument document, out string[] values);
		bool Contains(DalreVia.Plugins.Documents.IReadOnlyDocument document);
		bool ContainsFast(DalreVia.Plugins.Documents.IReadOnlyDocument document);
		void Clear();
		bool Remove(DalreVia.Plugins.Documents.IReadOnlyDocument document);
	}
	public interface IEvaluator : IPlugin {
		/// <summary>
		/// Set-only, so an evaluator can take these inputs but gives no public way to read them
		/// back.
		/// </summary>
		IProject Project { set; }
		IEvaluation Evaluation { set; }
		System.Collections.Generic.IEnumerable<DalreVia.Plugins.Documents.IReadOnlyDocument>[] DocumentGroups { set; }
		IEvaluationCache Cache { set; }
		IResultSet Results { set; }
		bool HasSymmetricResults { get; }
		void Initialize(DalreVia.Plugins.Progress.IProcessController processController);
		void Destruct(DalreVia.Plugins.Progress.IProcessController processController);
	}
	public interface ISimpleEvaluator {
		/// <summary>
		/// Returns one float score for a single pair of documents.
		/// </summary>
		float Compare(DalreVia.Plugins.Documents.IReadOnlyDocument documentA, DalreVia.Plugins.Documents.IReadOnlyDocument documentB);
	}
}

namespace DalreVia.Plugins.Exports
{
	public interface IExport : IPlugin {
		void Export(IProject project);
	}
}

namespace DalreVia.Plugins.Filters
{
	/// <summary>
	/// Changes a document passed in and returns nothing, unlike IStringFilter, which returns a new
	/// string.
	/// </summary>
	public interface IDocumentFilter {
		void Filter(DalreVia.Plugins.Documents.IDocument document, DalreVia.Plugins.Progress.IProcessController processController);
	}
	public interface IFilter : IPlugin {
		void Initialize(DalreVia.Plugins.Progress.IProcessController processController);
		void Destruct(DalreVia.Plugins.Progress.IProcessController processController);
	}
	public interface IStringFilter {
		/// <summary>
		/// The document title is passed in along with the value so the filter knows which document
		/// the text came from.
		/// </summary>
		string Filter(string value, string documentTitle);
	}
}

namespace DalreVia.Plugins.Logging
{
	/// <summary>
	/// A writer that also keeps the written lines as a list of strings.
	/// </summary>
	public interface ILogList : ILogWriter {
		System.Collections.Generic.List<string> LogList { get; }
	}
	public interface ILogReader {
		System.Collections.Generic.IEnumerable<LogEntry> Entries { get; }
	}
	public interface ILogWriter {
		void Write(string line);
		void WriteDebug(string line);
		void WriteError(string line);
		void WriteException(System.Exception e);
		void WriteException(string message, System.Exception e);
	}
	/// <summary>
	/// Severity values rise from 0 for debug to 3 for exceptions.
	/// </summary>
	public enum LogSeverity {
		LogSeverityDebug = 0,
		LogSeverityInfo = 1,
		LogSeverityError = 2,
		LogSeverityException = 3,
	}
}

namespace DalreVia.Plugins.Progress
{
	public interface IProcessController {
		/// <summary>
		/// A flag a worker can poll; CheckForPendingCancellation is the method form of the same
		/// check.
		/// </summary>
		bool CancellationPending { get; }
		DalreVia.Plugins.Logging.ILogWriter Log { get; }
		IProgressIndicator Progress { get; }
		bool ThreadExceptionCaught { get; }
		void CheckForPendingCancellation();
		/// <summary>
		/// WayPointStart and WayPointFinish both take a caption that labels a stage; enableProgress
		/// is passed when the stage starts.
		/// </summary>
		void WayPointStart(string caption, bool enableProgress);
		void WayPointFinish(string caption);
	}
	public interface IProgressIndicator {
		void Disable();
		void Start();
		void Stop();
		/// <summary>
		/// Progress is a plain integer, with optional caption overloads to label the current step.
		/// </summary>
		void Report(int progress);
		void Report(string caption);
		void Report(int progress, string caption);
	}
}

namespace DalreVia.Plugins.Viewers
{
	public interface IViewer : IPlugin {
		void View(IProject project);
	}
	public interface IViewerParameters {
		/// <summary>
		/// Holds one string parameter per evaluation, read and written through an indexer keyed by
		/// the evaluation.
		/// </summary>
		string this[IEvaluation evaluation] { get; set; }
	}
	public interface IViewerParametrization : IPlugin {
		void View(IProject project, IViewerParameters parameters);
	}
}
