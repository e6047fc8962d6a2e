/*
 * Registers with the host plugin framework as a one-to-one file converter for USPTO documents
 * stored as HTML. It supplies a fixed type id plus localized titles, descriptions and a file
 * filter from resources. Conversion turns off progress reporting and hands the file name and
 * target document to UsptoDocumentBuilder.ReadFromHtml, passing its success flag straight back.
 */
using System;
using System.Collections.Generic;
using DalreVia.Plugins;
using DalreVia.Plugins.Converters;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Progress;
using UsptoDocumentFileConverter.Properties;

namespace UsptoDocumentFileConverter
{
    public class UsptoDocumentFileConverter : PluginBase, IFileConverter
    {
        /// <summary>
        /// A constant, so TypeId reports the same identity from every instance of this converter.
        /// </summary>
        private readonly Guid guid = new Guid("F89634A4-87FC-4d20-B30F-A831CED34C0D");

        public override Guid TypeId => guid;

        /// <summary>
        /// Reports a one-to-one converter, meaning each call turns one file into one document
        /// through the first Convert overload.
        /// </summary>
        public bool OneToManyConverter => false;

        public string SourceDescription => Resources.USPTODocumentFileConverter_USPTO_Document__File_Selection_;

        public string Filter => Resources.USPTODocumentFileConverter_HTML_Documents___htm_;

        public string ToolTipInfo => String.Empty;

        public override string Title => Resources.USPTODocumentFileConverter_USPTO_Document_Conversion__File_Selection_;

        public override string Description => Resources.USPTODocumentFileConverter_Conversion_of_USPTO_Documents;

        public string LastFolderSource { get; set; }

        public bool Convert(string fileName, IDocument builder, IProcessController processController)
        {
            // Progress is disabled before reading starts, so the reader runs without a progress
            // display from this controller.
            processController.Progress.Disable();
            return UsptoDocumentBuilder.ReadFromHtml(processController, builder, fileName, true);
        }
        
        public bool Convert(string fileName, out List<IDocument> builder, IProcessController processController)
        {
            throw new NotImplementedException();
        }
    }
}
