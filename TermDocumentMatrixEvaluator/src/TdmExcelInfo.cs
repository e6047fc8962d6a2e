/*
 * Plain data holder with two public int counts and three int-keyed dictionaries, created empty
 * with each object, for entropy, weighted entropy and term-count values.
 */
using System.Collections.Generic;

namespace TermDocumentMatrixEvaluator
{
    public class TdmExcelInfo
    {
        public int Tf, Df;
        public Dictionary<int, double> EntropyValueInDocumentDictionary = new Dictionary<int, double>();
        public Dictionary<int, double> WeightedEntropyValueInDocumentDictionary = new Dictionary<int, double>();
        public Dictionary<int, int> TermCountInDocumentDictionary = new Dictionary<int, int>();
    }
}
