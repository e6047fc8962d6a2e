/*
 * Writes a term-document matrix and a set of per-term statistics into an Excel workbook through
 * EPPlus, one worksheet per measure. ExportExcelFile picks the target path and fills the TDM sheet
 * first. It then adds tf-idf, df entropy, tf entropy, weighted tf entropy and a Results sheet,
 * either as live formulas that read the TDM sheet or as values computed in C#. These methods share
 * static state: the document index, a per-term TdmExcelInfo dictionary and per-document term
 * totals. That state is filled while the TDM sheet is written and read by the later sheets, so the
 * order of calls matters: TDM first, the tf entropy sheet before the weighted one, and the
 * weighted values before Results.
 */
using GenericHelpers;
using GenericHelpers.Collections;
using OfficeOpenXml;
using OfficeOpenXml.ConditionalFormatting;
using OfficeOpenXml.Style;
using DalreVia.Plugins.Progress;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using TermDocumentMatrixEvaluator.Properties;

namespace TermDocumentMatrixEvaluator
{
    /// <summary>
    /// All state passed between the sheet methods lives in static fields, so one export has to
    /// finish before another starts on any instance. ExportExcelFile resets that state at the start
    /// of each call.
    /// </summary>
    public class ExportAsExcel : ExportBase
    {
        /// <summary>
        /// Maps a document title to its zero-based document index and is set from the caller's
        /// dictionary in ExportExcelFile. Its key order gives the header columns, and its count
        /// gives S, the number of documents used by every measure.
        /// </summary>
        private static SortedDictionary<string, int> documentReferenceDictionary = new SortedDictionary<string, int>();

        /// <summary>
        /// Maps each term to its df, tf and per-document counts, filled row by row in
        /// AddTdmWorksheet. The static sheets iterate it to write their rows, and the static tf
        /// entropy sheet adds per-document entropy values to each entry.
        /// </summary>
        private static Dictionary<string, TdmExcelInfo> tdmExcelInfoDictionary = new Dictionary<string, TdmExcelInfo>();

        /// <summary>
        /// Deferred, key-sorted view of the term dictionary, enumerated only when rows are not
        /// sorted by term frequency.
        /// </summary>
        private static IOrderedEnumerable<KeyValuePair<string, Dictionary<int, int>>> orderedNgramList;

        /// <summary>
        /// Frequency groups from the term frequency collection, ordered for the frequency-sorted
        /// branch of AddTdmWorksheet.
        /// </summary>
        private static IOrderedEnumerable<IGrouping<string, string>> orderedCollection;

        /// <summary>
        /// Total count of all exported terms per document index, summed while the TDM rows are
        /// written. The static tf entropy sheets use it as the denominator of a term's share in a
        /// document. Example: counts 2 and 6 for two terms in document 0 give 8.
        /// </summary>
        private static long[] termsInDokument;

        /// <summary>
        /// Width applied to column A, which holds the term, on every generated sheet.
        /// </summary>
        private const int WIDTH_TERM_COLUMN = 30;

        /// <summary>
        /// Inzidenzmatrix als Microsoft Excel-Datei exportieren
        /// </summary>
        public void ExportExcelFile(IProcessController processController, string validatedProjectTitle, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, SortedDictionary<string, int> docReferenceDictionary, ConcurrentDictionary<string, Dictionary<int, int>> concurrentTermDocumentDictionary, ConcurrentDictionary<int, long> documentTotalNgramCount)
        {
            // The command-line arguments decide between batch mode and interactive mode. In batch
            // mode they may also give the row limit, the target folder and a token for the file
            // name.
            var commandLineOption = GenericHelpers.CommandLine.CommandLineOptionSet.GetCommandLineArgument();

            var termFrequencyCollection = new HashSet<string>();
            // GetTermFrequency returns the frequency collection used for frequency sorting. It
            // leaves in termFrequencyCollection, passed by ref, the set of terms that the
            // key-sorted branch of AddTdmWorksheet accepts as validTerms.
            var termFrequencies = GetTermFrequency(concurrentTermDocumentDictionary, termDocumentMatrixEvaluatorConfiguration, ref termFrequencyCollection, validatedProjectTitle);

            // Replaces the shared document index and allocates fresh per-document totals, so sums
            // from a previous export do not carry over into the tf entropy denominators.
            documentReferenceDictionary = docReferenceDictionary;
            termsInDokument = new long[documentReferenceDictionary.Count];

            // Zero means no row limit; the limit is only read in batch mode.
            long limit = 0;
            string folder;

            var batchMode = false;

            // The presence of the evaluate option alone switches on batch mode. Every other option
            // is only looked at inside this branch.
            if (commandLineOption.ContainsKey(Resources.Global_Evaluate))
            {
                batchMode = true;

                if (commandLineOption.ContainsKey(Resources.Global_TDM_Limit))
                {
                    // A limit that is not a valid long aborts the export after both the message
                    // and the raw value have been written to the console.
                    if (!long.TryParse(commandLineOption[Resources.Global_TDM_Limit], out limit))
                    {
                        Console.WriteLine(GenericHelpers.StringUtils.LogLineStart + Resources.ExportAsExcel_Parameter_TDM_Limit_could_not_be_evaluated_);
                        Console.WriteLine(GenericHelpers.StringUtils.LogLineStart + "TDM-Limit: " + commandLineOption[Resources.Global_TDM_Limit]);
                        throw new Exception(Resources.ExportAsExcel_Parameter_TDM_Limit_could_not_be_evaluated_);
                    }

                    // A limit above one million is cut to one million only when the matrix also
                    // has more than one million terms. With fewer terms a larger limit is kept as
                    // given. Example: limit 2,000,000 with 1,500,000 terms becomes 1,000,000.
                    if (limit > 1000000 && concurrentTermDocumentDictionary.Count > 1000000)
                    {
                        Console.WriteLine(GenericHelpers.StringUtils.LogLineStart + string.Format(Resources.ExportAsExcel_Parameter_TDM_Limit_has_been_set_to__X__, limit));
                        limit = 1000000;
                    }
                }

                // The folder option wins, then the configured document location if that directory
                // exists. With neither, the export is aborted before any file is touched.
                if (commandLineOption.ContainsKey(Resources.Global_Folder))
                {
                    folder = commandLineOption[Resources.Global_Folder];
                }
                else if (Directory.Exists(termDocumentMatrixEvaluatorConfiguration.DocumentLocation))
                {
                    folder = termDocumentMatrixEvaluatorConfiguration.DocumentLocation;
                }
                else
                {
                    Console.WriteLine(GenericHelpers.StringUtils.LogLineStart + Resources.ExportAsExcel_The_TDM_evaluation_module_has_not_set_a_path_for_the_file_to_be_exported_);
                    throw new Exception(Resources.ExportAsExcel_The_TDM_evaluation_module_has_not_set_a_path_for_the_file_to_be_exported_);
                }

                // From here on, folder holds the full path of the .xlsx file rather than a
                // directory.
                if (commandLineOption.ContainsKey(Resources.Global_Token) || commandLineOption.ContainsKey(Resources.Global_Token_))
                {
                    // When both token options are given, the one that builds a TDM_<title>_<token>
                    // name wins over the one that uses the token alone as the file name.
                    if (commandLineOption.ContainsKey(Resources.Global_Token_))
                    {
                        folder = Path.Combine(folder, "TDM_" + validatedProjectTitle + "_" + commandLineOption[Resources.Global_Token_] + ".xlsx");
                    }
                    else if (commandLineOption.ContainsKey(Resources.Global_Token))
                    {
                        folder = Path.Combine(folder, commandLineOption[Resources.Global_Token] + ".xlsx");
                    }
                }
                else
                {
                    // In batch mode without a token option the file takes the project title.
                    folder = Path.Combine(folder, validatedProjectTitle + ".xlsx");
                }
            }
            else
            {
                // Outside batch mode the file always goes into the configured document location
                // and is named after the validated project title. This path does not check that
                // the location exists.
                folder = Path.Combine(termDocumentMatrixEvaluatorConfiguration.DocumentLocation, validatedProjectTitle + ".xlsx");
            }

            // An existing file is removed so that the package below starts from an empty workbook.
            // Otherwise EPPlus would load the old file, and adding the TDM sheet again would clash
            // with the sheet name already in it.
            if (File.Exists(folder))
            {
                File.Delete(folder);
            }

            // The package reaches the disk only through Save at the end. A CancelException thrown
            // by any sheet method therefore leaves no file at this path.
            var excelPackage = new ExcelPackage(new FileInfo(folder));

            //Dictionary leeren
            tdmExcelInfoDictionary.Clear();

            // ln is the number of data rows written to the TDM sheet. The formula sheets create
            // exactly that many rows, so row r of every formula sheet refers to TDM row r.
            var ln = AddTdmWorksheet(processController, concurrentTermDocumentDictionary, excelPackage, termDocumentMatrixEvaluatorConfiguration, termFrequencies, batchMode, limit, termFrequencyCollection);

            // Formula mode writes Excel formulas that reference the TDM sheet, so Excel
            // recalculates them from the TDM counts. The static branch writes numbers computed
            // from the shared dictionaries. Both branches add the sheets in the same order and
            // under the same names, which the cross-sheet formulas and the Results sheet rely on.
            if (termDocumentMatrixEvaluatorConfiguration.ExcelUseFormulas)
            {
                //Tf-idf
                AddTfIdfWorksheetWithFormulas(processController, excelPackage, termDocumentMatrixEvaluatorConfiguration, ln);

                //Entropie (df)
                AddEntropySingleDfWorksheetWithFormulas(processController, excelPackage, termDocumentMatrixEvaluatorConfiguration, ln);

                // Entropie (tf)
                AddEntropySingleTfWorksheetWithFormulas(processController, excelPackage, termDocumentMatrixEvaluatorConfiguration, ln);

                // Gewichtete Entropie (tf)
                AddWeightedEntropySingleTfWorksheetWithFormulas(processController, excelPackage, termDocumentMatrixEvaluatorConfiguration, ln);

                // Ergebnisse
                AddResultsWorksheetWithFormulas(processController, excelPackage, ln);
            }
            else
            {
                //Tf-idf
                AddTfIdfWorksheetStatic(processController, excelPackage, termDocumentMatrixEvaluatorConfiguration);

                //Entropie (df)
                AddEntropySingleDfWorksheetStatic(processController, excelPackage, termDocumentMatrixEvaluatorConfiguration);

                // Entropie (tf)
                AddEntropySingleTfWorksheetStatic(processController, excelPackage, termDocumentMatrixEvaluatorConfiguration);

                // Gewichtete Entropie (tf)
                AddWeightedEntropySingleTfWorksheetStatic(processController, excelPackage, termDocumentMatrixEvaluatorConfiguration);

                // Ergebnisse
                AddResultsWorksheetStatic(processController, excelPackage);
            }

            // The last progress step is reported before Save, which serialises every sheet in one
            // go.
            processController.Progress.Report(100, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Document_being_saved__Please_wait_);

            excelPackage.Save();

            processController.Log.Write(Resources.Global_Term_Document_Matrix_saved_as__ + folder);
        }

