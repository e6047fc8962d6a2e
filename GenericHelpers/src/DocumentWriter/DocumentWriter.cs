/*
 * Serializes a read-only document, with its title, id, metadata and chapter tree, either as XML
 * through an XmlWriter or as plain text through a StreamWriter. For each format, the
 * whole-document overload hands off to the meta and content overloads. The content overload walks
 * the top-level chapters, and each chapter recurses into its subchapters depth-first. The caller
 * owns both writers: the XML path writes the document start and end and flushes but never closes,
 * and the text path neither flushes nor closes.
 */
using DalreVia.Plugins.Documents;
using System.Collections.Generic;
using System.Xml;
using System.IO;


namespace GenericHelpers.DocumentWriter
{
    public static class DocumentWriter
    {


        /// <summary>
        /// A "meta" element is written even for a null or empty meta. Plain values become "item"
        /// elements named by their key, and list values become "list" elements with one "listitem"
        /// child per entry.
        /// </summary>
        public static void WriteToXml(XmlWriter writer, IReadOnlyDocumentMeta meta)
        {
            writer.WriteStartElement("meta");
            if (meta?.Values != null)
            {
                foreach (KeyValuePair<string, string> item in meta.Values)
                {
                    writer.WriteStartElement("item");
                    writer.WriteAttributeString("name", item.Key);
                    writer.WriteString(item.Value);
                    writer.WriteEndElement();
                }
            }
            if (meta?.ListValues != null)
            {
                foreach (KeyValuePair<string, string[]> item in meta.ListValues)
                {
                    writer.WriteStartElement("list");
                    writer.WriteAttributeString("name", item.Key);
                    foreach (var listitem in item.Value)
                    {
                        // VerifyXmlChars throws XmlException on a character XML cannot hold, which
                        // stops output partway through the open "list" element.
                        XmlConvert.VerifyXmlChars(listitem);
                        writer.WriteElementString("listitem", listitem);
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A null chapter still produces an empty "chapter" element. Children are written in a
        /// fixed order: title, content, then nested chapters.
        /// </summary>
        public static void WriteToXml(XmlWriter writer, IReadOnlyDocumentChapter chapter)
        {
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
                    // The "chapters" wrapper is opened lazily at the first subchapter. Two
                    // subchapters give one wrapper holding two "chapter" elements, while an empty
                    // sequence gives no wrapper at all.
                    bool haswritten = false;
                    foreach (IReadOnlyDocumentChapter sub in chapter.SubChapters)
                    {
                        if (!haswritten)
                        {
                            writer.WriteStartElement("chapters");
                            haswritten = true;
                        }
                        WriteToXml(writer, sub);
                    }
                    if (haswritten)
                        writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Unlike the nested case, this overload always writes the "chapters" element, so a
        /// document with no chapters still gets an empty one.
        /// </summary>
        public static void WriteToXml(XmlWriter writer, IReadOnlyDocumentContent content)
        {
            writer.WriteStartElement("chapters");
            if (content?.Chapters != null)
            {
                foreach (var chapter in content.Chapters)
                {
                    WriteToXml(writer, chapter);
                }
            }
            writer.WriteEndElement();
        }



        /// <summary>
        /// The document itself must not be null because its properties are read directly.
        /// WriteStartDocument must be the writer's first call, so the writer cannot already hold
        /// output.
        /// </summary>
        public static void WriteToXml(XmlWriter writer, IReadOnlyDocument document)
        {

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
            // Flush pushes buffered output to the underlying stream but leaves the writer open for
            // the caller.
            writer.Flush();
        }


        /// <summary>
        /// The text form writes the metadata lines first, then the chapter text. Nothing here
        /// flushes, so output can stay buffered until the caller flushes or disposes the writer.
        /// </summary>
        public static void WriteToText(StreamWriter streamWriter, IReadOnlyDocument document)
        {
            var meta = document.Meta;
            if (meta != null)
            {
                WriteToText(streamWriter, meta);
            }
            var content = document.Content;
            if (content != null)
            {
                WriteToText(streamWriter, content);
            }
        }


        public static void WriteToText(StreamWriter streamWriter, IReadOnlyDocumentContent content)
        {
            if (content?.Chapters != null)
            {
                foreach (var chapter in content.Chapters)
                {
                    WriteToText(streamWriter, chapter);
                }
            }
        }
        /// <summary>
        /// The walk is depth-first pre-order: a chapter's title and content come before its
        /// subchapters. There is no indentation, so nesting does not show in the text. A null title
        /// or content is skipped without leaving a blank line.
        /// </summary>
        public static void WriteToText(StreamWriter streamWriter, IReadOnlyDocumentChapter chapter)
        {
            if (chapter != null)
            {
                if (chapter.Title != null)
                {
                    streamWriter.WriteLine(chapter.Title);
                }
                if (chapter.Content != null)
                {
                    streamWriter.WriteLine(chapter.Content);
                }
                if (chapter.SubChapters != null)
                {
                    foreach (IReadOnlyDocumentChapter sub in chapter.SubChapters)
                    {
                        WriteToText(streamWriter, sub);
                    }
                }
            }
        }
        /// <summary>
        /// Only values are written and keys are dropped. Each list entry gets its own line, so a
        /// list of three entries yields three lines.
        /// </summary>
        public static void WriteToText(StreamWriter streamWriter, IReadOnlyDocumentMeta meta)
        {
            if (meta?.Values != null)
            {
                foreach (KeyValuePair<string, string> item in meta.Values)
                {
                    streamWriter.WriteLine(item.Value);
                }
            }
            if (meta?.ListValues != null)
            {
                foreach (KeyValuePair<string, string[]> item in meta.ListValues)
                {
                    foreach (var listitem in item.Value)
                    {
                        streamWriter.WriteLine(listitem);
                    }
                }
            }
        }

    }

}
