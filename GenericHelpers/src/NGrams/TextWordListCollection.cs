using System.Collections.Generic;

namespace GenericHelpers.NGrams
{
    /// <summary>
    /// The words of a text in order: maximal runs of letters or digits, those shorter than the
    /// minimum word length dropped.
    /// </summary>
    public class TextWordListCollection
    {
        private readonly List<string> words = new List<string>();

        public TextWordListCollection(string text, int minWordLength)
        {
            if (text == null)
            {
                return;
            }
            var start = -1;
            for (var i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && char.IsLetterOrDigit(text[i]))
                {
                    if (start < 0) start = i;
                }
                else if (start >= 0)
                {
                    if (i - start >= minWordLength)
                    {
                        words.Add(text.Substring(start, i - start));
                    }
                    start = -1;
                }
            }
        }

        public int Count
        {
            get { return words.Count; }
        }

        /// <summary>
        /// A new array with the words at the given positions.
        /// </summary>
        public string[] Get(int[] indexes)
        {
            var result = new string[indexes.Length];
            for (var i = 0; i < indexes.Length; i++)
            {
                result[i] = words[indexes[i]];
            }
            return result;
        }
    }
}
