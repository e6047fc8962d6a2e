using System.Collections.Generic;
using GenericHelpers.SynonymFilter;

namespace BasicFilters
{
    /// <summary>
    /// Settings of the search and replace filter, stored through XmlSerializer. A new configuration
    /// replaces whole words and starts with an empty filter list.
    /// </summary>
    public class SearchAndReplaceFilterConfiguration
    {
        public SearchAndReplaceFilterConfiguration()
        {
            MySynonymFilterModality = SynonymFilterModality.StringReplaceWithWordBoundaries;
            FilterList = new List<string>();
            DebugDirectory = string.Empty;
        }

        public SynonymFilterModality MySynonymFilterModality { get; set; }

        /// <summary>
        /// Lines of the form "canonical=alternative1=alternative2".
        /// </summary>
        public List<string> FilterList { get; set; }

        public bool EnableDebugOutput { get; set; }

        public string DebugDirectory { get; set; }

        public bool TitleFirst { get; set; }

        public bool DateFirst { get; set; }

        public bool EnableWordKillerFeature { get; set; }
    }
}
