/*
 * Computes pairwise similarity between the documents of two groups from the word n-grams they
 * share, for the plugin host's evaluator interfaces. Initialize loads the persisted global
 * settings, checks the diagonal-only mode and can log similarity percentiles from random sample
 * pairs. Execute merges both groups into one list, optionally counts in how many documents each
 * n-gram occurs to build the allowedNgrams set, prefills a MemoryCache of per-document n-gram
 * dictionaries, and then compares every group-0 document with every group-1 document in parallel,
 * storing scores in Results. GetNGramsDocument is the shared path that builds, filters, totals and
 * caches one document's n-gram counts, and Compare turns two of these into a score. allowedNgrams
 * must be set before the cache is filled, because dictionaries built while the set is empty keep
 * all n-grams.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using GenericHelpers;
using GenericHelpers.NGrams;
using GenericHelpers.TextFilter;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Evaluators;
using DalreVia.Plugins.Progress;
using MathNet.Numerics.Statistics;

// ReSharper disable LocalizableElement

namespace FlexNGrams
{
    public class FlexNGramsEvaluator : EvaluatorBase, IInstanceParametrization, IBaseParametrization, IComplexEvaluator, IGlobalParametrization
    {
        /// <summary>
        /// Shared by all instances and seeded from the clock ticks, so each run draws different
        /// sample partners for the percentile estimate in Initialize.
        /// </summary>
        public static Random RandomNumber = new Random((int)DateTime.Now.Ticks);

        protected string ValidatedEvaluationTitle { get; set; }
        protected long TotalElapsedMilliseconds { get; set; }
        private const int DocCacheSizeEstimationLimit = 25;

        /// <summary>
        /// Ids of documents already reported as having no n-grams. Compare throws for such a
        /// document only the first time, then returns 0 without an exception.
        /// </summary>
        private HashSet<string> emptyNGramDocuments = new HashSet<string>();
        /// <summary>
        /// Keys that pass the document-frequency filter. While the set is empty, GetNgramDictionary
        /// keeps every n-gram, so the empty set means no restriction.
        /// </summary>
        private HashSet<string> allowedNgrams = new HashSet<string>();
        private FlexNGramsGlobalConfiguration flexNGramGlobalConfiguration = new FlexNGramsGlobalConfiguration();

        /// <summary>
        /// Serializes progress reporting from the parallel loops in Execute and FillNGramCache.
        /// </summary>
        private readonly object lockObject = new object();
        private readonly object lockObjectEmptyNGramDocuments = new object();
        /// <summary>
        /// Guards the shared corpus dictionary while parallel workers add their document's keys to
        /// it.
        /// </summary>
        private readonly object lockObjectTermFrequencyFiltering = new object();
        /// <summary>
        /// Static, so it is held across all evaluator instances, not only within one.
        /// </summary>
        private static readonly object lockObjectTextFilter = new object();
        private readonly object getNGramsDocumentLockObject = new object();

        /// <summary>
        /// Per-document n-gram dictionaries keyed by the document id in "N" format. It is touched
        /// only when GetNGramsDocument is called with caching enabled, so it can stay null when the
        /// object cache is disabled.
        /// </summary>
        private MemoryCache ngramCache;
        private FlexNGramsConfiguration flexNGramConfiguration;

        /// <summary>
        /// Updated with Interlocked from parallel workers in GetNGramsDocument and reset by
        /// FillNGramCache.
        /// </summary>
        private long cacheHits;
        private long cacheMisses;
        private float averageSimilarityValue;
        private float thresholdValueAtPercentile;

      
        /// <summary>
        /// A cacheMemoryLimitMegabytes of 0 leaves the size limit to MemoryCache's own default.
        /// Entries are trimmed once physical memory use passes 80 percent, checked every 30
        /// seconds, so a cached dictionary can disappear and is then rebuilt on the next miss.
        /// </summary>
        private void InitNGramCache()
        {
            ngramCache = new MemoryCache("myCache",
                new NameValueCollection { { "cacheMemoryLimitMegabytes", "0" }, 
                    {"physicalMemoryLimitPercentage", "80"}, {"pollingInterval", "00:00:30" } } );
        }
        

        /// <summary>
        /// A new Guid object is created on each call, but it always carries the same value, so the
        /// evaluator type keeps one fixed identity.
        /// </summary>
        public override Guid TypeId => new Guid("7719A409-DD5D-433A-A47A-D85E7C93030B");

        public override string Title => Properties.Resources.FlexNGramsEvaluator_Flex_N_Grams_analysis;

        public override string Description => Properties.Resources.FlexNGramsEvaluator_A_flexible_N_gram_analysis;

        public override bool HasSymmetricResults => true;

        /// <summary>
        /// Runs before Execute. Order matters: settings are read first, the diagonal check needs
        /// flexNGramConfiguration already set through Parameters or Configure, and allowedNgrams is
        /// reset before any sampling so that sampled comparisons use unrestricted n-grams.
        /// </summary>
        public override void Initialize(IProcessController processController)
        {
            // Do costly initialization here!!
            processController.Log.Write(Properties.Resources.Global_Initialization_started);
            processController.Progress.Report(0, Properties.Resources.Global_Initialization_started);

            ReadGlobalConfiguration();
            if (!CheckGlobalConfig(true))
            {
                GlobalConfiguration();
            }

            if (!CheckGlobalConfig(true))
            {
                processController.Log.Write(Properties.Resources.FlexNGramsEvaluator_The_global_configuration_of_the_Flex_N_Grams_evaluator_is_invalid_);
                throw new Exception(Properties.Resources.FlexNGramsEvaluator_The_global_configuration_of_the_Flex_N_Grams_evaluator_is_invalid_);
            }

            // With the global DisableCache setting on, the base class Cache is emptied at every
            // initialization.
            if (flexNGramGlobalConfiguration.DisableCache)
            {
                Cache.Clear();
            }

            // In diagonal mode document i of group 0 is compared only with document i of group 1.
            // The groups must therefore have the same size, otherwise initialization fails with a
            // logged exception.
            if (flexNGramConfiguration.OnlyCalculateDiagonalValues)
            {
                processController.Log.Write(Properties.Resources.FlexNGramsEvaluator_Only_the_values_on_the_diagonal_are_calculated__);
                processController.Progress.Report(0);
                if (DocumentGroups[0].Count() != DocumentGroups[1].Count())
                {
                    processController.Log.Write(Properties.Resources.FlexNGramsEvaluator_The_number_of_documents_in_the_document_groups_differ___);
                    throw new Exception(Properties.Resources.FlexNGramsEvaluator_The_number_of_documents_in_the_document_groups_differ___);
                }
            }

            // Clears earlier results so that the Results.Contains check in Execute does not skip
            // pairs left over from a previous run.
            Results.Clear();
            allowedNgrams = new HashSet<string>();

            // Samples one comparison per group-0 document against a randomly chosen group-1
            // document. The similarity values are collected so that their mean and percentiles can
            // be logged before the full evaluation runs.
            if (flexNGramConfiguration.PrintPercentileBeforeEvaluation)
            {
                processController.Log.Write(Properties.Resources.FlexNGramsEvaluator_Calculation_of_the_approximate_percentiles_);
                processController.Progress.Report(0);

                var options = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount };
                var count = Count(DocumentGroups[0]);
                var countB = Count(DocumentGroups[1]);
                var documentIdx = 0;
                var thresholdResults = new List<float>();
                // Create the N-gram cache that Compare reads.
                InitNGramCache();
                // A CancelException thrown inside the body ends Parallel.For. Other exceptions
                // from Compare are logged and the sample is dropped, so the list can hold fewer
                // values than there are group-0 documents.
                Parallel.For(0, count, options,
                    (x, state) =>
                    {
                        Interlocked.Increment(ref documentIdx);
                        var documentA = DocumentGroups[0].ElementAt(x);
                        // Upper bound countB is exclusive in Random.Next, so any index from 0 to
                        // countB-1 can be drawn.
                        var documentB = DocumentGroups[1].ElementAt(RandomNumber.Next(0, countB));
                        if (processController.CancellationPending)
                        {
                            throw new CancelException();
                        }

                        // documentIdx is incremented with Interlocked before this read, so the
                        // percentage grows across threads. With 200 documents, the 50th increment
                        // reports (int)(50/200f*100) = 25.
                        var progress = (int)(documentIdx / (float)count * 100);
                        processController.Progress.Report(progress, "Berechnung der ungefähren Perzentile...");
                        try
                        {
                            var similarityValue = Compare(documentA, documentB);
                            // The list is not thread-safe, so additions from parallel workers are
                            // locked on the list itself.
                            lock (thresholdResults)
                            {
                                thresholdResults.Add(similarityValue);
                            }
                        }
                        catch (Exception ex)
                        {
                            processController.Log.Write(ex.Message);
                        }
                    });
                // The mean is sum divided by count of the collected samples. The percentile calls
                // that follow use MathNet's Statistics.Percentile on the same list.
                var averageSimilarityValue = thresholdResults.Sum() / thresholdResults.Count;
                processController.Log.Write($"Durchschnittlicher Ähnlichkeitswert = {averageSimilarityValue:F5}");
                processController.Log.Write(
                   $"Perzentile(25) = {Statistics.Percentile(thresholdResults, 25):F5}, Perzentile(50) = {Statistics.Percentile(thresholdResults, 50):F5}, Perzentile(75) = {Statistics.Percentile(thresholdResults, 75):F5}");
                // Logs every integer percentile from 1 to 99, one line each, to show the spread of
                // sample similarities.
                for (var i = 1; i < 100; i++)
                {
                    processController.Log.Write($"P({i:N0}) = {Statistics.Percentile(thresholdResults, i):F5}.");
                }
            }
             processController.Progress.Report(100);
        }

        /// <summary>
        /// Replaces the n-gram cache with an empty one so that the cached dictionaries can be
        /// reclaimed before the forced collection.
        /// </summary>
        public override void Destruct(IProcessController processController)
        {
            // Do cleanup here!!
            ngramCache = new MemoryCache("emptyCache", null);
            GC.Collect();
            processController.Progress.Report(100);
        }

        /// <summary>
        /// Builds readable lines for display: the global cache and dump flags come first, then the
        /// per-evaluation settings. The extra bound and gamma values are added only for the linkage
        /// or coefficient that reads them.
        /// </summary>
        public string[] FormattedParameters
        {
            get
            {
                var lines = new List<string>();
                if (!flexNGramGlobalConfiguration.DisableFlexNGramObjectCache)
                {
                    lines.Add(Properties.Resources.FlexNGramsEvaluator_Flex_N_Gramme_object_cache_is_active);
                }
                if (flexNGramGlobalConfiguration.DumpNGrams)
                {
                    lines.Add(flexNGramGlobalConfiguration.DumpNGramsAddDocumentTitleColumn ? Properties.Resources.FlexNGramsEvaluator_Flex_N_grams_are_written_with_document_titles_  : Properties.Resources.FlexNGramsEvaluator_Flex_N_grams_are_written_);
                }
                // Without a configuration only the global lines are returned, so this property
                // works even before Parameters or Configure have set one.
                if (flexNGramConfiguration == null)
                    return lines.ToArray();
                lines.Add(Properties.Resources.FlexNGramsEvaluator_Minimum_word_length + @": " + flexNGramConfiguration.MinWordLength);
                lines.Add(Properties.Resources.FlexNGramsEvaluator_Flex_N_gram_size + @": " + flexNGramConfiguration.NgrammSize);
                lines.Add(Properties.Resources.FlexNGramsEvaluator_Window_size + @": " + flexNGramConfiguration.WindowSize);
                lines.Add(Properties.Resources.FlexNGramsEvaluator_Linkage_type + @": " + flexNGramConfiguration.MyLinkageType);
                if (flexNGramConfiguration.MyLinkageType == FlexNGramsConfiguration.LinkageTypes.BoundIntegerLinkage)
                {
                    lines.Add(@"Bound value: " + flexNGramConfiguration.AdditionalValueLinkageType);
                }
                lines.Add(Properties.Resources.FlexNGramsEvaluator_Similarity_coefficient + @": " + flexNGramConfiguration.MySimilarityCoefficient);
                if (flexNGramConfiguration.MySimilarityCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion)
                {
                    lines.Add(Properties.Resources.FlexNGramsEvaluator_Gamma + @": " + flexNGramConfiguration.AdditionalValueSimilarityCoefficient);
                }

                // UseLevenshtein is nullable, so the maximum cost line appears only when the flag
                // is set and true.
                if (flexNGramConfiguration.UseLevenshtein != null && (bool)flexNGramConfiguration.UseLevenshtein == true)
                {
                    lines.Add(string.Format(Properties.Resources.FlexNGramsEvaluator_Levenshtein_with_maximum_cost_of__X__is_used, flexNGramConfiguration.LevenshteinMaximumCosts));
                }

                if (!string.IsNullOrEmpty(flexNGramConfiguration.UserComments))
                {
                    lines.Add(flexNGramConfiguration.UserComments);
                }

                return lines.ToArray();
            }
        }

        /// <summary>
        /// Settings are re-read first so the dialog starts from the persisted values. They are
        /// written back only after OK, and cancel returns without saving.
        /// </summary>
        public void GlobalConfiguration()
        {
            ReadGlobalConfiguration();

            using (var dialog = new FlexNGramsGlobalConfigurationForm())
            {
                dialog.FlexNGramGlobalConfig = flexNGramGlobalConfiguration;
                // The dialog reopens while it reports a configuration error, so an invalid global
                // configuration is never taken over.
                do
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;
                } while (dialog.GlobalConfigurationError);

                flexNGramGlobalConfiguration = dialog.FlexNGramGlobalConfig;
            }

            WriteGlobalParameters();
        }

        /// <summary>
        /// Copies the persisted application settings into the in-memory global configuration that
        /// the rest of the evaluator reads.
        /// </summary>
        private void ReadGlobalConfiguration()
        {
            // The settings Upgrade runs once. The flag is then cleared and saved, so later reads
            // skip it.
            if (Properties.Settings.Default.CallUpgrade)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.CallUpgrade = false;
                Properties.Settings.Default.Save();
            }

            flexNGramGlobalConfiguration.DumpNGrams = Properties.Settings.Default.DumpNGrams;
            flexNGramGlobalConfiguration.DumpNGramsAddDocumentTitleColumn = Properties.Settings.Default.DumpNGramsAddDocumentTitleColumn;
            flexNGramGlobalConfiguration.DumpNGramCorpus = Properties.Settings.Default.DumpNGramCorpus;
            flexNGramGlobalConfiguration.DisableCache = Properties.Settings.Default.DisableCache;
            flexNGramGlobalConfiguration.DisableFlexNGramObjectCache = Properties.Settings.Default.DisableFlexNGramObjectCache;
            flexNGramGlobalConfiguration.CompressCache = Properties.Settings.Default.CompressCache;
        }

        private static bool CheckGlobalConfig(bool showMessageBox)
        {
            return true;

        }

        /// <summary>
        /// Mirror of ReadGlobalConfiguration. It copies each global field back to the settings and
        /// saves them to disk.
        /// </summary>
        private void WriteGlobalParameters()
        {
            Properties.Settings.Default.DumpNGrams = flexNGramGlobalConfiguration.DumpNGrams;
            Properties.Settings.Default.DumpNGramsAddDocumentTitleColumn = flexNGramGlobalConfiguration.DumpNGramsAddDocumentTitleColumn;
            Properties.Settings.Default.DumpNGramCorpus = flexNGramGlobalConfiguration.DumpNGramCorpus;
            Properties.Settings.Default.DisableCache = flexNGramGlobalConfiguration.DisableCache;
            Properties.Settings.Default.DisableFlexNGramObjectCache = flexNGramGlobalConfiguration.DisableFlexNGramObjectCache;
            Properties.Settings.Default.CompressCache = flexNGramGlobalConfiguration.CompressCache;

            Properties.Settings.Default.Save();
        }
        
        /// <summary>
        /// Shortcuts into flexNGramConfiguration. They throw if no configuration has been set.
        /// </summary>
        private int MinWordLength => flexNGramConfiguration.MinWordLength;
        private int WindowSize => flexNGramConfiguration.WindowSize;
        private int NgrammSize => flexNGramConfiguration.NgrammSize;
        

        /// <summary>
        /// The evaluation configuration as XML produced by XmlSerializer. The getter returns an
        /// empty string when no configuration is set.
        /// </summary>
        public string Parameters {
            get {
                if (flexNGramConfiguration == null) {
                    return string.Empty;
                }
                var serializer = new XmlSerializer(typeof(FlexNGramsConfiguration));
                using (StringWriter textWriter = new StringWriter()) {
                    serializer.Serialize(textWriter, flexNGramConfiguration);
                    textWriter.Flush();
                    return textWriter.ToString();
                };
            }
            // A null value leaves the current configuration unchanged. Any deserialization failure
            // sets it to null, so callers must handle a missing configuration after an invalid
            // string.
            set {
                var serializer = new XmlSerializer(typeof(FlexNGramsConfiguration));
                try {
                    if (value!=null) {
                        using (var reader = new StringReader(value)) {
                            flexNGramConfiguration = (FlexNGramsConfiguration)serializer.Deserialize(
                             reader);
                            reader.Close();
                            // A missing FilterFileName element deserializes as null. It is
                            // normalized to an empty string so later string use does not meet
                            // null.
                            if (flexNGramConfiguration.FilterFileName == null) {
                                flexNGramConfiguration.FilterFileName = string.Empty;
                            }
                        }
                    }
                } catch {
                    flexNGramConfiguration = null;
                }
            }
        }

        /// <summary>
        /// Returns false on cancel and keeps the previous configuration. On OK the dialog's
        /// configuration replaces the current one.
        /// </summary>
        public bool Configure(IProject project)
        {
            using (var dialog = new FlexNGramsConfigurationForm())
            {
                dialog.Configuration = flexNGramConfiguration;
                // The configuration dialog reopens until it reports no error or the user cancels.
                do
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return false;
                } while (dialog.ConfigurationError);
                flexNGramConfiguration = dialog.Configuration;
            }

            return true;
        }

        private static int Count(IEnumerable<IReadOnlyDocument> documents)
        {
            return documents.Count();
        }

        /// <summary>
        /// Main evaluation pass. It merges the groups, optionally builds the document-frequency
        /// corpus that fills allowedNgrams, optionally prefills the n-gram cache, and then scores
        /// every pair in parallel into Results. Progress and timing are logged along the way.
        /// </summary>
        public void Execute(IProcessController processController)
        {

            var documentIdx = 0;
            long discardedResults = 0;
            // Scores below the absolute threshold are dropped only for the linkage and coefficient
            // combinations that CanDiscardThresholdValue allows.
            var canDiscardResults =
                CanDiscardThresholdValue(flexNGramConfiguration.MyLinkageType, flexNGramConfiguration.MySimilarityCoefficient);

            var options = new ParallelOptions();
            var numDocsInGroup0 = Count(DocumentGroups[0]);
            var numDocsInGroup1 = Count(DocumentGroups[1]);
            var maxC = Math.Max(numDocsInGroup0, numDocsInGroup1);
            var diffC = maxC - Math.Min(numDocsInGroup0, numDocsInGroup1);
            // Progress denominator. For example, groups of 10 and 4 give maxC=10 and diffC=6, so
            // 10*11 - 6*7 = 68. An empty group makes maxC equal diffC and gives maxC*(maxC+1).
            var documentComparisons = maxC == diffC ? maxC * (maxC + 1) : maxC * (maxC + 1) - diffC * (diffC + 1);
            // In diagonal mode only one comparison per group-0 document is made, so progress is
            // measured against the group-0 count.
            if (flexNGramConfiguration.OnlyCalculateDiagonalValues)
            {
                documentComparisons = numDocsInGroup0;
            }

            // Create list wich only contains the union of documents
            var allDocuments = new List<IReadOnlyDocument>(DocumentGroups[0]);
            // A group-1 document is added only if no equal document is already in the list, so a
            // document present in both groups is processed once for the corpus and the cache.
            foreach (var document in DocumentGroups[1])
            {
                if (allDocuments.Find(doc => Equals(doc, document) || doc != null && doc.Equals(document)) == null)
                {
                    allDocuments.Add(document);
                }
            }

            var stopWatchTotal = new Stopwatch();
            stopWatchTotal.Start();

            // Create Corpus
            if (flexNGramConfiguration.MinInNDocuments > 1 || flexNGramConfiguration.MaxInNDocuments > 0)
            {
                // Runs only when a minimum document count above 1 or a maximum above 0 is
                // configured. Each n-gram's value in the corpus becomes the number of documents
                // that contain it.
                processController.Progress.Report(Properties.Resources.FlexNGramsEvaluator_Creating_a_corpus_to_perform_filtering_using_document_frequency___);
                processController.Log.Write(Properties.Resources.FlexNGramsEvaluator_Creating_a_corpus_to_perform_filtering_using_document_frequency___);

                // Corpus building is capped at 8 workers, or fewer when the machine has fewer
                // processors.
                options.MaxDegreeOfParallelism = Environment.ProcessorCount > 8
                    ? 8
                    : Environment.ProcessorCount;

                var corpus = new Dictionary<string, int>();

                Parallel.ForEach(allDocuments, options, document =>
                {
                    // Caching is disabled here on purpose: allowedNgrams is still empty, so these
                    // dictionaries are unrestricted and must not be reused for the comparisons.
                    // The text filter, recurrence and per-document frequency filters still apply.
                    var nGramDictionaryPerDocument = GetNGramsDocument(document, true, false).NGramDictionary;
                    lock (lockObjectTermFrequencyFiltering)
                    {
                        // Each distinct key adds 1, whatever its count inside the document. An
                        // n-gram found in 3 documents ends with corpus value 3.
                        foreach (var dictionaryItem in nGramDictionaryPerDocument)
                        {
                            if (corpus.ContainsKey(dictionaryItem.Key))
                            {
                                corpus[dictionaryItem.Key] += 1;
                            }
                            else
                            {
                                corpus.Add(dictionaryItem.Key, 1);
                            }
                        }
                    }
                });
                // From now on GetNgramDictionary keeps only these keys. For example,
                // MinInNDocuments 2 with MaxInNDocuments 0 drops every n-gram that occurs in only
                // one document.
                allowedNgrams = GetAllowedNGrams(ref corpus, flexNGramConfiguration.MinInNDocuments,
                    flexNGramConfiguration.MaxInNDocuments);

                if (flexNGramGlobalConfiguration.DumpNGramCorpus)
                {
                    // The corpus file goes into the directory part of the project title, named
                    // after the evaluation title with invalid file-name characters replaced.
                    var fileName = Path.Combine(Path.GetDirectoryName(Project.Title), "Corpus_" + ValidateProjectTitle + ".csv");
                    processController.Progress.Report(string.Format(Properties.Resources.FlexNGramsEvaluator_Writing_corpus_to_____, fileName));
                    processController.Log.Write(string.Format(Properties.Resources.FlexNGramsEvaluator_Writing_corpus_to_____, fileName));
                    DumpNGramCorpus(corpus, allowedNgrams, fileName);
                }

                processController.Log.Write(string.Format(Properties.Resources.FlexNGramsEvaluator_Preparation_for_filtering_by_document_frequency_completed_in__0__ms_, stopWatchTotal.PrettyFormat()));
                // The difference between corpus size and allowed set size is the number of n-grams
                // the document-frequency filter removed.
                if (corpus.Count > allowedNgrams.Count)
                {
                    processController.Log.Write(string.Format(Properties.Resources.FlexNGramsEvaluator__0__N_grams_have_been_removed_, (corpus.Count - allowedNgrams.Count)));
                }

                corpus.Clear();
            }

            // Preparing Cache
            stopWatchTotal.Restart();
            // Prefilling builds every document's dictionary once, with the allowedNgrams
            // restriction now in force, so that the pairwise loop reads from the cache instead of
            // rebuilding.
            if (!flexNGramGlobalConfiguration.DisableFlexNGramObjectCache)
            {
                processController.Progress.Report(Properties.Resources.FlexNGramsEvaluator_Creating_N_Gramme_cache_of_all_documents___);

                processController.Log.Write(Properties.Resources.FlexNGramsEvaluator_Creating_N_Gramme_cache_of_all_documents___);
                FillNGramCache(processController, allDocuments);
                processController.Log.Write(string.Format(Properties.Resources.FlexNGramsEvaluator_Cache_set_up_in__X_, stopWatchTotal.PrettyFormat()));
            }

            stopWatchTotal.Restart();
            // The comparison loop uses every processor, unlike the corpus and cache steps, which
            // are capped at 8.
            options.MaxDegreeOfParallelism = Environment.ProcessorCount;
            Parallel.For(0, numDocsInGroup0, options,
                (y) =>
                {
                    // documentIdy counts group-1 documents from 1, so in diagonal mode the pair
                    // with y+1 == documentIdy is the matching index.
                    var documentIdy = 0;
                    var documentA = DocumentGroups[0].ElementAt(y);

                
                    foreach (var documentB in DocumentGroups[1])
                    {
                        documentIdy++;
                        // In diagonal mode every non-matching pair is counted as discarded and
                        // skipped before any cancellation check or comparison.
                        if (flexNGramConfiguration.OnlyCalculateDiagonalValues && (y + 1 != documentIdy))
                        {
                            Interlocked.Increment(ref discardedResults);
                            continue;
                        }

                        if (processController.CancellationPending)
                            throw new CancelException();
                        
                        Interlocked.Increment(ref documentIdx);
                        // A pair that already has a result is skipped, but it still counts toward
                        // progress because documentIdx was already incremented.
                        if (Results.Contains(documentA, documentB))
                            continue;
                        lock (lockObject)
                        {
                            // The guard keeps the reported percentage at or below 100 when the
                            // counter passes the estimated total. The decimal division then gives
                            // the exact percentage.
                            if (documentIdx * 100 / documentComparisons <= 100)
                                processController.Progress.Report((int)(documentIdx * 100M / documentComparisons),
                                    documentA.Title + " x " + documentB.Title);
                        }
           
                        try
                        {
                            var similarityValue = Compare(documentA, documentB);
                            // With discarding allowed and a threshold of 0.1, a similarity of 0.05
                            // is counted as discarded and gets no entry in Results.
                            if (canDiscardResults && (similarityValue < (double)flexNGramConfiguration.SimilarityCalculationThresholdAbsoluteValue))
                            {
                                Interlocked.Increment(ref discardedResults);
                                continue;
                            }
                            // Results is shared by all workers, so each write is locked.
                            lock (Results)
                            {
                                Results[documentA, documentB] = similarityValue;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The message match only works while it is built from the same
                            // resource format as the exception thrown in Compare. On that first
                            // empty-document failure the pair is stored as 0. Later pairs with
                            // that document return 0 from Compare through the normal path.
                            if (ex.Message == string.Format(Properties.Resources.FlexNGramsEvaluator_The_document__X__contains_no_N_grams_, documentA.Title)
                                || ex.Message == string.Format(Properties.Resources.FlexNGramsEvaluator_The_document__X__contains_no_N_grams_, documentB.Title))
                            {
                                lock (Results)
                                {
                                    Results[documentA, documentB] = 0f;
                                }
                            }
                            processController.Log.Write(ex.Message);
                        }
                    }
                });
            // The cache is disposed after the pass, so later cached lookups need a new cache from
            // InitNGramCache.
            ngramCache?.Dispose();

            // Undoes the BelowNormal priority that FillNGramCache set on this thread.
            Thread.CurrentThread.Priority = ThreadPriority.Normal;
            processController.Log.Write(string.Format(Properties.Resources.FlexNGramsEvaluator_Execute_finishes_in__X_, stopWatchTotal.PrettyFormat()));
        }

        /// <summary>
        /// Replaces the cache with a fresh one, resets the hit and miss counters and builds every
        /// document's dictionary in parallel. It runs only when the object cache is enabled, so
        /// each call below adds its entry.
        /// </summary>
        private void FillNGramCache(IProcessController processController, List<IReadOnlyDocument> allDocuments)
        {
            int cacheCounter = 0;
            var cacheCounterMarker = 0;
            var allDocumentsCount = allDocuments.Count();

            cacheHits = 0;
            cacheMisses = 0;
            InitNGramCache();

            // The calling thread's priority is lowered here and set back to Normal at the end of
            // Execute.
            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;

            var options = new ParallelOptions();
            if (Environment.ProcessorCount > 8)
            {
                options.MaxDegreeOfParallelism = 8;
            }
            else
            {
                options.MaxDegreeOfParallelism = Environment.ProcessorCount;
            }

            // Progress is reported in roughly 1 percent steps. With 250 documents, updateMarker is
            // 2, so a report is made once more than 2 documents have been done since the last one.
            var updateMarker = allDocumentsCount / 100;

            Parallel.ForEach(allDocuments, options, document =>
            {
                if (processController.CancellationPending)
                {
                    throw new CancelException();
                }
                cacheCounter++;
                GetNGramsDocument(document, flexNGramGlobalConfiguration.DisableFlexNGramObjectCache, flexNGramGlobalConfiguration.CompressCache);
                lock (lockObject)
                {
                    if ((cacheCounter * 100 / allDocumentsCount <= 100) && (cacheCounter - cacheCounterMarker) > updateMarker)
                    {
                        processController.Progress.Report( cacheCounter * 100 / allDocumentsCount);
                        cacheCounterMarker = cacheCounter;
                    }
                }
            });
        }

        /// <summary>
        /// Scores two documents in two steps. First the shared n-grams are counted into CountIj,
        /// CountIinJ and CountJinI according to the linkage type. Then these counts and the two
        /// total n-gram counts are combined by the chosen coefficient. Identical document ids score
        /// 1 without building any n-grams.
        /// </summary>
        public float Compare(IReadOnlyDocument documentA, IReadOnlyDocument documentB)
        {
            // Early detection of exact match
            if (documentA.DocumentId.Equals(documentB.DocumentId))
                return 1f;
            // Diagonal mode or a disabled object cache bypasses ngramCache entirely, both for
            // reading and for adding.
            var nGramDocumentA = GetNGramsDocument(documentA, (flexNGramGlobalConfiguration.DisableFlexNGramObjectCache || flexNGramConfiguration.OnlyCalculateDiagonalValues), flexNGramGlobalConfiguration.CompressCache);
            var nGramDocumentB = GetNGramsDocument(documentB, (flexNGramGlobalConfiguration.DisableFlexNGramObjectCache || flexNGramConfiguration.OnlyCalculateDiagonalValues), flexNGramGlobalConfiguration.CompressCache);
            var nGramDictA = nGramDocumentA.NGramDictionary;
            var totalNGramCountA = nGramDocumentA.TotalNgramCount;
            var nGramDictB = nGramDocumentB.NGramDictionary;
            var totalNGramCountB = nGramDocumentB.TotalNgramCount;

            // An empty dictionary or a zero total makes the coefficients undefined. The document
            // is reported once by exception and afterwards scores 0.
            if ((nGramDictA.Count == 0) || (totalNGramCountA == 0))
            {
                lock (lockObjectEmptyNGramDocuments)
                {
                    // The set is checked and updated inside one lock so that only one thread
                    // throws the first report for a document.
                    if (!emptyNGramDocuments.Contains(documentA.DocumentId.ToString()))
                    {
                        emptyNGramDocuments.Add(documentA.DocumentId.ToString());
                        throw new ArgumentException(string.Format(Properties.Resources.FlexNGramsEvaluator_The_document__X__contains_no_N_grams_, documentA.Title));
                    }
                }
                return 0;
            }
            if ((nGramDictB.Count == 0) || (totalNGramCountB == 0))
            {
                lock (lockObjectEmptyNGramDocuments)
                {
                    if (!emptyNGramDocuments.Contains(documentB.DocumentId.ToString()))
                    {
                        emptyNGramDocuments.Add(documentB.DocumentId.ToString());
                        throw new ArgumentException(string.Format(Properties.Resources.FlexNGramsEvaluator_The_document__X__contains_no_N_grams_, documentB.Title));
                    }
                }
                return 0;
            }

            // Worked example used below: A = {"a b":2, "b c":1} with total 3, B = {"a b":1, "c
            // d":3} with total 4. The only shared key is "a b", with b=2 in A and aInB=1 in B.
            var similarity = 0f;
            var similarityElements = new FlexNGramsStatusObject();
            //1. Zählen der gemeinsamen N-Gramme in documentA und documentB nach Kategorien entsprechend der angegebenen Linkage
            foreach (var nGramCountRowA in nGramDictA)
            {
                // Only keys present in both documents contribute. Keys found only in A or only in
                // B affect the score only through the totals.
                if (nGramDictB.TryGetValue(nGramCountRowA.Key, out var aInB))
                {
                    long b = nGramCountRowA.Value; //Häufigkeit von Wort a in Dokument A
                    switch (flexNGramConfiguration.MyLinkageType)
                    {
                        case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageA:
                        case FlexNGramsConfiguration.LinkageTypes.IntegerLinkage:
                            // Product of the two counts. In the example CountIj = 2*1 = 2.
                            similarityElements.CountIj += b * aInB;
                            break;
                        case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageBC:
                            // Each document's own count of the shared key is kept separately, and
                            // CountIj gets their sum. The example gives CountIinJ=2, CountJinI=1,
                            // CountIj=3.
                            similarityElements.CountIinJ += b;
                            similarityElements.CountJinI += aInB;
                            similarityElements.CountIj += b + aInB;
                            break;
                        case FlexNGramsConfiguration.LinkageTypes.ReducedLinkage:
                            // Counts shared distinct keys only, ignoring frequencies. The example
                            // gives 1 for all three counters.
                            similarityElements.CountIj += 1;
                            similarityElements.CountIinJ += 1;
                            similarityElements.CountJinI += 1;
                            break;
                        case FlexNGramsConfiguration.LinkageTypes.WeddingLinkage:
                            // Takes the smaller of the two counts. The example gives min(2,1) = 1.
                            similarityElements.CountIj += Math.Min(b, aInB);
                            break;
                        case FlexNGramsConfiguration.LinkageTypes.BoundIntegerLinkage:
                            // Both counts are capped at the configured bound before multiplying.
                            // With a bound of 1 the example gives 1*1 = 1.
                            similarityElements.CountIj += (Math.Min(b, (long)flexNGramConfiguration.AdditionalValueLinkageType) * Math.Min(aInB, (long)flexNGramConfiguration.AdditionalValueLinkageType));
                            break;
                    }
                }
            }

            //2. Ermittlung des N-Gramm-Ähnlichkeitswerts, abhängig vom gewählten Ähnlichkeitskoeffizienten
            switch (flexNGramConfiguration.MySimilarityCoefficient)
            {
                // Example with complete linkage A: 2 / (3+4-2) = 0.4.
                case FlexNGramsConfiguration.SimilarityCoefficients.Jaccard:
                    //Jaccard: Cij/(a+b-Cij)
                    similarity = (float)similarityElements.CountIj / (float)(totalNGramCountA + totalNGramCountB - similarityElements.CountIj);
                    break;
                // Example: 2*2 / (3+4) ≈ 0.571.
                case FlexNGramsConfiguration.SimilarityCoefficients.Sorensen:
                    //Sorensen: 2Cij/(a+b)
                    similarity = (float)(2 * similarityElements.CountIj) / (totalNGramCountA + totalNGramCountB);
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.SokalAndSneath2:
                    //Sokal&Sneath2, "mit 2 multipliziert", d.h. Nachkommaverlust wird vermieden: Cij/(2(a + b) - 3Cij)
                    similarity = (float)similarityElements.CountIj / (float)((2 * (totalNGramCountA + totalNGramCountB)) - (3 * similarityElements.CountIj));
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski1:
                    //Kulczynski1: Cij/(a+b-2Cij)
                    similarity = (float)similarityElements.CountIj / (float)(totalNGramCountA + totalNGramCountB - (2 * similarityElements.CountIj));
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski2:
                    //Kulczynski2: (Cij/a+Cij/b)/2
                    similarity = ((float)similarityElements.CountIj / (float)totalNGramCountA + (float)similarityElements.CountIj / (float)totalNGramCountB) / 2.0f;
                    break;
                // The product of the totals is formed in long arithmetic before the square root.
                // Example: 2 / sqrt(12) ≈ 0.577.
                case FlexNGramsConfiguration.SimilarityCoefficients.Cosine:
                    //Cosine: Cij/(a*b)^0,5
                    similarity = (float)(similarityElements.CountIj / Math.Sqrt((double)(totalNGramCountA * totalNGramCountB)));
                    break;
                // Taking the smaller of the two ratios equals CountIj divided by the larger total.
                // Example: min(2/3, 2/4) = 0.5.
                case FlexNGramsConfiguration.SimilarityCoefficients.Inclusion:
                    //Inclusion: Cij/min(a,b)
                    similarity = Math.Min((float)similarityElements.CountIj / totalNGramCountA, (float)similarityElements.CountIj / totalNGramCountB);
                    break;
                // Taking the larger ratio equals CountIj divided by the smaller total. Example:
                // max(2/3, 2/4) ≈ 0.667.
                case FlexNGramsConfiguration.SimilarityCoefficients.AnchorInclusion:
                    //Maximal Cij/min(a,b)
                    similarity = Math.Max((float)similarityElements.CountIj / (float)totalNGramCountA, (float)similarityElements.CountIj / (float)totalNGramCountB);
                    break;
                // Uses the per-document shared counts. With complete linkage BC the example gives
                // (2+1) / 7 ≈ 0.429.
                case FlexNGramsConfiguration.SimilarityCoefficients.DssJaccard:
                    //DSS-Jaccard: (CiinJ + CJinI) / (a + b)
                    similarity = ((float)similarityElements.CountIinJ + (float)similarityElements.CountJinI) / (float)(totalNGramCountA + totalNGramCountB);
                    break;
                // The larger of A's shared share and B's shared share. The example gives max(2/3,
                // 1/4) ≈ 0.667.
                case FlexNGramsConfiguration.SimilarityCoefficients.DssInclusion:
                    // DSS-Inclusion: MAX(CiinJ/a, CJinI,b)
                    similarity = Math.Max((float)similarityElements.CountIinJ / (float)totalNGramCountA, (float)similarityElements.CountJinI / (float)totalNGramCountB);
                    break;
                // The larger shared count divided by the smaller total. The example gives max(2,1)
                // / min(3,4) ≈ 0.667.
                case FlexNGramsConfiguration.SimilarityCoefficients.DssInclusionEx:
                    // DSS-Inclusion-Erweiterung: MAX(CiinJ, CJinI) / min(a,b)
                    similarity = (float)Math.Max(similarityElements.CountIinJ, similarityElements.CountJinI) /
                                 Math.Min(totalNGramCountA, totalNGramCountB);
                    break;
                // The gamma value weights A's share and 1 - gamma weights B's. With gamma 0.5 and
                // both shares 1, the result is -1 + 1 + 1 = 1.
                case FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion:
                    // DSS-Gamma-Inclusion: -1 + ((CiinJ/a)^GAMMA + (CJinI/b)^(1 - GAMMA))
                    similarity = (float)(-1.0 + (Math.Pow(similarityElements.CountIinJ / (float)totalNGramCountA, (double)flexNGramConfiguration.AdditionalValueSimilarityCoefficient) +
                                                 Math.Pow(similarityElements.CountJinI / (float)totalNGramCountB,
                                                     (double)(1.0M - flexNGramConfiguration.AdditionalValueSimilarityCoefficient))));
                    break;
                // Returns the raw shared count, so the value is not bounded by 1.
                case FlexNGramsConfiguration.SimilarityCoefficients.CijOnly:
                    //Cij for Debugging
                    similarity = similarityElements.CountIj;
                    break;
            }
            return (similarity);
        }

        /// <summary>
        /// Returns false for complete linkage A, integer or bound integer linkage combined with
        /// Jaccard, Sokal and Sneath 2 or Kulczynski 1. It also returns false for complete linkage
        /// BC, reduced or wedding linkage combined with DSS gamma inclusion. Every other
        /// combination returns true.
        /// </summary>
        private static bool CanDiscardThresholdValue(
            FlexNGramsConfiguration.LinkageTypes configurationMyLinkageType,
            FlexNGramsConfiguration.SimilarityCoefficients configurationMySimilarityCoefficient)
        {
            if (configurationMyLinkageType == FlexNGramsConfiguration.LinkageTypes.CompleteLinkageA 
                || configurationMyLinkageType == FlexNGramsConfiguration.LinkageTypes.IntegerLinkage 
                || configurationMyLinkageType == FlexNGramsConfiguration.LinkageTypes.BoundIntegerLinkage)
            {
                if (configurationMySimilarityCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.Jaccard ||
                    configurationMySimilarityCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.SokalAndSneath2 ||
                    configurationMySimilarityCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski1)
                {
                    return false;
                }
            }
            if (configurationMyLinkageType == FlexNGramsConfiguration.LinkageTypes.CompleteLinkageBC ||
                configurationMyLinkageType == FlexNGramsConfiguration.LinkageTypes.ReducedLinkage ||
                configurationMyLinkageType == FlexNGramsConfiguration.LinkageTypes.WeddingLinkage)
            {
                if (configurationMySimilarityCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Central producer of one document's n-gram counts. It returns the cached object when
        /// caching is enabled and present. Otherwise it builds the dictionary, applies the
        /// configured filters in a fixed order, totals the counts, caches the result when caching
        /// is enabled and optionally dumps it to a file.
        /// </summary>
        private NGramDictionaryCacheObject GetNGramsDocument(IReadOnlyDocument document, bool disableCache, bool compressCache)
        {
            var cacheEntry = document.DocumentId.ToString("N");
            // A miss can also happen after MemoryCache has trimmed an entry under memory pressure.
            // The dictionary is then rebuilt with the current allowedNgrams.
            if (!disableCache && ngramCache.Contains(cacheEntry))
            {
                Interlocked.Increment(ref cacheHits);
                return (NGramDictionaryCacheObject)ngramCache.Get(cacheEntry);
            }

            if (!disableCache)
            {
                Interlocked.Increment(ref cacheMisses);
            }

            Dictionary<string, int> ngramDictionary;

            // New N-Gram Dictionary as optimized version 
            if (document.DocumentId.ToString().StartsWith("1306") || document.DocumentId.ToString().StartsWith("1307"))
            {
                // Documents whose id string starts with these prefixes are read as ready-made
                // n-gram lines. All others are tokenized from their text.
                ngramDictionary = GetNGramDictionary1306(document, ' ');
            }
            else
            {
                ngramDictionary = GetNgramDictionary(document, ' ');
            }
            
            // Filter order matters: the text filter runs first, then repeated-word removal, then
            // the per-document frequency limits, so the frequency limits see only n-grams that
            // survived the earlier steps.
            if (flexNGramConfiguration.UseNGramFiltering)
            {
                FilterNGramDictionary(document.Title, ' ', ref ngramDictionary, flexNGramConfiguration.TextFilterConfigs, NgrammSize);
            }
            if (flexNGramConfiguration.DeleteNGramRecurrences)
            {
                DeleteNGramRecurrences(' ', ref ngramDictionary);
            }
            if (flexNGramConfiguration.MinNPerDocument > 1 || flexNGramConfiguration.MaxNPerDocument > 0)
            {
                FilterNGramsByFrequency(ref ngramDictionary, flexNGramConfiguration.MinNPerDocument, flexNGramConfiguration.MaxNPerDocument);
            }

            // The total is the sum of the remaining counts after filtering, not the number of
            // distinct keys. {"a b":2, "b c":1} totals 3.
            long totalNgramCount = 0;
            foreach (var dictionaryEntry in ngramDictionary)
            {
                totalNgramCount += dictionaryEntry.Value;
            }

            var nGramDictionaryCacheObject = new NGramDictionaryCacheObject(ngramDictionary, totalNgramCount, compressCache);

            // Checked again because another worker may have added the same document since the miss
            // above. MemoryCache.Add with a null policy adds the entry without expiration.
            if (!disableCache && !ngramCache.Contains(document.DocumentId.ToString("N")))
            {
                ngramCache.Add(cacheEntry, nGramDictionaryCacheObject, null);
            }

            // Reads the persisted setting directly rather than the in-memory global configuration.
            if (Properties.Settings.Default.DumpNGrams)
            {
                DumpNGram(ngramDictionary, document);

            }

            return nGramDictionaryCacheObject;
        }

        /// <summary>
        /// Builds the counts from the document text. Each window's word combinations become keys
        /// with their words sorted, so the same words in any order count as one n-gram.
        /// </summary>
        private Dictionary<string, int> GetNgramDictionary(IReadOnlyDocument document, char separator)
        {
            var ngramDictionary = new Dictionary<string, int>();
            // The text is lowercased first, so keys do not depend on letter case. Words are taken
            // through TextWordListCollection together with MinWordLength.
            var doc = new TextWordListCollection(document.ToString().ToLower(), MinWordLength);

            // small windows have problems when they contain less words than their window size
            var windowSize = WindowSize;
            // The window is clamped to the word count. An empty word list gives window size 0, and
            // the loop below then runs once.
            if (WindowSize >= doc.Count)
            {
                windowSize = doc.Count;
            }

            var ngrammIndexer = new NgrammIndexer(NgrammSize, windowSize);

            // One window start per position: 10 words with window 4 give starts 0 through 6. The
            // n-gram indexer supplies the index arrays for each start.
            for (var i = 0; i <= (doc.Count - windowSize); i++)
            {
                foreach (var indexArray in ngrammIndexer.GetNext())
                {
                    var ngramParts = doc.Get(indexArray);
                    // Sorting makes the key order-independent: "zebra" and "apple" become "apple
                    // zebra".
                    Array.Sort(ngramParts);
                    var key = string.Join(separator.ToString(CultureInfo.InvariantCulture), ngramParts);
                    // An empty allowedNgrams set accepts every key. Otherwise only corpus-approved
                    // keys are counted.
                    if ((allowedNgrams.Count == 0) || allowedNgrams.Contains(key))
                    {
                        if (!ngramDictionary.TryGetValue(key, out var count))
                        {
                            count = 0;
                        }

                        ngramDictionary[key] = count + 1;
                    }
                }
            }

            return ngramDictionary;
        }


        /// <summary>
        /// Create a Dictionary by interpreting the document as a list of NGrams,
        /// one per line. The format of each line should be:
        /// 
        /// ngram;count
        /// 
        /// where the count is optional and defaults to 1.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        private Dictionary<string, int> GetNGramDictionary1306(IReadOnlyDocument document, char separator)
        {
            // Lines are split on the newline characters with empty entries removed, so blank lines
            // are ignored. Each line is "ngram;count" or just "ngram".
            var ngramDictionary = new Dictionary<string, int>();
            long unsortedNGramCount = 0;
            var splitDocument = document.Content.ToString().Split(Environment.NewLine.ToCharArray(),
                StringSplitOptions.RemoveEmptyEntries);
            foreach (var records in splitDocument)
            {
                // Empty parts are removed, so "a b;;3" still yields two parts. A line of only ";"
                // yields none and is rejected.
                var recordArray = records.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (recordArray.Length > 2 || recordArray.Length < 1)
                {
                    throw new ArgumentException();
                }

                int recordCount;
                if (recordArray.Length == 2)
                {
                    // A count that is not an integer aborts the whole document.
                    if (!int.TryParse(recordArray[1], out recordCount))
                    {
                        throw new ArgumentNullException();
                    }
                }
                else
                {
                    recordCount = 1;
                }

                var key = recordArray[0];

                if (key == null)
                {
                    throw new ArgumentNullException(null, Properties.Resources.FlexNGramsEvaluator_Keystring_must_not_be_zero_);
                }

                // Words inside the key are sorted, as in GetNgramDictionary, so "b a;2" and "a
                // b;3" merge into "a b" with count 5.
                var keyArray = key.Split(new[] { separator },
                    StringSplitOptions.None);
                Array.Sort(keyArray);
                var sortedKey = string.Join(separator.ToString(CultureInfo.InvariantCulture), keyArray);
                if (!key.Equals(sortedKey))
                {
                    unsortedNGramCount++;
                    key = string.Join(separator.ToString(CultureInfo.InvariantCulture), keyArray);
                }

                // A key seen again has its new count added to the stored one instead of replacing
                // it.
                if (ngramDictionary.ContainsKey(key))
                {
                    var count = ngramDictionary[key];
                    count += recordCount;
                    ngramDictionary.Remove(key);
                    ngramDictionary[key] = count;
                }
                else
                {
                    ngramDictionary[key] = recordCount;
                }
            }
            return ngramDictionary;
        }

        /// <summary>
        /// Sends the dictionary keys, one per line, through the configured text filters. It then
        /// removes from the dictionary every key that is not among the filtered lines. Counts of
        /// the kept keys are unchanged. It throws when nothing is left or when any filtered line no
        /// longer has exactly nGrammSize words.
        /// </summary>
        private static void FilterNGramDictionary(string documentTitle, char separator, ref Dictionary<string, int> nGramDictionary,
            List<TextFilterConfig> textFilterConfigs, int nGrammSize)
        {
            var newNGramDictionaryBuilder = new StringBuilder();
            foreach (var nGram in nGramDictionary)
            {
                newNGramDictionaryBuilder.AppendLine(nGram.Key);
            }

            string filteredText;
            // TextFilter filters through a RichTextBox with a Font, and Mono's libgdiplus does not
            // let several threads use fonts at once. The other n-gram work stays parallel.
            lock (lockObjectTextFilter)
            {
                filteredText = FilterString(newNGramDictionaryBuilder.ToString(), documentTitle, textFilterConfigs);
            }
            // Lines are split on newline characters with empty ones removed, so keys the filter
            // blanked out vanish.
            var filteredNGramDictionary =
                filteredText.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (filteredNGramDictionary.Length == 0)
            {
                throw new ArgumentException(string.Format(Properties.Resources.FlexNGramsEvaluator_After_filtering_the_document___X___there_is_no_N_gram_left_, documentTitle));
            }

            var newNGramDictionary = new HashSet<string>();
            var deleteNGrams = new List<string>();
            foreach (var textFilterString in filteredNGramDictionary)
            {
                // The word count is checked on the trimmed line. For nGrammSize 2, "a b" passes
                // and "a b c" or "a" is collected for the error.
                if (textFilterString.Trim().Split(new[] { separator }).Length != nGrammSize)
                {
                    deleteNGrams.Add(textFilterString);
                }
                else
                {
                    newNGramDictionary.Add(textFilterString);
                }
            }

            // The error message depends on how many lines failed: one names that line, up to 10
            // lists them all, and more gives a general message.
            if (deleteNGrams.Count > 0)
            {
                if (deleteNGrams.Count == 1)
                {
                    throw new ArgumentException(string.Format(Properties.Resources.FlexNGramsEvaluator_After_filtering_the_document_1, documentTitle, deleteNGrams[0]));
                }

                if (deleteNGrams.Count <= 10)
                {
                    var loopBuilder = new StringBuilder();
                    foreach (var deleteNGram in deleteNGrams)
                    {
                        loopBuilder.AppendLine(deleteNGram);
                    }
                    throw new ArgumentException(string.Format(Properties.Resources.FlexNGramsEvaluator_After_filtering_the_document_2, documentTitle, loopBuilder));
                }
                throw new ArgumentException(string.Format(Properties.Resources.FlexNGramsEvaluator_After_filtering_the_document_3, documentTitle));
            }

            // Surviving lines are compared with keys as they are. A line the filter changed
            // matches no key, so it adds nothing and its original key is removed.
            var removeKeys = nGramDictionary.Keys.Except(newNGramDictionary).ToList();
            foreach (var key in removeKeys)
            {
                nGramDictionary.Remove(key);
            }
        }

        /// <summary>
        /// Removes every n-gram in which any word occurs twice, such as "a a b". Keys are collected
        /// first because a dictionary cannot be changed while it is being enumerated.
        /// </summary>
        private static void DeleteNGramRecurrences(char separator, ref Dictionary<string, int> nGramDictionary)
        {
            var deleteKey = new HashSet<string>();
            foreach (var keyValuePair in nGramDictionary)
            {
                var wordsInNGramm = new HashSet<string>();
                var words = keyValuePair.Key.Split(new[] { separator });
                foreach (var word in words)
                {
                    if (wordsInNGramm.Contains(word))
                    {
                        deleteKey.Add(keyValuePair.Key);
                        break;
                    }
                    wordsInNGramm.Add(word);
                }
            }

            foreach (var keyToDelete in deleteKey)
            {
                nGramDictionary.Remove(keyToDelete);
            }

        }

        /// <summary>
        /// Keeps only n-grams whose count lies between minFrequency and maxFrequency inclusive, and
        /// a maximum of 0 means no upper bound. With min 2 and max 0, a key seen once is removed.
        /// </summary>
        private static void FilterNGramsByFrequency(ref Dictionary<string, int> nGramDictionary, int minFrequency, int maxFrequency)
        {
            var deleteKey = new HashSet<string>();
            foreach (var keyValuePair in nGramDictionary)
            {
                if (keyValuePair.Value < minFrequency || ((maxFrequency > 0) && keyValuePair.Value > maxFrequency))
                {
                    deleteKey.Add(keyValuePair.Key);
                }
            }

            foreach (var keyToDelete in deleteKey)
            {
                nGramDictionary.Remove(keyToDelete);
            }
        }

        /// <summary>
        /// Applies the same range rule to the corpus document counts and returns the passing keys.
        /// With min 2 and max 5, a key found in 1 or 6 documents is left out.
        /// </summary>
        private static HashSet<string> GetAllowedNGrams(ref Dictionary<string, int> nGramDictionary, int minFrequency, int maxFrequency)
        {
            var allowedNgrams = new HashSet<string>();
            foreach (var nGram in nGramDictionary)
            {
                if (nGram.Value >= minFrequency && (maxFrequency == 0 || nGram.Value <= maxFrequency))
                {
                    if (!allowedNgrams.Contains(nGram.Key))
                    {
                        allowedNgrams.Add(nGram.Key);
                    }
                }
            }
            return allowedNgrams;
        }

        /// <summary>
        /// Applies each active filter configuration in list order, feeding the output of one into
        /// the next. It returns the text unchanged when none is active.
        /// </summary>
        private static string FilterString(string text, string documentTitle, List<TextFilterConfig> textFilterConfigs)
        {
            foreach (var textFilterConfig in textFilterConfigs)
            {
                if (!textFilterConfig.IsActive) continue;
                // Construction problems are reported in a message box and then raised as an
                // exception, so the calling n-gram build fails.
                var textFilter = new TextFilter(textFilterConfig, out var errorMessages);
                if (errorMessages.Count > 0)
                {
                    var messageBuilder = new StringBuilder();
                    foreach (var errorMessage in errorMessages)
                    {
                        messageBuilder.Append(errorMessage);
                        messageBuilder.Append(Environment.NewLine);
                    }
#pragma warning disable CS0618 // Typ oder Element ist veraltet
                    MessageBox.Show(messageBuilder.ToString(), @"WTF!?!", MessageBoxButtons.OK, MessageBoxIcon.Error);
#pragma warning restore CS0618 // Typ oder Element ist veraltet
                    throw new ArgumentException(messageBuilder.ToString());
                }

                // Errors are checked again after filtering, the same way as after construction.
                text = textFilter.Filter(text, out var stopThreadOccured);
                if (errorMessages.Count > 0)
                {
                    var messageBuilder = new StringBuilder();
                    foreach (var errorMessage in errorMessages)
                    {
                        messageBuilder.Append(errorMessage);
                        messageBuilder.Append(Environment.NewLine);
                    }
#pragma warning disable CS0618 // Typ oder Element ist veraltet
                    MessageBox.Show(messageBuilder.ToString(), @"WTF!?!", MessageBoxButtons.OK, MessageBoxIcon.Error);
#pragma warning restore CS0618 // Typ oder Element ist veraltet
                    throw new ArgumentException(messageBuilder.ToString());
                }

                // When enabled, debug output for the document is written in both the plain and the
                // RTF form.
                if (textFilterConfig.EnableDebugOutput)
                {
                    textFilter.WriteDebugInfo(documentTitle);
                    textFilter.WriteDebugInfoRtf(documentTitle);
                }
            }
            return text;
        }

        private static long BinomialCoefficient(long n, long k)
        {
            if (k > n - k)
                k = n - k;

            long c = 1;
            for (long i = 1; i <= k; i++)
            {
                c *= (n - k) + i;
                c /= i;
            }

            return c;
        }

        /// <summary>
        /// Writes one CSV per document into the log folder named after the document title. An
        /// existing file with the same title is overwritten.
        /// </summary>
        private void DumpNGram(Dictionary<string, int> dictionary,  IReadOnlyDocument document)
        {
            var outWriter = new StreamWriter(Path.Combine(FlexNGramLogFilesFolder, document.Title + ".csv"), false, Encoding.UTF8);
            // With the title column, each line is "title;ngram;count". Otherwise it is
            // "ngram;count".
            if (Properties.Settings.Default.DumpNGramsAddDocumentTitleColumn)
            {
                foreach (var hastableElement in dictionary)
                {
                    outWriter.WriteLine(document.Title + ";" + hastableElement.Key + ";" + hastableElement.Value);
                }
            }
            else
            {
                foreach (var kvp in dictionary)
                {
                    outWriter.WriteLine(kvp.Key + @";" + kvp.Value);
                }
            }
            outWriter.Close();
        }

        /// <summary>
        /// Writes the corpus sorted by key, listing only n-grams in the allowed set with the number
        /// of documents containing each.
        /// </summary>
        private void DumpNGramCorpus(Dictionary<string, int> dictionary, HashSet<string> validNgrams, string fileName)
        {
            var outWriter = new StreamWriter(fileName, false, Encoding.UTF8);

            // SortedDictionary uses the default string comparer, so the order follows the current
            // culture's string comparison.
            var sortedDictionary = new SortedDictionary<string, int>(dictionary);
            foreach (var hastableElement in sortedDictionary)
            {
                if (validNgrams.Contains(hastableElement.Key))
                {
                    outWriter.WriteLine(hastableElement.Key + @";" + hastableElement.Value);
                }
            }
            outWriter.Close();
        }

        /// <summary>
        /// The evaluation title with every character invalid in file names replaced by "_", so
        /// "A/B" becomes "A_B". The result is stored and reused while it is non-empty.
        /// </summary>
        private string ValidateProjectTitle
        {
            get
            {
                if (ValidatedEvaluationTitle != null && ValidatedEvaluationTitle.Length != 0)
                {
                    return ValidatedEvaluationTitle;
                }

                var builder = new StringBuilder();
                for (var t = 0; t < Evaluation.Title.Length; t++)
                {
                    var c = Evaluation.Title[t];
                    const string replacementCharacter = "_";
                    // Each character is compared against the full invalid list, and any match is
                    // replaced.
                    foreach (var invalidCharacter in Path.GetInvalidFileNameChars())
                    {
                        if (c.Equals(invalidCharacter))
                        {
                            c = Convert.ToChar(replacementCharacter);
                        }
                    }
                    builder.Append(c);
                }
                ValidatedEvaluationTitle = builder.ToString();
                return ValidatedEvaluationTitle;
            }
        }

        /// <summary>
        /// The Logs folder under the user's desktop. Directory.CreateDirectory also creates the
        /// intermediate Logs folder when missing.
        /// </summary>
        private static string FlexNGramLogFilesFolder
        {
            get
            {
                if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Logs", "FlexNGrams-Auswertungsmodul Logs")))
                {
                    Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Logs", "FlexNGrams-Auswertungsmodul Logs"));
                }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Logs", "FlexNGrams-Auswertungsmodul Logs");
            }
        }

        private string GetNextSequentialFileName(string documentTitle, string documentExtension)
        {
            var sDate = String.Format("{0:yyyy-MM-dd__HH-mm-ss}", DateTime.Now);
            var nextIndex = 1;
            var strIndex = String.Format("{0:D6}", nextIndex);
            var sequentialFileName = documentTitle + "_" + sDate + "-" + strIndex + "." + documentExtension;

            while (File.Exists(sequentialFileName))
            {
                nextIndex++;
                strIndex = String.Format("{0:D6}", nextIndex);
                sequentialFileName = documentTitle + "_" + sDate + "-" + strIndex + "." + documentExtension;
            }

            return sequentialFileName;
        }
    }
}
