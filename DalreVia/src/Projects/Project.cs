using System.Collections.Generic;
using System.ComponentModel;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Progress;
using DalreVia.Projects.SQLite;

namespace DalreVia.Projects
{
	/// <summary>
	/// A project file (one SQLite database) with its documents, the two document groups and the
	/// evaluations. Every change is written to the file by the tables at once.
	/// </summary>
	class Project : IProject, INotifyPropertyChanged
	{
		public static string DalreViaProjectCurrentVersion = "1.0.4";

		bool needsSaving;

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Creates (overwriting an existing file) or opens a project file. The plug-in registries
		/// must be scanned before, so that the stored modules are found.
		/// </summary>
		public Project(string fileName, IProcessController processController, bool create)
		{
			Tables = new ProjectTables(fileName, this, processController, create);
			Documents = new ProjectDocumentList(Tables);
			DocumentGroups = new[]
			{
				new GroupDocumentList(Tables, Documents, 0),
				new GroupDocumentList(Tables, Documents, 1)
			};
			Evaluations = new EvaluationList(Tables);
		}

		public ProjectTables Tables { get; }

		public ProjectDocumentList Documents { get; }

		public GroupDocumentList[] DocumentGroups { get; }

		public EvaluationList Evaluations { get; }

		/// <summary>
		/// The full path of the project file.
		/// </summary>
		public string Title => Tables.Filename;

		public int NextEvaluationId
		{
			get { return int.Parse(Tables.MetaTable.NextEvaluationId); }
			set { Tables.MetaTable.NextEvaluationId = value.ToString(); }
		}

		public int NextDocumentId
		{
			get { return int.Parse(Tables.MetaTable.NextDocumentId); }
			set { Tables.MetaTable.NextDocumentId = value.ToString(); }
		}

		public bool NeedsSaving
		{
			get { return needsSaving; }
			set
			{
				if (needsSaving == value) return;
				needsSaving = value;
				OnPropertyChanged(nameof(NeedsSaving));
			}
		}

		public int DocumentComparisons => DocumentGroups[0].Count * DocumentGroups[1].Count;

		public int DocumentCount => Documents.Count;

		IEnumerable<IReadOnlyDocument>[] IProject.DocumentGroups => DocumentGroups;

		IEnumerable<IEvaluation> IProject.Evaluations => Evaluations;
	}
}
