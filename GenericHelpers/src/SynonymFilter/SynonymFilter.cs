using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GenericHelpers.Properties;

namespace GenericHelpers.SynonymFilter
{
    /// <summary>
    /// Maps each alternative term to the first term on its line. A line reads "canonical=alt1=alt2"
    /// and may end in one ';'. Entries keep their load order, and every Replace mode walks them in
    /// that order, so earlier entries win.
    /// </summary>
    [Serializable]
    public class SynonymFilter
    {
        private readonly bool makeListLowercase;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynonymFilter" /> class.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <param name="logLines">The log lines.</param>
        /// <param name="makeLowercase">if set to <c>true</c> [make lowercase].</param>
        public SynonymFilter(string filename, out List<string> logLines, bool makeLowercase) : this(filename, out logLines)
        {
            makeListLowercase = makeLowercase;
        }

        /// <summary>
        /// Keys are compared case-sensitively by OrderedDictionary's default comparer. A term
        /// already present keeps its first mapping, and later ones are only logged.
        /// </summary>
        private readonly OrderedDictionary filterDictionary = new OrderedDictionary();

        public SynonymFilter (string filename, out List<string> logLines)
        {
            try
            {
                using (var sr = new StreamReader(filename))
                {
                    logLines = new List<string>();
                    string line;
                    var idxForErrorReporting = 0;
                    while ((line = sr.ReadLine()) != null)
                    {
                        idxForErrorReporting++;
                        // Only a single trailing ';' is removed: "a=b;;" becomes "a=b;".
                        line = Regex.Replace(line, ";$", string.Empty);
                        var elements = line.Split("=".ToCharArray());

                        // Multiple synonyms are supported per default.
                        for (var i = 1; i < elements.Length; i++) 
                        {
                            if (makeListLowercase)
                            {
                                if (!filterDictionary.Contains(elements[i].ToLower()))
                                {
                                    filterDictionary.Add(elements[i].ToLower(), elements[0].ToLower());
                                }
                                else
                                {
                                    // The reported line number is 1-based and counts every line
                                    // read, blank ones included.
                                    logLines.Add(string.Format(Resources.Global_Line__X____Y___Element_already_exists____Z__, idxForErrorReporting, line, elements[i]));
                                }
                            }
                            else
                            {
                                if (!filterDictionary.Contains(elements[i]))
                                {
                                    filterDictionary.Add(elements[i], elements[0]);
                                }
                                else
                                {
                                    logLines.Add(string.Format(Resources.Global_Line__X____Y___Element_already_exists____Z__, idxForErrorReporting, line, elements[i]));
                                }
                            }
                        }
                    }

                    if (logLines.Count > 0)
                    {
                        // The header goes in at index 0 so it precedes the per-line details it
                        // introduces. When there are no duplicates the list stays empty.
                        logLines.Insert(0, string.Format(Resources.Global_The_filter_file___X__must_be_revised__Further_details_will_follow_, filename)); 
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, a missing file included, surfaces as a plain Exception carrying the
                // file name and the original message.
                throw new Exception(string.Format(Resources.SynonymFilter_Error_while_initializing_the_filter_file__X___Message___Y_, filename, e.Message));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynonymFilter"/> class.
        /// </summary>
        /// <param name="filterFileLines">The filter file lines.</param>
        /// <param name="logLines">The log lines.</param>
        /// <param name="makeLowercase">if set to <c>true</c> [make lowercase].</param>
        public SynonymFilter(IEnumerable<string> filterFileLines, out List<string> logLines, bool makeLowercase) : this(filterFileLines, out logLines)
        {
            makeListLowercase = makeLowercase;
        }


        /// <summary>
        /// Same line format as the file constructor, but the lines come from memory. Lines without
        /// '=' are skipped explicitly, and each line's alternatives are added in sorted order.
        /// </summary>
        public SynonymFilter(IEnumerable<string> filterFileLines, out List<string> logLines)
        {
            logLines = new List<string>();
            var idxForErrorReporting = 0;

            foreach (var line in filterFileLines)
            {
                idxForErrorReporting++;
                var localLine = Regex.Replace(line, ";$", string.Empty);
                var elements = new Queue<string>(localLine.Split("=".ToCharArray()));
                // The first field is the canonical term that every other field on the line maps
                // to.
                var firstSynonym = elements.Dequeue();

                if (elements.Count == 0)
                {
                    continue;
                }

                // Multiple synonyms are supported per default.
                var sortedElements = elements.OrderByDescending(s => s).ToArray();
                // Descending order, by current culture, puts a term ahead of any of its own
                // prefixes on the same line. For example "valves" comes before "valve", so the
                // longer term is tried first. The file constructor keeps file order instead.
                for (var i = 0; i < sortedElements.Length; i++)
                {
                    if (makeListLowercase)
                    {
                        if (!filterDictionary.Contains(sortedElements[i].ToLower()))
                        {
                            filterDictionary.Add(sortedElements[i].ToLower(), firstSynonym.ToLower());
                        }
                        else
                        {
                            logLines.Add(string.Format(Resources.Global_Line__X____Y___Element_already_exists____Z__, idxForErrorReporting, localLine, sortedElements[i]));
                        }
                    }
                    else
                    {
                        if (!filterDictionary.Contains(sortedElements[i]))
                        {
                            filterDictionary.Add(sortedElements[i], firstSynonym);
                        }
                        else
                        {
                            logLines.Add(string.Format(Resources.Global_Line__X____Y___Element_already_exists____Z__, idxForErrorReporting, localLine, sortedElements[i]));
                        }
                    }
                }
            }
            if (logLines.Count > 0)
            {
                logLines.Insert(0, Resources.Global_The_filter_file___X__must_be_revised__Further_details_will_follow_);
            }
        }


        /// <summary>
        /// Applies at most one dictionary entry and sets filterMatched when it does. filterMatched
        /// is never cleared here.
        /// </summary>
        public string Replace (string text, SynonymFilterModality mySynonymFilterModality, ref bool filterMatched)
        {
            if (mySynonymFilterModality == SynonymFilterModality.RegEx)
            {
                foreach (DictionaryEntry entry in filterDictionary)
                {
                    // Keys are regular expressions compiled on every call, and values are Regex
                    // replacement strings, so "$1" refers to a group. The first key that matches
                    // replaces all its matches and ends the search. An invalid key throws
                    // ArgumentException.
                    var rgx = new Regex((string)entry.Key);
                    if (rgx.IsMatch(text))
                    {
                        filterMatched = true;
                        text = rgx.Replace(text, (string)entry.Value);
                        break;
                    }
                }
                return text;
            }
            else if ((mySynonymFilterModality == SynonymFilterModality.StringReplace) || (mySynonymFilterModality == SynonymFilterModality.StringReplaceCaseSensitive))
            {
                var stringComparisonType = StringComparison.OrdinalIgnoreCase;
                if (mySynonymFilterModality == SynonymFilterModality.StringReplaceCaseSensitive)
                {
                    stringComparisonType = StringComparison.Ordinal;
                }
                foreach (DictionaryEntry entry in filterDictionary)
                {
                    // Replace text with case insensitive string match!
                    text = StringReplace(text, (string)entry.Key, (string)entry.Value, ref filterMatched, stringComparisonType);
                    // The loop stops as soon as filterMatched is true. A caller that passes true
                    // in gets only the first entry tried.
                    if (filterMatched)
                        {
                            break;
                        }
                }
                return text;
            }
            else if (mySynonymFilterModality == SynonymFilterModality.StringReplaceWithWordBoundaries)
            {
                // Text containing a space is searched entry by entry on word boundaries, ignoring
                // case. A single token must equal a key exactly, case included.
                var tokenizedText = text.Split(" ".ToCharArray());
                if (tokenizedText.Length > 1)
                {
                    foreach (DictionaryEntry entry in filterDictionary)
                    {
                        text = StringReplaceWB(text, (string)entry.Key, (string)entry.Value, ref filterMatched, StringComparison.OrdinalIgnoreCase);
                        if (filterMatched)
                        {
                            break;
                        }
                    }
                    return text;
                }
                else if (filterDictionary.Contains(tokenizedText[0]))
                {
                    var replacement = filterDictionary[tokenizedText[0]];
                    filterMatched = true;
                    // tokenizedText[0] is the whole text here, so the whole text becomes the
                    // replacement.
                    text = text.Replace(tokenizedText[0], (string)replacement);
                    return text;
                }
                return text;

            }
            else
            {
                // Any other modality replaces only when the whole text equals a key.
                if (filterDictionary.Contains(text))
                    {
                        var entry = (string)filterDictionary[text];
                        filterMatched = true;
                        return entry;
                    }
                    return text;
                }
            }

                /// <summary>
                /// Replaces the text if there is a filter dictionary entry for the text.
                /// </summary>
                /// <param name="text">The text.</param>
                /// <param name="mySynonymFilterModality">The synonym filter modality.</param>
                /// <param name="textblockMode">if set to <c>true</c> [textblock mode].</param>
                /// <param name="replacements">The replacements.</param>
                /// <returns></returns>
                public string Replace (string text, SynonymFilterModality mySynonymFilterModality, bool textblockMode, ref SortedList<string, string> replacements)
                {
                    // With textblockMode every matching entry is applied in turn, each to the
                    // result of the previous one. Without it the first match ends the search. Each
                    // applied entry is recorded in replacements.
                    if (mySynonymFilterModality == SynonymFilterModality.RegEx)
                    {
                        foreach (DictionaryEntry entry in filterDictionary)
                        {
                            var rgx = new Regex((string)entry.Key);
                            if (rgx.IsMatch(text))
                            {
                                try
                                {
                                    // SortedList.Add throws on a key already present. The empty
                                    // catch keeps the first record and also swallows any other
                                    // failure, so recording never interrupts replacing.
                                    replacements.Add((string)entry.Key, (string)entry.Value);
                                }
                                catch
                                {}
                                text = rgx.Replace(text, (string)entry.Value);
                                if (!textblockMode)
                                {
                                    break;
                                }
                            }
                        }
                        return text;
                    }
                    else if ((mySynonymFilterModality == SynonymFilterModality.StringReplace) || (mySynonymFilterModality == SynonymFilterModality.StringReplaceCaseSensitive))
                    {
                        var stringComparisonType = StringComparison.OrdinalIgnoreCase;
                        if (mySynonymFilterModality == SynonymFilterModality.StringReplaceCaseSensitive)
                        {
                            stringComparisonType = StringComparison.Ordinal;
                        }
                        foreach (DictionaryEntry entry in filterDictionary)
                        {
                            // Reset for each entry so only this entry's match is recorded. A
                            // previous match then cannot end the loop in textblock mode.
                            var filterMatched = false;
                            // Replace text with case insensitive string match!
                            text = StringReplace(text, (string)entry.Key, (string)entry.Value, ref filterMatched, stringComparisonType);
                            if (filterMatched)
                            {
                                try
                                {
                                    replacements.Add((string)entry.Key, (string)entry.Value);
                                }
                                catch
                                {}
                                if (!textblockMode)
                                {
                                    break;
                                }
                            }
                        }
                        return text;
                    }
                    else if (mySynonymFilterModality == SynonymFilterModality.StringReplaceWithWordBoundaries)
                    {
                        if (text.IndexOf(' ') >= 0)
                        {
                            foreach (DictionaryEntry entry in filterDictionary)
                            {
                                var filterMatched = false;
                                text = StringReplaceWB(text, (string)entry.Key, (string)entry.Value, ref filterMatched, StringComparison.OrdinalIgnoreCase);
                                if (filterMatched)
                                {
                                    try
                                    {
                                        replacements.Add((string)entry.Key, (string)entry.Value);
                                    }
                                    catch
                                    {}
                                    if (!textblockMode)
                                    {
                                        break;
                                    }
                                }
                            }
                            return text;
                        }
                        else if (filterDictionary.Contains(text))
                        {
                            var replacement = filterDictionary[text];
                            var originalText = text;
                            text = text.Replace(text, (string)replacement);
                            try
                            {
                                // Recorded under the original text, which equals the key.
                                replacements.Add(originalText, (string)replacement);
                            }
                            catch
                            {}
                            return text;
                        }
                        return text;
                    }
                    else
                    {
                        if (filterDictionary.Contains(text))
                        {
                            var entry = (string)filterDictionary[text];
                            try
                            {
                                replacements.Add(text, entry);
                            }
                            catch
                            {}
                            return entry;
                        }
                        return text;
                    }
                }

                /// <summary>
                /// Generates split word combinations.
                /// </summary>
                /// <param name="comboList">The combo list.</param>
                /// <param name="splitWords">The split words.</param>
                /// <param name="currentSequenceLength">Current length of the sequence.</param>
                /// <returns></returns>
                public static List<string> WordCombos(List<string> comboList, string[] splitWords, int currentSequenceLength)
                {
                    var i = 0;
                    // Sliding window: each start index with currentSequenceLength words left
                    // yields one phrase. Example: ["a","b","c"] with length 2 adds "a b" and "b
                    // c". A length above the word count adds nothing, and a length of 0 adds
                    // splitWords.Length + 1 empty strings. Results are appended to comboList,
                    // which is also returned.
                    while (i + currentSequenceLength <= splitWords.Length)
                    {
                        var phraseBuilder = new StringBuilder();
                        for (var j = 0; j < currentSequenceLength; j++)
                        {
                            phraseBuilder.Append(splitWords[i + j] + " ");
                        }
                        i++;
                        comboList.Add(phraseBuilder.ToString().Trim());
                    }
                    return comboList;
                }

                /// <summary>
                /// StringReplace:replaces occurrences of string oldValue within string original with string newValue, ignoring case.
                /// </summary>
                /// <param name="original">The original.</param>
                /// <param name="pattern">The pattern.</param>
                /// <param name="replacement">The replacement.</param>
                /// <param name="filterMatched">if set to <c>true</c> [filter matched].</param>
                /// <param name="comparisonType">Type of the comparison.</param>
                /// <returns></returns>
                /// <source>
                /// <a href="https://stackoverflow.com/a/13491053">replaces occurrences of string oldValue within string
                /// original with string newValue, ignoring case.</a>
                /// </source>
                public static string StringReplace (string original, string pattern, string replacement, ref bool filterMatched, StringComparison comparisonType)
                {
                    // Passing -1 lets the overload pick the initial capacity.
                    return StringReplace(original, pattern, replacement, ref filterMatched, comparisonType, -1);
                }

                /// <summary>
                /// Builds a string that is equivalent to <paramref name="original" />,
                /// but with <paramref name="pattern" /> replaced by <paramref name="replacement" />.
                /// </summary>
                /// <param name="original">The original string.</param>
                /// <param name="pattern">The string to search for in <paramref name="original" />.</param>
                /// <param name="replacement">The string to replace <paramref name="pattern" /> in <paramref name="original" />.</param>
                /// <param name="filterMatched">if set to <c>true</c> [filter matched].</param>
                /// <param name="comparisonType">Type of the comparison.</param>
                /// <param name="stringBuilderInitialSize">Initial capacity for the internally used <see cref="StringBuilder" />.</param>
                /// <returns>
                /// A string that is equivalent to <paramref name="original" />, but with <paramref name="pattern" /> replaced by <paramref name="replacement" />. 
                /// If <paramref name="pattern" /> is not found or is empty, <paramref name="original" /> is returned unchanged.
                /// </returns>
                /// <source>
                /// <a href="https://stackoverflow.com/a/13491053">replaces occurrences of string oldValue within string
                /// original with string newValue, ignoring case.</a>
                /// </source>
                public static string StringReplace(string original, string pattern, string replacement, ref bool filterMatched, StringComparison comparisonType, int stringBuilderInitialSize)
                {
                    if (original == null)
                        return null;
                    // An empty pattern returns the input unchanged and leaves filterMatched as it
                    // was. Otherwise filterMatched is set only on a match and never cleared.
                    if(String.IsNullOrEmpty(pattern))
                        return original;

                    var lenPattern = pattern.Length;
                    var idxPattern = original.IndexOf(pattern, comparisonType);
                    // Number of characters in initial sequence that haven't been copied to the result yet. 
                    var previousMatchIdx = 0;
                    // The initial capacity is the input length capped at 4096, and the builder
                    // grows past it as needed.
                    var result = new StringBuilder(stringBuilderInitialSize < 0 ? Math.Min(4096, original.Length) : stringBuilderInitialSize);

                    while(idxPattern >= 0)
                    {
                        result.Append(original, previousMatchIdx, idxPattern - previousMatchIdx);
                        result.Append(replacement);

                        // The search resumes after each match, so matches never overlap and
                        // inserted replacement text is not rescanned: "aaa" with pattern "aa" and
                        // replacement "X" gives "Xa".
                        previousMatchIdx = idxPattern + lenPattern;
                        idxPattern = original.IndexOf(pattern, previousMatchIdx, comparisonType);
                        filterMatched = true;
                    }

                    // Copies the tail after the last match, or the whole input when nothing
                    // matched.
                    result.Append(original, previousMatchIdx, original.Length - previousMatchIdx);

                    return result.ToString();
                }

                /// <summary>
                /// StringReplace:replaces occurrences of string oldValue within string original with string newValue, ignoring case.
                /// </summary>
                /// <param name="original">The original.</param>
                /// <param name="pattern">The pattern.</param>
                /// <param name="replacement">The replacement.</param>
                /// <param name="filterMatched">if set to <c>true</c> [filter matched].</param>
                /// <param name="comparisonType">Type of the comparison.</param>
                /// <returns></returns>
                /// <source>
                /// <a href="https://stackoverflow.com/a/13491053">replaces occurrences of string oldValue within string
                /// original with string newValue, ignoring case.</a>
                /// </source>
                public static string StringReplaceWB(string original, string pattern, string replacement, ref bool filterMatched, StringComparison comparisonType)
                {
                    return StringReplaceWB(original, pattern, replacement, ref filterMatched, comparisonType, -1);
                }

                /// <summary>
                /// Builds a string that is equivalent to <paramref name="original" />,
                /// but with <paramref name="pattern" /> replaced by <paramref name="replacement" />.
                /// Word boundaries are taken in consideration.
                /// </summary>
                /// <param name="original">The original string.</param>
                /// <param name="pattern">The string to search for in <paramref name="original" />.</param>
                /// <param name="replacement">The string to replace <paramref name="pattern" /> in <paramref name="original" />.</param>
                /// <param name="filterMatched">if set to <c>true</c> [filter matched].</param>
                /// <param name="comparisonType">Type of the comparison.</param>
                /// <param name="stringBuilderInitialSize">Initial capacity for the internally used <see cref="StringBuilder" />.</param>
                /// <returns>
                /// A string that is equivalent to <paramref name="original" />, but with <paramref name="pattern" /> replaced by <paramref name="replacement" />. 
                /// If <paramref name="pattern" /> is not found or is empty, <paramref name="original" /> is returned unchanged.
                /// </returns>
                /// <source>
                /// <a href="https://stackoverflow.com/a/13491053">replaces occurrences of string oldValue within string
                /// original with string newValue, ignoring case.</a>
                /// </source>
                public static string StringReplaceWB(string original, string pattern, string replacement, ref bool filterMatched, StringComparison comparisonType, int stringBuilderInitialSize)
                {
                    if (original == null)
                        return null;
                    if (String.IsNullOrEmpty(pattern))
                        return original;

                    var lenPattern = pattern.Length;
                    var idxPattern = original.IndexOf(pattern, comparisonType);
                    // Number of characters in initial sequence that haven't been copied to the result yet. 
                    var previousMatchIdx = 0;
                    var result = new StringBuilder(stringBuilderInitialSize < 0 ? Math.Min(4096, original.Length) : stringBuilderInitialSize);

                    while (idxPattern >= 0)
                    {
                        // A match counts only when it starts the text or follows one of the listed
                        // characters. Example: "cat" is replaced in "the cat, a" but not in
                        // "concat".
                        if ((idxPattern == 0) || (idxPattern > 0 && (original[idxPattern - 1] == ' ' ||
                                                                     original[idxPattern - 1] == ',' ||
                                                                     original[idxPattern - 1] == '.' ||
                                                                     original[idxPattern - 1] == ':' ||
                                                                     original[idxPattern - 1] == ';' ||
                                                                     original[idxPattern - 1] == '=' ||
                                                                     original[idxPattern - 1] == '?' ||
                                                                     original[idxPattern - 1] == '(' ||
                                                                     original[idxPattern - 1] == ')' ||
                                                                     original[idxPattern - 1] == '{' ||
                                                                     original[idxPattern - 1] == '}')))

                        {
                            // It must also end the text or be followed by one of the characters
                            // listed here. Hyphens, quotes and any other unlisted character block
                            // the match.
                            if ((idxPattern + lenPattern == original.Length) || (idxPattern + lenPattern < original.Length && (original[idxPattern + lenPattern] == ' ' ||
                                                                                                                original[idxPattern + lenPattern] == ',' ||
                                                                                                                original[idxPattern + lenPattern] == '.' ||
                                                                                                                original[idxPattern + lenPattern] == ':' ||
                                                                                                                original[idxPattern + lenPattern] == ';' ||
                                                                                                                original[idxPattern + lenPattern] == '=' ||
                                                                                                                original[idxPattern + lenPattern] == '?' ||
                                                                                                                original[idxPattern + lenPattern] == '(' ||
                                                                                                                original[idxPattern + lenPattern] == ')' ||
                                                                                                                original[idxPattern + lenPattern] == '{' ||
                                                                                                                original[idxPattern + lenPattern] == '|')))
                            {
                                result.Append(original, previousMatchIdx, idxPattern - previousMatchIdx);
                                result.Append(replacement);

                                previousMatchIdx = idxPattern + lenPattern;
                                idxPattern = original.IndexOf(pattern, previousMatchIdx, comparisonType);
                                filterMatched = true;

                                continue;
                            }
                        }

                        // A match that fails the boundary test is copied unchanged and the search
                        // resumes after it. A candidate overlapping that match is therefore never
                        // checked.
                        result.Append(original, previousMatchIdx, idxPattern + lenPattern - previousMatchIdx);
                        previousMatchIdx = idxPattern + lenPattern;
                        idxPattern = original.IndexOf(pattern, previousMatchIdx, comparisonType);
                    }

                    result.Append(original, previousMatchIdx, original.Length - previousMatchIdx);

                    return result.ToString();
                }
            }
        }
