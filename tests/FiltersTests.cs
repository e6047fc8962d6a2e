/*
 * Runs the shipped filters end to end inside a throwaway project. Each test gets its own temporary
 * folder and project file, adds patent-like documents to the first two document groups, stores a
 * chain of filters with parameter strings in a new evaluation, and lets the evaluation's filter
 * list process the documents through a cache. Parameters are either XmlSerializer output of a
 * configuration object or, for the word length filter, its tab-separated min and max. Results are
 * checked through the first group's filtered copies, the files written to the folder, or the
 * summaries the filters format from their parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BasicFilters;
using DalreVia.Documents;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Projects;
using DocumentWriterFilter;
using GenericHelpers.Progress;
using GenericHelpers.SynonymFilter;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The filters of BasicFilters and DocumentWriterFilter as the program runs them: found by scanning the program folder,
    /// stored with their parameters in an evaluation of a project file, and applied by the
    /// evaluation's filter list to the documents of both groups.
    /// </summary>
    public class FiltersTests : IDisposable
    {
        /// <summary>
        /// The inline data shows the content and meta filters changing documents with this id and
        /// passing documents with OtherId through unchanged.
        /// </summary>
        private const string UsptoId = "11110000-0000-0000-0000-000000000001";
        private const string OtherId = "22220000-0000-0000-0000-000000000002";
        /// <summary>
        /// Lever 12 appears three times, and the extractor test expects it listed once, with the
        /// two-word toothed wheel joined by an underscore.
        /// </summary>
        private const string Sentence = "The lever 12 is connected to the shaft 14. The lever 12 turns the toothed wheel 16, and a spring 18 holds the lever 12.";

        /// <summary>
        /// Type ids are read from new filter instances, so the tests follow whatever Guid each
        /// filter reports.
        /// </summary>
        private static readonly Guid ContentNegativ = new ContentNegativFilter().TypeId;
        private static readonly Guid ContentPositiv = new ContentPositivFilter().TypeId;
        private static readonly Guid MetaNegativ = new MetaNegativFilter().TypeId;
        private static readonly Guid MetaPositiv = new MetaPositivFilter().TypeId;
        private static readonly Guid Part = new PartFilter().TypeId;
        private static readonly Guid SearchAndReplace = new SearchAndReplaceFilter().TypeId;
        private static readonly Guid WordLength = new WordLengthFilter().TypeId;
        private static readonly Guid WordKiller = new WordKillerFilter().TypeId;
        private static readonly Guid Writer = new DocumentWriterFilter.DocumentWriterFilter().TypeId;

        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets its own folder and
        /// project.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "filters-" + Guid.NewGuid().ToString("N"));
        private readonly DummyProcessController controller = new DummyProcessController();
        private Project project;

        static FiltersTests()
        {
            // Scans the test output folder once, before any instance is built, since the filter
            // chains below name filters only by type id.
            AvailableFilters.Instance.Scan(AppDomain.CurrentDomain.BaseDirectory);
        }

        public FiltersTests()
        {
            Directory.CreateDirectory(folder);
            // The reload test opens this same file again, passing false as the last argument.
            project = new Project(Path.Combine(folder, "filters.pat"), controller, true);
        }

        public void Dispose()
        {
            // The tables are disposed before the folder holding the project file is deleted with
            // all its contents.
            project.Tables.Dispose();
            Directory.Delete(folder, true);
        }

        private static string Xml<T>(T configuration)
        {
            // Serializes with the declared type T, so a string[] becomes an ArrayOfString
            // document; the filters receive this text as their parameter string.
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, configuration);
                return writer.ToString();
            }
        }

        /// <summary>
        /// A patent as the USPTO converter builds it: meta values, a claims list and chapters.
        /// </summary>
        private SimpleDocument Add(string id, string title, params string[] chapters)
        {
            var document = new SimpleDocument { Title = title, DocumentId = new Guid(id), DocumentIdInt = project.NextDocumentId++ };
            document.Meta.Add("Title", title);
            document.Meta.Add("Abstract", "A valve with a lever.");
            document.Meta.Add("Claims", new[] { "1. A valve.", "2. The valve of claim 1." });
            // Arguments come in title, content pairs; an odd count makes chapters[i + 1] throw
            // IndexOutOfRangeException.
            for (var i = 0; i < chapters.Length; i += 2)
                document.Content.Add(chapters[i], chapters[i + 1]);
            // The same object goes into both groups, while Filter returns only the copies of the
            // first group.
            project.DocumentGroups[0].Add(document);
            project.DocumentGroups[1].Add(document);
            return document;
        }

        private Evaluation Evaluation(params (Guid typeId, string parameters)[] filters)
        {
            var evaluation = new Evaluation(Guid.NewGuid(), "Filters", project);
            project.Evaluations.Add(evaluation);
            var position = 0;
            foreach (var (typeId, parameters) in filters)
                evaluation.Filters.Add(new FilterParameters(Guid.NewGuid(), "filter", typeId, null, null, parameters, position++));
            return evaluation;
        }

        /// <summary>
        /// Filters every document as an analysis does and returns the copies read back from the
        /// evaluation's cache of filtered documents.
        /// </summary>
        private IReadOnlyDocument[] Filter(params (Guid typeId, string parameters)[] filters)
        {
            var evaluation = Evaluation(filters);
            var groups = evaluation.Filters.Filter(controller, DummyProgressIndicator.Instance, project,
                new FilteredDocumentCache(project.Tables, evaluation));
            return groups[0].ToArray();
        }

        private static string Shape(IReadOnlyDocument document)
        {
            // Lists chapter titles in document order, then the meta value and list keys sorted
            // together. The sample document gives
            // Abstract,Claims,Description|Abstract,Claims,Title.
            return string.Join(",", document.Content.Chapters.Select(c => c.Title)) + "|" +
                   string.Join(",", document.Meta.Values.Keys.Concat(document.Meta.ListValues.Keys).OrderBy(k => k));
        }

        [Theory]
        [InlineData("ContentNegativ", UsptoId, "Abstract,Description|Abstract,Claims,Title")]
        [InlineData("ContentPositiv", UsptoId, "Claims|Abstract,Claims,Title")]
        [InlineData("MetaNegativ", UsptoId, "Abstract,Claims,Description|Abstract,Claims")]
        [InlineData("MetaPositiv", UsptoId, "Abstract,Claims,Description|Title")]
        [InlineData("ContentNegativ", OtherId, "Abstract,Claims,Description|Abstract,Claims,Title")]
        [InlineData("MetaPositiv", OtherId, "Abstract,Claims,Description|Abstract,Claims,Title")]
        public void ContentAndMetaFiltersActOnUsptoDocumentsOnly(string filter, string id, string expected)
        {
            var typeId = new Dictionary<string, Guid>
            {
                ["ContentNegativ"] = ContentNegativ, ["ContentPositiv"] = ContentPositiv,
                ["MetaNegativ"] = MetaNegativ, ["MetaPositiv"] = MetaPositiv
            }[filter];
            // Content filters get chapter titles and meta filters get meta keys, passed as a
            // serialized string array.
            var items = filter.StartsWith("Content") ? new[] { "Claims" } : new[] { "Title" };
            Add(id, "US 1111", "Abstract", "A valve.", "Claims", "1. A valve.", "Description", "The valve 10.");

            // ContentNegativ with Claims drops that chapter and ContentPositiv keeps only it.
            // MetaNegativ with Title drops the Title key and MetaPositiv keeps only Title. The
            // Claims meta entry is a list value and still counts as a key.
            Assert.Equal(expected, Shape(Filter((typeId, Xml(items))).Single()));
        }

        [Fact]
        public void ComponentExtractorListsThePartNamesOfAPatentSentence()
        {
            var configuration = new PartFilterConfiguration
            {
                StartWords = new List<string> { "the", "The", "a" }, StopWords = new List<string> { "fig" },
                StartWordListMatch = MatchMethod.SimpleMatch, StopWordListMatch = MatchMethod.SimpleMatch,
                PartToKeep = KeepPartNames.All, CurrentJob = FilterJob.Chronological, DebugDir = string.Empty
            };
            Add(UsptoId, "US 1111", "Description", Sentence);

            var document = Filter((Part, Xml(configuration))).Single();

            // Parts come out space-separated in the order first met, with a trailing space.
            Assert.Equal("lever shaft toothed_wheel spring ", document.Content.Chapters.Single().Content);
        }

        [Theory]
        [InlineData(SynonymFilterModality.StringReplaceWithWordBoundaries, "valve=valves=valv", "Two valve and one valve here.")]
        [InlineData(SynonymFilterModality.RegEx, @"VALVE=[Vv]alv(es)?\b", "Two VALVE and one VALVE here.")]
        public void SearchAndReplaceReplacesTheAlternativesOfItsList(SynonymFilterModality modality, string line, string expected)
        {
            // Each line gives the replacement first, then what it replaces: either plain
            // alternatives matched at word boundaries or one regular expression.
            var configuration = new SearchAndReplaceFilterConfiguration { MySynonymFilterModality = modality, FilterList = new List<string> { line } };
            Add(UsptoId, "US 1111", "Description", "Two valves and one valv here.");

            var document = Filter((SearchAndReplace, Xml(configuration))).Single();

            Assert.Equal(expected, document.Content.Chapters.Single().Content);
        }

        [Theory]
        [InlineData("3\t8", "the word valve", "Removes words with less than 3 characters or more than 8 characters")]
        [InlineData("-1\t4", "a an the word ", "Removes words with more than 4 characters")]
        [InlineData("2\t0", "", "Removes words with less than 2 characters or more than 0 characters")]
        public void WordLengthFilterRemovesWordsOutsideItsBounds(string parameters, string expected, string summary)
        {
            // Trace for 3\t8: the short pass removes a and an with their spaces, and the long pass
            // removes elephantine and bookkeeping (11 characters each), leaving the word valve.
            // With -1\t4 only words of 5 or more go; valve has no trailing space to take, so the
            // text ends with word and a space. A maximum of 0 empties the text.
            Add(UsptoId, "US 1111", "Description", "a an the elephantine bookkeeping word valve");

            Assert.Equal(expected, Filter((WordLength, parameters)).Single().Content.Chapters.Single().Content);
            // The summary comes from a separate instance given the same text through its
            // Parameters setter.
            Assert.Equal(summary, new WordLengthFilter { Parameters = parameters }.FormattedParameters.Single());
        }

        /// <summary>
        /// Without RegEx the words match at boundaries only, so valves survives, while the pattern
        /// valves? takes it too. Removed words leave their surrounding spaces, hence the double
        /// spaces, and IgnoreCase also removes Lever.
        /// </summary>
        [Theory]
        [InlineData(WordKillerFilterConfig.Scope.Content, false, "The  moves the  and valves 2.", "A valve with a lever.")]
        [InlineData(WordKillerFilterConfig.Scope.Meta, false, "The Lever moves the valve and valves 2.", "A  with a .")]
        [InlineData(WordKillerFilterConfig.Scope.MetaAndContent, true, "The  moves the  and  2.", "A  with a .")]
        public void WordFilterRemovesTheListedWordsInItsScope(WordKillerFilterConfig.Scope scope, bool regex, string content, string summary)
        {
            var configuration = new WordKillerFilterConfiguration
            {
                FilterList = regex ? new[] { @"valves?", "lever" } : new[] { "valve", "lever" },
                WordBoundaries = !regex, RegEx = regex, IgnoreCase = true, FilterScope = scope
            };
            Add(UsptoId, "US 1111", "Description", "The Lever moves the valve and valves 2.");

            var document = Filter((WordKiller, Xml(configuration))).Single();

            Assert.Equal(content, document.Content.Chapters.Single().Content);
            Assert.Equal(summary, document.Meta.Values["Abstract"]);
        }

        [Fact]
        public void DocumentWriterWritesXmlThatTheProgramReadsBack()
        {
            var configuration = new DocumentWriterFilterConfiguration
            {
                DocumentWriterOutputFormat = DocumentWriterOutputFormat.Xml, OutputFolder = folder,
                UpdateGuid = true, ExtendTitle = true, AddToTitle = " (filtered)"
            };
            // A minimum length of 4 removes US, The and 10. The chapters become valve. and valve
            // ., and the Title meta becomes 1111, while the document title stays US 1111.
            var original = Add(UsptoId, "US 1111", "Abstract", "A valve.", "Description", "The valve 10.");

            // The writer sees the document as the filter before it left it, and passes it on unchanged.
            var document = Filter((WordLength, "4\t-1"), (Writer, Xml(configuration))).Single();
            SimpleDocument written;
            using (var reader = XmlReader.Create(Path.Combine(folder, "US 1111-000001.xml")))
                DocumentXmlReader.ReadFromXml(reader, out written);

            Assert.Equal("US 1111", written.Title);
            // UpdateGuid gives the written copy a new id.
            Assert.NotEqual(original.DocumentId, written.DocumentId);
            Assert.Equal("1111 (filtered)", written.Meta.Values["Title"]);
            Assert.Equal("valve. | valve .", string.Join(" | ", written.Content.Chapters.Select(c => c.Content)));
            // The suffix appears only in the written file; the document passed on keeps the
            // filtered title.
            Assert.Equal("1111", document.Meta.Values["Title"]);
        }

        [Theory]
        [InlineData(DocumentWriterOutputFormat.Text, false, "US 1111\nA valve with a lever.\n1. A valve.\n2. The valve of claim 1.\nAbstract\nA valve.\n")]
        [InlineData(DocumentWriterOutputFormat.Csv, false, "\"US 1111\";\"Abstract\nA valve.\"\n")]
        [InlineData(DocumentWriterOutputFormat.Csv, true, "\"US 1111\";\"A valve with a lever.\";\"1. A valve. 2. The valve of claim 1.\"\n")]
        public void DocumentWriterAppendsEveryDocumentToItsSingleFile(DocumentWriterOutputFormat format, bool titleAbstractClaims, string perDocument)
        {
            var file = Path.Combine(folder, "all.out");
            // Text from an earlier run that OverwriteFiles must clear before the documents are
            // appended.
            File.WriteAllText(file, "left from an earlier run\n");
            var configuration = new DocumentWriterFilterConfiguration
            {
                DocumentWriterOutputFormat = format, WriteToSingleFile = true, SingleFileName = file, OverwriteFiles = true,
                CsvTitleAbstractClaimsOnly = titleAbstractClaims
            };
            Add(UsptoId, "US 1111", "Abstract", "A valve.");
            Add(OtherId, "US 1111", "Abstract", "A valve.");

            // Looking at the settings and cancelling keeps the file of the last run.
            using (var form = new DocumentWriterFilterConfigurationForm { Config = configuration })
            {
                // Clicks the form's cancel button as soon as it is shown, so ShowDialog returns
                // without user input.
                form.Shown += (s, e) => form.BeginInvoke(new Action(((System.Windows.Forms.Button)form.CancelButton).PerformClick));
                form.ShowDialog();
            }
            Assert.True(File.Exists(file));
            Filter((Writer, Xml(configuration)));

            // Expects exactly the blocks of the two documents and none of the old text, after
            // normalising line endings and removing a leading byte order mark. Text writes the
            // title, meta values, list entries, then each chapter title and content on its own
            // line. Csv quotes the title and each chapter, or with CsvTitleAbstractClaimsOnly the
            // title, abstract and claims joined by spaces.
            Assert.Equal(perDocument + perDocument, File.ReadAllText(file).Replace("\r\n", "\n").TrimStart('\uFEFF'));
        }

        [Fact]
        public void FilterParametersSurviveSavingAndReloadingTheProject()
        {
            // One entry for each of the nine filter types, each with its parameter string.
            var filters = new (Guid, string)[]
            {
                (ContentNegativ, Xml(new[] { "Claims" })), (ContentPositiv, Xml(new[] { "Abstract" })),
                (MetaNegativ, Xml(new[] { "Title" })), (MetaPositiv, Xml(new[] { "Claims" })),
                (Part, Xml(new PartFilterConfiguration { StartWords = new List<string> { "the" }, StopWords = new List<string>(), DebugDir = "" })),
                (SearchAndReplace, Xml(new SearchAndReplaceFilterConfiguration { FilterList = new List<string> { "valve=valves" } })),
                (WordLength, "3\t8"),
                (WordKiller, Xml(new WordKillerFilterConfiguration { FilterList = new[] { "valve" }, FilterScope = WordKillerFilterConfig.Scope.Meta })),
                (Writer, Xml(new DocumentWriterFilterConfiguration { DocumentWriterOutputFormat = DocumentWriterOutputFormat.Csv, OutputFolder = folder }))
            };
            // Summaries are captured from the evaluation as first built, before the project is
            // reopened.
            var before = Evaluation(filters).Filters.Select(f => f.Title + ": " + string.Join(" / ", f.FormattedParameters)).ToArray();
            // The project title is used as the file path to reopen.
            var file = project.Title;
            project.Tables.Dispose();

            project = new Project(file, controller, false);
            var after = project.Evaluations.Single().Filters.ToArray();

            // Parameter strings must come back unchanged and in the stored order.
            Assert.Equal(filters.Select(f => f.Item2), after.Select(f => f.Parameters));
            Assert.Equal(before, after.Select(f => f.Title + ": " + string.Join(" / ", f.FormattedParameters)));
            // Two summaries are also pinned to literal text, including the folder path the writer
            // prints.
            Assert.Contains("Word Filter: The following words (RegEx) will be removed: valve", before);
            Assert.Contains("Document Writer: Output format: Csv / Folder: " + folder + " / Save each document individually", before);
        }
    }
}
