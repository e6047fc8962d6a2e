/*
 * Holds the settings a part filter reads: where debug output goes and when it is on, the start and
 * stop word lists and how each is matched, which part to keep, the current job, and a default set
 * of regular expressions. It is a plain mutable holder with public fields and no logic or
 * validation, so callers set and read the values directly.
 */
namespace BasicFilters
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using System.Windows.Forms;

    public class PartFilterConfiguration
    {

        /// <summary>
        /// The path to the directory where the debug output files will be written into
        /// </summary>
        public string DebugDir
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses how StartWords entries are compared, while StopWordListMatch does the same for
        /// StopWords.
        /// </summary>
        public MatchMethod StartWordListMatch;

        public MatchMethod StopWordListMatch;

        public KeepPartNames PartToKeep;

        public FilterJob CurrentJob;

        public bool Debug;

        /// <summary>
        /// Each default entry is a Unicode general category pattern followed by a " #" note. .NET
        /// treats that note as a comment only when the pattern runs with
        /// RegexOptions.IgnorePatternWhitespace. Otherwise the space and the note text become part
        /// of what must match.
        /// </summary>
        public List<string> RegExList = new List<string> {
            @"\p{Nd}+ #Matches decimal digits such as 0-9 and their full-width equivalents",
            @"\p{Nl}+ #Matches romian letter digits, such as romian numbers",
            @"\p{Pe}+ #Matches closing punctuation such as closing brackets and braces",
            @"\p{Pc}+ #Matches the underscore or underline mark",
            @"\p{Ps}+ #Matches opening punctuation such as open brackets and braces",
            @"\p{Pi}+ #Matches initial double quotation marks",
            @"\p{Pf}+ #Matches single quotation marks and ending double quotation marks",
            @"\p{Pd}+ #Matches the dash mark",
            @"\p{Po}+ #Matches commas (,), ?, "", !, @, #, %, &, *, \, colons (:), semi-colons (;), ', and /.",
            @"\p{Sm}+ #Matches +, =, ~, |, <, and >Match",
            @"\p{Sc}+ #Matches $ and other currency symbols",
            @"\p{Sk}+ #Matches modifier symbols such as circumflex accent, grave accent, and macron",
            @"\p{So}+ #Matches other symbols, such as the copyright sign, pilcrow sign, and the degree sign"
        };

        /// <summary>
        /// Unlike RegExList, neither word list has an initializer, so both stay null until
        /// assigned.
        /// </summary>
        public List<string> StartWords;

        public List<string> StopWords;

        public Decimal MinPartsDebugTrigger;

        public bool TitleFirst;
        public bool DateFirst;

        public bool CleanAndAggregateParts;
    }
}
