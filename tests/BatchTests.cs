/*
 * Runs the program as a separate mono process with command-line options and checks what it printed
 * and what it left on disk. The constructor writes a project with one Flex evaluation, using
 * MainFormTests' shared settings, into a temp folder unique to the test instance. It then disposes
 * the project's tables before any process touches the file, and Dispose removes the whole folder
 * afterwards. Run starts the process, drains both output streams and waits at most two minutes.
 * Tests in the "Program start" collection never run in parallel with one another.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DalreVia.Plugins;
using DalreVia.Projects;
using GenericHelpers.Progress;
using TermDocumentMatrixEvaluator;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Batch mode: the program run as a process with command-line options.
	/// </summary>
	[Collection("Program start")]
	public class BatchTests : IDisposable
	{
		/// <summary>
		/// A new Guid in "N" format (32 hex digits, no dashes) gives every test instance its own
		/// folder, so no files are shared and Dispose can delete the tree at once.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
		readonly string fileName;

		public BatchTests()
		{
			// Called before the evaluator lookup below, which goes through the process-wide
			// AvailableEvaluators list.
			MainFormTests.EnsureScanned();
			Directory.CreateDirectory(folder);
			fileName = Path.Combine(folder, "batch.pat");
			var project = new Project(fileName, new DummyProcessController(), true);
			var evaluation = new Evaluation(Guid.NewGuid(), "Flex", project);
			project.Evaluations.Add(evaluation);
			// The parameters are first built from the installed evaluator's plug-in description,
			// then their text is replaced by the shared Flex settings.
			evaluation.EvaluatorStorage.EvaluatorParameters = new EvaluatorParameters(new PluginParameters(AvailableEvaluators.Instance.Find(MainFormTests.FlexTypeId)));
			evaluation.EvaluatorStorage.EvaluatorParameters.Parameters = MainFormTests.FlexParameters();
			// The tables are released before the external process works on the same project file;
			// every test that reopens the file here releases them again before it ends.
			project.Tables.Dispose();
		}

		public void Dispose()
		{
			// The recursive delete also removes the output folders and logs the program wrote
			// below the folder.
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Inputs live under data/start beside the test assemblies; group1 and group2 are passed as
		/// whole folders.
		/// </summary>
		static string Data(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "start", name);

		/// <summary>
		/// Runs DalreVia.exe from the test output folder (beside its plug-ins) and returns what it
		/// printed.
		/// </summary>
		static string Run(string arguments)
		{
			// Only the executable path is quoted here; the arguments are appended as given, so
			// callers quote their own paths.
			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalreVia.exe") + "\" " + arguments)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			// MONO_IOMAP=all lets Mono resolve Windows-style paths, with backslashes and any
			// letter case, in the started program.
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (var process = Process.Start(start))
			{
				// Standard error is read asynchronously while standard output is read to its end;
				// reading both one after the other could block if the program filled the unread
				// pipe.
				var error = process.StandardError.ReadToEndAsync();
				var output = process.StandardOutput.ReadToEnd();
				// Waits 120000 ms at most; a false result fails the test instead of hanging the
				// run.
				Assert.True(process.WaitForExit(120000), "the program did not end");
				// Error text follows the output, so both the assertions and the failure messages
				// see everything the program wrote.
				return output + error.Result;
			}
		}

		[Fact]
		public void RunOverTwoFoldersEvaluatesExportsAndKeepsTheResults()
		{
			var output = Path.Combine(folder, "out");
			var printed = Run($"-p \"{fileName}\" -1 \"{Data("group1")}\" -2 \"{Data("group2")}\" -a -e -o \"{output}\" -l -s -q -x");

			Assert.Single(Directory.GetFiles(output, "*-log.txt"));
			var csv = Directory.GetFiles(output, "*.csv");
			// The printed text is the failure message, so a missing CSV shows what the program
			// reported.
			Assert.True(csv.Length == 1, printed);
			var text = File.ReadAllText(csv[0]);
			Assert.Contains("Document a1", text);
			Assert.Contains("Document b2", text);

			// The file is reopened from disk to check what the run saved: 2 documents in each
			// group give 2 × 2 = 4 results, and the four documents are numbered 1 to 4.
			var project = new Project(fileName, new DummyProcessController(), false);
			try
			{
				Assert.Equal(2, project.DocumentGroups[0].Count);
				Assert.Equal(2, project.DocumentGroups[1].Count);
				Assert.Equal(4, project.Evaluations.Single().Results.Count);
				Assert.Equal(new[] { 1, 2, 3, 4 }, project.Documents.Select(d => d.DocumentIdInt).OrderBy(i => i));
			}
			finally
			{
				// Runs even when an assertion fails, so the tables are released before Dispose
				// deletes the folder.
				project.Tables.Dispose();
			}
		}

		/// <summary>
		/// With a token the term-document matrix evaluator writes its file into -o during -a, so
		/// batch mode must create the folder before the analysis.
		/// </summary>
		[Fact]
		public void TdmRunWithATokenWritesIntoAnOutputFolderThatDoesNotExistYet()
		{
			var project = new Project(fileName, new DummyProcessController(), false);
			var evaluation = new Evaluation(Guid.NewGuid(), "TDM", project);
			project.Evaluations.Add(evaluation);
			var parameters = new StringWriter();
			// The configuration object is XML-serialized into a string that becomes the
			// evaluation's parameter text below.
			new XmlSerializer(typeof(TermDocumentMatrixEvaluatorConfiguration)).Serialize(parameters, new TermDocumentMatrixEvaluatorConfiguration
			{
				DocumentLocation = folder, NgramSize = 1, WindowSize = 1, MinWordLength = 1,
				MinDocumentsContainTerm = 1, MinAbsoluteTermFrequency = 1, ExportCsv = true, BlackOrWhitelist = new string[0]
			});
			evaluation.EvaluatorStorage.EvaluatorParameters = new EvaluatorParameters(Guid.NewGuid(), new Guid("9D2C2D83-2585-403F-8112-E30530C8703C"), "TDM", "", parameters.ToString());
			project.Tables.Dispose();

			// Neither "new" nor "out" exists yet, so the run itself has to create both levels.
			var output = Path.Combine(folder, "new", "out");
			var printed = Run($"-p \"{fileName}\" -1 \"{Data("group1")}\" -2 \"{Data("group2")}\" -a -e -o \"{output}\" --Token=TK -q -x");

			// The file name comes from the --Token value.
			Assert.True(File.Exists(Path.Combine(output, "TK.csv")), printed);
			Assert.Contains(Directory.GetFiles(output, "*.csv"), name => File.ReadAllText(name).Contains("Document a1"));
		}

		[Fact]
		public void HelpPrintsTheOptions()
		{
			var printed = Run("-h");
			Assert.Contains("--Folder=", printed);
			Assert.Contains("--terminate", printed);
		}

		[Fact]
		public void UnknownOptionIsReportedAndNothingChanges()
		{
			// The raw bytes before the run are compared with those after it, showing that the
			// rejected command line left the project file untouched.
			var before = File.ReadAllBytes(fileName);
			var printed = Run($"-p \"{fileName}\" -1 \"{Data("group1")}\" -s! -x --bogus");
			Assert.Contains("--bogus", printed);
			Assert.Contains("could not be recognized", printed);
			Assert.Equal(before, File.ReadAllBytes(fileName));
		}
	}
}
