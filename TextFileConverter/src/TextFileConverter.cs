/*
 * Turns one selected text file into a single document. It reads the whole file and replaces escape
 * and form-feed characters with spaces. It then derives the document ID from an MD5 hash of the
 * file's name and its cleaned text, so the same name with the same content always yields the same
 * ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GenericHelpers;
using GenericHelpers.EncodingTools;
using DalreVia.Plugins;
using DalreVia.Plugins.Converters;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Progress;
using TextFileConverter.Properties;

namespace TextFileConverter
{
    public class TextFileConverter : PluginBase, IFileConverter
    {
        public override Guid TypeId => guid;
        public bool OneToManyConverter => false;

        public string SourceDescription => Resources.TextFileConverter_Text_Files__Selection_Files_;

        public string Filter => Resources.TextFileConverter_Filter_Textfiles___txt;

        public string ToolTipInfo => string.Empty;

        public override string Title => Resources.TextFileConverter_Simple_Text_Converter__Selection_Files_;

        public override string Description => Resources.TextFileConverter_Simple_Text_Conversion;

        public bool Convert(string fileName, IDocument builder, IProcessController processController)
        {
            processController.Progress.Disable();

            using(var myReader = EncodingTools.OpenTextFile(fileName))
            {
                // Escape (0x1B) and form feed (0x0C) become spaces before hashing, so the ID is
                // computed from exactly the text that goes into the document.
                var textContent = myReader.ReadToEnd().Replace('\x1B', ' ').Replace('\x0C', ' ');
                var hashValue = new StringBuilder();
                hashValue.Append(StringUtils.Md5Hash(Path.GetFileName(fileName)));
                hashValue.Append(StringUtils.Md5Hash(textContent));

                var number = "1000";
                // The Guid constructor below needs 32 hex digits, so the "1000" prefix plus the
                // hash minus its first four characters must total 32; for a 32-character hex hash
                // that is 4 + 28 = 32.
                number = number + (StringUtils.Md5Hash(hashValue.ToString()).Remove(0, 4));

                builder.Title = "Textdokument " + Path.GetFileNameWithoutExtension(fileName);
                builder.DocumentId = new Guid(number);
                builder.Content.Add(textContent);

                myReader.Close();
            }
            
            return true;
        }



        #region Nicht verwendete Methoden
        public bool Convert(string fileName, out List<IDocument> builder, IProcessController processController)
        {
            throw new NotSupportedException();
        }
        #endregion

        private readonly Guid guid = new Guid("A78FAB0F-DBB6-4775-AB0D-14CD2D813C5C");

    }
}
