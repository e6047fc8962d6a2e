/*
 * Four public long counters of n-gram comparisons, all starting at zero.
 */
namespace FlexNGrams
{
    // For tracking and debugging.
    internal class FlexNGramsStatusObject
    {
        public long CountIj;
        public long CountIinJ;
        public long CountJinI;
        public long TotalNGramCompares;
    }
}
