using System.Collections.Generic;
using DalreVia.Plugins.Documents;
using GenericHelpers;
using GenericHelpers.Collections;

namespace DalreVia.Projects
{
	/// <summary>
	/// Orders documents by the natural order of their titles.
	/// </summary>
	class IReadOnlyDocumentComparer<T> : IComparer<T> where T : IReadOnlyDocument
	{
		readonly NaturalSortComparer<string> titleComparer = new NaturalSortComparer<string>();

		public int Compare(T x, T y)
		{
			return titleComparer.Compare(x.Title, y.Title);
		}
	}
}
