/*
 * Keeps a two-way lookup between US state postal codes and state names in one dictionary: each
 * code maps to a title-case name, and each upper-case name maps back to its code. GetUsStateCode
 * reads that dictionary, so the same call turns a code into a name or an upper-case name into a
 * code, and gives an empty string for anything else.
 */
using System.Collections.Generic;

namespace UsptoDocumentFileConverter
{
    public static class UsStates
    {
        /// <summary>
        /// Returns the dictionary value for the key, or an empty string instead of throwing
        /// KeyNotFoundException when the key is absent. For example, "TX" gives "Texas" and "TEXAS"
        /// gives "TX", but "Texas" gives an empty string because the dictionary uses the default
        /// case-sensitive comparer.
        /// </summary>
        private static string GetUsStateCode(string key)
        {
            // ContainsKey throws ArgumentNullException for a null key, so a null key does not get
            // the empty-string result.
            if (States.ContainsKey(key))
            {
                return States[key];
            }

            return string.Empty;
        }

        /// <summary>
        /// Entries come in pairs, code to name and upper-case name to code. Codes are two letters
        /// and names are longer, so the two directions never share a key. Every key must be unique,
        /// or the collection initializer throws when the type is first used. Name lookups must be
        /// upper-cased first to match.
        /// </summary>
        public static readonly Dictionary<string, string> States = new Dictionary<string, string>()
        {
            { "AL", "Alabama" },      { "ALABAMA", "AL" },
            { "AK", "Alaska" },      { "ALASKA", "AK" },
            { "AZ", "Arizona" },      { "ARIZONA", "AZ" },
            { "AR", "Arkansas" },      { "ARKANSAS", "AR" },
            { "CA", "California" },      { "CALIFORNIA", "CA" },
            { "CO", "Colorado" },      { "COLORADO", "CO" },
            { "CT", "Connecticut" }, { "CONNECTICUT", "CT" },
            { "DE", "Delaware" },      { "DELAWARE", "DE" },
            { "DC", "District of Columbia" },      { "DISTRICT OF COLUMBIA", "DC" },
            { "FL", "Florida" },      { "FLORIDA", "FL" },
            { "GA", "Georgia" },      { "GEORGIA", "GA" },
            { "HI", "Hawaii" },      { "HAWAII", "HI" },
            { "ID", "Idaho" },      { "IDAHO", "ID" },
            { "IL", "Illinois" },      { "ILLINOIS", "IL" },
            { "IN", "Indiana" },      { "INDIANA", "IN" },
            { "IA", "Iowa" },      { "IOWA", "IA" },
            { "KS", "Kansas" },      { "KANSAS", "KS" },
            { "KY", "Kentucky" },      { "KENTUCKY", "KY" },
            { "LA", "Louisiana" },      { "LOUISIANA", "LA" },
            { "ME", "Maine" },      { "MAINE", "ME" },
            { "MD", "Maryland" },      { "MARYLAND", "MD" },
            { "MA", "Massachusetts" },      { "MASSACHUSETTS", "MA" },
            { "MI", "Michigan" },      { "MICHIGAN", "MI" },
            { "MN", "Minnesota" },      { "MINNESOTA", "MN" },
            { "MS", "Mississippi" },      { "MISSISSIPPI", "MS" },
            { "MO", "Missouri" },      { "MISSOURI", "MO" },
            { "MT", "Montana" },      { "MONTANA", "MT" },
            { "NE", "Nebraska" },      { "NEBRASKA", "NE" },
            { "NV", "Nevada" },      { "NEVADA", "NV" },
            { "NH", "New Hampshire" }, { "NEW HAMPSHIRE", "NH" },
            { "NJ", "New Jersey" },      { "NEW JERSEY", "NJ" },
            { "NM", "New Mexico" },      { "NEW MEXICO", "NM" },
            { "NY", "New York" },      { "NEW YORK", "NY" },
            { "NC", "North Carolina" }, { "NORTH CAROLINA", "NC" },
            { "ND", "North Dakota" },      { "NORTH DAKOTA", "ND" },
            { "OH", "Ohio" },      { "OHIO", "OH" },
            { "OK", "Oklahoma" },      { "OKLAHOMA", "OK" },
            { "OR", "Oregon" },      { "OREGON", "OR" },
            { "PA", "Pennsylvania" }, { "PENNSYLVANIA", "PA" },
            { "RI", "Rhode Island" },      { "RHODE ISLAND","RI" },
            { "SC", "South Carolina" }, { "SOUTH CAROLINA", "SC" },
            { "SD", "South Dakota" }, { "SOUTH DAKOTA", "SD" },
            { "TN", "Tennessee" },      { "TENNESSEE", "TN" },
            { "TX", "Texas" },      { "TEXAS", "TX" },
            { "UT", "Utah" },      { "UTAH", "UT" },
            { "VT", "Vermont" },      { "VERMONT", "VT" },
            { "VA", "Virginia" },      { "VIRGINIA", "VA" },
            { "WA", "Washington" },      { "WASHINGTON", "WA" },
            { "WV", "West Virginia" }, { "WEST VIRGINIA", "WV" },
            { "WI", "Wisconsin" },      { "WISCONSIN", "WI" },
            { "WY", "Wyoming" },      { "WYOMING", "WY" }
        };
    }
}
