using DalreVia.Plugins.Documents;

namespace DalreVia.Documents
{
    /// <summary>
    /// Reads the meta and content of an <see cref="OfflineDocument"/> on demand.
    /// </summary>
    internal interface IDocumentLoader
    {
        IReadOnlyDocumentMeta ReadDocumentMeta(IReadOnlyDocument document);

        IReadOnlyDocumentContent ReadDocumentContent(IReadOnlyDocument document);
    }
}
