/*
 * Normalizes USPTO document numbers into one display form. Construction routes the input through
 * the hiding Value property, whose setter calls Format, so the stored value is the normalized
 * text. Format leaves year-plus-serial numbers untouched and regroups other numbers as an
 * upper-cased letter prefix plus comma-grouped digits. Check validates a number against the
 * accepted patterns. Parse and TryParse are thin wrappers over the constructor.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UsptoDocumentFileConverter.Properties;

namespace UsptoDocumentFileConverter
{
    /// <summary>
    /// Correctly formatted USPTO Number
    /// </summary>
    [Serializable]
    public class UsptoNumber : Number
    {
        /// <summary>
        /// Accepted patent number shapes, each with optional thousands commas: plain digits, and
        /// the prefixes D, PP, RE, T, H, RE or RX, and AI. The letter patterns ignore case.
        /// </summary>
        private static readonly Regex[] Checkers = {
                                                       new Regex(@"^\d{1,2},?\d{3},?\d{3}$",  RegexOptions.Compiled),
                                                       new Regex(@"^D\d{3},?\d{3}$",          RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                       new Regex(@"^PP\d{2},?\d{3}$",         RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                       new Regex(@"^RE\d{2},?\d{3}$",         RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                       new Regex(@"^T\d{3},?\d{3}$",          RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                       new Regex(@"^H\d{3},?\d{3}$",          RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                       new Regex(@"^R[EX]\d{2},?\d{3}$",      RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                       new Regex(@"^AI\d{2},?\d{3}$",         RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                   };

        /// <summary>
        /// A year beginning with 20 followed by seven digits, with or without a slash, for example
        /// "2005/0123456" or "20050123456". Format returns these unchanged.
        /// </summary>
        private static readonly Regex[] SpecialCheckers = {
                                                              new Regex(@"^20\d\d/\d{7}$",      RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                              new Regex(@"^20\d\d\d{7}$",      RegexOptions.IgnoreCase | RegexOptions.Compiled),
                                                          };

        /// <summary>
        /// Default Constructor creates an empty Number
        /// </summary>
        public UsptoNumber()
            : base(String.Empty)
        {
        }

        /// <summary>
        /// Tries string parameter to parse Number
        /// </summary>
        /// <param name="number">string version of the Number</param>
        public UsptoNumber(string number)
            : base(number)
        {
            // Reassigning through the hiding Value property stores the Format result rather than
            // the raw input.
            Value = number;
        }

        protected new string Value
        {
            get { return base.Value; }
            // Every write goes through Format, so an unparsable number throws from here.
            set { base.Value = Format(value); }
        }

        /// <summary>
        /// Returns on the first matching pattern. Otherwise it throws a plain Exception rather than
        /// a UsptoException, so handlers for UsptoException do not catch it.
        /// </summary>
        protected void Check(string number)
        {
            foreach (var expression in Checkers)
            {
                if (expression.Match(number).Success)
                    return;
            }

            foreach (var expression in SpecialCheckers)
            {
                if (expression.Match(number).Success)
                    return;
            }


            throw new Exception(string.Format(Resources.USPTONumber_Invalid_USPTO_Patent_Number___X____Wrong_Format, number));
        }

        protected static string Format(string number)
        {
            foreach (var expression in SpecialCheckers)
            {
                if (expression.Match(number).Success)
                    return number;
            }

            // The prefix is whatever is left after removing digits and commas, upper-cased;
            // "d123456" gives "D". Any other characters, such as spaces, stay in the prefix.
            var prefix = Regex.Replace(number, @"[\d,]", String.Empty).ToUpperInvariant();


            // The body is all digits in order, ignoring the prefix and commas; "D123,456" gives
            // "123456".
            string body = Regex.Replace(number, @"[^\d]", String.Empty);

            int val;
            // An empty body, or more digits than an int holds (over 2147483647), throws
            // UsptoNumberUnparsableException.
            if (!int.TryParse(body, out val))
            {
                throw new UsptoNumberUnparsableException(Resources.USPTONumber_USPTO_Document_Number_could_not_be_parsed_);
            } 
            // The group pattern is chosen from the digit count. Trace: "d123456" has six digits,
            // so 123456 is formatted with "###,###" as "123,456", and the result is "D123,456".
            // Seven digits, as in "5123456", give "5,123,456".
            switch (body.Length)

            {
                case 5:
                    body = val.ToString("##,###", CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 6:
                    body = val.ToString("###,###", CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 7:
                    body = val.ToString("#,###,###", CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 8:
                    body = val.ToString("##,###,###", CultureInfo.InvariantCulture.NumberFormat);
                    break;
                default:
                    // Bodies of 1–4 or 9–10 digits are not regrouped. The whole input is returned
                    // upper-cased as is, commas included.
                    return number.ToUpperInvariant();
            }

            return prefix + body;
        }

        /// <summary>
        /// Hides the base Parse and builds through the formatting constructor; any exception from
        /// formatting propagates to the caller.
        /// </summary>
        public new static UsptoNumber Parse(string number)
        {
            return new UsptoNumber(number);
        }

        /// <summary>
        /// Catches every exception from construction, including UsptoNumberUnparsableException, and
        /// reports failure with a null result instead.
        /// </summary>
        public static bool TryParse(string number, out UsptoNumber result)
        {
            try
            {
                result = new UsptoNumber(number);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
