/*
 * Builds projects of small text documents, runs the Flex N-Grams evaluator through
 * Evaluation.Evaluate and checks similarity values, result counts, log messages and saved
 * parameters. Add creates a document with a made-up Guid and the next project document number, or
 * puts an existing document into another group; AddWorkedExample places the same three documents
 * in both groups. Configuration sets every threshold to 1, and tests change single fields.
 * NewEvaluation stores the settings XML-serialized in the evaluation's parameters. Each test works
 * on its own temp project file, whose tables are released and which is deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DalreVia.Documents;
using DalreVia.Plugins;
using DalreVia.Projects;
using FlexNGrams;
using GenericHelpers.Progress;
using Xunit;
using Linkage = FlexNGrams.FlexNGramsConfiguration.LinkageTypes;
using Coefficient = FlexNGrams.FlexNGramsConfiguration.SimilarityCoefficients;

namespace Tests
{
    /// <summary>
    /// The Flex N-Grams evaluator as the program runs it: an evaluation in a project file, analysed.
    /// Documents and values are the worked example of the gap catalogue.
    /// </summary>
    public class FlexNGramsTests : IDisposable
    {
        private static readonly Guid FlexTypeId = new Guid("7719A409-DD5D-433A-A47A-D85E7C93030B");

        /// <summary>
        /// D2 and D3 share no word, which is why every row of the theory expects 0 for that pair.
        /// </summary>
        private const string Text1 = "alpha beta gamma alpha beta";
        private const string Text2 = "beta gamma delta";
        private const string Text3 = "alpha alpha alpha";

        private readonly string fileName = Path.Combine(Path.GetTempPath(), "flex-" + Guid.NewGuid().ToString("N") + ".pat");
        private readonly DummyProcessController controller = new DummyProcessController();
        private Project project;
        /// <summary>
        /// Counts up so that each new document gets a distinct Guid: the first field holds the
        /// counter, the rest are zero.
        /// </summary>
        private int nextGuid = 1;

        public FlexNGramsTests()
        {
            // Called before NewEvaluation looks the evaluator up in the process-wide registry.
            MainFormTests.EnsureScanned();
            project = new Project(fileName, controller, true);
        }

        public void Dispose()
        {
            project.Tables.Dispose();
            File.Delete(fileName);
        }

        /// <summary>
        /// n sets both the n-gram size and the window size; AdditionalValueLinkageType is the bound
        /// later shown as "Bound value".
        /// </summary>
        private static FlexNGramsConfiguration Configuration(Linkage linkage, Coefficient coefficient, int n = 1)
        {
            return new FlexNGramsConfiguration
            {
                MinWordLength = 1, NgrammSize = n, WindowSize = n, MinNPerDocument = 1, MinInNDocuments = 1,
                MyLinkageType = linkage, MySimilarityCoefficient = coefficient, AdditionalValueLinkageType = 1,
                TextFilterConfigs = new List<GenericHelpers.TextFilter.TextFilterConfig>(), FilterFileName = string.Empty
            };
        }

        private static string Serialize(FlexNGramsConfiguration configuration)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(FlexNGramsConfiguration)).Serialize(writer, configuration);
                return writer.ToString();
            }
        }

        /// <summary>
        /// A text document as the text converter makes it, added to a group as the program adds it.
        /// </summary>
        private SimpleDocument Add(int group, string title, string text, SimpleDocument existing = null)
        {
            var document = existing;
            if (document == null)
            {
                document = new SimpleDocument { Title = title, DocumentId = new Guid(nextGuid++, 0, 0, new byte[8]) };
                document.Content.Add(text);
                // The number is taken from the project counter, which is then advanced, as the
                // program does for each new document.
                document.DocumentIdInt = project.NextDocumentId;
                project.NextDocumentId++;
            }
            // An existing document is added as is, keeping its Guid and number, so it is the same
            // project document in both groups.
            project.DocumentGroups[group].Add(document);
            return document;
        }

        private SimpleDocument[] AddWorkedExample()
        {
            var documents = new[] { Add(0, "D1", Text1), Add(0, "D2", Text2), Add(0, "D3", Text3) };
            foreach (var document in documents)
                Add(1, null, null, document);
            return documents;
        }

        private Evaluation NewEvaluation(FlexNGramsConfiguration configuration, string title = "Flex")
        {
            var evaluation = new Evaluation(Guid.NewGuid(), title, project);
            project.Evaluations.Add(evaluation);
            evaluation.EvaluatorStorage.EvaluatorParameters =
                new EvaluatorParameters(new PluginParameters(AvailableEvaluators.Instance.Find(FlexTypeId)));
            // With null the evaluation keeps the plug-in's default parameters, which the saving
            // test uses as the unconfigured case.
            if (configuration != null)
                evaluation.EvaluatorStorage.EvaluatorParameters.Parameters = Serialize(configuration);
            return evaluation;
        }

        private Evaluation Analyse(FlexNGramsConfiguration configuration)
        {
            var evaluation = NewEvaluation(configuration);
            // Results and log are read after Evaluate returns.
            evaluation.Evaluate(controller, DummyProgressIndicator.Instance);
            return evaluation;
        }

        private static string[] Log(Evaluation evaluation) => evaluation.Log.Entries.Select(entry => entry.Message).ToArray();

        [Theory]
        [InlineData(Linkage.CompleteLinkageA, Coefficient.Cosine, 1, 0.7746, 1.5492, 0)]
        [InlineData(Linkage.ReducedLinkage, Coefficient.CijOnly, 1, 2, 1, 0)]
        [InlineData(Linkage.CompleteLinkageBC, Coefficient.DssJaccard, 1, 0.625, 0.625, 0)]
        [InlineData(Linkage.WeddingLinkage, Coefficient.Jaccard, 1, 0.3333, 0.3333, 0)]
        [InlineData(Linkage.IntegerLinkage, Coefficient.Sorensen, 2, 0.3333, 0, 0)]
        public void AnalysisStoresTheWorkedExampleSimilarities(Linkage linkage, Coefficient coefficient, int n, double d12, double d13, double d23)
        {
            var d = AddWorkedExample();

            var results = Analyse(Configuration(linkage, coefficient, n)).Results;

            // Compared to 4 decimal places. In the IntegerLinkage row with n = 2, D3's only bigram
            // "alpha alpha" never occurs in D1, so d13 is 0.
            Assert.Equal(d12, results[d[0], d[1]], 4);
            Assert.Equal(d13, results[d[0], d[2]], 4);
            Assert.Equal(d23, results[d[1], d[2]], 4);
            // The reversed pair must give the same value, and a document compared with itself
            // gives 1.
            Assert.Equal(d12, results[d[1], d[0]], 4);
            Assert.Equal(1, results[d[1], d[1]]);
        }

        [Fact]
        public void CorpusFilterRemovesNGramsInTooFewDocuments()
        {
            var d = AddWorkedExample();
            var configuration = Configuration(Linkage.CompleteLinkageA, Coefficient.Cosine);
            // "delta" occurs only in D2; with MinInNDocuments = 2 it is the one n-gram removed,
            // which moves d12 from 0.7746 to 3/√10.
            configuration.MinInNDocuments = 2;

            var evaluation = Analyse(configuration);

            Assert.Equal(3 / Math.Sqrt(10), evaluation.Results[d[0], d[1]], 4);
            Assert.Contains("<1> N-grams have been removed", Log(evaluation));
        }

        /// <summary>
        /// Groups of different documents (each group sorted by title): only the pairs at the same
        /// position are compared.
        /// </summary>
        [Fact]
        public void DiagonalOnlyComparesThePairsAtTheSamePosition()
        {
            var a = new[] { Add(0, "A1", Text1), Add(0, "A2", Text2), Add(0, "A3", Text3) };
            var b = new[] { Add(1, "B1", Text2), Add(1, "B2", Text3), Add(1, "B3", Text1) };
            var configuration = Configuration(Linkage.CompleteLinkageA, Coefficient.CijOnly);
            configuration.OnlyCalculateDiagonalValues = true;

            var results = Analyse(configuration).Results;

            // The pairs are A1–B1 (Text1, Text2), A2–B2 (Text2, Text3) and A3–B3 (Text3, Text1);
            // A2–B2 share no word, hence 0.
            Assert.Equal(new float[] { 3, 0, 6 }, new[] { results[a[0], b[0]], results[a[1], b[1]], results[a[2], b[2]] });
            Assert.Equal(3, results.Count);
            // The pair off the diagonal is absent, not stored as 0.
            Assert.False(results.Contains(a[0], b[1]));
        }

        [Fact]
        public void DocumentWithoutNGramsIsStoredAsZeroAndLogged()
        {
            var d = new[] { Add(0, "D1", Text1), Add(0, "D2", Text2), Add(0, "D3", Text3) };
            var empty = Add(1, "D4", "a b c");
            var configuration = Configuration(Linkage.CompleteLinkageA, Coefficient.Cosine);
            // "a b c" has only one-letter words, so with a minimum length of 2 D4 keeps no n-gram.
            configuration.MinWordLength = 2;

            var evaluation = Analyse(configuration);

            foreach (var document in d)
                Assert.Equal(0, evaluation.Results[document, empty]);
            Assert.Contains("The document <D4> contains no N-Grams!", Log(evaluation));
        }

        /// <summary>
        /// Groups without shared documents: every pair of the percentile pre-pass is computed.
        /// </summary>
        [Fact]
        public void PercentilePrePassComparesDifferentDocuments()
        {
            Add(0, "A1", Text1);
            Add(0, "A2", Text2);
            // B1 is a new document with the same text as A1, not the same object, so the groups
            // share no document.
            Add(1, "B1", Text1);
            var configuration = Configuration(Linkage.CompleteLinkageA, Coefficient.CijOnly);
            configuration.PrintPercentileBeforeEvaluation = true;

            var log = Log(Analyse(configuration));

            // The log must contain no "Object reference" or "NaN" text, and must contain a P(50)
            // line.
            Assert.DoesNotContain(log, line => line.Contains("Object reference"));
            Assert.DoesNotContain(log, line => line.Contains("NaN"));
            Assert.Contains(log, line => line.StartsWith("P(50) = "));
        }

        [Fact]
        public void ParametersSurviveSavingAndReopeningTheProject()
        {
            var configuration = Configuration(Linkage.BoundIntegerLinkage, Coefficient.Kulczynski2, 2);
            configuration.WindowSize = 4;
            configuration.AdditionalValueLinkageType = 3;
            configuration.MinInNDocuments = 2;
            configuration.UserComments = "note";
            // A second evaluation titled "New" with default parameters, whose formatted lines must
            // lack a linkage line.
            var unconfigured = NewEvaluation(null, "New").EvaluatorStorage.EvaluatorParameters.FormattedParameters;
            var parameters = NewEvaluation(configuration).EvaluatorStorage.EvaluatorParameters;
            var expected = parameters.FormattedParameters;

            // The tables are released and the file is reopened; the configured evaluation is found
            // again by its title.
            project.Tables.Dispose();
            project = new Project(fileName, controller, false);
            var reloaded = project.Evaluations.Single(e => e.Title == "Flex").EvaluatorStorage.EvaluatorParameters;

            Assert.DoesNotContain(unconfigured, line => line.StartsWith("Linkage type"));
            Assert.Contains("Linkage type: BoundIntegerLinkage", expected);
            Assert.Contains("Bound value: 3", expected);
            // Both the raw XML and the formatted lines must match what was stored before the
            // reopen.
            Assert.Equal(parameters.Parameters, reloaded.Parameters);
            Assert.Equal(expected, reloaded.FormattedParameters);
        }
    }
}
