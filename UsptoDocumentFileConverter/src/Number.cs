/*
 * Wraps a non-empty, whitespace-trimmed identifier string. The constructor, Parse, TryParse and
 * FromString all go through the same trim-and-check step, and equality and hashing use that exact
 * text.
 */
using System;

namespace UsptoDocumentFileConverter
{
    [Serializable]
    public class Number
    {
        /// <summary>
        /// Writing this public field directly skips the trim and empty check done by Assign.
        /// </summary>
        public string value;

        public Number(string number)
        {
            Assign(number);
        }

        protected string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }


        private void Assign(string number)
        {
            // Only the listed whitespace and control characters are stripped, and only from both
            // ends; inner spaces and commas remain, so "3,956,489" and "3956489" compare unequal.
            value = number.Trim(' ', '\n', '\a', '\t', '\v', '\f', '\r');
            if (value.Length == 0)
            {
                throw new FormatException(Properties.Resources.Number_Assign_Invalid__empty__number);
            }
        }

        public override string ToString()
        {
            return value;
        }


        public void FromString(string value)
        {
            Assign(value);
        }


        public static Number Parse(string number)
        {
            return new Number(number);
        }

        /// <summary>
        /// Any exception is caught, including the NullReferenceException from trimming a null
        /// string, so null or blank input yields false and a null result.
        /// </summary>
        public static bool TryParse(string number, out Number result)
        {
            try
            {
                result = new Number(number);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is Number)
            {
                return (obj as Number).ToString().Equals(this.ToString());
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

    }
}
