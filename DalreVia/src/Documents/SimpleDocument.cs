using System;
using GenericHelpers;
using DalreVia.Plugins.Documents;

namespace DalreVia.Documents
{
    /// <summary>
    /// A class that implements <see cref="IDocument"/>.
    /// </summary>
    [Serializable]
    public class SimpleDocument : IDocument
    {
        private readonly DocumentContent content;
        private readonly DocumentMeta meta;
        private Guid documentId;
        private int documentIdInt;
        private string title;

        /// <summary>
        /// Gets a fresh random id. DocumentIdInt stays 0 and Title stays null.
        /// </summary>
        public SimpleDocument()
        {
            this.meta = new DocumentMeta();
            this.content = new DocumentContent();
            this.documentId = Guid.NewGuid();
        }

        /// <summary>
        /// Creates a new instance of <see cref="SimpleDocument"/>.
        /// </summary>
        /// <param name="document">The document to copy from.</param>
        public SimpleDocument(IReadOnlyDocument document)
        {
            this.title = document.Title;
            // The meta dictionaries are copied and chapters are rebuilt through the read-only
            // constructors. A null Meta or Content on the source throws.
            this.meta = new DocumentMeta(document.Meta);
            this.content = new DocumentContent(document.Content);
            this.documentId = document.DocumentId;
            this.documentIdInt = document.DocumentIdInt;
        }

        /// <summary>
        /// Creates a new instance of <see cref="SimpleDocument"/>.
        /// </summary>
        /// <param name="pDocumentId">Unique identifier for the new document.</param>
        /// <param name="pTitle">Title of the new document.</param>
        /// <param name="pMeta">Meta information for the new document.</param>
        /// <param name="pContent">Content of the new document.</param>
        public SimpleDocument(Guid pDocumentId, string pTitle, IReadOnlyDocumentMeta pMeta,
            IReadOnlyDocumentContent pContent)
        {
            // DocumentIdInt is not taken from any argument and stays 0.
            this.title = pTitle;
            this.documentId = pDocumentId;
            this.content = new DocumentContent(pContent);
            this.meta = new DocumentMeta(pMeta);
        }

        /// <summary>
        /// Unique identifier for the new document (readwrite).
        /// </summary>
        public Guid DocumentId
        {
            get { return this.documentId; }
            set
            {
                if (value.Equals(this.documentId)) return;

                this.documentId = value;
            }
        }

        /// <summary>
        /// Unique identifier (integer version) for the new document (readwrite).
        /// </summary>
        public int DocumentIdInt
        {
            get { return this.documentIdInt; }
            set
            {
                if (value.Equals(this.documentIdInt)) return;

                this.documentIdInt = value;
            }
        }


        /// <summary>
        /// Title of the new document (readwrite).
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                if (string.Equals(value, this.title, StringComparison.Ordinal)) return;

                this.title = value;
            }
        }

        #region IDocument Members

        /// <summary>
        /// Meta information for the new document (readonly).
        /// </summary>
        IReadOnlyDocumentMeta IReadOnlyDocument.Meta => this.meta;

        /// <summary>
        /// Meta information for the new document (readwrite).
        /// </summary>
        public IDocumentMeta Meta => this.meta;

        /// <summary>
        /// Content of the new document (readonly).
        /// </summary>
        IReadOnlyDocumentContent IReadOnlyDocument.Content => this.content;

        /// <summary>
        /// Content of the new document (readwrite).
        /// </summary>
        public IDocumentContent Content => this.content;

        #endregion

        public override string ToString()
        {
            // Meta and Content are set in every constructor and are readonly, so the first branch
            // is the one taken. Title is not part of the text.
            if (this.Meta != null && this.Content != null)
                return this.Meta.ToString() + Environment.NewLine + this.Content;
            else if (this.Meta != null)
                return this.Meta.ToString();
            else if (this.Content != null)
                return this.Content.ToString();
            return string.Empty;
        }

        #region IReadOnlyDocument Members

        public string Hash
        {
            get
            {
                // Computed on every access, since meta and content can change after a first read.
                return StringUtils.Md5Hash(this.ToString());
            }
        }

        #endregion

        #region IEquatable<IReadOnlyDocument> Members

        public bool Equals(IReadOnlyDocument target)
        {
            // Identity is DocumentId alone; title, meta and content are ignored. This matches
            // GetHashCode.
            return target != null && target.DocumentId.Equals(this.DocumentId);
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj is IReadOnlyDocument && ((IReadOnlyDocument) obj).DocumentId.Equals(this.DocumentId);
        }

        public override int GetHashCode()
        {
            return this.DocumentId.GetHashCode();
        }

        /// <summary>
        /// A null docA throws. With the id-based instance Equals, the result is true exactly when
        /// both ids are equal.
        /// </summary>
        public static bool Equals(IReadOnlyDocument docA, IReadOnlyDocument docB)
        {
            if (!docA.Equals(docB))
                return docA.DocumentId.Equals(docB.DocumentId);
            return true;
        }

        #endregion
    }
}
