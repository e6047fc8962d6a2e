namespace DocumentWriterFilter
{
    /// <summary>
    /// Settings of the document writer filter, stored through XmlSerializer.
    /// </summary>
    public class DocumentWriterFilterConfiguration
    {
        /// <summary>
        /// Property names are the XML element names stored in Parameters. XmlSerializer skips
        /// unknown elements, so a renamed property loads with its default.
        /// </summary>
        public DocumentWriterOutputFormat DocumentWriterOutputFormat { get; set; }

        public bool WriteEachChapterToSeparatFile { get; set; }

        public bool OverwriteFiles { get; set; }

        public bool WriteToSingleFile { get; set; }

        public bool UpdateGuid { get; set; }

        public bool ExtendTitle { get; set; }

        public string AddToTitle { get; set; }

        public bool CsvTitleAbstractClaimsOnly { get; set; }

        public bool CsvAddDescription { get; set; }

        public string OutputFolder { get; set; }

        public string SingleFileName { get; set; }
    }
}
