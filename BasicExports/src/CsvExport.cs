/*
 * Exports each evaluation of a project as a CSV matrix of pairwise result values, writing at most
 * one file per evaluation that has results. Export takes its settings either from fixed batch
 * values, when the command line carries the export switch, or from a settings dialog. It then
 * builds a file name for each evaluation and hands it to a progress worker. The worker unpacks its
 * arguments and calls BackgroundExport, which keys both document groups through
 * GetCsvExportDictionary and sorts them by key. BackgroundExport then writes a header row of
 * column titles followed by one row per document, with cells holding similarity values or their
 * complement.
 */
using GenericHelpers;
using GenericHelpers.CommandLine;
using GenericHelpers.Dialogs;
using GenericHelpers.Progress.Gui;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Exports;
using DalreVia.Plugins.Progress;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static BasicExports.Properties.Resources;

namespace BasicExports
{
    public class CsvExport : PluginBase, IExport
    {
        /// <summary>
        /// Fixed value returned by TypeId, so every instance of this export reports the same
        /// identifier.
        /// </summary>
        private readonly Guid typeId = new Guid("26332522-7735-4766-82DD-8A8DA5B43E43");

        public override Guid TypeId => typeId;

        public override string Title => CsvExport_CSV_File;

        public override string Description => CsvExport_Export_results_in_CSV_format_;

