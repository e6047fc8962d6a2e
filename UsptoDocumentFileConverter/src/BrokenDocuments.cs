/*
 * Holds three fixed lookup sets of document numbers, which the static constructor fills once
 * before any member of the class is first used. Callers can test a number with Contains to see
 * whether its abstract, claims or specification section should be treated as absent. Keys are
 * stored in two text forms: comma-grouped seven-digit numbers and eleven-digit numbers without
 * punctuation. Lookups use the default ordinal, case-sensitive string comparison, so a caller must
 * pass the number in exactly the stored form.
 */
using System.Collections.Generic;

namespace UsptoDocumentFileConverter
{
    public static class BrokenDocuments
    {
        /// <summary>
        /// Readonly only fixes the reference; the set contents stay open to Add and Remove by any
        /// caller.
        /// </summary>
        public static readonly HashSet<string> MissingAbstractHashSet;
        public static readonly HashSet<string> MissingSpecificationHashSet;
        public static readonly HashSet<string> MissingClaimsHashSet;

        static BrokenDocuments()
        {
            MissingAbstractHashSet = new HashSet<string>();
            MissingAbstractHashSet.Add("3,956,489");
            MissingAbstractHashSet.Add("3,956,510");
            MissingAbstractHashSet.Add("5,369,929");
            MissingAbstractHashSet.Add("5,426,032");
            MissingAbstractHashSet.Add("5,865,011");
            MissingAbstractHashSet.Add("7,450,594");
            MissingAbstractHashSet.Add("20040019475");

            // The three sets are independent: 5,369,929 is listed in all three, while 7,018,063 is
            // in the claims and specification sets only.
            MissingClaimsHashSet = new HashSet<string>();

            MissingClaimsHashSet.Add("5,369,929");
            MissingClaimsHashSet.Add("5,426,032");
            MissingClaimsHashSet.Add("5,865,011");
            MissingClaimsHashSet.Add("7,018,063");
            MissingClaimsHashSet.Add("7,106,404");
            MissingClaimsHashSet.Add("7,138,144");
            MissingClaimsHashSet.Add("7,165,867");
            MissingClaimsHashSet.Add("7,450,594");
            MissingClaimsHashSet.Add("9,203,554");
            MissingClaimsHashSet.Add("9,326,051");
            MissingClaimsHashSet.Add("20120321743");
            MissingClaimsHashSet.Add("20140377996");
            MissingClaimsHashSet.Add("20170091407");
            MissingClaimsHashSet.Add("20170199205");
            MissingClaimsHashSet.Add("20180089977");
            MissingClaimsHashSet.Add("20190202231");
            MissingClaimsHashSet.Add("20070017047");

            // A lookup of "5369929" would miss here, since only the comma-grouped spelling is
            // stored.
            MissingSpecificationHashSet = new HashSet<string>();
            MissingSpecificationHashSet.Add("3,936,122");
            MissingSpecificationHashSet.Add("3,945,838");
            MissingSpecificationHashSet.Add("4,023,064");
            MissingSpecificationHashSet.Add("4,031,304");
            MissingSpecificationHashSet.Add("4,050,915");
            MissingSpecificationHashSet.Add("4,062,854");
            MissingSpecificationHashSet.Add("4,094,904");
            MissingSpecificationHashSet.Add("4,136,136");
            MissingSpecificationHashSet.Add("4,468,297");
            MissingSpecificationHashSet.Add("4,468,980");
            MissingSpecificationHashSet.Add("4,779,463");
            MissingSpecificationHashSet.Add("4,851,124");
            MissingSpecificationHashSet.Add("5,102,873");
            MissingSpecificationHashSet.Add("5,369,929");
            MissingSpecificationHashSet.Add("5,426,032");
            MissingSpecificationHashSet.Add("5,865,011");
            MissingSpecificationHashSet.Add("7,018,063");
            MissingSpecificationHashSet.Add("7,106,404");
            MissingSpecificationHashSet.Add("7,138,144");
            MissingSpecificationHashSet.Add("7,165,867");
            MissingSpecificationHashSet.Add("7,450,594");
            MissingSpecificationHashSet.Add("9,203,554");
            MissingSpecificationHashSet.Add("9,326,051");
            MissingSpecificationHashSet.Add("9,739,027");
            MissingSpecificationHashSet.Add("20090096262");
            MissingSpecificationHashSet.Add("20190159585");
        }


    }
}
