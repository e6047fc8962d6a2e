namespace TermDocumentMatrixEvaluator
{
    /// <summary>
    /// Global Configuration class for this assembly.
    /// </summary>
    public class TermDocumentMatrixEvaluatorGlobalConfiguration
    {
        public bool DisableCache { get; set; }
        public bool DumpNGrams { get; set; }
        public bool DumpNGramsAddDocumentTitleColumn { get; set; }
    }
}
