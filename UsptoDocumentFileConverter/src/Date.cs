/*
 * Wraps an optional DateTime; its text form, year-month-day or an empty string when unset, is also
 * the basis for equality and hashing.
 */
using System;

namespace UsptoDocumentFileConverter
{
    [Serializable]
    public class Date
    {
        /// <summary>
        /// Stays null after the implicit parameterless constructor, or after FromString with null
        /// or empty text, and then renders as an empty string.
        /// </summary>
        private DateTime? value;

        public static Date Parse(string value)
        {
            return new Date()
            {
                value = DateTime.Parse(value)
            };
        }

        public static bool TryParse(string value, out Date date)
        {
            date = null;
            DateTime inner;
            if (!DateTime.TryParse(value, out inner))
            {
                return false;
            }
            date = new Date();
            date.value = inner;
            return true;
        }

        public void FromString(string value)
        {
            if (value == null || value.Length==0)
            {
                this.value = null;
                return;
            }
            this.value = DateTime.Parse(value);
        }

        public override string ToString()
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }
            return value.Value.ToString("yyyy-MM-dd");
        }


        /// <summary>
        /// Comparison uses only the rendered day, so values parsed from "2019-03-05 14:00" and
        /// "2019-03-05" are equal, and two unset Dates are equal too.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Date)
            {
                return (obj as Date).ToString().Equals(this.ToString());
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

    }
}
