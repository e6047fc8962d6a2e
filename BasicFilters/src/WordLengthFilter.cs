using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using System.Globalization;

using DalreVia.Plugins;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;

namespace BasicFilters
{
    /// <summary>
    /// Filters will only be called for words of a particular length.
    /// </summary>
    public class WordLengthFilter : FilterBase, IStringFilter, IInstanceParametrization, IBaseParametrization
    {
        readonly Guid typeId = new Guid("A16D1E83-CEF4-4c62-9BF8-257A3E761F3B");
        public override Guid TypeId
        {
            get { return typeId; }
        }

        int maxWordLength = -1;

        /// <summary>
        /// Defines the maximum word length that will be processed by this filter.  If the filter is within the range
        /// (min to max inclusive), the filter will be used.  To skip filtering based on maximum number, set the 
        /// maximum word length to -1.
        /// </summary>
        public int MaxWordLength
        {
            get { return maxWordLength; }
            set { maxWordLength = value; }
        }

        int minWordLength = -1;

        /// <summary>
        /// Defines the minimum word length that will be processed by this filter.  If the filter is within the range
        /// (min to max inclusize), the filter will be used.  To skip filtering based on minimum number, set the
        /// minimum word length to -1.
        /// </summary>
        public int MinWordLength
        {
            get { return minWordLength; }
            set { minWordLength = value; }
        }

        public override string Title
        {
            get { return Properties.Resources.WordLengthFilter_Word_Length_Filter; }
        }

        public override string Description
        {
            get { return Properties.Resources.WordLengthFilter_Removes_words_that_exceed_or_fall_short_of_a_certain_length_; }
        }

        public string Parameters
        {
            get 
            {
                // Min then max, tab-separated and culture-invariant, so the setter below reads it
                // back on any locale, e.g. "3\t10".
                return String.Join("\t", new string[]
                    {
                        MinWordLength.ToString(CultureInfo.InvariantCulture),
                        MaxWordLength.ToString(CultureInfo.InvariantCulture)
                    });
            }
            set
            {
                // Null or empty text resets both limits to -1, turning the filter off.
                if (String.IsNullOrEmpty(value))
                {
                    MinWordLength = -1;
                    MaxWordLength = -1;
                    return;
                }

                string[] split = value.Split('\t');
                // Input with no tab makes split[1] throw; non-numeric parts throw from Convert.
                MinWordLength = Convert.ToInt32(split[0]);
                MaxWordLength = Convert.ToInt32(split[1]);
            }
        }

        public string[] FormattedParameters
        {
            get
            {
                if (MinWordLength == -1)
                {
                    if (MaxWordLength == -1)
                    {
                        return new string[] { Properties.Resources.WordLengthFilter_No_words_are_removed_ };
                    }
                    else
                    {
                        return new string[] { String.Format(Properties.Resources.WordLengthFilter_Removes_words_with_more_than__X__characters_, MaxWordLength) };
                    }
                }
                else
                {
                    if (MaxWordLength == -1)
                    {
                        return new string[] { String.Format(Properties.Resources.WordLengthFilter_Removes_words_with_less_than__X__characters_, MinWordLength) };
                    }

                    return new string[] { String.Format(Properties.Resources.WordLengthFilter_Removes_words_with_less_than__X__characters_or_more_than__Y__characters_, MinWordLength, MaxWordLength) };
                }
            }
        }


        public bool Configure(IProject project)
        {
            using ( WordLengthFilterConfig dlg = new WordLengthFilterConfig() )
            {
                dlg.MinWordLength = MinWordLength;
                dlg.MaxWordLength = MaxWordLength;

                // Cancelling leaves both limits unchanged and reports no change.
                if ( dlg.ShowDialog() != DialogResult.OK )
                {
                    return false;
                }

                // Persist the settings
                MinWordLength = dlg.MinWordLength;
                MaxWordLength = dlg.MaxWordLength;

            }

            return true;
        }

        public string Filter(string value)
        {
            return Filter(value, String.Empty);
        }

        public string Filter(string value, string documentTitle)
        {
            if (value == null)
            {
                return null;
            }

            // A maximum of 0 allows no word at all, so the whole text is cleared without running a
            // regex.
            if (value.Length == 0 || maxWordLength == 0)
            {
                return string.Empty;
            }

            string value2 = value;

            // A minimum of 0 or 1 removes nothing, and {1,0} would not be a valid quantifier, so
            // this pass runs only above 1.
            if (minWordLength > 1)
            {
                // Words of 1 to min-1 word characters go, with trailing whitespace; min 4 builds
                // \b\w{1,3}\b\s*.
                value2 = Regex.Replace(value2, @"\b\w{1," + (minWordLength - 1).ToString() + @"}\b\s*", string.Empty, RegexOptions.IgnoreCase);
            }

            // The short-word pass runs first, so this one sees the already shortened text.
            if (maxWordLength > -1)
            {
                // Words of max+1 or more characters go; max 10 builds \b\w{11,}\b\s*.
                value2 = Regex.Replace(value2, @"\b\w{" + (maxWordLength + 1).ToString() + @",}\b\s*", string.Empty, RegexOptions.IgnoreCase);
            }

            return value2;
        }

        public override void Initialize(IProcessController processController)
        {
            // Nothing to prepare or release, so progress jumps straight to complete.
            processController.Progress.Report(100);
        }

        public override void Destruct(IProcessController processController)
        {
            processController.Progress.Report(100);
        }
    }
}
