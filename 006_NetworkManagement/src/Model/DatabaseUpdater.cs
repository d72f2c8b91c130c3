using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using CommonLib.Extensions;

namespace NetworkManagement.Model
{
    /// <summary>
    /// Brings a database to the newest version in Properties.Resources.DatabaseUpdates. Each update
    /// newer than the version stored in AppAttributes (DatabaseVersion; a new, empty database has
    /// none and counts as 0) runs its schema statements, then its data statements, one per line
    /// holding only GO, and stores its version, all in one transaction.
    /// </summary>
    public static class DatabaseUpdater
    {
        public static int Update(DbConnection connection)
        {
            List<DatabaseUpdate> updates = new List<DatabaseUpdate>();
            Properties.Resources.DatabaseUpdates.Deserialize(ref updates);
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            int version = GetVersion(connection);
            foreach (DatabaseUpdate update in updates.Where(x => x.CurrentDBVersion > version).OrderBy(x => x.CurrentDBVersion))
            {
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    foreach (string statement in Regex.Split(update.SchemaUpdates + "\nGO\n" + update.DataUpdates, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(x => x.Trim().Length > 0))
                    {
                        Execute(connection, transaction, statement);
                    }
                    Execute(connection, transaction, "UPDATE AppAttributes SET apaValue = @value WHERE apaName = @name", "@value", update.CurrentDBVersion.ToString(), "@name", "DatabaseVersion");
                    transaction.Commit();
                }
                version = update.CurrentDBVersion;
            }
            return version;
        }

        private static int GetVersion(DbConnection connection)
        {
            try
            {
                return Convert.ToInt32(Execute(connection, null, "SELECT apaValue FROM AppAttributes WHERE apaName = @name", "@name", "DatabaseVersion"));
            }
            catch (DbException)
            {
                // No AppAttributes table: a new database.
                return 0;
            }
        }

        /// <summary>
        /// Runs one statement with its parameters given as name, value pairs and returns the first
        /// value it selects.
        /// </summary>
        private static object Execute(DbConnection connection, DbTransaction transaction, string sql, params string[] parameters)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = sql;
                for (int i = 0; i < parameters.Length; i += 2)
                {
                    GhostDBEntities.AddParameter(command, parameters[i], parameters[i + 1]);
                }
                return command.ExecuteScalar();
            }
        }
    }
}
