// Stand-in for System.Data.SqlServerCe (SQL Server Compact 4), written from the project's calls.
// It hands on to SQLite through Microsoft.Data.Sqlite.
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
        public SqlCeConnection(string connectionString) : base(connectionString) { }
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
