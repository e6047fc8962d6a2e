#region using directives

using System.Collections.Generic;
using GenericHelpers;

#endregion

namespace FlexNGrams {
    /// <summary>
    /// Plain settings holder with no validation: ranges and combinations are only checked, if at
    /// all, by the code that reads them.
    /// </summary>
    public class FlexNGramsConfiguration {
        /// <summary>
        ///     FlexWin: g_methode == 0 ? A : g_methode == 1 ? B and C
        /// </summary>
        public enum LinkageTypes {
            /// <summary>
            /// The numeric values are fixed explicitly, so reordering members does not change the
            /// value each name maps to.
            /// </summary>
            [HumanReadable("Complete Linkage A")] CompleteLinkageA = 0,
            [HumanReadable("Complete Linkage B And C")] CompleteLinkageBC = 1,
            [HumanReadable("Reduced Linkage")] ReducedLinkage = 2,
            [HumanReadable("Wedding Linkage" )] WeddingLinkage =3,
            [HumanReadable("Integer Linkage")] IntegerLinkage=4,
            [HumanReadable("Bound Integer Linkage")] BoundIntegerLinkage = 5
        }

        /// <summary>
        ///     FlexWin: w_Alpha
        /// </summary>
        public LinkageTypes MyLinkageType { get; set; }

        /// <summary>
        /// Extra parameter for the chosen linkage type; which types read it is decided by the
        /// consumer, not here.
        /// </summary>
        public decimal AdditionalValueLinkageType { get; set; }

        /// <summary>
        ///     FlexWin: w_Beta
        /// </summary>
        public enum SimilarityCoefficients {
            [HumanReadable("Jaccard")] Jaccard = 0,
            [HumanReadable("Sorensen")] Sorensen = 1,
            [HumanReadable("Sokal and Sneath 2")] SokalAndSneath2 = 2,
            [HumanReadable("Kulczynski 1")] Kulczynski1 = 3,
            [HumanReadable("Kulczynski 2")] Kulczynski2 = 4,
            [HumanReadable("Cosine")] Cosine = 5,
            [HumanReadable("Inclusion")] Inclusion = 6,
            [HumanReadable("Anchor Inclusion")] AnchorInclusion = 7,
            [HumanReadable("DSS Jaccard")] DssJaccard = 8,
            [HumanReadable("DSS Inclusion")] DssInclusion = 9,
            [HumanReadable("DSS Inclusion Extreme")] DssInclusionEx = 10,
            [HumanReadable("DSS Gamma-Inclusion")] DssGammaInclusion = 11,

            /// <summary>
            /// CijOnly sits apart from the named coefficients; OnlyCalculateDiagonalValues limits
            /// how many Cij values are computed.
            /// </summary>
            [HumanReadable("Cij")] CijOnly = 12
        }

        public SimilarityCoefficients MySimilarityCoefficient { get; set; }

        /// <summary>
        /// Extra parameter for the chosen similarity coefficient, interpreted per coefficient by
        /// the consumer.
        /// </summary>
        public decimal AdditionalValueSimilarityCoefficient { get; set; }

        /// <summary>
        ///     Filename of the language filter file. The filter can be used to remove stop word from the documents before
        ///     calculating, e.g., the similarities.
        /// </summary>
        public string FilterFileName { get; set; }

        /// <summary>
        ///     Maximum costs for the similarity measures that are lower than the
        ///     given percentile. This constraints the Levenshtein algorithm.
        /// </summary>
        public int LevenshteinMaximumCosts { get; set; }


        /// <summary>
        ///     If null, Levenshtein is not used, else its value is true (only Levenshtein used)
        ///     or false (intersection of N-grams with Levenshtein).
        /// </summary>
        public bool? UseLevenshtein { get; set; }

        /// <summary>
        /// Percentile threshold for the similarity calculation, kept beside an absolute threshold;
        /// both are stored independently.
        /// </summary>
        public int SimilarityCalculationThresholdPercentile { get; set; }

        public bool PrintPercentileBeforeEvaluation { get; set; }

        public decimal SimilarityCalculationThresholdAbsoluteValue { get; set; }

        /// <summary>
        ///     If true (default), cij is only calculated for as much
        ///     documents as there are in the corpus (cij is based on ngrams and
        ///     thus decoupled from the grouping of the results), i.e., Cij only for diagonal values of
        ///     a Golden set that has as much groups as there are documents.
        /// </summary>
        public bool OnlyCalculateDiagonalValues { get; set; }


        /// <summary>
        ///     User comments that are assigned to the FlexNGrams result
        ///     and can be displayed in the FlexNGrams tree in the GUI.
        /// </summary>
        public string UserComments { get; set; }

        public GenericHelpers.SynonymFilter.SynonymFilterModality MySynonymFilterModality { get; set; }

        /// <summary>
        ///     If set to other than 0, words with lengths below this threshold are deleted.
        /// </summary>
        public int MinWordLength { get; set; }

        /// <summary>
        /// Public field rather than property, unlike most members here, so binding or serialization
        /// that only sees properties will skip it.
        /// </summary>
        public bool UseNGramFiltering;

        /// <summary>
        /// Public field that starts as null; readers must handle a null list as well as an empty
        /// one.
        /// </summary>
        public List<GenericHelpers.TextFilter.TextFilterConfig> TextFilterConfigs;

        public int WindowSize { get; set; }

        /// <summary>
        /// The n-gram size and the four per-document and per-corpus limits below are stored as
        /// given, with no min-not-above-max check here.
        /// </summary>
        public int NgrammSize { get; set; }

        public int MinNPerDocument { get; set; }

        public int MaxNPerDocument { get; set; }

        public int MinInNDocuments { get; set; }

        public int MaxInNDocuments { get; set; }

        /// <summary>
        /// Filter out repeating N-Grams
        /// </summary>
        public bool DeleteNGramRecurrences;
    }
}
