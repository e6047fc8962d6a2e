/*
 * Does the same conversion as the single-file converter, offered for folder selection, but takes
 * the document ID only from an MD5 hash of the path string passed in. Editing a file's text
 * therefore keeps its ID, while moving or renaming the file gives it a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GenericHelpers;
using GenericHelpers.EncodingTools;
using DalreVia.Plugins;
using DalreVia.Plugins.Converters;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Progress;

namespace TextFileConverter
{
    public class TextFileConverterForFolders : PluginBase, IFileConverter
    {
        public override Guid TypeId => guid;
        public bool OneToManyConverter => false;

        public string SourceDescription => "Textdateien (Auswahl Ordner)";

        public string Filter => "Textdateien|*.txt";

        public string ToolTipInfo => "UMSCHALTTASTE + Klick -> Ordner und Unterordner verarbeiten";

        public override string Title => "Einfacher Textkonverter (Auswahl Ordner)";

        public override string Description => "Einfache Konvertierung von Textdateien in Ordnern u. Unterordnern";

        public bool Convert(string fileName, IDocument builder, IProcessController processController)
        {
            processController.Progress.Disable();

            using (var myReader = EncodingTools.OpenTextFile(fileName))
            {
                var number = "1000";
                // The full fileName is hashed as given, not just its name part, so two files with
                // equal names in different folders get different IDs. The 4 + 28 digit split into
                // a 32-digit Guid works as in the single-file converter.
                number = number + (StringUtils.Md5Hash(fileName).Remove(0, 4));

                builder.Title = "Textdokument " + Path.GetFileNameWithoutExtension(fileName);
                builder.DocumentId = new Guid(number);
                // Escape and form-feed characters are replaced with spaces, as in the single-file
                // converter.
                builder.Content.Add(myReader.ReadToEnd().Replace('\x1B', ' ').Replace('\x0C', ' '));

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

        private readonly Guid guid = new Guid("3256DDA0-9167-4982-854E-592FA7E87837");

    }
}
