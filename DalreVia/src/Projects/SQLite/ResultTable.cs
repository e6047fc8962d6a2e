/*
 * Stores pairwise document scores per evaluation in the SQLite table "results", keyed by integer
 * evaluation and document ids. Every operation clones MasterConnection, runs parameterized
 * commands on the clone and closes it in finally. A unique index on (evaluation_id, document1_id,
 * document2_id) lets INSERT OR REPLACE overwrite the score of an existing pair. Get picks an
 * order-insensitive or an exact lookup, depending on whether the ResultBuilder is symmetric.
 * UpdateTableVersion rebuilds the table from the version-104 layout, which keyed rows by GUID
 * strings. It maps those GUIDs to integer ids through dictionaries the caller supplies.
 */
using DalreVia.Plugins.Documents;
using DalreVia.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using DalreVia.Plugins;
using DalreVia.Plugins.Progress;

namespace DalreVia.Projects.SQLite
{

    /// <summary>
    /// The evaluation is identified by InstanceIdInt and documents by DocumentIdInt in every query.
    /// </summary>
    [Localizable(false)]
    class ResultTable : DatabaseTable
    {
        /// <summary>
        /// Separator for the "doc1;doc2" keys that Update parses.
        /// </summary>
        private static readonly char[] splitResultChars = ";".ToCharArray();

        /// <summary>
        /// Declares the four columns of "results". The score is stored as FLOAT and read back as
        /// float.
        /// </summary>
        public ResultTable(SQLiteConnection connection, bool createTable, bool needsFix)
            : base(connection, "results", new[] {
            new DatabaseTableField("evaluation_id", "INTEGER"),
            new DatabaseTableField("document1_id", "INTEGER"),
            new DatabaseTableField("document2_id", "INTEGER"),
            new DatabaseTableField("score", "FLOAT") },
            createTable, needsFix)
        {
        }

