/*
 * Checks that a project file keeps what the project model puts into it. Each test opens or writes
 * one file in its own temp folder, builds documents and evaluations through the object model, then
 * reopens the file and checks what the SQLite store returns. An upper-casing filter and an
 * equality evaluator, both with stored parameters, are registered in the static constructor so
 * that evaluations can find them by type id. Open records every project so that Dispose can
 * release its tables before the folder is deleted. Sql writes raw tables for files that the
 * project code must refuse or convert.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using DalreVia.Documents;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Evaluators;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;
using DalreVia.Projects;
using GenericHelpers.Progress;
using Xunit;

namespace DalreVia.Tests
{
	/// <summary>
	/// A string filter with stored parameters: turns every text to upper case.
	/// </summary>
	public class ProjectTestUpperFilter : FilterBase, IStringFilter, IInstanceParametrization
	{
		/// <summary>
		/// The fixed type id is the key that AvailableFilters.Find looks up, so a filter read back
		/// from the file resolves to this class again.
		/// </summary>
		public static readonly Guid Id = new Guid("6d0c2f8e-3a51-4c57-9a7e-1f0b8f2c5a01");
		public override Guid TypeId => Id;
		public override string Title => "Upper case";
		public override string Description => "Turns every text to upper case";
		public string Parameters { get; set; }
		public string[] FormattedParameters => new[] { Parameters };
		public bool Configure(IProject project) => true;
		public override void Initialize(IProcessController processController) { }
		public override void Destruct(IProcessController processController) { }
		/// <summary>
		/// Upper-casing the group-0 text "alpha beta" makes it equal to "ALPHA BETA" in group 1,
		/// which is why the tests expect a score of 1 for that pair.
		/// </summary>
		public string Filter(string value, string documentTitle) => value.ToUpperInvariant();
	}

	/// <summary>
	/// A simple evaluator with stored parameters: 1 for equal contents, else 0.
	/// </summary>
	public class ProjectTestEqualityEvaluator : EvaluatorBase, ISimpleEvaluator, IInstanceParametrization
	{
		public static readonly Guid Id = new Guid("0f3e7a4b-8d2c-4e11-b6a9-5c4d3e2f1a02");
		public override Guid TypeId => Id;
		public override string Title => "Equality";
		public override string Description => "1 for equal contents";
		/// <summary>
		/// The results are not symmetric, so only the group-0 by group-1 order of a pair is scored.
		/// The reversed order reads as NaN in the tests.
		/// </summary>
		public override bool HasSymmetricResults => false;
		public string Parameters { get; set; }
		public string[] FormattedParameters => new[] { Parameters };
		public bool Configure(IProject project) => true;
		public override void Initialize(IProcessController processController) { }
		public override void Destruct(IProcessController processController) { }
		/// <summary>
		/// The whole content strings are compared, so every score is exactly 1f or 0f and the tests
		/// can assert equality without a tolerance.
		/// </summary>
		public float Compare(IReadOnlyDocument documentA, IReadOnlyDocument documentB) =>
			documentA.Content.ToString() == documentB.Content.ToString() ? 1 : 0;
	}

	/// <summary>
	/// Runs alone: it adds its plug-ins to the registries that other tests scan into.
	/// </summary>
	[CollectionDefinition("Project model", DisableParallelization = true)]
	public class ProjectModelCollection
	{
	}

	/// <summary>
	/// The registries are process-wide singletons, so this class joins the collection that has
	/// parallel runs turned off.
	/// </summary>
	[Collection("Project model")]
	public class ProjectTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own folder and file.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "ProjectTests-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// This holds every project whose Tables still hold the file open. Reopen takes a project
		/// out of it and Dispose releases the rest.
		/// </summary>
		readonly List<Project> open = new List<Project>();

		/// <summary>
		/// Find is checked first so that a type already registered, for example by a scan, is not
		/// added twice.
		/// </summary>
		static ProjectTests()
		{
			// registered the way AvailablePlugins.Scan registers a plug-in type it finds
			if (AvailableFilters.Instance.Find(ProjectTestUpperFilter.Id) == null)
				AvailableFilters.Instance.Add(new AvailableFilter { Assembly = typeof(ProjectTestUpperFilter).Assembly, Type = typeof(ProjectTestUpperFilter) });
			if (AvailableEvaluators.Instance.Find(ProjectTestEqualityEvaluator.Id) == null)
				AvailableEvaluators.Instance.Add(new AvailableEvaluator { Assembly = typeof(ProjectTestEqualityEvaluator).Assembly, Type = typeof(ProjectTestEqualityEvaluator) });
		}

		public ProjectTests()
		{
			Directory.CreateDirectory(folder);
		}

		/// <summary>
		/// The tables are disposed before the folder is deleted so that the database file is no
		/// longer held open.
		/// </summary>
		public void Dispose()
		{
			foreach (var project in open)
				project.Tables.Dispose();
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Every project in a test uses this one path, so Open(false) loads what Open(true) wrote.
		/// </summary>
		string FileName => Path.Combine(folder, "test.pat");

		/// <summary>
		/// With create set to true a new file is built. With false an existing file is loaded, and
		/// the version tests expect that load to throw for foreign files.
		/// </summary>
		Project Open(bool create)
		{
			var project = new Project(FileName, new DummyProcessController(), create);
			open.Add(project);
			return project;
		}

		/// <summary>
		/// The old project is unusable afterwards, so callers overwrite their variable with the
		/// returned one.
		/// </summary>
		Project Reopen(Project project)
		{
			project.Tables.Dispose();
			open.Remove(project);
			return Open(false);
		}

		/// <summary>
		/// Adds a converted document as the program does: a new document takes the next integer id.
		/// </summary>
		static IReadOnlyDocument AddDocument(Project project, int group, string title, string text)
		{
			var document = new SimpleDocument { Title = title };
			document.Content.Add(text);
			// Each call takes NextDocumentId and then bumps it. Three calls on a new project give
			// ids 1, 2 and 3 and leave the counter at 4, as the first test asserts.
			document.DocumentIdInt = project.NextDocumentId;
			project.NextDocumentId++;
			project.DocumentGroups[group].Add(document);
			// The result is the instance that the group holds, found by DocumentId, and not the
			// object that was passed in.
			return project.DocumentGroups[group].Find(document.DocumentId);
		}

		static Evaluation AddEvaluation(Project project)
		{
			var evaluation = new Evaluation(Guid.NewGuid(), "Session", project);
			project.Evaluations.Add(evaluation);
			// The evaluator is resolved through the registry, which the static constructor has
			// already filled.
			evaluation.EvaluatorStorage.EvaluatorParameters = new EvaluatorParameters(new PluginParameters(AvailableEvaluators.Instance.Find(ProjectTestEqualityEvaluator.Id)));
			evaluation.EvaluatorStorage.EvaluatorParameters.Parameters = "evaluator settings";
			// FilterPosition 0 makes this the first and only filter in the evaluation's chain.
			var filter = new FilterParameters(new PluginParameters(AvailableFilters.Instance.Find(ProjectTestUpperFilter.Id))) { FilterPosition = 0, Parameters = "filter settings" };
			evaluation.Filters.Add(filter);
			return evaluation;
		}

		/// <summary>
		/// Single throws when no title or more than one title matches, which guards the lookups
		/// below.
		/// </summary>
		static IReadOnlyDocument ByTitle(Project project, int group, string title) =>
			project.DocumentGroups[group].Single(d => d.Title == title);

		[Fact]
		public void ProjectFile_KeepsDocumentsEvaluationAndResults_AfterReopen()
		{
			var project = Open(true);
			var a = AddDocument(project, 0, "a", "alpha beta");
			var shared = AddDocument(project, 0, "shared", "gamma");
			var b = AddDocument(project, 1, "b", "ALPHA BETA");
			// The same document goes into both groups. It is stored once, so the project counts
			// three documents and not four.
			project.DocumentGroups[1].Add(shared);
			var evaluation = AddEvaluation(project);
			evaluation.Evaluate(new DummyProcessController(), DummyProgressIndicator.Instance);

			// From here on the documents are fetched with ByTitle, because the earlier objects
			// belong to the disposed project.
			project = Reopen(project);

			// With a = 1, shared = 2 and b = 3, the four scored pairs are (a,b) = 1 after
			// upper-casing, (a,shared) = 0, (shared,b) = 0 and (shared,shared) = 1.
			Assert.Equal(new[] { "a", "shared" }, project.DocumentGroups[0].Select(d => d.Title).OrderBy(t => t));
			Assert.Equal(new[] { "b", "shared" }, project.DocumentGroups[1].Select(d => d.Title).OrderBy(t => t));
			Assert.Equal(3, project.Documents.Count);
			Assert.Equal(new[] { 1, 2, 3 }, project.Documents.Select(d => d.DocumentIdInt).OrderBy(i => i));
			Assert.Equal(4, project.NextDocumentId);
			Assert.Equal("ALPHA BETA", ByTitle(project, 1, "b").Content.ToString().Trim());
			var loaded = Assert.Single(project.Evaluations);
			Assert.Equal("Session", loaded.Title);
			Assert.Equal(evaluation.InstanceIdInt, loaded.InstanceIdInt);
			Assert.Equal(ProjectTestEqualityEvaluator.Id, loaded.EvaluatorStorage.EvaluatorParameters.TypeId);
			Assert.Equal("evaluator settings", loaded.EvaluatorStorage.EvaluatorParameters.Parameters);
			var filter = Assert.Single(loaded.Filters);
			Assert.Equal(ProjectTestUpperFilter.Id, filter.TypeId);
			Assert.Equal("filter settings", filter.Parameters);
			// The evaluation log names the filter by its title, and the log survives the reopen.
			Assert.Contains(loaded.Log.Entries, e => e.Message.Contains("Upper case"));
			// the filter made "alpha beta" equal to "ALPHA BETA"
			Assert.Equal(1f, loaded.Results[ByTitle(project, 0, "a"), ByTitle(project, 1, "b")]);
			Assert.Equal(0f, loaded.Results[ByTitle(project, 0, "a"), ByTitle(project, 1, "shared")]);
			Assert.Equal(1f, loaded.Results[ByTitle(project, 0, "shared"), ByTitle(project, 1, "shared")]);
			Assert.Equal(4, loaded.Results.Count);
			Assert.True(float.IsNaN(loaded.Results[ByTitle(project, 1, "b"), ByTitle(project, 0, "a")]));
			// the filters row keeps the module's title, not the summary
			using (var connection = (SQLiteConnection)project.Tables.MetaTable.MasterConnection.Clone())
				Assert.Equal("Upper case", new SQLiteCommand("SELECT title FROM filters", connection).ExecuteScalar());
		}

		[Fact]
		public void RemovingDocument_RemovesItsResults_UnlessTheOtherGroupHoldsIt()
		{
			// Of the four pairs, only the two involving b lose their results. Shared stays in
			// group 1, so (a,shared) and (shared,shared) remain and the count is 2.
			var project = Open(true);
			AddDocument(project, 0, "a", "alpha");
			var shared = AddDocument(project, 0, "shared", "gamma");
			var b = AddDocument(project, 1, "b", "ALPHA");
			project.DocumentGroups[1].Add(shared);
			var evaluation = AddEvaluation(project);
			evaluation.Evaluate(new DummyProcessController(), DummyProgressIndicator.Instance);

			project.DocumentGroups[0].Remove(shared);
			project.DocumentGroups[1].Remove(b);
			// The removed document b still works as a key, and its pair reads as NaN at once,
			// before any save.
			Assert.True(float.IsNaN(evaluation.Results[ByTitle(project, 0, "a"), b]));

			project = Reopen(project);
			var loaded = project.Evaluations[0];
			Assert.Equal(new[] { "a", "shared" }, project.Documents.Select(d => d.Title).OrderBy(t => t));
			// The b object from the closed project still serves as a lookup key in the reopened
			// one.
			Assert.True(float.IsNaN(loaded.Results[ByTitle(project, 0, "a"), b]));
			Assert.Equal(0f, loaded.Results[ByTitle(project, 0, "a"), ByTitle(project, 1, "shared")]);
			Assert.Equal(2, loaded.Results.Count);
		}

		[Fact]
		public void CopyingEvaluation_CopiesEvaluatorFiltersAndFilteredDocuments()
		{
			var project = Open(true);
			var a = AddDocument(project, 0, "a", "alpha");
			AddDocument(project, 1, "b", "ALPHA");
			var evaluation = AddEvaluation(project);
			evaluation.Evaluate(new DummyProcessController(), DummyProgressIndicator.Instance);

			// This constructor builds the copy from an existing evaluation rather than from the
			// project.
			var copy = new Evaluation(Guid.NewGuid(), "Copy", evaluation);
			project.Evaluations.Add(copy);

			// The filtered documents are copied into the cache under the copy's id. The results
			// are not copied, so the copy starts with a count of 0.
			Assert.True(project.Tables.FilteredDocumentCacheTable.Contains(copy, a));
			Assert.Equal(0, copy.Results.Count);
			project = Reopen(project);
			var loaded = project.Evaluations.Single(e => e.Title == "Copy");
			// The copy, its evaluator parameters and its filter each get new instance ids, while
			// the type ids and settings strings match the source.
			Assert.NotEqual(evaluation.InstanceIdInt, loaded.InstanceIdInt);
			Assert.NotEqual(evaluation.EvaluatorStorage.EvaluatorParameters.InstanceId, loaded.EvaluatorStorage.EvaluatorParameters.InstanceId);
			Assert.Equal(ProjectTestEqualityEvaluator.Id, loaded.EvaluatorStorage.EvaluatorParameters.TypeId);
			Assert.Equal("evaluator settings", loaded.EvaluatorStorage.EvaluatorParameters.Parameters);
			var filter = Assert.Single(loaded.Filters);
			Assert.NotEqual(evaluation.Filters[0].InstanceId, filter.InstanceId);
			Assert.Equal("filter settings", filter.Parameters);
			Assert.Equal(2, project.Evaluations.Count);
		}

		[Theory]
		[InlineData(null, null)]
		[InlineData("Another File", "1.0.4")]
		[InlineData("DalreVia Project File", "1.0.0")]
		[InlineData("DalreVia Project File", "1.0.5")]
		public void OpeningAFileThatIsNoProjectFileOfThisVersion_IsRefused(string id, string version)
		{
			// A null id writes a plain text file. The other cases write a meta table with an
			// unexpected id string or a version other than 1.0.4.
			if (id == null)
				File.WriteAllText(FileName, "This is a text file, not a project file.");
			else
				Sql("CREATE TABLE meta (key VARCHAR PRIMARY KEY, value VARCHAR);",
					$"INSERT INTO meta VALUES ('id', '{id}'), ('version', '{version}');");
			// ThrowsAny passes for any exception type, since only the refusal matters here.
			Assert.ThrowsAny<Exception>(() => Open(false));
		}

		[Fact]
		public void ProjectFileOfThePreviousVersion_IsConvertedOnOpen()
		{
			// The file in the old format keys its evaluation and its documents by GUID strings
			// rather than by integer ids.
			string e = Guid.NewGuid().ToString("N"), d1 = Guid.NewGuid().ToString("N"), d2 = Guid.NewGuid().ToString("N");
			var meta = DocumentXmlWriter.WriteToXml(new DocumentMeta());
			var content = new DocumentContent();
			content.Add("old text");
			Sql("CREATE TABLE meta (key VARCHAR PRIMARY KEY, value VARCHAR);",
				"INSERT INTO meta VALUES ('id', 'PIA Project File'), ('version', '1.0.3');",
				"CREATE TABLE evaluations (guid VARCHAR PRIMARY KEY, title VARCHAR);",
				$"INSERT INTO evaluations VALUES ('{e}', 'Old session');",
				"CREATE TABLE evaluators (guid VARCHAR PRIMARY KEY, evaluation_guid VARCHAR, uid VARCHAR, title VARCHAR, description VARCHAR, parameters VARCHAR);",
				$"INSERT INTO evaluators VALUES ('{Guid.NewGuid():N}', '{e}', '{ProjectTestEqualityEvaluator.Id:N}', 'Equality', '', 'old settings');",
				"CREATE TABLE filters (guid VARCHAR PRIMARY KEY, instancetitle VARCHAR, evaluation_guid VARCHAR, title VARCHAR, uid VARCHAR, description VARCHAR, parameters VARCHAR, sorting INT);",
				"CREATE TABLE results (evaluation_guid VARCHAR, document1_guid VARCHAR, document2_guid VARCHAR, score FLOAT);",
				$"INSERT INTO results VALUES ('{e}', '{d1}', '{d2}', 0.5);",
				"CREATE TABLE documents_cache (evaluation_guid VARCHAR, document_guid VARCHAR, title VARCHAR, meta VARCHAR, content VARCHAR);",
				$"INSERT INTO documents_cache VALUES ('{e}', '{d1}', 'one', '{meta}', '{DocumentXmlWriter.WriteToXml(content)}');",
				"CREATE TABLE cache (evaluator_guid VARCHAR, key VARCHAR, value VARCHAR);",
				"CREATE TABLE documentgroups (group_id VARCHAR, document_guid VARCHAR);",
				$"INSERT INTO documentgroups VALUES (0, '{d1}'), (1, '{d2}');",
				"CREATE TABLE documents (guid VARCHAR PRIMARY KEY, title VARCHAR, meta VARCHAR, content VARCHAR);",
				$"INSERT INTO documents VALUES ('{d1}', 'one', '{meta}', '{DocumentXmlWriter.WriteToXml(content)}'), ('{d2}', 'two', '{meta}', '{DocumentXmlWriter.WriteToXml(new DocumentContent())}');",
				"CREATE TABLE logs (evaluation_guid VARCHAR, timestamp VARCHAR, severity INT, message VARCHAR);",
				"CREATE TABLE viewerparameters (viewer_guid VARCHAR, evaluation_guid VARCHAR, parameters VARCHAR);");

			// Opening converts the file in place: the version becomes 1.0.4, d1 and d2 become
			// documents 1 and 2 with the counter at 3, and the evaluation becomes 1 with the
			// counter at 2.
			var project = Open(false);

			Assert.True(project.NeedsSaving);
			Assert.Equal("1.0.4", project.Tables.MetaTable.Version);
			var one = Assert.Single(project.DocumentGroups[0]);
			var two = Assert.Single(project.DocumentGroups[1]);
			Assert.Equal(new[] { 1, 2 }, new[] { one.DocumentIdInt, two.DocumentIdInt }.OrderBy(i => i));
			Assert.Equal(3, project.NextDocumentId);
			Assert.Equal("old text", one.Content.ToString().Trim());
			var evaluation = Assert.Single(project.Evaluations);
			Assert.Equal(1, evaluation.InstanceIdInt);
			Assert.Equal(2, project.NextEvaluationId);
			Assert.Equal("old settings", evaluation.EvaluatorStorage.EvaluatorParameters.Parameters);
			// The old result row keyed by d1 and d2 maps onto the converted documents one and two.
			Assert.Equal(0.5f, evaluation.Results[one, two]);
			var cached = Assert.Single(project.Tables.FilteredDocumentCacheTable.LoadAll(evaluation, null));
			Assert.Equal(one.DocumentIdInt, cached.DocumentIdInt);
			// A batch that fails on its second document stores nothing of it.
			var unwritable = new SimpleDocument(Guid.NewGuid(), "bad", new DocumentMeta(new Dictionary<string, string> { { "Title", "\u0001" } }, new Dictionary<string, string[]>()), new DocumentContent());
			Assert.ThrowsAny<XmlException>(() => project.Tables.FilteredDocumentCacheTable.Update(evaluation, new IReadOnlyDocument[] { two, unwritable }));
			// Only the entry for one remains, so the update that failed on its second document did
			// not keep its first one, two, either.
			Assert.Single(project.Tables.FilteredDocumentCacheTable.LoadAll(evaluation, null));
		}

		[Fact]
		public async Task DocumentXml_WithAnUnknownElementOrAnEmptyList_IsReadWhole()
		{
			var id = Guid.NewGuid();
			var content = new DocumentContent();
			content.Add("text");
			var xml = new StringWriter();
			using (var writer = XmlWriter.Create(xml))
			{
				writer.WriteStartElement("dalreviadocument");
				writer.WriteAttributeString("title", "t");
				writer.WriteAttributeString("guid", id.ToString());
				writer.WriteElementString("unknown", "x");
				DocumentXmlWriter.WriteToXml(writer, (IReadOnlyDocumentMeta)new DocumentMeta(new Dictionary<string, string>(),
					new Dictionary<string, string[]> { { "Assignee", new string[0] }, { "Inventors", new[] { "Smith" } } }));
				DocumentXmlWriter.WriteToXml(writer, (IReadOnlyDocumentContent)content);
				writer.WriteEndElement();
			}
			// The read runs on a task, so a reader that loops on the unknown element fails the
			// test after 10 seconds instead of hanging it.
			var read = Task.Run(() =>
			{
				DocumentXmlReader.ReadFromXml(XmlReader.Create(new StringReader(xml.ToString())), out SimpleDocument parsed);
				return parsed;
			});
			// WhenAny returns the read task only if it finishes before the delay does.
			Assert.Same(read, await Task.WhenAny(read, Task.Delay(10000)));
			var document = await read;
			Assert.Equal(id, document.DocumentId);
			Assert.Equal("text", document.Content.ToString().Trim());
			// The empty Assignee list is written next to Inventors. Getting Inventors back shows
			// that reading went on past the empty list.
			Assert.Equal(new[] { "Smith" }, document.Meta.ListValues["Inventors"]);
			// The hash follows a change of the document after it was first read.
			var hash = document.Hash;
			document.Meta.Add("Title", "t");
			Assert.NotEqual(hash, document.Hash);
		}

		void Sql(params string[] statements)
		{
			// Each statement runs as its own command on one connection, in the order given.
			using (var connection = new SQLiteConnection("Data Source=" + FileName))
			{
				connection.Open();
				foreach (var statement in statements)
					new SQLiteCommand(statement, connection).ExecuteNonQuery();
			}
			// Clearing the pools closes the pooled connections to the file, so Project can open it
			// and Dispose can delete it.
			SQLiteConnection.ClearAllPools();
		}
	}
}
