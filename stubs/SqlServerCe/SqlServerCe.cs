// Stand-in for System.Data.SqlServerCe (SQL Server Compact 4), written from the project's calls.
// It hands on to SQLite through Microsoft.Data.Sqlite, and answers the INFORMATION_SCHEMA views that
// the code reads from SQLite's catalogue (pragma_table_list needs SQLite 3.37 or later).
using Microsoft.Data.Sqlite;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to the database file that "Data Source=" names; SQLite creates the file on the
    /// first Open. Its commands take SqlCeParameters.
    /// </summary>
    public class SqlCeConnection : SqliteConnection
    {
        /// <summary>
        /// SQL Server Compact's INFORMATION_SCHEMA views, with the columns that the code reads, over
        /// SQLite's catalogue of the main database. They live in an in-memory database attached as
        /// INFORMATION_SCHEMA: a view there may not name main's tables, but may call the pragma
        /// functions for 'main'. A primary key's constraint is named PK_table, a foreign key's
        /// FK_table_n; a length is the one the declared type gives in brackets. Table names sort and
        /// compare without case, as SQL Server Compact's do.
        /// </summary>
        private static readonly string[] informationSchema =
        {
            "ATTACH DATABASE ':memory:' AS INFORMATION_SCHEMA",
            "CREATE VIEW INFORMATION_SCHEMA.TABLES AS SELECT name COLLATE NOCASE AS TABLE_NAME, 'TABLE' AS TABLE_TYPE FROM pragma_table_list " +
                "WHERE schema = 'main' AND type = 'table' AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\'",
            "CREATE VIEW INFORMATION_SCHEMA.COLUMNS AS SELECT t.TABLE_NAME, c.name AS COLUMN_NAME, c.cid + 1 AS ORDINAL_POSITION, " +
                "substr(c.type, 1, instr(c.type || '(', '(') - 1) AS DATA_TYPE, " +
                "CASE WHEN instr(c.type, '(') > 0 THEN CAST(substr(c.type, instr(c.type, '(') + 1) AS INTEGER) END AS CHARACTER_MAXIMUM_LENGTH, " +
                "CASE c.\"notnull\" WHEN 0 THEN 'YES' ELSE 'NO' END AS IS_NULLABLE FROM TABLES t, pragma_table_info(t.TABLE_NAME, 'main') c",
            "CREATE VIEW INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS SELECT 'PK_' || t.TABLE_NAME AS CONSTRAINT_NAME, t.TABLE_NAME, c.name AS COLUMN_NAME, c.pk AS ORDINAL_POSITION " +
                "FROM TABLES t, pragma_table_info(t.TABLE_NAME, 'main') c WHERE c.pk > 0 " +
                "UNION ALL SELECT 'FK_' || t.TABLE_NAME || '_' || f.id, t.TABLE_NAME, f.\"from\", f.seq + 1 FROM TABLES t, pragma_foreign_key_list(t.TABLE_NAME, 'main') f",
            "CREATE VIEW INFORMATION_SCHEMA.TABLE_CONSTRAINTS AS SELECT DISTINCT CONSTRAINT_NAME, TABLE_NAME, " +
                "CASE substr(CONSTRAINT_NAME, 1, 3) WHEN 'PK_' THEN 'PRIMARY KEY' ELSE 'FOREIGN KEY' END AS CONSTRAINT_TYPE FROM KEY_COLUMN_USAGE",
            "CREATE VIEW INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS AS SELECT DISTINCT 'FK_' || t.TABLE_NAME || '_' || f.id AS CONSTRAINT_NAME, 'PK_' || f.\"table\" AS UNIQUE_CONSTRAINT_NAME " +
                "FROM TABLES t, pragma_foreign_key_list(t.TABLE_NAME, 'main') f"
        };

        public SqlCeConnection(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Opens the file and gives it the INFORMATION_SCHEMA views. A pooled connection that has
        /// them already keeps them.
        /// </summary>
        public override void Open()
        {
            base.Open();
            using (var command = CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM pragma_database_list WHERE name = 'INFORMATION_SCHEMA'";
                if ((long)command.ExecuteScalar() > 0)
                    return;
                foreach (string statement in informationSchema)
                {
                    command.CommandText = statement;
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    /// <summary>
    /// A named command value. The types the code uses (UniqueIdentifier, DateTime, NText) all go to
    /// SQLite as text; SQLite still stores a number or a byte array given as the value as such.
    /// </summary>
    public class SqlCeParameter : SqliteParameter
    {
        public SqlCeParameter(string parameterName, SqlDbType dbType) : base(parameterName, SqliteType.Text) { }
    }

    /// <summary>
    /// Fills a DataTable from a query run on the connection.
    /// </summary>
    public class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            SelectCommand = selectConnection.CreateCommand();
            SelectCommand.CommandText = selectCommandText;
        }
    }

    /// <summary>
    /// Creates and compacts the database file that a connection string names.
    /// </summary>
    public class SqlCeEngine
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            using (var connection = new SqlCeConnection(connectionString))
                connection.Open();
        }

        /// <summary>
        /// Compacts the database in place. SQLite here has no encryption, so a new password is refused.
        /// </summary>
        public void Compact(string destinationConnectionString)
        {
            var destination = new DbConnectionStringBuilder { ConnectionString = destinationConnectionString };
            object password;
            if (destination.TryGetValue("Password", out password) && !string.IsNullOrEmpty(password as string))
                throw new NotSupportedException("This database store does not support a password.");
            using (var connection = new SqlCeConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = "VACUUM";
                command.ExecuteNonQuery();
            }
        }
    }
}
