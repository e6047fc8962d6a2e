using DalreVia.Plugins.Documents;
using System;
using System.Collections.Generic;
using System.Timers;
using DalreVia.Projects.SQLite;
using DalreVia.Properties;
using GenericHelpers.Collections;

namespace DalreVia.Projects
{
	/// <summary>
	/// Represents a list of documents within a group, with entries in sorted order
	/// and synced back to the database always.
	/// </summary>
	[Serializable]
	internal class GroupDocumentList : StorageList<IReadOnlyDocument>
	{
		/// <summary>
		/// One list per group; each entry must be the same instance held in the master list.
		/// </summary>
		private readonly int mGroupId;                     // group which this list represents
		private readonly ProjectDocumentList mReferenceList; // master list of all documents
		private readonly GroupDocumentTable mStorage;      // database access
           
		public GroupDocumentList(ProjectTables projectTables, ProjectDocumentList referenceList, int groupId)
		{
            mStorage = projectTables.GroupDocumentTable;
			mReferenceList = referenceList;
			// Registering here lets the master list refuse to drop a document while this group
			// still holds it.
			mReferenceList.AddClientList(this);
			mGroupId = groupId;
			Sorted = true;
		}

		/// <summary>
		/// Retrieve documents from the database.
		/// Found documents are matched to the current project documents and
		/// the appropriate IReadOnlyDocument will be returned for each document.
		/// </summary>
		/// <returns>List of all documents in the group</returns>
		protected override IEnumerable<IReadOnlyDocument> StorageLoadAll()
		{
			// Ids not present in the master list are skipped, and the result follows master list
			// order rather than this group's order.
			return mReferenceList.FindAll(mStorage.LoadAll(mGroupId));
		}

		/// <summary>
		/// Override the default list add, with extra checking.
		/// </summary>
		/// <param name="item">Document to add</param>
		protected override void ListAdd(IReadOnlyDocument item)
		{
			// attempt to find matching document in project
			var foundDocument = mReferenceList.Find(item.DocumentId);
			
			// if the document is NOT found, we need to add it
			if (foundDocument == null)
			{
				// add document to the main project list
				// this will also commit it to the database ready
				// for inclusion in this group
				mReferenceList.Add(item);
				// Looked up again because the master list wraps the item, and the wrapped instance
				// is the one this group must hold.
				foundDocument = mReferenceList.Find(item.DocumentId);
				// if this is still null something has gone wrong
				if (foundDocument == null)
					throw new Exception(Resources.GroupDocumentList_Internal_error__referenceList_behaves_incorrectly__);
			}

			// add found document to group list (not storage); the lock keeps it apart from the
			// timer's sort
			lock (List)
			{
				base.ListAdd(foundDocument);
			}
		}

		/// <summary>
		/// Override the default removal - we may need to remove the group from the
		/// project reference list.
		/// </summary>
		/// <param name="entry">Document to remove</param>
		/// <returns>True on success, false if not in the list</returns>
		protected override bool ListRemove(IReadOnlyDocument entry)
		{
			// remove document from group
			lock (List)
			{
				if (!base.ListRemove(entry)) return false;
			}
			// remove document from master project list
			mReferenceList.ClientRemove(this, entry);
			// Only a document actually in this group triggers the master list check.
			return true;
		}

		/// <summary>
		/// Add a document to the database
		/// </summary>
		/// <param name="entry">Document to add</param>
		protected override void StorageAdd(IReadOnlyDocument entry)
		{
			mStorage.Add(mGroupId, entry);
		}

		/// <summary>
		/// Remove a document from the database
		/// </summary>
		/// <param name="entry">Document to remove</param>
		/// <returns>True on success, false if not found</returns>
		protected override bool StorageRemove(IReadOnlyDocument entry)
		{
			return mStorage.Remove(mGroupId, entry);
		}

		/// <summary>
		/// Remove all documents in this group from the database
		/// </summary>
		protected override void StorageClear()
		{
			mStorage.Clear(mGroupId);
		}

		/// <summary>
		/// Find document with specified ID in this group
		/// </summary>
		/// <param name="documentId">document to find</param>
		/// <returns></returns>
		public IReadOnlyDocument Find(Guid documentId)
		{
			// Returns null when the id is not in this group.
			return List.Find(doc => documentId.Equals(doc.DocumentId));
		}

		/// <summary>
		/// Sort the documents (sorted by title)
		/// </summary>
		protected override void DoSort()
		{
			// sorting takes a long time, don't do it until changes stop happening
			if (UpdateTimer == null)
			{
				// 500mS timer created when DoSort is first called
				UpdateTimer = new Timer(500);
				// Subscribed once, when the timer is first created, so repeated calls never add a
				// second handler.
				UpdateTimer.Elapsed += UpdateTimerElapsed;
				UpdateTimer.Start();
			}
			else
			{
				// reset timer so it starts counting again from 500mS
				UpdateTimer.Stop();
				// Stop then Start restarts the 500 ms count, so a burst of changes leads to a
				// single sort after the last one.
				UpdateTimer.Start();
			}
		}

		/// <summary>
		/// Do the actual sorting
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UpdateTimerElapsed(object sender, EventArgs e)
		{
			// Stopped first so the sort runs once per quiet period rather than repeating every 500
			// ms.
			UpdateTimer.Stop();
			// The timer fires on a pool thread, so the sort takes the lock that adds and removes take.
			lock (List)
			{
				List.Sort((documentA, documentB) 
					=> string.Compare(documentA.Title, documentB.Title, StringComparison.Ordinal));
			}
			Refresh();
		}
	}
}