        /// <summary>
        /// Writes the TDM sheet. Row 1 holds the headers, and each later row holds a term in column
        /// A and its count in each document column, with a blank cell where a document lacks the
        /// term. While writing, it records df, tf and per-document counts in tdmExcelInfoDictionary
        /// and adds to termsInDokument. It returns the number of data rows; for example, three
        /// terms end with currentRow 4 and return 3.
        /// </summary>
        private static int AddTdmWorksheet(IProcessController processController, ConcurrentDictionary<string, Dictionary<int, int>> concurrentTermDocumentDictionary, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, NameValueCollection termFrequencyCollection, bool batchMode, long limit, HashSet<string> validTerms)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add("TDM");

            var excelPutInQuotationMarks = termDocumentMatrixEvaluatorConfiguration.ExcelPutTermInQuotationMarks;
            var excelChopUsptoTitles = termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles;
            // These are two independent switches: whether rows are grouped by term frequency, and
            // whether those groups run ascending or descending.
            var excelSortByTermFrequencyColumn = termDocumentMatrixEvaluatorConfiguration.ExcelSortByTermFrequencyColumn;
            var excelSortByTermFrequencyColumnAz = termDocumentMatrixEvaluatorConfiguration.ExcelSortByTermFrequencyColumnAz;

            // Row 1 gets "Term" and one title per document. The formula sheets count the non-empty
            // cells of this row, minus one for "Term", to get the document count S.
            WriterHeaderRow(worksheet, excelChopUsptoTitles);

            // Die Dictionaries sortieren
            orderedNgramList = concurrentTermDocumentDictionary.OrderBy(c => c.Key);

            // Den aktuellen Zeilenzähler auf den Wert der Einträge setzen
            var currentRow = 1;

            int column;

            var processedCounter = 0;
            // Progress is measured against every entry in the term dictionary, including terms
            // that the key-sorted branch skips, so the reported percentage can stay below 100 when
            // terms are filtered out.
            var numLines = concurrentTermDocumentDictionary.Count;
            var lastPercentage = 0;

