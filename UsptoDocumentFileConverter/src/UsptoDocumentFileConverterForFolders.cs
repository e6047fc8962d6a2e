/*
 * Exposes a single-document converter plugin to its host. A fixed identity and resource-based
 * display texts describe the plugin, and the working conversion hands one HTML file to the shared
 * builder routine.
 */
using System.Collections.Generic;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Converters;
using DalreVia.Plugins.Progress;


namespace UsptoDocumentFileConverter
{
    public class UsptoDocumentFileConverterForFolders : PluginBase, IFileConverter
    {
        /// <summary>
        /// Constant identity returned by TypeId for every instance.
        /// </summary>
        private readonly System.Guid guid = new System.Guid("C5DD403B-D129-4CC0-A545-9F73C60FF2D4");

        public override System.Guid TypeId
        {
            get
            {
                return guid;
            }
        }

        /// <summary>
        /// False, consistent with the list-producing Convert overload below, which only throws
        /// NotSupportedException.
        /// </summary>
        public bool OneToManyConverter
        {
            get
            {
                return false;
            }
        }

        public string SourceDescription { get { return Properties.Resources.USPTODocumentFileConverterForFolders_USPTO_Document__Folder_Selection_; } }
        public string Filter { get { return Properties.Resources.USPTODocumentFileConverterForFolders_Filter_HTML_Documents___htm_; } }
        public string ToolTipInfo { get { return Properties.Resources.USPTODocumentFileConverterForFolders_SHIFT___click____process_folders_and_subfolders; } }

        public override string Title
        {
            get
            {
                return Properties.Resources.USPTODocumentFileConverterForFolders_USPTO_Document_Conversion__Folder_Selection_;
            }
        }

        public override string Description
        {
            get
            {
                return Properties.Resources.USPTODocumentFileConverterForFolders_Conversion_of_USPTO_Documents_from_folders_and_subfolders;
            }
        }

        /// <summary>
        /// Disables progress reporting before the read, then fills builder from fileName through
        /// UsptoDocumentBuilder.ReadFromHtml, with the final flag set to true, and returns its
        /// result. processController must not be null, because its Progress member is used first.
        /// </summary>
        public bool Convert(string fileName, IDocument builder, IProcessController processController)
        {
            processController.Progress.Disable();
            return UsptoDocumentBuilder.ReadFromHtml(processController, builder , fileName, true);
        }

        public bool Convert(string fileName, out List<IDocument> builder, IProcessController processController)
        {
            throw new System.NotSupportedException();
        }
    }
}
