/*
 * Holds one run's settings as plain data: each member is a public get/set auto-property except
 * BlackOrWhitelist, which is a public field. The class has no constructor, initializers or checks,
 * so it never validates values or keeps related members consistent. The Serializable attribute
 * marks it for .NET runtime serialization.
 */
using System;

namespace TermDocumentMatrixEvaluator
{
    [Serializable]
    public class TermDocumentMatrixEvaluatorConfiguration
    {
        /// <summary>
        /// With no initializers, a new instance has null strings, 0 for every int and false for
        /// every bool until the caller sets them.
        /// </summary>
        public string UserComments { get; set; }
        public int MinWordLength { get; set; }
        public int WindowSize { get; set; }
        public int NgramSize { get; set; }
        public string DocumentLocation { get; set; }
        public string SelectedTabName { get; set; }
        public bool ExportCsv { get; set; }
        public bool ExportExcel { get; set; }
        public bool ExportSqliteDb { get; set; }
        public bool ExportSpecial { get; set; }
        public bool WriteZeros { get; set; }
        public bool AllowCapitalLetters { get; set; }
        public bool RelativeValues { get; set; }
        public bool PutTermInQuotationMarks { get; set; }
        public bool ChopUsptoTitles { get; set; }
        /// <summary>
        /// Nothing links MinDocumentsContainTerm to MaxDocumentsContainTerm; on a new instance both
        /// are 0, and no code here stops Min from exceeding Max.
        /// </summary>
        public int MinDocumentsContainTerm { get; set; }
        public int MaxDocumentsContainTerm { get; set; }
        public int MinAbsoluteTermFrequency { get; set; }
        public int MaxAbsoluteTermFrequency { get; set; }
        public bool ForceSerialProcessing { get; set; }
        public bool WordBoundaries { get; set; }
        public bool IgnoreCase { get; set; }
        public bool RegEx { get; set; }
        public bool ExactMatch { get; set; }
        public bool EnhancedExactMatch { get; set; }
        public bool UseBlackOrWhitelist { get; set; }
        public bool UseBlacklist { get; set; }
        public bool UseWhitelist { get; set; }
        /// <summary>
        /// As a field rather than a property, BlackOrWhitelist starts null, and nothing here
        /// allocates it.
        /// </summary>
        public string[] BlackOrWhitelist;
        public bool SkipNGramsWithSameTerms { get; set; }
        public bool SkipNGramsWithMinOneDuplicateTerm { get; set; }
        public bool SkipNGramsWithAllEqualTerms { get; set; }
        public bool ExportTermFrequencyColumn { get; set; }
        public bool SortByTermFrequencyColumn { get; set; }
        /// <summary>
        /// These sort flags are independent bools, so nothing here stops both AZ and ZA from being
        /// true at once.
        /// </summary>
        public bool SortByTermFrequencyColumnAZ { get; set; }
        public bool SortByTermFrequencyColumnZA { get; set; }
        public bool GroupByDate { get; set; }
        public bool GroupByDateYearsOnly { get; set; }
        public bool Tfidf { get; set; }
        public bool TfidfWithoutDocumentColumns { get; set; }
        public bool ExcelUseFormulas { get; set; }
        public bool ExcelPutTermInQuotationMarks { get; set; }
        public bool ExcelChopUsptoTitles { get; set; }
        public bool NGramsChopUsptoTitles { get; set; }
        public bool ExcelSortByTermFrequencyColumn { get; set; }
        public bool ExcelSortByTermFrequencyColumnAz { get; set; }
        public bool ExcelSortByTermFrequencyColumnZa { get; set; }
    }
}
