/*
 * Writes a term-document matrix of per-document n-gram counts as semicolon-separated text: one
 * header row, then one row per exported term. Both methods take the same inputs: document names
 * mapped to column indices, document dates, each term's map from document index to count, and each
 * document's total n-gram count. Each first asks the base class's GetTermFrequency for frequency
 * groups and the set of selected terms. It then resolves the output path from the command line or
 * the configured document location, and streams rows through one reused StringBuilder. Rows come
 * either grouped by frequency value or sorted by term and filtered to the selected set; the
 * methods differ in file extension and in which switches they honour.
 */
using GenericHelpers;
using GenericHelpers.CommandLine;
using GenericHelpers.Collections;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TermDocumentMatrixEvaluator.Properties;
using DalreVia.Plugins.Progress;
using System.Collections.Specialized;

namespace TermDocumentMatrixEvaluator
{
    /// <summary>
    /// Has no fields, so every call starts from its arguments and the command line alone; the
    /// shared GetTermFrequency step comes from ExportBase.
    /// </summary>
    public class ExportAsCsv : ExportBase
    {
        /// <summary>
        /// Expects documentReferenceDictionary to map each document name to its column index, and
        /// concurrentTermDocumentDictionary to map each term to counts keyed by those indices.
        /// documentTotalNgramCount must hold an entry for every index that a term uses when
        /// relative values are on. The method returns after the writer is closed, or throws
        /// CancelException when the controller reports cancellation.
        /// </summary>
        public void ExportCsvFile ( IProcessController processController, String validatedProjectTitle, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, SortedDictionary<String, int> documentReferenceDictionary, Dictionary<String, DateTime> documentDateDictionary, ConcurrentDictionary<String, Dictionary<int, int>> concurrentTermDocumentDictionary, ConcurrentDictionary<int, long> documentTotalNgramCount )
        {
            // The configuration flags are copied into locals once, so every row below sees the
            // same settings for the whole export.
            Boolean putTermInQuotationMarks = termDocumentMatrixEvaluatorConfiguration.PutTermInQuotationMarks;
            Boolean writeZeros = termDocumentMatrixEvaluatorConfiguration.WriteZeros;
            Boolean relativeValues = termDocumentMatrixEvaluatorConfiguration.RelativeValues;
            Boolean chopUsptoTitles = termDocumentMatrixEvaluatorConfiguration.ChopUsptoTitles;
            Boolean exportTermFrequencyColumn = termDocumentMatrixEvaluatorConfiguration.ExportTermFrequencyColumn;
            Boolean sortByTermFrequencyColumn = termDocumentMatrixEvaluatorConfiguration.SortByTermFrequencyColumn;
            Boolean sortByTermFrequencyColumnAZ = termDocumentMatrixEvaluatorConfiguration.SortByTermFrequencyColumnAZ;
            Boolean groupByDate = termDocumentMatrixEvaluatorConfiguration.GroupByDate;
            Boolean groupByDateYearsOnly = termDocumentMatrixEvaluatorConfiguration.GroupByDateYearsOnly;
            Boolean tfidf = termDocumentMatrixEvaluatorConfiguration.Tfidf;

            // The command-line dictionary is keyed by resource strings, so the switch names
            // checked below are whatever the resources define.
            Dictionary<String, String> commandLine = CommandLineOptionSet.GetCommandLineArgument();
            StringBuilder stringbuilder = new StringBuilder();

            HashSet<String> selectedTiersSet = new HashSet<string>();
            // Runs before the file is opened, so any exception it raises leaves no output file
            // behind. It also fills selectedTiersSet through the ref argument. That set filters
            // only the term-ordered branch; the frequency-ordered branch takes its terms straight
            // from the returned groups.
            System.Collections.Specialized.NameValueCollection termFrequencByTiers = GetTermFrequency(concurrentTermDocumentDictionary, termDocumentMatrixEvaluatorConfiguration, ref selectedTiersSet, validatedProjectTitle);

            // A limit of zero means no limit, because every check below also requires tdmLimit to
            // be greater than zero.
            long tdmLimit = 0;
            String csvpath = string.Empty;

            // The limit, the output folder and the token-based file names apply only when the
            // evaluate switch is present; otherwise the path falls back to the configured document
            // location.
            Boolean evaluating = false;
            if ( commandLine.ContainsKey ( Resources.Global_Evaluate ) )
            {
                evaluating = true;

                if ( commandLine.ContainsKey ( Resources.Global_TDM_Limit ) )
                {
                    // A limit that does not parse as a long is logged twice to the console, once
                    // as the message and once with the raw value, and then aborts the export.
                    if ( ! long.TryParse ( commandLine[Resources.Global_TDM_Limit], out tdmLimit ) )
                    {
                        Console.WriteLine ( StringUtils.LogLineStart + Resources.ExportAsExcel_Parameter_TDM_Limit_could_not_be_evaluated_ );
                        Console.WriteLine ( StringUtils.LogLineStart + "TDM-Limit: " + commandLine[Resources.Global_TDM_Limit] );
                        throw new Exception ( Resources.ExportAsExcel_Parameter_TDM_Limit_could_not_be_evaluated_ );
                    }
                    else if ( tdmLimit > 1000000 )
                    {
                        // The cap applies only when both the limit and the term count exceed one
                        // million. With a limit of 2,000,000 and 1,500,000 terms the limit becomes
                        // 1,000,000. With 800,000 terms it stays at 2,000,000, which changes
                        // nothing because no more rows than terms can be written.
                        if ( concurrentTermDocumentDictionary.Count > 1000000 )
                        {
                            Console.WriteLine ( StringUtils.LogLineStart + String.Format ( Resources.ExportAsExcel_Parameter_TDM_Limit_has_been_set_to__X__,tdmLimit) );
                            tdmLimit = 1000000;
                        }
                    }
                }

                // An explicit folder on the command line wins over the configured document
                // location. The folder itself is not checked for existence here; the StreamWriter
                // below fails if it is missing.
                if ( commandLine.ContainsKey ( Resources.Global_Folder ) )
                {
                    csvpath = commandLine[Resources.Global_Folder];
                }
                else if ( Directory.Exists ( termDocumentMatrixEvaluatorConfiguration.DocumentLocation ) )
                {
                    // This fallback is taken only after Directory.Exists confirmed the configured
                    // location.
                    csvpath = termDocumentMatrixEvaluatorConfiguration.DocumentLocation;
                }
                else
                {
                    // Neither a folder argument nor an existing document location is available, so
                    // there is nowhere to write and the export stops before any file is created.
                    Console.WriteLine ( StringUtils.LogLineStart + Resources.ExportAsExcel_The_TDM_evaluation_module_has_not_set_a_path_for_the_file_to_be_exported_ );
                    throw new Exception ( Resources.ExportAsExcel_The_TDM_evaluation_module_has_not_set_a_path_for_the_file_to_be_exported_ );
                }

                // Both token switches may be present at once; the inner checks give the underscore
                // variant precedence.
                if ( commandLine.ContainsKey ( Resources.Global_Token ) || commandLine.ContainsKey ( Resources.Global_Token_ ) )
                {
                    if ( commandLine.ContainsKey ( Resources.Global_Token_ ) )
                    {
                        // The name combines title and token: a title of Alpha with token 7 gives
                        // TDM_Alpha_7.csv in the chosen folder.
                        csvpath = Path.Combine ( csvpath, "TDM_" + validatedProjectTitle + "_" + commandLine[Resources.Global_Token_] + ".csv" );
                    }
                    else if ( commandLine.ContainsKey ( Resources.Global_Token ) )
                    {
                        // The plain token replaces the project title entirely, so token 7 gives
                        // 7.csv.
                        csvpath = Path.Combine ( csvpath, commandLine[Resources.Global_Token] + ".csv" );
                    }
                }
                else
                {
                    csvpath = Path.Combine ( csvpath, ( validatedProjectTitle + ".csv" ) );
                }

            }
            else
            {
                // Outside evaluation the configured location is used without an existence check,
                // so a missing directory surfaces as an exception from the StreamWriter.
                csvpath = Path.Combine ( termDocumentMatrixEvaluatorConfiguration.DocumentLocation, ( validatedProjectTitle + ".csv" ) );
            }

            // Passing false overwrites any existing file. Encoding.UTF8 makes the StreamWriter
            // emit a byte order mark. The using block closes the file even when CancelException
            // escapes mid-export, so rows written up to that point stay in the file.
            using ( StreamWriter csvStreamWriter = new StreamWriter ( csvpath, false, Encoding.UTF8 ) )
            {
                // The header is built in the same column order the rows use below: term, optional
                // frequency, document or year columns, then the optional tf-idf block.
                stringbuilder.Append ( Resources.ExportAsCsv_Term );
                if (exportTermFrequencyColumn)
                {
                    // Each cell is preceded by its own separator, so the row never starts or ends
                    // with an empty cell.
                    stringbuilder.Append (";" + Resources.Global_Frequency);
                }
                
                if ( groupByDate )
                {
                    // Documents are ordered by date, with ties broken by name, and reduced to name
                    // and year. The same ordering is recomputed for every row below, so header and
                    // rows walk the documents in the same sequence.
                    var orderedDateMap = documentDateDictionary.OrderBy ( documentDate => documentDate.Value ).ThenBy ( documentDate => documentDate.Key ).Select ( documentDate => new { Number = documentDate.Key, Year = documentDate.Value.Year } );
                    // Zero serves as the "no year yet" marker; DateTime.Year is at least 1, so the
                    // first document always counts as a year change.
                    int currentYear = 0;
                    int currentYearColumn = 0;
                    // Worked example: A and B dated 2001 and C dated 2003 yield ";A;B;2001
                    // [2];C;2003 [1]". With years only, the same input yields ";2001 [2];2003
                    // [1]".
                    foreach ( var x in orderedDateMap )
                    {
                        if ( x.Year != currentYear)
                        {
                            if ( currentYear != 0)
                            {
                                // A year summary column is emitted only when the next year begins,
                                // after that year's document columns. The bracketed number is how
                                // many documents the year holds.
                                stringbuilder.Append (";" + currentYear + " [" + currentYearColumn +"]");
                                currentYearColumn = 0;
                            }
                            if ( ! groupByDateYearsOnly)
                            {
                                // With chopping on, the fixed title prefix is removed wherever it
                                // occurs in the name, not only at its start; names without it pass
                                // through unchanged.
                                stringbuilder.Append ( ';' + ( chopUsptoTitles ? x.Number.Replace ( "USPTO-Dokument #", String.Empty ) : x.Number ) );
                            }
                        }
                        else if ( x.Year == currentYear && ! groupByDateYearsOnly)
                        {
                            stringbuilder.Append ( ';' + ( chopUsptoTitles ? x.Number.Replace ( "USPTO-Dokument #", String.Empty ) : x.Number ) );
                        }
                        currentYear = x.Year;
                        // The counter is still incremented when document columns are suppressed,
                        // so the bracketed count stays the number of documents in the year.
                        currentYearColumn++;
                    }
                    // Closes the last year, which has no following year to trigger it. With no
                    // dated documents at all this appends ";0 [0]".
                    stringbuilder.Append (";" + currentYear + " [" + currentYearColumn + "]" );
                }
                else if ( ! termDocumentMatrixEvaluatorConfiguration.TfidfWithoutDocumentColumns)
                {
                    // The SortedDictionary yields documents in key order. The rows below address
                    // columns by index 0 to Count−1, so the two line up only if each document's
                    // index equals its position in key order.
                    foreach ( KeyValuePair<String, int> documentPair in documentReferenceDictionary )
                    {
                        String documentOut = chopUsptoTitles ? documentPair.Key.Replace ( "USPTO-Dokument #", String.Empty ) : documentPair.Key;
                        stringbuilder.Append ( ';' + documentOut );
                    }
                }
                if ( tfidf )
                {
                    // Eight statistics columns follow: document count S, term frequency tf,
                    // document frequency df, idf, tf·idf, tf/S, df/S and tf·df/S².
                    stringbuilder.Append ( ";S;tf;df;idf;tf-idf*;tf/S;df/S;(tf*df)/S^2" );
                }
                // The header is written and the builder cleared before any term row, so the first
                // term row starts with an empty builder.
                csvStreamWriter.WriteLine ( stringbuilder );
                stringbuilder.Clear ();

                // The ordering is lazy, with the default string comparer. It is enumerated only in
                // the term-ordered branch, so the frequency-ordered branch never pays for the
                // sort.
                var orderedTermDocumentDictionary = concurrentTermDocumentDictionary.OrderBy ( c => c.Key );

                int currentLine = 0;
                // Progress is measured against the full term count, including terms that the
                // selection or the limit will skip.
                int lineCount = concurrentTermDocumentDictionary.Count;

                // In this branch the frequency groups decide both which terms appear and in what
                // order, and selectedTiersSet is not consulted.
                if ( sortByTermFrequencyColumn )
                {
                    // The groups are ordered by their key text with NaturalSortComparer, ascending
                    // when the A–Z flag is set and descending otherwise.
                    var sum2collection = sortByTermFrequencyColumnAZ ?
                           termFrequencByTiers.ToILookup ().OrderBy ( x => x.Key, new NaturalSortComparer<String> () ) :
                           termFrequencByTiers.ToILookup ().OrderByDescending ( x => x.Key, new NaturalSortComparer<String> () );

                    foreach ( IGrouping<string, string> id in sum2collection )
                    {
                        // Terms that share a frequency are written in ascending order of the term
                        // string.
                        foreach ( String term in id.ToList ().OrderBy ( x => x ) )
                        {
                            // The break leaves only the inner loop. Each later group hits the same
                            // check before writing anything, so no further rows appear once the
                            // limit is reached.
                            if ( evaluating && tdmLimit > 0 && currentLine >= tdmLimit )
                            {
                                break;
                            }
                            // Cancellation is checked before each row, so a cancelled export ends
                            // after the last complete row.
                            if ( processController.CancellationPending )
                            {
                                throw new CancelException ();
                            }
                            // The percentage uses integer division: row 250 of 1,000 reports 25.
                            processController.Progress.Report ( ( currentLine * 100 / lineCount ), Resources.ExportAsCsv_Exporting_Term_Document_Matrix__as_CSV_File_ );
                            currentLine++;

                            // The indexer throws KeyNotFoundException if a grouped term is missing
                            // from the term dictionary, so the groups must contain only terms
                            // taken from it.
                            Dictionary<int, int> termDocumentDictionary = concurrentTermDocumentDictionary[term];

                            if ( ! putTermInQuotationMarks)
                            {
                                stringbuilder.Append ( term );
                            }
                            else
                            {
                                // The term is wrapped in double quotes as it stands; characters
                                // inside the term are not changed.
                                stringbuilder.Append ( ( "\"" + term + "\"" ) );
                            }
                            if ( exportTermFrequencyColumn )
                            {
                                // The frequency cell is the group key text itself; nothing here
                                // recounts it from the documents.
                                stringbuilder.Append ( ";" + id.Key );
                            }
                            
                            if ( groupByDate )
                            {
                                // The walk mirrors the date header. Every name in
                                // documentDateDictionary must also be a key of
                                // documentReferenceDictionary, or the index lookup below throws.
                                var orderedDateMap = documentDateDictionary.OrderBy ( documentDate => documentDate.Value ).ThenBy ( documentDate => documentDate.Key ).Select ( documentDate => new { Number = documentDate.Key, Year = documentDate.Value.Year } );

                                int currentYear = 0;
                                int currentYearValue = 0;
                                foreach ( var x in orderedDateMap )
                                {
                                    int documentFrequency = 0;
                                    // Documents in which the term does not occur count as zero,
                                    // both for their own cell and for the year sum.
                                    if ( termDocumentDictionary.ContainsKey ( documentReferenceDictionary[x.Number] ) )
                                    {
                                        documentFrequency = termDocumentDictionary[documentReferenceDictionary[x.Number]];
                                    }

                                    // On a year change, the previous year's sum is flushed first,
                                    // matching where the header placed that year's summary column.
                                    if ( x.Year != currentYear)
                                    {
                                        if ( currentYear != 0)
                                        {

                                            // A zero sum becomes an empty cell unless zeros are
                                            // requested. The separator is written either way, so
                                            // the columns never shift.
                                            if ( currentYearValue != 0 || writeZeros )
                                            {
                                                stringbuilder.Append ( ";" + currentYearValue );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ";" );
                                            }
                                            currentYearValue = 0;
                                        }
                                        if ( ! groupByDateYearsOnly)
                                        {
                                            // Each document cell follows the same rule: the count
                                            // is written if it is non-zero or zeros are requested,
                                            // otherwise an empty cell.
                                            if ( documentFrequency != 0 || writeZeros )
                                            {
                                                stringbuilder.Append ( ";" + documentFrequency );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ";" );
                                            }
                                        }
                                    }
                                    else if ( x.Year == currentYear && ! groupByDateYearsOnly)
                                    {
                                        if ( documentFrequency != 0 || writeZeros)
                                        {
                                            stringbuilder.Append ( ";" + documentFrequency );
                                        }
                                        else
                                        {
                                            stringbuilder.Append ( ";" );
                                        }
                                    }
                                    // The sum is accumulated after the flush above, so the first
                                    // document of a new year starts the new year's total.
                                    currentYearValue += documentFrequency;
                                    currentYear = x.Year;
                                }
                                // Worked example with A=2, B=0, C=5, the years from the header
                                // example and zeros off: the cells come out as ";2;;2;5;5", under
                                // A, B, 2001 [2], C and 2003 [1].
                                if ( currentYearValue != 0 || writeZeros)
                                {
                                    stringbuilder.Append (";" + currentYearValue );
                                }
                                else
                                {
                                    stringbuilder.Append ( ";" );
                                }
                            }
                            else
                            {
                                // S is the number of documents in the reference dictionary, not
                                // the number of documents that contain the term.
                                int documentCount = documentReferenceDictionary.Count;
                                int termDocumentcount = 0;
                                // Document indices are visited from 0 to S−1, and an index a term
                                // uses outside that range is never read. Example: counts {0:2,
                                // 3:4} with S=4 give "2", "", "", "4" with zeros off.
                                for ( int counter = 0; counter < documentCount; counter++ )
                                {
                                    if ( termDocumentDictionary.ContainsKey ( counter ) )
                                    {
                                        // df is counted even when the document cells are
                                        // suppressed, because the tf-idf block still needs it.
                                        termDocumentcount++;
                                        if ( ! termDocumentMatrixEvaluatorConfiguration.TfidfWithoutDocumentColumns)
                                        {
                                            if ( relativeValues )
                                            {
                                                // The relative value is the count divided by that
                                                // document's total n-gram count: 3 of 150 gives
                                                // 0.02. The value is formatted with the current
                                                // culture.
                                                stringbuilder.Append ( ";" + ( (Double)termDocumentDictionary[counter] / (Double)documentTotalNgramCount[counter] ) );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ";" + termDocumentDictionary[counter] );
                                            }
                                        }
                                    }
                                    else if ( ! termDocumentMatrixEvaluatorConfiguration.TfidfWithoutDocumentColumns)
                                    {
                                        // A missing count gives an empty cell or an explicit 0, so
                                        // every row has exactly S document cells unless they are
                                        // suppressed.
                                        stringbuilder.Append ( writeZeros ? ";0" : ";" );
                                    }
                                }
                                if ( tfidf )
                                {
                                    int tf;
                                    // In this branch tf comes from the group key, so a key that is
                                    // not an integer stops the export.
                                    if ( int.TryParse ( id.Key, out tf ) )
                                    {
                                        // idf is log10(S/df). With S=10 and df=2 it is log10(5) ≈
                                        // 0.699, and tf-idf for tf=6 is about 4.19.
                                        Double idf = Math.Log ( (Double)documentCount / (Double)termDocumentcount, 10 );
                                        // tf/S, df/S and tf·df/S² are computed in Decimal. With
                                        // S=10, tf=6 and df=2 they are 0.6, 0.2 and 0.12. The
                                        // products tf·df and S² are formed in int before the
                                        // conversion.
                                        stringbuilder.Append ( ";" + documentCount + ";" + tf + ";" + termDocumentcount + ";" + idf + ";" + ( tf * idf ) +
                                            ";" + ( (Decimal)tf / (Decimal)documentCount ) + ";" + ( (Decimal)termDocumentcount / (Decimal)documentCount ) +
                                            ";" + ( (Decimal)(tf * termDocumentcount) / (Decimal)( documentCount * documentCount ) )  );
                                    }
                                    else
                                    {
                                        // The message names the term whose group key could not be
                                        // read as a frequency.
                                        throw new ArgumentException ( String.Format ( Resources.ExportAsCsv_Could_not_determine_the_term_frequency_for_the_term__X__, term ) );
                                    }
                                }
                            }
                            // Writes the finished row and empties the builder, so each row is
                            // built from scratch.
                            csvStreamWriter.WriteLine ( stringbuilder );
                            stringbuilder.Clear ();
                        }
                        
                    }
                }
                else
                {
                    // Term order comes from the lazy sort above. Only terms in the selected set
                    // are written, and the frequency groups play no part here.
                    foreach ( KeyValuePair<String, Dictionary<int, int>> ngram in orderedTermDocumentDictionary ) // key = term
                    {
                        // The limit is tested before the selection filter, and currentLine
                        // advances only for written rows, so the limit counts exported rows rather
                        // than visited terms.
                        if ( evaluating && tdmLimit > 0 && currentLine >= tdmLimit)
                        {
                            break;
                        }
                        // tf is reset for every term and is summed below only when a frequency or
                        // tf-idf column needs it; otherwise it stays 0 and is never written.
                        int tf = 0; // Termfrequenz
                        // Terms outside the selected set produce neither a row nor a progress
                        // step.
                        if ( selectedTiersSet.Contains ( ngram.Key ) )
                        {
                            if ( processController.CancellationPending )
                            {
                                throw new CancelException ();
                            }
                            // currentLine counts written rows while lineCount counts all terms, so
                            // the reported percentage reaches 100 only when every term is
                            // selected.
                            processController.Progress.Report ( ( currentLine * 100 / lineCount ), Resources.ExportAsCsv_Exporting_Term_Document_Matrix__as_CSV_File_ );
                            currentLine++;

                            if ( ! putTermInQuotationMarks )
                            {
                                stringbuilder.Append ( ngram.Key );
                            }
                            else
                            {
                                stringbuilder.Append ( ( "\"" + ngram.Key + "\"" ) );
                            }

                            if ( exportTermFrequencyColumn || tfidf) // Termfrequenz ist im tfidf-Feld (bei ausgegebenen Tfidf-Werten immer) enthalten
                            {
                                // tf is the sum over indices 0 to S−1: counts {0:2, 3:4} give 6.
                                for ( int counter = 0; counter < documentReferenceDictionary.Count; counter++ )
                                {
                                    if ( ngram.Value.ContainsKey ( counter ) )
                                    {
                                        tf += ngram.Value[counter];
                                    }
                                }
                                if (exportTermFrequencyColumn)
                                {
                                    stringbuilder.Append ( ";" + tf ); // Termfrequenz
                                }
                            }


                            // The date columns are built exactly as in the frequency-ordered
                            // branch, so both orderings line up with the same header.
                            if ( groupByDate )
                            {
                                var orderedDateMap = documentDateDictionary.OrderBy ( documentDate => documentDate.Value ).ThenBy ( documentDate => documentDate.Key ).Select ( documentDate => new { Number = documentDate.Key, Year = documentDate.Value.Year } );

                                int currentYear = 0;
                                int currentYearValue = 0;
                                foreach ( var x in orderedDateMap )
                                {
                                    int documentFrequency = 0;
                                    // This lookup needs the same key correspondence between the
                                    // date and reference dictionaries as the other branch.
                                    if ( ngram.Value.ContainsKey ( documentReferenceDictionary[x.Number] ) )
                                    {
                                        documentFrequency = ngram.Value[documentReferenceDictionary[x.Number]];
                                    }

                                    if ( x.Year != currentYear)
                                    {
                                        if ( currentYear != 0)
                                        {

                                            if ( currentYearValue != 0 || writeZeros )
                                            {
                                                stringbuilder.Append ( ";" + currentYearValue );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ';' );
                                            }
                                            currentYearValue = 0;
                                        }
                                        if ( ! groupByDateYearsOnly)
                                        {
                                            if ( documentFrequency != 0 || writeZeros )
                                            {
                                                stringbuilder.Append ( ";" + documentFrequency );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ';' );
                                            }
                                        }
                                    }
                                    else if ( x.Year == currentYear && ! groupByDateYearsOnly)
                                    {
                                        if ( documentFrequency != 0 || writeZeros)
                                        {
                                            stringbuilder.Append ( ";" + documentFrequency );
                                        }
                                        else
                                        {
                                            stringbuilder.Append ( ';' );
                                        }
                                    }
                                    currentYearValue += documentFrequency;
                                    currentYear = x.Year;
                                }
                                if ( currentYearValue != 0 || writeZeros)
                                {
                                    stringbuilder.Append (";" + currentYearValue );
                                }
                                else
                                {
                                    stringbuilder.Append ( ";" );
                                }
                            }
                            else
                            {
                                // The document cells follow the same rules as in the
                                // frequency-ordered branch. Only the source of tf differs: here it
                                // is the summed counts instead of the parsed group key.
                                int documentCount = documentReferenceDictionary.Count;
                                int termDocumentcount = 0;
                                for ( int counter = 0; counter < documentCount; counter++ )
                                {
                                    if ( ngram.Value.ContainsKey ( counter ) )
                                    {
                                        // df rises once per document that contains the term,
                                        // whatever its count.
                                        termDocumentcount++;
                                        if ( ! termDocumentMatrixEvaluatorConfiguration.TfidfWithoutDocumentColumns)
                                        {
                                            if ( relativeValues )
                                            {
                                                // The cell holds the count divided by the document's
                                                // total n-gram count, formatted with the current
                                                // culture.
                                                stringbuilder.Append ( ";" + ( (Double)ngram.Value[counter] / (Double)documentTotalNgramCount[counter] ) );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ";" + ngram.Value[counter] );
                                            }
                                        }
                                    }
                                    else if ( ! termDocumentMatrixEvaluatorConfiguration.TfidfWithoutDocumentColumns)
                                    {
                                        // With zeros off, absent documents still take an empty
                                        // cell, keeping later columns aligned with the header.
                                        stringbuilder.Append ( writeZeros ? ";0" : ";" );
                                    }
                                }
                                if ( tfidf )
                                {
                                    // tf here is the sum computed above, which tfidf forces even
                                    // when the frequency column itself is off.
                                    Double idf = Math.Log ( (Double)documentCount / (Double)termDocumentcount, 10 );
                                    stringbuilder.Append ( ";" + documentCount + ";" + tf + ";" + termDocumentcount + ";" + idf + ";" + ( tf * idf ) +
                                        ";" + ( (Decimal)tf / (Decimal)documentCount ) + ";" + ( (Decimal)termDocumentcount / (Decimal)documentCount ) +
                                        ";" + ( (Decimal)(tf * termDocumentcount) / (Decimal)( documentCount * documentCount ) )  );
                                }

                            }
                            // Each selected term ends its row here and the builder is reset for
                            // the next term.
                            csvStreamWriter.WriteLine ( stringbuilder );
                            stringbuilder.Clear ();
                        }
                    }
                }
            }
            
            // The saved path is logged only after the using block has closed the file; an
            // exception above skips this line.
            processController.Log.Write ( Resources.Global_Term_Document_Matrix_saved_as__ + csvpath );
        }

        /// <summary>
        /// Builds the same header and rows as ExportCsvFile and writes them with a StreamWriter to
        /// a path ending in .xlsx. Unlike ExportCsvFile, it does not read
        /// TfidfWithoutDocumentColumns and does not check for cancellation. Its row limit is
        /// applied only in the frequency-ordered branch.
        /// </summary>
        public void ExportExcelFile ( IProcessController processController, String validatedProjectTitle, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, SortedDictionary<String, int> documentReferenceDictionary, Dictionary<String, DateTime> documentDateDictionary, ConcurrentDictionary<String, Dictionary<int, int>> concurrentTermDocumentDictionary, ConcurrentDictionary<int, long> documentTotalNgramCount )
        {
            Boolean putTermInQuotationMarks = termDocumentMatrixEvaluatorConfiguration.PutTermInQuotationMarks;
            Boolean writeZeros = termDocumentMatrixEvaluatorConfiguration.WriteZeros;
            Boolean relativeValues = termDocumentMatrixEvaluatorConfiguration.RelativeValues;
            Boolean chopUsptoTitles = termDocumentMatrixEvaluatorConfiguration.ChopUsptoTitles;
            Boolean useBlackOrWhitelist = termDocumentMatrixEvaluatorConfiguration.UseBlackOrWhitelist;
            Boolean regularExpressions = termDocumentMatrixEvaluatorConfiguration.RegEx;
            Boolean wordBoundaries = termDocumentMatrixEvaluatorConfiguration.WordBoundaries;
            Boolean ignoreCase = termDocumentMatrixEvaluatorConfiguration.IgnoreCase;
            Boolean exportTermFrequencyColumn = termDocumentMatrixEvaluatorConfiguration.ExportTermFrequencyColumn;
            Boolean sortByTermFrequencyColumn = termDocumentMatrixEvaluatorConfiguration.SortByTermFrequencyColumn;
            Boolean sortByTermFrequencyColumnAZ = termDocumentMatrixEvaluatorConfiguration.SortByTermFrequencyColumnAZ;
            Boolean groupByDate = termDocumentMatrixEvaluatorConfiguration.GroupByDate;
            Boolean groupByDateYearsOnly = termDocumentMatrixEvaluatorConfiguration.GroupByDateYearsOnly;
            // The remaining flags are read exactly as in ExportCsvFile; the row builder below uses
            // the same subset of them.
            Boolean tfidf = termDocumentMatrixEvaluatorConfiguration.Tfidf;

            Dictionary<String, String> commandLine = CommandLineOptionSet.GetCommandLineArgument();
            StringBuilder stringbuilder = new StringBuilder();

            HashSet<String> selectedTiersSet = new HashSet<string>();
            // As in ExportCsvFile, the frequency groups and the selected set are both produced
            // before any output is opened.
            System.Collections.Specialized.NameValueCollection termFrequencByTiers = GetTermFrequency(concurrentTermDocumentDictionary, termDocumentMatrixEvaluatorConfiguration, ref selectedTiersSet, validatedProjectTitle);

            long tdmLimit = 0;

            Boolean evaluating = false;
            String xlsxpath;
            if ( commandLine.ContainsKey ( Resources.Global_Evaluate ) )
            {
                evaluating = true;

                if ( commandLine.ContainsKey ( Resources.Global_TDM_Limit ) )
                {
                    // An unparseable limit is handled as in ExportCsvFile: it is logged and the
                    // method throws before a file exists.
                    if ( ! long.TryParse ( commandLine[Resources.Global_TDM_Limit], out tdmLimit ) )
                    {
                        Console.WriteLine ( StringUtils.LogLineStart + Resources.ExportAsExcel_Parameter_TDM_Limit_could_not_be_evaluated_ );
                        Console.WriteLine ( StringUtils.LogLineStart + "TDM-Limit: " + commandLine[Resources.Global_TDM_Limit] );
                        throw new Exception ( Resources.ExportAsExcel_Parameter_TDM_Limit_could_not_be_evaluated_ );
                    }
                    else if ( tdmLimit > 1000000 )
                    {
                        // The one-million cap is applied under the same double condition as in the
                        // CSV path.
                        if ( concurrentTermDocumentDictionary.Count > 1000000 )
                        {
                            Console.WriteLine ( StringUtils.LogLineStart + string.Format ( Resources.ExportAsExcel_Parameter_TDM_Limit_has_been_set_to__X__,tdmLimit) );
                            tdmLimit = 1000000;
                        }
                    }
                }

                // Folder precedence is the same: the command-line folder first, then an existing
                // document location, otherwise an exception.
                if ( commandLine.ContainsKey ( Resources.Global_Folder ) )
                {
                    xlsxpath = commandLine[Resources.Global_Folder];
                }
                else if ( Directory.Exists ( termDocumentMatrixEvaluatorConfiguration.DocumentLocation ) )
                {
                    xlsxpath = termDocumentMatrixEvaluatorConfiguration.DocumentLocation;
                }
                else
                {
                    Console.WriteLine ( StringUtils.LogLineStart + Resources.ExportAsExcel_The_TDM_evaluation_module_has_not_set_a_path_for_the_file_to_be_exported_ );
                    throw new Exception ( Resources.ExportAsExcel_The_TDM_evaluation_module_has_not_set_a_path_for_the_file_to_be_exported_ );
                }

                if ( commandLine.ContainsKey ( Resources.Global_Token ) || commandLine.ContainsKey ( Resources.Global_Token_ ) )
                {
                    if ( commandLine.ContainsKey ( Resources.Global_Token_ ) )
                    {
                        // The underscore token again takes precedence; title Alpha with token 7
                        // gives TDM_Alpha_7.xlsx.
                        xlsxpath = Path.Combine ( xlsxpath, "TDM_" + validatedProjectTitle + "_" + commandLine[Resources.Global_Token_] + ".xlsx" );
                    }
                    else if ( commandLine.ContainsKey ( Resources.Global_Token ) )
                    {
                        // The plain token replaces the title, so token 7 gives 7.xlsx.
                        xlsxpath = Path.Combine ( xlsxpath, commandLine[Resources.Global_Token] + ".xlsx" );
                    }
                }
                else
                {
                    // Without a token the file takes the project title in the folder chosen above.
                    xlsxpath = Path.Combine ( xlsxpath, ( validatedProjectTitle + ".xlsx" ) );
                }

            }
            else
            {
                // Outside evaluation the file lands in the configured location with no existence
                // check.
                xlsxpath = Path.Combine ( termDocumentMatrixEvaluatorConfiguration.DocumentLocation, ( validatedProjectTitle + ".xlsx" ) );
            }
            
            // The writer overwrites any existing file and writes UTF-8 text with a byte order
            // mark, the same text format as the CSV export.
            using ( StreamWriter csvStreamWriter = new StreamWriter ( xlsxpath, false, Encoding.UTF8 ) )
            {
                // header row
                stringbuilder.Append ( Resources.ExportAsCsv_Term );
                if (exportTermFrequencyColumn)
                {
                    stringbuilder.Append (";" + Resources.Global_Frequency);
                }
                
                // The date header is built by the same walk as in ExportCsvFile, so the summary
                // columns appear after each year's documents.
                if ( groupByDate )
                {
                    var orderedDateMap = documentDateDictionary.OrderBy ( documentDate => documentDate.Value ).ThenBy ( documentDate => documentDate.Key ).Select ( documentDate => new { Number = documentDate.Key, Year = documentDate.Value.Year } );
                    int currentYear = 0;
                    int currentYearColumn = 0;
                    foreach ( var x in orderedDateMap )
                    {
                        if ( x.Year != currentYear)
                        {
                            if ( currentYear != 0)
                            {
                                stringbuilder.Append (";" + currentYear + " [" + currentYearColumn +"]");
                                currentYearColumn = 0;
                            }
                            if ( ! groupByDateYearsOnly)
                            {
                                stringbuilder.Append ( ';' + ( chopUsptoTitles ? x.Number.Replace ( "USPTO-Dokument #", String.Empty ) : x.Number ) );
                            }
                        }
                        else if ( x.Year == currentYear && ! groupByDateYearsOnly)
                        {
                            stringbuilder.Append ( ';' + ( chopUsptoTitles ? x.Number.Replace ( "USPTO-Dokument #", String.Empty ) : x.Number ) );
                        }
                        currentYear = x.Year;
                        currentYearColumn++;
                    }
                    // As before, this final summary covers the last year, and it yields ";0 [0]"
                    // when there are no dated documents.
                    stringbuilder.Append (";" + currentYear + " [" + currentYearColumn + "]" );
                }
                else
                {
                    // Without date grouping, every document gets a header column, because this
                    // method has no switch to suppress them.
                    foreach ( KeyValuePair<String, int> documentPair in documentReferenceDictionary )
                    {
                        String documentOut = chopUsptoTitles ? documentPair.Key.Replace ( "USPTO-Dokument #", String.Empty ) : documentPair.Key;
                        stringbuilder.Append ( ';' + documentOut );
                    }
                }
                // The tf-idf block has the same eight columns as the CSV header.
                if ( tfidf )
                {
                    stringbuilder.Append ( ";S;tf;df;idf;tf-idf*;tf/S;df/S;(tf*df)/S^2" );
                }
                csvStreamWriter.WriteLine ( stringbuilder );
                stringbuilder.Clear ();

                // The sort is again lazy and is enumerated only in the term-ordered branch.
                var orderedTermDocumentDictionary = concurrentTermDocumentDictionary.OrderBy ( c => c.Key );

                int currentLine = 0;
                int lineCount = concurrentTermDocumentDictionary.Count;

                if ( sortByTermFrequencyColumn )
                {
                    // The groups are ordered by key with NaturalSortComparer, ascending for A–Z
                    // and descending otherwise.
                    var sum2collection = sortByTermFrequencyColumnAZ ?
                           termFrequencByTiers.ToILookup ().OrderBy ( x => x.Key, new NaturalSortComparer<String> () ) :
                           termFrequencByTiers.ToILookup ().OrderByDescending ( x => x.Key, new NaturalSortComparer<String> () );

                    foreach ( IGrouping<string, string> id in sum2collection )
                    {
                        foreach ( String term in id.ToList ().OrderBy ( x => x ) )
                        {
                            // The row limit works here as in ExportCsvFile: once reached, every
                            // remaining group breaks before writing.
                            if ( evaluating && tdmLimit > 0 && currentLine >= tdmLimit)
                            {
                                break;
                            }
                            // There is no cancellation check before this progress report, so the
                            // loop runs to the end once started.
                            processController.Progress.Report ( ( currentLine * 100 / lineCount ), Resources.ExportAsCsv_Exporting_Term_Document_Matrix__as_CSV_File_ );
                            currentLine++;

                            // A grouped term that is absent from the term dictionary throws here,
                            // as in the CSV path.
                            Dictionary<int, int> termDocumentDictionary = concurrentTermDocumentDictionary[term];

                            if ( ! putTermInQuotationMarks)
                            {
                                stringbuilder.Append ( term );
                            }
                            else
                            {
                                stringbuilder.Append ( ( "\"" + term + "\"" ) );
                            }
                            if ( exportTermFrequencyColumn )
                            {
                                // The frequency cell again repeats the group key text.
                                stringbuilder.Append ( ";" + id.Key );
                            }
                            
                            if ( groupByDate )
                            {
                                var orderedDateMap = documentDateDictionary.OrderBy ( documentDate => documentDate.Value ).ThenBy ( documentDate => documentDate.Key ).Select ( documentDate => new { Number = documentDate.Key, Year = documentDate.Value.Year } );

                                int currentYear = 0;
                                int currentYearValue = 0;
                                foreach ( var x in orderedDateMap )
                                {
                                    int documentFrequency = 0;
                                    // This lookup assumes every dated document name is also a key
                                    // of documentReferenceDictionary.
                                    if ( termDocumentDictionary.ContainsKey ( documentReferenceDictionary[x.Number] ) )
                                    {
                                        documentFrequency = termDocumentDictionary[documentReferenceDictionary[x.Number]];
                                    }

                                    if ( x.Year != currentYear)
                                    {
                                        if ( currentYear != 0)
                                        {

                                            if ( currentYearValue != 0 || writeZeros )
                                            {
                                                stringbuilder.Append ( ";" + currentYearValue );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ";" );
                                            }
                                            currentYearValue = 0;
                                        }
                                        if ( ! groupByDateYearsOnly)
                                        {
                                            if ( documentFrequency != 0 || writeZeros )
                                            {
                                                stringbuilder.Append ( ";" + documentFrequency );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ";" );
                                            }
                                        }
                                    }
                                    else if ( x.Year == currentYear && ! groupByDateYearsOnly)
                                    {
                                        if ( documentFrequency != 0 || writeZeros)
                                        {
                                            stringbuilder.Append ( ";" + documentFrequency );
                                        }
                                        else
                                        {
                                            stringbuilder.Append ( ";" );
                                        }
                                    }
                                    currentYearValue += documentFrequency;
                                    currentYear = x.Year;
                                }
                                // The last year's sum is flushed after the walk, completing the
                                // row's date columns.
                                if ( currentYearValue != 0 || writeZeros)
                                {
                                    stringbuilder.Append (";" + currentYearValue );
                                }
                                else
                                {
                                    stringbuilder.Append ( ";" );
                                }
                            }
                            else
                            {
                                // S counts every referenced document; df below counts only those
                                // containing the term.
                                int documentCount = documentReferenceDictionary.Count;
                                int termDocumentcount = 0;
                                for ( int counter = 0; counter < documentCount; counter++ )
                                {
                                    if ( termDocumentDictionary.ContainsKey ( counter ) )
                                    {
                                        termDocumentcount++;
                                        // Document cells are always written here. Relative values
                                        // divide by the document's total n-gram count, and with no
                                        // count a document gets an empty cell or 0.
                                        if ( relativeValues )
                                        {
                                            stringbuilder.Append ( ";" + ( (Double)termDocumentDictionary[counter] / (Double)documentTotalNgramCount[counter] ) );
                                        }
                                        else
                                        {
                                            stringbuilder.Append ( ";" + termDocumentDictionary[counter] );
                                        }
                                    }
                                    else
                                    {
                                        stringbuilder.Append ( writeZeros ? ";0" : ";" );
                                    }
                                }
                                if ( tfidf )
                                {
                                    int tf;
                                    // The group key must parse as an int to serve as tf; the
                                    // failure message below is a literal string rather than a
                                    // resource.
                                    if ( int.TryParse ( id.Key, out tf ) )
                                    {
                                        // idf is log10(S/df), the same formula and worked example
                                        // as in the CSV export.
                                        Double idf = Math.Log ( (Double)documentCount / (Double)termDocumentcount, 10 );
                                        stringbuilder.Append ( ";" + documentCount + ";" + tf + ";" + termDocumentcount + ";" + idf + ";" + ( tf * idf ) +
                                            ";" + ( (Decimal)tf / (Decimal)documentCount ) + ";" + ( (Decimal)termDocumentcount / (Decimal)documentCount ) +
                                            ";" + ( (Decimal)(tf * termDocumentcount) / (Decimal)( documentCount * documentCount ) )  );
                                    }
                                    else
                                    {
                                        throw new ArgumentException ( "Konnte die Termfrequenz für den Term " + term + " nicht ermitteln!" );
                                    }
                                }
                            }
                            // Each row is written and the builder cleared before the next term.
                            csvStreamWriter.WriteLine ( stringbuilder );
                            stringbuilder.Clear ();
                        }
                        
                    }
                }
                else
                {
                    // This branch has no row-limit check, so every selected term is written
                    // regardless of tdmLimit.
                    foreach ( KeyValuePair<String, Dictionary<int, int>> ngram in orderedTermDocumentDictionary ) // key = term
                    {
                        int tf = 0; // Termfrequenz
                        // Unselected terms are skipped without a row or a progress step.
                        if ( selectedTiersSet.Contains ( ngram.Key ) )
                        {
                            // As in the CSV path, the percentage counts written rows against all
                            // terms, using integer division.
                            processController.Progress.Report ( ( currentLine * 100 / lineCount ), Resources.ExportAsCsv_Exporting_Term_Document_Matrix__as_CSV_File_ );
                            currentLine++;

                            if ( ! putTermInQuotationMarks )
                            {
                                stringbuilder.Append ( ngram.Key );
                            }
                            else
                            {
                                stringbuilder.Append ( ( "\"" + ngram.Key + "\"" ) );
                            }

                            if ( exportTermFrequencyColumn || tfidf) // Termfrequenz ist im tfidf-Feld (bei ausgegebenen Tfidf-Werten immer) enthalten
                            {
                                // tf sums the counts at indices 0 to S−1 and is computed only when
                                // the frequency or tf-idf columns need it.
                                for ( int counter = 0; counter < documentReferenceDictionary.Count; counter++ )
                                {
                                    if ( ngram.Value.ContainsKey ( counter ) )
                                    {
                                        tf += ngram.Value[counter];
                                    }
                                }
                                if (exportTermFrequencyColumn)
                                {
                                    stringbuilder.Append ( ";" + tf ); // Termfrequenz
                                }
                            }


                            if ( groupByDate )
                            {
                                var orderedDateMap = documentDateDictionary.OrderBy ( documentDate => documentDate.Value ).ThenBy ( documentDate => documentDate.Key ).Select ( documentDate => new { Number = documentDate.Key, Year = documentDate.Value.Year } );

                                int currentYear = 0;
                                int currentYearValue = 0;
                                foreach ( var x in orderedDateMap )
                                {
                                    int documentFrequency = 0;
                                    // The date walk and its flushing rules match the
                                    // frequency-ordered branch exactly.
                                    if ( ngram.Value.ContainsKey ( documentReferenceDictionary[x.Number] ) )
                                    {
                                        documentFrequency = ngram.Value[documentReferenceDictionary[x.Number]];
                                    }

                                    if ( x.Year != currentYear)
                                    {
                                        if ( currentYear != 0)
                                        {

                                            if ( currentYearValue != 0 || writeZeros )
                                            {
                                                stringbuilder.Append ( ";" + currentYearValue );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ';' );
                                            }
                                            currentYearValue = 0;
                                        }
                                        if ( ! groupByDateYearsOnly)
                                        {
                                            if ( documentFrequency != 0 || writeZeros )
                                            {
                                                stringbuilder.Append ( ";" + documentFrequency );
                                            }
                                            else
                                            {
                                                stringbuilder.Append ( ';' );
                                            }
                                        }
                                    }
                                    else if ( x.Year == currentYear && ! groupByDateYearsOnly)
                                    {
                                        if ( documentFrequency != 0 || writeZeros)
                                        {
                                            stringbuilder.Append ( ";" + documentFrequency );
                                        }
                                        else
                                        {
                                            stringbuilder.Append ( ';' );
                                        }
                                    }
                                    currentYearValue += documentFrequency;
                                    currentYear = x.Year;
                                }
                                if ( currentYearValue != 0 || writeZeros)
                                {
                                    stringbuilder.Append (";" + currentYearValue );
                                }
                                else
                                {
                                    stringbuilder.Append ( ";" );
                                }
                            }
                            else
                            {
                                // The document cells are written without the suppression switch
                                // that ExportCsvFile honours.
                                int documentCount = documentReferenceDictionary.Count;
                                int termDocumentcount = 0;
                                for ( int counter = 0; counter < documentCount; counter++ )
                                {
                                    if ( ngram.Value.ContainsKey ( counter ) )
                                    {
                                        termDocumentcount++;
                                        // Relative values divide by the document's total n-gram
                                        // count, so every index that a term uses needs an entry in
                                        // documentTotalNgramCount.
                                        if ( relativeValues )
                                        {
                                            stringbuilder.Append ( ";" + ( (Double)ngram.Value[counter] / (Double)documentTotalNgramCount[counter] ) );
                                        }
                                        else
                                        {
                                            stringbuilder.Append ( ";" + ngram.Value[counter] );
                                        }
                                    }
                                    else
                                    {
                                        stringbuilder.Append ( writeZeros ? ";0" : ";" );
                                    }
                                }
                                if ( tfidf )
                                {
                                    // tf here is the summed count from above; with tf=6, S=10 and
                                    // df=2 the block reads 10, 6, 2, about 0.699, about 4.19, 0.6,
                                    // 0.2 and 0.12.
                                    Double idf = Math.Log ( (Double)documentCount / (Double)termDocumentcount, 10 );
                                    stringbuilder.Append ( ";" + documentCount + ";" + tf + ";" + termDocumentcount + ";" + idf + ";" + ( tf * idf ) +
                                        ";" + ( (Decimal)tf / (Decimal)documentCount ) + ";" + ( (Decimal)termDocumentcount / (Decimal)documentCount ) +
                                        ";" + ( (Decimal)(tf * termDocumentcount) / (Decimal)( documentCount * documentCount ) )  );
                                }
                            }
                            // The row goes to the writer and the builder is emptied for the next
                            // selected term.
                            csvStreamWriter.WriteLine ( stringbuilder );
                            stringbuilder.Clear ();
                        }
                    }
                }
            }
            
            // The path is logged only after the file has been closed without an exception.
            processController.Log.Write ( Resources.Global_Term_Document_Matrix_saved_as__ + xlsxpath );
        }
    }
}
