/*
 * Pulls part names that stand before reference numbers out of plain text and returns them as a
 * pseudo-document of underscore-joined names separated by spaces. Filter splits the text at
 * punctuation and keeps multi-word tokens that hold a spaced number. It then reads each token's
 * words right to left, so each number opens a name that collects the words before it until a start
 * word or another number closes it. Names and numbers feed parallel queues and number-keyed
 * collections; the configured job orders them, and optional regex cleanup and a debug log follow.
 * Configuration comes from the Parameters XML or the Configure dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using BasicFilters.Properties;
using DalreVia.Plugins;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;

namespace BasicFilters
{
    /// <summary>
    /// Component Extractor
    /// </summary>
    public class PartFilter : FilterBase, IStringFilter, IInstanceParametrization, IBaseParametrization
    {
        /// <summary>
        /// Fixed identifier returned by TypeId for every instance of this filter.
        /// </summary>
        private readonly Guid typeId = new Guid("87EF1957-BB3F-4e54-B5BF-EC0ECBB00726");

        /// <summary>
        /// Null until Parameters gets valid XML or the Configure dialog is accepted; while it is
        /// null, Filter returns an empty string for any non-null input.
        /// </summary>
        private PartFilterConfiguration config;

        public override Guid TypeId
        {
            get
            {
                return typeId;
            }
        }

        public override string Title
        {
            get
            {
                return Resources.PartFilter_Component_Extractor;
            }
        }

        public override string Description
        {
            get
            {
                return Resources.PartFilter_Filters_all_components_out_of_documents_;
            }
        }

        #region IStringFilter Members

        /// <summary>
        /// the parameters in a string representation i.e. marshalled list
        /// </summary>
        public string Parameters
        {
            get
            {
                if (config == null)
                {
                    return string.Empty;
                }

                // Serializes the whole configuration to XML, the same format the setter below
                // reads back.
                var serializer = new XmlSerializer(typeof (PartFilterConfiguration));

                using (var writer = new StringWriter())
                {
                    serializer.Serialize(writer, config);
                    writer.Flush();

                    return writer.ToString();
                }
            }

            set
            {
                var serializer = new XmlSerializer(typeof (PartFilterConfiguration));

                // Any failure is swallowed, including malformed XML or a null value that
                // StringReader rejects, and it leaves the filter unconfigured, so Filter then
                // returns empty output.
                try
                {
                    using (TextReader reader = new StringReader(value))
                    {
                        config = (PartFilterConfiguration) serializer.Deserialize(reader);
                        reader.Close();
                    }
                }
                catch
                {
                    // ignored
                    config = null;
                }
            }
        }

        /// <summary>
        /// the parameters in a formatted string representation i.e. one per line
        /// </summary>
        public string[] FormattedParameters
        {
            get
            {
                // Reports only whether a configuration exists, not its individual settings.
                if (config == null)
                {
                    return new[]
                    {
                        Resources.Global_No_configuration_available_
                    };
                }

                return new[]
                {
                    Resources.PartFilter_Configuration_available_
                };
            }
        }

        #endregion

        /// <summary>
        /// Configuration form
        /// </summary>
        public bool Configure(IProject project)
        {
            using (PartFilterConfigForm form = new PartFilterConfigForm())
            {
                // The form starts from the current configuration, which may be null.
                form.Config = this.config;

                // Cancelling leaves the previous configuration untouched and reports false.
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                this.config = form.Config;

                return true;
            }
        }


        public override void Initialize(IProcessController processController)
        {
            // No setup or teardown is done here; both hooks only report completion.
            processController.Progress.Report(100);
        }

        public override void Destruct(IProcessController processController)
        {
            processController.Progress.Report(100);
        }

        public string Filter(string value)
        {
           // With the empty title, debug file names have nothing between their title separators.
           return Filter(value, string.Empty);
        }

        public string Filter(string value, string documentTitle)
        {
            // Null input yields null rather than an empty string.
            if (value == null)
            {
                return null;
            }

            // Parallel queues: presions gets each name and cpc gets its number at the same
            // position, so dequeuing one from each gives a matching pair.
            var presions = new Queue<string>();
            var cpc = new Queue<string>();

            // The default NameValueCollection compares keys case-insensitively, and Add on an
            // existing key appends a value instead of replacing it; the first is keyed by name,
            // the other two by number.
            var partAndNumbersCollection = new NameValueCollection();
            var cleanOrderedCollection = new NameValueCollection();
            var cleanOriginNameValueCollection = new NameValueCollection();

            // split document by sentence marks
            List<string> tokenList = new List<string>(value.Split(new[] { '.', ',', ';', ':', '?', '!' }));

            // The three counts are read only by the debug log and show how many tokens survive
            // each stage; because commas and colons also split, 'lever 12, cam 14' becomes two
            // tokens.
            int totalTokens = tokenList.Count; // (run token cleaning, no test for component names)

            // clean the tokens (Replace NewLines, trim and delete tokens without a white-space (an the emptys)
            tokenList = CleanTokens(tokenList);

            int cleanTokens = tokenList.Count; // (run token cleaning, no test for numbers)

            // remove tokens that contain no number
            tokenList = RemoveTokens(tokenList, TokenType.NoFigures);

            int retainedTokens= tokenList.Count;  // (only tokens with numbers)

            // When no token holds a spaced number or no configuration is loaded, the per-sentence
            // pass and the config access below are skipped.
            if (retainedTokens == 0 || config == null)
            {
                return string.Empty;
            }

            // process the remaining tokens
            foreach (string s in tokenList)
            {
                // Holds the name being built, which grows by prepending because words are read
                // right to left.
                StringBuilder sb = new StringBuilder();

                // ignore everything in brackets [..] (..) {..} {..] ...)
                Regex rxBrackets = new Regex(@"[\(\[][^)]*[\)\]]");
                // The pattern drops text from '(' or '[' up to a ')' or ']', and braces are not
                // matched; because [^)]* is greedy, a match opened by '[' runs on to the next ')'
                // if one follows, e.g. '[a] b (c)' is removed whole, while 'arm (see 2) 12' leaves
                // the words 'arm' and '12'.
                string[] words = rxBrackets.Replace(s, string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // Reversing lets each number be seen before the words that precede it in the text,
                // so those words can be attached to it.
                Array.Reverse(words);

                // reset
                string currentNumber = String.Empty;

                // read matchMethods from configuration
                var startWordMatchMethod = config.StartWordListMatch;
                var stopWordMatchMethod = config.StopWordListMatch;

                // Per-token results are gathered in reverse text order and flipped when they are
                // merged below.
                var tmpPartsAndNumberCollection = new NameValueCollection();
                var tmpParts = new NameValueCollection();
                var tmpOriginNameValueCollection = new NameValueCollection();
                var tmpOrderedList = new List<string>();
                var tmpCpclist = new List<string>();

                // E.g. with start word 'the', 'the lever 12 moves the cam 14' is read as 14, cam,
                // the, moves, 12, lever, the: 14 opens a name, 'cam' is prepended, 'the' records
                // cam→14, 'moves' is skipped while no number is open, then 12 collects 'lever' and
                // the last 'the' records lever→12.
                for (int i = 0; i < words.Length; i++)
                {
                    // is this a number
                    if (Regex.Match(words[i], @"^\d+\w{0,1}$").Success)
                    {
                        // A name is pending for the previous number and a new number closes it: in
                        // 'lever 12 cam 14', reaching 12 records cam→14. Words still open when the
                        // token runs out, like 'lever' here, are never recorded.
                        if (sb.Length > 0)
                        {
                            // is the stop word not reached yet
                            if (!InStopWordList(sb.ToString(), ref config.StopWords, stopWordMatchMethod))
                            {
                                // add to finished collection
                                if (currentNumber != null)
                                {
                                    // Reached only when no word of the name is a stop word; keyed
                                    // by name, so one name seen with several numbers gathers all
                                    // of them.
                                    tmpPartsAndNumberCollection.Add(sb.ToString().Trim(), currentNumber);
                                }
                                else
                                {
                                    throw new ArgumentNullException("value", Resources.PartFilter__currentNumber__must_not_be_zero_);
                                }

                                // The same pair also goes to the ordered lists, the number-keyed
                                // collection and the origin collection, where '‡[token]' keeps the
                                // source token for the debug log.
                                tmpOrderedList.Add(sb.ToString().Trim());
                                tmpCpclist.Add(currentNumber);

                                tmpParts.Add(currentNumber, sb.ToString().Trim());
                                tmpOriginNameValueCollection.Add(currentNumber, sb.ToString().Trim() + "‡[" + s + "]");
                            }

                            // The buffer is reset whether or not the name was kept.
                            sb = new StringBuilder()
                                ;
                        }
                        // set it as the current PresIS
                        currentNumber = words[i];
                    }
                    else
                    {
                        // happens without "number word" pair on the right side of the sentence
                        if (!string.IsNullOrEmpty(currentNumber))
                        {
                            // check start criterion
                            if (InStartWordList(words[i], ref config.StartWords, startWordMatchMethod))
                            {
                                // block is empty go on with begin of the pair
                                if (sb.Length == 0)
                                {
                                    // A start word right after a number, as in 'the 12', leaves
                                    // that number without a name, so it is abandoned.
                                    currentNumber = string.Empty;
                                }
                                // not empty, sentence is grammar-less
                                else
                                {
                                    // check end criterion
                                    if (!InStopWordList(sb.ToString(), ref config.StopWords, stopWordMatchMethod))
                                    {
                                        // add to finished collection
                                        tmpPartsAndNumberCollection.Add(sb.ToString().Trim(), currentNumber);
                                        // Same recording as when a number closes the name above.
                                        tmpOrderedList.Add(sb.ToString().Trim());
                                        tmpCpclist.Add(currentNumber);

                                        tmpParts.Add(currentNumber, sb.ToString().Trim());
                                        tmpOriginNameValueCollection.Add(currentNumber, sb.ToString().Trim() + "‡[" + s + "]");
                                    }

                                    // next pair block
                                    sb = new StringBuilder();
                                    // With the number cleared, the following words are skipped
                                    // until another number appears.
                                    currentNumber = String.Empty;
                                }
                            }
                            else
                            {
                                // prepend the word to the current part name
                                sb.Insert(0, words[i] + " ");
                            }
                        }
                    }
                }
                // used to reverse the collections
                for (int i = tmpPartsAndNumberCollection.Count; i > 0; i--)
                {
                    // NameValueCollection indexes distinct keys, so Get joins repeated values with
                    // commas: a number named 'arm' and 'lever' in one token arrives as the single
                    // value 'arm,lever', which GetPartName splits again. Walking backwards
                    // restores text order within each token.
                    partAndNumbersCollection.Add(tmpPartsAndNumberCollection.GetKey(i - 1), tmpPartsAndNumberCollection.Get(i - 1));
                }
                for (int i = tmpParts.Count; i > 0; i--)
                {
                    cleanOrderedCollection.Add(tmpParts.GetKey(i - 1), tmpParts.Get(i - 1));
                }
                for (int i = tmpOriginNameValueCollection.Count; i > 0; i--)
                {
                    cleanOriginNameValueCollection.Add(tmpOriginNameValueCollection.GetKey(i - 1), tmpOriginNameValueCollection.Get(i - 1));
                }
                for (int i = tmpOrderedList.Count; i > 0; i--)
                {
                    // The ordered lists hold one entry per mention, so repeats survive here,
                    // unlike in the keyed collections.
                    presions.Enqueue(tmpOrderedList[i - 1]);
                }
                for (int i = tmpCpclist.Count; i > 0; i--)
                {
                    cpc.Enqueue(tmpCpclist[i - 1]);
                }
            }

            // No token produced a recorded name.
            if (partAndNumbersCollection.Count == 0)
            {
                return string.Empty;
            }

            // correct all part names to the one kind set in setting
            var ofuNameValueCollection = TrimNameValueCollectionPartName(cleanOrderedCollection, config.PartToKeep);

            // With KeepPartNames.None both calls return their input collections unchanged;
            // otherwise each number maps to one chosen name, and the origin variant keeps that
            // name's '‡[token]' suffix.
            var ofuNameValueCollectionWorigin = TrimNameValueCollectionPartNameWOrigins(cleanOriginNameValueCollection, config.PartToKeep);

            // create pseudo document
            StringBuilder pseudoDoc = new StringBuilder();

            // Each case drains cpc, and presions in lockstep when names are not unified; an
            // unknown job throws before anything is returned.
            switch (config.CurrentJob)
            {
                case FilterJob.Chronological:

                    List<string> oldList0 = new List<string>();

                    // output partname if it has not appeared yet
                    while (cpc.Count > 0)
                    {
                        string lpresis = cpc.Dequeue();
                        // With None each mention keeps its own wording; otherwise its number picks
                        // the unified name, so every mention of the same number prints the same
                        // name.
                        string lpartname = config.PartToKeep == KeepPartNames.None ? presions.Dequeue() : ofuNameValueCollection[lpresis];
                        if (!oldList0.Contains(lpartname))
                        {
                            oldList0.Add(lpartname);
                            // Spaces become underscores so each name is one word of the
                            // pseudo-document; oldList0 compares the names before that replacement
                            // and case-sensitively.
                            pseudoDoc.Append(lpartname.Replace(" ", "_") + " ");
                        }
                    }

                    break;

                case FilterJob.ChronologicalDups:

                    //outputpartname
                    while (cpc.Count > 0)
                    {
                        string lpresis = cpc.Dequeue();
                        string lpartname = config.PartToKeep == KeepPartNames.None ? presions.Dequeue() : ofuNameValueCollection[lpresis];
                        // Every mention is written in text order, repeats included.
                        pseudoDoc.Append(lpartname.Replace(" ", "_") + " ");
                    }
                    break;

                case FilterJob.Alphabetical:

                    List<string> oldList = new List<string>();

                    // output partname if it has not appeared yet
                    while (cpc.Count > 0)
                    {
                        string lpresis = cpc.Dequeue();
                        string lpartname = config.PartToKeep == KeepPartNames.None ? presions.Dequeue() : ofuNameValueCollection[lpresis];

                        if (!oldList.Contains(lpartname))
                        {
                            // Distinct names only; Sort then orders them with the default string
                            // comparer of the current culture.
                            oldList.Add(lpartname);
                        }
                    }

                    // sort
                    oldList.Sort();

                    // output
                    foreach (string s in oldList)
                    {
                        pseudoDoc.Append(s.Replace(" ", "_") + " ");
                    }

                    break;

                case FilterJob.AlphabeticalDups:

                    List<string> tmplst = new List<string>();
                    // collect all part names
                    while (cpc.Count > 0)
                    {
                        string lpresis = cpc.Dequeue();
                        string lpartname = config.PartToKeep == KeepPartNames.None ? presions.Dequeue() : ofuNameValueCollection[lpresis];
                        // Repeats are kept, so sorting places a name's mentions next to each
                        // other.
                        tmplst.Add(lpartname);
                    }

                    // sort
                    tmplst.Sort();

                    // output
                    foreach (string s in tmplst)
                    {
                        pseudoDoc.Append(s.Replace(" ", "_") + " ");
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            };

            if (config.CleanAndAggregateParts)
            {
                // aggregate the part names via regex
                pseudoDoc = CleanAndAggregateParts(pseudoDoc);
            }

            // writes a log file in the debug directory which tells what the program does
            if (config.Debug && Convert.ToDecimal(partAndNumbersCollection.Count) >= config.MinPartsDebugTrigger)
            {
                // Written only when Debug is on and partAndNumbersCollection holds at least
                // MinPartsDebugTrigger keys; its Count counts distinct names, not mentions.
                StringBuilder debugInfo = new StringBuilder();

                debugInfo.AppendLine(Resources.Global_Settings);
                debugInfo.AppendLine("--------------");
                debugInfo.AppendLine("[StartWordsListMatch: " + config.StartWordListMatch + "]");
                debugInfo.AppendLine("[StopWordsListMatch: " + config.StopWordListMatch + "]");

                debugInfo.AppendLine(Resources.PartFilter_Output_Format__ + config.CurrentJob + "]");
                debugInfo.AppendLine(Resources.PartFilter_Filter__Component_Numbers_with_several_texts__Which_to_keep_ + config.PartToKeep + "]");
                debugInfo.AppendLine(config.CleanAndAggregateParts ? Resources.PartFilter_Filter__Clean_and_aggregate_component_designations__yes : Resources.PartFilter_Filter__Clean_and_aggregate_component_designations__no_);
                debugInfo.AppendLine();
                debugInfo.AppendLine(Resources.PartFilter_Number_of_Component_Mentions__ + partAndNumbersCollection.Count);
                // Shows how many tokens the split produced, how many cleaning kept and how many
                // held a number.
                debugInfo.AppendLine(string.Format("Source: All Tokens: {0}, cleanTokens: {1}, NumberTokens: {2}", totalTokens, cleanTokens, retainedTokens));
                debugInfo.AppendLine();

                debugInfo.AppendLine();
                debugInfo.AppendLine("partAndNumbersCollection:");
                debugInfo.AppendLine("-------------------------");

                // Each name is listed with every number it was seen with.
                foreach (string key in partAndNumbersCollection)
                {
                    // firstOne turns true after the first value, so only the later values get a
                    // leading comma.
                    bool firstOne = false;

                    debugInfo.Append(key + " => {");

                    string[] values = partAndNumbersCollection.GetValues(key);

                    if (values != null)
                    {
                        foreach (string s in values)
                        {
                            if (firstOne)
                            {
                                debugInfo.Append(", ");
                            }

                            debugInfo.Append(s);
                            firstOne = true;
                        }
                    }

                    debugInfo.AppendLine("}");
                }

                debugInfo.AppendLine();
                debugInfo.AppendLine(Resources.PartFilter_Unify_the_Component_Designations_per_Component_Number_);
                debugInfo.AppendLine("------------------------------------------------------------");
                // Keys are numbers; with a unification mode each one carries its single chosen
                // name.
                foreach (string key in ofuNameValueCollection)
                {
                    bool firstOne = false;

                    debugInfo.Append(key + " => {");

                    string[] values = ofuNameValueCollection.GetValues(key);

                    if (values != null)
                    {
                        foreach (string s in values)
                        {
                            if (firstOne)
                            {
                                debugInfo.Append(", ");
                            }

                            debugInfo.Append(s);
                            firstOne = true;
                        }
                    }

                    debugInfo.AppendLine("}");
                }

                debugInfo.AppendLine();
                debugInfo.AppendLine(Resources.PartFilter_Component_designations_with_origin_);
                debugInfo.AppendLine("----------------------------------");
                foreach (string key in cleanOriginNameValueCollection)
                {
                    bool firstOne = false;

                    debugInfo.Append(key + " => {");

                    // Keys come from the raw origin collection and values from the unified one, so
                    // each number shows only its chosen name with the token it came from; with
                    // None both are the same collection.
                    string[] values = ofuNameValueCollectionWorigin.GetValues(key);

                    if (values != null)
                    {
                        foreach (string s in values)
                        {
                            if (firstOne)
                            {
                                debugInfo.Append(", ");
                            }

                            // The separator becomes a space, e.g. 'lever‡[the lever 12]' prints as
                            // 'lever [the lever 12]'.
                            debugInfo.Append(s.Replace("‡", " "));
                            firstOne = true;
                        }
                    }

                    debugInfo.AppendLine("}");
                }

                debugInfo.AppendLine();
                debugInfo.AppendLine(Resources.PartFilter_Output_of_the_pseudo_document_);
                debugInfo.AppendLine("----------------------------");
                debugInfo.Append(pseudoDoc);
                debugInfo.AppendLine();

                // A failure while writing the file reaches the caller of Filter as an
                // ArgumentException.
                WriteDebugInfo(documentTitle, debugInfo.ToString());
            }
            // Each name is followed by a space, so non-empty output ends with one unless the
            // cleanup regexes removed it.
            return (pseudoDoc.ToString());
        }

        public enum TokenType
        {
            NoFigures
        }

        #region Private Methods

        /// <summary>
        /// delete extra spaces and newlines
        /// </summary>
        private static List<string> CleanTokens(IEnumerable<string> tokens)
        {
            List<string> outputList = new List<string>();

            foreach (string token in tokens)
            {
                string results = token.Trim();
                results = results.Replace(Environment.NewLine, " ");
                // Trimming comes first and whitespace runs collapse to one space, so the space
                // test below means the token has at least two words; single words and empty tokens
                // are dropped.
                results = Regex.Replace(results, @"\s+", " ");
                if (results != string.Empty && results.IndexOf(" ", StringComparison.Ordinal) >= 0)
                {
                    outputList.Add(results);
                }
            }

            return outputList;
        }

        /// <summary>
        /// Removes the tokens without figures.
        /// </summary>
        /// <param name="tokens">The tokens.</param>
        /// <param name="tokenType">Type of the token.</param>
        private static List<string> RemoveTokens(IEnumerable<string> tokens, TokenType tokenType)
        {
            List<string> outputList = new List<string>();

            foreach (var token in tokens)
            {
                if (tokenType == TokenType.NoFigures)
                {
                    // The number must follow whitespace and end at whitespace or the token's end,
                    // with at most one trailing word character: 'lever 12' and 'arm 12a' pass, but
                    // '12 lever' fails because cleaned tokens start without whitespace.
                    if (Regex.Match(token, @"\s\d+\w{0,1}(\s|$)").Success)
                    {
                        outputList.Add(token);
                    }
                }
            }

            return outputList;
        }

        /// <summary>
        /// Determines whether the given string is is in the given wordlist.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="wordlist">The list.</param>
        /// <param name="filterMethod">filtermethod to use</param>
        /// <returns>
        /// 	<c>true</c> if in the given list; otherwise, <c>false</c>.
        /// </returns>
        private static bool InStartWordList(string item, ref List<string> wordlist, MatchMethod filterMethod)
        {
            // Regex mode tests the patterns unanchored and ignoring case, so 'the' also matches
            // 'other'; SimpleMatch needs an exact, case-sensitive entry; any other method never
            // matches.
            if (filterMethod == MatchMethod.RegEx)
            {
                foreach (string s in wordlist)
                {
                    if (Regex.IsMatch(item, s, RegexOptions.IgnoreCase))
                    {
                        return (true);
                    }
                }
                return false;
            }

            if (filterMethod == MatchMethod.SimpleMatch)
            {
                return wordlist.Contains(item);
            }

            return false;
        }

        private static bool InStopWordList(string item, ref List<string> wordlist, MatchMethod filterMethod)
        {
            // The candidate name is split into words, and one matching word discards the whole
            // name, e.g. stop word 'fig' rejects 'fig lever'.
            string[] targetWords = item.Trim().Split(" ".ToCharArray());

            if (filterMethod == MatchMethod.RegEx)
            {
                foreach (string s in wordlist)
                {
                    // Each pattern is built once and tested unanchored against every word,
                    // ignoring case.
                    Regex regex = new Regex(s, RegexOptions.IgnoreCase);
                    foreach (string target in targetWords)
                    {
                        if (regex.IsMatch(target))
                        {
                            return (true);
                        }
                    }
                }
                return false;
            }

            // SimpleMatch
            if (filterMethod == MatchMethod.SimpleMatch)
            {
                // Exact, case-sensitive comparison for each word.
                foreach (string target in targetWords)
                {
                    if (wordlist.Contains(target))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static NameValueCollection TrimNameValueCollectionPartName(NameValueCollection nameValueCollection, KeepPartNames keepPartNames)
        {
            if (keepPartNames == KeepPartNames.None)
            {
                // The same instance is returned, so the output still holds the comma-joined
                // values.
                return nameValueCollection;
            }

            // collection for the tmp values
            NameValueCollection outputCollection = new NameValueCollection();

            // loop through the old nameValueCollection
            foreach (var key in nameValueCollection)
            {
                string partname = string.Empty;

                // These are the values for one number from all tokens, and each one may be a
                // comma-joined group from a single token.
                string[] parts = nameValueCollection.GetValues(key.ToString());

                if (parts != null)
                {
                    partname = GetPartName(keepPartNames, parts);
                }

                // Assigning through the indexer leaves exactly one value per number; a key without
                // values maps to an empty string.
                outputCollection[key.ToString()] = partname;
            }

            return outputCollection;
        }

        /// <param name="keepPartNames">The keep part names.</param>
        /// <param name="parts">The part names.</param>
        private static string GetPartName(KeepPartNames keepPartNames, IEnumerable<string> parts)
        {
            string result = string.Empty;

            foreach (string part in parts)
            {
                // Comma-joined values are split and reduced recursively first, so 'arm,lever'
                // competes through its own best pick.
                string localResult = part.Contains(",") ? GetPartName(keepPartNames, part.Split(new[] { ',' })) : part;

                // Only Shortest and Longest pick a name; for any other mode the result stays
                // empty.
                switch (keepPartNames)
                {
                    case KeepPartNames.Shortest:
                        // Empty result counts as unset, so the first candidate always wins; ties
                        // keep the earlier name, e.g. "lever" then "arm" gives "arm" for Shortest.
                        if (result.Length > localResult.Trim().Length || string.IsNullOrEmpty(result))
                        {
                            result = localResult.Trim();
                        }

                        break;

                    case KeepPartNames.Longest:
                        // Longest also keeps the earlier name on ties, because the comparison is
                        // strict.
                        if (result.Length < localResult.Trim().Length || string.IsNullOrEmpty(result))
                        {
                            result = localResult.Trim();
                        }

                        break;
                }
            }

            return result;
        }

        private static NameValueCollection TrimNameValueCollectionPartNameWOrigins(NameValueCollection nameValueCollection, KeepPartNames keepPartNames)
        {
            if (keepPartNames == KeepPartNames.None)
            {
                return nameValueCollection;
            }

            // collection for the tmp values
            NameValueCollection outputCollection = new NameValueCollection();

            // loop through the old nameValueCollection
            foreach (var key in nameValueCollection)
            {
                // results

                var partname = string.Empty;
                var length = 0;

                // Origin values look like 'name‡[token]' and only the text before the first ‡ is
                // measured, so a joined 'arm‡[t],lever‡[t]' is measured as 'arm'.
                const string chr = "‡";
                string[] parts = nameValueCollection.GetValues(key.ToString());

                if (parts != null)
                {
                    foreach (var part in parts)
                    {
                        var splitted = part.Split(chr.ToCharArray());
                        var cpartname = GetPartName(keepPartNames, new[] { splitted[0] });

                        switch (keepPartNames)
                        {
                            case KeepPartNames.Shortest:
                                if (length > cpartname.Length || string.IsNullOrEmpty(partname))
                                {
                                    // The whole value with its origin is kept, while length tracks
                                    // only the name part; ties keep the earlier value.
                                    partname = part;
                                    length = cpartname.Length;
                                }

                                break;

                            case KeepPartNames.Longest:
                                if (length < cpartname.Length || string.IsNullOrEmpty(partname))
                                {
                                    partname = part;
                                    length = cpartname.Length;
                                }
                                break;
                        }
                    }
                }

                // One value per number, or an empty string if it had none.
                outputCollection[key.ToString()] = partname;
            }
            return outputCollection;
        }

        /// <summary>
        /// performs an aggregation and simple cleaning of the resulting pseudo document
        /// </summary>
        /// <returns>cleaned string</returns>
        private StringBuilder CleanAndAggregateParts(StringBuilder document)
        {
            // Applies each RegExList pattern in list order to the text left by the previous one,
            // deleting its matches. With IgnorePatternWhitespace, a literal space in a pattern is
            // ignored and must be written as \s or an escaped space. An empty list returns the
            // text unchanged.
            return new StringBuilder(config.RegExList.Aggregate(document.ToString(), (current, s) =>
                Regex.Replace(current, s, string.Empty, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace)));
        }

        /// <summary>
        /// write the debug info to a file
        /// </summary>
        /// <param name="documentTitle"></param>
        /// <param name="info"></param>
        private void WriteDebugInfo(string documentTitle, string info)
        {
            // Picks a file name that does not exist yet, so StreamWriter creates a new file.
            var fileName = GetNextSequentialFileName(documentTitle);

            try
            {
                // Create a new stream to write to the file
                using (var sw = new StreamWriter(fileName))
                {
                    sw.Write(info);
                }
            }
            catch (Exception except)
            {
                // Any failure is rethrown as ArgumentException carrying the original message.
                throw new ArgumentException(except.Message);
            }
        }

        /// <summary>
        /// produces a sequential filename based on the current time and a running index
        /// </summary>
        private string GetNextSequentialFileName(string documentTitle)
        {
            string filename;

            // Timestamp to the second; logs written in the same second are told apart by the
            // index.
            string date = $"{System.DateTime.Now:yyyy-MM-dd__HH-mm-ss}";

            int index = 1;

            if (config.TitleFirst)
            {
               // E.g. title 'spec' gives DebugDir\spec_<timestamp>-000001.txt, or
               // DebugDir\<timestamp>_spec-000001.txt when TitleFirst is off.
               filename = config.DebugDir + "\\" + documentTitle + "_" + date + "-" + string.Format("{0:D6}", index) + ".txt";
            }
            else
            {
               filename = config.DebugDir + "\\" + date + "_" + documentTitle + "-" + string.Format("{0:D6}", index) + ".txt";
            }
            
            // Counts up from 1 until a free name is found, so if 000001 exists the next try is
            // 000002; D6 pads the index to six digits.
            while (File.Exists(filename))
            {
                index += 1;

                var indexString = string.Format("{0:D6}", index);

                if (config.TitleFirst)
                {
                    filename = config.DebugDir + "\\" + documentTitle + "_" + date + "-" + indexString + ".txt";
                }
                else
                {
                   filename = config.DebugDir + "\\" + date + "_" + documentTitle + "-" + indexString + ".txt";      
                }
            }

            return filename;
        }

        #endregion
    }
}
