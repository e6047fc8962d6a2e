/*
 * A filter module that writes each document passing through it to files and leaves its content as
 * it was. Its settings live in a DocumentWriterFilterConfiguration, edited in a dialog by
 * Configure and stored as XML through Parameters; with no configuration every filter call does
 * nothing. Initialize clears a single output file once per run. Filter then picks text, XML or CSV
 * writing by the output format, and NextFileName and ToFileNamePart build the path of each file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;
using DocumentWriterFilter.Properties;
using GenericHelpers.DocumentWriter;

namespace DocumentWriterFilter
{
    /// <summary>
    /// Writes every document as it is at this point of the filter chain into a file (text, XML or
    /// CSV) and hands it on unchanged.
    /// </summary>
    public class DocumentWriterFilter : FilterBase, IDocumentFilter, IInstanceParametrization
    {
        private readonly Guid typeId = new Guid("3E9B6C41-7D25-4F08-B1A3-62C85D0F4E17");

        /// <summary>
        /// Null until the dialog or Parameters sets it; null means unconfigured.
        /// </summary>
        private DocumentWriterFilterConfiguration config;

        public override Guid TypeId => typeId;

        public override string Title => Resources.DocumentWriterFilter_Document_Writer;

        public override string Description => Resources.DocumentWriterFilter_Writes_a_document_with_the_current__i_e__filtered_changed__content_into_a_file_;

        #region IInstanceParametrization
        public string Parameters
        {
            get
            {
                if (config == null)
                {
                    // No configuration serializes to an empty string.
                    return string.Empty;
                }

                var ser = new XmlSerializer(typeof(DocumentWriterFilterConfiguration));
                using (var sw = new StringWriter())
                {
                    ser.Serialize(sw, config);
                    return sw.ToString();
                }
            }

            set
            {
                var ser = new XmlSerializer(typeof(DocumentWriterFilterConfiguration));
                try
                {
                    using (var sr = new StringReader(value))
                    {
                        // Null, empty or malformed text throws in the reader or serializer and is
                        // caught below, leaving config null. So the empty string from the getter
                        // reads back as no configuration.
                        config = (DocumentWriterFilterConfiguration)ser.Deserialize(sr);
                    }
                }
                catch
                {
                    config = null;
                }
            }
        }

        public string[] FormattedParameters
        {
            get
            {
                if (config == null)
                {
                    return new[] { Resources.DocumentWriterFilter_Filter_Descrption_is_missing };
                }

                // Lists the output format, then the target file or folder, then single or separate
                // files; the overwrite line is added only when it is set.
                var lines = new List<string>
                {
                    string.Format(Resources.DocumentWriterFilter_Output_format___X_, config.DocumentWriterOutputFormat),
                    config.WriteToSingleFile
                        ? string.Format(Resources.DocumentWriterFilter_File___X_, config.SingleFileName)
                        : string.Format(Resources.DocumentWriterFilter_Folder___X_, config.OutputFolder),
                    config.WriteToSingleFile
                        ? Resources.DocumentWriterFilter_Combine_all_documents_in_a_single_output_file
                        : Resources.DocumentWriterFilter_Save_each_document_individually
                };
                if (config.OverwriteFiles)
                {
                    lines.Add(Resources.DocumentWriterFilter_Overwrite_files);
                }

                return lines.ToArray();
            }
        }

        public bool Configure(IProject project)
        {
            using (var form = new DocumentWriterFilterConfigurationForm())
            {
                form.Config = config;
                // Cancelling keeps the previous configuration and returns false.
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                config = form.Config;
            }

            return true;
        }
        #endregion

        #region IFilter
        /// <summary>
        /// A single output file is started afresh on every run.
        /// </summary>
        public override void Initialize(IProcessController processController)
        {
            // Text and CSV writing append to the single file, so it is deleted here at the start
            // of a run. A file that can't be deleted is only logged, and the run continues.
            if (config != null && config.WriteToSingleFile && File.Exists(config.SingleFileName))
            {
                try
                {
                    File.Delete(config.SingleFileName);
                }
                catch (Exception)
                {
                    processController.Log.WriteError(string.Format(Resources.DocumentWriterFilter_The_file__X__could_not_be_deleted_, config.SingleFileName));
                }
            }

            // Full progress is reported at once, since nothing here works in steps.
            processController.Progress.Report(100);
        }

        public override void Destruct(IProcessController processController)
        {
            processController.Progress.Report(100);
        }

        public void Filter(IDocument document, IProcessController processController)
        {
            if (config == null)
            {
                return;
            }

            switch (config.DocumentWriterOutputFormat)
            {
                case DocumentWriterOutputFormat.Text:
                    WriteText(document, processController);
                    break;

                case DocumentWriterOutputFormat.Xml:
                    WriteXml(document);
                    break;

                case DocumentWriterOutputFormat.Csv:
                    WriteCsv(document, processController);
                    break;

                default:
                    // Html output is not programmed yet: nothing is written.
                    break;
            }
        }
        #endregion

        private void WriteText(IDocument document, IProcessController processController)
        {
            if (config.WriteToSingleFile)
            {
                // Append mode: each document's text is added after the previous one in the same
                // file.
                using (var sw = new StreamWriter(config.SingleFileName, true))
                {
                    DocumentWriter.WriteToText(sw, document);
                }

                return;
            }

            // Without separate chapter files, each document gets its own numbered or overwritten
            // .txt file.
            if (!config.WriteEachChapterToSeparatFile)
            {
                using (var sw = new StreamWriter(NextFileName(ToFileNamePart(document.Title), ".txt")))
                {
                    DocumentWriter.WriteToText(sw, document);
                }

                return;
            }

            var chapters = document.Content?.Chapters;
            if (chapters == null || chapters.Count == 0)
            {
                // In chapter mode a document without chapters is logged and not written at all.
                processController.Log.Write(string.Format(Resources.DocumentWriterFilter_The_document_0_does_not_contain_a_single_chapter_content__, document.Title));
                return;
            }

            for (var i = 0; i < chapters.Count; i++)
            {
                // An untitled chapter is named by its 1-based position, so an untitled second
                // chapter of "Doc" becomes "Doc_2".
                var name = ToFileNamePart(document.Title) + "_" + ToFileNamePart(chapters[i].Title ?? (i + 1).ToString());
                using (var sw = new StreamWriter(NextFileName(name, ".txt")))
                {
                    DocumentWriter.WriteToText(sw, chapters[i]);
                }
            }
        }

        /// <summary>
        /// The new guid and the extended title go only into the written file; the document is
        /// restored before it moves on to the next filter.
        /// </summary>
        private void WriteXml(IDocument document)
        {
            // The id and stored title are saved first, so finally can put them back even when
            // writing throws.
            var documentId = document.DocumentId;
            string title = null;
            // Only a title already in the metadata is extended and restored; a missing one is not
            // added.
            var hasTitle = document.Meta?.Values != null && document.Meta.Values.TryGetValue("Title", out title);
            try
            {
                if (config.UpdateGuid)
                {
                    document.DocumentId = Guid.NewGuid();
                }

                if (config.ExtendTitle && hasTitle)
                {
                    document.Meta.Values["Title"] = title + config.AddToTitle;
                }

                // XML output always goes to a file of its own, even when a single output file is
                // configured.
                using (var writer = XmlWriter.Create(NextFileName(ToFileNamePart(document.Title), ".xml"), new XmlWriterSettings { Indent = true }))
                {
                    DocumentWriter.WriteToXml(writer, document);
                }
            }
            finally
            {
                // Restoring here means the next filter and the cache see the original id and
                // title.
                document.DocumentId = documentId;
                if (hasTitle)
                {
                    document.Meta.Values["Title"] = title;
                }
            }
        }

        private void WriteCsv(IDocument document, IProcessController processController)
        {
            var fields = new List<string>();
            if (config.CsvTitleAbstractClaimsOnly)
            {
                // In this mode a document without meta values or list values is logged and
                // skipped.
                if (document.Meta == null || document.Meta.Values == null || document.Meta.ListValues == null)
                {
                    processController.Log.Write(string.Format(Resources.DocumentWriterFilter_Document__X__has_no_Metadata_, document.Title));
                    return;
                }

                // All three keys must be present; if any is missing, the document is logged and no
                // line is written.
                if (!document.Meta.Values.TryGetValue("Title", out var title) ||
                    !document.Meta.Values.TryGetValue("Abstract", out var summary) ||
                    !document.Meta.ListValues.TryGetValue("Claims", out var claims))
                {
                    processController.Log.Write(string.Format(Resources.DocumentWriterFilter_Document__X___, document.Title) +
                                                Resources.DocumentWriterFilter_Title__Abstract_or_Claims_are_missing_);
                    return;
                }

                fields.Add(title);
                fields.Add(summary);
                // Claims are joined with spaces into one field.
                fields.Add(string.Join(" ", claims ?? new string[0]));
                if (config.CsvAddDescription)
                {
                    // A document without content yields a null field, which is written below as an
                    // empty quoted value.
                    fields.Add(document.Content?.ToString().Trim());
                }
            }
            else
            {
                fields.Add(document.Title);
                fields.Add(document.Content?.ToString().Trim());
            }

            // Each field is quoted, inner quotes are doubled and fields are joined by ';': a title
            // He said "hi" becomes "He said ""hi""".
            var line = string.Join(";", fields.Select(f => "\"" + (f ?? string.Empty).Replace("\"", "\"\"") + "\""));
            var fileName = config.WriteToSingleFile ? config.SingleFileName : NextFileName(ToFileNamePart(document.Title), ".csv");
            // With a single file the line is appended; otherwise a new file is created, or
            // overwritten when overwriting is on. The text is written as UTF-8.
            using (var sw = new StreamWriter(fileName, config.WriteToSingleFile, Encoding.UTF8))
            {
                sw.WriteLine(line);
            }
        }

        /// <summary>
        /// Without overwriting, the files are numbered: "Title-000001.txt", "Title-000002.txt" ...
        /// </summary>
        private string NextFileName(string name, string extension)
        {
            // A null OutputFolder makes the path relative to the current directory.
            var baseName = Path.Combine(config.OutputFolder ?? string.Empty, name);
            if (config.OverwriteFiles)
            {
                return baseName + extension;
            }

            var index = 1;
            string fileName;
            do
            {
                // The number counts up from 1 with six digits until a free name is found; with
                // Report-000001.txt present, the next is Report-000002.txt.
                fileName = baseName + "-" + string.Format("{0:D6}", index++) + extension;
            }
            while (File.Exists(fileName));

            return fileName;
        }

        private static string ToFileNamePart(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "document";
            }

            var invalidChars = Path.GetInvalidFileNameChars();
            // Every character not allowed in a file name is replaced by '_', so "a/b" becomes
            // "a_b"; all other characters are kept.
            return new string(text.Select(c => Array.IndexOf(invalidChars, c) >= 0 ? '_' : c).ToArray());
        }
    }
}
