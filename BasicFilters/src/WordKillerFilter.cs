using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;

namespace BasicFilters
{
    /// <summary>
    /// Removes the words (or regular expressions) of a list from the metadata, the content or both,
    /// as set in WordKillerFilterConfig.
    /// </summary>
    public class WordKillerFilter : FilterBase, IDocumentFilter, IInstanceParametrization
    {
        private readonly Guid typeId = new Guid("5C0D7E3A-2B6F-4C1E-9A84-3F1E6D2B7A90");

        WordKillerFilterConfiguration config = null;

        /// <summary>
        /// Built only by Initialize from config. Changes made through Configure or Parameters take
        /// effect at the next Initialize.
        /// </summary>
        List<Regex> expressions = new List<Regex>();

        #region IElement properties
        public override Guid TypeId { get { return typeId; } }
        public override string Title { get { return Properties.Resources.WordKillerFilter_Word_Filter; } }

        public override string Description { get { return Properties.Resources.WordKillerFilter_Removes_words_using_a_list; } }
        #endregion

        #region IDocumentFilter functions
        public void Filter(IDocument document, IProcessController processController)
        {
            // With no Initialize yet, no config, or only empty entries, the document passes
            // through unchanged.
            if (config == null || expressions.Count == 0) return;

            // MetaAndContent passes both this test and the content test below.
            if (config.FilterScope != WordKillerFilterConfig.Scope.Content && document.Meta != null)
            {
                if (document.Meta.Values != null)
                {
                    // ToList snapshots the keys so the loop does not enumerate the collection it
                    // writes into.
                    foreach (string key in document.Meta.Values.Keys.ToList())
                        document.Meta.Values[key] = Filter(document.Meta.Values[key]);
                }
                if (document.Meta.ListValues != null)
                {
                    // Elements are replaced inside the existing arrays, so the dictionary itself
                    // is not changed while it is enumerated.
                    foreach (string[] values in document.Meta.ListValues.Values)
                    {
                        if (values == null) continue;
                        for (int i = 0; i < values.Length; i++)
                            values[i] = Filter(values[i]);
                    }
                }
            }

            if (config.FilterScope != WordKillerFilterConfig.Scope.Meta && document.Content != null)
                Filter(document.Content.Chapters);
        }

        private void Filter(List<IDocumentChapter> chapters)
        {
            if (chapters == null) return;
            foreach (IDocumentChapter chapter in chapters)
            {
                chapter.Title = Filter(chapter.Title);
                chapter.Content = Filter(chapter.Content);
                Filter(chapter.SubChapters);
            }
        }

        private string Filter(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // Each expression runs on the output of the one before. Without word boundaries,
            // entries "b" then "ac" turn "abc" into "ac" and then into an empty string.
            foreach (Regex expression in expressions)
                value = expression.Replace(value, string.Empty);
            return value;
        }
        #endregion

        #region IInstanceParametrization functions
        public string Parameters
        {
            get
            {
                // Empty text fed back to the setter gives a null config again, because
                // deserializing an empty string throws and is caught.
                if (config == null) return string.Empty;
                XmlSerializer ser = new XmlSerializer(typeof(WordKillerFilterConfiguration));
                using (StringWriter textWriter = new StringWriter())
                {
                    ser.Serialize(textWriter, config);
                    return textWriter.ToString();
                }
            }
            set
            {
                XmlSerializer ser = new XmlSerializer(typeof(WordKillerFilterConfiguration));
                try
                {
                    using (StringReader textReader = new StringReader(value))
                    {
                        config = (WordKillerFilterConfiguration)ser.Deserialize(textReader);
                    }
                }
                catch
                {
                    // Unreadable parameter text leaves the filter unconfigured.
                    config = null;
                }
            }
        }

        public string[] FormattedParameters
        {
            get
            {
                if (config == null || config.FilterList == null || config.FilterList.Length == 0)
                {
                    return new string[] { Properties.Resources.WordKillerFilter_No_words_are_removed_ };
                }
                return new string[] { Properties.Resources.WordKillerFilter_The_following_words_RegEx_will_be_removed__ + string.Join(", ", config.FilterList) };
            }
        }

        public bool Configure(IProject project)
        {
            using (WordKillerFilterConfig dlg = new WordKillerFilterConfig())
            {
                // A null config shows the dialog in its reset state.
                dlg.Config = config;

                if (dlg.ShowDialog() != DialogResult.OK)
                    return false;

                // The dialog's getter builds a new object, so config stays usable after the dialog
                // is disposed.
                config = dlg.Config;
            }
            return true;
        }
        #endregion

        #region Initialization functions
        /// <summary>
        /// Builds one expression per list entry. Plain entries are escaped; with word boundaries an
        /// entry gets \b on a side unless it starts (or ends) with a character listed as one that
        /// cannot take a word boundary.
        /// </summary>
        public override void Initialize(IProcessController processController)
        {
            // A fresh list, so entries from an earlier configuration do not linger.
            expressions = new List<Regex>();
            if (config != null && config.FilterList != null)
            {
                RegexOptions options = RegexOptions.None;
                if (config.IgnoreCase) options |= RegexOptions.IgnoreCase;
                if (config.IgnorePatternWhitespace) options |= RegexOptions.IgnorePatternWhitespace;

                foreach (string entry in config.FilterList)
                {
                    if (string.IsNullOrEmpty(entry)) continue;

                    string pattern = config.RegEx ? entry : Regex.Escape(entry);
                    if (config.WordBoundaries)
                    {
                        // The tests run on the escaped pattern. "(x)" becomes "\(x\)", which
                        // starts with "\(" and ends with "\)", so it gets no \b; "word" becomes
                        // "\bword\b". A \b beside a non-word character would demand a word
                        // character next to it.
                        if (!WordKillerFilterConfig.NoWordBoundaries.Any(s => pattern.StartsWith(s, StringComparison.Ordinal)))
                            pattern = @"\b" + pattern;
                        if (!WordKillerFilterConfig.NoWordBoundariesIfRight.Any(s => pattern.EndsWith(s, StringComparison.Ordinal)))
                            pattern = pattern + @"\b";
                    }
                    // A regex entry that does not parse throws ArgumentException here, after the
                    // earlier entries were already added.
                    expressions.Add(new Regex(pattern, options));
                }
            }
            processController.Progress.Report(100);
        }

        public override void Destruct(IProcessController processController)
        {
            processController.Progress.Report(100);
        }
        #endregion
    }
}
