/*
 * Wraps SQLite tables behind typed methods: a shared base class holds a master connection, a table
 * name and a column list, and subclasses store group-to-document assignments, log entries per
 * evaluation, and documents whose meta and content are saved as XML strings. On construction a
 * table is either created from its column list, which then runs the virtual index and
 * default-entry hooks, or probed by selecting every listed column so that a missing column raises
 * an error. Almost every operation clones the master connection, runs its command on the clone and
 * closes the clone in a finally block, so no command shares a connection with another call. Guids
 * are written and matched in the "N" format (32 hex digits, no hyphens). The document table also
 * passes itself to each loaded document as the loader for its meta and content, and can convert an
 * older table layout by adding and numbering an id column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace DalreVia.Projects.SQLite
{
    /// <summary>
    /// Table class
    /// </summary>
    public class DatabaseTable
    {
        /// <summary>
        /// Column list used to build the CREATE TABLE statement and the probe query in CheckTable;
        /// it is kept as given and enumerated again on each use.
        /// </summary>
        private readonly IEnumerable<DatabaseTableField> structure;
        private readonly string tableName;

        /// <summary>
        /// Creates a new instance of <seealso cref="DatabaseTable"/>
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="tableName">Table name</param>
        /// <param name="structure">Table structure</param>
        /// <param name="createTable">Create the table?</param>
        /// <param name="needsFix">This table needs a fix before readable?</param>
        public DatabaseTable(SQLiteConnection connection, string tableName,
            IEnumerable<DatabaseTableField> structure, bool createTable, bool needsFix = false)
        {
            // These three assignments must come before CreateTable or CheckTable, because both
            // read MasterConnection, TableName and Structure.
            MasterConnection = connection;
            this.tableName = tableName;
            this.structure = structure;

            // create if necessary
            if (createTable)
            {
                // CreateTable calls the virtual CreateIndexes and CreateDefaultEntries from inside
                // this base constructor, so overrides run before the subclass constructor body and
                // can rely only on state set above.
                CreateTable();
            }
            else if (!needsFix)
            {
                // Skipped when needsFix is true: a table in an older layout lacks listed columns,
                // and the probe in CheckTable would fail on them before the layout is converted.
                CheckTable();
            }
        }

        /// <summary>
        /// Master database connection
        /// </summary>
        public SQLiteConnection MasterConnection { get; private set; }

        /// <summary>
        /// Name of the table
        /// </summary>
        public string TableName => tableName;

        /// <summary>
        /// Structure of the table
        /// </summary>
        public IEnumerable<DatabaseTableField> Structure => structure;

        /// <summary>
        /// Executes a non-query command
        /// </summary>
        protected int ExecuteNonQuery(string query)
        {
            // The clone is never opened here, so the command relies on the clone already being
            // open; the finally block below closes it even when the command throws.
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    // Returns the number of rows the statement changed, as reported by SQLite.
                    return new SQLiteCommand(query, connection).ExecuteNonQuery();
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Executes a scalar query
        /// </summary>
        protected object ExecuteScalarQuery(string query)
        {
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    // Returns the first column of the first result row, or null when the query
                    // yields no rows.
                    return new SQLiteCommand(query, connection).ExecuteScalar();
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Executes a non-query command
        /// </summary>
        protected int ExecuteIsolatedNonQuery(SQLiteCommand command)
        {
            // SQLite transactions belong to the connection, so the command runs inside this
            // transaction without being assigned to it.
            using (var transaction = command.Connection.BeginTransaction())
            {
                try
                {
                    int rowsAffected = command.ExecuteNonQuery();
                    transaction.Commit();
                    return rowsAffected;
                }
                catch (DbException)
                {
                    // Only database errors are rolled back explicitly; for any other exception,
                    // disposing the uncommitted transaction at the end of the using block rolls it
                    // back.
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Executes a non-query command
        /// </summary>
        protected int ExecuteIsolatedNonQuery(string query)
        {
            // Same as the overload above, but on a fresh clone of the master connection, which is
            // closed afterwards.
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    var command = new SQLiteCommand(query, connection);
                    using (var transaction = command.Connection.BeginTransaction())
                    {
                        try
                        {
                            int rowsAffected = command.ExecuteNonQuery();
                            transaction.Commit();
                            return rowsAffected;
                        }
                        catch (DbException)
                        {
                            transaction.Rollback();
                            throw;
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
        /// Creates the indexes if necessary
        /// </summary>
        protected virtual void CreateIndexes()
        {

        }

        /// <summary>
        /// Creates default entries if necessary
        /// </summary>
        protected virtual void CreateDefaultEntries()
        {

        }

        /// <summary>
        /// Creates the actual table
        /// </summary>
        protected void CreateTable()
        {
            // The CREATE TABLE statement runs on its own clone and is committed before the hooks
            // run, so the hooks, which use their own clones, see the new table.
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                var transaction = connection.BeginTransaction();
                try
                {
                    // For the group table this builds "CREATE TABLE [documentgroups] ([group_id]
                    // VARCHAR,[document_guid] VARCHAR);"; each field type is inserted as written,
                    // so it can carry constraints such as "VARCHAR PRIMARY KEY".
                    var query = "CREATE TABLE [" + TableName + "] ("
                        + string.Join(",", Structure.Select(field => "[" + field.Name + "] " + field.Type).ToArray())
                        + ");";
                    new SQLiteCommand(query, connection).ExecuteNonQuery();
                    transaction.Commit();
                    // Overrides such as the document table's index creation run here, once, right
                    // after the table is made.
                    CreateIndexes();
                    CreateDefaultEntries();
                }
                catch (DbException)
                {
                    transaction.Rollback();
                    throw;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Checks the table for compatibility
        /// </summary>
        protected void CheckTable()
        {
            // The result is discarded; the query exists only to raise an SQLite error when any
            // listed column is missing. For the document table it reads "SELECT
            // [guid],[id],[title],[meta],[content] FROM documents WHERE 1 LIMIT 1".
            ExecuteScalarQuery(
              "SELECT " + string.Join(",", Structure.Select(field => "[" + field.Name + "]").ToArray())
              + " FROM " + TableName + " WHERE 1 LIMIT 1");
        }

        /// <summary>
        /// Reads the first row in the command
        /// </summary>
        protected T ReadFirst<T>(SQLiteCommand command, Func<SQLiteDataReader, T> converter) where T : class
        {
            // Returns the converter's result for the first row, or null when the command yields no
            // rows; only the first row is read.
            using (var reader = command.ExecuteReader())
            {
                // HasRows is false for an empty result, which takes the null branch without
                // calling the converter.
                if (reader.HasRows && !reader.IsClosed && reader.Read())
                {
                    T t = converter.Invoke(reader);
                    reader.Close();
                    return t;
                }
                else
                {
                    reader.Close();
                    return (T)null;
                }
            }
        }

        /// <summary>
        /// Reads the first row in the command
        /// </summary>
        protected T ReadFirst<T>(SQLiteConnection connection, string querystr, Func<SQLiteDataReader, T> converter)
            where T : class
        {
            // The command is disposed after the read; the caller owns the connection and must have
            // it open.
            using (var command = new SQLiteCommand(querystr, connection))
            {
                return ReadFirst(command, converter);
            }
        }

        /// <summary>
        /// Reads the first row in the command
        /// </summary>
        protected T ReadFirst<T>(Func<SQLiteDataReader, T> converter) where T : class
        {
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    // With no ORDER BY, this is whichever row SQLite returns first.
                    return ReadFirst(connection, "SELECT * FROM [" + TableName + "] LIMIT 1", converter);
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Reads all rows in the command
        /// </summary>
        protected IEnumerable<T> ReadAll<T>(SQLiteCommand command, Func<SQLiteDataReader, T> converter)
        {
            // This is an iterator: the command runs only when the sequence is first enumerated, so
            // the connection must still be open at that point.
            using (var reader = command.ExecuteReader())
            {
                // Each row is handed to the converter while the reader is positioned on it; the
                // converter must copy what it needs before the next Read.
                while (reader.HasRows && !reader.IsClosed && reader.Read())
                {
                    yield return converter.Invoke(reader);
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Reads all rows which match the query string
        /// </summary>
        protected IEnumerable<T> ReadAll<T>(string queryString, Func<SQLiteDataReader, T> converter)
        {
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    var command = new SQLiteCommand(queryString, connection);
                    // ToList reads every row now, before the finally block closes the connection;
                    // returning the lazy sequence would let enumeration run on a closed
                    // connection.
                    return ReadAll(command, converter).ToList();
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Reads all rows in the table
        /// </summary>
        protected IEnumerable<T> ReadAll<T>(Func<SQLiteDataReader, T> converter)
        {
            // Selects every column of every row in the order SQLite returns them.
            return ReadAll("SELECT * FROM [" + TableName + "]", converter);
        }

        /// <summary>
        /// Empties the table
        /// </summary>
        protected void DeleteAll()
        {
            // A DELETE without WHERE removes every row but keeps the table and its indexes.
            ExecuteNonQuery("DELETE FROM [" + TableName + "];");
        }
    }

    /// <summary>
    /// Group document table
    /// </summary>
    [Localizable(false)]
    internal class GroupDocumentTable : DatabaseTable
    {
        /// <summary>
        /// Creates a new instance of <seealso cref="GroupDocumentTable"/>.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="createTable">Create table?</param>
        public GroupDocumentTable(SQLiteConnection connection, bool createTable)
            : base(connection, "documentgroups", new DatabaseTableField[] {
          new DatabaseTableField("group_id", "VARCHAR"),
          new DatabaseTableField("document_guid", "VARCHAR")
        }, createTable, false)
        {

        }

        /// <summary>
        /// Loads all group assignments for a group
        /// </summary>
        public Guid[] LoadAll(int groupId)
        {
            // Returns the guids of all documents assigned to the given group, in the order SQLite
            // returns them; an unknown group gives an empty array.
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (var command = new SQLiteCommand(
                        "SELECT document_guid FROM [" + TableName
                        + "] WHERE [group_id]=@group_id", connection))
                    {
                        // The group id is bound as an integer although the column is declared
                        // VARCHAR; Add binds it the same way, so stored and queried values match.
                        command.Parameters.Add("@group_id", DbType.Int32).Value = groupId;
                        // Each stored string is parsed back with the Guid constructor; ToArray
                        // finishes reading before the connection is closed below.
                        return ReadAll(command, (reader) => new Guid(Convert.ToString(reader["document_guid"]))).ToArray();
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Removes a document from group by guid
        /// </summary>
        public bool Remove(int groupId, Plugins.Documents.IReadOnlyDocument document)
        {
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (var command = new SQLiteCommand(
                        "DELETE FROM [" + TableName + "]"
                        + " WHERE [group_id]=@group_id AND [document_guid]=@document_guid",
                        connection))
                    {
                        command.Parameters.Add("@group_id", DbType.Int32);
                        command.Parameters.Add("@document_guid", DbType.String);
                        // The guid must use the same "N" format that Add writes, or the WHERE
                        // clause matches no row.
                        command.Parameters["@document_guid"].Value = document.DocumentId.ToString("N");
                        command.Parameters["@group_id"].Value = groupId;

                        // True when at least one row was deleted, false when the document was not
                        // in that group.
                        return command.ExecuteNonQuery() > 0;
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Adds a document to group
        /// </summary>
        public void Add(int groupId, Plugins.Documents.IReadOnlyDocument document)
        {
            // Goes through the collection overload so a single insert takes the same transaction
            // path.
            Add(groupId, new[] { document });
        }

        /// <summary>
        /// Adds a collection of documents to group
        /// </summary>
        public void Add(int groupId, IEnumerable<Plugins.Documents.IReadOnlyDocument> documents)
        {
            // All inserts run on one connection under this transaction.
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                // One transaction covers every insert, so either all documents are added or, on a
                // database error, none are.
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        using (var command = new SQLiteCommand(
                            "INSERT OR IGNORE INTO [" + TableName + "]"
                            + " ([group_id], [document_guid]) VALUES (@group_id, @document_guid)",
                            connection, transaction))
                        {
                            // The group id is set once and reused for every row; only the document
                            // guid changes inside the loop.
                            command.Parameters.Add("@group_id", DbType.Int32).Value = groupId;
                            command.Parameters.Add("@document_guid", DbType.String);
                            foreach (var document in documents)
                            {
                                // A document that fails to insert stops the loop, and earlier
                                // inserts are rolled back with the transaction.
                                command.Parameters["@document_guid"].Value = document.DocumentId.ToString("N");
                                // INSERT OR IGNORE together with the unique index on (group_id,
                                // document_guid) makes adding an existing pair a silent no-op
                                // instead of an error.
                                command.ExecuteNonQuery();
                            }
                        }

                        // Committed only after every document in the collection has been inserted.
                        transaction.Commit();
                    }
                    catch (DbException)
                    {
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

        /// <summary>
        /// Clears the group assignment table
        /// </summary>
        public void Clear(int groupId)
        {
            // Removes every assignment of the given group and leaves other groups untouched.
            using (var command = new SQLiteCommand(
                "DELETE FROM [" + TableName + "] WHERE [group_id]=@group_id;",
                (SQLiteConnection)MasterConnection.Clone()))
            {
                command.Parameters.Add("@group_id", DbType.Int32).Value = groupId;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the indexes
        /// </summary>
        protected override void CreateIndexes()
        {
            // IF NOT EXISTS makes this a no-op when the index is already there; the uniqueness it
            // enforces is what lets INSERT OR IGNORE in Add skip duplicate pairs.
            ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX IF NOT EXISTS docgroupchecker ON documentgroups ([group_id], [document_guid]);");
            base.CreateIndexes();
        }
    }

    /// <summary>
    /// Table that contains log items
    /// </summary>
    [Localizable(false)]
    internal class LogTable : DatabaseTable
    {
        /// <summary>
        /// Creates a new instance of <seealso cref="LogTable"/>
        /// </summary>
        /// <param name="connection">SQLite connection</param>
        /// <param name="createTable">Should the table be created?</param>
        public LogTable(SQLiteConnection connection, bool createTable)
            : base(connection, "logs", new DatabaseTableField[] {
          new DatabaseTableField("evaluation_guid", "VARCHAR"),
          new DatabaseTableField("timestamp", "VARCHAR"),
          new DatabaseTableField("severity", "INT"),
          new DatabaseTableField("message", "VARCHAR")
        }, createTable, false)
        {

        }

        /// <summary>
        /// Clears all logs associated with an evaluation
        /// </summary>
        public void Clear(Evaluation evaluation)
        {
            // Deletes every log row whose evaluation guid matches this evaluation's InstanceId in
            // "N" format.
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command =
                    new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid;",
                        connection))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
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
        /// Adds an log entry
        /// </summary>
        public void Add(Evaluation evaluation, Plugins.Logging.LogEntry entry)
        {
            // Inserts one log row per call, each on its own clone and outside any explicit
            // transaction.
            using (SQLiteConnection connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (SQLiteCommand command =
                    new SQLiteCommand("INSERT INTO [" + TableName + "] ([evaluation_guid],"
                                      + " [timestamp], [severity], [message]) VALUES (@evaluation_guid,"
                                      + " @timestamp, @severity, @message)", connection))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters.Add("@timestamp", DbType.String);
                        command.Parameters.Add("@severity", DbType.Int32);
                        command.Parameters.Add("@message", DbType.String);

                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
                        // The timestamp is stored as its tick count in invariant digits, and
                        // LoadAll turns it back with new DateTime(ticks); the DateTimeKind is not
                        // stored, so values read back have Unspecified kind.
                        command.Parameters["@timestamp"].Value = entry.Timestamp.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        // The severity enum is stored as its integer value and cast back to
                        // LogSeverity in LoadAll.
                        command.Parameters["@severity"].Value = (int)entry.Severity;
                        command.Parameters["@message"].Value = entry.Message;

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
        /// Loads all logs associated with an evaluation
        /// </summary>
        public IEnumerable<Plugins.Logging.LogEntry> LoadAll(Evaluation evaluation)
        {
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (var command = new SQLiteCommand(
                        "SELECT * FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid;", connection))
                    {
                        command.Parameters.Add("@evaluation_guid", DbType.String);
                        command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");

                        // Rebuilds each entry from timestamp ticks, severity number and message;
                        // there is no ORDER BY, and ToArray reads all rows before the connection
                        // closes.
                        return ReadAll(command, (reader)
                           => new Plugins.Logging.LogEntry(new DateTime(Convert.ToInt64(reader["timestamp"])),
                                (Plugins.Logging.LogSeverity)Convert.ToInt32(reader["severity"]),
                                Convert.ToString(reader["message"]))).ToArray();
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }
    }

    /// <summary>
    /// Table that contains documents
    /// </summary>
    [Localizable(false)]
    internal class DocumentTable : DatabaseTable, Documents.IDocumentLoader
    {
        /// <summary>
        /// Creates a new instance of <seealso cref="DocumentTable"/>.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="createTable">Create table?</param>
        /// <param name="needsFix">Needs fix of the format?</param>
        public DocumentTable(SQLiteConnection connection, bool createTable, bool needsFix = false)
            : base(connection, "documents", new DatabaseTableField[] {
          new DatabaseTableField("guid", "VARCHAR PRIMARY KEY"),
          new DatabaseTableField("id", "INTEGER"),
          new DatabaseTableField("title", "VARCHAR"),
          new DatabaseTableField("meta", "VARCHAR"),
          new DatabaseTableField("content", "VARCHAR")
        }, createTable, needsFix)
        {

        }

        /// <summary>
        /// Reads the meta field of a document
        /// </summary>
        public Plugins.Documents.IReadOnlyDocumentMeta ReadDocumentMeta(Plugins.Documents.IReadOnlyDocument document)
        {
            // Loads only the meta column of the row whose guid matches the document's DocumentId
            // in "N" format.
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (var command = new SQLiteCommand(
                        "SELECT meta FROM [" + TableName + "] WHERE [guid]=@guid", connection))
                    {
                        command.Parameters.Add("@guid", DbType.String);
                        command.Parameters["@guid"].Value = document.DocumentId.ToString("N");

                        // The stored XML string is parsed by the document XML reader into a
                        // DocumentMeta, which is returned as the read-only meta interface.
                        Documents.DocumentXmlReader.ReadFromXml(Convert.ToString(command.ExecuteScalar()), out Documents.DocumentMeta meta);

                        return meta;
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Reads the content field of a document
        /// </summary>
        public Plugins.Documents.IReadOnlyDocumentContent ReadDocumentContent(Plugins.Documents.IReadOnlyDocument document)
        {
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (var command = new SQLiteCommand(
                        "SELECT content FROM [" + TableName + "] WHERE [guid]=@guid", connection))
                    {
                        command.Parameters.Add("@guid", DbType.String);
                        command.Parameters["@guid"].Value = document.DocumentId.ToString("N");

                        // Same pattern as ReadDocumentMeta, parsing the content column into a
                        // DocumentContent.
                        Documents.DocumentXmlReader.ReadFromXml(Convert.ToString(command.ExecuteScalar()), out Documents.DocumentContent content);

                        return content;
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Reads an array with all documents in the table
        /// </summary>
        public Documents.OfflineDocument[] LoadAll()
        {
            // Reads only guid, id and title; meta and content are left out of this query, and each
            // document receives this table as its loader, whose ReadDocumentMeta and
            // ReadDocumentContent fetch those columns by guid.
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (var command = new SQLiteCommand("SELECT guid, id, title FROM [" + TableName + "];",
                        connection))
                    {
                        // ToArray runs the whole read while the clone is still open.
                        return ReadAll(command, Converter).ToArray();
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Converts an <seealso cref="SQLiteDataReader"/> to <seealso cref="Documents.OfflineDocument"/>.
        /// </summary>
        private Documents.OfflineDocument Converter(SQLiteDataReader reader)
        {
            // Rows need a parsable guid and an id that converts to an integer; tables from the
            // older layout get their ids from UpdateTableVersion104.
            return new Documents.OfflineDocument(this, new Guid(Convert.ToString(reader["guid"])),
                Convert.ToInt32(reader["id"]), Convert.ToString(reader["title"]));
        }

        /// <summary>
        /// Removes a document from store
        /// </summary>
        public bool Remove(Plugins.Documents.IReadOnlyDocument document)
        {
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    using (var command = new SQLiteCommand(
                        "DELETE FROM [" + TableName + "] WHERE [guid]=@guid", connection))
                    {
                        command.Parameters.Add("@guid", DbType.String);
                        command.Parameters["@guid"].Value = document.DocumentId.ToString("N");

                        // True when a row with that guid existed and was deleted.
                        return command.ExecuteNonQuery() > 0;
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Updates a document
        /// </summary>
        public void Update(Plugins.Documents.IReadOnlyDocument document)
        {
            // Goes through the collection overload so a single update takes the same transaction
            // path.
            Update(new[] { document });
        }

        /// <summary>
        /// Updates a collection of documents
        /// </summary>
        public void Update(IEnumerable<Plugins.Documents.IReadOnlyDocument> documents)
        {
            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // All writes run on this connection under this transaction.
                        using (var command = new SQLiteCommand(
                            "INSERT OR REPLACE INTO [" + TableName + "]"
                            + " ([guid], [id], [title], [meta], [content])"
                            + " VALUES (@guid, @id, @title, @meta, @content)", connection, transaction))
                        {
                            // Parameters are declared once and their values replaced for each
                            // document, so one prepared statement serves the whole batch.
                            command.Parameters.Add("@guid", DbType.String);
                            command.Parameters.Add("@id", DbType.Int32);
                            command.Parameters.Add("@title", DbType.String);
                            command.Parameters.Add("@meta", DbType.String);
                            command.Parameters.Add("@content", DbType.String);
                            foreach (var document in documents)
                            {
                                // guid is the primary key, so INSERT OR REPLACE overwrites an
                                // existing row with the same guid and inserts a new row otherwise.
                                command.Parameters["@guid"].Value = document.DocumentId.ToString("N");
                                command.Parameters["@id"].Value = document.DocumentIdInt;
                                command.Parameters["@title"].Value = document.Title;
                                // Meta and content are serialized to XML strings here and parsed
                                // back by ReadDocumentMeta and ReadDocumentContent.
                                command.Parameters["@meta"].Value = Documents.DocumentXmlWriter.WriteToXml(document.Meta);
                                command.Parameters["@content"].Value = Documents.DocumentXmlWriter.WriteToXml(document.Content);
                                command.ExecuteNonQuery();
                            }
                        }

                        // Committed only after every document has been written; a database error
                        // rolls back the whole batch.
                        transaction.Commit();
                    }
                    catch (DbException)
                    {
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

        /// <summary>
        /// Creates the indexes
        /// </summary>
        protected override void CreateIndexes()
        {
            // Unlike the group table, there is no IF NOT EXISTS, so this fails if the index
            // already exists; it is reached from CreateTable right after the table is created.
            ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX document_index ON documents ([guid],[id]);");
            base.CreateIndexes();
        }


        /// <summary>
        /// Fixes the table for opening format version V1.0.4
        /// </summary>
        public bool UpdateTableVersion(string version, Plugins.Progress.IProcessController processController,
            out Dictionary<string, int> documentDictionary, out int nextDocumentId)
        {
            // Out parameters must be assigned before any return; a version needing no conversion
            // reports an empty dictionary and 0.
            documentDictionary = new Dictionary<string, int>();
            nextDocumentId = 0;

            // Only the exact string "104" triggers a conversion; any other value returns true
            // without touching the table.
            if (version == "104")
            {
                return UpdateTableVersion104(processController, out documentDictionary, out nextDocumentId);
            }

            return true;
        }

        /// <summary>
        /// Fixes the table for opening format version V1.0.4
        /// </summary>
        private bool UpdateTableVersion104(Plugins.Progress.IProcessController processController,
            out Dictionary<string, int> documentDictionary, out int nextDocumentId)
        {
            string progressText = DalreVia.Properties.Resources.DocumentTable_Convert_old_project_file_format__converting_documents_;
            // Progress starts at 0 and is raised while ids are assigned; the final 99 is reported
            // just before commit.
            processController.Progress.Report(0, progressText);

            documentDictionary = new Dictionary<string, int>();
            // Ids are handed out from 1 upwards, and nextDocumentId ends one past the last id
            // used.
            nextDocumentId = 1;

            using (var connection = (SQLiteConnection)MasterConnection.Clone())
            {
                try
                {
                    // Adds the id column to the older layout; existing rows get NULL until the
                    // update loop below fills them.
                    using (var command = new SQLiteCommand("ALTER TABLE [" + TableName + "] ADD [id] INTEGER", connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    // Runs on a separate clone; guid is already the primary key, so the (guid, id)
                    // pairs are unique even while every id is NULL.
                    ExecuteIsolatedNonQuery("CREATE UNIQUE INDEX document_index ON documents ([guid],[id]);");

                    string[] guids;

                    using (var command = new SQLiteCommand("SELECT guid FROM [" + TableName + "];", connection))
                    {
                        // ToArray finishes reading all guids before the UPDATE command runs on the
                        // same connection.
                        guids = ReadAll(command, Converter2).ToArray();
                    }

                    // The transaction is begun on the connection after the command is created;
                    // since SQLite transactions are per connection, every UPDATE below runs inside
                    // it.
                    using (var command = new SQLiteCommand("UPDATE [" + TableName + "] SET [id] = @id WHERE [guid] = @guid;", connection))
                    {
                        using (var transaction = connection.BeginTransaction())
                        {
                            command.Parameters.Add("@guid", DbType.String);
                            command.Parameters.Add("@id", DbType.Int32);

                            int i = 0;
                            foreach (string guid in guids)
                            {
                                i++;
                                // Maps each stored guid string to its new id; with three guids the
                                // ids are 1, 2 and 3, and nextDocumentId ends at 4.
                                documentDictionary.Add(guid, nextDocumentId);

                                command.Parameters["@guid"].Value = guid;
                                command.Parameters["@id"].Value = nextDocumentId++;
                                command.ExecuteNonQuery();

                                // Progress is reported only for more than 100 documents and on
                                // every tenth; with 250 documents, at i = 120 it reports 120 * 100
                                // / 250 = 48 percent.
                                if (guids.Length > 100 && i % 10 == 0)
                                {
                                    processController.Progress.Report(i * 100 / guids.Length, progressText);
                                }
                            }

                            // Reported before the commit, so the last stretch of the conversion
                            // shows as saving.
                            processController.Progress.Report(99, DalreVia.Properties.Resources.DocumentTable_Convert_old_project_file_format__saving_converted_documents_in_the_project_file_);

                            transaction.Commit();
                        }
                    }
                }
                catch
                {
                    // Any exception turns into false; if it happens before the commit, the
                    // transaction has already been disposed and its updates rolled back, while the
                    // out values hold whatever was assigned up to the failure.
                    return false;
                }
                finally
                {
                    connection.Close();
                }
            }

            // Reached only when the column, the index and every id update have been committed.
            return true;
        }

        /// <summary>
        /// Converts the database output
        /// </summary>
        private string Converter2(SQLiteDataReader reader)
        {
            // Returns the raw guid string so the dictionary keys match the stored text exactly.
            return Convert.ToString(reader["guid"]);
        }

        /// <summary>
        /// Clears the table
        /// </summary>
        public void Clear()
        {
            // Removes every document row through the base DeleteAll; the table itself and its
            // index remain.
            DeleteAll();
        }
    }
}
