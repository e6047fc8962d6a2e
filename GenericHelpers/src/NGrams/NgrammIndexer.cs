using System.Collections.Generic;

namespace GenericHelpers.NGrams
{
    /// <summary>
    /// Slides a window over word positions: the k-th call to GetNext covers positions k to
    /// k + windowSize - 1 and returns every ascending combination of ngramSize positions in it.
    /// </summary>
    public class NgrammIndexer
    {
        private readonly int ngramSize;
        private readonly int windowSize;
        private int windowStart;

        public NgrammIndexer(int ngramSize, int windowSize)
        {
            this.ngramSize = ngramSize;
            this.windowSize = windowSize;
        }

        public IEnumerable<int[]> GetNext()
        {
            var result = new List<int[]>();
            // Invalid sizes give an empty list, yet the window still moves on below, so later
            // calls stay aligned with word positions.
            if (ngramSize > 0 && windowSize > 0 && ngramSize <= windowSize)
            {
                var combination = new int[ngramSize];
                for (var i = 0; i < ngramSize; i++)
                {
                    combination[i] = i;
                }
                while (true)
                {
                    var ngram = new int[ngramSize];
                    for (var i = 0; i < ngramSize; i++)
                    {
                        ngram[i] = windowStart + combination[i];
                    }
                    result.Add(ngram);

                    // next combination in lexicographic order
                    var pos = ngramSize - 1;
                    // Slot pos peaks at windowSize - ngramSize + pos. With ngramSize 2 and
                    // windowSize 4, slot 0 stops at 2 and slot 1 at 3, giving 6 combinations.
                    while (pos >= 0 && combination[pos] == windowSize - ngramSize + pos)
                    {
                        pos--;
                    }
                    if (pos < 0)
                    {
                        break;
                    }
                    combination[pos]++;
                    for (var i = pos + 1; i < ngramSize; i++)
                    {
                        // Later slots restart just above their left neighbour.
                        combination[i] = combination[i - 1] + 1;
                    }
                }
            }
            windowStart++;
            return result;
        }
    }
}