        public void Export(IProject project)
        {
            var csvExportSettings = new CsvExportSettings(project);

            string exportPath;
            var commandLineArguments = CommandLineOptionSet.GetCommandLineArgument();

            // Batch mode skips the dialog and forces these settings: similarity values, semicolon
            // delimiter, sorting by document number, dot decimal mark, ascending order and empty
            // cells for NaN.
            if (commandLineArguments.ContainsKey(Global_Export))
            {
                csvExportSettings.ExportSimilarityValues = true;
                csvExportSettings.Delimiter = ";";
                csvExportSettings.SortBy = "Dokumentennummer";
                csvExportSettings.DotAsDecimalMark = true;
                csvExportSettings.ReverseSorting = false;
                csvExportSettings.EmptyFieldsForAllNaNValues = true;

                // The folder is read through the indexer, so batch mode relies on the folder
                // argument being passed alongside the export switch.
                exportPath = commandLineArguments[Global_Folder];

                if (!Directory.Exists(exportPath))
                {
                    // If the folder cannot be created, the error is shown and the whole export
                    // ends before any evaluation is written.
                    try
                    {
                        Directory.CreateDirectory(exportPath);
                    }
                    catch (Exception ex)
                    {
                        ExceptionDialog.Show(CsvExport_An_error_occurred_while_creating_the_folder_for_batch_processing_, ex, ExceptionDialogButtons.Ok);
                        return;
                    }
                }
            }
            else
            {
                // In interactive mode, cancelling the settings dialog aborts without writing
                // anything; otherwise the path chosen in the dialog is used.
                if (csvExportSettings.ShowDialog() != DialogResult.OK)
                    return;

                exportPath = csvExportSettings.ExportPath;
            }

            foreach (var evaluation in project.Evaluations)
            {
                // Evaluations without results produce no file.
                if (evaluation.Results.Count <= 0)
                    continue;

                var filename = evaluation.Title;

                // The file name encodes the options: the title, a sort suffix, -RevSort when
                // reversed, then -Sim or -DisSim. For example, title Run1 sorted by title,
                // reversed, with dissimilarity gives Run1-Title-RevSort-DisSim. A SortBy value not
                // matched here adds no sort suffix.
                switch (csvExportSettings.SortBy)
                {
                    case "Dokumentennummer": // Document Number
                        filename += "-DocNum";
                        break;

                    case "Title":
                        filename += "-Title";
                        break;

                    case "Application Date":
                        filename += "-ApplDate";
                        break;

                    case "Issue Date":
                        filename += "-IssueDate";
                        break;

                    case "Publication Date":
                        filename += "-PublicationDate";
                        break;
                }

                if (csvExportSettings.ReverseSorting)
                {
                    filename += "-RevSort";
                }

                if (csvExportSettings.ExportSimilarityValues)
                {
                    filename += "-Sim";
                }
                else
                {
                    filename += "-DisSim";
                }

                // Remove invalid characters.
                var reservedCharacters = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

                // Every character that is invalid in a file name or path is removed from the built
                // name, so A/B becomes AB. This runs before the folder and extension are added, so
                // the separators in exportPath are kept.
                for (var counter = 0; counter < reservedCharacters.Length; counter++)
                {
                    var invalidCharacter = reservedCharacters[counter];
                    filename = filename.Replace(invalidCharacter.ToString(CultureInfo.InvariantCulture), string.Empty);
                }


                // In batch mode the name gets a suffix: an underscore and the token value. With
                // the alternative token argument, the name is replaced by that value alone.
                // Otherwise it gets an underscore and a local timestamp to the second.
                if (commandLineArguments.ContainsKey(Global_Export)) // Batch Processing
                {
                    if (commandLineArguments.ContainsKey(Global_Token))
                    {
                        filename = Path.Combine(exportPath, filename + '_' + commandLineArguments[Global_Token] + ".csv");
                    }
                    else if (commandLineArguments.ContainsKey(Global_Token_))
                    {
                        filename = Path.Combine(exportPath, commandLineArguments[Global_Token_] + ".csv");
                    }
                    else
                    {
                        filename = Path.Combine(exportPath, filename + '_' + $"{DateTime.Now:yyyy-MM-dd__HH-mm-ss}" + ".csv");
                        // The timestamp has one-second resolution, so waiting just over a second
                        // gives the next evaluation's file a different name.
                        Thread.Sleep(1100);
                    }
                }
                else
                {
                    filename = Path.Combine(exportPath, filename + ".csv");
                }

                // The overwrite prompt appears only in interactive mode; batch mode overwrites
                // without asking. Yes writes the file, Cancel stops before the remaining
                // evaluations, and any other answer skips this evaluation.
                if (File.Exists(filename) && (!commandLineArguments.ContainsKey(Global_Export))) // Batch Processing
                {
                    switch (MessageBox.Show(string.Format(CsvExport_Should_the_file__X__be_overwritten_, filename), CsvExport_File_already_exists, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        case DialogResult.No:
                            continue;

                        case DialogResult.Yes:
                            Export(project, evaluation, filename, csvExportSettings);
                            continue;

                        case DialogResult.Cancel:
                            return;

                        default:
                            continue;
                    }
                }

                Export(project, evaluation, filename, csvExportSettings);
            }

        }

        /// <summary>
        /// Runs the export of one evaluation through a progress worker with its own progress form.
        /// The argument array passed here must keep the order that Worker_DoWork casts by position.
        /// </summary>
        private static void Export(IProject project, IEvaluation evaluation, string filename, CsvExportSettings csvExportSettings)
        {
            var worker = new ProgressBackgroundWorker(new GenericProgressForm(string.Format(CsvExport_Export_of___X__is_in_progress___, filename), true), 0);
            worker.RunWorkerSync(new object[] { project, evaluation, filename, csvExportSettings }, Worker_DoWork);
        }

        private static void Worker_DoWork(object sender, ProgressBackgroundWorkerEventArgs e)
        {
            e.ProcessController.Progress.Report(0, "CSV-Export");

            // Unpacks the array built in Export by position: project, evaluation, file name,
            // settings.
            BackgroundExport(e.ProcessController, (IProject)((object[])e.Argument)[0], (IEvaluation)((object[])e.Argument)[1], (string)((object[])e.Argument)[2], (CsvExportSettings)((object[])e.Argument)[3]);
        }

        private static void BackgroundExport(IProcessController processController, IProject project, IEvaluation evaluation, string filename, CsvExportSettings csvExportSettings)
        {
            // The target file is created or truncated before any preparation, so an early return
            // on cancellation leaves it empty. The finally block disposes the writer on every
            // path.
            var csvExportOutput = File.CreateText(filename);
            try
            {
                var exportLine = new List<string>();

                #region Prepare the Export Group1, sort by the key and handle duplicates

                // Document group index 1 is keyed first and index 0 second, and each call reports
                // its own progress caption.
                var csvExportGroup1 = GetCsvExportDictionary(project.DocumentGroups[1], processController, csvExportSettings, CsvExport_Preparation_of_Document_Group__1_of_2_);
                if (processController.CancellationPending) return;

                var csvExportGroup2 = GetCsvExportDictionary(project.DocumentGroups[0], processController, csvExportSettings, CsvExport_Preparation_of_Document_Group__2_of_2_);
                if (processController.CancellationPending) return;

                // Rows come from csvExportGroup2, which holds DocumentGroups[0], and columns come
                // from csvExportGroup1, which holds DocumentGroups[1]. Both lists are ordered by
                // their string key, ascending or descending.
                List<KeyValuePair<string, IReadOnlyDocument>> csvExportGroup1EnumerableSortedByKey;
                List<KeyValuePair<string, IReadOnlyDocument>> csvExportGroup2EnumerableSortedByKey;
                if (csvExportSettings.ReverseSorting)
                {
                    processController.Progress.Report(string.Format(CsvExport_Preparation_ExportGroup_0___Reversing_the_sort_order, 1));
                    csvExportGroup1EnumerableSortedByKey = new List<KeyValuePair<string, IReadOnlyDocument>>(from kvp in csvExportGroup2 orderby kvp.Key descending select kvp);

                    processController.Progress.Report(string.Format(CsvExport_Preparation_ExportGroup_0___Reversing_the_sort_order, 2));
                    csvExportGroup2EnumerableSortedByKey = new List<KeyValuePair<string, IReadOnlyDocument>>(from kvp in csvExportGroup1 orderby kvp.Key descending select kvp);

                    // If a group is empty, for example when SortBy matched none of the keying
                    // cases, First throws InvalidOperationException before this check runs.
                    if (string.IsNullOrEmpty(csvExportGroup1EnumerableSortedByKey.First().Key))
                        throw new ArgumentException(string.Format(CsvExport_Export_Group__0__has_an_invalid_first_element_, 1));

                    if (string.IsNullOrEmpty(csvExportGroup2EnumerableSortedByKey.First().Key))
                        throw new ArgumentException(string.Format(CsvExport_Export_Group__0__has_an_invalid_first_element_, 2));
                }
                else
                {
                    processController.Progress.Report(string.Format(CsvExport_Preparation_of_Export_Group__0_, 1));
                    csvExportGroup1EnumerableSortedByKey = new List<KeyValuePair<string, IReadOnlyDocument>>(from kvp in csvExportGroup2 orderby kvp.Key select kvp);

                    processController.Progress.Report(string.Format(CsvExport_Preparation_of_Export_Group__0_, 2));
                    csvExportGroup2EnumerableSortedByKey = new List<KeyValuePair<string, IReadOnlyDocument>>(from kvp in csvExportGroup1 orderby kvp.Key select kvp);

                    // As in the reversed branch, an empty group makes Last throw
                    // InvalidOperationException before the key is checked.
                    if (string.IsNullOrEmpty(csvExportGroup1EnumerableSortedByKey.Last().Key))
                        throw new ArgumentException(string.Format(CsvExport_Export_Group__0__has_an_invalid_last_element_, 1));

                    if (string.IsNullOrEmpty(csvExportGroup2EnumerableSortedByKey.Last().Key))
                        throw new ArgumentException(string.Format(CsvExport_Export_Group__0__has_an_invalid_last_element_, 2));
                }

                #endregion


                #region Finally make the Export

                processController.Progress.Start();
                processController.Progress.Report(CsvExport_Creating_the_CSV_File);

                // rowCount is the number of row documents and the divisor for the percentage
                // reported per row.
                var rowCount = csvExportGroup1EnumerableSortedByKey.Count();

                exportLine.Clear();
                // The header row is a literal 0 in the corner cell, then the title of each column
                // document in column order.
                exportLine.Add("0");
                exportLine.AddRange(from keyValuePairGroup2 in csvExportGroup2EnumerableSortedByKey select keyValuePairGroup2.Value.Title);

                string deli;
                // The setting holds either a literal delimiter or a placeholder name. Any other
                // value throws before anything is written to the file.
                switch (csvExportSettings.Delimiter)
                {
                    case ";":
                    case ",":
                        deli = csvExportSettings.Delimiter;
                        break;
                    case "{Tab}":
                        deli = "\t";
                        break;
                    case "{Space}":
                        deli = " ";
                        break;
                    default:
                        throw new Exception("Delimiter Mark unknown!");
                }

                csvExportOutput.WriteLine(string.Join(deli, exportLine.ToArray()));

                // en-US formats a quarter as 0.25 and de-DE as 0,25; DotAsDecimalMark picks
                // between them for each cell.
                var cultureInfoEnUs = new CultureInfo("en-US");
                var cultureInfoDeDe = new CultureInfo("de-DE");

                var progressCounter = 0;
                foreach (var keyValuePairGroup1 in csvExportGroup1EnumerableSortedByKey)
                {
                    // Cancellation while writing throws rather than returning. The finally block
                    // still disposes the writer, so the file keeps the rows written so far.
                    if (processController.CancellationPending)
                        throw new CancelException(CsvExportSettings_The_Export_was_canceled_by_the_user_);

                    progressCounter++;

                    // progressCounter is the 1-based row index; with 12 rows, row 3 reports
                    // 3/12*100 = 25.
                    processController.Progress.Report((int)((float)progressCounter / rowCount * 100.0));

                    exportLine.Clear();
                    exportLine.Add(keyValuePairGroup1.Value.Title);

                    // forCounter2 is the 1-based column index and is compared with progressCounter
                    // to find the diagonal.
                    var forCounter2 = 0;
                    foreach (var keyValuePairGroup2 in csvExportGroup2EnumerableSortedByKey)
                    {
                        forCounter2++;

                        float value;
                        try
                        {
                            // Triangular mode blanks cells below the diagonal. In row 3, column 2
                            // gives NaN, column 3 is the diagonal and column 4 is looked up. The
                            // diagonal itself is blanked only when DoNotExportValuesOnTheDiagonal
                            // is set.
                            if (csvExportSettings.ExportTriangularMatrix)
                            {
                                if (progressCounter > forCounter2)
                                    value = float.NaN;
                                else
                                {
                                    if (forCounter2 == progressCounter)
                                    {
                                        if (csvExportSettings.DoNotExportValuesOnTheDiagonal)
                                            value = float.NaN;
                                        else
                                            value = evaluation.Results[keyValuePairGroup1.Value, keyValuePairGroup2.Value];
                                    }
                                    else
                                    {
                                        value = evaluation.Results[keyValuePairGroup1.Value, keyValuePairGroup2.Value];
                                    }
                                }
                            }
                            else
                            {
                                value = evaluation.Results[keyValuePairGroup1.Value, keyValuePairGroup2.Value];
                            }
                            // NaN cells skip inversion and decimal formatting. They are written
                            // empty when requested or in triangular mode, and otherwise as the
                            // invariant text NaN.
                            if (float.IsNaN(value))
                            {
                                if (csvExportSettings.EmptyFieldsForAllNaNValues || csvExportSettings.ExportTriangularMatrix)
                                {
                                    exportLine.Add(string.Empty);
                                }
                                else
                                {
                                    exportLine.Add(value.ToString(CultureInfo.InvariantCulture));
                                }
                                continue;
                            }

                            // Dissimilarity is the complement of the stored value, so 0.8 becomes
                            // about 0.2.
                            if (!csvExportSettings.ExportSimilarityValues)
                            {
                                value = 1.0f - value;
                            }
                        }
                        catch
                        {
                            // Any exception from the lookup or the inversion yields -1, which the
                            // next step replaces according to the output mode.
                            value = -1.0f;
                        }

                        // A value of -1 becomes 0 in similarity output and 1 in dissimilarity
                        // output.
                        if (value == -1f)
                        {
                            if (csvExportSettings.ExportSimilarityValues) 
                                value = 0f;
                            else 
                                value = 1f;
                        }

                        if (csvExportSettings.DotAsDecimalMark)
                            exportLine.Add(value.ToString(cultureInfoEnUs));
                        else
                            exportLine.Add(value.ToString(cultureInfoDeDe));
                    }
                    // Each row is the row document's title followed by one cell per column. Fields
                    // are joined with the chosen delimiter as they are, without quoting.
                    csvExportOutput.WriteLine(string.Join(deli, exportLine.ToArray()));
                }
                exportLine.Clear();
                csvExportOutput.Flush();
                csvExportOutput.Close();

                #endregion 
            }
            finally
            {
                csvExportOutput.Dispose();
            }
        }

        /// <summary>
        /// Builds a map from sort key to document for one group, in parallel. Keys must be unique,
        /// and the dictionary's enumeration order is unspecified, which is why the caller sorts the
        /// result.
        /// </summary>
        private static ConcurrentDictionary<string, IReadOnlyDocument> GetCsvExportDictionary(IEnumerable<IReadOnlyDocument> documents, IProcessController processController, CsvExportSettings csvExportSettings, string caption)
        {
            #region Prepare the Export Group, keyed by the sort criterion and handle duplicates

            processController.Progress.Start();
            processController.Progress.Report(caption);

            var cultureInfoEnUs = new CultureInfo("en-US");

            var csvExportGroup = new ConcurrentDictionary<string, IReadOnlyDocument>();

            var progressCounter = 0;
            // The input is copied to a list so its count is known for the percentage.
            var documentsAsList = new List<IReadOnlyDocument>(documents);
            var documentsCount = documentsAsList.Count;

            Parallel.ForEach(documentsAsList, document =>
            {
                // An exception thrown inside Parallel.ForEach reaches the caller wrapped in an
                // AggregateException.
                if (processController.CancellationPending) throw new CancelException(CsvExportSettings_The_Export_was_canceled_by_the_user_);

                progressCounter++;
                processController.Progress.Report((int)((float)progressCounter / documentsCount * 100.0));

                // Keys depend on the sort option: the Number metadata or else the title for
                // document number, the title for Title, and for the date options the date as
                // yyyyMMdd plus a space and the DocumentId. Any other SortBy value adds nothing,
                // leaving the group empty.
                switch (csvExportSettings.SortBy)
                {
                    case "Dokumentennummer":
                    case "n.a.":
                        // Without a Number entry the title is used, and a repeated title falls
                        // back to title--DocumentId. A repeated Number throws.
                        if (document.Meta.Values.ContainsKey("Number"))
                        {
                            if (!csvExportGroup.TryAdd(document.Meta.Values["Number"], document))
                                throw new ArgumentException(string.Format(CsvExport_The_Element___0___could_not_be_added_to_the_ConcurrentDictionary_, document.Meta.Values["Number"]));
                        }
                        else
                        {
                            if (!csvExportGroup.TryAdd(document.Title, document))
                            {
                                if (!csvExportGroup.TryAdd(document.Title + "--" + document.DocumentId, document))
                                    throw new ArgumentException(string.Format(CsvExport_The_Element___0___could_not_be_added_to_the_ConcurrentDictionary_, document.Title));
                            }
                        }

                        break;

                    case "Title":
                        // Sorting by title requires unique titles in the group; a duplicate
                        // throws.
                        if (!csvExportGroup.TryAdd(document.Title, document))
                            throw new ArgumentException(string.Format(CsvExport_The_Element___0___could_not_be_added_to_the_ConcurrentDictionary_, document.Title));
                        break;

                    case "Application Date":
                        // A date that does not parse leaves DateTime.MinValue, giving the prefix
                        // 00010101, so the document sorts first in ascending order. A date of
                        // 2019-03-15 on document 42 gives the key 20190315 42, and the fixed-width
                        // yyyyMMdd form keeps string order chronological.
                        DateTime.TryParseExact(document.Meta.Values["ApplDate"], "yyyy-MM-dd", cultureInfoEnUs, DateTimeStyles.None, out DateTime metaApplDate);
                        if (!csvExportGroup.TryAdd(metaApplDate.ToString("yyyyMMdd") + " " + document.DocumentId, document))
                            throw new ArgumentException(string.Format(CsvExport_The_Element___0___could_not_be_added_to_the_ConcurrentDictionary_, document.DocumentId));
                        break;

                    case "Publication Date":
                        // Same keying as the application date, using the PublicationDate metadata
                        // entry.
                        DateTime.TryParseExact(document.Meta.Values["PublicationDate"], "yyyy-MM-dd", cultureInfoEnUs, DateTimeStyles.None, out DateTime metaPublicationDate);
                        if (!csvExportGroup.TryAdd(metaPublicationDate.ToString("yyyyMMdd") + " " + document.DocumentId, document))
                            throw new ArgumentException(string.Format(CsvExport_The_Element___0___could_not_be_added_to_the_ConcurrentDictionary_, document.DocumentId));
                        break;

                    case "Issue Date":
                        // Same keying as the application date, using the IssueDate metadata entry.
                        DateTime.TryParseExact(document.Meta.Values["IssueDate"], "yyyy-MM-dd", cultureInfoEnUs, DateTimeStyles.None, out DateTime metaIssueDate);
                        if (!csvExportGroup.TryAdd(metaIssueDate.ToString("yyyyMMdd") + " " + document.DocumentId, document))
                            throw new ArgumentException(string.Format(CsvExport_The_Element___0___could_not_be_added_to_the_ConcurrentDictionary_, document.DocumentId));
                        break;
                }
            });
            #endregion

            return csvExportGroup;
        }
    }
}
