using DalreVia.Documents;
using DalreVia.Plugins.Documents;
using System;
using System.Collections.Generic;
using DalreVia.Projects.SQLite;
using GenericHelpers;
using GenericHelpers.Collections;

namespace DalreVia.Projects
{
	/// <summary>
	/// List of all documents for project
	/// </summary>
	internal class ProjectDocumentList : StorageList<IReadOnlyDocument>
	{
		private readonly DocumentTable documentTable;									// store document details
		/// <summary>
		/// Every group list registers here, and removal checks all of them.
		/// </summary>
		private readonly List<GroupDocumentList> clientLists = new List<GroupDocumentList>();  // list of lists which refer to documents from this list

		public ProjectDocumentList(ProjectTables tables)
		{
			documentTable = tables.DocumentTable;
		}

		/// <summary>
		/// Gets the database Project Document table
		/// </summary>
		internal DocumentTable Table => documentTable;

		/// <summary>
		/// Add a new list which relies on documents from this one
		/// </summary>
		/// <param name="list">List being added</param>
		public void AddClientList(GroupDocumentList list)
		{
			clientLists.Add(list);
		}

		/// <summary>
		/// Request to remove a document from the master list, allowed
		/// only if document is not referred to by any clients
		/// </summary>
		/// <param name="source">List from which this call originated</param>
		/// <param name="document">Document being removed</param>
		public void ClientRemove(GroupDocumentList source, IReadOnlyDocument document)
		{
			// if any clients have this document, deny the removal
			foreach (var client in clientLists)
			{
				// ClientRemove runs after the source group has removed the entry, so that group no
				// longer counts as a user here.
				if (client.Contains(document)) return;
			}

			// no clients contain this document, allow removal
			Remove(document);
		}

		/// <summary>
		/// Override the default list add, this allows the master add of a document
		/// </summary>
		/// <param name="item">Document to add</param>
		protected override void ListAdd(IReadOnlyDocument item)
		{
			// don't double wrap a document (when the user tries to 
			// add the same document to two different groups)
			IReadOnlyDocument doc;
			// An item that is already an OfflineDocument is kept as is, so the same document is
			// not wrapped twice when it is added to a second group.
			if (item is OfflineDocument) doc = item;
			else doc = new OfflineDocument(documentTable, item);
			base.ListAdd(doc);
		}

		/// <summary>
		/// Retrieve all documents from the database
		/// </summary>
		/// <returns>List of documents in project</returns>
		protected override IEnumerable<IReadOnlyDocument> StorageLoadAll()
		{
			return documentTable.LoadAll();
		}

		/// <summary>
		/// Add a document to the database
		/// </summary>
		/// <param name="entry">Document to add</param>
		protected override void StorageAdd(IReadOnlyDocument entry)
		{
			// Adding a document goes through Update on the table rather than a separate insert.
			documentTable.Update(entry);
		}

		/// <summary>
		/// Remove a document from the database
		/// </summary>
		/// <param name="entry">Document to remove</param>
		/// <returns>True on success, false if not present</returns>
		protected override bool StorageRemove(IReadOnlyDocument entry)
		{
            return documentTable.Remove(entry);
		}

		/// <summary>
		/// Remove all documents from the database
		/// </summary>
		protected override void StorageClear()
		{
			documentTable.Clear();
		}

		/// <summary>
		/// Find document whose id matches that given
		/// </summary>
		/// <param name="documentId">document to find</param>
		/// <returns>IReadOnlyDocument with given id, null if not found</returns>
		public IReadOnlyDocument Find(Guid documentId)
		{
			return List.Find(doc =>
			{
				if (documentId.Equals(doc.DocumentId)) return true;
				return false;
			});
		}

		/// <summary>
		/// Given a list of document IDs return a list of IReadOnlyDocuments
		/// </summary>
		/// <param name="documentIds">Document IDs to find</param>
		/// <returns>List of IReadOnlyDocuments</returns>
		/// <remarks>
		/// Documents are returned in project list order. IDs which are not
		/// found in the project are skipped.
		/// </remarks>
		public List<IReadOnlyDocument> FindAll(IList<Guid> documentIds)
		{
			return List.FindAll(doc =>
			{
				// Uses IList.Contains, so each document costs a linear scan of the id list.
				if (documentIds.Contains(doc.DocumentId)) return true;
				return false;
			});
		}

		/// <summary>
		/// Sort all the documents by Title
		/// </summary>
		public void Sort()
		{
			List.Sort((documentA, documentB) 
				=> string.Compare(documentA.Title, documentB.Title, StringComparison.Ordinal));
			// A property change for "Items" is raised, because a refresh does not show the new
			// order.
			OnPropertyChanged("Items"); // refreshing the list doesn't work
		}

		/// <summary>
		/// Sort all documents by natural title sort
		/// </summary>
		public void NaturalSort()
		{
			// Natural order uses the document comparer instead of a plain ordinal comparison of
			// titles.
			List.Sort(new IReadOnlyDocumentComparer<IReadOnlyDocument>());
			OnPropertyChanged("Items"); // refreshing the list doesn't work
		}
	}
}
