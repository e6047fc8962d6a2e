/*
 * Holds an immutable pairing of two documents with their similarity score, all fixed at
 * construction.
 */
using DalreVia.Plugins.Documents;

namespace DalreVia.Projects
{
	/// <summary>
	/// Represents a comparison between two documents and score
	/// </summary>
	internal class Result
	{
		private readonly IReadOnlyDocument mDocumentA;
		private readonly IReadOnlyDocument mDocumentB;
		private readonly float mScore;

		public Result(IReadOnlyDocument documentA, IReadOnlyDocument documentB, float score)
		{
			mDocumentA = documentA;
			mDocumentB = documentB;
			mScore = score;
		}

		/// <summary>
		/// When a symmetric ResultBuilder creates the result, DocumentA's integer id is never
		/// greater than DocumentB's.
		/// </summary>
		public IReadOnlyDocument DocumentA => mDocumentA;

		public IReadOnlyDocument DocumentB => mDocumentB;

		public float Score => mScore;
	}
}
