/*
 * Builds a term-document matrix: every document in the evaluation's two document groups is split
 * into n-grams, and each n-gram is mapped to the reference numbers of the documents that contain
 * it, with its count in each. Initialize loads the global settings, the Parameters setter or
 * Configure supplies the per-run configuration, Execute fills the matrix and hands it to the CSV,
 * Excel and special exporters, and Destruct empties it. The title-to-number, date and count maps
 * are static, so every instance in the process shares them, and Execute clears the first two
 * before each run. Old configuration element names are carried over to the current properties
 * while deserializing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using GenericHelpers;
using GenericHelpers.NGrams;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Evaluators;
using DalreVia.Plugins.Progress;
using TermDocumentMatrixEvaluator.Properties;

namespace TermDocumentMatrixEvaluator
{
    public class TermDocumentMatrixEvaluator : EvaluatorBase, IInstanceParametrization, IBaseParametrization,
        IComplexEvaluator, IGlobalParametrization
    {
        /// <summary>
        /// Global settings mirrored from Settings.Default by ReadGlobalConfiguration and written
        /// back by WriteGlobalParameters; GlobalConfiguration may replace the whole object with the
        /// form's copy.
        /// </summary>
        private TermDocumentMatrixEvaluatorGlobalConfiguration termDocumentMatrixGlobalConfiguration =
            new TermDocumentMatrixEvaluatorGlobalConfiguration();

        /// <summary>
        /// Per-run configuration. It is null until the Parameters setter or Configure assigns it,
        /// and is set back to null when XML loading fails, so the size properties and Execute need
        /// it to be set.
        /// </summary>
        private TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration;

        private static SortedDictionary<string, Dictionary<string, int>> termDocumentDictionary =
            new SortedDictionary<string, Dictionary<string, int>>();

        private static SortedDictionary<string, Dictionary<int, int>> termDocumentDictionaryInt =
            new SortedDictionary<string, Dictionary<int, int>>();

        /// <summary>
        /// The matrix itself: n-gram text mapped to a map from document reference number to how
        /// often the n-gram occurs in that document. It belongs to the instance and is cleared by
        /// Execute and Destruct.
        /// </summary>
        private readonly ConcurrentDictionary<string, Dictionary<int, int>> concurrentTermDocumentDictionary =
            new ConcurrentDictionary<string, Dictionary<int, int>>();

        /// <summary>
        /// Document title to reference number. It is static, so all instances share it, and it is
        /// cleared at the start of Execute; titles must be unique within a run, because a duplicate
        /// makes Execute throw.
        /// </summary>
        private static readonly SortedDictionary<string, int> DokumentTitleToReferenceNumberDictionary =
            new SortedDictionary<string, int>();

        /// <summary>
        /// Next reference number to hand out. Execute does not reset it, so a second run on the
        /// same instance starts numbering where the first ended.
        /// </summary>
        private int referenceIndexCounter = 0;

        /// <summary>
        /// Document title to application date, filled only when GroupByDate is set; static and
        /// cleared by Execute.
        /// </summary>
        private static readonly Dictionary<string, DateTime> DocumentDateDictionary = new Dictionary<string, DateTime>();

        /// <summary>
        /// Old-format configuration values collected by OnUnknownElement during one
        /// deserialization, keyed by the old element name, and applied afterwards by
        /// UpdateConfiguration.
        /// </summary>
        private Dictionary<string, object> newConfigurationValues = new Dictionary<string, object>();

        /// <summary>
        /// Reference number to total n-gram occurrences in the document (the sum of counts), filled
        /// only for relative values or the special export. Execute overwrites entries in this map
        /// and the next one but does not clear them.
        /// </summary>
        private static readonly ConcurrentDictionary<int, long> DocumentTotalNgramCount =
            new ConcurrentDictionary<int, long>();

        /// <summary>
        /// Reference number to the number of distinct n-grams in the document, filled for every
        /// document.
        /// </summary>
        private static readonly ConcurrentDictionary<int, long> DocumentDifferentNgramCount =
            new ConcurrentDictionary<int, long>();

        /// <summary>
        /// Static lock so that document.ToString calls from any instance or thread run one at a
        /// time.
        /// </summary>
        private static readonly object LockingObject = new object();

        protected long TotalElapsedMilliseconds
        {
            get;
            set;
        }

        /// <summary>
        /// Cache for ValidatedProjectTitle; once it is non-empty it is returned as is, even if
        /// Evaluation.Title changes later.
        /// </summary>
        protected string ValidatedEvaluationTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Set by OnUnknownElement whenever the XML contains an element the serializer does not
        /// know; it tells the Parameters setter to run UpdateConfiguration.
        /// </summary>
        protected bool EvaluatorConfigurationVersionChanged
        {
            get;
            set;
        }


        #region Implementation of IPlugin

        /// <summary>
        /// Fixed identifier of this plugin type; a new Guid is built on each get, but always with
        /// the same value.
        /// </summary>
        public override Guid TypeId => new Guid("9D2C2D83-2585-403F-8112-E30530C8703C");

        public override string Title => Resources.TermDocumentMatrixEvaluator_Term_Document_Matrix_Evaluation_Module;

        public override string Description =>
            Resources
                .TermDocumentMatrixEvaluator_Creates_a_Term_Document_Matrix_without_similarities_;

        #endregion

        #region Implementation of IEvaluator

        public override bool HasSymmetricResults => true;

        #endregion

        #region Implementation of IBasicEvaluator

        /// <summary>
        /// Loads the global settings and offers the global dialog if the check fails. It then
        /// clears the cache when DisableCache is set and always clears earlier results.
        /// </summary>
        public override void Initialize(IProcessController processController)
        {
            processController.Log.Write(Resources
                .TermDocumentMatrixEvaluator_Initialization_started);
            processController.Progress.Report(0, Resources
                .TermDocumentMatrixEvaluator_Initialization_started);

            ReadGlobalConfiguration();
            if (!CheckGlobalConfig(true))
            {
                GlobalConfiguration();
            }

            // Second check after the dialog: if the configuration still fails, the message is
            // logged and initialization aborts with an exception.
            if (!CheckGlobalConfig(true))
            {
                processController.Log.Write(Resources
                    .TermDocumentMatrixEvaluator_The_global_configuration_of_the_Term_Document_Matrix_evaluator_is_invalid_);
                throw new Exception(Resources
                    .TermDocumentMatrixEvaluator_The_global_configuration_of_the_Term_Document_Matrix_evaluator_is_invalid_);
            }

            if (termDocumentMatrixGlobalConfiguration.DisableCache)
            {
                Cache.Clear();
            }

            Results.Clear();
        }

        /// <summary>
        /// Runs each enabled exporter in turn. The three flags are independent, so zero to three
        /// exports may be produced; all of them read the maps filled by Execute, so this must run
        /// after the matrix is built.
        /// </summary>
        private void ExportResults(IProcessController processController)
        {
            // CSV is the only export that also receives the per-title date map.
            if (termDocumentMatrixEvaluatorConfiguration.ExportCsv)
            {
                ExportAsCsv exportCsv = new ExportAsCsv();
                exportCsv.ExportCsvFile(processController, ValidatedProjectTitle, termDocumentMatrixEvaluatorConfiguration,
                    DokumentTitleToReferenceNumberDictionary, DocumentDateDictionary,
                    concurrentTermDocumentDictionary, DocumentTotalNgramCount);
            }

            if (termDocumentMatrixEvaluatorConfiguration.ExportExcel)
            {
                ExportAsExcel exportExcel = new ExportAsExcel();
                exportExcel.ExportExcelFile(processController, ValidatedProjectTitle, termDocumentMatrixEvaluatorConfiguration,
                    DokumentTitleToReferenceNumberDictionary, concurrentTermDocumentDictionary, DocumentTotalNgramCount);
            }

            if (termDocumentMatrixEvaluatorConfiguration.ExportSpecial)
            {
                ExportAsSpecial exportSpecial = new ExportAsSpecial();
                // The special export receives the distinct and total n-gram counts per document
                // instead of the matrix.
                exportSpecial.ExportSpecialFile(processController, ValidatedProjectTitle,
                    termDocumentMatrixEvaluatorConfiguration,
                    DokumentTitleToReferenceNumberDictionary, DocumentDifferentNgramCount, DocumentTotalNgramCount);
            }
        }

        /// <summary>
        /// Frees the matrix and reports completion; the static title, date and count maps stay
        /// filled until the next Execute clears them.
        /// </summary>
        public override void Destruct(IProcessController processController)
        {
            concurrentTermDocumentDictionary.Clear();

            processController.Progress.Report(100);
        }

        #endregion

        #region Implementation of IInstanceParametrization

        /// <summary>
        /// Yields one display entry, and only while DisableCache is set; otherwise it returns an
        /// empty array.
        /// </summary>
        public string[] FormattedParameters
        {
            get
            {
                var entries = new List<string>();

                if (termDocumentMatrixGlobalConfiguration.DisableCache)
                {
                    entries.Add(Resources
                        .TermDocumentMatrixEvaluator_Global_configuration__Cache_enabled_);
                }

                return entries.ToArray();
            }
        }

        /// <summary>
        /// XML form of the per-run configuration via XmlSerializer; returns an empty string while
        /// no configuration is set.
        /// </summary>
        public string Parameters
        {
            get
            {
                if (termDocumentMatrixEvaluatorConfiguration == null)
                {
                    return string.Empty;
                }

                var xmlSerializer = new XmlSerializer(typeof(TermDocumentMatrixEvaluatorConfiguration));
                using (var writer = new StringWriter())
                {
                    xmlSerializer.Serialize(writer, termDocumentMatrixEvaluatorConfiguration);
                    writer.Flush();
                    return writer.ToString();
                }
            }
            // Deserializes the XML with DTDs prohibited. Any exception, including a
            // CancelException raised by OnUnknownElement for an unparsable old value, is swallowed
            // and leaves the configuration null.
            set
            {
                var xmlSerializer = new XmlSerializer(typeof(TermDocumentMatrixEvaluatorConfiguration));
                try
                {
                    using (var reader = new StringReader(value))
                    {
                        using (XmlReader xmlReader = new XmlTextReader(reader) { DtdProcessing = DtdProcessing.Prohibit })
                        {
                            // Cleared before deserializing so that only this load's old elements
                            // are recorded.
                            newConfigurationValues.Clear();
                            var @events = new XmlDeserializationEvents { OnUnknownElement = OnUnknownElement };
                            termDocumentMatrixEvaluatorConfiguration =
                                (TermDocumentMatrixEvaluatorConfiguration)xmlSerializer.Deserialize(xmlReader, @events);
                        }

                        reader.Close();

                        // Old values are applied only after deserialization has finished, so they
                        // overwrite whatever the new-format elements set on the same properties.
                        if (EvaluatorConfigurationVersionChanged)
                        {
                            UpdateConfiguration();
                            EvaluatorConfigurationVersionChanged = false;
                        }

                        // Zero minimums are raised to 1, and this happens after migration too: an
                        // old MinAbsolute of 0 ends up as 1.
                        if (termDocumentMatrixEvaluatorConfiguration.MinAbsoluteTermFrequency == 0)
                        {
                            termDocumentMatrixEvaluatorConfiguration.MinAbsoluteTermFrequency = 1;
                        }

                        if (termDocumentMatrixEvaluatorConfiguration.MinDocumentsContainTerm == 0)
                        {
                            termDocumentMatrixEvaluatorConfiguration.MinDocumentsContainTerm = 1;
                        }
                    }
                }
                catch
                {
                    termDocumentMatrixEvaluatorConfiguration = null;
                }
            }
        }

        private void OnUnreferencedObject(object sender, UnreferencedObjectEventArgs e)
        {
        }

        private void OnUnknownNode(object sender, XmlNodeEventArgs e)
        {
        }

        private void OnUnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
        }

        /// <summary>
        /// Maps old element names onto current properties: MinTermFrequency and MaxTermFrequency
        /// become the document-count limits, and MinAbsolute and MaxAbsolute become the absolute
        /// frequency limits. Unlisted keys are ignored, and the int casts hold because
        /// OnUnknownElement stores only parsed ints.
        /// </summary>
        private void UpdateConfiguration()
        {
            foreach (var newConfigurationValue in newConfigurationValues)
            {
                switch (newConfigurationValue.Key)
                {
                    case "MinTermFrequency":
                        {
                            termDocumentMatrixEvaluatorConfiguration.MinDocumentsContainTerm = (int)newConfigurationValue.Value;
                            break;
                        }
                    case "MaxTermFrequency":
                        {
                            termDocumentMatrixEvaluatorConfiguration.MaxDocumentsContainTerm = (int)newConfigurationValue.Value;
                            break;
                        }
                    case "MinAbsolute":
                        {
                            termDocumentMatrixEvaluatorConfiguration.MinAbsoluteTermFrequency = (int)newConfigurationValue.Value;
                            break;
                        }
                    case "MaxAbsolute":
                        {
                            termDocumentMatrixEvaluatorConfiguration.MaxAbsoluteTermFrequency = (int)newConfigurationValue.Value;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Called by XmlSerializer for each element that has no matching property. Any such element
        /// marks the configuration as old-format, but only the four old names are recorded, each
        /// parsed with int.Parse; text that is not an integer throws CancelException naming the
        /// evaluation and the element.
        /// </summary>
        private void OnUnknownElement(object sender, XmlElementEventArgs xmlElementEventArgs)
        {
            EvaluatorConfigurationVersionChanged = true;

            switch (xmlElementEventArgs.Element.Name)
            {
                case "MinTermFrequency":
                    {
                        try
                        {
                            // Dictionary.Add throws on a duplicate key. newConfigurationValues is
                            // cleared at the start of each load, so only a repeat within one
                            // load ends in the CancelException below.
                            newConfigurationValues.Add("MinTermFrequency", int.Parse(xmlElementEventArgs.Element.InnerText));
                        }
                        catch (Exception)
                        {
                            throw new CancelException(string.Format(Resources.TermDocumentMatrixEvaluator_The_configuration_of_the_Evaluation_Module___, ValidatedEvaluationTitle, xmlElementEventArgs.Element.Name));
                        }

                        break;
                    }
                case "MaxTermFrequency":
                    {
                        try
                        {
                            newConfigurationValues.Add("MaxTermFrequency", int.Parse(xmlElementEventArgs.Element.InnerText));
                        }
                        catch (Exception)
                        {
                            throw new CancelException(string.Format(Resources.TermDocumentMatrixEvaluator_The_configuration_of_the_Evaluation_Module___, ValidatedEvaluationTitle, xmlElementEventArgs.Element.Name));
                        }

                        break;
                    }
                case "MinAbsolute":
                    {
                        try
                        {
                            newConfigurationValues.Add("MinAbsolute", int.Parse(xmlElementEventArgs.Element.InnerText));
                        }
                        catch (Exception)
                        {
                            throw new CancelException(string.Format(Resources.TermDocumentMatrixEvaluator_The_configuration_of_the_Evaluation_Module___, ValidatedEvaluationTitle, xmlElementEventArgs.Element.Name));
                        }

                        break;
                    }
                case "MaxAbsolute":
                    {
                        try
                        {
                            newConfigurationValues.Add("MaxAbsolute", int.Parse(xmlElementEventArgs.Element.InnerText));
                        }
                        catch (Exception)
                        {
                            throw new CancelException(string.Format(Resources.TermDocumentMatrixEvaluator_The_configuration_of_the_Evaluation_Module___, ValidatedEvaluationTitle, xmlElementEventArgs.Element.Name));
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Shows the configuration dialog until it closes without a configuration error; cancelling
        /// returns false and keeps the previous configuration. When RegEx or WordBoundaries is on,
        /// the result is accepted only if the black/whitelist passes the comment check.
        /// </summary>
        public bool Configure(IProject project)
        {
            using (var configurationForm = new TermDocumentMatrixEvaluatorConfigurationForm())
            {
                configurationForm.Configuration = termDocumentMatrixEvaluatorConfiguration;
                do
                {
                    if (configurationForm.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                } while (configurationForm.ConfigurationError);

                if (configurationForm.Configuration.RegEx || configurationForm.Configuration.WordBoundaries)
                {
                    if (CheckBlackOrWhitelistForComment(configurationForm.Configuration.BlackOrWhitelist))
                    {
                        MessageBox.Show(Resources.Global_The_black_whitelist_contains_a_comment_character___,
                            Resources.Global_Error_in_the_black_whitelist, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

                termDocumentMatrixEvaluatorConfiguration = configurationForm.Configuration;
            }

            return true;
        }

        /// <summary>
        /// True when some entry contains '#' but not the escaped '\#'. For example, 'ab#c' gives
        /// true, 'ab\#c' gives false, and 'a\#b#c' also gives false, because one escaped '#'
        /// excuses the whole entry.
        /// </summary>
        private static bool CheckBlackOrWhitelistForComment(IEnumerable<string> blackOrWhitelist)
        {
            return !blackOrWhitelist.All(item => !item.Contains("#") || item.Contains("\\#"));
        }

        /// <summary>
        /// Builds the matrix for the union of document groups 0 and 1, then exports it. A first
        /// pass in title order assigns reference numbers and, if asked, dates; a second pass
        /// extracts n-grams and merges them into the matrix.
        /// </summary>
        public void Execute(IProcessController processController)
        {
            // Group 1 documents are added only if no document already in the list is the same
            // reference or Equals it, so a document in both groups counts once.
            var allFilteredDocuments = new List<IReadOnlyDocument>(DocumentGroups[0]);
            foreach (var filteredDocument in DocumentGroups[1])
            {
                if (allFilteredDocuments.Find(doc =>
                        doc == filteredDocument || (doc != null && doc.Equals(filteredDocument))) == null)
                {
                    allFilteredDocuments.Add(filteredDocument);
                }
            }

            // Resets the matrix and the static title and date maps; the entries for this run's
            // documents are rebuilt below.
            concurrentTermDocumentDictionary.Clear();
            DokumentTitleToReferenceNumberDictionary.Clear();
            DocumentDateDictionary.Clear();

            int counter = 0;

            var totalDocuments = allFilteredDocuments.Count;

            var relativeValues = termDocumentMatrixEvaluatorConfiguration.RelativeValues;
            var special = termDocumentMatrixEvaluatorConfiguration.ExportSpecial;
            var groupByDate = termDocumentMatrixEvaluatorConfiguration.GroupByDate;

            var allowCapitalLetters = termDocumentMatrixEvaluatorConfiguration.AllowCapitalLetters;

            // Reference numbers follow title order: titles C, A, B on a fresh instance give A=0,
            // B=1, C=2. A title that is already mapped in this run throws, because the maps are
            // keyed by title.
            foreach (var filteredDocument in allFilteredDocuments.OrderBy(t => t.Title))
            {
                if (!DokumentTitleToReferenceNumberDictionary.ContainsKey(filteredDocument.Title))
                {
                    lock (this)
                    {
                        DokumentTitleToReferenceNumberDictionary.Add(filteredDocument.Title, referenceIndexCounter);
                        referenceIndexCounter++;
                    }
                }
                else
                {
                    throw new ArgumentException(Resources.TermDocumentMatrixEvaluator_Oops__Please_send_an_email_to_software___);
                }

                // With GroupByDate, the date comes from the unfiltered project documents. The
                // first one with the same DocumentId must carry an 'ApplDate' meta value that
                // Convert.ToDateTime can parse under the current culture; otherwise a message box
                // and an ArgumentException end the run.
                if (groupByDate)
                {
                    // The unfiltered union is rebuilt on every pass of the outer loop, with the
                    // same duplicate rule as for the filtered groups.
                    var allUnfilteredDocuments = new List<IReadOnlyDocument>(Project.DocumentGroups[0]);
                    foreach (var unfilteredDocument in Project.DocumentGroups[1])
                    {
                        if (allUnfilteredDocuments.Find(doc =>
                                Equals(doc, unfilteredDocument) || (doc != null && doc.Equals(unfilteredDocument))) == null)
                        {
                            allUnfilteredDocuments.Add(unfilteredDocument);
                        }
                    }

                    if (!DocumentDateDictionary.ContainsKey(filteredDocument.Title))
                    {
                        lock (this)
                        {
                            DateTime dateDocument;
                            var allDocumentsWithSameId = allUnfilteredDocuments.Where(unfilteredDocument =>
                                unfilteredDocument.DocumentId == filteredDocument.DocumentId).ToList();

                            if (!allDocumentsWithSameId.Any())
                            {
                                MessageBox.Show(
                                    string.Format(Resources.TermDocumentMatrixEvaluator_No_unfiltered_document_can_be_found_for_the_document__X__,
                                        filteredDocument.Title),
                                    Resources.TermDocumentMatrixEvaluator_Error_during_the_Evaluation_Session);
                                throw new ArgumentException(string.Format(Resources.TermDocumentMatrixEvaluator_No_unfiltered_document_can_be_found_for_the_document__X__,
                                    filteredDocument.Title));
                            }
                            else
                            {
                                if (allDocumentsWithSameId.First().Meta.Values.TryGetValue("ApplDate", out string applDate))
                                {
                                    try
                                    {
                                        dateDocument = Convert.ToDateTime(applDate);
                                    }
                                    catch (Exception)
                                    {
                                        throw new ArgumentException(Resources
                                            .TermDocumentMatrixEvaluator_The_date_could_not_be_determined_);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(
                                        string.Format(Resources.TermDocumentMatrixEvaluator_The_document__X__does_not_contain_an_Application_Date___, filteredDocument.Title),
                                        Resources.TermDocumentMatrixEvaluator_Error_during_the_Evaluation_Session);
                                    throw new ArgumentException(Resources.TermDocumentMatrixEvaluator_The_document__X__does_not_contain_an_Application_Date___);
                                }
                            }

                            DocumentDateDictionary.Add(filteredDocument.Title, dateDocument);
                        }
                    }
                    else
                    {
                        throw new ArgumentException(Resources.TermDocumentMatrixEvaluator_Oops__Please_send_an_email_to_software___2);
                    }
                }
            }

            // The second assignment wins, so documents are processed one at a time. The
            // remove-add-re-add merge below and the plain counter and Dictionary updates depend on
            // that serial execution.
            var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = -1 };
            parallelOptions.MaxDegreeOfParallelism = 1;

            // Iterates in list order, not title order, so progress messages follow the merged
            // list.
            Parallel.ForEach(Partitioner.Create(allFilteredDocuments), parallelOptions,
                (document, loopState) =>
                {
                    // Cancellation is checked per document and per n-gram; the CancelException
                    // leaves Parallel.ForEach wrapped in an AggregateException.
                    if (processController.CancellationPending)
                    {
                        throw new CancelException();
                    }

                    var nGrams = GetNGramsDocument(document, allowCapitalLetters, NgramSize, WindowSize, MinWordLength,
                        ValidatedProjectTitle);

                    // Total occurrences: counts {'a b':2, 'c d':1} give 3 here and 2 distinct
                    // below.
                    if (relativeValues || special)
                    {
                        DocumentTotalNgramCount[DokumentTitleToReferenceNumberDictionary[document.Title]] =
                            nGrams.Sum(count => count.Value);
                    }

                    DocumentDifferentNgramCount[DokumentTitleToReferenceNumberDictionary[document.Title]] = nGrams.Count;

                    foreach (var nGram in nGrams)
                    {
                        if (processController.CancellationPending)
                        {
                            throw new CancelException();
                        }

                        // The first document holding an n-gram creates its map; later documents
                        // take the map out, add their own reference number and put it back. Add
                        // cannot meet a duplicate key, because each document is processed once
                        // under a reference number unique to its title.
                        if (!concurrentTermDocumentDictionary.TryAdd(nGram.Key,
                            new Dictionary<int, int>
                            {
                                {
                                    DokumentTitleToReferenceNumberDictionary[document.Title],
                                    nGram.Value
                                }
                            }))
                        {
                            concurrentTermDocumentDictionary.TryRemove(nGram.Key, out var entry);
                            entry.Add(DokumentTitleToReferenceNumberDictionary[document.Title], nGram.Value);
                            concurrentTermDocumentDictionary.TryAdd(nGram.Key, entry);
                        }
                    }

                    // Progress is reported before the counter increments, so 4 documents report 0,
                    // 25, 50 and 75. An empty list runs no body, so there is no division by zero.
                    processController.Progress.Report(counter * 100 / totalDocuments,
                        Resources.TermDocumentMatrixEvaluator_Creating_Term_Document_Matrix_____ + document.Title);
                    counter++;
                });

            ExportResults(processController);
        }

        #endregion

        #region Implementation of IGlobalParametrization

        /// <summary>
        /// Reloads the stored settings and edits them in a dialog until no error is flagged; the
        /// settings are saved only when the dialog is confirmed.
        /// </summary>
        public void GlobalConfiguration()
        {
            ReadGlobalConfiguration();
            using (var globalConfigurationForm = new TermDocumentMatrixEvaluatorGlobalConfigurationForm())
            {
                globalConfigurationForm.TermDocumentMatrixEvaluatorGlobalConfig = termDocumentMatrixGlobalConfiguration;
                do
                {
                    if (globalConfigurationForm.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                } while (globalConfigurationForm.GlobalConfigurationError);

                termDocumentMatrixGlobalConfiguration = globalConfigurationForm.TermDocumentMatrixEvaluatorGlobalConfig;
            }

            WriteGlobalParameters();
        }

        /// <summary>
        /// Copies the three stored settings into the global configuration object.
        /// </summary>
        private void ReadGlobalConfiguration()
        {
            // Settings.Upgrade carries stored values forward when CallUpgrade is set; clearing and
            // saving the flag makes this happen only once.
            if (Settings.Default.CallUpgrade)
            {
                Settings.Default.Upgrade();
                Settings.Default.CallUpgrade = false;
                Settings.Default.Save();
            }

            termDocumentMatrixGlobalConfiguration.DisableCache = Settings.Default.DisableCache;
            termDocumentMatrixGlobalConfiguration.DumpNGrams = Settings.Default.DumpNGrams;
            termDocumentMatrixGlobalConfiguration.DumpNGramsAddDocumentTitleColumn = Settings.Default.DumpNGramsAddDocumentTitleColumn;
        }

        /// <summary>
        /// Returns true for every input; showMessageBox is not read.
        /// </summary>
        private static bool CheckGlobalConfig(bool showMessageBox)
        {
            return true;
        }

        /// <summary>
        /// Persists the three global values. GetNGramsDocument reads the two dump flags straight
        /// from Settings.Default, so changes take effect there only once saved.
        /// </summary>
        private void WriteGlobalParameters()
        {
            Settings.Default.DisableCache = termDocumentMatrixGlobalConfiguration.DisableCache;
            Settings.Default.DumpNGrams = termDocumentMatrixGlobalConfiguration.DumpNGrams;
            Settings.Default.DumpNGramsAddDocumentTitleColumn = termDocumentMatrixGlobalConfiguration.DumpNGramsAddDocumentTitleColumn;
            Settings.Default.Save();
        }

        #endregion

        /// <summary>
        /// These three read through to the per-run configuration and so need it to be non-null.
        /// </summary>
        private int MinWordLength => termDocumentMatrixEvaluatorConfiguration.MinWordLength;

        private int WindowSize => termDocumentMatrixEvaluatorConfiguration.WindowSize;

        private int NgramSize => termDocumentMatrixEvaluatorConfiguration.NgramSize;

        /// <summary>
        /// Counts the n-grams in one document's text, lowercased unless capitals are allowed. The
        /// words of each n-gram are sorted before being joined with spaces, so the same words in
        /// any order give one key; the counts can also be dumped to a CSV file.
        /// </summary>
        private static Dictionary<string, int> GetNGramsDocument(IReadOnlyDocument document, bool allowCapitalLetters, int ngramSize,
            int windowSize, int minWordLength, string validateProjectTitle)
        {
            var nGramsCounter = new Dictionary<string, int>();

            string contentDocument;

            lock (LockingObject) // Retrieve the document content in a thread-safe manner
            {
                contentDocument = allowCapitalLetters ? document.ToString() : document.ToString().ToLower();
            }

            var text = new TextWordListCollection(contentDocument, minWordLength);
            var ngramIndexer = new NgrammIndexer(ngramSize, windowSize);

            // index is not used in the body; it only fixes the number of GetNext passes at
            // text.Count - windowSize + 1. For example, 10 words and a window of 3 give 8 passes,
            // and fewer words than the window give none, which leaves the dictionary empty.
            for (int index = 0; index <= text.Count - windowSize; index++)
            {
                foreach (var item in ngramIndexer.GetNext())
                {
                    var words = text.Get(item);
                    // Default string sorting, so 'b a' and 'a b' both become the key 'a b'.
                    Array.Sort(words);

                    var ngram = string.Join(" ", words);
                    // A missing key starts at 0, so its first sighting stores 1.
                    if (!nGramsCounter.TryGetValue(ngram, out var value))
                    {
                        value = 0;
                    }

                    nGramsCounter[ngram] = value + 1;
                }
            }

            // The method is static, so it reads the saved setting rather than the instance's
            // global configuration.
            if (Settings.Default.DumpNGrams)
            {
                DumpNGram(nGramsCounter, document, validateProjectTitle, TermDocumentMatrixLogFilesFolder);
            }

            return nGramsCounter;
        }

        /// <summary>
        /// Writes one 'ngram;count' line per entry as UTF-8, with ';title' appended when the title
        /// column is enabled. The file name is the sanitized evaluation title, then '-NGramme-',
        /// then the document title.
        /// </summary>
        private static void DumpNGram(Dictionary<string, int> dictionary, IReadOnlyDocument document, string validateProjectTitle,
            string termDocumentMatrixLogFilesFolder)
        {
            var pathFilename = Path.Combine(termDocumentMatrixLogFilesFolder,
                validateProjectTitle) + "-NGramme-" + document.Title + ".csv";
            // Deleting first means the append-mode writer starts from an empty file.
            if (File.Exists(pathFilename))
            {
                File.Delete(pathFilename);
            }

            var stream = new StreamWriter(pathFilename, true, Encoding.UTF8);

            if (Settings.Default.DumpNGramsAddDocumentTitleColumn)
            {
                foreach (var item in dictionary)
                {
                    stream.WriteLine(item.Key + ";" + item.Value + ";" + document.Title);
                }
            }
            else
            {
                foreach (var item in dictionary)
                {
                    stream.WriteLine(item.Key + ";" + item.Value);
                }
            }

            stream.Close();
        }

        /// <summary>
        /// Desktop\Logs\ followed by the module's log folder name; the folder is created on first
        /// access if it is missing.
        /// </summary>
        private static string TermDocumentMatrixLogFilesFolder
        {
            get
            {
                if (!Directory.Exists(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Logs",
                        Resources.TermDocumentMatrixEvaluator_Term_Document_Matrix_Evaluation_Module_Logs)))
                {
                    Directory.CreateDirectory(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Logs",
                        Resources.TermDocumentMatrixEvaluator_Term_Document_Matrix_Evaluation_Module_Logs));
                }

                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Logs",
                    Resources.TermDocumentMatrixEvaluator_Term_Document_Matrix_Evaluation_Module_Logs);
            }
        }

        /// <summary>
        /// Evaluation title with every character from Path.GetInvalidFileNameChars replaced by '_',
        /// so 'Run/1' becomes 'Run_1'. It is computed once and cached in ValidatedEvaluationTitle.
        /// </summary>
        private string ValidatedProjectTitle
        {
            get
            {
                if (!string.IsNullOrEmpty(ValidatedEvaluationTitle))
                {
                    return ValidatedEvaluationTitle;
                }

                var builder = new StringBuilder();
                foreach (char item in Evaluation.Title)
                {
                    var item2 = item;
                    // The inner loop checks every invalid character, but a match only sets the
                    // replacement, so each input character still yields exactly one output
                    // character.
                    foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
                    {
                        if (item.Equals(invalidFileNameChar))
                        {
                            item2 = Convert.ToChar("_");
                        }
                    }

                    builder.Append(item2);
                }

                ValidatedEvaluationTitle = builder.ToString();

                return ValidatedEvaluationTitle;
            }
        }
    }
}