        /// <summary>
        /// Writes all entries of results in one transaction. Each key must hold two integer
        /// document ids separated by ';', and each value is the score for that ordered pair.
        /// </summary>
        public void Update(Evaluation evaluation, IDictionary<string, float> results)
        {
            // The clone gives this batch its own connection and transaction, apart from
            // MasterConnection.
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // The command is prepared once, and only the parameter values change per
                        // row. With the unique index, writing an existing pair replaces its score.
                        using (SQLiteCommand command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([evaluation_id], [document1_id], [document2_id], [score]) VALUES (@evaluation_id, @document1_id, @document2_id, @score);", connection))
                        {
                            command.Parameters.Add("@evaluation_id", DbType.Int32);
                            command.Parameters.Add("@document1_id", DbType.Int32);
                            command.Parameters.Add("@document2_id", DbType.Int32);
                            command.Parameters.Add("@score", DbType.Double);
                            foreach (KeyValuePair<string, float> pair in results)
                            {
                                // Example: key "12;34" gives doc1Id 12 and doc2Id 34. A key
                                // without ';' leaves ids[1] out of range, and non-numeric parts
                                // make int.Parse throw.
                                string[] ids = pair.Key.Split(splitResultChars);
                                int doc1Id = int.Parse(ids[0]);
                                int doc2Id = int.Parse(ids[1]);
                                command.Parameters["@evaluation_id"].Value = evaluation.InstanceIdInt;
                                command.Parameters["@document1_id"].Value = doc1Id;
                                command.Parameters["@document2_id"].Value = doc2Id;
                                command.Parameters["@score"].Value = pair.Value;
                                command.ExecuteNonQuery();
                            }
                        }
                        transaction.Commit();
                    }
                    catch (DbException)
                    {
                        // Only DbException is caught. The rows written so far in this call are
                        // rolled back, and the error is rethrown to the caller.
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }

        private string GetIdFromGuid(string guid) => guid;
        /// <summary>
        /// Deletes every score of the evaluation in which the document appears on either side of
        /// the pair. Returns the number of deleted rows.
        /// </summary>
        public int Remove(Evaluation evaluation, IReadOnlyDocument document)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM [" + TableName + "] " +
                        " WHERE [evaluation_id] = @evaluation_id AND ([document1_id] = @document_id OR [document2_id] = @document_id)", connection))
                    {
                        command.Parameters.Add("@evaluation_id", DbType.Int32);
                        command.Parameters.Add("@document_id", DbType.Int32);
                        command.Parameters["@evaluation_id"].Value = evaluation.InstanceIdInt;
                        command.Parameters["@document_id"].Value = document.DocumentIdInt;
                        return command.ExecuteNonQuery();
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Writes or replaces a single score, with DocumentA as document1 and DocumentB as
        /// document2. No explicit transaction is used.
        /// </summary>
        public void Set(Evaluation evaluation, Result result)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([evaluation_id], [document1_id], [document2_id], [score]) VALUES (@evaluation_id, @document1_id, @document2_id, @score);", connection))
                    {
                        command.Parameters.Add("@evaluation_id", DbType.Int32);
                        command.Parameters.Add("@document1_id", DbType.Int32);
                        command.Parameters.Add("@document2_id", DbType.Int32);
                        command.Parameters.Add("@score", DbType.Double);
                        command.Parameters["@evaluation_id"].Value = evaluation.InstanceIdInt;
                        command.Parameters["@document1_id"].Value = result.DocumentA.DocumentIdInt;
                        command.Parameters["@document2_id"].Value = result.DocumentB.DocumentIdInt;
                        command.Parameters["@score"].Value = result.Score;
                        command.ExecuteNonQuery();
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Returns the stored score for the pair, or NaN when none exists. A symmetric builder also
        /// accepts the pair stored in reverse order.
        /// </summary>
        public float Get(Evaluation evaluation, IReadOnlyDocument documentA, IReadOnlyDocument documentB, ResultBuilder builder)
        {
            if (builder.IsSymmetric)
            {
                return LazyLoad(evaluation, documentA, documentB);
            }
            else
            {
                return StrictLoad(evaluation, documentA, documentB);
            }
        }

        /// <summary>
        /// Adds every score of the evaluation to results under builder.CacheKey(doc1, doc2). The
        /// dictionary is not cleared first, and existing entries with the same key are overwritten.
        /// </summary>
        public void LoadAll(Evaluation evaluation, IDictionary<string, float> results, ResultBuilder builder)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT document1_id, document2_id, score FROM [" + TableName + "] " +
                        " WHERE [evaluation_id] = @evaluation_id", connection))
                    {
                        command.Parameters.Add("@evaluation_id", DbType.Int32).Value = evaluation.InstanceIdInt;
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                int doc1Id = Convert.ToInt32(reader["document1_id"]);
                                int doc2Id = Convert.ToInt32(reader["document2_id"]);
                                float score = (float)Convert.ToDouble(reader["score"]);
                                // The dictionary key comes from the builder, so how pairs are
                                // keyed, and whether reversed pairs share a key, is left to it.
                                results[builder.CacheKey(doc1Id, doc2Id)] = score;
                            }
                        }
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }
        /// <summary>
        /// Number of stored pairs for the evaluation. This is 0 when it has none.
        /// </summary>
        public int Count(Evaluation evaluation)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT COUNT(*) FROM [" + TableName + "] " +
                        " WHERE [evaluation_id] = @evaluation_id", connection))
                    {
                        command.Parameters.Add("@evaluation_id", DbType.Int32);
                        command.Parameters["@evaluation_id"].Value = evaluation.InstanceIdInt;
                        return Convert.ToInt32(command.ExecuteScalar());
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Removes all scores of one evaluation. The unique index is dropped before the DELETE and
        /// rebuilt after it.
        /// </summary>
        public void Clear(Evaluation evaluation)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    //drop index for performance reasons
                    DropIndex();
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE [evaluation_id] = @evaluation_id", connection))
                    {
                        command.Parameters.Add("@evaluation_id", DbType.Int32);
                        command.Parameters["@evaluation_id"].Value = evaluation.InstanceIdInt;
                        command.ExecuteNonQuery();
                    }
                    //create index again
                    CreateIndex();
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        protected override void CreateIndexes()
        {
            // Uses IF NOT EXISTS, so calling this when the index already exists is harmless. The
            // statement is the same as the one in CreateIndex.
            ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX IF NOT EXISTS results_index ON results ([evaluation_id], " +
                                    "[document1_id], [document2_id]);");
            base.CreateIndexes();
        }

        /// <summary>
        /// These two helpers run through ExecuteIsolatedNonQuery, not through the cloned connection
        /// that Clear uses for its DELETE.
        /// </summary>
        private void CreateIndex() => ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX IF NOT EXISTS results_index ON results ([evaluation_id], " +
                                    "[document1_id], [document2_id]);");
        private void DropIndex() => ExecuteIsolatedNonQuery("DROP INDEX IF EXISTS results_index;");

        /// <summary>
        /// Exact-order lookup: only a row with document1 = A and document2 = B matches.
        /// </summary>
        private float StrictLoad(Evaluation evaluation, IReadOnlyDocument documentA, IReadOnlyDocument documentB)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(
                        "SELECT score FROM [" + TableName + "] WHERE " +
                        "[evaluation_id] = @evaluation_id AND [document1_id] = @document1_id AND [document2_id] = @document2_id", connection))
                    {
                        command.Parameters.Add("@evaluation_id", DbType.Int32);
                        command.Parameters.Add("@document1_id", DbType.Int32);
                        command.Parameters.Add("@document2_id", DbType.Int32);
                        command.Parameters["@evaluation_id"].Value = evaluation.InstanceIdInt;
                        command.Parameters["@document1_id"].Value = documentA.DocumentIdInt;
                        command.Parameters["@document2_id"].Value = documentB.DocumentIdInt;
                        object score = command.ExecuteScalar();
                        // No row (null) or a NULL score both become float.NaN. Callers must test
                        // with float.IsNaN, since NaN never compares equal.
                        return score == null || score is DBNull ? float.NaN : (float)Convert.ToDouble(score);
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Order-insensitive lookup: matches the pair (A, B) or (B, A).
        /// </summary>
        private float LazyLoad(Evaluation evaluation, IReadOnlyDocument documentA, IReadOnlyDocument documentB)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    // Example: if (5, 7) is stored, asking for A=7, B=5 finds it here, while
                    // StrictLoad would return NaN.
                    using (SQLiteCommand command = new SQLiteCommand(
                        "SELECT score FROM [" + TableName + "] WHERE " +
                        "[evaluation_id] = @evaluation_id AND (" +
                        "([document1_id] = @document1_id AND [document2_id] = @document2_id) OR " +
                        "([document1_id] = @document2_id AND [document2_id] = @document1_id))", connection))
                    {
                        command.Parameters.Add("@evaluation_id", DbType.Int32);
                        command.Parameters.Add("@document1_id", DbType.Int32);
                        command.Parameters.Add("@document2_id", DbType.Int32);
                        command.Parameters["@evaluation_id"].Value = evaluation.InstanceIdInt;
                        command.Parameters["@document1_id"].Value = documentA.DocumentIdInt;
                        command.Parameters["@document2_id"].Value = documentB.DocumentIdInt;
                        object score = command.ExecuteScalar();
                        return score == null || score is DBNull ? float.NaN : (float)Convert.ToDouble(score);
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Only "104" triggers a conversion. Any other version string returns true because there is
        /// nothing to convert.
        /// </summary>
        public bool UpdateTableVersion(string version, IProcessController processController, ref Dictionary<string, int> evaluationDictionary, ref Dictionary<string, int> documentDictionary)
        {
            switch (version)
            {
                case "104": return UpdateTableVersion104(processController, ref evaluationDictionary, ref documentDictionary);
            };

            return true;
        }

        /// <summary>
        /// Copies the old GUID-keyed rows into a new table "results_temp" with integer ids. It then
        /// drops the old table, renames the new one to TableName and indexes it. Any exception
        /// returns false.
        /// </summary>
        private bool UpdateTableVersion104(IProcessController processController, ref Dictionary<string, int> evaluationDictionary, ref Dictionary<string, int> documentDictionary)
        {
            long rowCounter = 0;
            string text = Resources.ResultTable_Converting_old_project_file_format_;
            processController.Progress.Report(0, text);

            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    long resultCount;
                    // The total row count is the denominator for progress. It also decides whether
                    // the extra delete and index messages are shown.
                    using (SQLiteCommand command = new SQLiteCommand("SELECT COUNT(*) FROM [" + TableName + "];", connection))
                    {
                        resultCount = Convert.ToInt32(command.ExecuteScalar());
                    }


                    // The new table has the current integer schema. It is built beside the old one
                    // so the old data stays readable until the copy ends.
                    using (SQLiteCommand command = new SQLiteCommand("CREATE TABLE [" + TableName + "_temp] ([evaluation_id] INTEGER, [document1_id] INTEGER, [document2_id] INTEGER, [score] FLOAT)", connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    text = Resources.ResultTable_Convert_old_project_file_format__loading_and_converting_old_results_;
                    processController.Progress.Report(0, text);

                    // Set when a row's evaluation or document GUID is not in the supplied
                    // dictionaries.
                    bool hasOrphanDocuments = false;
                    List<Tuple<string, string, string, float>> data = new List<Tuple<string, string, string, float>>();
                    using (SQLiteCommand command = new SQLiteCommand("SELECT evaluation_guid, document1_guid, document2_guid, score FROM [" + TableName + "];", connection))
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        int lastPercentage = 0;
                        // If the table is empty, HasRows is false and the loop never runs. The
                        // division by resultCount below is therefore reached only when resultCount
                        // > 0.
                        while (reader.HasRows && !reader.IsClosed && reader.Read())
                        {
                            ++rowCounter;
                            string evaluationGuid = reader.GetString(0);
                            string doc1Guid = reader.GetString(1);
                            string doc2Guid = reader.GetString(2);
                            float score = 0.0F;
                            if (!reader.IsDBNull(3))
                            {
                                score = reader.GetFloat(3);
                            }

                            // One unmapped GUID stops the whole read. The rows gathered so far are
                            // not written.
                            if (!evaluationDictionary.ContainsKey(evaluationGuid) ||
                                !documentDictionary.ContainsKey(doc1Guid) ||
                                !documentDictionary.ContainsKey(doc2Guid))
                            {
                                hasOrphanDocuments = true;
                                break;
                            }

                            data.Add(new Tuple<string, string, string, float>(evaluationGuid, doc1Guid, doc2Guid, score));
                            // Example: row 250 of 1000 gives 25. A report is sent only when the
                            // value rises and stays below 100, so each percentage is reported at
                            // most once.
                            var currentPercentage = (int)((rowCounter * 100) / resultCount);
                            if (currentPercentage > lastPercentage && currentPercentage < 100)
                            {
                                lastPercentage = currentPercentage;
                                processController.Progress.Report((int)((rowCounter * 100) / resultCount), text);
                            }

                            // Rows are flushed in batches of just over 10000, each written by
                            // Writer in its own transaction. This keeps the buffered list bounded.
                            if (data.Count > 10000)
                            {
                                Writer(ref data, ref evaluationDictionary, ref documentDictionary);
                                data.Clear();
                            }
                        }

                        // The remaining partial batch is written only when no orphan was found.
                        if (data.Count > 0)
                        {
                            if (!hasOrphanDocuments)
                            {
                                Writer(ref data, ref evaluationDictionary, ref documentDictionary);
                                data.Clear();
                            }
                        }
                    }

                    // old result table contain orphan documents, because documents were not deleted after processing them
                    // just deleting documents from old table to new one _guid columns were not set.
                    if (hasOrphanDocuments)
                    {
                        // Batches flushed before the orphan was met are already in the temp table.
                        // Dropping and recreating it empties it, so the renamed table starts with
                        // no results.
                        using (SQLiteCommand command = new SQLiteCommand("DROP TABLE [" + TableName + "_temp];", connection))
                        {
                            command.ExecuteNonQuery();
                        }

                        using (SQLiteCommand command = new SQLiteCommand("CREATE TABLE [" + TableName + "_temp] ([evaluation_id] INTEGER, [document1_id] INTEGER, [document2_id] INTEGER, [score] FLOAT)", connection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }

                    // For large tables (over 100000 rows) the progress text is switched before the
                    // slow drop.
                    if (resultCount > 100000)
                    {
                        text = Resources.ResultTable_Convert_old_project_file_format__deleting_old_results_;
                        processController.Progress.Report(0, text);
                    }

                    // The old table is dropped in both the orphan and the normal case. Its data is
                    // not kept after this point.
                    using (SQLiteCommand command = new SQLiteCommand("DROP TABLE [" + TableName + "];", connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    // The temp table takes the old name, so later code sees "results" in the
                    // integer layout.
                    using (SQLiteCommand command = new SQLiteCommand("ALTER TABLE [" + TableName + "_temp] RENAME TO [" + TableName + "];", connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    if (resultCount > 100000)
                    {
                        text = Resources.ResultTable_Convert_old_project_file_format__indexing_new_results_;
                        processController.Progress.Report(0, text);
                    }
                    // Dropping the old table also removed its results_index, so the name is free
                    // for the index on the renamed table.
                    ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX results_index ON [results] ([evaluation_id], [document1_id], [document2_id]);");
                }
                catch
                {
                    // Any failure in the steps above makes the conversion report false instead of
                    // throwing.
                    return false;
                }
                finally
                {
                    connection.Close();
                }

            }
            return true;
        }

        /// <summary>
        /// Inserts one batch of buffered rows into "results_temp", on its own cloned connection and
        /// inside one transaction. Each GUID string is translated to its integer id.
        /// </summary>
        private void Writer(ref List<Tuple<string, string, string, float>> dataTuples, ref Dictionary<string, int> evaluationDictionary, ref Dictionary<string, int> documentDictionary)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            using (SQLiteCommand command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "_temp] ([evaluation_id], [document1_id], [document2_id], [score]) VALUES (@evaluation_id, @document1_id, @document2_id, @score);",
                       connection))
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                command.Parameters.Add("@evaluation_id", DbType.Int32);
                command.Parameters.Add("@document1_id", DbType.Int32);
                command.Parameters.Add("@document2_id", DbType.Int32);
                command.Parameters.Add("@score", DbType.Double);
                foreach ((string evaluationGuid, string doc1Guid, string doc2Guid, float score) in dataTuples)
                {
                    // The dictionaries must contain every GUID in the batch, otherwise the indexer
                    // throws. The caller adds a tuple only after checking all three keys.
                    command.Parameters["@evaluation_id"].Value = evaluationDictionary[evaluationGuid];
                    command.Parameters["@document1_id"].Value = documentDictionary[doc1Guid];
                    command.Parameters["@document2_id"].Value = documentDictionary[doc2Guid];
                    command.Parameters["@score"].Value = score;
                    command.ExecuteNonQuery();
                }

                transaction.Commit();
            }
        }

        private (string evaluationGuid, string doc1Guid, string doc2Guid, float score)
            Converter2(SQLiteDataReader reader) =>
            (Convert.ToString(reader["evaluation_guid"]),
                     Convert.ToString(reader["document1_guid"]),
                    Convert.ToString(reader["document2_guid"]),
                    (float)Convert.ToDouble(reader["score"]));
    }
}
