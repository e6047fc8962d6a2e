/*
 * Runs the term-document-matrix evaluator end to end and checks the files it writes. Analyse scans
 * the plug-in folder once to find the evaluator, converts three text files into both groups of a
 * new project, serializes a configuration into the evaluator parameters and evaluates. The tests
 * then read back the CSV, workbook and count files from the temp folder. Config sets every bound
 * to 1 so that all terms survive unless a test changes a setting. The batch tests write keys into
 * the shared command-line dictionary and remove them in finally blocks so that later tests see
 * none of them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using DalreVia.Documents;
using DalreVia.Plugins;
using DalreVia.Plugins.Evaluators;
using DalreVia.Projects;
using GenericHelpers.CommandLine;
using GenericHelpers.Progress;
using OfficeOpenXml;
using TermDocumentMatrixEvaluator;
using Xunit;

namespace Tests
{
    [CollectionDefinition("TermDocumentMatrix command line", DisableParallelization = true)]
    public class TermDocumentMatrixCollection
    {
    }

    /// <summary>
    /// The term-document-matrix evaluator run as the program runs it: three text documents
    /// converted into both groups of a project, an evaluation with the evaluator's parameters,
    /// analysed; the files it writes are read back. The evaluator keeps static state and reads the
    /// process-wide command line, so these tests run alone.
    /// </summary>
    [Collection("TermDocumentMatrix command line")]
    public class TermDocumentMatrixTests : IDisposable
    {
        /// <summary>
        /// The evaluation title is also the base name of the output files, for example "TDM
        /// run.csv".
        /// </summary>
        private const string Title = "TDM run";
        /// <summary>
        /// The evaluator is found in the registry by this type id after the scan.
        /// </summary>
        private static readonly Guid TdmTypeId = new Guid("9D2C2D83-2585-403F-8112-E30530C8703C");
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tdm-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The culture is captured before the constructor changes it, so Dispose can restore the
        /// thread's original culture.
        /// </summary>
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public TermDocumentMatrixTests()
        {
            Directory.CreateDirectory(folder);
            // The invariant culture writes '.' as the decimal separator, which the expected CSV
            // lines depend on.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Directory.Delete(folder, true);
        }

        private TermDocumentMatrixEvaluatorConfiguration Config(Action<TermDocumentMatrixEvaluatorConfiguration> change = null)
        {
            // All bounds are 1 and the list is empty, so no term is filtered out by default.
            var configuration = new TermDocumentMatrixEvaluatorConfiguration
            {
                DocumentLocation = folder, NgramSize = 1, WindowSize = 1, MinWordLength = 1,
                MinDocumentsContainTerm = 1, MinAbsoluteTermFrequency = 1, ExportCsv = true, ExportTermFrequencyColumn = true,
                BlackOrWhitelist = new string[0]
            };
            // The change runs after the defaults are set, so a test overrides only what it names.
            change?.Invoke(configuration);
            return configuration;
        }

        /// <summary>
        /// D1 "alpha beta gamma alpha beta", D2 "beta gamma delta", D3 "alpha alpha alpha" in both
        /// groups, one evaluation with the given configuration, analysed.
        /// </summary>
        private void Analyse(TermDocumentMatrixEvaluatorConfiguration configuration, string olderElement = "")
        {
            var evaluators = AvailableEvaluators.Instance;
            // The registry is process-wide, so the folder is scanned only while the evaluator is
            // still missing.
            if (evaluators.Find(TdmTypeId) == null)
            {
                evaluators.Scan(Path.GetDirectoryName(typeof(TermDocumentMatrixEvaluator.TermDocumentMatrixEvaluator).Assembly.Location));
            }

            var processController = new DummyProcessController();
            var project = new Project(Path.Combine(folder, "project.pat"), processController, true);
            try
            {
                foreach (var name in new[] { "D1", "D2", "D3" })
                {
                    var document = new SimpleDocument();
                    // The converter reads data/tdm/D1.txt and the other two files next to the test
                    // binaries. The same document object goes into both groups.
                    Assert.True(new TextFileConverter.TextFileConverter().Convert(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "tdm", name + ".txt"), document, processController));
                    document.DocumentIdInt = project.NextDocumentId;
                    project.NextDocumentId++;
                    project.DocumentGroups[0].Add(document);
                    project.DocumentGroups[1].Add(document);
                }

                var evaluation = new Evaluation(Guid.NewGuid(), Title, project);
                project.Evaluations.Add(evaluation);
                var parameters = new StringWriter();
                new XmlSerializer(typeof(TermDocumentMatrixEvaluatorConfiguration)).Serialize(parameters, configuration);
                // The optional element is inserted before the closing tag, so the parameters carry
                // an element name that the serializer itself does not write.
                evaluation.EvaluatorStorage.EvaluatorParameters = new EvaluatorParameters(Guid.NewGuid(), TdmTypeId, "TDM", "", parameters.ToString().Replace("</TermDocumentMatrixEvaluatorConfiguration>", olderElement + "</TermDocumentMatrixEvaluatorConfiguration>"));

                evaluation.Evaluate(processController, DummyProgressIndicator.Instance);
                // The evaluator writes files but stores no pairwise scores, so the results stay
                // empty.
                Assert.Equal(0, evaluation.Results.Count);
            }
            finally
            {
                // The tables are disposed even when Evaluate throws, as it does for an invalid
                // limit.
                project.Tables.Dispose();
            }
        }

        private string[] CsvLines(string name = Title + ".csv") => File.ReadAllLines(Path.Combine(folder, name));

        /// <summary>
        /// This skips the header line and keeps the first ';' field of each row, which is the term.
        /// </summary>
        private string[] CsvTerms() => CsvLines().Skip(1).Select(line => line.Split(';')[0]).ToArray();

        [Fact]
        public void WorkedExample_CsvHoldsFrequenciesDocumentColumnsAndTfidf()
        {
            Analyse(Config(c => c.Tfidf = true));

            // Alpha appears 2 times in D1 and 3 in D3, so tf = 5 and df = 2 with S = 3 documents.
            // Then idf = log10(3/2) = 0.176, tf-idf* = 5 × 0.176 = 0.880, tf/S = 5/3, df/S = 2/3
            // and tf·df/S² = 10/9.
            Assert.Equal(new[]
            {
                "Term;Frequency;Textdokument D1;Textdokument D2;Textdokument D3;S;tf;df;idf;tf-idf*;tf/S;df/S;(tf*df)/S^2",
                "alpha;5;2;;3;3;5;2;0.176091259055681;0.880456295278406;1.6666666666666666666666666667;0.6666666666666666666666666667;1.1111111111111111111111111111",
                "beta;3;2;1;;3;3;2;0.176091259055681;0.528273777167044;1;0.6666666666666666666666666667;0.6666666666666666666666666667",
                "delta;1;;1;;3;1;1;0.477121254719662;0.477121254719662;0.3333333333333333333333333333;0.3333333333333333333333333333;0.1111111111111111111111111111",
                "gamma;2;1;1;;3;2;2;0.176091259055681;0.352182518111362;0.6666666666666666666666666667;0.6666666666666666666666666667;0.4444444444444444444444444444",
            }, CsvLines());
        }

        [Fact]
        public void WorkedExample_WorkbookValuesAndSpecialCountsBesideIt()
        {
            Analyse(Config(c =>
            {
                c.ExportCsv = false;
                c.ExportExcel = true;
                c.ExportSpecial = true;
            }));

            using (var package = new ExcelPackage(new FileInfo(Path.Combine(folder, Title + ".xlsx"))))
            {
                var sheets = package.Workbook.Worksheets;
                Assert.Equal(new[] { "TDM", "Tf_idf_single", "Entropy_by_DF", "Entropy_by_TF", "Weighted_Entropy_by_TF", "Results" },
                    sheets.Select(sheet => sheet.Name));
                Assert.Equal("alpha", sheets["TDM"].Cells["A2"].Text);
                // B2 is alpha's value for D1: its count of 2 times log2(3 documents / 2 that hold
                // it).
                Assert.Equal(2 * Math.Log(1.5, 2), Convert.ToDouble(sheets["Tf_idf_single"].Cells["B2"].Value), 6);
                var results = sheets["Results"];
                Assert.Equal("alpha", results.Cells["A2"].Text);
                Assert.Equal(new object[] { 5, 11, 2, 3 }, new[] { "B2", "C2", "D2", "E2" }.Select(cell => (object)Convert.ToInt32(results.Cells[cell].Value)));
            }

            // The counts per document are total terms and distinct terms. D1 has 5 words of 3
            // kinds, D2 has 3 of 3 and D3 has 3 of 1.
            Assert.Equal(new[] { "Document;Terms;Different terms", "Textdokument D1;5;3", "Textdokument D2;3;3", "Textdokument D3;3;1" },
                CsvLines(Title + "_#Ngrams.csv"));
        }

        [Fact]
        public void WorkbookFormulas_NameOnlySheetsThatExistAndGiveTheStaticValues()
        {
            Analyse(Config(c =>
            {
                c.ExportCsv = false;
                c.ExportExcel = true;
            }));
            var path = Path.Combine(folder, Title + ".xlsx");
            double[] staticRow;
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                // The first run writes static values. Columns 2 and 3 of row 2 are kept for
                // comparison with the formula run.
                staticRow = Enumerable.Range(2, 2).Select(column => Convert.ToDouble(package.Workbook.Worksheets["Weighted_Entropy_by_TF"].Cells[2, column].Value)).ToArray();
            }

            Analyse(Config(c =>
            {
                c.ExportCsv = false;
                c.ExportExcel = true;
                c.ExcelUseFormulas = true;
            }));
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var names = package.Workbook.Worksheets.Select(sheet => sheet.Name).ToList();
                var formulas = package.Workbook.Worksheets.SelectMany(sheet => sheet.Cells.Where(cell => cell.Formula.Length > 0).Select(cell => cell.Formula)).ToList();
                Assert.NotEmpty(formulas);
                foreach (var formula in formulas)
                {
                    // After splitting on apostrophes, the odd-indexed parts are the text between
                    // quote pairs, which are the sheet names that the formula refers to.
                    foreach (var quoted in formula.Split('\'').Where((part, index) => index % 2 == 1))
                    {
                        Assert.Contains(quoted, names);
                    }
                }

                package.Workbook.Calculate();
                var weighted = package.Workbook.Worksheets["Weighted_Entropy_by_TF"];
                // The workbook is calculated, so the formula cells must reproduce the static
                // values within 1e-9.
                Assert.Equal(staticRow, Enumerable.Range(2, 2).Select(column => Convert.ToDouble(weighted.Cells[2, column].Value)).ToArray(), new ToleranceComparer());
            }
        }

        private class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-9;

            /// <summary>
            /// A constant hash puts every value in one bucket, so Equals alone decides. Distinct
            /// hashes would split values that lie within the tolerance of each other.
            /// </summary>
            public int GetHashCode(double obj) => 0;
        }

        /// <summary>
        /// With the default counts alpha 5/2, beta 3/2, gamma 2/2 and delta 1/1 (tf/df),
        /// MinDocumentsContainTerm=2 drops only delta, and MaxAbsoluteTermFrequency=2 keeps delta
        /// and gamma.
        /// </summary>
        [Theory]
        [InlineData("UseBlackOrWhitelist UseBlacklist ExactMatch", "alpha", "beta delta gamma")]
        [InlineData("UseBlackOrWhitelist UseWhitelist ExactMatch", "alpha delta", "alpha delta")]
        [InlineData("UseBlackOrWhitelist UseWhitelist ExactMatch IgnoreCase", "ALPHA", "alpha")]
        [InlineData("UseBlackOrWhitelist UseBlacklist EnhancedExactMatch", "gamma", "alpha beta delta")]
        [InlineData("UseBlackOrWhitelist UseBlacklist RegEx", "^(a|b)", "delta gamma")]
        [InlineData("UseBlackOrWhitelist UseWhitelist WordBoundaries", "gamma", "gamma")]
        [InlineData("MinDocumentsContainTerm=2", "", "alpha beta gamma")]
        [InlineData("MaxDocumentsContainTerm=1", "", "delta")]
        [InlineData("MinAbsoluteTermFrequency=3", "", "alpha beta")]
        [InlineData("MaxAbsoluteTermFrequency=2", "", "delta gamma")]
        public void ListsAndFrequencyBounds_RemoveTheirTerms(string settings, string list, string expectedTerms)
        {
            Analyse(Config(c =>
            {
                foreach (var setting in settings.Split(' '))
                {
                    var parts = setting.Split('=');
                    var property = typeof(TermDocumentMatrixEvaluatorConfiguration).GetProperty(parts[0]);
                    // A bare name sets a bool property to true, and "Name=n" sets an int property.
                    property.SetValue(c, parts.Length == 1 ? (object)true : int.Parse(parts[1]));
                }

                // RemoveEmptyEntries turns an empty list string into an empty array, not into one
                // blank entry.
                c.BlackOrWhitelist = list.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }));

            Assert.Equal(expectedTerms.Split(' '), CsvTerms());
        }

        [Theory]
        [InlineData("<MinTermFrequency>2</MinTermFrequency>", "alpha beta gamma")]
        [InlineData("<MaxAbsolute>2</MaxAbsolute>", "delta gamma")]
        public void ParametersWithOlderElementNames_StillSetTheBounds(string olderElement, string expectedTerms)
        {
            // Each older element name must set the same bound as its current one. For example,
            // MaxAbsolute 2 gives the same terms as MaxAbsoluteTermFrequency=2.
            Analyse(Config(), olderElement);

            Assert.Equal(expectedTerms.Split(' '), CsvTerms());
        }

        /// <summary>
        /// The Folder key redirects output into out. "Token" names the files T, "Token_" names them
        /// TDM_&lt;title&gt;_T, and without a token the evaluation title is used.
        /// </summary>
        [Theory]
        [InlineData("Token", "out/T.csv|out/T.xlsx|out/T_#Ngrams.csv")]
        [InlineData("Token_", "out/TDM_TDM run_T.csv|out/TDM_TDM run_T.xlsx|out/TDM_TDM run_T_#Ngrams.csv")]
        [InlineData(null, "out/TDM run.csv|out/TDM run.xlsx|out/TDM run_#Ngrams.csv")]
        public void BatchRun_NamesFilesFromTheCommandLineKeys(string tokenKey, string expectedFiles)
        {
            Directory.CreateDirectory(Path.Combine(folder, "out"));
            var commandLine = CommandLine();
            try
            {
                commandLine["Evaluate"] = "Evaluate";
                commandLine["Folder"] = Path.Combine(folder, "out");
                if (tokenKey != null)
                {
                    commandLine[tokenKey] = "T";
                }

                Analyse(Config(c =>
                {
                    c.ExportExcel = true;
                    c.ExportSpecial = true;
                }));
            }
            finally
            {
                // Every key that any batch test sets is removed, so a key left over from this case
                // cannot reach the next one.
                foreach (var key in new[] { "Evaluate", "Folder", "Token", "Token_", "TDM Limit" })
                {
                    commandLine.Remove(key);
                }
            }

            // The paths are made relative with '/' separators. Files whose names start with
            // project.pat are excluded, so only the export files are compared.
            Assert.Equal(expectedFiles.Split('|').OrderBy(name => name),
                Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(name => name.Substring(folder.Length + 1).Replace('\\', '/'))
                    .Where(name => !name.StartsWith("project.pat")).OrderBy(name => name));
        }

        [Theory]
        [InlineData("2", true)]
        [InlineData("two", false)]
        public void BatchRun_TdmLimitCapsTheRows(string limit, bool succeeds)
        {
            var commandLine = CommandLine();
            try
            {
                commandLine["Evaluate"] = "Evaluate";
                commandLine["TDM Limit"] = limit;
                if (succeeds)
                {
                    Analyse(Config());
                    // A limit of 2 keeps only the first two rows, alpha and beta.
                    Assert.Equal(new[] { "alpha", "beta" }, CsvTerms());
                }
                else
                {
                    Assert.ThrowsAny<Exception>(() => Analyse(Config()));
                    // A limit that is not a number makes the run throw before any CSV is written.
                    Assert.False(File.Exists(Path.Combine(folder, Title + ".csv")));
                }
            }
            finally
            {
                foreach (var key in new[] { "Evaluate", "Folder", "Token", "Token_", "TDM Limit" })
                {
                    commandLine.Remove(key);
                }
            }
        }

        /// <summary>
        /// The process-wide option dictionary the exports read. Its first read parses the test
        /// host's own arguments; from the second on the shared dictionary itself comes back.
        /// </summary>
        private static Dictionary<string, string> CommandLine()
        {
            CommandLineOptionSet.GetCommandLineArgument();
            return CommandLineOptionSet.GetCommandLineArgument();
        }
    }
}
