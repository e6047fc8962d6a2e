using DalreVia.Documents;
using DalreVia.Plugins.Documents;
using DalreVia.Projects.SQLite;

namespace DalreVia.Projects
{
	/// <summary>
	/// The filtered copies of the documents of one evaluation, kept in the filtered-document cache
	/// table.
	/// </summary>
	class FilteredDocumentCache : IDocumentLoader
	{
		readonly FilteredDocumentCacheTable table;
		readonly Evaluation evaluation;

		public FilteredDocumentCache(ProjectTables tables, Evaluation evaluation)
		{
			table = tables.FilteredDocumentCacheTable;
			this.evaluation = evaluation;
		}

		/// <summary>
		/// Copies the cached documents of the template's evaluation to the new evaluation.
		/// </summary>
		public FilteredDocumentCache(ProjectTables tables, Evaluation evaluation, FilteredDocumentCache template)
			: this(tables, evaluation)
		{
			foreach (var document in table.LoadAll(template.evaluation, template))
				table.Update(evaluation, document);
		}

		public IReadOnlyDocumentMeta ReadDocumentMeta(IReadOnlyDocument document)
		{
			return table.ReadDocumentMeta(evaluation, document);
		}

		public IReadOnlyDocumentContent ReadDocumentContent(IReadOnlyDocument document)
		{
			return table.ReadDocumentContent(evaluation, document);
		}

		public bool Contains(IReadOnlyDocument document)
		{
			return table.Contains(evaluation, document);
		}

		public void Update(IReadOnlyDocument document)
		{
			table.Update(evaluation, document);
		}

		public bool Remove(IReadOnlyDocument document)
		{
			return table.Remove(evaluation, document);
		}

		public void Clear()
		{
			table.Clear(evaluation);
		}
	}
}
