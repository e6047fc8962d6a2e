/*
 * Filters the terms of a term-document matrix, where each term maps to its per-document occurrence
 * counts, through configured list, n-gram and frequency rules. The surviving terms are returned
 * grouped by their total frequency. For each term the checks run in a fixed order: black- or
 * whitelist matching in one of four modes, then repeated-word checks for n-grams, then the number
 * of documents containing the term, then its summed count. The first check that fails skips the
 * term. Survivors are also added to the caller's validTerms set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using GenericHelpers;
using TermDocumentMatrixEvaluator.Properties;

// ReSharper disable InconsistentNaming

namespace TermDocumentMatrixEvaluator
{
    /// <summary>
    /// Holds the term filtering shared by derived exporters such as ExportAsSpecial.
    /// </summary>
    public class ExportBase
    {
        /// <summary>
        /// Determine term frequency over all documents after applying the configuration
        /// </summary>
        protected NameValueCollection GetTermFrequency(ConcurrentDictionary<string, Dictionary<int, int>> concurrentTermDocumentDictionary, TermDocumentMatrixEvaluatorConfiguration termDocumentMatrixEvaluatorConfiguration, ref HashSet<string> validTerms, string projectTitle)
        {
            // The key is the total frequency as a string and the value is the term, so terms with
            // equal totals share one key. If "cat" and "dog" both total 5, GetValues("5") returns
            // both.
            NameValueCollection termFrequencies = new NameValueCollection();

            var ngramSize = termDocumentMatrixEvaluatorConfiguration.NgramSize;
            var useBlackOrWhitelist = termDocumentMatrixEvaluatorConfiguration.UseBlackOrWhitelist;
            var useBlacklist = termDocumentMatrixEvaluatorConfiguration.UseBlacklist;
            var useWhitelist = termDocumentMatrixEvaluatorConfiguration.UseWhitelist;
            var skipNGramsWithSameTerms = termDocumentMatrixEvaluatorConfiguration.SkipNGramsWithSameTerms;
            var skipNGramsWithMinOneDuplicateTerm = termDocumentMatrixEvaluatorConfiguration.SkipNGramsWithMinOneDuplicateTerm;
            var skipNGramsWithAllEqualTerms = termDocumentMatrixEvaluatorConfiguration.SkipNGramsWithAllEqualTerms;
            var regEx = termDocumentMatrixEvaluatorConfiguration.RegEx;
            var wordBoundaries = termDocumentMatrixEvaluatorConfiguration.WordBoundaries;
            var exactMatch = termDocumentMatrixEvaluatorConfiguration.ExactMatch;
            var enhancedExactMatch = termDocumentMatrixEvaluatorConfiguration.EnhancedExactMatch;
            var ignoreCase = termDocumentMatrixEvaluatorConfiguration.IgnoreCase;
            var minDocumentsContainTerm = termDocumentMatrixEvaluatorConfiguration.MinDocumentsContainTerm;
            var maxDocumentsContainTerm = termDocumentMatrixEvaluatorConfiguration.MaxDocumentsContainTerm;
            var minAbsoluteTermFrequency = termDocumentMatrixEvaluatorConfiguration.MinAbsoluteTermFrequency;
            var maxAbsoluteTermFrequency = termDocumentMatrixEvaluatorConfiguration.MaxAbsoluteTermFrequency;

            // The values are insertion indices; only ContainsKey is ever consulted, so the
            // dictionary acts as a set.
            Dictionary<string, int> blackOrWhitelistDictionary = new Dictionary<string, int>();

            // build dictionary for fast lookup in black or whitelist terms
            if ((useBlackOrWhitelist) && (!regEx) && (!wordBoundaries))
            {
                // The dictionary is built only for the exact and enhanced-exact modes, because the
                // regex and word-boundary modes test each list entry directly. With ignoreCase the
                // keys are upper-cased, so "Cat" and "CAT" collapse into one key, and the
                // ContainsKey guard keeps Add from throwing on such duplicates.
                int cnt = 0;
                foreach (var blackOrWhitelistTerm in termDocumentMatrixEvaluatorConfiguration.BlackOrWhitelist)
                {
                    if (!blackOrWhitelistDictionary.ContainsKey(ignoreCase ? blackOrWhitelistTerm.ToUpper() : blackOrWhitelistTerm))
                    {
                        blackOrWhitelistDictionary.Add(ignoreCase ? blackOrWhitelistTerm.ToUpper() : blackOrWhitelistTerm, cnt);
                        ++cnt;
                    }
                }
            }

            var colectedNgrams = 0;
            // Each key is a term whose words are separated by spaces; its value maps a document
            // number to the count in that document. Every continue below rejects the current term.
            foreach (KeyValuePair<string, Dictionary<int, int>> entry in concurrentTermDocumentDictionary)
            {
                // Black- or whitelisting check
                if (useBlackOrWhitelist)
                {
                    // The modes take precedence in this order: regEx, then wordBoundaries, then
                    // exactMatch, then enhancedExactMatch. With the list enabled but no mode set,
                    // or no black/white choice, the throw happens inside the loop, so an empty
                    // matrix returns an empty collection without error.
                    if (regEx)
                    {
                        // In regex mode the list entries are used unescaped as patterns that may
                        // match anywhere in the term. Any single match rejects the term, and an
                        // empty list rejects nothing.
                        if (useBlacklist)
                        {
                            var blackListedTermFound = false;
                            foreach (var blackOrWhitelistTerm in termDocumentMatrixEvaluatorConfiguration.BlackOrWhitelist)
                            {
                                if (ignoreCase)
                                {
                                    if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, blackOrWhitelistTerm, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                                    {
                                        blackListedTermFound = true;
                                    }
                                }
                                else
                                {
                                    if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, blackOrWhitelistTerm))
                                    {
                                        blackListedTermFound = true;
                                    }
                                }
                                if (blackListedTermFound)
                                {
                                    break;
                                }
                            }

                            if (blackListedTermFound)
                            {
                                ++colectedNgrams;
                                continue;
                            }
                        }
                        else if (useWhitelist)
                        {
                            // In whitelist mode a term survives only if at least one pattern
                            // matches, so an empty list rejects every term.
                            var whitelistfTermFound = false;
                            foreach (var blackOrWhitelistTerm in termDocumentMatrixEvaluatorConfiguration.BlackOrWhitelist)
                            {
                                if (ignoreCase)
                                {
                                    if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, blackOrWhitelistTerm, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                                    {
                                        whitelistfTermFound = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, blackOrWhitelistTerm))
                                    {
                                        whitelistfTermFound = true;
                                        break;
                                    }
                                }
                            }

                            if (!whitelistfTermFound)
                            {
                                ++colectedNgrams;
                                continue;
                            }
                        }
                        else
                            throw new ArgumentException(Resources.ExportBase_Invalid_parameter__Black_Whitelist);
                    }
                    else if (wordBoundaries)
                    {
                        if (useBlacklist)
                        {
                            var blackListedTermFound = false;
                            foreach (var blackOrWhitelistTerm in termDocumentMatrixEvaluatorConfiguration.BlackOrWhitelist)
                            {
                                if (ignoreCase)
                                {
                                    // The term is inserted literally between word-boundary
                                    // anchors, so "cat" matches "black cat food" but not
                                    // "category".
                                    if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, "\\b" + System.Text.RegularExpressions.Regex.Escape(blackOrWhitelistTerm) + "\\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                                    {
                                        blackListedTermFound = true;
                                    }
                                }
                                else
                                {
                                    if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, "\\b" + System.Text.RegularExpressions.Regex.Escape(blackOrWhitelistTerm) + "\\b"))
                                    {
                                        blackListedTermFound = true;
                                    }
                                }
                                if (blackListedTermFound)
                                {
                                    break;
                                }
                            }

                            if (blackListedTermFound)
                            {
                                ++colectedNgrams;
                                continue;
                            }
                        }
                        else if (useWhitelist)
                        {
                            // Here a term is kept only when some list entry occurs in it as a
                            // whole word, using the same escaped, boundary-anchored pattern as the
                            // blacklist branch.
                            var whitelistfTermFound = false;
                            foreach (var blackOrWhitelistTerm in termDocumentMatrixEvaluatorConfiguration.BlackOrWhitelist)
                            {
                                if (ignoreCase)
                                {
                                    if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, "\\b" + System.Text.RegularExpressions.Regex.Escape(blackOrWhitelistTerm) + "\\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                                    {
                                        whitelistfTermFound = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (System.Text.RegularExpressions.Regex.IsMatch(entry.Key, "\\b" + System.Text.RegularExpressions.Regex.Escape(blackOrWhitelistTerm) + "\\b"))
                                    {
                                        whitelistfTermFound = true;
                                        break;
                                    }
                                }
                            }

                            if (!whitelistfTermFound)
                            {
                                ++colectedNgrams;
                                continue;
                            }
                        }
                        else
                            throw new ArgumentException(Resources.ExportBase_Invalid_parameter__Black_Whitelist);
                    }

                    else if (exactMatch)
                    {
                        if (useBlacklist)
                        {
                            var blackListedTermFound = false;
                            // The whole term is compared with the list, so an entry "black cat"
                            // rejects the term "black cat" but not "black cat food". The term is
                            // upper-cased to match the keys when ignoreCase is set.
                            var _entry = ignoreCase ? entry.Key.ToUpper() : entry.Key;
                            if (blackOrWhitelistDictionary.ContainsKey(_entry))
                            {
                                blackListedTermFound = true;
                            }

                            if (blackListedTermFound)
                            {
                                ++colectedNgrams;
                                continue;
                            }
                        }
                        else if (useWhitelist)
                        {
                            var whitelistTermFound = false;
                            var _entry = ignoreCase ? entry.Key.ToUpper() : entry.Key;
                            if (blackOrWhitelistDictionary.ContainsKey(_entry))
                            {
                                whitelistTermFound = true;
                            }

                            if (!whitelistTermFound)
                            {
                                ++colectedNgrams;
                                continue;
                            }
                        }
                        else
                            throw new ArgumentException(Resources.ExportBase_Invalid_parameter__Black_Whitelist);
                    }
                    else if (enhancedExactMatch)
                    {
                        if (useBlacklist)
                        {
                            var blackListedTermFound = false;
                            // The term is split on single spaces and each word is looked up. With
                            // ignoreCase and a list holding "cat", the term "Black Cat" becomes
                            // "BLACK" and "CAT", and the second word matches.
                            if (ignoreCase ? entry.Key.ToUpper().Split(' ').Any(k => blackOrWhitelistDictionary.ContainsKey(k)) : entry.Key.Split(' ').Any(k => blackOrWhitelistDictionary.ContainsKey(k)))
                            {
                                blackListedTermFound = true;
                            }

                            if (blackListedTermFound)
                            {
                                ++colectedNgrams;
                                continue;
                            }
                        }
                        else if (useWhitelist)
                        {
                            var whitelistTermFound = false;
                            // The term is kept if any one of its words is in the list, not only if
                            // all of them are.
                            if (ignoreCase ? entry.Key.ToUpper().Split(' ').Any(k => blackOrWhitelistDictionary.ContainsKey(k)) : entry.Key.Split(' ').Any(k => blackOrWhitelistDictionary.ContainsKey(k)))
                            {
                                whitelistTermFound = true;
                            }

                            if (!whitelistTermFound)
                            {
                                ++colectedNgrams;
                                continue;
                            }
                        }
                        else
                            throw new ArgumentException(Resources.ExportBase_Invalid_parameter__Black_Whitelist);
                    }
                    else
                        throw new ArgumentException(Resources.ExportBase_Invalid_parameter__List_option);
                }

                // NGram check
                if ((skipNGramsWithSameTerms) && (ngramSize > 1))
                {
                    // These checks run only for n-grams longer than one word, and both compare
                    // upper-cased words whatever ignoreCase says. "The the" has one distinct word,
                    // so it is rejected here.
                    if ((skipNGramsWithAllEqualTerms) && (entry.Key.ToUpper().Split(' ').Distinct().Count() == 1))
                    {
                        ++colectedNgrams;
                        continue;
                    }
                    // Any repeat lowers the distinct count below ngramSize. For size 3, "a b a"
                    // has 2 distinct words and is rejected; a term with fewer words than ngramSize
                    // is rejected too.
                    if ((skipNGramsWithMinOneDuplicateTerm) && (entry.Key.ToUpper().Split(' ').Distinct().Count() != ngramSize))
                    {
                        ++colectedNgrams;
                        continue;
                    }
                    // Enabling the same-terms option with neither sub-option set throws for the
                    // first term that reaches this point.
                    if ((!skipNGramsWithAllEqualTerms) && (!skipNGramsWithMinOneDuplicateTerm))
                        throw new ArgumentException(Resources.ExportBase_Invalid_parameter__List_option);
                }

                // TDM analysis

                // filter out terms by document frequency
                if ((entry.Value.Count < minDocumentsContainTerm) || ((maxDocumentsContainTerm != 0) && (entry.Value.Count > maxDocumentsContainTerm)))
                {
                    // Rejected when the number of documents holding the term is below the minimum
                    // or above a non-zero maximum. A maximum of 0 means no upper limit, so with
                    // min 2 and max 0 a term found in one document is dropped.
                    ++colectedNgrams;
                    continue;
                }

                // filter out terms by absolute term frequency (=> term over all documents)
                var termFrequency = entry.Value.Sum(keyValuePair => keyValuePair.Value);

                // The total is the sum of the per-document counts, so {1:3, 4:2} gives 5. As
                // above, a maximum of 0 disables the upper bound, and a minimum of 6 would reject
                // this term.
                if ((termFrequency < minAbsoluteTermFrequency) || ((maxAbsoluteTermFrequency != 0) && (termFrequency > maxAbsoluteTermFrequency)))
                {
                    ++colectedNgrams;
                    continue;
                }

                // The invariant culture keeps the key text independent of the machine's culture
                // settings.
                termFrequencies.Add(termFrequency.ToString(CultureInfo.InvariantCulture), entry.Key);
                // The caller's set is not cleared here, so terms from earlier calls remain, and
                // adding an existing term has no effect.
                validTerms.Add(entry.Key);
            }

            // Keys are strings, so callers that need numeric order must parse them.
            return termFrequencies;
        }

    }
}
