/*
 * Writes a semicolon-separated CSV with one row per document, giving its total and its distinct
 * n-gram counts. Each row's counts are found through the document's reference number. The output
 * path comes from the command-line arguments when the evaluate switch is present, and otherwise
 * from the configured document location. A header row is written first, then the documents in the
 * sorted order of their titles.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GenericHelpers;
using GenericHelpers.CommandLine;
using DalreVia.Plugins.Progress;
using TermDocumentMatrixEvaluator.Properties;

namespace TermDocumentMatrixEvaluator
{
    public class ExportAsSpecial : ExportBase
    {
        /// <summary>
        /// Report number of terms and different terms per document as CSV-File
        /// </summary>
        public void ExportSpecialFile(IProcessController processController, string validatedProjectTitle, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, SortedDictionary<string, int> dokumentTitleToReferenceNumberDictionary, ConcurrentDictionary<int, long> documentDifferentNgramCount, ConcurrentDictionary<int, long> documentTotalNgramCount)
        {
            // The parsed arguments are only tested for whether a key is present, and their values
            // are used as path parts.
            Dictionary<string, string> parsedArgs = CommandLineOptionSet.GetCommandLineArgument();

            bool chopUsptoTitles = termDocumentMatrixEvaluatorConfiguration.ChopUsptoTitles;

            string path;
            if (parsedArgs.ContainsKey(Resources.Global_Evaluate))
            {
                // Folder precedence is the explicit folder argument, then the configured document
                // location if that directory exists; otherwise the message is logged and an
                // exception is thrown before any file is opened.
                if (parsedArgs.ContainsKey(Resources.Global_Folder))
                  path = parsedArgs[Resources.Global_Folder];
                else if (Directory.Exists(termDocumentMatrixEvaluatorConfiguration.DocumentLocation))
                    path = termDocumentMatrixEvaluatorConfiguration.DocumentLocation;
                else
                {
                    Console.WriteLine(string.Concat(StringUtils.LogLineStart, Resources.ExportAsExcel_The_TDM_evaluation_module_has_not_set_a_path_for_the_file_to_be_exported_));
                    throw new Exception(Resources.ExportAsExcel_The_TDM_evaluation_module_has_not_set_a_path_for_the_file_to_be_exported_);
                }

                {
                    // The token-with-suffix argument wins over the plain token. For project "P"
                    // and value "x", the names are "TDM_P_x_#Ngrams.csv", "x_#Ngrams.csv", or
                    // "P_#Ngrams.csv" when neither token is given.
                    if (parsedArgs.ContainsKey(Resources.Global_Token) ||
                        parsedArgs.ContainsKey(Resources.Global_Token_))
                    {
                        if (parsedArgs.ContainsKey(Resources.Global_Token_))
                            path = Path.Combine(path, string.Concat("TDM_", validatedProjectTitle, "_", parsedArgs[Resources.Global_Token_], "_#Ngrams.csv"));
                        else if (parsedArgs.ContainsKey(Resources.Global_Token))
                            path = Path.Combine(path, string.Concat(parsedArgs[Resources.Global_Token], "_#Ngrams.csv"));
                    }
                    else
                        path = Path.Combine(path, string.Concat(validatedProjectTitle, "_#Ngrams.csv"));
                }
            }
            else
            {
                // Without the evaluate switch the configured location is used without an existence
                // check, so a missing directory surfaces as an exception from the StreamWriter.
                path = Path.Combine(termDocumentMatrixEvaluatorConfiguration.DocumentLocation, string.Concat(validatedProjectTitle, "_#Ngrams.csv"));
            }

            // One builder is reused for every row and cleared after each WriteLine so rows do not
            // run together.
            StringBuilder csvLine = new StringBuilder();

            // The false argument overwrites any existing file instead of appending.
            using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                csvLine.Append(Resources.ExportAsSpecial_Document);
                csvLine.Append(";");
                csvLine.Append(Resources.ExportAsSpecial_Terms);
                csvLine.Append(";");
                csvLine.Append(Resources.ExportAsSpecial_Different_terms);
                writer.WriteLine(csvLine);
                csvLine.Clear();
                foreach (var entry in dokumentTitleToReferenceNumberDictionary)
                {
                    // With chopping on, "USPTO-Dokument #123" becomes "123"; titles without that
                    // prefix are written unchanged.
                    string documentOut = chopUsptoTitles ? entry.Key.Replace("USPTO-Dokument #", string.Empty) : entry.Key;

                    csvLine.Append(documentOut);
                    csvLine.Append(";");
                    // Both count dictionaries are indexed by reference number, so a document with
                    // no entry there throws KeyNotFoundException and leaves a partly written file.
                    csvLine.Append(documentTotalNgramCount[dokumentTitleToReferenceNumberDictionary[entry.Key]]);
                    csvLine.Append(";");
                    csvLine.Append(documentDifferentNgramCount[dokumentTitleToReferenceNumberDictionary[entry.Key]]);
                    writer.WriteLine(csvLine);
                    csvLine.Clear();
                }
            }
        }
    }
}
