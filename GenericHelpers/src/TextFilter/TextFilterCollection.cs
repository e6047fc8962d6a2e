/*
 * Holds a set of filter configurations as a public, changeable list.
 */
using System.Collections.Generic;

namespace GenericHelpers.TextFilter
{
    public class TextFilterCollection
    {
        public List<TextFilterConfig> TextFilters = new List<TextFilterConfig>();
    }
}
