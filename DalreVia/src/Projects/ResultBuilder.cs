using DalreVia.Plugins.Documents;

namespace DalreVia.Projects
{
	/// <summary>
	/// Creates and manages results.
	/// </summary>
	/// <remarks>
	/// If this class is configured for symmetric results, results for A vs B and
	/// B vs A are considered the same. The class will therefore swap the documents
	/// so the document with the lower id always ends up as DocumentA
	/// 
	/// The purpose of this class is to store calculated results in a cache so
	/// they don't have to be repeatedly calculated. To access the cache a unique
	/// string must be generated from the two document IDs. This joins the
	/// document IDs so the string can be used as a key.
	/// </remarks>
	internal class ResultBuilder
	{
		private readonly bool mSymmetric;

		/// <summary>
		/// Gets whether the results are symmetric.
		/// </summary>
		public bool IsSymmetric => mSymmetric;

		public ResultBuilder(bool symmetric)
		{
			mSymmetric = symmetric;
		}

		/// <summary>
		/// Generate a new result for a pair of documents.
		/// </summary>
		/// <param name="documentA">First document</param>
		/// <param name="documentB">Second document</param>
		/// <param name="score">Similarity score</param>
		/// <returns></returns>
		public Result Create(IReadOnlyDocument documentA, IReadOnlyDocument documentB, float score)
		{
			// swap documents if like documents and the results are symmetric
			if (MustSwap(documentA, documentB)) return new Result(documentB, documentA, score);
			return new Result(documentA, documentB, score);
		}

		/// <summary>
		/// Test if the order of the documents must be changed
		/// </summary>
		/// <param name="documentA">First document</param>
		/// <param name="documentB">Second document</param>
		/// <returns></returns>
		private bool MustSwap(IReadOnlyDocument documentA, IReadOnlyDocument documentB)
		{
			// Compares integer ids only; titles and Guids play no part in the order.
			return MustSwap(documentA.DocumentIdInt, documentB.DocumentIdInt);
		}

		/// <summary>
		/// Test if the order of the documents must be changed
		/// </summary>
		/// <param name="documentAid">First document id</param>
		/// <param name="documentBid">Second document id</param>
		/// <returns></returns>
		private bool MustSwap(int documentAid, int documentBid)
		{
			// Equal ids never swap, and a non-symmetric builder keeps the caller's order, so A vs
			// B and B vs A stay distinct.
			return mSymmetric && documentAid > documentBid;
		}

		/// <summary>
		/// Generate cache key for a pair of documents
		/// </summary>
		/// <param name="documentA">First document</param>
		/// <param name="documentB">Second document</param>
		/// <returns>Cache key</returns>
		public string CacheKey(IReadOnlyDocument documentA, IReadOnlyDocument documentB)
		{
			// Uses the integer id, not the Guid, so keys match the ordering Create applies to the
			// same documents.
			return CacheKey(documentA.DocumentIdInt, documentB.DocumentIdInt);
		}

		/// <summary>
		/// Generate cache key for a pair of documents
		/// </summary>
		/// <param name="documentAid">First document id</param>
		/// <param name="documentBid">Second document id</param>
		/// <returns>Cache key</returns>
		public string CacheKey(int documentAid, int documentBid)
		{
			// swap documents if like documents and the results are symmetric
			if (MustSwap(documentAid, documentBid))
			{
				// Lower id first, so ids 7 and 3 give "3;7" whichever order they arrive in.
				return documentBid + ";" + documentAid;
			}
			
			// concatenate the two document ids, separated by a semi colon
			return documentAid + ";" + documentBid;
		}
	}
}
