/*
 * Removes or replaces text according to a configured list, which can hold plain strings, regular
 * expressions or synonym lines, and can log each change for later inspection. The constructor
 * reads a TextFilterConfig and prepares the matching form of the list: compiled regexes, or an
 * ordered synonym dictionary, reporting duplicate synonyms through logLines. Filter then applies
 * each prepared entry in turn, each working on the text the previous one produced, and sets a flag
 * when anything matched. With debug output enabled, changes accumulate in a line buffer and a
 * RichTextBox, which WriteDebugInfo and WriteDebugInfoRtf flush to sequentially numbered files.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace GenericHelpers.TextFilter
{
	/// <summary>
	/// Holds the filter list prepared once in the constructor, plus debug buffers that fill during
	/// Filter calls and empty when written out; dispose it to release the RichTextBox.
	/// </summary>
	[Serializable]

	public class TextFilter : IDisposable
    {
        /// <summary>
        /// Maps each synonym to the term that replaces it; being ordered, Filter applies
        /// replacements in insertion order, which is the order of the list lines and, within a
        /// line, descending string order.
        /// </summary>
        private readonly OrderedDictionary synonymFilterDictionary = new OrderedDictionary();
        private TextFilterConfig textFilterConfig;
        /// <summary>
        /// Compiled patterns, built only for the Regex list type and left null otherwise.
        /// </summary>
        private List<Regex> listRegexFilter;
        /// <summary>
        /// Plain-text debug lines gathered across Filter calls until WriteDebugInfo writes and
        /// clears them.
        /// </summary>
        private readonly List<string> debugInfo = new List<string>();
        /// <summary>
        /// Collects the highlighted RTF debug view; replaced by a new box after each
        /// WriteDebugInfoRtf.
        /// </summary>
        private RichTextBox debugRichTextBox = new RichTextBox();
        private int start;
        private int indexOfSearchText;
        private bool logTextFirstLine;

        /// <summary>
        /// Set by AddDebugInfoRtf in unit-test mode to the box text left after matched items were
        /// deleted.
        /// </summary>
        public string UnitTestRtfTextBoxText;

        /// <summary>
        /// Only the Synonym list type adds entries to logLines; the other types return it empty. A
        /// malformed regex entry makes the Regex constructor throw here.
        /// </summary>
        public TextFilter(TextFilterConfig textFilterConfig, out List<string> logLines)
        {
            this.textFilterConfig = textFilterConfig;

            this.debugRichTextBox.Font = new Font(FontFamily.GenericMonospace, 12f, FontStyle.Regular);


            logLines = new List<string>();

            switch (this.textFilterConfig.ListType)
            {
                // Text lists are used exactly as given, so nothing is prepared.
                case TextFilterListEditor.ListType.Text:
                    {
                        break;
                    }

                case TextFilterListEditor.ListType.Regex:
                    {
                        RegexOptions regexOptions = RegexOptions.None;
                        // Case-insensitive unless the CaseSensitive flag is set; the same options
                        // are used for every entry.
                        if (!this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.CaseSensitive))
                        {
                            regexOptions = RegexOptions.IgnoreCase;
                        }
                        this.listRegexFilter = new List<Regex>();

                        foreach (string listEntry in this.textFilterConfig.FilterList)
                        {
                            // Blank or whitespace-only entries are skipped, since an empty pattern
                            // matches at every position.
                            if (!string.IsNullOrEmpty(listEntry.Trim()))
                            {
                                // The untrimmed entry is used as the pattern, so surrounding
                                // spaces stay part of it.
                                string pattern = listEntry;
                                if (this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.WordBoundaries))
                                {
                                    // The lookbehind and lookahead reject a match that touches a
                                    // hyphen: with entry known, well-known stays unchanged, while
                                    // without this flag \b treats the hyphen as a boundary and
                                    // well-known becomes well-.
                                    if (this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.HyphenIsNoWordBoundary))
                                    {
                                        pattern = "\\b(?<!-)(?:" + pattern + ")\\b(?!-)";
                                    }
                                    else
                                    {
                                        // The non-capturing group keeps alternations inside the
                                        // boundaries: a|b becomes \b(?:a|b)\b rather than binding
                                        // \b to only the first and last alternative.
                                        pattern = "\\b(?:" + pattern + ")\\b";
                                    }
                                }

                                // RegexOptions.Compiled makes construction slower in exchange for
                                // faster matching on repeated Filter calls.
                                this.listRegexFilter.Add(new Regex(pattern, regexOptions | RegexOptions.Compiled));
                            }
                        }

                        break;
                    }

                case TextFilterListEditor.ListType.Synonym:
                    {
                        // Counts every list line, including skipped ones, so the number in log
                        // messages matches the line's position in the list.
                        int lineCountStart = 0;
                        foreach (string listEntry in this.textFilterConfig.FilterList)
                        {
                            lineCountStart += 1;

                            // A line such as auto=car=vehicle; loses its trailing semicolon and
                            // splits into auto, car and vehicle; the first item is the replacement
                            // and the rest are the terms it replaces.
                            string synonymLine = Regex.Replace(listEntry, ";$", string.Empty);
                            Queue<string> synonymQueue = new Queue<string>(synonymLine.Split("=".ToCharArray()));

                            string element = synonymQueue.Dequeue();
                            // A line without = (including an empty line) has nothing to replace
                            // and is skipped.
                            if (synonymQueue.Count == 0)
                            {
                                continue;
                            }

                            // Descending order puts a term before any shorter term it starts with,
                            // e.g. cars before car, so within one line the longer term is replaced
                            // first instead of being broken up by its prefix.
                            string[] remainingElements = synonymQueue.OrderByDescending(s => s).ToArray();
                            for (int i = 0; i < remainingElements.Length; i++)
                            {
                                // Without CaseSensitive, keys and values are both stored
                                // lower-cased; Filter then matches keys in any casing but inserts
                                // the lower-cased replacement, so Car in the text becomes auto.
                                if (!this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.CaseSensitive))
                                {
                                    // A term already mapped, by this or an earlier line, keeps its
                                    // first mapping, and the clash is logged with the line number,
                                    // the line text and the term.
                                    if (!synonymFilterDictionary.Contains(remainingElements[i].ToLower()))
                                    {
                                        synonymFilterDictionary.Add(remainingElements[i].ToLower(), element.ToLower());
                                    }
                                    else
                                    {
                                        logLines.Add(string.Format(Properties.Resources.Global_Line__X____Y___Element_already_exists____Z__, lineCountStart, synonymLine,
                                            remainingElements[i]));
                                    }
                                }
                                else if (!this.synonymFilterDictionary.Contains(remainingElements[i]))
                                {
                                    this.synonymFilterDictionary.Add(remainingElements[i], element);
                                }
                                else
                                {
                                    logLines.Add(string.Format(Properties.Resources.Global_Line__X____Y___Element_already_exists____Z__, lineCountStart, synonymLine,
                                        remainingElements[i]));
                                }
                            }
                        }

                        if (logLines.Count > 0)
                        {
                            // The heading is added only when at least one duplicate was logged, so
                            // an empty logLines means the list was accepted as is.
                            logLines.Insert(0, Properties.Resources.Global_The_filter_file___X__must_be_revised__Further_details_will_follow_);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the filtered text and sets filterMatched when any entry changed something.
        /// Entries apply in sequence, so the output of one entry is the input to the next, and a
        /// synonym's replacement can itself be matched by a later entry.
        /// </summary>
        public string Filter(string text, out bool filterMatched)
        {
            filterMatched = false;

            StringComparison comparisonType;
            string debugDataPre = string.Empty;
            bool debugInfoAdded = false;
            // Read once here and passed to StringReplaceWb for the Text and Synonym types; for the
            // Regex type the rule is already built into the patterns.
            bool hyphenIsNoWordBoundary = this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.HyphenIsNoWordBoundary);

            switch (this.textFilterConfig.ListType)
            {
                case TextFilterListEditor.ListType.Text:
                    // Ordinal comparison: no culture rules, only exact or case-folded character
                    // matches.
                    comparisonType = this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.CaseSensitive)
                        ? StringComparison.Ordinal
                        : StringComparison.OrdinalIgnoreCase;
                    // Without WordBoundaries an entry is removed even inside longer words: entry
                    // cat turns concatenate into conenate.
                    if (!this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.WordBoundaries))
                    {
                        if (this.textFilterConfig.EnableDebugOutput)
                        {
                            if (this.textFilterConfig.DebugOutputRtf)
                            {
                                // The unfiltered text is kept so the RTF view can show it with the
                                // list items highlighted.
                                debugDataPre = text;
                            }
                            foreach (string listEntry in this.textFilterConfig.FilterList)
                            {
                                // Each entry is tried on the text left by the previous entries;
                                // the result goes through RemoveDuplicateWhitespace(true) whether
                                // or not anything was removed.
                                string textNew = StringReplace(text, listEntry, string.Empty, ref filterMatched, comparisonType)
                                    .RemoveDuplicateWhitespace(true);

                                if (filterMatched)
                                {
                                    // Records that at least one entry matched during this call.
                                    debugInfoAdded = true;
                                    if (this.textFilterConfig.DebugOutputTxt)
                                    {
                                        AddDebugInfoText(listEntry, text, textNew);
                                    }

                                    text = textNew;
                                    // The flag is reset after each entry so the next entry's match
                                    // can be detected on its own. The overall result is restored
                                    // after the loop.
                                    filterMatched = false;
                                }
                            }

                            // Restores the overall result that the per-entry resets cleared.
                            filterMatched = debugInfoAdded;

                            if (debugInfoAdded && this.textFilterConfig.DebugOutputRtf)
                            {
                                // Called once per Filter call with the whole list, not per entry,
                                // so the RTF view shows the original text with every list item
                                // marked.
                                AddDebugInfoRtf(this.textFilterConfig.FilterList, debugDataPre);
                            }
                        }
                        else
                        {
                            foreach (string listEntry in this.textFilterConfig.FilterList)
                            {
                                // StringReplace only ever sets the flag to true, so it stays true
                                // once any entry has matched.
                                text = StringReplace(text, listEntry, string.Empty, ref filterMatched, comparisonType).RemoveDuplicateWhitespace(true);
                            }
                        }
                    }
                    else
                    {
                        if (this.textFilterConfig.EnableDebugOutput)
                        {
                            if (this.textFilterConfig.DebugOutputRtf)
                            {
                                debugDataPre = text;
                            }
                            foreach (string listEntry in this.textFilterConfig.FilterList)
                            {
                                // Same as the branch above, but only whole words, as judged by
                                // StringReplaceWb, are removed.
                                string textNew = StringReplaceWb(text, listEntry, string.Empty, ref filterMatched, comparisonType, hyphenIsNoWordBoundary)
                                    .RemoveDuplicateWhitespace(true);

                                if (filterMatched)
                                {
                                    debugInfoAdded = true;
                                    if (this.textFilterConfig.DebugOutputTxt)
                                    {
                                        AddDebugInfoText(listEntry, text, textNew);
                                    }

                                    text = textNew;
                                    filterMatched = false;
                                }
                            }

                            filterMatched = debugInfoAdded;

                            if (debugInfoAdded && this.textFilterConfig.DebugOutputRtf)
                            {
                                AddDebugInfoRtf(this.textFilterConfig.FilterList, debugDataPre);
                            }
                        }
                        else
                        {
                            foreach (string listEntry in this.textFilterConfig.FilterList)
                            {
                                text = StringReplaceWb(text, listEntry, string.Empty, ref filterMatched, comparisonType, hyphenIsNoWordBoundary)
                                    .RemoveDuplicateWhitespace(true);
                            }
                        }
                    }

                    break;

                case TextFilterListEditor.ListType.Regex:
                    // Patterns already carry any boundary wrapper and case option, so only Replace
                    // is needed; the flag is set directly and needs no per-entry reset.
                    foreach (Regex regex in this.listRegexFilter)
                    {
                        if (this.textFilterConfig.EnableDebugOutput)
                        {
                            if (regex.IsMatch(text))
                            {
                                filterMatched = true;
                                // RemoveDuplicateWhitespace runs only when this pattern matched.
                                string textNew = regex.Replace(text, string.Empty).RemoveDuplicateWhitespace(true);
                                // For the Regex type the text log is written whenever debug output
                                // is on, without checking DebugOutputTxt, and no RTF view is
                                // built; the logged item is the full pattern including any
                                // boundary wrapper.
                                AddDebugInfoText(regex.ToString(), text, textNew);
                                text = textNew;
                            }
                        }
                        else if (regex.IsMatch(text))
                        {
                            filterMatched = true;
                            text = regex.Replace(text, string.Empty).RemoveDuplicateWhitespace(true);
                        }
                    }

                    break;

                case TextFilterListEditor.ListType.Synonym:
                    // Without CaseSensitive the keys are already lower-case, so OrdinalIgnoreCase
                    // lets them match any casing in the text.
                    comparisonType = this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.CaseSensitive)
                        ? StringComparison.Ordinal
                        : StringComparison.OrdinalIgnoreCase;

                    if (!this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.WordBoundaries))
                    {
                        if (this.textFilterConfig.EnableDebugOutput)
                        {
                            // Dictionary order decides which replacement applies first when terms
                            // overlap.
                            foreach (DictionaryEntry dictionaryEntry in this.synonymFilterDictionary)
                            {
                                string textNew = StringReplace(text, (string) dictionaryEntry.Key, (string) dictionaryEntry.Value, ref filterMatched,
                                    comparisonType).RemoveDuplicateWhitespace(true);

                                if (filterMatched)
                                {
                                    debugInfoAdded = true;
                                    // Synonym changes are logged to the text buffer whenever debug
                                    // output is on, regardless of DebugOutputTxt; no RTF view is
                                    // built.
                                    AddDebugInfoSynonyms(text, dictionaryEntry, textNew);
                                    text = textNew;
                                    filterMatched = false;
                                }
                            }

                            filterMatched = debugInfoAdded;
                        }
                        else
                        {
                            foreach (DictionaryEntry dictionaryEntry in this.synonymFilterDictionary)
                            {
                                text = StringReplace(text, (string) dictionaryEntry.Key, (string) dictionaryEntry.Value, ref filterMatched, comparisonType)
                                    .RemoveDuplicateWhitespace(true);
                            }
                        }
                    }
                    else
                    {
                        if (this.textFilterConfig.EnableDebugOutput)
                        {
                            foreach (DictionaryEntry dictionaryEntry in this.synonymFilterDictionary)
                            {
                                string textNew = StringReplaceWb(text, (string) dictionaryEntry.Key, (string) dictionaryEntry.Value, ref filterMatched,
                                    comparisonType, hyphenIsNoWordBoundary).RemoveDuplicateWhitespace(true);

                                if (filterMatched)
                                {
                                    debugInfoAdded = true;
                                    AddDebugInfoSynonyms(text, dictionaryEntry, textNew);
                                    text = textNew;
                                    filterMatched = false;
                                }
                            }

                            filterMatched = debugInfoAdded;
                        }
                        else
                        {
                            foreach (DictionaryEntry dictionaryEntry in this.synonymFilterDictionary)
                            {
                                text = StringReplaceWb(text, (string) dictionaryEntry.Key, (string) dictionaryEntry.Value, ref filterMatched, comparisonType,
                                        hyphenIsNoWordBoundary)
                                    .RemoveDuplicateWhitespace(true);
                            }
                        }
                    }

                    break;
            }

            // For the Text and Synonym types the result has passed through
            // RemoveDuplicateWhitespace even when nothing matched; for Regex the text is only
            // changed by a pattern that matched.
            return text;
        }

        /// <summary>
        /// Overload that lets the builder size itself from the input length.
        /// </summary>
        public static string StringReplace(string original, string pattern, string replacement, ref bool filterMatched, StringComparison comparisonType)
        {
            return StringReplace(original, pattern, replacement, ref filterMatched, comparisonType, -1);
        }

        /// <summary>
        /// Replaces every non-overlapping occurrence of pattern, scanning left to right, and sets
        /// filterMatched to true on any match without ever setting it to false. Example: original
        /// a-b-c, pattern -, empty replacement gives abc.
        /// </summary>
        public static string StringReplace(string original, string pattern, string replacement, ref bool filterMatched, StringComparison comparisonType, int stringBuilderInitialSize)
        {
            if (original == null)
            {
                return null;
            }

            // An empty pattern would be found at the current position every time and the loop
            // would never advance, so the input is returned unchanged.
            if (string.IsNullOrEmpty(pattern))
            {
                return original;
            }

            int patternStartInicialPosition = 0;
            int lenPattern = pattern.Length;

            int patternStartPosition = original.IndexOf(pattern, comparisonType);
            // A negative size means the default: the input length, capped at 4096 characters; the
            // builder grows past that when needed.
            StringBuilder strbuilder = new StringBuilder((stringBuilderInitialSize < 0) ? Math.Min(4096, original.Length) : stringBuilderInitialSize);
            while (patternStartPosition >= 0)
            {
                // Copies the gap between the end of the last match and this match, then the
                // replacement. For a-b-c, the match at 1 copies a, and the next search from 2
                // finds 3 and copies b.
                strbuilder.Append(original, patternStartInicialPosition, patternStartPosition - patternStartInicialPosition);
                strbuilder.Append(replacement);

                // Searching resumes after the whole match, so occurrences overlapping it are not
                // seen: pattern aa in aaa is replaced once, leaving a.
                patternStartInicialPosition = patternStartPosition + lenPattern;
                patternStartPosition = original.IndexOf(pattern, patternStartInicialPosition, comparisonType);
                filterMatched = true;
            }

            // Copies whatever follows the last match, or the whole input when there was none.
            strbuilder.Append(original, patternStartInicialPosition, original.Length - patternStartInicialPosition);

            return strbuilder.ToString();
        }

        public static string StringReplaceWb(string original, string pattern, string replacement, ref bool filterMatched, StringComparison comparisonType,
            bool hyphenIsNoWordBoundary)
        {
            return StringReplaceWb(original, pattern, replacement, ref filterMatched, comparisonType, hyphenIsNoWordBoundary, -1);
        }

        /// <summary>
        /// Like StringReplace, but an occurrence is replaced only when both neighbours are a string
        /// edge or a non-letter; digits, spaces and punctuation count as boundaries because only
        /// char.IsLetter is tested. With hyphenIsNoWordBoundary a hyphen neighbour also rejects the
        /// match, so pattern known leaves well-known intact.
        /// </summary>
        public static string StringReplaceWb(string original, string pattern, string replacement, ref bool filterMatched, StringComparison comparisonType,
            bool hyphenIsNoWordBoundary, int stringBuilderInitialSize)
        {
            if (original == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(pattern))
            {
                return original;
            }

            int patternStartInicialPosition = 0;
            int lenPattern = pattern.Length;

            int patternStartPosition = original.IndexOf(pattern, comparisonType);
            StringBuilder strbuilder = new StringBuilder((stringBuilderInitialSize < 0) ? Math.Min(4096, original.Length) : stringBuilderInitialSize);
            while (patternStartPosition >= 0)
            {
                if (hyphenIsNoWordBoundary)
                {
                    // Left edge check: start of string, or a preceding character that is neither a
                    // letter nor a hyphen.
                    if ((patternStartPosition == 0) || ((patternStartPosition > 0) && (!char.IsLetter(original[patternStartPosition - 1])) &&
                                                        (original[patternStartPosition - 1] != '-')))
                    {
                        // Right edge check on the character just after the match, using the same
                        // rule.
                        if ((patternStartPosition + lenPattern == original.Length) ||
                            ((patternStartPosition + lenPattern < original.Length) && (!char.IsLetter(original[patternStartPosition + lenPattern])) &&
                             (original[patternStartPosition + lenPattern] != '-')))

                        {
                            strbuilder.Append(original, patternStartInicialPosition, patternStartPosition - patternStartInicialPosition);
                            strbuilder.Append(replacement);

                            patternStartInicialPosition = patternStartPosition + lenPattern;
                            patternStartPosition = original.IndexOf(pattern, patternStartInicialPosition, comparisonType);
                            filterMatched = true;
                            // Skips the fallback copy below, which only handles rejected
                            // occurrences.
                            continue;
                        }
                    }

                    // A rejected occurrence is copied unchanged together with the text before it,
                    // and the search resumes after it. In concat cat with pattern cat, the hit at
                    // 3 follows the letter n, so concat is copied, and the hit at 7 is replaced.
                    strbuilder.Append(original, patternStartInicialPosition, patternStartPosition + lenPattern - patternStartInicialPosition);

                    patternStartInicialPosition = patternStartPosition + lenPattern;
                    patternStartPosition = original.IndexOf(pattern, patternStartInicialPosition, comparisonType);
                }
                else
                {
                    // Here a hyphen counts as a boundary, so pattern known turns well-known into
                    // well-.
                    if ((patternStartPosition == 0) || ((patternStartPosition > 0) && (!char.IsLetter(original[patternStartPosition - 1]))))
                    {
                        if ((patternStartPosition + lenPattern == original.Length) ||
                            ((patternStartPosition + lenPattern < original.Length) && (!char.IsLetter(original[patternStartPosition + lenPattern]))))

                        {
                            strbuilder.Append(original, patternStartInicialPosition, patternStartPosition - patternStartInicialPosition);
                            strbuilder.Append(replacement);

                            patternStartInicialPosition = patternStartPosition + lenPattern;
                            patternStartPosition = original.IndexOf(pattern, patternStartInicialPosition, comparisonType);
                            filterMatched = true;
                            continue;
                        }
                    }

                    strbuilder.Append(original, patternStartInicialPosition, patternStartPosition + lenPattern - patternStartInicialPosition);

                    patternStartInicialPosition = patternStartPosition + lenPattern;
                    patternStartPosition = original.IndexOf(pattern, patternStartInicialPosition, comparisonType);
                }
            }

            strbuilder.Append(original, patternStartInicialPosition, original.Length - patternStartInicialPosition);

            return strbuilder.ToString();
        }

        /// <summary>
        /// Writes the buffered debug lines to a new .txt file and returns how many were written, or
        /// returns 0 without creating a file when the buffer is empty.
        /// </summary>
        public int WriteDebugInfo(string documentTitle)
        {
            if (this.debugInfo.Count == 0)
            {
                return 0;
            }

            int recordCount = 0;

            try
            {
                // The name is chosen so that no existing file is overwritten; StreamWriter creates
                // the file but not DebugDirectory, which must already exist.
                using (StreamWriter debugInfoFile = new StreamWriter(GetNextSequentialFileName(this.textFilterConfig.DebugDirectory, documentTitle,
                    this.textFilterConfig.DebugOutputTitleFirst, ".txt")))
                {
                    foreach (string debugInfoEntry in this.debugInfo)
                    {
                        // Counts lines as they are written, so on success the result equals the
                        // buffer size.
                        recordCount += 1;
                        debugInfoFile.WriteLine(debugInfoEntry);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller as an ArgumentException carrying only the message
                // text.
                throw new ArgumentException(ex.Message);
            }
            finally
            {
                // The buffer is emptied even when writing failed, so those lines are not retried
                // on the next call.
                this.debugInfo.Clear();
            }

            return recordCount;
        }

        /// <summary>
        /// Saves the accumulated RTF view to a new .rtf file; returns 0 both when there was nothing
        /// to save and after saving.
        /// </summary>
        public int WriteDebugInfoRtf(string documentTitle)
        {
            // Nothing appended since the last save means no file is created.
            if (this.debugRichTextBox.TextLength == 0)
            {
                return 0;
            }

            string resultFileName = GetNextSequentialFileName(this.textFilterConfig.DebugDirectory, documentTitle,
                this.textFilterConfig.DebugOutputTitleFirst, ".rtf");

            try
            {
                // SaveFile with only a path writes the content in RTF format.
                this.debugRichTextBox.SaveFile(resultFileName);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // A fresh box starts the next batch whether or not saving succeeded.
                this.debugRichTextBox = new RichTextBox();
            }
            
            return 0;
        }

        /// <summary>
        /// Builds a path of the form directory\title_timestamp-000001.ext, or
        /// directory\timestamp_title-000001.ext when titleFirst is false; the timestamp has
        /// one-second resolution, so the six-digit counter separates files made within the same
        /// second.
        /// </summary>
        private static string GetNextSequentialFileName(string baseDirectory, string documentTitle, bool titleFirst, string fileExtension)
        {
            string dateString = string.Format("{0:yyyy-MM-dd__HH-mm-ss}", DateTime.Now);
            int number = 1;

            string fileName = titleFirst
                ? baseDirectory + @"\" + documentTitle + "_" + dateString + "-" + string.Format("{0:D6}", number) + fileExtension
                : baseDirectory + @"\" + dateString + "_" + documentTitle + "-" + string.Format("{0:D6}", number) + fileExtension;
            // Counts up from 1 until a name is free: if the -000001 file exists, the next try is
            // -000002. The name is only checked here; the caller creates the file afterwards.
            while (File.Exists(fileName))
            {
                number += 1;
                string numberString = string.Format("{0:D6}", number);

                fileName = titleFirst
                    ? baseDirectory + @"\" + documentTitle + "_" + dateString + "-" + numberString + fileExtension
                    : baseDirectory + @"\" + dateString + "_" + documentTitle + "-" + numberString + fileExtension;
            }

            return fileName;
        }

        /// <summary>
        /// Appends one block per replaced synonym: the key and value, the text before and the text
        /// after, closed by a ==== line and a blank line.
        /// </summary>
        private void AddDebugInfoSynonyms(string text, DictionaryEntry dictionaryEntry, string newText)
        {
            this.debugInfo.Add("---------");
            this.debugInfo.Add(string.Format(GenericHelpers.Properties.Resources.TextFilter_Replace___X___by___Y__,
                (string) dictionaryEntry.Key, (string) dictionaryEntry.Value));
            this.debugInfo.Add("---------");
            this.debugInfo.Add(GenericHelpers.Properties.Resources.TextFilter_TEXT_OLD_);
            this.debugInfo.Add(text);
            this.debugInfo.Add("---------");
            this.debugInfo.Add(GenericHelpers.Properties.Resources.TextFilter_TEXT_NEW_);
            this.debugInfo.Add(newText);
            this.debugInfo.Add("=========");
            this.debugInfo.Add(string.Empty);
        }

        /// <summary>
        /// Logs a block with the entry and the old and new text; when the entry left nothing of the
        /// text, only a single line naming the entry is logged instead.
        /// </summary>
        private void AddDebugInfoText(string filterItem, string text, string newText)
        {
            if (!string.IsNullOrEmpty(newText))
            {
                this.debugInfo.Add("FILTERTEXT: " + filterItem);
                this.debugInfo.Add("-----------");
                this.debugInfo.Add(GenericHelpers.Properties.Resources.TextFilter_TEXT_OLD_);
                this.debugInfo.Add(text);
                this.debugInfo.Add("-----------");
                this.debugInfo.Add(GenericHelpers.Properties.Resources.TextFilter_TEXT_NEW_);
                this.debugInfo.Add(newText);
            }
            else
            {
                this.debugInfo.Add(GenericHelpers.Properties.Resources.TextFilter__DELETED__FILTERTEXT__ + filterItem);
            }
        }

        /// <summary>
        /// Appends text to the RTF view, then marks each occurrence of every item. Find options
        /// follow the filter flags: WholeWord for WordBoundaries, MatchCase for CaseSensitive.
        /// Normally matches get a red background; with unitTestRun they are deleted and the
        /// resulting plain text is stored in UnitTestRtfTextBoxText.
        /// </summary>
        public void AddDebugInfoRtf(List<string> items, string text, bool unitTestRun = false)
        {
            // An empty item list leaves the view untouched, so the text is not even appended.
            if (items.Count == 0)
            {
                return;
            }

            // The text is appended without a separator, so text from consecutive calls runs
            // together in the view.
            this.AddTextToRichTextBox(this.debugRichTextBox, Color.Black, text);

            RichTextBoxFinds richTextBoxFind = RichTextBoxFinds.None;
            if (this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.WordBoundaries))
            {
                richTextBoxFind |= RichTextBoxFinds.WholeWord;
            }

            if (this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.CaseSensitive))
            {
                richTextBoxFind |= RichTextBoxFinds.MatchCase;
            }

            if (this.textFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.HyphenIsNoWordBoundary))
            {
                foreach (string stringItem in items)
                {
                    int index = 0;
                    // Each item's search starts at 0 and covers the whole box, including text
                    // appended by earlier calls.
                    while (index < this.debugRichTextBox.TextLength)
                    {
                        int wordStartIndex = this.debugRichTextBox.Find(stringItem, index, richTextBoxFind);

                        // if we didn't find anything, we are done with this string item
                        if (wordStartIndex == -1)
                        {
                            break;
                        }

                        // An occurrence touching a hyphen on either side is left unmarked,
                        // matching the hyphen rule used when filtering.
                        bool hyphenBefore = wordStartIndex > 0 && this.debugRichTextBox.Text[wordStartIndex - 1].Equals('-');
                        bool hyphenAfter = (wordStartIndex + stringItem.Length) < this.debugRichTextBox.TextLength && this.debugRichTextBox.Text[wordStartIndex + stringItem.Length].Equals('-');
                        if (!hyphenBefore && !hyphenAfter)
                        {
                            // Selecting the hit lets the following line colour or delete exactly
                            // that range.
                            this.debugRichTextBox.SelectionStart = wordStartIndex;
                            this.debugRichTextBox.SelectionLength = stringItem.Length;
                            if (!unitTestRun)
                            {
                                // set the color of the selected text but leave the RichTextBox text unchanged for debugging purposes
                                this.debugRichTextBox.SelectionBackColor = System.Drawing.Color.Red;
                            }
                            else
                            {
                                this.debugRichTextBox.SelectedText = string.Empty;
                                // After the deletion the following text has moved left by the
                                // item's length; subtracting it here makes the next index equal
                                // the deletion point, so the search resumes where the removed text
                                // was. For a cat sat with item cat, the hit at 2 is deleted and
                                // the search continues at 2.
                                wordStartIndex = wordStartIndex - stringItem.Length;
                            }
                        }

                        // For a skipped or highlighted hit, the search continues just after it.
                        index = wordStartIndex + stringItem.Length;
                    }
                }
            }
            else
            {
                // do not deal with hyphens
                foreach (string stringItem in items)
                {
                    int index = 0;
                    while (index < this.debugRichTextBox.TextLength)
                    {
                        int wordStartIndex = this.debugRichTextBox.Find(stringItem, index, richTextBoxFind);

                        // if we didn't find anything, we are done with this string item
                        if (wordStartIndex == -1)
                        {
                            break;
                        }

                        this.debugRichTextBox.SelectionStart = wordStartIndex;
                        this.debugRichTextBox.SelectionLength = stringItem.Length;
                        if (!unitTestRun)
                        {
                            // set the color of the selected text but leave the RichTextBox text unchanged for debugging purposes
                            this.debugRichTextBox.SelectionBackColor = System.Drawing.Color.Red;
                        }
                        else
                        {
                            this.debugRichTextBox.SelectedText = string.Empty;
                            wordStartIndex = wordStartIndex - stringItem.Length;
                        }

                        index = wordStartIndex + stringItem.Length;
                    }
                }
            }

            // The stored text reflects every deletion made in this call.
            if (unitTestRun)
            {
                this.UnitTestRtfTextBoxText = this.debugRichTextBox.Text;
            }
        }

        /// <summary>
        /// Appends eventText in the given colour and a 12-point monospace font, optionally struck
        /// out.
        /// </summary>
        private void AddTextToRichTextBox(RichTextBox debugInfoRichTextBox, Color textColor, string eventText, bool strikeout = false)
        {
            // When called from a thread other than the box's owner, the call is queued onto that
            // thread with BeginInvoke and this method returns at once; the queued call passes
            // strikeout as false.
            if (debugInfoRichTextBox.InvokeRequired)
            {
                debugInfoRichTextBox.BeginInvoke(new Action(() => this.AddTextToRichTextBox(debugInfoRichTextBox, textColor, eventText, false)));
                return;
            }

            debugInfoRichTextBox.SuspendLayout();
            debugInfoRichTextBox.SelectionColor = textColor;
            debugInfoRichTextBox.SelectionFont = strikeout
                ? new Font(FontFamily.GenericMonospace, 12f, FontStyle.Strikeout)
                : new Font(FontFamily.GenericMonospace, 12f);

            if (this.logTextFirstLine)
            {
                this.logTextFirstLine = false;
                debugInfoRichTextBox.AppendText(eventText);
                debugInfoRichTextBox.ScrollToCaret();
            }
            else
            {
                debugInfoRichTextBox.AppendText(eventText);
            }

            debugInfoRichTextBox.ResumeLayout();
        }

        /// <summary>
        /// Disposes only the current RichTextBox.
        /// </summary>
        public void Dispose()
        {
            this.debugRichTextBox?.Dispose();
        }
    }
	
	/// <summary>
	/// Settings for one filter; two configs are equal when their FilterGuid values match, whatever
	/// their other settings.
	/// </summary>
	public class TextFilterConfig : IEquatable<TextFilterConfig>
	{
		private Guid filterGuid;

		/// <summary>
		/// Copies every setting including FilterGuid, so the copy equals the source; FilterList is
		/// the same List instance, so changing its contents through one config shows in the other.
		/// </summary>
		public TextFilterConfig(TextFilterConfig textFilterConfig)
		{
			IsActive = textFilterConfig.IsActive;
			FilterGuid = textFilterConfig.FilterGuid;
			FilterName = textFilterConfig.FilterName;
			ListType = textFilterConfig.ListType;
			FilterList = textFilterConfig.FilterList;
			FilterListOptions = textFilterConfig.FilterListOptions;

			EnableDebugOutput = textFilterConfig.EnableDebugOutput;
            DebugDirectory = textFilterConfig.DebugDirectory;
            DebugOutputTxt = textFilterConfig.DebugOutputTxt;
            DebugOutputRtf = textFilterConfig.DebugOutputRtf;
            DebugOutputTitleFirst = textFilterConfig.DebugOutputTitleFirst;
            DebugOutputDateFirst = textFilterConfig.DebugOutputDateFirst;
        }

		public TextFilterConfig()
		{
		}

		public Guid FilterGuid
		{
			// A config without an id gets a new Guid on first read and keeps it; assigning
			// Guid.Empty makes the next read generate a fresh one.
			get
			{
				if (this.filterGuid == Guid.Empty)
				{
					this.filterGuid = Guid.NewGuid();
				}

				return this.filterGuid;
			}
			set
			{
				this.filterGuid = value;
			}
		}

		public bool IsActive { get; set; }
		public string FilterName { get; set; }
		public TextFilterListEditor.ListType ListType { get; set; }
		public TextFilterListEditor.FilterListOptions FilterListOptions { get; set; }
		public List<string> FilterList { get; set; }

        /// <summary>
        /// Turns on debug logging in Filter; DebugOutputTxt and DebugOutputRtf are only consulted
        /// for the Text list type.
        /// </summary>
        public bool EnableDebugOutput { get; set; }
        public string DebugDirectory { get; set; }
        public bool DebugOutputTxt { get; set; }
        public bool DebugOutputRtf { get; set; }
        /// <summary>
        /// Puts the title before the timestamp in debug file names when true.
        /// </summary>
        public bool DebugOutputTitleFirst { get; set; }
        public bool DebugOutputDateFirst { get; set; }

        /// <summary>
        /// Equality rests on FilterGuid alone; reading it on a config without an id assigns one.
        /// </summary>
        public bool Equals(TextFilterConfig other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return this.FilterGuid.Equals(other.FilterGuid);
		}

		/// <summary>
		/// Produces text such as [Synonym] followed by the filter name.
		/// </summary>
		public override string ToString()
		{
			return "[" + ListType.ToString() + "] " + this.FilterName;
		}
	}
}
