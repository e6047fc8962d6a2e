using System;
using DalreVia.Plugins.Documents;

namespace DalreVia.Documents
{
    /// <summary>
    /// Holds only id, integer id and title. Meta and content come from the loader on every access.
    /// </summary>
    internal class OfflineDocument : IReadOnlyDocument
    {
        private readonly Guid documentId;
        private int documentIdInt;
        private readonly IDocumentLoader documentLoader;
        private readonly string title;

        public Guid DocumentId => this.documentId;

        public int DocumentIdInt => this.documentIdInt;

        /// <summary>
        /// Title of the document (readonly).
        /// </summary>
        public string Title => this.title;

        /// <summary>
        /// Meta information for the document (readonly).
        /// </summary>
        public IReadOnlyDocumentMeta Meta => this.documentLoader.ReadDocumentMeta(this);

        /// <summary>
        /// Content of the document (readonly).
        /// </summary>
        public IReadOnlyDocumentContent Content => this.documentLoader.ReadDocumentContent(this);

        /// <summary>
        /// Creates a new instance of <see cref="OfflineDocument"/>.
        /// </summary>
        /// <param name="documentLoader">Queues for offline documents.</param>
        /// <param name="documentId">Unique identifier for this document.</param>
        /// <param name="documentIdInt">Unique identifier (integer version) for this document.</param>
        /// <param name="title">Title of this document.</param>
        public OfflineDocument(IDocumentLoader documentLoader, Guid documentId, int documentIdInt, string title)
        {
            this.documentLoader = documentLoader;
            this.documentId = documentId;
            this.documentIdInt = documentIdInt;
            this.title = title;
        }

        /// <summary>
        /// Create a new instance of <see cref="OfflineDocument"/> from an existing <see cref="IReadOnlyDocument"/>.
        /// </summary>
        /// <param name="documentLoader">Queues for offline documents.</param>
        /// <param name="document">The <see cref="IReadOnlyDocument"/> from which this document is created.</param>
        public OfflineDocument(IDocumentLoader documentLoader, IReadOnlyDocument document)
            : this(documentLoader, document.DocumentId, document.DocumentIdInt, document.Title)
        {
        }

        public override string ToString()
        {
            // Both meta and content are loaded once per call.
            var meta = this.Meta;
            var content = this.Content;
            if (meta != null && content != null)
                return meta.ToString() + Environment.NewLine + content;
            else if (meta != null)
                return meta.ToString();
            else if (content != null)
                return content.ToString();
            return string.Empty;
        }

        #region IReadOnlyDocument Members

        private string hash;

        public string Hash
        {
            get
            {
                // Cached after the first computation, so the loader is hit only once for the hash.
                // Later changes in the loaded data are not reflected.
                if (this.hash == null)
                    this.hash = GenericHelpers.StringUtils.Md5Hash(this.ToString());
                return this.hash;
            }
        }

        #endregion
        
        #region IEquatable<IReadOnlyDocument> Members

        public bool Equals(IReadOnlyDocument target)
        {
            return target != null && target.DocumentId.Equals(this.DocumentId);
        }

        public override bool Equals(object obj)
        {
            // Any IReadOnlyDocument with the same DocumentId is equal, including a SimpleDocument.
            var readOnlyDocument = obj as IReadOnlyDocument;
            return readOnlyDocument != null && readOnlyDocument.DocumentId.Equals(this.DocumentId);
        }

        public override int GetHashCode()
        {
            return this.DocumentId.GetHashCode();
        }

        public static bool Equals(IReadOnlyDocument docA, IReadOnlyDocument docB)
        {
            // A null docA throws. The result is true exactly when the ids match.
            if (!docA.Equals(docB))
                return docA.DocumentId.Equals(docB.DocumentId);
            return true;
        }

        #endregion
    }
}
