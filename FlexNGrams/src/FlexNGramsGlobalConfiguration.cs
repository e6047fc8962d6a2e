/*
 * Holds boolean switches for verbose output, caching, cache compression and n-gram dumping. Every
 * switch starts false because the parameterless constructor sets nothing.
 */
namespace FlexNGrams
{
    /// <summary>
    /// Global Configuration class for this assembly.

    /// </summary>
    public class FlexNGramsGlobalConfiguration
    {
        public bool VerboseOutput { get; set; }
        public bool DisableCache { get; set; }
        public bool DisableFlexNGramObjectCache { get; set; }
        public bool DumpNGrams { get; set; }
        public bool DumpNGramsAddDocumentTitleColumn { get; set; }
        public bool DumpNGramCorpus { get; set; }
        public bool CompressCache { get; set; }
        /// <summary>
        /// Empty, so callers set each switch through its property setter.
        /// </summary>
        public FlexNGramsGlobalConfiguration()
        {

        }
    }
}
