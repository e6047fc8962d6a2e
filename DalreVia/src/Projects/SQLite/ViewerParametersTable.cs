/*
 * Keeps one parameter string for each combination of viewer and evaluation in the SQLite table
 * "viewerparameters". Both keys are stored as GUID strings, unlike the integer ids used for
 * results. Store writes or deletes, Load reads, and DeleteAll clears an evaluation. Each operation
 * runs on a clone of MasterConnection that is closed in finally. The unique index created in
 * CreateIndexes on (viewer_guid, evaluation_guid) makes INSERT OR REPLACE keep a single row per
 * pair.
 */
using DalreVia.Plugins;
using DalreVia.Plugins.Progress;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;

namespace DalreVia.Projects.SQLite
{
    [Localizable(false)]
    class ViewerParametersTable : DatabaseTable
    {
        /// <summary>
        /// All three columns are VARCHAR. The last base argument is false here, whereas ResultTable
        /// takes it from its caller.
        /// </summary>
        public ViewerParametersTable(SQLiteConnection connection, bool createTable)
            : base(connection, "viewerparameters", new[] {
            new DatabaseTableField("viewer_guid", "VARCHAR"),
            new DatabaseTableField("evaluation_guid", "VARCHAR"),
            new DatabaseTableField("parameters", "VARCHAR") },
            createTable, false)
        {
        }

        /// <summary>
        /// Saves the viewer's parameters for an evaluation. A null or empty value deletes the
        /// stored row instead of writing an empty one.
        /// </summary>
        public void Store(Guid viewerGuid, IEvaluation evaluation, string value)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        // Deleting a pair that has no row simply affects nothing.
                        using (SQLiteCommand command = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE [viewer_guid]=@viewer_guid AND [evaluation_guid]=@evaluation_guid;", connection))
                        {
                            command.Parameters.Add("@viewer_guid", DbType.String);
                            command.Parameters.Add("@evaluation_guid", DbType.String);
                            command.Parameters["@viewer_guid"].Value = viewerGuid.ToString();
                            command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString();
                            command.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        // With the unique index on viewer and evaluation, this overwrites any
                        // earlier value for the same pair.
                        using (SQLiteCommand command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([viewer_guid], [evaluation_guid], [parameters]) VALUES (@viewer_guid, @evaluation_guid, @parameters);", connection))
                        {
                            command.Parameters.Add("@viewer_guid", DbType.String);
                            command.Parameters.Add("@evaluation_guid", DbType.String);
                            command.Parameters.Add("@parameters", DbType.String);
                            command.Parameters["@viewer_guid"].Value = viewerGuid.ToString();
                            command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString();
                            command.Parameters["@parameters"].Value = value;
                            command.ExecuteNonQuery();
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
        /// Removes the stored parameters of every viewer for the given evaluation, matched by its
        /// InstanceId string.
        /// </summary>
        public void DeleteAll(Evaluation evaluation)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid;", connection))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString();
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
        /// Returns the stored parameter string for the viewer and evaluation pair.
        /// </summary>
        internal string Load(Guid viewerGuid, IEvaluation evaluation)
        {
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM [" + TableName + "] WHERE [viewer_guid]=@viewer_guid AND [evaluation_guid]=@evaluation_guid;", connection))
                    {
                        command.Parameters.Add("@viewer_guid", DbType.String);
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters["@viewer_guid"].Value = viewerGuid.ToString();
                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString();
                        // The ?? string.Empty turns a null result into an empty string. This
                        // matches Store, which deletes the row instead of storing an empty value,
                        // so "not stored" and "empty" read the same.
                        return ReadFirst(command, reader => Convert.ToString(reader["parameters"])) ?? string.Empty;
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        protected override void CreateIndexes()
        {
            // The unique pair index is what makes Store's INSERT OR REPLACE replace the old row
            // rather than add a second one.
            ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX viewerindex ON viewerparameters ([viewer_guid], [evaluation_guid]);");
            base.CreateIndexes();
        }
    }
}
