/*
 * Turns the document XML format into document objects using a forward-only XmlReader. The document
 * reader walks the root element and hands the meta and chapters sections to their own readers
 * through ReadSubtree. The chapters reader in turn reads each chapter through another subtree,
 * recursing for nested chapters. Each section reader insists on a reader in the Initial state,
 * accepts only its known element names and throws XmlException on anything else, while stepping
 * over text, whitespace and comments between elements. The string overloads wrap text in a new
 * reader and map null or empty input to the shared empty values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DalreVia.Plugins.Documents;
using DalreVia.Properties;

namespace DalreVia.Documents
{
    /// <summary>
    /// Parses the document XML format. Each reader expects a fresh reader positioned before its
    /// root element.
    /// </summary>
    public static class DocumentXmlReader
    {
        /// <summary>
        /// Builds meta from a meta root: single values keyed by the name attribute of each item,
        /// and named string lists built from listitem elements. For example, &lt;meta&gt;&lt;item
        /// name="Title"&gt;US 1111&lt;/item&gt;&lt;list
        /// name="Claims"&gt;&lt;listitem&gt;1.&lt;/listitem&gt;&lt;/list&gt;&lt;/meta&gt; yields
        /// one value and one list with one entry.
        /// </summary>
        public static void ReadFromXml(XmlReader reader, out DocumentMeta meta)
        {
            // A later item with the same name overwrites the earlier value. An item or list
            // without a name attribute gives a null key, which the dictionary rejects with
            // ArgumentNullException.
            var values = new Dictionary<string, string>();
            var listValues = new Dictionary<string, List<string>>();

            var dataFound = true;
            var start = false;
            // Name of the open list, or null outside a list; the item and listitem checks depend
            // on it.
            string currentListItem = null;

            // Sub-readers from ReadSubtree start in the Initial state; any other state means the
            // reader is being reused.
            if (reader.ReadState != ReadState.Initial) {
                throw new XmlException();
            }

            // Inside meta, item elements are single values and list elements hold listitem
            // children. Lists cannot be nested, and items are not allowed inside a list.
            dataFound = reader.Read();
            while (dataFound) {
                // Every branch moves the reader on itself or ends the loop, so a new branch that
                // does neither would spin on the same node.
                switch (reader.NodeType) {
                    case XmlNodeType.Element:
                        // The meta element only opens the section; any element met before it
                        // throws below.
                        if (reader.Name.Equals("meta")) {
                            start = true;
                            dataFound = reader.Read();
                            break;
                        }
                        if (!start) {
                            throw new XmlException();
                        }
                        if (reader.Name.Equals("list")) {
                            if (currentListItem != null) {
                                throw new XmlException();
                            }
                            currentListItem = reader.GetAttribute("name");
                            // A repeated list name starts a new empty list that replaces the
                            // earlier one.
                            listValues[currentListItem] = new List<string>();
                            // An empty list written as <list/> has no end element to close it.
                            if (reader.IsEmptyElement) {
                                currentListItem = null;
                            }
                            dataFound = reader.Read();
                        }
                        else if (reader.Name.Equals("item")) {
                            if (currentListItem != null) {
                                throw new XmlException();
                            }
                            // ReadElementContentAsString already advances past the element, so the
                            // loop does not call Read again and only checks EOF.
                            values[reader.GetAttribute("name")] = reader.ReadElementContentAsString();
                            dataFound = !reader.EOF;
                        }
                        else if (reader.Name.Equals("listitem")) {
                            if (currentListItem == null) {
                                throw new XmlException();
                            }
                            // Entries keep the order of their listitem elements.
                            listValues[currentListItem].Add(reader.ReadElementContentAsString());
                            dataFound = !reader.EOF;
                        }
                        else {
                            throw new XmlException();
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // The loop ends at the closing meta element.
                        if (reader.Name.Equals("meta")) {
                            dataFound = false;
                        }
                        else if (reader.Name.Equals("list")) {
                            currentListItem = null;
                            dataFound = reader.Read();
                        }
                        else {
                            throw new XmlException();
                        }
                        break;
                    default:
                        dataFound = reader.Read();
                        break;
                }
            }

            // Lists are gathered as List<string> while parsing and copied to arrays only once the
            // section is complete.
            var listValuesArray = new Dictionary<string, string[]>();
            foreach (var x in listValues) {
                listValuesArray[x.Key] = x.Value.ToArray();
            }

            meta = new DocumentMeta(values, listValuesArray);
        }

        /// <summary>
        /// Reads one chapter: an optional title and content, plus nested chapters read recursively
        /// through a subtree.
        /// </summary>
        private static void ReadFromXml(XmlReader reader, out DocumentChapter chapter)
        {
            // Title and content stay null when their elements are absent, for example for an empty
            // <chapter/>, whose first Read after the start returns false.
            string title = null;
            string content = null;
            var children = new List<IDocumentChapter>();
            if (reader.ReadState != ReadState.Initial) {
                throw new XmlException();
            }
            var parsing = reader.Read();
            var start = false;
            while (parsing) {
                switch (reader.NodeType) {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("chapter")) {
                            start = true;
                            parsing = reader.Read();
                            break;
                        }
                        if (!start) {
                            throw new XmlException();
                        }
                        // A repeated title or content element keeps the last value read.
                        if (reader.Name.Equals("title")) {
                            title = reader.ReadElementContentAsString();
                            parsing = !reader.EOF;
                        }
                        else if (reader.Name.Equals("content")) {
                            content = reader.ReadElementContentAsString();
                            parsing = !reader.EOF;
                        }
                        else if (reader.Name.Equals("chapters")) {
                            List<IDocumentChapter> subChapters;
                            // Subchapters are read from a subtree, so this reader stays positioned
                            // on the chapters element and Read moves past it.
                            ReadFromXml(reader.ReadSubtree(), out subChapters);
                            // A later chapters element replaces an earlier one instead of adding
                            // to it.
                            children = subChapters;
                            parsing = reader.Read();
                        }
                        else {
                            throw new XmlException();
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Stops on its own closing chapter without reading on, so the caller's
                        // reader sits on that end element and its Read moves past it.
                        if (reader.Name.Equals("chapter")) {
                            parsing = false;
                        }
                        else if (reader.Name.Equals("chapters")) {
                            parsing = reader.Read();
                        }
                        else {
                            throw new XmlException();
                        }
                        break;
                    default:
                        parsing = reader.Read();
                        break;
                }
            }
            // Children stay an empty list when no chapters element is present.
            chapter = new DocumentChapter(title, content, children);
        }

        /// <summary>
        /// Reads a chapters element into a list of chapters.
        /// </summary>
        private static void ReadFromXml(XmlReader reader, out List<IDocumentChapter> chapters)
        {
            // Starts empty, so a <chapters/> with no children, or with only whitespace inside,
            // gives an empty list.
            chapters = new List<IDocumentChapter>();
            if (reader.ReadState != ReadState.Initial) {
                throw new XmlException();
            }
            var dataFound = reader.Read();
            var start = false;
            while (dataFound) {
                switch (reader.NodeType) {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("chapters")) {
                            start = true;
                            dataFound = reader.Read();
                            break;
                        }
                        if (!start) {
                            throw new XmlException();
                        }
                        // Each chapter is parsed from its own subtree, so its title, content and
                        // nested chapters cannot leak into this list.
                        if (reader.Name.Equals("chapter")) {
                            DocumentChapter chapter;
                            ReadFromXml(reader.ReadSubtree(), out chapter);
                            if (chapter != null) {
                                chapters.Add(chapter);
                            }
                            dataFound = reader.Read();
                            break;
                        }
                        // Any element other than chapter inside chapters is rejected.
                        throw new XmlException();
                    case XmlNodeType.EndElement:
                        if (reader.Name.Equals("chapter")) {
                            dataFound = reader.Read();
                        }
                        else if (reader.Name.Equals("chapters")) {
                            dataFound = false;
                        }
                        else {
                            throw new XmlException();
                        }
                        break;
                    default:
                        dataFound = reader.Read();
                        break;
                }
            }
        }

        /// <summary>
        /// Needs a reader in the Initial state whose root is chapters, because it calls the
        /// chapters reader directly.
        /// </summary>
        public static void ReadFromXml(XmlReader reader, out DocumentContent content)
        {
            List<IDocumentChapter> chapters;
            ReadFromXml(reader, out chapters);
            content = new DocumentContent(chapters);
        }

        /// <summary>
        /// The document root may be named piadocument or dalreviadocument in any case. An id
        /// attribute marks the old format, which is rejected.
        /// </summary>
        public static void ReadFromXml(XmlReader reader, out SimpleDocument document)
        {
            string title = null;
            // A random Guid is used only if no root element sets one; a missing guid attribute
            // makes the Guid constructor throw.
            var id = Guid.NewGuid();
            IReadOnlyDocumentMeta meta = null;
            IReadOnlyDocumentContent content = null;

            var parsing = reader.Read();
            var start = false;
            while (parsing) {

                // Unlike the section readers, this one does not require the Initial state.
                // MoveToContent skips a declaration, whitespace and comments before each node is
                // examined.
                reader.MoveToContent();
                switch (reader.NodeType) {
                    case XmlNodeType.Element:
                        // Only piadocument is compared exactly as written. The other name is
                        // matched after ToUpper, so dalreviadocument and DalReViaDocument both
                        // pass.
                        if (reader.Name.Equals("piadocument") || reader.Name.ToUpper().Equals("DALREVIADOCUMENT")) {
                            start = true;
                            // A root with an id attribute throws a plain Exception carrying the
                            // old-format message, not an XmlException.
                            if (reader.GetAttribute("id") != null)
                                throw new Exception(Resources.DocumentXmlReader_Old_project_file_format_);
                            title = reader.GetAttribute("title");
                            id = new Guid(reader.GetAttribute("guid"));
                            parsing = reader.Read();
                            break;
                        }
                        // The first element must be a root. Otherwise the message gains a Document
                        // type line naming the element found, for example html.
                        if (!start) {
                            var ex = Resources.DocumentXmlReader_The_document_is_not_a_DalreVia_document_;
                            if(!string.IsNullOrEmpty(reader.Name))
                                ex += Environment.NewLine+Resources.Global_Document_type+": "+reader.Name;
                            throw new XmlException(ex);
                        }
                        // Meta and chapters may come in either order. A repeated section replaces
                        // the one read before, and a missing one stays null in the document.
                        if (reader.Name.Equals("meta")) {
                            DocumentMeta tmpMeta;
                            ReadFromXml(reader.ReadSubtree(), out tmpMeta);
                            meta = tmpMeta;
                            parsing = reader.Read();
                            break;
                        }
                        if (reader.Name.Equals("chapters")) {
                            DocumentContent tmpContent;
                            ReadFromXml(reader.ReadSubtree(), out tmpContent);
                            content = tmpContent;
                            parsing = reader.Read();
                            break;
                        }
                        // Unknown elements under the root are skipped with their whole content,
                        // whereas the section readers throw on them. Skip already advances, so no
                        // Read follows.
                        reader.Skip();
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name.Equals("piadocument") || reader.Name.ToUpper().Equals("DALREVIADOCUMENT")) {
                            parsing = false;
                        }
                        else {
                            throw new XmlException();
                        }
                        break;
                    default:
                        parsing = reader.Read();
                        break;
                }
            }
            document = new SimpleDocument(id, title, meta,
                content);
        }

        /// <summary>
        /// Only exposes the SimpleDocument result through its read-only interface.
        /// </summary>
        public static void ReadFromXml(XmlReader xmlReader, out IReadOnlyDocument document)
        {
            SimpleDocument tmpDoc;
            ReadFromXml(xmlReader, out tmpDoc);
            document = tmpDoc;
        }

        /// <summary>
        /// Null or empty text gives the shared empty value instead of a parse error.
        /// </summary>
        public static void ReadFromXml(string xmlData, out DocumentContent content)
        {
            if (xmlData == null || xmlData.Length == 0) {
                content = DocumentContent.Empty;
                return;
            }
            // A new reader over the text starts in the Initial state, as the chapters reader
            // requires.
            ReadFromXml(XmlReader.Create(new System.IO.StringReader(xmlData)), out content);
        }
        public static void ReadFromXml(string xmlData, out DocumentMeta meta)
        {
            if (xmlData == null || xmlData.Length == 0) {
                meta = DocumentMeta.Empty;
                return;
            }
            ReadFromXml(XmlReader.Create(new System.IO.StringReader(xmlData)), out meta);
        }
    }
}
