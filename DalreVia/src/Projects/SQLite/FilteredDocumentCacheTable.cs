/*
 * Stores the documents of an evaluation in a SQLite table, one row per evaluation and document.
 * Each row holds the document's Guid, its integer id, its title, and its meta and content
 * serialized to XML by DocumentXmlWriter. Each public method clones the master connection, runs
 * parameterized SQL and closes the clone in a finally block. Update inserts or replaces rows
 * through the unique index from CreateIndexes. The read methods return either single XML-backed
 * parts or OfflineDocument entries that carry a loader instead of meta and content.
 * UpdateTableVersion converts older project files by copying every row into a temporary table with
 * a document_id column, filled from a Guid-to-id dictionary, and then swapping the tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using DalreVia.Documents;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Progress;

namespace DalreVia.Projects.SQLite
{
    /// <summary>
    /// Each query outside the migration filters by the evaluation's InstanceId, so rows written for
    /// one instance are invisible to an evaluation with a different InstanceId.
    /// </summary>
    [Localizable(false)]
    internal class FilteredDocumentCacheTable : DatabaseTable
    {
        /// <summary>
        /// needsFix is passed to the base constructor unchanged. The column order here differs from
        /// the migration's temporary table, which puts document_id last; the SQL elsewhere names
        /// its columns explicitly, so queries don't depend on the order.
        /// </summary>
        public FilteredDocumentCacheTable(SQLiteConnection connection, bool createTable, bool needsFix) : base(connection, "documents_cache", new[]
        {
            new DatabaseTableField("evaluation_guid", "VARCHAR"),
            new DatabaseTableField("document_guid", "VARCHAR"),
            new DatabaseTableField("document_id", "INTEGER"),
            new DatabaseTableField("title", "VARCHAR"),
            new DatabaseTableField("meta", "VARCHAR"),
            new DatabaseTableField("content", "VARCHAR"),
        }, createTable, needsFix)
        {
        }

        /// <summary>
        /// Reads the meta XML of one document and parses it into a DocumentMeta. ExecuteScalar
        /// yields only the first column of the first matching row.
        /// </summary>
        public IReadOnlyDocumentMeta ReadDocumentMeta(Evaluation evaluation, IReadOnlyDocument document)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT meta FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid AND [document_guid]=@document_guid", cloned))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters.Add("@document_guid", DbType.String);

                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
                        command.Parameters["@document_guid"].Value = document.DocumentId.ToString("N");

                        DocumentXmlReader.ReadFromXml(Convert.ToString(command.ExecuteScalar()), out DocumentMeta meta);
                        return meta;
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Same lookup as ReadDocumentMeta, but it reads the content column and parses it into a
        /// DocumentContent.
        /// </summary>
        public IReadOnlyDocumentContent ReadDocumentContent(Evaluation evaluation, IReadOnlyDocument document)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT content FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid AND [document_guid]=@document_guid", cloned))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters.Add("@document_guid", DbType.String);

                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
                        command.Parameters["@document_guid"].Value = document.DocumentId.ToString("N");

                        DocumentXmlReader.ReadFromXml(Convert.ToString(command.ExecuteScalar()), out DocumentContent content);
                        return content;
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// True only when the delete removed at least one row, so removing a document that was
        /// never cached returns false without throwing.
        /// </summary>
        public bool Remove(Evaluation evaluation, IReadOnlyDocument document)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid AND [document_guid]=@document_guid", cloned))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters.Add("@document_guid", DbType.String);

                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
                        command.Parameters["@document_guid"].Value = document.DocumentId.ToString("N");

                        return command.ExecuteNonQuery() > 0;
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// INSERT OR REPLACE replaces when the row clashes with the unique (evaluation_guid,
        /// document_guid, document_id) index from CreateIndexes, so the same document written again
        /// under the same DocumentIdInt overwrites its row. Meta and content are stored as XML
        /// text, so a round trip goes through DocumentXmlWriter here and DocumentXmlReader in the
        /// read methods.
        /// </summary>
        public void Update(Evaluation evaluation, IReadOnlyDocument document)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([evaluation_guid], [document_guid], [document_id], [title], [meta], [content]) VALUES (" + "@evaluation_guid" + ", " + "@document_guid" + ", " + "@document_id" + ", " + "@title" + ", " + "@meta" + ", " + "@content" + ")", cloned))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters.Add("@document_guid", DbType.String);
                        command.Parameters.Add("@document_id", DbType.Int32);
                        command.Parameters.Add("@title", DbType.String);
                        command.Parameters.Add("@meta", DbType.String);
                        command.Parameters.Add("@content", DbType.String);

                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
                        command.Parameters["@document_guid"].Value = document.DocumentId.ToString("N");
                        command.Parameters["@document_id"].Value = document.DocumentIdInt;
                        command.Parameters["@title"].Value = document.Title;
                        command.Parameters["@meta"].Value = DocumentXmlWriter.WriteToXml(document.Meta);
                        command.Parameters["@content"].Value = DocumentXmlWriter.WriteToXml(document.Content);

                        command.ExecuteNonQuery();
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Documents are keyed by DocumentId before writing, so a repeated document collapses to
        /// its last occurrence. For A, B, A', where A and A' share an id, two rows are written: B
        /// and A'.
        /// </summary>
        public void Update(Evaluation evaluation, IEnumerable<IReadOnlyDocument> documents)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    SQLiteTransaction transaction = cloned.BeginTransaction(IsolationLevel.ReadCommitted);
                    try
                    {
                        // The bulk Update writes the whole batch in one transaction on one clone,
                        // so a failing write leaves none of the batch behind.
                        var cache = new Dictionary<Guid, IReadOnlyDocument>();
                        foreach (IReadOnlyDocument doc in documents)
                        {
                            cache[doc.DocumentId] = doc;
                        }
                        Update(cache, evaluation);

                        transaction.Commit();
                    }
                    catch (DbException)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Writes every dictionary entry with one reused INSERT OR REPLACE command inside one
        /// transaction on its own clone. A DbException rolls back the batch and is rethrown. The
        /// evaluation Guid is the same on every row; only the document fields change per iteration,
        /// and the order in which the dictionary is enumerated doesn't matter because the rows are
        /// independent.
        /// </summary>
        internal void Update(Dictionary<Guid, IReadOnlyDocument> cache, Evaluation evaluation)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    SQLiteTransaction transaction = cloned.BeginTransaction();
                    try
                    {
                        using (SQLiteCommand command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([evaluation_guid], [document_guid], [document_id], [title], [meta], [content]) VALUES (" + "@evaluation_guid" + ", " + "@document_guid" + ", " + "@document_id" + ", " + "@title" + ", " + "@meta" + ", " + "@content" + ")", cloned))
                        {
                            command.Parameters.Add("@evaluation_guid", DbType.String);
                            command.Parameters.Add("@document_guid", DbType.String);
                            command.Parameters.Add("@document_id", DbType.Int32);
                            command.Parameters.Add("@title", DbType.String);
                            command.Parameters.Add("@meta", DbType.String);
                            command.Parameters.Add("@content", DbType.String);

                            foreach (Guid guid in cache.Keys)
                            {
                                command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
                                // Each column looks up the entry by its key. When the public
                                // Update built the dictionary, guid and cache[guid].DocumentId are
                                // the same value.
                                command.Parameters["@document_guid"].Value = cache[guid].DocumentId.ToString("N");
                                command.Parameters["@document_id"].Value = cache[guid].DocumentIdInt;
                                command.Parameters["@title"].Value = cache[guid].Title;
                                command.Parameters["@meta"].Value = DocumentXmlWriter.WriteToXml(cache[guid].Meta);
                                command.Parameters["@content"].Value = DocumentXmlWriter.WriteToXml(cache[guid].Content);

                                command.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                    catch (DbException)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Deletes every cached document of this evaluation in one statement and leaves other
        /// evaluations' rows in place.
        /// </summary>
        public void Clear(Evaluation evaluation)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE " + "[evaluation_guid]=@evaluation_guid" + "", cloned))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");

                        command.ExecuteNonQuery();
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Reads only document_guid, document_id and title and leaves meta and content in the
        /// table; each OfflineDocument gets the loader instead, which keeps this scan light on
        /// large caches. new Guid parses the stored "N" text back, and a value that isn't a Guid
        /// string throws FormatException.
        /// </summary>
        public OfflineDocument[] LoadAll(Evaluation evaluation, IDocumentLoader loader)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT [document_guid], " + "[document_id], " + "[title] " + "FROM [" + TableName + "] WHERE " + "[evaluation_guid]=@evaluation_guid" + ";", cloned))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String).Value = evaluation.InstanceId.ToString("N");
                        return ReadAll<OfflineDocument>(command, reader => new OfflineDocument(loader, new Guid(Convert.ToString(reader["document_guid"])), Convert.ToInt32(reader["document_id"]), Convert.ToString(reader["title"]))).ToArray();
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Counts by evaluation and document Guid and ignores document_id, so a document cached
        /// under any integer id counts as present.
        /// </summary>
        public bool Contains(Evaluation evaluation, IReadOnlyDocument document)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT COUNT(*) FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid AND [document_guid] = @document_guid;", cloned))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters.Add("@document_guid", DbType.String);

                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
                        command.Parameters["@document_guid"].Value = document.DocumentId.ToString("N");

                        return Convert.ToInt32(command.ExecuteScalar()) > 0;
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// This unique triple is what the INSERT OR REPLACE in Update collides on. IF NOT EXISTS
        /// lets the call run again when the index already exists.
        /// </summary>
        protected override void CreateIndexes()
        {
            ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX IF NOT EXISTS documentscache_index ON [" + TableName + "] ([evaluation_guid], [document_guid], [document_id]);");
        }

        /// <summary>
        /// Dispatches on the project file version string: only "104" runs a conversion, and any
        /// other value returns true with no change. The result is false only when that conversion
        /// failed.
        /// </summary>
        public bool UpdateTableVersion(string version, IProcessController processController, ref Dictionary<string, int> evaluationDictionary, ref Dictionary<string, int> documentDictionary)
        {
            switch (version)
            {
                case "104":
                    return UpdateTableVersion104(processController, ref documentDictionary);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Converts in four steps: create documents_cache_temp with document_id last, copy all rows
        /// across in batches (looking up each document's integer id in documentDictionary by its
        /// Guid string), drop the old table, then rename the temp table and build the unique index.
        /// Any exception at any step is swallowed and turned into false, so callers must check the
        /// return value; the clone is closed either way.
        /// </summary>
        private bool UpdateTableVersion104(IProcessController processController, ref Dictionary<string, int> documentDictionary)
        {
            string progressText = Properties.Resources.FilteredDocumentCacheTable_Converting_old_project_file_format__convert_document_cache_;
            processController.Progress.Report(0, progressText);

            // cnt counts the rows read so far and drives the progress percentage.
            int cnt = 0;

            using (SQLiteConnection clonedConnection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand createCommand = new SQLiteCommand("CREATE TABLE [" + TableName + "_temp] ([evaluation_guid] VARCHAR, [document_guid] VARCHAR, [title] VARCHAR, [meta] VARCHAR, [content] VARCHAR, [document_id] INTEGER);", clonedConnection))
                    {
                        createCommand.ExecuteNonQuery();
                    }

                    List<Tuple<string, string, string, string, string>> dataTuples = new List<Tuple<string, string, string, string, string>>();

                    using (SQLiteCommand command = new SQLiteCommand("SELECT [evaluation_guid], [document_guid], [title], [meta], [content] FROM [" + TableName + "];", clonedConnection))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            // prev holds the last reported percentage, so each whole percent is
                            // reported once.
                            int prev = 0;

                            while (reader.HasRows == true && reader.IsClosed == false && reader.Read() == true)
                            {
                                cnt++;

                                // GetString throws on a NULL in any of these five columns, which
                                // ends the conversion with false.
                                string evaluationGuid = reader.GetString(0);
                                string documentGuid = reader.GetString(1);
                                string title = reader.GetString(2);
                                string meta = reader.GetString(3);
                                string content = reader.GetString(4);

                                dataTuples.Add(new Tuple<string, string, string, string, string>(evaluationGuid, documentGuid, title, meta, content));

                                // Progress uses documentDictionary.Count as the expected row
                                // total, with integer division. With 400 entries, row 4 gives 1%
                                // and row 8 gives 2%, while rows 5 to 7 stay at 1 and report
                                // nothing. Values of 100 and above are not reported here.
                                int curr = cnt * 100 / documentDictionary.Count;
                                if (curr > prev && curr < 100)
                                {
                                    prev = curr;
                                    processController.Progress.Report(cnt * 100 / documentDictionary.Count, progressText);
                                }
                                // Flushes once more than 10000 tuples are buffered, that is at
                                // 10001, which bounds memory on large caches. Clear then empties
                                // the list for the next batch.
                                if (dataTuples.Count > 10000)
                                {
                                    Writer(ref dataTuples, ref documentDictionary);
                                    dataTuples.Clear();
                                }
                            }

                            // Writes the final partial batch; without this, up to 10000 trailing
                            // rows would be missing from the new table.
                            if (dataTuples.Count > 0)
                            {
                                Writer(ref dataTuples, ref documentDictionary);
                                dataTuples.Clear();
                            }
                        }
                    }

                    // In SQLite, dropping a table also drops its indexes, so the index can be
                    // created again below without IF NOT EXISTS.
                    using (SQLiteCommand dropCommand = new SQLiteCommand("DROP TABLE [" + TableName + "];", clonedConnection))
                    {
                        dropCommand.ExecuteNonQuery();
                    }

                    // After the rename, the temp table carries the old name, so later queries that
                    // use TableName reach the converted data.
                    using (SQLiteCommand renameCommand = new SQLiteCommand("ALTER TABLE [" + TableName + "_temp] RENAME TO [" + TableName + "];", clonedConnection))
                    {
                        renameCommand.ExecuteNonQuery();
                    }

                    // The table name is written literally and equals TableName. If the copied rows
                    // contain a duplicate (evaluation_guid, document_guid, document_id) triple,
                    // this statement fails and the conversion returns false.
                    ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX documentscache_index ON [documents_cache] ([evaluation_guid], [document_guid], [document_id]);");
                }
                catch
                {
                    return false;
                }
                finally
                {
                    clonedConnection.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Inserts one batch into the temp table on a separate clone inside its own transaction,
        /// committed per batch, so earlier batches stay written if a later one fails. document_id
        /// comes from documentDictionary keyed by the Guid string, and a Guid missing from it
        /// throws KeyNotFoundException, which the caller's catch turns into false.
        /// </summary>
        private void Writer(ref List<Tuple<string, string, string, string, string>> dataTuples, ref Dictionary<string, int> documentDictionary)
        {
            using (SQLiteConnection clonedConnection = (SQLiteConnection)MasterConnection.Clone())
            {
                // The temp table has no unique index yet, so OR REPLACE has nothing to collide
                // with and each tuple adds a row.
                using (SQLiteCommand command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "_temp] ([evaluation_guid], [document_guid], [title], [meta], [content], [document_id]) VALUES (@evaluation_guid, @document_guid, @title, @meta, @content, @document_id);", clonedConnection))
                {
                    using (SQLiteTransaction transaction = clonedConnection.BeginTransaction())
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters.Add("@document_guid", DbType.String);
                        command.Parameters.Add("@title", DbType.String);
                        command.Parameters.Add("@meta", DbType.String);
                        command.Parameters.Add("@content", DbType.String);
                        command.Parameters.Add("@document_id", DbType.Int32);

                        foreach (Tuple<string, string, string, string, string> tup in dataTuples)
                        {
                            command.Parameters["@evaluation_guid"].Value = tup.Item1;
                            command.Parameters["@document_guid"].Value = tup.Item2;
                            command.Parameters["@title"].Value = tup.Item3;
                            command.Parameters["@meta"].Value = tup.Item4;
                            command.Parameters["@content"].Value = tup.Item5;
                            command.Parameters["@document_id"].Value = documentDictionary[tup.Item2];

                            command.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }
            }
        }

        private string Converter2(SQLiteDataReader reader)
        {
            return Convert.ToString(reader["guid"]);
        }
    }
}
