using System.Collections.Generic;
using System.ComponentModel;

namespace DalreVia.Documents
{
    /// <summary>
    /// A container of meta-data values provided in the xml-files delivered by USPTO.
    /// </summary>
    public static class UsptoMetaValues
    {
        /// <summary>
        /// String values.
        /// </summary>
        [Localizable(false)]
        public static readonly HashSet<string> MetaDataValueFields = new HashSet<string>
        {
            "102Date",
            "371Date",
            "Abstract",
            "ApplDate",
            "Applicant",
            "ApplNo",
            "AssistantExaminer",
            "FamilyId",
            "FieldOfSearch",
            "GovernmentInterests",
            "InventorShort",
            "IssueDate",
            "KindCode",
            "Number",
            "ParentCaseInformation",
            "PCTFiled",
            "PCTNo",
            "PCTPubDate",
            "PCTPubNo",
            "PrimaryExaminer",
            "PriorPublication",
            "PriorPublicationDataDocumentIdentifier",
            "PriorPublicationDataPublicationDate",
            "PublicationDate",
            "SeriesCode",
            "SerialNo",
            "Title",
        };

        /// <summary>
        /// List values, i.e. values with multiple possibilities.
        /// </summary>
        [Localizable(false)]
        public static readonly HashSet<string> MetaDataListValueFields = new HashSet<string>
        {
            "Assignee",
            "AttorneyOrAgent",
            "Claims",
            "CorrespondenceNameAndAddress",
            "CurrentCooperativePatentClassifications",
            "CurrentInternationalClassifications",
            "CurrentUSClassifications",
            "ForeignApplicationData",
            "ForeignApplicationPriorityData",
            "Inventors",
            "ReferencedForeignPatentDocuments",
            "ReferencedOtherDocuments",
            "ReferencedUSPTODocuments",
            "RelatedUSPTODocuments",
            "USClassAtPublication"
        };
    }
}
