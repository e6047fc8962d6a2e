namespace GenericHelpers.SynonymFilter
{
    /// <summary>
    /// How SynonymFilter.Replace applies its entries. Names sharing a value are aliases used by
    /// different callers; the first name of each value is the one written to XML.
    /// </summary>
    public enum SynonymFilterModality
    {
        nA = 0,
        off = 1,
        the_longest_per_synset = 2,
        filter_only_synonyms = 3,
        only_the_longest_per_synset = 4,
        /// <summary>The whole text must equal a key.</summary>
        SimpleFilter = 5,
        /// <summary>Substring replacement ignoring case.</summary>
        StringReplace = 6,
        FilterWithinSentencesCaseInsensitive = StringReplace,
        /// <summary>Substring replacement, ordinal.</summary>
        StringReplaceCaseSensitive = 7,
        FilterWithinSentencesCaseSensitive = StringReplaceCaseSensitive,
        /// <summary>Replacement on word boundaries.</summary>
        StringReplaceWithWordBoundaries = 8,
        StringReplaceWordBoundaries = StringReplaceWithWordBoundaries,
        FilterWholeSentences = StringReplaceWithWordBoundaries,
        /// <summary>Keys are regular expressions.</summary>
        RegEx = 9,
        Regex = RegEx,
        FilterRegularExpressions = RegEx
    }
}