            if (excelSortByTermFrequencyColumn)
            {
                // Den Treffer nach Häufigkeit sortieren
                if (excelSortByTermFrequencyColumnAz)
                {
                    // Groups the frequency collection by its keys and orders the groups with
                    // NaturalSortComparer: ascending when the Az setting is on, descending
                    // otherwise.
                    orderedCollection = termFrequencyCollection.ToILookup().OrderBy(x => x.Key, new NaturalSortComparer<string>());
                }
                else
                {
                    orderedCollection = termFrequencyCollection.ToILookup().OrderByDescending(x => x.Key, new NaturalSortComparer<string>());
                }

                // Die Terme zeilenweise zum Dokument ausschreiben
                foreach (var ordered1 in orderedCollection)
                {
                    // Terms inside one frequency group are ordered with the default string
                    // comparer, so terms with equal frequency appear alphabetically.
                    foreach (var ordered2 in ordered1.ToList<string>().OrderBy(x => x))
                    {
                        // The row limit applies only in batch mode, only with a positive limit and
                        // only in this frequency-sorted branch. break leaves just the inner loop,
                        // but every later group breaks again on its first term, so no further rows
                        // are written.
                        if (batchMode && limit > 0 && processedCounter >= limit)
                        {
                            break;
                        }

                        // The percentage is computed in integers, and a report is sent only when
                        // it rises, so there is at most one report per percentage point however
                        // many terms there are.
                        if (processedCounter * 100 / numLines > lastPercentage)
                        {
                            lastPercentage = processedCounter * 100 / numLines;

                            processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___TDM);
                        }

                        processedCounter++;

                        column = 0;

                        // Ausgabezeile zählen
                        currentRow++;

                        // The term must be a key of the term dictionary: the grouped collection
                        // supplies the order and the dictionary supplies the counts.
                        var currentTerm = concurrentTermDocumentDictionary[ordered2];

                        // Den N-Gram an die aktuelle Zelle schreiben 
                        if (!excelPutInQuotationMarks)
                        {
                            worksheet.Cells[currentRow, ++column].Value = ordered2;
                        }
                        else
                        {
                            // With quoting on, the quotes become part of the cell text. The
                            // formula sheets copy them through their TDM!A references, while the
                            // static sheets write the bare dictionary key.
                            worksheet.Cells[currentRow, ++column].Value = "\"" + ordered2 + "\"";
                        }

                        var df = 0;
                        var tf = 0;

                        var termCountInDocumentDictionary = new Dictionary<int, int>();

                        // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                        for (var documentReferenceCounter = 0; documentReferenceCounter < documentReferenceDictionary.Count; ++documentReferenceCounter)
                        {
                            // Cancellation is checked once per cell. The exception ends the whole
                            // export, and no file is saved.
                            if (processController.CancellationPending)
                            {
                                throw new CancelException();
                            }

                            // Column k+2 belongs to document index k. The header row writes titles
                            // in the sorted key order of documentReferenceDictionary, so titles
                            // and counts line up only when the dictionary's values number the
                            // documents in that same order.
                            if (currentTerm.ContainsKey(documentReferenceCounter))
                            {
                                // Only documents that contain the term get a cell value; absent
                                // ones stay blank. That lets COUNT over a TDM row return df in the
                                // formula sheets, and lets ISNUMBER tell present cells from absent
                                // ones.
                                var termCount = currentTerm[documentReferenceCounter];

                                // Die Häufigkeit zu dem Dokument schreiben
                                worksheet.Cells[currentRow, ++column].Value = termCount;
                                // df counts the documents that contain the term, and tf sums its
                                // counts over all documents. Example: counts 3 and 1 in two of
                                // four documents give df 2 and tf 4.
                                df++;
                                tf += currentTerm[documentReferenceCounter];
                                termCountInDocumentDictionary.Add(documentReferenceCounter, termCount);
                                // Each exported term adds its count to the document total, so
                                // terms cut off by the limit are not part of any total.
                                termsInDokument[documentReferenceCounter] += currentTerm[documentReferenceCounter];
                            }
                            else
                            {
                                //orderedCollection.Key mit 0 belegen falls nicht vorhanden
                                column++;
                            }
                        }

                        // A term can appear only once per run because Add throws on a duplicate
                        // key, which is why ExportExcelFile clears the dictionary first.
                        tdmExcelInfoDictionary.Add(ordered2, new TdmExcelInfo
                        {
                            Df = df,
                            Tf = tf,
                            TermCountInDocumentDictionary = termCountInDocumentDictionary
                        });
                    }
                }
            }
            else
            {
                // In the key-sorted branch, rows follow the order of the dictionary keys and only
                // terms in validTerms are written. No row limit is applied here.
                foreach (var ordered2 in orderedNgramList)
                {
                    column = 0;
                    if (validTerms.Contains(ordered2.Key))
                    {
                        // Ausgabezeile zählen
                        currentRow++;

                        if (processedCounter * 100 / numLines > lastPercentage)
                        {
                            lastPercentage = processedCounter * 100 / numLines;

                            processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___TDM);
                        }

                        processedCounter++;

                        // Den N-Gram an die aktuelle Zelle schreiben 
                        if (!excelPutInQuotationMarks)
                        {
                            worksheet.Cells[currentRow, ++column].Value = ordered2.Key;
                        }
                        else
                        {
                            worksheet.Cells[currentRow, ++column].Value = "\"" + ordered2.Key + "\"";
                        }

                        var df = 0;
                        var tf = 0;

                        var termCountInDocumentDictionary = new Dictionary<int, int>();
                        // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                        for (var documentReferenceCounter = 0; documentReferenceCounter < documentReferenceDictionary.Count; ++documentReferenceCounter)
                        {
                            if (processController.CancellationPending)
                            {
                                throw new CancelException();
                            }

                            // This is the same per-document pass as in the frequency-sorted
                            // branch: present documents get their count and update df, tf and the
                            // document totals, while absent ones stay blank.
                            if (ordered2.Value.ContainsKey(documentReferenceCounter))
                            {
                                var termCount = ordered2.Value[documentReferenceCounter];

                                // Die Häufigkeit zu dem Dokument schreiben
                                worksheet.Cells[currentRow, ++column].Value = termCount;
                                df++;
                                tf += ordered2.Value[documentReferenceCounter];
                                termCountInDocumentDictionary.Add(documentReferenceCounter, termCount);
                                termsInDokument[documentReferenceCounter] += ordered2.Value[documentReferenceCounter];
                            }
                            else
                            {
                                //orderedCollection.Key mit 0 belegen falls nicht vorhanden
                                column++;
                            }
                        }

                        tdmExcelInfoDictionary.Add(ordered2.Key, new TdmExcelInfo
                        {
                            Df = df,
                            Tf = tf,
                            TermCountInDocumentDictionary = termCountInDocumentDictionary
                        });
                    }
                }
            }

            // Only the term column gets a fixed width; document columns keep the default width.
            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;

            return currentRow - 1;
        }

        /// <summary>
        /// Formula version of the tf-idf sheet. Each document cell multiplies the TDM count by
        /// log2(S/df), where S is the non-empty TDM header cells minus one and df is the number of
        /// numeric cells in the term's TDM row. A blank TDM cell yields 0. Example: S 4, df 2 and
        /// count 3 give 3 × log2(2) = 3. Afterwards two mean rows are added below the data and two
        /// mean columns to the right.
        /// </summary>
        private static void AddTfIdfWorksheetWithFormulas(IProcessController processController, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, int numDataRows)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add(Resources.ExportAsExcel_Tf_idf__single_);

            WriterHeaderRow(worksheet, termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles);

            var currentRow = 1;
            var numColumns = documentReferenceDictionary.Count;

            var lastPercentage = 0;

            // Rows are produced by position only: row r gets formulas for TDM row r, so this
            // method reads no term data from the dictionaries.
            for (var counter = 0; counter < numDataRows; ++counter)
            {
                if (processController.CancellationPending)
                {
                    throw new CancelException();
                }

                var column = 0;

                currentRow++;

                // TDM!A2 => tf-idf
                worksheet.Cells[currentRow, ++column].Formula = "TDM!A" + currentRow.ToString();
                // This is a whole-row address such as 2:2. COUNT over that TDM row gives df,
                // because column A holds text.
                var rowString = worksheet.Cells[currentRow + ":" + currentRow].Address;

                // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                for (var documentReferenceCounter = 0; documentReferenceCounter < numColumns; ++documentReferenceCounter)
                {
                    column++;

                    // This cell's own address, so each formula reads the TDM cell in the same row
                    // and column.
                    var cellString = new ExcelAddress(currentRow, column, currentRow, column).Address;

                    var formula = "TDM!" + cellString + "*LOG((COUNTA(TDM!$1:$1)-1)/" + "COUNT(TDM!" + rowString + "),2)";

                    worksheet.Cells[currentRow, column].Formula = formula;
                }

                if (counter * 100 / numDataRows > lastPercentage)
                {
                    lastPercentage = counter * 100 / numDataRows;

                    processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Tf_idf__single_);
                }
            }

            // currentRow is the last data row here, so the column means go two rows below it,
            // leaving one blank row. The positive-only means go one row further down.
            AverageColumnValues(currentRow, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_idf_, ExcelFunction.Average);

            AverageColumnValues(currentRow + 1, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_idf_0_, ExcelFunction.AverageIfGtz);

            // Row means go into column S + 3, one blank column after the last document column S +
            // 1. Example: 5 documents fill B to F, G stays blank, and the means go into H and I.
            AverageRowValues(numColumns + 3, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Term__tf_idf_, ExcelFunction.Average);

            AverageRowValues(numColumns + 4, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Term__tf_idf_0_, ExcelFunction.AverageIfGtz);

            // AutoFit with a minimum width of 10 on both mean columns.
            worksheet.Column(numColumns + 3).AutoFit(10);
            worksheet.Column(numColumns + 4).AutoFit(10);

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;
        }

        /// <summary>
        /// Value version of the tf-idf sheet. Rows come from tdmExcelInfoDictionary in its
        /// enumeration order. Each document cell gets tf × log2(S/df) where the term occurs and 0
        /// elsewhere. The method also sums the values and counts the zero cells per column and per
        /// row, which the static mean helpers turn into plain and positive-only means.
        /// </summary>
        private static void AddTfIdfWorksheetStatic(IProcessController processController, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add(Resources.ExportAsExcel_Tf_idf__single_);

            WriterHeaderRow(worksheet, termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles);

            var currentRow = 1;
            var numColumns = documentReferenceDictionary.Count;

            var lastPercentage = 0;

            // These are running sums and zero-cell counters. They are indexed by document for the
            // column means and by row minus 2 for the row means, so row 2 maps to index 0.
            var average = new double[numColumns];
            var emptyCells = new int[numColumns];
            var averageRow = new double[tdmExcelInfoDictionary.Count];
            var emptyCellsRow = new int[tdmExcelInfoDictionary.Count];

            foreach (var term in tdmExcelInfoDictionary)
            {
                var column = 0;
                //Term aufsteigend sortiert ausgeben (versuchen)
                currentRow++;

                // tf-idf
                worksheet.Cells[currentRow, ++column].Value = term.Key;

                // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                for (var dokumentCounter = 0; dokumentCounter < numColumns; ++dokumentCounter)
                {
                    if (processController.CancellationPending)
                    {
                        throw new CancelException();
                    }

                    column++;

                    // tf stays 0 unless the document is in the term's count dictionary, so absent
                    // documents fall into the zero branch.
                    var tf = 0;

                    if (term.Value.TermCountInDocumentDictionary.ContainsKey(dokumentCounter) && term.Value.TermCountInDocumentDictionary.TryGetValue(dokumentCounter, out tf) == false)
                    {
                        throw new ArgumentException(string.Format(Resources.ExportAsExcel_The_number_of_hits_for_the_document___, documentReferenceDictionary.FirstOrDefault(x => x.Value == dokumentCounter).Key, term.Key));
                    }

                    //tf-idf
                    if (tf == 0)
                    {
                        // Unlike the TDM sheet, this sheet writes explicit zeros. They are counted
                        // so that the positive-only mean can leave them out of its denominator.
                        worksheet.Cells[currentRow, column].Value = 0;

                        ++emptyCells[dokumentCounter];

                        ++emptyCellsRow[currentRow - 2];
                    }
                    else
                    {
                        // df is at least 1 here, because a nonzero count means the term occurs in
                        // this document. Example: tf 3, S 4 and df 1 give 3 × 2 = 6.
                        var df = term.Value.Df;

                        //Log-Basis 2 oder e (e = 2,71828...)?
                        var tfidf = tf * Math.Log((double)numColumns / df, 2);

                        worksheet.Cells[currentRow, column].Value = tfidf;

                        average[dokumentCounter] += tfidf;

                        averageRow[currentRow - 2] += tfidf;
                    }
                }

                // currentRow is already 2 on the first term, so the percentage runs slightly ahead
                // of the rows written.
                if (currentRow * 100 / tdmExcelInfoDictionary.Count > lastPercentage)
                {
                    lastPercentage = currentRow * 100 / tdmExcelInfoDictionary.Count;

                    processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Tf_idf__single_);
                }
            }

            // Passing the last data row puts these means two and three rows below the data, as in
            // the formula version.
            AverageColumnValuesStatic(currentRow, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_idf_, ExcelFunction.Average, average, emptyCells);

            AverageColumnValuesStatic(currentRow + 1, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_idf_0_, ExcelFunction.AverageIfGtz, average, emptyCells);

            AverageRowValuesStatic(numColumns + 3, tdmExcelInfoDictionary.Count, worksheet, Resources.ExportAsExcel_Mean_value_Term__tf_idf_, ExcelFunction.Average, averageRow, emptyCellsRow);

            AverageRowValuesStatic(numColumns + 4, tdmExcelInfoDictionary.Count, worksheet, Resources.ExportAsExcel_Mean_value_Term__tf_idf_0_, ExcelFunction.AverageIfGtz, averageRow, emptyCellsRow);

            worksheet.Column(numColumns + 3).AutoFit(10);
            worksheet.Column(numColumns + 4).AutoFit(10);

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;
        }
        
        /// <summary>
        /// Formula version of the df entropy sheet. For a term with df &lt; S, every document cell
        /// that contains the term gets −p·log2 p − (1−p)·log2(1−p) with p = df/S. Absent cells, and
        /// every cell of a term found in all S documents, get 0. The value depends only on the
        /// term, so all present cells in a row are equal. Example: df 1 of S 4 gives 0.5 + 0.311 ≈
        /// 0.811.
        /// </summary>
        private static void AddEntropySingleDfWorksheetWithFormulas(IProcessController processController, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, int numDataRows)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add(Resources.ExportAsExcel_Entropy_single__df_);

            WriterHeaderRow(worksheet, termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles);

            var currentRow = 1;
            var numColumns = documentReferenceDictionary.Count;

            var lastPercentage = 0;

            for (var counter = 0; counter < numDataRows; ++counter)
            {
                if (processController.CancellationPending)
                {
                    throw new CancelException();
                }

                currentRow++;

                var column = 0;

                //=TDM!A2
                worksheet.Cells[currentRow, ++column].Formula = "TDM!A" + currentRow.ToString();
                var rowString = worksheet.Cells[currentRow + ":" + currentRow].Address;

                // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                for (var documentReferenceCounter = 0; documentReferenceCounter < numColumns; ++documentReferenceCounter)
                {
                    column++;

                    var cellString = new ExcelAddress(currentRow, column, currentRow, column).Address;

                    // The outer IF returns 0 when df equals S, where (S − df)/S is 0 and LOG would
                    // fail. The inner ISNUMBER puts 0 into cells whose TDM cell is blank.
                    var formula = "IF(COUNT(TDM!" + rowString + ")=COUNTA(TDM!$1:$1)-1,0,IF(ISNUMBER(TDM!" + cellString + "),-COUNT(TDM!" + rowString + ")/(COUNTA(TDM!$1:$1)-1)*LOG(COUNT(TDM!" + rowString + ")/(COUNTA(TDM!$1:$1)-1),2)-((COUNTA(TDM!$1:$1)-1)-COUNT(TDM!" + rowString + "))/(COUNTA(TDM!$1:$1)-1)*LOG(((COUNTA(TDM!$1:$1)-1)-COUNT(TDM!" + rowString + "))/(COUNTA(TDM!$1:$1)-1),2),0))";

                    worksheet.Cells[currentRow, column].Formula = formula;
                }

                if (counter * 100 / numDataRows > lastPercentage)
                {
                    lastPercentage = counter * 100 / numDataRows;

                    processController.Progress.Report(lastPercentage, "Exportiere Term-Dokument-Matrix [als Excel-Datei]: Entropie einzeln (df)");
                }
            }

            AverageColumnValues(currentRow, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__df_, ExcelFunction.Average);

            AverageColumnValues(currentRow + 1, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__df_0_, ExcelFunction.AverageIfGtz);

            AverageRowValues(numColumns + 3, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Term__df_, ExcelFunction.Average);

            AverageRowValues(numColumns + 4, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Term__df_0_, ExcelFunction.AverageIfGtz);

            worksheet.Column(numColumns + 3).AutoFit(10);
            worksheet.Column(numColumns + 4).AutoFit(10);

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;
        }

        /// <summary>
        /// Value version of the df entropy sheet, following the same rule as the formula version
        /// and computed from each term's Df and the document count. Cells of absent documents get 0
        /// and are counted as empty.
        /// </summary>
        private static void AddEntropySingleDfWorksheetStatic(IProcessController processController, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add(Resources.ExportAsExcel_Entropy_single__df_);

            WriterHeaderRow(worksheet, termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles);

            var currentRow = 1;
            var numColumns = documentReferenceDictionary.Count;

            var lastPercentage = 0;

            var average = new double[numColumns];
            var emptyCells = new int[numColumns];
            var averageRow = new double[tdmExcelInfoDictionary.Count];
            var emptyCellsRow = new int[tdmExcelInfoDictionary.Count];

            foreach (var term in tdmExcelInfoDictionary)
            {
                currentRow++;
                var column = 0;

                //=TDM!A2
                worksheet.Cells[currentRow, ++column].Value = term.Key;

                // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                for (var dokumentCounter = 0; dokumentCounter < numColumns; ++dokumentCounter)
                {
                    if (processController.CancellationPending)
                    {
                        throw new CancelException();
                    }

                    column++;

                    var tf = 0;

                    if (term.Value.TermCountInDocumentDictionary.ContainsKey(dokumentCounter) && term.Value.TermCountInDocumentDictionary.TryGetValue(dokumentCounter, out tf) == false)
                    {
                        throw new ArgumentException("Die Anzahl der Treffer für das Dokument '" + documentReferenceDictionary.FirstOrDefault(x => x.Value == dokumentCounter).Key + "', Term '" + term.Key + "' konnte nicht bestimmt werden!");
                    }

                    if (tf == 0)
                    {
                        worksheet.Cells[currentRow, column].Value = 0;

                        ++emptyCells[dokumentCounter];

                        ++emptyCellsRow[currentRow - 2];
                    }
                    else
                    {
                        var df = term.Value.Df;
                        double entropy;

                        // A term found in every document gets entropy 0 here. The cell is not
                        // counted as empty, so it stays in the positive-only denominators with the
                        // value 0.
                        if (numColumns == df)
                        {
                            //log(<1) macht hier komische Werte
                            entropy = 0;
                            worksheet.Cells[currentRow, column].Value = entropy;
                        }
                        else
                        {
                            //Log-Basis 2 oder e (e = 2,71828...)?
                            entropy = ((double)-df / numColumns) * Math.Log((double)df / numColumns, 2) - ((double)(numColumns - df) / numColumns) * Math.Log((double)(numColumns - df) / numColumns, 2);

                            worksheet.Cells[currentRow, column].Value = entropy;
                        }

                        average[dokumentCounter] += entropy;

                        averageRow[currentRow - 2] += entropy;
                    }
                }

                if (currentRow * 100 / tdmExcelInfoDictionary.Count > lastPercentage)
                {
                    lastPercentage = currentRow * 100 / tdmExcelInfoDictionary.Count;

                    processController.Progress.Report(lastPercentage, "Exportiere Term-Dokument-Matrix [als Excel-Datei]: Entropie einzeln (df)");
                }
            }

            AverageColumnValuesStatic(currentRow, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__df_, ExcelFunction.Average, average, emptyCells);

            AverageColumnValuesStatic(currentRow + 1, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__df_0_, ExcelFunction.AverageIfGtz, average, emptyCells);

            AverageRowValuesStatic(numColumns + 3, tdmExcelInfoDictionary.Count, worksheet, Resources.ExportAsExcel_Mean_value_Term__df_, ExcelFunction.Average, averageRow, emptyCellsRow);

            AverageRowValuesStatic(numColumns + 4, tdmExcelInfoDictionary.Count, worksheet, Resources.ExportAsExcel_Mean_value_Term__df_0_, ExcelFunction.AverageIfGtz, averageRow, emptyCellsRow);

            worksheet.Column(numColumns + 3).AutoFit(10);
            worksheet.Column(numColumns + 4).AutoFit(10);

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;
        }

        /// <summary>
        /// Formula version of the tf entropy sheet. p is the TDM count divided by the sum of that
        /// document's TDM column, and each present cell gets −p·log2 p − (1−p)·log2(1−p). Absent
        /// cells, and cells of terms found in all documents, get 0. Example: count 2 in a document
        /// whose column sums to 8 gives p 0.25 and about 0.811.
        /// </summary>
        private static void AddEntropySingleTfWorksheetWithFormulas(IProcessController processController, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, int numDataRows)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add(Resources.ExportAsExcel_Entropy_single__tf_);

            WriterHeaderRow(worksheet, termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles);

            var currentRow = 1;
            var numColumns = documentReferenceDictionary.Count;

            var lastPercentage = 0;

            for (var counter = 0; counter < numDataRows; ++counter)
            {
                if (processController.CancellationPending)
                {
                    throw new CancelException();
                }

                currentRow++;

                var column = 0;

                //=TDM!A2
                worksheet.Cells[currentRow, ++column].Formula = "TDM!A" + currentRow.ToString();
                var rowString = worksheet.Cells[currentRow + ":" + currentRow].Address;

                // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                for (var documentReferenceCounter = 0; documentReferenceCounter < numColumns; ++documentReferenceCounter)
                {
                    column++;

                    var columnName = GetExcelColumnName(column);
                    // This is a full-column reference such as B:B. SUM skips the text header, so
                    // it yields the document's total count of exported terms, the same number
                    // termsInDokument holds for the static version.
                    var columnNametoColumnName = columnName + ":" + columnName;

                    var cellString = new ExcelAddress(currentRow, column, currentRow, column).Address;

                    var formula = "IF(COUNT(TDM!" + rowString + ")=COUNTA(TDM!$1:$1)-1,0,IF(ISNUMBER(TDM!" + cellString + "),-TDM!" + cellString + "/SUM(TDM!" + columnNametoColumnName + ")*LOG(TDM!" + cellString + "/SUM(TDM!" + columnNametoColumnName + "),2)-(SUM(TDM!" + columnNametoColumnName + ")-TDM!" + cellString + ")/SUM(TDM!" + columnNametoColumnName + ")*LOG((SUM(TDM!" + columnNametoColumnName + ")-TDM!" + cellString + ")/SUM(TDM!" + columnNametoColumnName + "),2),0))";

                    worksheet.Cells[currentRow, column].Formula = formula;
                }

                if (counter * 100 / numDataRows > lastPercentage)
                {
                    lastPercentage = counter * 100 / numDataRows;

                    processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Entropy_single__tf_);
                }
            }

            AverageColumnValues(currentRow, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_, ExcelFunction.Average);

            AverageColumnValues(currentRow + 1, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_0_, ExcelFunction.AverageIfGtz);

            AverageRowValues(numColumns + 3, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Term__tf_, ExcelFunction.Average);

            AverageRowValues(numColumns + 4, numDataRows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Term__tf_0__, ExcelFunction.AverageIfGtz);

            worksheet.Column(numColumns + 3).AutoFit(10);
            worksheet.Column(numColumns + 4).AutoFit(10);

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;
        }

        /// <summary>
        /// Value version of the tf entropy sheet. For each present cell of a term not found in
        /// every document, it computes the entropy from p = count / termsInDokument for that
        /// document. It writes the value and stores both the value and its weighted form, p ×
        /// entropy, in the term's TdmExcelInfo. AddResultsWorksheetStatic averages those weighted
        /// values later, so this method has to run before it.
        /// </summary>
        private static void AddEntropySingleTfWorksheetStatic(IProcessController processController, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add(Resources.ExportAsExcel_Entropy_single__tf_);

            WriterHeaderRow(worksheet, termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles);

            var currentRow = 1;
            var numColumns = documentReferenceDictionary.Count;

            var lastPercentage = 0;

            var average = new double[numColumns];
            var emptyCells = new int[numColumns];
            var averageRow = new double[tdmExcelInfoDictionary.Count];
            var emptyCellsRow = new int[tdmExcelInfoDictionary.Count];

            foreach (var term in tdmExcelInfoDictionary)
            {
                currentRow++;

                var column = 0;

                //=TDM!A2
                worksheet.Cells[currentRow, ++column].Value = term.Key;

                // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                for (var dokumentCounter = 0; dokumentCounter < numColumns; ++dokumentCounter)
                {
                    if (processController.CancellationPending)
                    {
                        throw new CancelException();
                    }

                    column++;

                    var tf = 0;

                    if (term.Value.TermCountInDocumentDictionary.ContainsKey(dokumentCounter) && term.Value.TermCountInDocumentDictionary.TryGetValue(dokumentCounter, out tf) == false)
                    {
                        throw new ArgumentException(string.Format(Resources.ExportAsExcel_The_number_of_hits_for_the_document___, documentReferenceDictionary.FirstOrDefault(x => x.Value == dokumentCounter).Key, term.Key));
                    }

                    if (tf == 0)
                    {
                        worksheet.Cells[currentRow, column].Value = 0;

                        ++emptyCells[dokumentCounter];

                        ++emptyCellsRow[currentRow - 2];
                    }
                    else
                    {
                        var df = term.Value.Df;
                        double entropyValue;

                        // Cells of terms found in every document get 0 without adding to the sums
                        // or storing entropy values, so those documents contribute nothing to the
                        // term's weighted mean on the Results sheet.
                        if (numColumns == df)
                        {
                            //log(<1) macht hier komische Werte
                            worksheet.Cells[currentRow, column].Value = 0;
                        }
                        else
                        {
                            // This document total comes from the TDM pass and is at least tf,
                            // because this term's count is part of it.
                            var myTermsInDokument = termsInDokument[dokumentCounter];
                            
                            // To prevent log(0) error. 
                            if (tf == myTermsInDokument)
                            {
                                // p is 1 in this case, and the value written and stored is 1.
                                entropyValue = 1;
                            }
                            else
                            {
                                // Example: count 2 in a document total of 8 gives p 0.25 and
                                // −0.25·log2 0.25 − 0.75·log2 0.75 ≈ 0.5 + 0.311 = 0.811.
                                entropyValue = ((double)-tf / myTermsInDokument) * Math.Log((double)tf / myTermsInDokument, 2) - ((double)(myTermsInDokument - tf) / myTermsInDokument) * Math.Log((double)(myTermsInDokument - tf) / myTermsInDokument, 2);
                            }

                            //Log-Basis 2 oder e (e = 2,71828...)?

                            worksheet.Cells[currentRow, column].Value = entropyValue;

                            average[dokumentCounter] += entropyValue;

                            averageRow[currentRow - 2] += entropyValue;

                            // Add throws if the same document index is stored twice for a term, so
                            // this method may run only once per TDM pass.
                            tdmExcelInfoDictionary[term.Key].EntropyValueInDocumentDictionary.Add(dokumentCounter, entropyValue);
                            // The weighted value is the term's share of the document times the
                            // entropy. Example: p 0.25 and entropy 0.811 give about 0.203.
                            tdmExcelInfoDictionary[term.Key].WeightedEntropyValueInDocumentDictionary.Add(dokumentCounter, tf / (double)myTermsInDokument * entropyValue);
                        }
                    }
                }

                if (currentRow * 100 / tdmExcelInfoDictionary.Count > lastPercentage)
                {
                    lastPercentage = currentRow * 100 / tdmExcelInfoDictionary.Count;

                    processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Entropy_single__tf_);
                }
            }

            AverageColumnValuesStatic(currentRow, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_, ExcelFunction.Average, average, emptyCells);

            AverageColumnValuesStatic(currentRow + 1, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_0_, ExcelFunction.AverageIfGtz, average, emptyCells);

            AverageRowValuesStatic(numColumns + 3, tdmExcelInfoDictionary.Count, worksheet, Resources.ExportAsExcel_Mean_value_Term__tf_, ExcelFunction.Average, averageRow, emptyCellsRow);

            AverageRowValuesStatic(numColumns + 4, tdmExcelInfoDictionary.Count, worksheet, Resources.ExportAsExcel_Mean_value_Term__tf_0__, ExcelFunction.AverageIfGtz, averageRow, emptyCellsRow);

            worksheet.Column(numColumns + 3).AutoFit(10);
            worksheet.Column(numColumns + 4).AutoFit(10);

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;
        }

        /// <summary>
        /// Formula version of the weighted tf entropy sheet. Each cell multiplies the term's share
        /// of its TDM document column by the matching cell of the tf entropy sheet. A blank TDM
        /// cell counts as 0 in Excel arithmetic, so absent documents give 0.
        /// </summary>
        private static void AddWeightedEntropySingleTfWorksheetWithFormulas(IProcessController processController, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, int numDatarows)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add(Resources.ExportAsExcel_Weighted_entropy_single__tf_);

            WriterHeaderRow(worksheet, termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles);

            var currentRow = 1;
            var numColumns = documentReferenceDictionary.Count;

            var lastPercentage = 0;

            for (var counter = 0; counter < numDatarows; ++counter)
            {
                if (processController.CancellationPending)
                {
                    throw new CancelException();
                }

                currentRow++;

                var column = 0;

                // =TDM!A2
                worksheet.Cells[currentRow, ++column].Formula = "TDM!A" + currentRow.ToString();

                // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                for (var documentReferenceCounter = 0; documentReferenceCounter < numColumns; ++documentReferenceCounter)
                {
                    column++;

                    var columnName = GetExcelColumnName(column);
                    var columnNametoColumnName = columnName + ":" + columnName;

                    var cellString = new ExcelAddress(currentRow, column, currentRow, column).Address;

                    // The tf entropy sheet is referenced by the name it was created with. The cell
                    // address is shared because both sheets use the TDM row and column layout.
                    var formula = "TDM!" + cellString + "/SUM(TDM!" + columnNametoColumnName + ")*'" + Resources.ExportAsExcel_Entropy_single__tf_ + "'!" + cellString;

                    worksheet.Cells[currentRow, column].Formula = formula;
                }

                if (counter * 100 / numDatarows > lastPercentage)
                {
                    lastPercentage = counter * 100 / numDatarows;

                    processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Weighted_Entropy_single__tf_);
                }
            }

            AverageColumnValues(currentRow, numDatarows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_, ExcelFunction.Average);

            AverageColumnValues(currentRow + 1, numDatarows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_0_, ExcelFunction.AverageIfGtz);

            AverageRowValues(numColumns + 3, numDatarows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Term__tf_, ExcelFunction.Average);

            AverageRowValues(numColumns + 4, numDatarows, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Term__tf_0__, ExcelFunction.AverageIfGtz);

            worksheet.Column(numColumns + 3).AutoFit(10);
            worksheet.Column(numColumns + 4).AutoFit(10);

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;
        }

        /// <summary>
        /// Value version of the weighted tf entropy sheet. It computes p × entropy directly from
        /// the count and termsInDokument, with the same zero and single-term cases as the static tf
        /// entropy sheet. It writes only to the worksheet and its local sums; the weighted values
        /// the Results sheet uses come from AddEntropySingleTfWorksheetStatic.
        /// </summary>
        private static void AddWeightedEntropySingleTfWorksheetStatic(IProcessController processController, ExcelPackage excelPackage, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add(Resources.ExportAsExcel_Weighted_entropy_single__tf_);

            WriterHeaderRow(worksheet, termDocumentMatrixEvaluatorConfiguration.ExcelChopUsptoTitles);

            var currentRow = 1;
            var numColumns = documentReferenceDictionary.Count;

            var lastPercentage = 0;

            var average = new double[numColumns];
            var emptyCells = new int[numColumns];
            var averageRow = new double[tdmExcelInfoDictionary.Count];
            var emptyCellsRow = new int[tdmExcelInfoDictionary.Count];

            foreach (var term in tdmExcelInfoDictionary)
            {
                currentRow++;

                var column = 0;

                // =TDM!A2
                worksheet.Cells[currentRow, ++column].Value = term.Key;

                // Die Dokumente zeilenweise (Dictionary-Keys) auslesen (bei leerem Dictionary immer 0 setzen)
                for (var documentReferenceCounter = 0; documentReferenceCounter < numColumns; ++documentReferenceCounter)
                {
                    if (processController.CancellationPending)
                    {
                        throw new CancelException();
                    }

                    column++;

                    var tf = 0;

                    if (term.Value.TermCountInDocumentDictionary.ContainsKey(documentReferenceCounter) && term.Value.TermCountInDocumentDictionary.TryGetValue(documentReferenceCounter, out tf) == false)
                    {
                        throw new ArgumentException(string.Format(Resources.ExportAsExcel_The_number_of_hits_for_the_document___, documentReferenceDictionary.FirstOrDefault(x => x.Value == documentReferenceCounter).Key, term.Key));
                    }

                    if (tf == 0)
                    {
                        worksheet.Cells[currentRow, column].Value = 0;

                        ++emptyCells[documentReferenceCounter];

                        ++emptyCellsRow[currentRow - 2];
                    }
                    else
                    {
                        var df = term.Value.Df;
                        double weightedEntropyValue;

                        if (numColumns == df)
                        {
                            //log(<1) macht hier komische Werte
                            worksheet.Cells[currentRow, column].Value = 0;
                        }
                        else
                        {
                            var myTermsInDokument = termsInDokument[documentReferenceCounter];
                            
                            // To prevent log(0) error. 
                            if (tf == myTermsInDokument)
                            {
                                weightedEntropyValue = 1;
                            }
                            else
                            {
                                // Example: count 2 in a document total of 8 gives 0.25 × 0.811 ≈
                                // 0.203, the same value the tf entropy sheet stores for the
                                // Results sheet.
                                weightedEntropyValue = (tf / (double)myTermsInDokument) * (((double)-tf / myTermsInDokument) * Math.Log((double)tf / myTermsInDokument, 2) - ((double)(myTermsInDokument - tf) / myTermsInDokument) * Math.Log((double)(myTermsInDokument - tf) / myTermsInDokument, 2));
                            }
                                
                            //Log-Basis 2 oder e (e = 2,71828...)?

                            worksheet.Cells[currentRow, column].Value = weightedEntropyValue;

                            average[documentReferenceCounter] += weightedEntropyValue;

                            averageRow[currentRow - 2] += weightedEntropyValue;
                        }
                    }
                }

                if (currentRow * 100 / tdmExcelInfoDictionary.Count > lastPercentage)
                {
                    lastPercentage = currentRow * 100 / tdmExcelInfoDictionary.Count;

                    processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Weighted_Entropy_single__tf_);
                }
            }

            AverageColumnValuesStatic(currentRow, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_, ExcelFunction.Average, average, emptyCells);

            AverageColumnValuesStatic(currentRow + 1, worksheet, numColumns, Resources.ExportAsExcel_Mean_value_Patent__tf_0_, ExcelFunction.AverageIfGtz, average, emptyCells);

            AverageRowValuesStatic(numColumns + 3, tdmExcelInfoDictionary.Count, worksheet, Resources.ExportAsExcel_Mean_value_Term__tf_, ExcelFunction.Average, averageRow, emptyCellsRow);

            AverageRowValuesStatic(numColumns + 4, tdmExcelInfoDictionary.Count, worksheet, Resources.ExportAsExcel_Mean_value_Term__tf_0__, ExcelFunction.AverageIfGtz, averageRow, emptyCellsRow);

            worksheet.Column(numColumns + 3).AutoFit(10);
            worksheet.Column(numColumns + 4).AutoFit(10);

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;
        }

        /// <summary>
        /// Formula version of the Results sheet, with one row per TDM row and 17 columns, A to Q.
        /// The per-term figures are built from the TDM sheet, from other cells in the same row and,
        /// for column K, from the weighted tf entropy sheet. Columns O to Q turn two thresholds
        /// into 0/1 stop word flags. Colour scales, an AutoFilter and header styling are added
        /// after the rows.
        /// </summary>
        private static void AddResultsWorksheetWithFormulas(IProcessController processController, ExcelPackage excelPackage, int numDatarows)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add("Results");

            worksheet.TabColor = Color.Green;

            // Term noch ohne Wert
            var column = 0;

            // Titles are in column order, and the letter beside each title is the column it lands
            // in. The formulas below and the number format list at the end refer to these letters,
            // so a reordering here has to be matched in both places.
            var termTitles = new[]
            {
                "Term",                                                                                         // A
                "tf",                                                                                           // B
                "tf_ges",                                                                                       // C
                "df",                                                                                           // D
                "S",                                                                                            // E
                "idf(log2)",                                                                                    // F
                "tf-idf",                                                                                       // G
                "tf*df",                                                                                        // H
                "tf*df/S^2",                                                                                    // I
                Resources.ExportAsExcel_Entropy__tf_tot_,                                                       // J
                Resources.ExportAsExcel_Mean_value_wt_entropy__tf_tot_,                                         // K
                "Information Gain (tf)",                                                                        // L
                Resources.ExportAsExcel_Entropy__df_,                                                           // M
                Resources.ExportAsExcel_Entropy__tf_df_,                                                        // N
                Resources.ExportAsExcel_Req__cond__1_for_stop_word,                                             // O
                Resources.ExportAsExcel_Req__cond__2_for_stop_word,                                             // P
                Resources.ExportAsExcel_Suff__cond_for_stop_word                                                // Q
            };

            // After this loop column is 17, and each data row ends at 17 again; the header styling
            // ranges at the end reuse it.
            foreach (var termTitle in termTitles)
            {
                //Terme, tf, tf_ges, df
                worksheet.Cells[1, ++column].Value = termTitle;

                worksheet.Cells[GetExcelColumnName(column) + ":1"].Style.Font.Bold = true;
            }

            var currentRow = 1;
            var lastPercentage = 0;

            // As on the other formula sheets, row r here describes TDM row r, so the loop needs
            // only the row count.
            for (var counter = 0; counter < numDatarows; ++counter)
            {
                if (processController.CancellationPending)
                {
                    throw new CancelException();
                }

                currentRow++;

                // Term noch ohne Wert
                column = 0;

                // =TDM!A2    A
                worksheet.Cells[currentRow, ++column].Formula = "TDM!A" + currentRow.ToString();
                // Whole-row address of the current row, applied to the TDM sheet. SUM over it
                // gives tf and COUNT gives df, because column A holds text.
                var rowString = worksheet.Cells[currentRow + ":" + currentRow].Address;

                // =SUM(TDM!2:2) B
                ++column;
                var formula = "SUM(TDM!" + rowString + ")";
                worksheet.Cells[currentRow, column].Formula = formula;

                // =SUM(B:B) C
                ++column;
                // SUM(B:B) totals the tf of every term on this sheet, so it is the same in every
                // row and includes only exported terms.
                formula = "SUM(B:B)";
                worksheet.Cells[currentRow, column].Formula = formula;

                // =COUNT(TDM!2:2) D
                ++column;
                formula = "COUNT(TDM!" + rowString + ")";
                worksheet.Cells[currentRow, column].Formula = formula;

                // =COUNTA(TDM!$1:$1)-1 E
                ++column;
                // S, the document count, taken from the TDM header row minus the "Term" title.
                formula = "COUNTA(TDM!$1:$1)-1";
                worksheet.Cells[currentRow, column].Formula = formula;

                // =LOG(E2/D2;2) idf F
                ++column;
                // idf = log2(S/df). Example: S 4 and df 1 give 2.
                formula = "LOG(E" + currentRow.ToString() + "/D" + currentRow.ToString() + ",2)";
                worksheet.Cells[currentRow, column].Formula = formula;

                // =B2*F2  G
                ++column;
                formula = "B" + currentRow.ToString() + "*F" + currentRow.ToString();
                worksheet.Cells[currentRow, column].Formula = formula;

                // =B2*D2 H
                ++column;
                formula = "B" + currentRow.ToString() + "*D" + currentRow.ToString();
                worksheet.Cells[currentRow, column].Formula = formula;

                // =H2/(E2^2) I
                ++column;
                // tf·df / S². Example: tf 10, df 4 and S 4 give 40/16 = 2.5.
                formula = "H" + currentRow.ToString() + "/(E" + currentRow.ToString() + "^2)";
                worksheet.Cells[currentRow, column].Formula = formula;

                // Entropie einzeln (tf) J
                ++column;
                // Binary entropy of the term's share p = tf/tf_ges of all counts. The expression
                // is written twice because ISNUMBER returns FALSE when LOG raises an error, for
                // instance when tf equals tf_ges, and the cell then shows 0.
                formula = "IF(ISNUMBER(-B" + currentRow.ToString() + " / C" + currentRow.ToString() + " * LOG(B" + currentRow.ToString() + " / C" + currentRow.ToString() + ", 2)-(C" + currentRow.ToString() + " - B" + currentRow.ToString() + ") / C" + currentRow.ToString() + " * LOG((C" + currentRow.ToString() + " - B" + currentRow.ToString() + ") / C" + currentRow.ToString() + ", 2)),-B" + currentRow.ToString() + "/C" + currentRow.ToString() + "*LOG(B" + currentRow.ToString() + "/C" + currentRow.ToString() + ",2)-(C" + currentRow.ToString() + "-B" + currentRow.ToString() + ")/C" + currentRow.ToString() + "*LOG((C" + currentRow.ToString() + "-B" + currentRow.ToString() + ")/C" + currentRow.ToString() + ",2),0)";
                worksheet.Cells[currentRow, column].Formula = formula;

                // Entropie gewichtet einzeln (tf) K
                ++column;

                // Letter of the last document column, S + 1. Example: 5 documents give F, so the
                // range is B to F of the weighted sheet.
                var averageCell = GetExcelColumnName(documentReferenceDictionary.Count + 1);

                // The sheet name is quoted so that a name with spaces or punctuation still parses.
                // The mean runs over the same row of the weighted sheet.
                formula = "AVERAGE('" + Resources.ExportAsExcel_Weighted_entropy_single__tf_ + "'!B" + currentRow.ToString() + ":" + averageCell + currentRow.ToString() + ")";
                worksheet.Cells[currentRow, column].Formula = formula;

                // Information Gain (tf)
                ++column;
                // Information gain is the total tf entropy minus the mean weighted entropy, J − K.
                formula = "J" + currentRow.ToString() + "-K" + currentRow.ToString();
                worksheet.Cells[currentRow, column].Formula = formula;

                // Entropie einzeln (df) index 12
                ++column;
                // df entropy with p = df/S, guarded the same way. A term found in all documents
                // makes LOG(0) fail, so it gets 0, as in the static version.
                formula = "IF(ISNUMBER(-D" + currentRow.ToString() + "/E" + currentRow.ToString() + "*LOG(D" + currentRow.ToString() + "/E" + currentRow.ToString() + ", 2)-(E" + currentRow.ToString() + "-D" + currentRow.ToString() + ")/E" + currentRow.ToString() + "*LOG((E" + currentRow.ToString() + "-D" + currentRow.ToString() + ")/E" + currentRow.ToString() + ",2)),-D" + currentRow.ToString() + "/E" + currentRow.ToString() + "*LOG(D" + currentRow.ToString() + "/E" + currentRow.ToString() + ",2)-(E" + currentRow.ToString() + "-D" + currentRow.ToString() + ")/E" + currentRow.ToString() + "*LOG((E" + currentRow.ToString() + "-D" + currentRow.ToString() + ")/E" + currentRow.ToString() + ",2),0)";
                worksheet.Cells[currentRow, column].Formula = formula;

                // Entropie tf*df
                ++column;
                // Entropy of the joint share p = (df·tf) / (S·tf_ges), with the same ISNUMBER
                // guard.
                formula = "IF(ISNUMBER(-(D" + currentRow.ToString() + "*B" + currentRow.ToString() + ")/(E" + currentRow.ToString() + "*C" + currentRow.ToString() + ")*LOG((D" + currentRow.ToString() + "*B" + currentRow.ToString() + ")/(E" + currentRow.ToString() + "*C" + currentRow.ToString() + "),2)-(E" + currentRow.ToString() + "*C" + currentRow.ToString() + "-D" + currentRow.ToString() + "*B" + currentRow.ToString() + ")/(E" + currentRow.ToString() + "*C" + currentRow.ToString() + ")*LOG((E" + currentRow.ToString() + "*C" + currentRow.ToString() + "-D" + currentRow.ToString() + "*B" + currentRow.ToString() + ")/(E" + currentRow.ToString() + "*C" + currentRow.ToString() + "),2)),-(D" + currentRow.ToString() + "*B" + currentRow.ToString() + ")/(E" + currentRow.ToString() + "*C" + currentRow.ToString() + ")*LOG((D" + currentRow.ToString() + "*B" + currentRow.ToString() + ")/(E" + currentRow.ToString() + "*C" + currentRow.ToString() + "),2)-(E" + currentRow.ToString() + "*C" + currentRow.ToString() + "-D" + currentRow.ToString() + "*B" + currentRow.ToString() + ")/(E" + currentRow.ToString() + "*C" + currentRow.ToString() + ")*LOG((E" + currentRow.ToString() + "*C" + currentRow.ToString() + "-D" + currentRow.ToString() + "*B" + currentRow.ToString() + ")/(E" + currentRow.ToString() + "*C" + currentRow.ToString() + "),2),0)";
                worksheet.Cells[currentRow, column].Formula = formula;

                // Stop-Wort Kriterium 1 (tf*df/S^2) O
                ++column;
                // Stop word criterion 1 is 1 when tf·df/S² exceeds 1. Criterion 2 is 1 when the df
                // entropy is below 0.5, and Q is 1 only when both are 1.
                formula = "IF(I" + currentRow.ToString() + ">1,1,0)";
                worksheet.Cells[currentRow, column].Formula = formula;

                // Stop-Wort Kriterium 2 (Entropie df) P
                ++column;
                // Example: df 4 of S 4 gives entropy 0, so P is 1. Together with I = 2.5 from the
                // example above, Q becomes 1.
                formula = "IF(M" + currentRow.ToString() + "<0.5,1,0)";
                worksheet.Cells[currentRow, column].Formula = formula;

                // Stop-Wort Kriterium (UND) Q
                ++column;
                formula = "IF(O" + currentRow.ToString() + "+P" + currentRow.ToString() + "=2,1,0)";
                worksheet.Cells[currentRow, column].Formula = formula;

                if (counter * 100 / numDatarows > lastPercentage)
                {
                    lastPercentage = counter * 100 / numDatarows;

                    processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Results);
                }
            }

            // Columns 10 to 17 are J to Q. Each gets its own three-colour scale over the data
            // rows, with the middle colour at the 50th percentile.
            foreach (var item in new[] { 10, 11, 12, 13, 14, 15, 16, 17 })
            {
                var conditionalFormatting = worksheet.ConditionalFormatting.AddThreeColorScale(new ExcelAddress(2, item, numDatarows + 1, item));
                conditionalFormatting.Priority = 1;
                conditionalFormatting.MiddleValue.Type = eExcelConditionalFormattingValueObjectType.Percentile;
                conditionalFormatting.MiddleValue.Value = 50;
                conditionalFormatting.LowValue.Color = ColorTranslator.FromHtml("#FF63BE7B");
                conditionalFormatting.MiddleValue.Color = ColorTranslator.FromHtml("#FFFFEB84");
                conditionalFormatting.HighValue.Color = ColorTranslator.FromHtml("#FFF8696B");
            }

            // The AutoFilter covers the header and all data rows across the 17 title columns.
            worksheet.Cells[1, 1, numDatarows + 1, termTitles.Length].AutoFilter = true;

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;

            // Header styling: fitted widths with a minimum of 10 from column B on, plus centred
            // and filled titles. Column A keeps its fixed width.
            worksheet.Cells[1, 2, 1, column].AutoFitColumns(10);
            worksheet.Cells[1, 1, 1, column].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[1, 1, 1, column].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[1, 1, 1, column].Style.Fill.BackgroundColor.SetColor(Color.Gainsboro);

            // Five decimals for the real-valued columns. tf, tf_ges, df, S, tf·df and the 0/1
            // flags keep the default format.
            worksheet.Cells["F:F,G:G,I:I,J:J,K:K,L:L,M:M,N:N"].Style.Numberformat.Format = "0.00000";
        }

        /// <summary>
        /// Value version of the Results sheet, with the same columns, titles and formatting,
        /// computed in C# from tdmExcelInfoDictionary. Column K reads the weighted entropy values
        /// stored by AddEntropySingleTfWorksheetStatic, so that sheet has to be built first in the
        /// same export.
        /// </summary>
        private static void AddResultsWorksheetStatic(IProcessController processController, ExcelPackage excelPackage)
        {
            var worksheet = excelPackage.Workbook.Worksheets.Add("Results");

            worksheet.TabColor = Color.Green;

            // Term noch ohne Wert
            var column = 0;

            var termTitles = new[]
            {
                "Term",                                                                                     // A
                "tf",                                                                                       // B
                "tf_ges",                                                                                   // C
                "df",                                                                                       // D
                "S",                                                                                        // E
                "idf(log2)",                                                                                // F
                "tf-idf",                                                                                   // G
                "tf*df",                                                                                    // H
                "tf*df/S^2",                                                                                // I
                Resources.ExportAsExcel_Entropy__tf_tot_,                                                   // J
                Resources.ExportAsExcel_Mean_value_wt_entropy__tf_tot_,                                     // K
                "Information Gain (tf)",                                                                    // L
                Resources.ExportAsExcel_Entropy__df_,                                                       // M
                Resources.ExportAsExcel_Entropy__tf_df_,                                                    // N
                Resources.ExportAsExcel_Req__cond__1_for_stop_word,                                         // O
                Resources.ExportAsExcel_Req__cond__2_for_stop_word,                                         // P
                Resources.ExportAsExcel_Suff__cond_for_stop_word                                            // Q
            };

            foreach (var termTitle in termTitles)
            {
                //Terme, tf, tf_ges, df
                worksheet.Cells[1, ++column].Value = termTitle;

                worksheet.Cells[GetExcelColumnName(column) + ":1"].Style.Font.Bold = true;
            }

            var currentRow = 1;
            // Total tf over all exported terms, written unchanged into column C of every row.
            long sumTf = tdmExcelInfoDictionary.Values.Sum(x => x.Tf);
            var lastPercentage = 0;

            foreach (var term in tdmExcelInfoDictionary)
            {
                if (processController.CancellationPending)
                {
                    throw new CancelException();
                }

                currentRow++;

                // Term noch ohne Wert
                column = 1;

                // Terme A
                worksheet.Cells[currentRow, column++].Value = term.Key;

                // tf B
                var tf = term.Value.Tf;
                // column starts at 1 and is post-incremented on each write, so the values land in
                // A to Q in order.
                worksheet.Cells[currentRow, column++].Value = tf;

                // tf_ges C
                worksheet.Cells[currentRow, column++].Value = sumTf;

                // df D
                var df = term.Value.Df;
                worksheet.Cells[currentRow, column++].Value = df;

                // S E
                var nDokumente = documentReferenceDictionary.Count;
                worksheet.Cells[currentRow, column++].Value = nDokumente;

                // idf(log2) F
                var idf = Math.Log((double)nDokumente / df, 2);
                worksheet.Cells[currentRow, column++].Value = idf;

                // tf-idf G
                var tfIdf = tf * idf;
                worksheet.Cells[currentRow, column++].Value = tfIdf;

                // tf*df H
                double tfDf = tf * df;
                worksheet.Cells[currentRow, column++].Value = tfDf;

                // tf*df/S^2 I
                var tfDfS2 = tfDf / ((double)nDokumente * nDokumente);
                worksheet.Cells[currentRow, column++].Value = tfDfS2;

                // Entropie einzeln (tf) J
                var entropySingleTf = ((double)-tf / sumTf) * Math.Log((double)tf / sumTf, 2) - ((double)(sumTf - tf) / sumTf) * Math.Log((double)(sumTf - tf) / sumTf, 2);

                // Example: tf 10 of tf_ges 40 gives p 0.25 and about 0.811.
                worksheet.Cells[currentRow, column++].Value = entropySingleTf;

                // Entropie gewichtet einzeln (tf) K
                var weightedEntropySingleTf = term.Value.WeightedEntropyValueInDocumentDictionary.Values.Sum(x => x) / nDokumente;

                // The stored weighted values are summed and divided by S, so documents without a
                // stored value count as 0 in this mean.
                worksheet.Cells[currentRow, column++].Value = weightedEntropySingleTf;

                // Information Gain (tf) L
                var informationGainTf = entropySingleTf - weightedEntropySingleTf;

                worksheet.Cells[currentRow, column++].Value = informationGainTf;

                // Entropie einzeln (df) M
                var entropySingleDf = df == nDokumente ? 0 : -((double)df / nDokumente) * Math.Log((double)df / nDokumente, 2) - ((double)(nDokumente - df) / nDokumente) * Math.Log((double)(nDokumente - df) / nDokumente, 2);

                // Example: df 4 of S 4 takes the 0 branch, while df 1 of S 4 gives about 0.811.
                worksheet.Cells[currentRow, column++].Value = entropySingleDf;

                // Entropie tf*df N
                var entropySingleDfTs2 = -(((double)df * tf) / ((double)nDokumente * sumTf)) * Math.Log(((double)df * tf) / ((double)nDokumente * sumTf), 2) - (((double)nDokumente * sumTf - (double)df * tf) / ((double)nDokumente * sumTf)) * Math.Log((((double)nDokumente * sumTf - (double)df * tf) / ((double)nDokumente * sumTf)), 2);

                // Joint share p = df·tf / (S·tf_ges). Example: df 1, tf 10, S 4 and tf_ges 40 give
                // p = 10/160 = 0.0625.
                worksheet.Cells[currentRow, column++].Value = entropySingleDfTs2;

                // Stop-Wort Kriterium 1 (tf*df/S^2) O
                if (tfDfS2 > 1)
                {
                    worksheet.Cells[currentRow, column++].Value = 1;
                }
                else
                {
                    worksheet.Cells[currentRow, column++].Value = 0;
                }

                // Stop-Wort Kriterium 2 (Entropie df) P
                if (entropySingleDf < 0.5)
                {
                    worksheet.Cells[currentRow, column++].Value = 1;
                }
                else
                {
                    worksheet.Cells[currentRow, column++].Value = 0;
                }

                // Stop-Wort Kriterium (UND) Q
                if (tfDfS2 > 1 && entropySingleDf < 0.5)
                {
                    worksheet.Cells[currentRow, column++].Value = 1;
                }
                else
                {
                    worksheet.Cells[currentRow, column++].Value = 0;
                }

                if (currentRow * 100 / tdmExcelInfoDictionary.Count > lastPercentage)
                {
                    lastPercentage = currentRow * 100 / tdmExcelInfoDictionary.Count;

                    processController.Progress.Report(lastPercentage, Resources.ExportAsExcel_Exporting_Term_Document_Matrix__as_Excel_file___Results);
                }
            }

            // Same colour scales and AutoFilter as the formula version, sized by the number of
            // terms in tdmExcelInfoDictionary.
            foreach (var item in new[] { 10, 11, 12, 13, 14, 15, 16, 17 })
            {
                var conditionalFormatting = worksheet.ConditionalFormatting.AddThreeColorScale(new ExcelAddress(2, item, tdmExcelInfoDictionary.Count + 1, item));
                conditionalFormatting.Priority = 1;
                conditionalFormatting.MiddleValue.Type = eExcelConditionalFormattingValueObjectType.Percentile;
                conditionalFormatting.MiddleValue.Value = 50;
                conditionalFormatting.LowValue.Color = ColorTranslator.FromHtml("#FF63BE7B");
                conditionalFormatting.MiddleValue.Color = ColorTranslator.FromHtml("#FFFFEB84");
                conditionalFormatting.HighValue.Color = ColorTranslator.FromHtml("#FFF8696B");
            }

            worksheet.Cells[1, 1, tdmExcelInfoDictionary.Count + 1, termTitles.Length].AutoFilter = true;

            worksheet.Column(1).Width = WIDTH_TERM_COLUMN;

            worksheet.Cells[1, 2, 1, column].AutoFitColumns(10);
            worksheet.Cells[1, 1, 1, column].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[1, 1, 1, column].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[1, 1, 1, column].Style.Fill.BackgroundColor.SetColor(Color.Gainsboro);

            worksheet.Cells["F:F,G:G,I:I,J:J,K:K,L:L,M:M,N:N"].Style.Numberformat.Format = "0.00000";
        }

        /// <summary>
        /// Writes "Term" into A1 and one document title per column from B on, in the sorted key
        /// order of documentReferenceDictionary. With chopping on, every occurrence of the literal
        /// USPTO prefix is removed from each title, and titles without it are written unchanged.
        /// </summary>
        private static void WriterHeaderRow(ExcelWorksheet worksheet, bool chopUsptoTitles)
        {
            var column = 0;

            // Spaltentitel schreiben
            worksheet.Cells[1, ++column].Value = "Term";

            foreach (var item in documentReferenceDictionary)
            {
                var key = item.Key;

                if (chopUsptoTitles)
                {
                    key = key.Replace("USPTO-Dokument #", string.Empty);
                }

                worksheet.Cells[1, ++column].Value = key;
            }
        }

        /// <summary>
        /// Turns a 1-based column number into its letter name in bijective base 26. Example: 28
        /// gives modulo 1 (B), then dividend 1 gives A, so the result is AB; 26 gives Z. Zero or a
        /// negative number yields an empty string.
        /// </summary>
        private static string GetExcelColumnName(int columnNumber)
        {
            var dividend = columnNumber;
            var columnName = string.Empty;

            while (dividend > 0)
            {
                // Subtracting 1 first maps 1 to 26 onto A to Z, because this numbering has no zero
                // digit.
                var modulo = (dividend - 1) % 26;

                columnName = Convert.ToChar(65 + modulo) + columnName;

                dividend = (dividend - modulo) / 26;
            }

            return columnName;
        }

        /// <summary>
        /// Writes a labelled row of mean formulas, one per document column, over data rows 2 to
        /// lastDataRow + 1, placed two rows below the given currentRow. AVERAGE takes every numeric
        /// cell, while the AverageIf variants filter by the cell's sign with AVERAGEIF. A colour
        /// scale is then laid over the new row from column B to the last document column.
        /// </summary>
        private static void AverageColumnValues(int currentRow, int lastDataRow, ExcelWorksheet worksheet, int numDokuments, string text, ExcelFunction excelFunction)
        {
            var column = 0;

            currentRow += 2;

            worksheet.Cells[currentRow, ++column].Value = text;

            for (var dokumentCounter = 0; dokumentCounter < numDokuments; ++dokumentCounter)
            {
                column++;

                // Example: lastDataRow 3 and column 2 give B2:B4.
                var cellString = new ExcelAddress(2, column, lastDataRow + 1, column).Address;

                var function = string.Empty;

                switch (excelFunction)
                {
                    case ExcelFunction.Average:
                        function = "AVERAGE(" + cellString + ")";
                        break;
                    case ExcelFunction.AverageIfGtz:
                        function = "AVERAGEIF(" + cellString + ",\">0\")";
                        break;
                    case ExcelFunction.AverageIfStz:
                        function = "AVERAGEIF(" + cellString + ",\"<0\")";
                        break;
                    case ExcelFunction.AverageIfZ:
                        function = "AVERAGEIF(" + cellString + ",\"=0\")";
                        break;
                }

                worksheet.Cells[currentRow, column].Formula = function;
            }

            var conditionalFormatting = worksheet.ConditionalFormatting.AddThreeColorScale(new ExcelAddress(currentRow, 2, currentRow, column));
            conditionalFormatting.Priority = 1;
            conditionalFormatting.MiddleValue.Type = eExcelConditionalFormattingValueObjectType.Percentile;
            conditionalFormatting.MiddleValue.Value = 50;
            conditionalFormatting.LowValue.Color = ColorTranslator.FromHtml("#FF63BE7B");
            conditionalFormatting.MiddleValue.Color = ColorTranslator.FromHtml("#FFFFEB84");
            conditionalFormatting.HighValue.Color = ColorTranslator.FromHtml("#FFF8696B");
        }

        /// <summary>
        /// Static counterpart of AverageColumnValues. It divides each document's running sum by the
        /// number of terms for Average, or by the number of terms minus that column's counted zero
        /// cells for AverageIfGtz. Only cells counted in emptyCells are left out, not cells that
        /// hold a computed 0. Example: sum 6 over 4 terms with one zero cell gives 1.5 and 2. The
        /// other enum values throw ArgumentException.
        /// </summary>
        private static void AverageColumnValuesStatic(int currentRow, ExcelWorksheet worksheet, int numDokuments, string text, ExcelFunction excelFunction, double[] average, int[] emptyCells)
        {
            var column = 0;

            currentRow += 2;

            worksheet.Cells[currentRow, ++column].Value = text;

            for (var dokumentCounter = 0; dokumentCounter < numDokuments; ++dokumentCounter)
            {
                column++;

                double result;

                switch (excelFunction)
                {
                    case ExcelFunction.Average:
                        result = average[dokumentCounter] / tdmExcelInfoDictionary.Count;
                        break;
                    case ExcelFunction.AverageIfGtz:
                        result = average[dokumentCounter] / (tdmExcelInfoDictionary.Count - emptyCells[dokumentCounter]);
                        break;
                    default:
                        throw new ArgumentException(Resources.ExportAsExcel_No_valid_selection_made_, nameof(excelFunction));
                }

                worksheet.Cells[currentRow, column].Value = result;
            }

            var conditionalFormatting = worksheet.ConditionalFormatting.AddThreeColorScale(new ExcelAddress(currentRow, 2, currentRow, column));
            conditionalFormatting.Priority = 1;
            conditionalFormatting.MiddleValue.Type = eExcelConditionalFormattingValueObjectType.Percentile;
            conditionalFormatting.MiddleValue.Value = 50;
            conditionalFormatting.LowValue.Color = ColorTranslator.FromHtml("#FF63BE7B");
            conditionalFormatting.MiddleValue.Color = ColorTranslator.FromHtml("#FFFFEB84");
            conditionalFormatting.HighValue.Color = ColorTranslator.FromHtml("#FFF8696B");
        }
        
        /// <summary>
        /// Writes one mean formula per data row into the given column, over that row's document
        /// cells B through numDokuments + 1.
        /// </summary>
        private static void AverageRowValues(int column, int lastDataRow, ExcelWorksheet worksheet, int numDokuments, string text, ExcelFunction excelFunction)
        {
            // The title goes into row 1 of the mean column, next to the document headers.
            worksheet.Cells[1, column].Value = text;

            for (var counter = 0; counter < lastDataRow; ++counter)
            {
                // Range of the row's document cells. Example: row 2 with 5 documents gives B2:F2.
                var cellString = new ExcelAddress(counter + 2, 2, counter + 2, numDokuments + 1).Address;
                var function = string.Empty;

                switch (excelFunction)
                {
                    case ExcelFunction.Average:
                        function = "AVERAGE(" + cellString + ")";
                        break;
                    case ExcelFunction.AverageIfGtz:
                        function = "AVERAGEIF(" + cellString + ",\">0\")";
                        break;
                    case ExcelFunction.AverageIfStz:
                        function = "AVERAGEIF(" + cellString + ",\"<0\")";
                        break;
                    case ExcelFunction.AverageIfZ:
                        function = "AVERAGEIF(" + cellString + ",\"=0\")";
                        break;
                }

                worksheet.Cells[counter + 2, column].Formula = function;
            }

            var conditionalFormatting = worksheet.ConditionalFormatting.AddThreeColorScale(new ExcelAddress(2, column, lastDataRow + 1, column));
            conditionalFormatting.Priority = 1;
            conditionalFormatting.MiddleValue.Type = eExcelConditionalFormattingValueObjectType.Percentile;
            conditionalFormatting.MiddleValue.Value = 50;
            conditionalFormatting.LowValue.Color = ColorTranslator.FromHtml("#FF63BE7B");
            conditionalFormatting.MiddleValue.Color = ColorTranslator.FromHtml("#FFFFEB84");
            conditionalFormatting.HighValue.Color = ColorTranslator.FromHtml("#FFF8696B");
        }

        /// <summary>
        /// Static counterpart of AverageRowValues, writing values from row 2 down. For each data
        /// row it divides the row sum by S for Average, or by S minus that row's counted zero cells
        /// for AverageIfGtz. Example: row sum 6 with S 4 and one zero cell gives 1.5 and 2. The
        /// other enum values throw ArgumentException.
        /// </summary>
        private static void AverageRowValuesStatic(int currentColumn, int numDataRows, ExcelWorksheet worksheet, string text, ExcelFunction excelFunction, double[] average, int[] emptyCells)
        {
            worksheet.Cells[1, currentColumn].Value = text;

            for (var counter = 0; counter < numDataRows; ++counter)
            {
                double result;

                switch (excelFunction)
                {
                    case ExcelFunction.Average:
                        result = average[counter] / documentReferenceDictionary.Count;
                        break;
                    case ExcelFunction.AverageIfGtz:
                        result = average[counter] / (documentReferenceDictionary.Count - emptyCells[counter]);
                        break;
                    default:
                        throw new ArgumentException(Resources.ExportAsExcel_No_valid_selection_made_, nameof(excelFunction));
                }

                worksheet.Cells[counter + 2, currentColumn].Value = result;
            }

            var conditionalFormatting = worksheet.ConditionalFormatting.AddThreeColorScale(new ExcelAddress(2, currentColumn, numDataRows + 1, currentColumn));
            conditionalFormatting.Priority = 1;
            conditionalFormatting.MiddleValue.Type = eExcelConditionalFormattingValueObjectType.Percentile;
            conditionalFormatting.MiddleValue.Value = 50;
            conditionalFormatting.LowValue.Color = ColorTranslator.FromHtml("#FF63BE7B");
            conditionalFormatting.MiddleValue.Color = ColorTranslator.FromHtml("#FFFFEB84");
            conditionalFormatting.HighValue.Color = ColorTranslator.FromHtml("#FFF8696B");
        }

        /// <summary>
        /// Selects the mean the helpers write: AVERAGE, or AVERAGEIF with an =0, &gt;0 or &lt;0
        /// condition. The sheets pass only Average and AverageIfGtz, and those are the only two the
        /// static helpers accept.
        /// </summary>
        private enum ExcelFunction
        {
            Average = 0,
            AverageIfZ = 1,
            AverageIfGtz = 2,
            AverageIfStz = 3
        }
    }
}
