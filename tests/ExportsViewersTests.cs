/*
 * Exercises the CSV export, the project-information export and two graph viewers on a project
 * built in the constructor. That project has three documents placed in both groups, one evaluation
 * whose parameters name an evaluator that isn't installed, and a 3x3 score table with one pair
 * left empty. Exports and viewers are found in the process-wide registries and called as the
 * program calls them. Batch runs are steered through the shared command-line arguments.
 * Interactive runs open modal windows that Answering fills in from a WinForms timer. Dispose
 * closes any window still open, releases the project's tables and deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BasicExports;
using BasicViewers;
using DalreVia.Documents;
using DalreVia.Plugins;
using DalreVia.Projects;
using GenericHelpers.CommandLine;
using GenericHelpers.Progress;
using GenericHelpers.Progress.Gui;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DisableParallelization keeps these tests from running beside any other collection, since
    /// they touch the shared command line, settings and open forms.
    /// </summary>
    [CollectionDefinition("Exports and viewers", DisableParallelization = true)]
    public class ExportsViewersCollection
    {
    }

    /// <summary>
    /// The CSV export, the project information and the two viewers as the program calls them
    /// (AvailableExport.Export, AvailableViewer.View) on a project with results: three documents
    /// in both groups, one evaluation whose evaluator is not installed here, one pair without a
    /// result. The exports read the process-wide command line and open modal windows, so these
    /// tests run alone; the windows are answered from a timer as a user would.
    /// </summary>
    [Collection("Exports and viewers")]
    public class ExportsViewersTests : IDisposable
    {
        private const string Title = "Eval 1";
        private static readonly Guid CsvExportId = new Guid("26332522-7735-4766-82DD-8A8DA5B43E43");
        private static readonly Guid ProjectInfoExportId = new Guid("89AF4D76-CB4A-4ac9-B2BF-EB42D0A52A57");
        private readonly string folder = Path.Combine(Path.GetTempPath(), "exports-" + Guid.NewGuid().ToString("N"));
        private readonly Project project;

        public ExportsViewersTests()
        {
            // The test runner may copy each assembly into a folder of its own.
            if (AvailableExports.Instance.Find(CsvExportId) == null)
            {
                // The folders the assemblies were loaded from are scanned, and only while the CSV
                // export is missing, so the registries are filled once per process.
                AvailableExports.Instance.Scan(Path.GetDirectoryName(typeof(CsvExport).Assembly.Location));
                AvailableViewers.Instance.Scan(Path.GetDirectoryName(typeof(OrderedViewer).Assembly.Location));
            }

            Directory.CreateDirectory(folder);
            project = new Project(Path.Combine(folder, "project.pat"), new DummyProcessController(), true);
            // Number order (US1 B, US2 C, US3 A) differs from title order and from date order.
            var documents = new[] { ("A", "US3", "2001-05-01"), ("B", "US1", "2003-01-01"), ("C", "US2", "2002-01-01") }.Select(d =>
            {
                // The project counter is read and advanced, so A, B and C get ascending numbers in
                // that order.
                var document = new SimpleDocument { Title = "Doc " + d.Item1, DocumentIdInt = project.NextDocumentId++ };
                document.Meta.Add("Title", "Title " + d.Item1);
                document.Meta.Add("Number", d.Item2);
                document.Meta.Add("ApplDate", d.Item3);
                document.Content.Add("text " + d.Item1);
                // The same object joins both groups, so each ordered pair of documents has a cell
                // for a result.
                project.DocumentGroups[0].Add(document);
                project.DocumentGroups[1].Add(document);
                return document;
            }).ToArray();

            var evaluation = new Evaluation(Guid.NewGuid(), Title, project);
            project.Evaluations.Add(evaluation);
            evaluation.EvaluatorStorage.EvaluatorParameters = new EvaluatorParameters(Guid.NewGuid(), Guid.NewGuid(), "Missing Evaluator", "Not installed here", "n=3");
            // The table is symmetric; the NaN cells mark the B–C pair as without a result, and the
            // loop below skips them, storing 9 − 2 = 7 results.
            float[,] scores = { { 1f, 0.25f, 0.5f }, { 0.25f, 1f, float.NaN }, { 0.5f, float.NaN, 1f } };
            for (var a = 0; a < 3; a++)
                for (var b = 0; b < 3; b++)
                    if (!float.IsNaN(scores[a, b]))
                        evaluation.Results[documents[a], documents[b]] = scores[a, b];
            // Flushed before any export or viewer reads the results.
            evaluation.Results.Flush();
            // The project information test expects this entry at the end of its text.
            evaluation.Log.Write("Analysis finished");
        }

        public void Dispose()
        {
            // ToArray copies the list first, because closing a form removes it from
            // Application.OpenForms while it is being enumerated.
            foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
                form.Close();
            project.Tables.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Runs the action; every 100 ms the open windows are handed to answer until it returns.
        /// </summary>
        private static void Answering(Action action, Func<Form, bool> answer)
        {
            // A System.Windows.Forms timer ticks on the UI thread's message loop, which a modal
            // window opened by action keeps pumping, so answers arrive while action is still
            // blocked.
            var timer = new Timer { Interval = 100 };
            var answered = false;
            timer.Tick += (s, e) =>
            {
                // No answer is tried while a progress window is open; once answer returns true for
                // a form, answered stays true and later ticks do nothing.
                if (!answered && !Application.OpenForms.OfType<GenericProgressForm>().Any())
                    answered = Application.OpenForms.Cast<Form>().ToArray().Any(answer);
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposing the timer stops its ticks even when action throws.
                timer.Dispose();
            }
            // Fails if action returned without any window having been answered.
            Assert.True(answered);
        }

        /// <summary>
        /// searchAllChildren finds controls inside nested containers; Single requires exactly one
        /// control of that name.
        /// </summary>
        private static T Control<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        [Theory]
        [InlineData("Token", "t1", Title + "-DocNum-Sim_t1.csv")]
        [InlineData("Token_", "all", "all.csv")]
        [InlineData(null, null, Title + @"-DocNum-Sim_\d{4}-\d\d-\d\d__\d\d-\d\d-\d\d\.csv")]
        public void Batch_WritesFixedSettingsUnderTheTokenName(string tokenKey, string token, string name)
        {
            // The process-wide argument dictionary; every key set here is removed in the finally
            // block, so later tests see no batch options.
            var arguments = CommandLineOptionSet.GetCommandLineArgument();
            var output = Path.Combine(folder, "out");
            arguments["Export"] = "Export";
            arguments["Folder"] = output;
            if (tokenKey != null)
                arguments[tokenKey] = token;
            try
            {
                AvailableExports.Instance.Find(CsvExportId).Export(project);
            }
            finally
            {
                foreach (var key in new[] { "Export", "Folder", "Token", "Token_" })
                    arguments.Remove(key);
            }

            var file = Directory.GetFiles(output).Single();
            // The expected name is an anchored regex, so the dots in the first two names match any
            // character.
            Assert.Matches("^" + name + "$", Path.GetFileName(file));
            // Fixed batch settings: sorted by document number (US1 B, US2 C, US3 A), ';'
            // delimiter, an empty cell for the missing pair, 0 in the corner; row Doc B reads B–B
            // 1, B–C empty, B–A 0.25.
            Assert.Equal(new[] { "0;Doc B;Doc C;Doc A", "Doc B;1;;0.25", "Doc C;;1;0.5", "Doc A;0.25;0.5;1" }, File.ReadAllLines(file));
        }

        [Theory]
        [InlineData(";", "Title", false, false, false, false, false, Title + "-Title-Sim.csv",
            "0;Doc A;Doc B;Doc C|Doc A;1;0,25;0,5|Doc B;0,25;1;NaN|Doc C;0,5;NaN;1")]
        [InlineData(",", "Dokumentennummer", true, false, false, false, true, Title + "-DocNum-RevSort-Sim.csv",
            "0,Doc A,Doc C,Doc B|Doc A,1,0.5,0.25|Doc C,0.5,1,NaN|Doc B,0.25,NaN,1")]
        [InlineData("{Tab}", "Application Date", false, true, true, false, true, Title + "-ApplDate-DisSim.csv",
            "0\tDoc A\tDoc C\tDoc B|Doc A\t0\t0.5\t0.75|Doc C\t\t0\t|Doc B\t\t\t0")]
        [InlineData("{Space}", "Application Date", false, true, true, true, false, Title + "-ApplDate-DisSim.csv",
            "0 Doc A Doc C Doc B|Doc A  0,5 0,75|Doc C   |Doc B   ")]
        public void Interactive_WritesTheMatrixAsChosenInTheDialog(string delimiter, string sortBy, bool reverse, bool dissimilarity,
            bool triangular, bool noDiagonal, bool dot, string name, string lines)
        {
            // Kept so the dialog's result can be checked after the export returns.
            CsvExportSettings dialog = null;
            // The file lands in the temp folder, where the test reads it.
            BasicExports.Properties.Settings.Default.ExportPath = folder;
            Answering(() => AvailableExports.Instance.Find(CsvExportId).Export(project), form =>
            {
                // The sort list is filled at the end of the dialog's Load: a user can answer only then.
                if (!(form is CsvExportSettings settings) || Control<ComboBox>(form, "comboBoxSortExportBy").Items.Count == 0)
                    return false;
                dialog = settings;
                var delimiters = Control<ComboBox>(form, "comboBoxDelimiter");
                Assert.Equal(new[] { ";", ",", "{Tab}", "{Space}" }, delimiters.Items.Cast<string>());
                delimiters.SelectedItem = delimiter;
                Assert.Equal(new[] { "Dokumentennummer", "Title", "Application Date" }, Control<ComboBox>(form, "comboBoxSortExportBy").Items.Cast<string>());
                Control<ComboBox>(form, "comboBoxSortExportBy").SelectedItem = sortBy;
                Control<CheckBox>(form, "checkBoxReverseSorting").Checked = reverse;
                Control<RadioButton>(form, dissimilarity ? "radioButtonDissimilarityMatrix" : "radioButtonSimilarityMatrix").Checked = true;
                Control<CheckBox>(form, "checkBoxExportTriangularMatrix").Checked = triangular;
                Control<CheckBox>(form, "checkBoxDoNotExportValuesOnTheDiagonal").Checked = noDiagonal;
                Control<CheckBox>(form, "checkBoxDotAsDecimalMark").Checked = dot;
                // Unchecked in every row, so the first row writes NaN for the missing pair instead
                // of leaving it empty.
                Control<CheckBox>(form, "checkBoxEmptyFieldForAllNaNValues").Checked = false;
                Control<Button>(form, "buttonExport").PerformClick();
                return true;
            });

            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // Rows are joined by '|'. In the third row, dissimilarity is 1 − similarity (A–B 0.25
            // gives 0.75, A–C 0.5 gives 0.5), and triangular leaves cells below the diagonal
            // empty. The fourth row also empties the diagonal and uses commas as the decimal mark.
            Assert.Equal(lines.Split('|'), File.ReadAllLines(Path.Combine(folder, name)));
        }

        [Fact]
        public void ProjectInformation_ListsTheMissingEvaluatorWithItsSettings()
        {
            // Filled by the answer before the viewer is closed.
            string[] lines = null;
            Answering(() => AvailableExports.Instance.Find(ProjectInfoExportId).Export(project), form =>
            {
                if (!(form is SimpleTextViewer viewer))
                    return false;
                lines = viewer.Lines;
                Control<Button>(form, "button1").PerformClick();
                return true;
            });

            var text = string.Join("\n", lines);
            // The lines are joined with \n, so the check doesn't depend on the viewer's line ends.
            Assert.StartsWith("Project: " + project.Title + "\n\n== Project Configuration ==\nDocument Group 1:\n Doc A (Title A)\n Doc B (Title B)\n Doc C (Title C)\n", text);
            Assert.Contains("Evaluation Session #0: " + Title + "\nFilter - Filter Settings:\n (No filters defined)\n\n"
                + "Evaluation Module - Settings:\nEvaluation Module: Missing Evaluator\n Version: \n TypeId: ", text);
            Assert.Contains(" Description: Not installed here\n The plugin is *not* available on this system!\n Setting: n=3\n", text);
            // Seven results: the nine cells less the two NaN cells of the B–C pair.
            Assert.Contains("There were 7 valid results calculated", text);
            // The analysis log entry ends the text, preceded by its date and time.
            Assert.Matches(@"\n\d{4}-\d\d-\d\d  \d\d-\d\d-\d\d - Analysis finished$", text);
        }

        /// <summary>
        /// Opens the viewer as the program does, picks the A-list document "Doc B" and draws the
        /// window.
        /// </summary>
        private T View<T>(string viewerTitle) where T : GraphViewerForm
        {
            // Single requires exactly one installed viewer with that title.
            var viewer = AvailableViewers.Instance.Single(v => v.Title == viewerTitle);
            viewer.View(project, new ViewerParameters(project.Tables, viewer.TypeId));
            // The call is expected to have opened exactly one form of type T.
            var form = Application.OpenForms.OfType<T>().Single();
            Assert.Equal(new[] { Title }, Control<ComboBox>(form, "comboBoxEvaluation").Items.Cast<string>());
            var documents = Control<ListBox>(form, "listBoxDocuments");
            // The list's own order isn't checked, so the items are sorted before comparison.
            Assert.Equal(new[] { "Doc A", "Doc B", "Doc C" }, documents.Items.Cast<string>().OrderBy(t => t));
            documents.SelectedItem = "Doc B";
            using (var bitmap = new Bitmap(form.Width, form.Height))
            {
                // Rendering into a bitmap runs the form's painting code; the bitmap itself is
                // discarded.
                form.DrawToBitmap(bitmap, new Rectangle(Point.Empty, form.Size));
            }
            return form;
        }

        [Fact]
        public void OrderedViewer_DrawsTheSimilaritiesOfTheChosenDocumentInAscendingOrder()
        {
            var form = View<OrderedViewerForm>("Ordered Similarity Graph");
            // Doc B's stored results are B–A 0.25 and B–B 1, with B–C missing, which in ascending
            // order gives 0.25, 1.
            Assert.Equal(new[] { 0.25f, 1f }, form.Values);
        }

        [Fact]
        public void PairSimViewer_CountsTheSimilaritiesOfTheChosenDocumentPerClass()
        {
            var form = View<PairSimViewerForm>("Pairwise Similarity Graph");
            // Ten counts: 0.25 counts in class 2 and 1 in class 9, as with ten equal classes from
            // 0 to 1.
            Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0, 0, 0, 1 }, form.Frequencies(0, 1));
        }
    }
}
