/*
 * Plain data holder with no behavior: a list of filter strings, five boolean options and a scope
 * value.
 */
namespace BasicFilters
{
    public class WordKillerFilterConfiguration
    {
        public string[] FilterList;
        public bool WordBoundaries;
        public bool IgnoreCase;
        public bool RegEx;
        public bool IgnorePatternWhitespace;
        public bool UseFasterMethod;
        public WordKillerFilterConfig.Scope FilterScope;
    }
}
