/*
 * Opens the program's main window on a fresh temporary project file for each test. The tests drive
 * the handlers the project view calls and check the project that results. The plug-in scan runs
 * once under a lock, before any window opens, because several tests look up the converters,
 * evaluators and other plug-ins it finds. Tests that open modal dialogs, or may raise error boxes,
 * run a Windows Forms timer that acts on the open forms while the blocking call waits. The
 * collection definition keeps these tests from running in parallel with other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DalreVia;
using DalreVia.Gui;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Projects;
using FlexNGrams;
using GenericHelpers.Progress;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The program's scan and its windows run alone, after the tests that run in parallel.
	/// </summary>
	[CollectionDefinition("Program start", DisableParallelization = true)]
	public class ProgramStartCollection
	{
	}

	/// <summary>
	/// The program's start: the plug-in scan and the jobs the main window does for the project view.
	/// </summary>
	[Collection("Program start")]
	public class MainFormTests : IDisposable
	{
		/// <summary>
		/// Static, so the lock and the flag are shared by all instances of this class.
		/// </summary>
		static readonly object ScanLock = new object();
		static bool scanned;
		/// <summary>
		/// The evaluator type that the evaluation test selects in the dialog and checks again in
		/// the reloaded project.
		/// </summary>
		internal static readonly Guid FlexTypeId = new Guid("7719A409-DD5D-433A-A47A-D85E7C93030B");

		/// <summary>
		/// xUnit creates one instance per test, so each test gets its own project file name.
		/// </summary>
		readonly string fileName = Path.Combine(Path.GetTempPath(), "mainform-" + Guid.NewGuid().ToString("N") + ".pat");
		readonly MainForm form;

		public MainFormTests()
		{
			EnsureScanned();
			form = new MainForm();
			form.Show();
			// The test fails already at construction if the project cannot be opened.
			Assert.True(form.OpenProject(fileName, true));
		}

		public void Dispose()
		{
			form.Close();
			form.Dispose();
			// The file is deleted only after the form is closed and disposed.
			File.Delete(fileName);
		}

		/// <summary>
		/// The program's scan of the folder it runs from; the test output folder holds the plug-ins.
		/// </summary>
		internal static void EnsureScanned()
		{
			lock (ScanLock)
			{
				// If the scan throws, the flag below is not set, and the next test scans again.
				if (!scanned)
					Program.ScanPlugins(AppDomain.CurrentDomain.BaseDirectory);
				scanned = true;
			}
		}

		internal static string FlexParameters()
		{
			// A fixed configuration with no text filters, serialized to XML. Each call gives the
			// same string, and the evaluation test relies on that when it compares the stored
			// parameters.
			var configuration = new FlexNGramsConfiguration
			{
				MinWordLength = 1, NgrammSize = 1, WindowSize = 1, MinNPerDocument = 1, MinInNDocuments = 1,
				MyLinkageType = FlexNGramsConfiguration.LinkageTypes.CompleteLinkageA,
				MySimilarityCoefficient = FlexNGramsConfiguration.SimilarityCoefficients.Cosine,
				TextFilterConfigs = new List<GenericHelpers.TextFilter.TextFilterConfig>(), FilterFileName = string.Empty
			};
			using (var writer = new StringWriter())
			{
				new XmlSerializer(typeof(FlexNGramsConfiguration)).Serialize(writer, configuration);
				return writer.ToString();
			}
		}

		/// <summary>
		/// Sample files come from data/start under the test output folder.
		/// </summary>
		static string Data(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "start", name);

		void AddFiles(int group, params string[] names)
		{
			// Calls the handler for added documents with no sender. The group is given by its
			// index in the project.
			form.ProjectControl_DocumentAdd(null, new ProjectControl.DocumentAddEventArgs(
				form.Project.DocumentGroups[group], names.Select(Data).ToArray()));
		}

		[Fact]
		public void ScanFindsThePluginsThatAreBuilt()
		{
			Assert.Contains(AvailableFileConverters.Instance, p => p.TypeId == new Guid("A78FAB0F-DBB6-4775-AB0D-14CD2D813C5C"));
			Assert.Contains(AvailableFileConverters.Instance, p => p.TypeId == new Guid("F89634A4-87FC-4d20-B30F-A831CED34C0D"));
			Assert.Contains(AvailableEvaluators.Instance, p => p.TypeId == FlexTypeId);
			Assert.Contains(AvailableEvaluators.Instance, p => p.TypeId == new Guid("9D2C2D83-2585-403F-8112-E30530C8703C"));
			Assert.Contains(AvailableFilters.Instance, p => p.TypeId == new Guid("A16D1E83-CEF4-4c62-9BF8-257A3E761F3B"));
			Assert.Contains(AvailableFilters.Instance, p => p.TypeId == new Guid("3E9B6C41-7D25-4F08-B1A3-62C85D0F4E17"));
			Assert.Contains(AvailableExports.Instance, p => p.TypeId == new Guid("26332522-7735-4766-82DD-8A8DA5B43E43"));
			Assert.Contains(AvailableViewers.Instance, p => p.TypeId == new Guid("AABBAC81-4242-47e5-AE98-61508B929BF9"));
		}

		[Fact]
		public void AddedFilesGetFreshIdsAndADuplicateIsRefused()
		{
			var project = form.Project;
			AddFiles(0, "a.txt", "b.txt");
			Assert.Equal(2, project.DocumentGroups[0].Count);
			// Ids start at 1 in a new project, and NextDocumentId is one past the last id given.
			Assert.Equal(new[] { 1, 2 }, project.Documents.Select(d => d.DocumentIdInt).OrderBy(i => i));
			Assert.Equal(3, project.NextDocumentId);

			// Adding a.txt again to the same group changes neither the count nor the next id.
			AddFiles(0, "a.txt");
			Assert.Equal(2, project.DocumentGroups[0].Count);
			Assert.Equal(3, project.NextDocumentId);

			// The same file in the other group is the project's document: no new id.
			AddFiles(1, "a.txt");
			// The document in group 0 that has group 1's id carries the same number, so both
			// groups refer to one project document.
			Assert.Equal(project.DocumentGroups[0].Find(project.DocumentGroups[1].Single().DocumentId).DocumentIdInt,
				project.DocumentGroups[1].Single().DocumentIdInt);
			Assert.Equal(2, project.Documents.Count);
			Assert.Equal(3, project.NextDocumentId);
		}

		[Fact]
		public void DocumentsAreCopiedToTheOtherGroupAndRemoved()
		{
			var project = form.Project;
			AddFiles(0, "a.txt", "b.txt");
			var group1 = project.DocumentGroups[0];
			var group2 = project.DocumentGroups[1];

			// Copying keeps the ids and the project's document count, so the two groups share the
			// same documents.
			form.ProjectControl_DocumentCopy(null, new ProjectControl.DocumentCopyEventArgs(group2, group1.ToList()));
			Assert.Equal(group1.Select(d => d.DocumentIdInt).OrderBy(i => i), group2.Select(d => d.DocumentIdInt).OrderBy(i => i));
			Assert.Equal(2, project.Documents.Count);

			var document = group1.First();
			// Removing the document from one group keeps it in the project, because the other
			// group still lists it.
			form.ProjectControl_DocumentRemove(null, new ProjectControl.DocumentRemoveEventArgs(group1, new List<IReadOnlyDocument> { document }));
			Assert.Null(group1.Find(document.DocumentId));
			Assert.NotNull(project.Documents.Find(document.DocumentId));

			// Once no group lists the document, it leaves the project as well.
			form.ProjectControl_DocumentRemove(null, new ProjectControl.DocumentRemoveEventArgs(group2, new List<IReadOnlyDocument> { document }));
			Assert.Null(project.Documents.Find(document.DocumentId));
			Assert.Single(project.Documents);
		}

		[Fact]
		public void SaveAsGivesACopyWithTheDocuments()
		{
			AddFiles(0, "a.txt", "b.txt");
			var copy = Path.Combine(Path.GetTempPath(), "mainform-" + Guid.NewGuid().ToString("N") + ".pat");
			// An error box of a failed save or reopen is closed, so the test fails instead of waiting.
			var timer = new Timer { Interval = 500 };
			// Each tick closes every open form other than the main window.
			timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(open => open != form).ToList().ForEach(open => open.Close());
			timer.Start();
			try
			{
				// After SaveProjectAs the form works on the copy: the title becomes the new path
				// and the ids carry over.
				Assert.True(form.SaveProjectAs(copy));
				Assert.Equal(copy, form.Project.Title);
				Assert.Equal(new[] { 1, 2 }, form.Project.DocumentGroups[0].Select(d => d.DocumentIdInt).OrderBy(i => i));
			}
			finally
			{
				timer.Dispose();
				form.CloseProject();
				File.Delete(copy);
			}
		}

		/// <summary>
		/// The handler opens the properties dialog; OK keeps the evaluation in the project file,
		/// Cancel removes it again.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AddedEvaluationIsStoredInTheProjectFile(bool ok)
		{
			var timer = new Timer { Interval = 200 };
			timer.Tick += (sender, e) =>
			{
				// The timer keeps ticking until the properties dialog appears, then stops, so it
				// acts on the dialog only once.
				var dialog = Application.OpenForms.OfType<EvaluationPropertiesForm>().FirstOrDefault();
				if (dialog == null)
					return;
				timer.Stop();
				if (!ok)
				{
					dialog.Close();
					return;
				}
				// The parameters are written straight into the evaluation the handler has already
				// added to the project, which the test expects to be the only one.
				dialog.evaluatorComboBox.SelectedItem = AvailableEvaluators.Instance.Find(FlexTypeId);
				form.Project.Evaluations.Single().EvaluatorStorage.EvaluatorParameters.Parameters = FlexParameters();
				dialog.titleTextBox.Text = "Flex";
				dialog.okButton.PerformClick();
			};
			timer.Start();
			// The call returns only after the dialog closes, either through OK or through Close.
			form.ProjectControl_EvaluationAdd(null, new ProjectControl.EvaluationAddEventArgs(form.Project.Evaluations));
			timer.Dispose();

			form.CloseProject();
			// Reading the file into a new Project shows what was written to disk, not what the
			// form still holds.
			var project = new Project(fileName, new DummyProcessController(), false);
			try
			{
				if (!ok)
				{
					Assert.Empty(project.Evaluations);
					return;
				}
				var evaluation = project.Evaluations.Single();
				Assert.Equal("Flex", evaluation.Title);
				Assert.Equal(FlexTypeId, evaluation.EvaluatorStorage.EvaluatorParameters.TypeId);
				Assert.Equal(FlexParameters(), evaluation.EvaluatorStorage.EvaluatorParameters.Parameters);
			}
			finally
			{
				// The reloaded project's tables are disposed whether or not the checks pass.
				project.Tables.Dispose();
			}
		}
	}
}
