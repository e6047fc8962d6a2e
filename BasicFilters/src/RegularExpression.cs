namespace BasicFilters
{
    using System;
    using System.Text.RegularExpressions;

    using System.Windows.Forms;
    using BasicFilters.Properties;

    /// <summary>
    /// Single regular expression
    /// </summary>
    public class RegularExpression
    {
        /// <summary>
        /// Flags are tested bit by bit, so Invert and IgnoreCase can be combined.
        /// </summary>
        public RegularExpressionOptions Options;

        /// <summary>
        /// The matching regular expression
        /// </summary>
        public String Pattern;

        /// <summary>
        /// A normalized string representation of the regular expression, which includes the regular expression options as well as the pattern
        /// This method is NOT INTENDED FOR SERIALIZATION (i.e. whereever the string will be stored or sent across network or other process boundaries);
        /// this method is INTENDED FOR PRESENTATION TO A USER.
        /// </summary>
        /// <returns>string representation of the regular expression, including options</returns>
        public override string ToString()
        {
            // The inverted suffix comes from resources and only labels the text shown to the user.
            // The pattern itself is unchanged.
            if ((Options & RegularExpressionOptions.Invert) != 0)
            {
                return Pattern + Resources.RegularExpression___inverted_;
            }
            return Pattern;
        }

        /// <summary>
        /// Match this regular expression against a word
        /// </summary>
        /// <param name="input">the word to match</param>
        /// <returns>true if input matches</returns>
        public bool Match(string input)
        {
            bool Invert = (Options & RegularExpressionOptions.Invert) != 0;
            RegexOptions ReOptions = RegexOptions.None;
            if ((Options & RegularExpressionOptions.IgnoreCase) != 0)
            {
                ReOptions = ReOptions | RegexOptions.IgnoreCase;
            }
            // The pattern is not anchored, so a match anywhere in the word counts unless the
            // pattern adds ^ and $. A null input or pattern throws instead of returning false.
            Match Match = Regex.Match(input, Pattern, ReOptions);
            // XOR with Invert flips the result, so an inverted pattern returns true exactly when
            // the word does not match.
            return Match.Success ^ Invert;
        }
    }
}
