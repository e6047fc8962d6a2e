/*
 * Stores a project in one SQLite file as a set of tables that all share one master connection, and
 * opens, converts and closes that file. ProjectTables creates or opens the file and reads the meta
 * table first to compare the file's version with the current one. It then builds every other
 * table, passing along whether the file is older. For an older file it runs a conversion that
 * numbers evaluations and documents, rewrites results and caches with those numbers, vacuums the
 * file and only then records the current version. The table methods that run SQL here each clone
 * the master connection and dispose the clone before returning, so their queries turn rows into
 * arrays, lists or single objects first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DalreVia.Plugins;
using DalreVia.Plugins.Progress;
using System.Data.SQLite;
using DalreVia.Properties;
using Exception = System.Exception;

namespace DalreVia.Projects.SQLite
{
    /// <summary>
    /// Keeps one row per evaluation, keyed by the evaluation's Guid in 32-digit "N" form, with its
    /// title and integer id. Removing an evaluation here also removes its evaluators, filters and
    /// cached filtered documents from the sibling tables reached through the project.
    /// </summary>
    [Localizable(false)]
    class EvaluationTable : DatabaseTable
    {
        /// <summary>
        /// Used only to build each Evaluation in LoadAll and to reach the sibling tables when an
        /// evaluation is removed.
        /// </summary>
        readonly Project project;
        /// <summary>
        /// The create schema already has the id column; files made before it gain the column
        /// through UpdateTableVersion104, and needsFix is handed on to the base table.
        /// </summary>
        public EvaluationTable(SQLiteConnection connection, bool createTable, Project project, bool needsFix) : base(connection, "evaluations", new[]
        {
            new DatabaseTableField("guid", "VARCHAR PRIMARY KEY"),
            new DatabaseTableField("title", "VARCHAR"),
            new DatabaseTableField("id", "INTEGER")
        }, createTable, needsFix)
        {
            this.project = project;
        }

        public IEnumerable<Evaluation> LoadAll()
        {
            // The clone is declared in the outer method so it stays open while the local function
            // reads; the local function returns a finished list, so disposing the clone afterwards
            // loses nothing.
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            return LoadAll();
            
            IEnumerable<Evaluation> LoadAll()
            {
                using var command = new SQLiteCommand("SELECT * FROM [" + TableName + "];", eTableConnection);
                // ToArray reads every row before any Evaluation is built, so the reader is
                // finished before the loop runs.
                var evaluationInfo = ReadAll(command, Converter).ToArray();

                var evaluations = new List<Evaluation>();
                foreach (var (guidString, title, id) in evaluationInfo)
                {
                    // Replace stores guids in "N" form and new Guid parses that form, so ids
                    // round-trip unchanged.
                    var guid = new Guid(guidString);
                    var evaluation = new Evaluation(guid, title, project, id);
                    evaluations.Add(evaluation);
                }
                return evaluations;
            }
        }

        (string guidString, string title, int id) Converter(SQLiteDataReader reader)
        {
            // Columns are read by name, so the column order of the SELECT * result does not
            // matter.
            var guidString = Convert.ToString(reader["guid"]);
            var title = Convert.ToString(reader["title"]);
            var id = Convert.ToInt32(reader["id"]);
            return (guidString, title, id);
        }
        
        public void Replace(Evaluation evaluation)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            // INSERT OR REPLACE makes this an upsert keyed on the guid primary key: a new
            // evaluation adds a row, and an existing one has its title and id overwritten.
            using var command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([guid], [title], [id]) VALUES (@guid, @title, @id);", eTableConnection);
            command.Parameters.Add("@guid", DbType.String);
            command.Parameters.Add("@title", DbType.String);
            command.Parameters.Add("@id", DbType.Int32);
            command.Parameters["@guid"].Value = evaluation.InstanceId.ToString("N");
            command.Parameters["@title"].Value = evaluation.Title;
            // InstanceIdInt fills the id column that UpdateTableVersion104 adds to older files.
            command.Parameters["@id"].Value = evaluation.InstanceIdInt;
            command.ExecuteNonQuery();
        }

        public bool Remove(Evaluation evaluation)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            var bReturn = false;
            // The result reflects only this delete: it is true when at least one row with the guid
            // existed.
            using (var command = new SQLiteCommand("DELETE FROM [" + TableName + "]  WHERE [guid] = @guid", eTableConnection))
            {
                command.Parameters.Add("@guid", DbType.String);
                command.Parameters["@guid"].Value = evaluation.InstanceId.ToString("N");
                if (command.ExecuteNonQuery() > 0)
                    bReturn = true;
            }

            // The dependent rows are cleared even when no evaluation row was found, so removing an
            // evaluation that was never saved still drops its cached documents, evaluators and
            // filters.
            project.Tables.FilteredDocumentCacheTable.Clear(evaluation);
            project.Tables.EvaluatorTable.Remove(evaluation);
            project.Tables.FilterTable.Remove(evaluation);

            return bReturn;
        }

        public void Clear()
        {
            // Empties only this table; Clear itself does not touch the evaluator or filter rows.
            DeleteAll();
        }

        /// <summary>
        /// Only version "104" is handled; any other value returns false with an empty dictionary
        /// and zero as the next id.
        /// </summary>
        public bool UpdateTableVersion(string version, out Dictionary<string, int> evaluationDictionary, out int nextEvaluationId)
        {
            evaluationDictionary = new Dictionary<string, int>();
            nextEvaluationId = 0;
            // The out values from UpdateTableVersion104 replace the defaults set above even when
            // it returns false, so a failed conversion can hand back a partly filled dictionary.
            if ((version == "104") && UpdateTableVersion104(out evaluationDictionary, out nextEvaluationId))
                return true;
            return false;
        }
        
        /// <summary>
        /// Adds the id column and numbers the existing evaluations from 1, in the order SELECT
        /// returns them, then returns the guid-to-id map and the next free id. With three rows the
        /// ids become 1, 2 and 3, and nextEvaluationId ends at 4. Any exception, for example from
        /// the ALTER, yields false.
        /// </summary>
        bool UpdateTableVersion104(out Dictionary<string, int> evaluationDictionary, out int nextEvaluationId)
        {
            // Ids start at 1, matching the nextEvaluationId default that
            // MetaTable.CreateDefaultEntries writes for new files.
            nextEvaluationId = 1;

            evaluationDictionary = new Dictionary<string, int>();

            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            try
            {
                using (var alterTableCommand = new SQLiteCommand($"ALTER TABLE [{TableName}] ADD [id] INTEGER", eTableConnection))
                {
                    alterTableCommand.ExecuteNonQuery();
                }

                (string strGuid, string strTitle)[] propertyTableInfo;
                using (var command = new SQLiteCommand("SELECT * FROM [" + TableName + "];", eTableConnection))
                {
                    // All rows are read into an array before the updates start, so no reader is
                    // open on the connection while rows are rewritten.
                    propertyTableInfo = ReadAll(command, Converter2).ToArray();
                }

                // One command object is reused for every row; only its parameter values change per
                // iteration.
                using var updateCommand = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([guid], [title], [id]) VALUES (@guid, @title, @id);", eTableConnection);
                updateCommand.Parameters.Add("@guid", DbType.String);
                updateCommand.Parameters.Add("@title", DbType.String);
                updateCommand.Parameters.Add("@id", DbType.Int32);

                foreach (var (strGuid, strTitle) in propertyTableInfo)
                {
                    // Extend the evaluation dictionary
                    evaluationDictionary.Add(strGuid, nextEvaluationId);

                    // Guid and title are written back exactly as read, so the existing guid text
                    // stays the key that INSERT OR REPLACE matches, and the row is updated in
                    // place rather than duplicated.
                    updateCommand.Parameters["@guid"].Value = strGuid;
                    updateCommand.Parameters["@title"].Value = strTitle;
                    // Post-increment stores the current id, then advances the counter for the next
                    // row and for the value returned to the caller.
                    updateCommand.Parameters["@id"].Value = nextEvaluationId++;
                    updateCommand.ExecuteNonQuery();
                }

            }
            catch
            {
                // Any exception ends the conversion with false; the caller sees only the boolean.
                return false;
            }
            return true;
        }

        (string strGuid, string strTitle) Converter2(SQLiteDataReader reader)
        {
            // Only guid and title are read, since in a file being converted the id column has just
            // been added and holds no values yet.
            var strGuid = Convert.ToString(reader["guid"]);
            var strTitle = Convert.ToString(reader["title"]);

            return (strGuid, strTitle);
        }
    }

    /// <summary>
    /// Holds evaluator settings, one row per evaluator instance keyed by its own guid and linked to
    /// its evaluation through evaluation_guid. Unlike EvaluationTable, it passes false to the base
    /// and never requests a fix for older files.
    /// </summary>
    [Localizable(false)]
    class EvaluatorTable : DatabaseTable
    {
        public EvaluatorTable(SQLiteConnection connection, bool createTable) : base(connection, "evaluators", new[]
        {
            new DatabaseTableField("guid", "VARCHAR PRIMARY KEY"),
            new DatabaseTableField("evaluation_guid", "VARCHAR"),
            new DatabaseTableField("uid", "VARCHAR"),
            new DatabaseTableField("title", "VARCHAR"),
            new DatabaseTableField("description", "VARCHAR"),
            new DatabaseTableField("parameters", "VARCHAR")
        }, createTable, false)
        {
        }

        public void Remove(Evaluation evaluation)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            // Deletes every evaluator row of the evaluation, however many there are, and reports
            // no count.
            using var command = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid;", eTableConnection);
            command.Parameters.Add("@evaluation_guid", DbType.String);
            command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
            command.ExecuteNonQuery();
        }

        public void Update(Evaluation evaluation, EvaluatorParameters evaluator)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            // Upsert keyed on the evaluator's own guid. Saving the same evaluator again overwrites
            // its row, while an evaluator with a new guid adds a second row for the same
            // evaluation.
            using var command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([guid], [evaluation_guid], [title], [uid], [description], [parameters]) VALUES (@guid, @evaluation_guid, @title, @uid, @description, @parameters);", eTableConnection);
            command.Parameters.Add("@guid", DbType.String);
            command.Parameters.Add("@evaluation_guid", DbType.String);
            command.Parameters.Add("@uid", DbType.String);
            command.Parameters.Add("@title", DbType.String);
            command.Parameters.Add("@description", DbType.String);
            command.Parameters.Add("@parameters", DbType.String);
            command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
            command.Parameters["@guid"].Value = evaluator.InstanceId.ToString("N");
            // TypeId is stored in uid in "N" form, and Load parses it back into a Guid.
            command.Parameters["@uid"].Value = evaluator.TypeId.ToString("N");
            command.Parameters["@title"].Value = evaluator.Title;
            command.Parameters["@description"].Value = evaluator.Description;
            command.Parameters["@parameters"].Value = evaluator.Parameters;
            command.ExecuteNonQuery();
        }

        public EvaluatorParameters Load(Evaluation evaluation)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            using var command = new SQLiteCommand("SELECT * FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid;", eTableConnection);
            command.Parameters.Add("@evaluation_guid", DbType.String);
            command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");

            // Builds an EvaluatorParameters from the first matching row only; the query has no
            // ORDER BY, so with several rows for one evaluation the choice follows SQLite's row
            // order.
            return ReadFirst(command, reader => new EvaluatorParameters(
                new Guid(Convert.ToString(reader["guid"])),
                new Guid(Convert.ToString(reader["uid"])),
                Convert.ToString(reader["title"]),
                Convert.ToString(reader["description"]),
                Convert.ToString(reader["parameters"])));
        }

        public void Clear()
        {
            // Empties only this table through the base DeleteAll.
            DeleteAll();
        }
    }

    /// <summary>
    /// Stores each filter instance of an evaluation as one row keyed by the filter's guid, with its
    /// summary in instancetitle and its position in sorting.
    /// </summary>
    [Localizable(false)]
    class FilterTable : DatabaseTable
    {
        public FilterTable(SQLiteConnection connection, bool createTable) : base(connection, "filters", new[]
        {
            new DatabaseTableField("guid", "VARCHAR PRIMARY KEY"),
            new DatabaseTableField("instancetitle", "VARCHAR"),
            new DatabaseTableField("evaluation_guid", "VARCHAR"),
            new DatabaseTableField("title", "VARCHAR"),
            new DatabaseTableField("uid", "VARCHAR"),
            new DatabaseTableField("description", "VARCHAR"),
            new DatabaseTableField("parameters", "VARCHAR"),
            new DatabaseTableField("sorting", "INT")
        }, createTable, false)
        {
        }

        public void Update(Evaluation evaluation, FilterParameters filter)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            // Upsert keyed on the filter guid, so moving a filter or changing its parameters
            // rewrites its existing row in place, including the evaluation link.
            using var command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] ([guid], [instancetitle], [evaluation_guid], [title], [uid], [description], [parameters], [sorting]) VALUES (@guid, @instancetitle, @evaluation_guid, @title, @uid, @description, @parameters, @sorting)", eTableConnection);
            command.Parameters.Add("@guid", DbType.String);
            command.Parameters.Add("@instancetitle", DbType.String);
            command.Parameters.Add("@evaluation_guid", DbType.String);
            command.Parameters.Add("@title", DbType.String);
            command.Parameters.Add("@uid", DbType.String);
            command.Parameters.Add("@description", DbType.String);
            command.Parameters.Add("@parameters", DbType.String);
            command.Parameters.Add("@sorting", DbType.UInt32);
            command.Parameters["@guid"].Value = filter.InstanceId.ToString("N");
            command.Parameters["@instancetitle"].Value = filter.Summary;
            command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
            command.Parameters["@title"].Value = filter.Title;
            command.Parameters["@uid"].Value = filter.TypeId.ToString("N");
            command.Parameters["@description"].Value = filter.Description;
            command.Parameters["@parameters"].Value = filter.Parameters;
            // LoadAll returns rows unsorted and passes this value back as the filter's position.
            command.Parameters["@sorting"].Value = filter.FilterPosition;
            command.ExecuteNonQuery();
        }

        public void Remove(Evaluation evaluation)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            // Removes every filter of one evaluation; EvaluationTable.Remove calls this when the
            // evaluation itself is deleted.
            using var command = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid;", eTableConnection);
            command.Parameters.Add("@evaluation_guid", DbType.String);
            command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");
            command.ExecuteNonQuery();
        }

        public bool Remove(FilterParameters filter)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            // Removes a single filter and returns true only when its row existed.
            using var command = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE [guid]=@guid;", eTableConnection);
            command.Parameters.Add("@guid", DbType.String);
            command.Parameters["@guid"].Value = filter.InstanceId.ToString("N");
            return (command.ExecuteNonQuery() > 0);
        }

        public IEnumerable<FilterParameters> LoadAll(Evaluation evaluation)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            using var command = new SQLiteCommand("SELECT * FROM [" + TableName + "] WHERE [evaluation_guid]=@evaluation_guid;", eTableConnection);
            command.Parameters.Add("@evaluation_guid", DbType.String);
            command.Parameters["@evaluation_guid"].Value = evaluation.InstanceId.ToString("N");

            // ToArray finishes reading before the using declarations dispose the command and the
            // clone at the end of the method.
            return ReadAll(command, reader => new FilterParameters(
                new Guid(Convert.ToString(reader["guid"])),
                Convert.ToString(reader["instancetitle"]),
                new Guid(Convert.ToString(reader["uid"])),
                Convert.ToString(reader["title"]),
                Convert.ToString(reader["description"]),
                Convert.ToString(reader["parameters"]),
                Convert.ToInt32(reader["sorting"]))).ToArray();
        }
    }

    /// <summary>
    /// Key/value store for project-wide settings: the file identity, its version, and the counters
    /// for the next evaluation and document ids. Each accessor opens its own clone. Every Write
    /// raises EntryChanged with the key and value, including when an empty value deletes the key.
    /// </summary>
    class MetaTable : DatabaseTable
    {
        /// <summary>
        /// Raised synchronously after each write or delete; for a deletion the value is null or
        /// empty.
        /// </summary>
        public event EventHandler<EntryChangedArgs> EntryChanged;

        public class EntryChangedArgs : EventArgs
        {
            public string Key;
            public string Value;

            public EntryChangedArgs(string key, string value)
            {
                Key = key;
                Value = value;
            }
        }

        public MetaTable(SQLiteConnection connection, bool createTable) : base(connection, "meta", new[]
        {
            new DatabaseTableField("key", "VARCHAR PRIMARY KEY"),
            new DatabaseTableField("value", "VARCHAR")
        }, createTable, false)
        {
        }

        /// <summary>
        /// Raw dotted version text, which GetProjectDbVersion turns into a number.
        /// </summary>
        public string Version
        {
            get
            {
                using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
                return Read(eTableConnection, "version");
            }
        }

        /// <summary>
        /// File identity string, which GetProjectDbVersion checks before the version is trusted.
        /// </summary>
        protected string Id
        {
            get
            {
                using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
                return Read(eTableConnection, "id");
            }
        }

        /// <summary>
        /// Stored as text. New files start at "1", and the conversion writes the next id left after
        /// numbering the evaluations.
        /// </summary>
        protected internal string NextEvaluationId
        {
            get
            {
                using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
                return Read(eTableConnection, "nextEvaluationId");
            }

            // Setting null or an empty string deletes the key, after which the getter returns an
            // empty string.
            set
            {
                using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
                Write(eTableConnection, "nextEvaluationId", value);
            }
        }

        /// <summary>
        /// Works like NextEvaluationId; after documents are numbered during conversion, their
        /// counter is written through InsertOrUpdateMetaData.
        /// </summary>
        protected internal string NextDocumentId
        {
            get
            {
                using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
                return Read(eTableConnection, "nextDocumentId");
            }

            set
            {
                using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
                Write(eTableConnection, "nextDocumentId", value);
            }
        }

        /// <summary>
        /// Validates the file identity, then turns the dotted version into an integer by removing
        /// the dots. For example, "1.0.4" becomes 104 and "1.0.2" becomes 102, which are the
        /// numbers ProjectTables compares.
        /// </summary>
        public int GetProjectDbVersion()
        {
            var prjId = Id;
            // Both accepted id strings are compared ignoring case; anything else, including a
            // missing id, is rejected as not a project file.
            if (!(prjId.Equals("PIA Project File", StringComparison.OrdinalIgnoreCase) ||
                  (prjId.Equals("DalreVia Project File", StringComparison.OrdinalIgnoreCase))))
                throw new Exception(Resources.MetaTable_Invalid_project_file_);

            var dbVer = Version;
            // Exact match; version 1.0.0 files are refused outright rather than converted.
            if (dbVer.Equals("1.0.0"))
                throw new Exception(Resources.MetaTable_Invalid_version_of_the_project_file__version_1_0_0__);

            // Text that is still not numeric after the dots are removed makes Convert.ToInt32
            // throw, and ProjectTables lets that exception propagate after closing the connection.
            return Convert.ToInt32(dbVer.Replace(".", string.Empty));
        }

        /// <summary>
        /// Public route to Write; an empty value deletes the key rather than storing an empty
        /// string.
        /// </summary>
        public void InsertOrUpdateMetaData(string key, string value)
        {
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            Write(eTableConnection, key, value);
        }

        /// <summary>
        /// Seeds a new file after the base defaults: the identity, the current version, and both
        /// counters at 1, which is also where the 104 numbering starts.
        /// </summary>
        protected override void CreateDefaultEntries()
        {
            base.CreateDefaultEntries();
            using var eTableConnection = (SQLiteConnection)MasterConnection.Clone();
            Write(eTableConnection, "id", "DalreVia Project File");
            Write(eTableConnection, "version", Project.DalreViaProjectCurrentVersion);
            Write(eTableConnection, "nextEvaluationId", "1");
            Write(eTableConnection, "nextDocumentId", "1");
        }

        /// <summary>
        /// ExecuteScalar yields null for a missing key, and Convert.ToString turns that null into
        /// an empty string, so a missing key reads as empty.
        /// </summary>
        string Read(SQLiteConnection connection, string key)
        {
            using var command = new SQLiteCommand("SELECT [value] FROM [" + TableName + "] WHERE [key]=@key;", connection);
            command.Parameters.Add("@key", DbType.String);
            command.Parameters["@key"].Value = key;
            var result = command.ExecuteScalar();
            return Convert.ToString(result);
        }

        void Write(SQLiteConnection connection, string key, string value)
        {
            // Empty values are never stored; they delete the key instead, so an empty result from
            // Read always means the key is not set.
            if (string.IsNullOrEmpty(value))
            {
                using var command1 = new SQLiteCommand("DELETE FROM [" + TableName + "] WHERE key=@key;", connection);
                command1.Parameters.Add("@key", DbType.String);
                command1.Parameters["@key"].Value = key;
                command1.ExecuteNonQuery();
            }
            else
            {
                // key is the primary key, so this either inserts a new key or overwrites the
                // existing value.
                using var command = new SQLiteCommand("INSERT OR REPLACE INTO [" + TableName + "] (key, value) VALUES (@key, @value)", connection);
                command.Parameters.Add("@key", DbType.String);
                command.Parameters.Add("@value", DbType.String);
                command.Parameters["@key"].Value = key;
                command.Parameters["@value"].Value = value;
                command.ExecuteNonQuery();
            }
            // Raised only after the SQL has run; if the command throws, no event fires.
            EntryChanged?.Invoke(this, new EntryChangedArgs(key, value));
        }
    }

    /// <summary>
    /// Owns the master SQLite connection and every table object of one project file, and runs the
    /// one-time conversion of older files while opening.
    /// </summary>
    class ProjectTables : IDisposable
    {
        readonly EvaluationCacheTable evaluationCacheTable;
        readonly EvaluationTable evaluationTable;
        readonly EvaluatorTable evaluatorTable;
        readonly FilteredDocumentCacheTable filteredDocumentCacheTable;
        readonly FilterTable filterTable;
        readonly GroupDocumentTable groupDocumentTable;
        readonly LogTable logTable;
        readonly MetaTable metaTable;
        private readonly string filename;
        readonly DocumentTable documentTable;
        readonly ResultTable resultTable;
        ViewerParametersTable viewerParametersTable;
        /// <summary>
        /// The single master connection handed to every table, which the tables clone for their own
        /// commands. Close and Reconnect act on this same object, so the tables keep a valid
        /// reference across a disconnect.
        /// </summary>
        private SQLiteConnection sqliteConnection;

        public LogTable LogTable => logTable;

        public EvaluatorTable EvaluatorTable => evaluatorTable;

        public EvaluationTable EvaluationTable => evaluationTable;

        public ResultTable ResultTable => resultTable;

        public FilteredDocumentCacheTable FilteredDocumentCacheTable => filteredDocumentCacheTable;

        public EvaluationCacheTable EvaluationCacheTable => evaluationCacheTable;

        public FilterTable FilterTable => filterTable;

        public string Filename => filename;

        public GroupDocumentTable GroupDocumentTable => groupDocumentTable;

        public MetaTable MetaTable => metaTable;

        public DocumentTable DocumentTable => documentTable;

        public ViewerParametersTable ViewerParametersTable => viewerParametersTable;

        public bool NeedsConversion { get; set; } = false;

        /// <summary>
        /// With create set, the file is first created empty and every table makes its schema;
        /// otherwise the existing tables are opened as they are.
        /// </summary>
        public ProjectTables(string filename, Project project, IProcessController processController, bool create)
        {
            this.filename = filename;

            if (create)
                SQLiteConnection.CreateFile(filename);

            Open();
            try
            {
                // The meta table is built first because its version decides whether the file may
                // be opened at all and whether the other tables need fixing.
                metaTable = new MetaTable(sqliteConnection, create);

                // DalreVia project table version
                var DalreViaTableVersion = metaTable.GetProjectDbVersion();

                // DalreVia current table version
                int.TryParse(Project.DalreViaProjectCurrentVersion.Replace(".", string.Empty), out var CurrentDalreViaTableVersion);

                // if the project file version is newer than the DalreVia version, production cannot be continued
                if (CurrentDalreViaTableVersion < DalreViaTableVersion)
                    throw new ArgumentException("Diese DalreVia-Version muss aktualisiert werden, um dieses Projekt öffnen zu können!");

                // True only for a file older than the current version; for example, a file at 102
                // opened when the current version is 104 gives true.
                var needsFix = DalreViaTableVersion < CurrentDalreViaTableVersion;

                // needsFix goes only to the evaluation, result, filtered-document-cache and
                // document tables; the others are built the same way for every version.
                evaluationTable = new EvaluationTable(sqliteConnection, create, project, needsFix);
                evaluatorTable = new EvaluatorTable(sqliteConnection, create);
                filterTable = new FilterTable(sqliteConnection, create);
                resultTable = new ResultTable(sqliteConnection, create, needsFix);
                filteredDocumentCacheTable = new FilteredDocumentCacheTable(sqliteConnection, create, needsFix);
                evaluationCacheTable = new EvaluationCacheTable(sqliteConnection, create);
                groupDocumentTable = new GroupDocumentTable(sqliteConnection, create);
                documentTable = new DocumentTable(sqliteConnection, create, needsFix);
                logTable = new LogTable(sqliteConnection, create);

                // Files older than 102 get the viewer-parameters table created even when an existing
                // file is opened. Their version is raised to the current one only once the 104
                // conversion below has succeeded. needsFix was computed from the old version, so the
                // 104 conversion runs for these files.
                if (DalreViaTableVersion < 102)
                {
                    viewerParametersTable = new ViewerParametersTable(sqliteConnection, true);
                }
                else
                {
                    viewerParametersTable = new ViewerParametersTable(sqliteConnection, create);
                }

                // update the data structure of an older project if necessary
                if (needsFix)
                {
                    // A failed conversion becomes an exception here, and the catch below then
                    // closes the file.
                    if (!ConvertTo104DataStructure(processController))
                        throw new Exception(Resources.ProjectTables_Could_not_convert_old_project_file_format_);

                    // Flags the project as needing to be saved after a successful conversion.
                    project.NeedsSaving = true;
                }
            }
            catch
            {
                // Closes the connection and clears the pools before rethrowing, so a file that
                // failed to open is not left held open.
                Close();
                throw;
            }
        }

        /// <summary>
        /// Order matters. Evaluations and documents are numbered first, and their guid-to-id maps
        /// then drive the rewrite of results and of the filtered-document cache. Each counter is
        /// saved right after its table is numbered, and the version is written only after every
        /// step has succeeded.
        /// </summary>
        private bool ConvertTo104DataStructure(IProcessController processController)
        {
            try
            {
                if (evaluationTable.UpdateTableVersion("104", out var evaluationDictionary, out var nextEvaluationId) != true)
                    return false;

                metaTable.InsertOrUpdateMetaData("nextEvaluationId", nextEvaluationId.ToString());

                if (documentTable.UpdateTableVersion("104", processController, out var documentDictionary, out var nextDocumentId) != true)
                    return false;

                metaTable.InsertOrUpdateMetaData("nextDocumentId", nextDocumentId.ToString());

                if (resultTable.UpdateTableVersion("104", processController, ref evaluationDictionary, ref documentDictionary) != true)
                    return false;

                if (filteredDocumentCacheTable.UpdateTableVersion("104", processController, ref evaluationDictionary, ref documentDictionary) != true)
                    return false;

                // Vacuum runs on its own clone after the data rewrite, rebuilding the file after
                // the large updates.
                using (var vacuumConnection = (SQLiteConnection)sqliteConnection.Clone())
                {
                    using var vacuumCommand = new SQLiteCommand("Vacuum;", vacuumConnection);
                    vacuumCommand.ExecuteNonQuery();
                }

                // Written last, so a conversion that stops early leaves the old version in the
                // meta table.
                metaTable.InsertOrUpdateMetaData("version", Project.DalreViaProjectCurrentVersion);

                // Progress is reset to 0, with a message, before the project goes on loading.
                processController.Progress.Report(0, Resources.ProjectTables_Conversion_completed__loading_the_project_);

                return true;
            }
            catch (Exception)
            {
                // Any exception counts as a failed conversion; the constructor then throws its own
                // message.
                return false;
            }
        }

        /// <summary>
        /// Disposing closes the file exactly as Close does.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Builds the master connection. Pooling lets the many short-lived clones reuse handles,
        /// writes go through a write-ahead log with Normal sync, and the page cache is 524288 KiB.
        /// </summary>
        private void Open()
        {
            var _ramCounter = new PerformanceCounter("Memory", "Available MBytes");

            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = Filename,
                Pooling = true,
                JournalMode = SQLiteJournalModeEnum.Wal,
                CacheSize = -1024 * 512, // negative -> size in KiB, 512 MB
                SyncMode = SynchronizationModes.Normal,
            };

            sqliteConnection = new SQLiteConnection(builder.ToString());
            
            sqliteConnection.Open();
        }

        public void Close()
        {
            // With pooling on, closing the connection can leave handles to the file in the pool.
            // Clearing all pools releases them, so the file can be moved or deleted afterwards.
            // The write-ahead log is written back first, so the file alone holds all the data.
            using (var command = new SQLiteCommand("PRAGMA wal_checkpoint(TRUNCATE);", sqliteConnection))
                command.ExecuteNonQuery();
            // The connection object is closed but kept, so Reconnect can reopen it later.
            sqliteConnection.Close();

            // https://system.data.sqlite.org/index.html/wiki?name=Pooling
            // Clear all sqlite connection pools and wait until all connections are released (or timeout)
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// Same as Close, including the checkpoint and pool clearing; Reconnect reopens the
        /// connection afterwards.
        /// </summary>
        public void Disconnect()
        {
            Close();
        }

        public void Reconnect()
        {
            // Reopens the same connection object with its connection string unchanged, so the
            // reference every table holds works again.
            sqliteConnection.Open();
        }
    }
}
