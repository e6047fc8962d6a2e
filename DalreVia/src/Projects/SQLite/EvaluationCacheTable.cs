/*
 * Keeps a multi-valued string cache in a SQLite table, one row per value, addressed by an
 * evaluator's TypeId and a key. Each operation clones the master connection, runs parameterized
 * SQL on that clone and disposes it, so calls share no command state. Add appends one key's values
 * inside a transaction, Remove deletes a key's rows, and Replace runs Remove then Add for each
 * key. TryGetValue and the two Count overloads read the rows back. CreateIndexes adds a composite
 * index over the two columns the lookups filter on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using DalreVia.Plugins;

namespace DalreVia.Projects.SQLite
{
    /// <summary>
    /// Wraps the table named "cache", which has three text columns. A key has as many rows as it
    /// has values, and nothing in the schema stops duplicate rows.
    /// </summary>
    [Localizable(false)]
    internal class EvaluationCacheTable : DatabaseTable
    {
        public EvaluationCacheTable(SQLiteConnection connection, bool createTable) : base(connection, "cache", new[]
        {
            new DatabaseTableField("evaluator_guid", "VARCHAR"),
            new DatabaseTableField("key", "VARCHAR"),
            new DatabaseTableField("value", "VARCHAR"),
        }, createTable, false)
        {
        }

        /// <summary>
        /// Appends rather than replaces: calling Add twice with the same key and values ["a","b"]
        /// leaves four rows, and TryGetValue then returns all four. An empty values sequence opens
        /// and commits a transaction that writes nothing.
        /// </summary>
        public void Add(PluginParameters evaluator, string key, IEnumerable<string> values)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                // One command serves the whole loop. Evaluator and key are bound once below, and
                // only @value changes per row.
                SQLiteCommand command = new SQLiteCommand("INSERT INTO [" + TableName + "] ([evaluator_guid], [key], [value]) VALUES (" + "@evaluator_guid" + ", " + "@key" + ", " + "@value" + ");", cloned);
                command.Parameters.Add("@evaluator_guid", DbType.String);
                command.Parameters.Add("@key", DbType.String);
                command.Parameters.Add("@value", DbType.String);

                // The evaluator is identified by its TypeId in "N" format, so every evaluator
                // sharing a TypeId reads and writes the same rows.
                command.Parameters["@evaluator_guid"].Value = evaluator.TypeId.ToString("N");
                command.Parameters["@key"].Value = key;

                SQLiteTransaction transaction = cloned.BeginTransaction();

                try
                {
                    foreach (string val in values)
                    {
                        command.Parameters["@value"].Value = val;
                        command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
                catch (DbException)
                {
                    // Only a DbException leads to the rollback, and it is rethrown so the caller
                    // still sees the failure.
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// For each pair it first deletes every row stored under the key and then inserts the new
        /// values, so on success the key holds pair.Value. Keys absent from values are left
        /// untouched, and an empty array for a key just deletes it.
        /// </summary>
        public void Replace(PluginParameters evaluator, IEnumerable<KeyValuePair<string, string[]>> values)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                SQLiteTransaction transaction = cloned.BeginTransaction(IsolationLevel.ReadCommitted);

                try
                {
                    foreach (KeyValuePair<string, string[]> pair in values)
                    {
                        // Removing first is what turns Add's append into a replacement; swapping
                        // the two calls would delete the values just added.
                        Remove(evaluator, pair.Key);
                        Add(evaluator, pair.Key, pair.Value);
                    }

                    transaction.Commit();
                }
                catch (DbException)
                {
                    transaction.Rollback();
                    throw;
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Deletes every value row of the key for this evaluator. A key with no rows affects
        /// nothing and raises no error.
        /// </summary>
        public void Remove(PluginParameters evaluator, string key)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM [" + TableName + "]" + "  " + "WHERE [evaluator_guid] = @evaluator_guid AND [key] = @key", cloned))
                    {
                        command.Parameters.Add("@evaluator_guid", DbType.String);
                        command.Parameters.Add("@key", DbType.String);

                        command.Parameters["@evaluator_guid"].Value = evaluator.TypeId.ToString("N");
                        command.Parameters["@key"].Value = key;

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
        /// Collects every value row of the key into an array and returns true only when at least
        /// one row exists. The query has no ORDER BY, so the values come back in whatever order
        /// SQLite returns.
        /// </summary>
        public bool TryGetValue(PluginParameters evaluator, string key, out string[] value)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    SQLiteCommand command = new SQLiteCommand("SELECT value FROM [" + TableName + "]" + "  " + "WHERE [evaluator_guid] = @evaluator_guid AND [key] = @key", cloned);
                    command.Parameters.Add("@evaluator_guid", DbType.String);
                    command.Parameters.Add("@key", DbType.String);
                    command.Parameters["@evaluator_guid"].Value = evaluator.TypeId.ToString("N");
                    command.Parameters["@key"].Value = key;

                    value = ReadAll<string>(command, reader => Convert.ToString(reader["value"])).ToArray();

                    // An empty array means no row exists. Because Add writes nothing for an empty
                    // sequence, a key can't be stored with zero values.
                    return value.Length > 0;
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Removes every key and value for the evaluator's TypeId in one statement, run through the
        /// base helper ExecuteIsolatedNonQuery.
        /// </summary>
        public void Clear(PluginParameters evaluator)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM [" + TableName + "]" + "  " + "WHERE [evaluator_guid] = @evaluator_guid", cloned))
                    {
                        command.Parameters.Add("@evaluator_guid", DbType.String);
                        command.Parameters["@evaluator_guid"].Value = evaluator.TypeId.ToString("N");

                        ExecuteIsolatedNonQuery(command);
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// Counts value rows, not distinct keys: key "a" with two values and key "b" with one give
        /// 3.
        /// </summary>
        public int Count(PluginParameters evaluator)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT COUNT(*) FROM [" + TableName + "]" + "  " + "WHERE [evaluator_guid] = @evaluator_guid", cloned))
                    {
                        command.Parameters.Add("@evaluator_guid", DbType.String);
                        command.Parameters["@evaluator_guid"].Value = evaluator.TypeId.ToString("N");

                        return Convert.ToInt32(command.ExecuteScalar());
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        public int Count(PluginParameters evaluator, string key)
        {
            using (SQLiteConnection cloned = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT COUNT(*) FROM [" + TableName + "]" + "  " + "WHERE [evaluator_guid] = @evaluator_guid AND [key] = @key", cloned))
                    {
                        command.Parameters.Add("@evaluator_guid", DbType.String);
                        command.Parameters.Add("@key", DbType.String);
                        command.Parameters["@evaluator_guid"].Value = evaluator.TypeId.ToString("N");
                        command.Parameters["@key"].Value = key;

                        return Convert.ToInt32(command.ExecuteScalar());
                    }
                }
                finally
                {
                    cloned.Close();
                }
            }
        }

        /// <summary>
        /// The literal name cache in the statement matches the name passed to the base constructor,
        /// so renaming the table means changing both. The (evaluator_guid, key) index serves the
        /// keyed lookups, and its leading column also serves the evaluator-only Clear and Count.
        /// </summary>
        protected override void CreateIndexes()
        {
            ExecuteIsolatedNonQuery("CREATE INDEX IF NOT EXISTS cache_index ON cache ([evaluator_guid], [key]);");
            base.CreateIndexes();
        }
    }
}
