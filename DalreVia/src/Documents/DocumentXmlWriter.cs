using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using DalreVia.Plugins.Documents;

namespace DalreVia.Documents
{
    /// <summary>
    /// A collection of static methods to Write <see cref="IDocument"/>'s or components of <see cref="IDocument"/> to Xml.
    /// </summary>
    public static class DocumentXmlWriter
    {
        /// <summary>
        /// Write an <see cref="IDocumentMeta"/> as an Xml element to a <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="meta">The IDocumentMeta to write.</param>
        public static void WriteToXml(XmlWriter writer, IReadOnlyDocumentMeta meta)
        {
            // The meta element is always written, so a null meta still produces an empty meta
            // element.
            writer.WriteStartElement("meta");

            if (meta?.Values != null)
            {
                foreach (var nameValue in meta.Values)
                {
                    // Runs before the item element is opened. A character that is not valid in XML
                    // throws an XmlException here, and a null value throws an
                    // ArgumentNullException.
                    XmlConvert.VerifyXmlChars(nameValue.Value);
                    writer.WriteStartElement("item");
                    writer.WriteAttributeString("name", nameValue.Key);
                    writer.WriteString(nameValue.Value);
                    writer.WriteEndElement();
                }
            }
            if (meta?.ListValues != null)
            {
                foreach (var listNameValues in meta.ListValues)
                {
                    writer.WriteStartElement("list");
                    // List names go into an attribute. Each value becomes its own listitem child.
                    writer.WriteAttributeString("name", listNameValues.Key);
                    foreach (var listValue in listNameValues.Value)
                    {
                        // Each list entry is checked the same way as single values, so one bad
                        // entry aborts the whole write.
                        XmlConvert.VerifyXmlChars(listValue);
                        writer.WriteElementString("listitem", listValue);
                    }
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }


        /// <summary>
        /// Write an <see cref="IDocumentChapter"/> as an Xml element to a <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="chapter">The IDocumentChapter to write.</param>
        static void WriteToXml(XmlWriter writer, IReadOnlyDocumentChapter chapter)
        {
            // The chapter element is always emitted, even for a null chapter. Title, content and
            // sub chapters are each optional children.
            writer.WriteStartElement("chapter");

            if (chapter != null)
            {
                if (chapter.Title != null)
                {
                    XmlConvert.VerifyXmlChars(chapter.Title);
                    writer.WriteElementString("title", chapter.Title);
                }

                if (chapter.Content != null)
                {
                    XmlConvert.VerifyXmlChars(chapter.Content);
                    writer.WriteElementString("content", chapter.Content);
                }

                if (chapter.SubChapters != null)
                {
                    // The chapters wrapper is opened only when the first sub chapter arrives, so a
                    // chapter with an empty sub chapter list writes no empty chapters element.
                    var createdStart = false;

                    // The foreach casts every element to DocumentChapter, so any other
                    // implementation throws an InvalidCastException.
                    foreach (DocumentChapter pSubChapter in chapter.SubChapters)
                    {
                        if (!createdStart)
                        {
                            writer.WriteStartElement("chapters");
                            createdStart = true;
                        }

                        // The cast picks this private overload again. Recursion depth equals the
                        // nesting depth of the chapters.
                        WriteToXml(writer, (IReadOnlyDocumentChapter) pSubChapter);
                    }

                    if (createdStart)
                        writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Write an <see cref="IDocumentContent"/> as an Xml element to a <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="content">The IDocumentContent to write.</param>
        public static void WriteToXml(XmlWriter writer, IReadOnlyDocumentContent content)
        {
            // Always written, so null content or no chapters gives an empty chapters element.
            writer.WriteStartElement("chapters");

            if (content?.Chapters != null)
            {
                foreach (var pChapter in content.Chapters)
                {
                    WriteToXml(writer, pChapter);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Write an <see cref="IDocument"/> (document, meta- and content) as an Xml element to a <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="document">The IDocument to write.</param>
        public static void WriteToXml(XmlWriter writer, IReadOnlyDocument document)
        {
            // Writes the XML declaration, so the writer must not have received any output yet.
            writer.WriteStartDocument();
            writer.WriteStartElement("piadocument");
            writer.WriteAttributeString("title", document.Title);
            // The Guid uses its default format, e.g. "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
            writer.WriteAttributeString("guid", document.DocumentId.ToString());

            var meta = document.Meta;
            if (meta != null)
            {
                WriteToXml(writer, meta);
            }
            var content = document.Content;
            if (content != null)
            {
                WriteToXml(writer, content);
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        /// <summary>
        /// Writes a List of IDocuments as Xml files to the specified directory.
        /// </summary>
        /// <param name="target">The absolute path to the directory</param>
        /// <param name="documents">The IDocuments to write.</param>
        /// <param name="settings">The settings for the XmlWriter.</param>
        public static void WriteToXml(string target, List<IDocument> documents, XmlWriterSettings settings)
        {
            foreach (var document in documents)
            {
                var title = document.Title;
                // Every character that is invalid in a file name or a path is removed from the
                // title, e.g. "A/B:C" becomes "ABC". Documents whose stripped titles are equal map
                // to the same file, and the later one overwrites the earlier.
                title = new string(Path.GetInvalidFileNameChars()).Concat(new string(Path.GetInvalidPathChars()))
                    .Aggregate(title, (current, c) =>
                        current.Replace(
                            c.ToString(CultureInfo.InvariantCulture),
                            string.Empty));

                // An empty or fully stripped title gives the file name ".xml".
                title = Path.Combine(target, title + ".xml");

                // Creating the writer from a path creates the file or overwrites an existing one.
                using (var writer = XmlWriter.Create(title, settings))
                {
                    WriteToXml(writer, (IReadOnlyDocument) document);
                    writer.Close();
                }
            }
        }

        public static void WriteToStringReader(out StringReader reader, IReadOnlyDocument document)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var writer = XmlWriter.Create(stringWriter))
                {
                    // Produces the same XML as the document overload above, but into memory.
                    writer.WriteStartDocument();
                    writer.WriteStartElement("piadocument");
                    writer.WriteAttributeString("title", document.Title);
                    writer.WriteAttributeString("guid", document.DocumentId.ToString());

                    var meta = document.Meta;
                    if (meta != null)
                    {
                        WriteToXml(writer, meta);
                    }
                    var content = document.Content;
                    if (content != null)
                    {
                        WriteToXml(writer, content);
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                }
                // Read only after the inner writer is disposed, so all buffered output is in the
                // string. The reader holds its own copy of the text.
                reader = new StringReader(stringWriter.ToString());
            }
        }

        public static string WriteToXml(IReadOnlyDocumentContent content)
        {
            var stringWriter = new StringWriter();
            using (var writer = XmlWriter.Create(stringWriter))
            {
                WriteToXml(writer, content);
                writer.Flush();
            }
            // Read after the using block has closed the writer, so nothing is left buffered.
            return stringWriter.ToString();
        }

        public static string WriteToXml(IReadOnlyDocumentMeta meta)
        {
            var stringWriter = new StringWriter();
            using (var writer = XmlWriter.Create(stringWriter))
            {
                WriteToXml(writer, meta);
                writer.Flush();
            }
            return stringWriter.ToString();
        }
    }
}
