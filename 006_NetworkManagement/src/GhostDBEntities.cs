using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using NetworkManagement.Parsing;

namespace NetworkManagement
{
    /// <summary>
    /// The Entity Framework context of the database (container GhostDBEntities): an ObjectSet for
    /// each entity set that the code reads, and SQL run directly on the store connection for the
    /// parsing engine, the SQL console and the app-level settings.
    /// </summary>
    public partial class GhostDBEntities : ObjectContext
    {
        #region Constructors

        public GhostDBEntities(string connectionString) : base(connectionString, "GhostDBEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion

        #region Entity sets

        public ObjectSet<AppAttribute> AppAttributes { get { return _AppAttributes ?? (_AppAttributes = CreateObjectSet<AppAttribute>("AppAttributes")); } }
        private ObjectSet<AppAttribute> _AppAttributes;
        public ObjectSet<Credential> Credentials { get { return _Credentials ?? (_Credentials = CreateObjectSet<Credential>("Credentials")); } }
        private ObjectSet<Credential> _Credentials;
        public ObjectSet<CredentialType> CredentialTypes { get { return _CredentialTypes ?? (_CredentialTypes = CreateObjectSet<CredentialType>("CredentialTypes")); } }
        private ObjectSet<CredentialType> _CredentialTypes;
        public ObjectSet<Device> Devices { get { return _Devices ?? (_Devices = CreateObjectSet<Device>("Devices")); } }
        private ObjectSet<Device> _Devices;
        public ObjectSet<DeviceCommandCollection> DeviceCommandCollections { get { return _DeviceCommandCollections ?? (_DeviceCommandCollections = CreateObjectSet<DeviceCommandCollection>("DeviceCommandCollections")); } }
        private ObjectSet<DeviceCommandCollection> _DeviceCommandCollections;
        public ObjectSet<DeviceCredential> DeviceCredentials { get { return _DeviceCredentials ?? (_DeviceCredentials = CreateObjectSet<DeviceCredential>("DeviceCredentials")); } }
        private ObjectSet<DeviceCredential> _DeviceCredentials;
        public ObjectSet<Enclave> Enclaves { get { return _Enclaves ?? (_Enclaves = CreateObjectSet<Enclave>("Enclaves")); } }
        private ObjectSet<Enclave> _Enclaves;
        public ObjectSet<EnclaveFilter> EnclaveFilters { get { return _EnclaveFilters ?? (_EnclaveFilters = CreateObjectSet<EnclaveFilter>("EnclaveFilters")); } }
        private ObjectSet<EnclaveFilter> _EnclaveFilters;
        public ObjectSet<Interface> Interfaces { get { return _Interfaces ?? (_Interfaces = CreateObjectSet<Interface>("Interfaces")); } }
        private ObjectSet<Interface> _Interfaces;
        public ObjectSet<Job> Jobs { get { return _Jobs ?? (_Jobs = CreateObjectSet<Job>("Jobs")); } }
        private ObjectSet<Job> _Jobs;
        public ObjectSet<JobCommand> JobCommands { get { return _JobCommands ?? (_JobCommands = CreateObjectSet<JobCommand>("JobCommands")); } }
        private ObjectSet<JobCommand> _JobCommands;
        public ObjectSet<JobParsing> JobParsings { get { return _JobParsings ?? (_JobParsings = CreateObjectSet<JobParsing>("JobParsings")); } }
        private ObjectSet<JobParsing> _JobParsings;
        public ObjectSet<JobSchedule> JobSchedules { get { return _JobSchedules ?? (_JobSchedules = CreateObjectSet<JobSchedule>("JobSchedules")); } }
        private ObjectSet<JobSchedule> _JobSchedules;
        public ObjectSet<JobScheduleDevice> JobScheduleDevices { get { return _JobScheduleDevices ?? (_JobScheduleDevices = CreateObjectSet<JobScheduleDevice>("JobScheduleDevices")); } }
        private ObjectSet<JobScheduleDevice> _JobScheduleDevices;
        public ObjectSet<JobsDevice> JobsDevices { get { return _JobsDevices ?? (_JobsDevices = CreateObjectSet<JobsDevice>("JobsDevices")); } }
        private ObjectSet<JobsDevice> _JobsDevices;
        public ObjectSet<Neighbor> Neighbors { get { return _Neighbors ?? (_Neighbors = CreateObjectSet<Neighbor>("Neighbors")); } }
        private ObjectSet<Neighbor> _Neighbors;
        public ObjectSet<Report> Reports { get { return _Reports ?? (_Reports = CreateObjectSet<Report>("Reports")); } }
        private ObjectSet<Report> _Reports;
        public ObjectSet<Vendor> Vendors { get { return _Vendors ?? (_Vendors = CreateObjectSet<Vendor>("Vendors")); } }
        private ObjectSet<Vendor> _Vendors;
        public ObjectSet<VendorCommandingParsing> VendorCommandingParsings { get { return _VendorCommandingParsings ?? (_VendorCommandingParsings = CreateObjectSet<VendorCommandingParsing>("VendorCommandingParsings")); } }
        private ObjectSet<VendorCommandingParsing> _VendorCommandingParsings;

        #endregion

        #region App attributes

        /// <summary>
        /// The stored value of the app-level setting, or defaultValue as text when it is not stored.
        /// </summary>
        public string GetAttribute(string name, object defaultValue)
        {
            AppAttribute attribute = AppAttributes.FirstOrDefault(x => x.apaName == name);
            return attribute != null ? attribute.apaValue : defaultValue.ToString();
        }

        /// <summary>
        /// Stores the app-level setting at once; SaveChanges also saves any other pending change.
        /// </summary>
        public void SetAttribute(string name, object value)
        {
            AppAttribute attribute = AppAttributes.FirstOrDefault(x => x.apaName == name);
            if (attribute == null)
                AppAttributes.AddObject(attribute = AppAttribute.CreateAppAttribute(Guid.NewGuid(), name, ""));
            attribute.apaValue = value.ToString();
            SaveChanges();
        }

        #endregion

        #region Store SQL

        /// <summary>
        /// Runs the statements of a script one by one, as SQL Server Compact runs one statement per
        /// command. A statement ends with a semicolon at the end of a line or with a line holding
        /// only GO.
        /// </summary>
        public void ExecuteBatchScript(string script)
        {
            RunStoreCommand(command =>
            {
                foreach (string statement in Regex.Split(script, @";\s*$|^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(x => x.Trim().Length > 0))
                {
                    command.CommandText = statement;
                    command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Runs one statement and returns the number of rows it changed.
        /// </summary>
        public int ExecuteCommand(string sql)
        {
            return RunStoreCommand(command =>
            {
                command.CommandText = sql;
                return command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Runs one statement with the given parameters. They are taken off the command afterwards,
        /// so the caller can use the same parameter objects again.
        /// </summary>
        public int ExecuteCommand(string sql, IEnumerable<DbParameter> parameters)
        {
            return RunStoreCommand(command =>
            {
                command.CommandText = sql;
                command.Parameters.AddRange(parameters.ToArray());
                try
                {
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    command.Parameters.Clear();
                }
            });
        }

        public DataTable ExecuteQuery(string sql)
        {
            return RunStoreCommand(command =>
            {
                command.CommandText = sql;
                DataTable table = new DataTable();
                using (DbDataReader reader = command.ExecuteReader())
                    table.Load(reader);
                return table;
            });
        }

        /// <summary>
        /// The names of the user tables.
        /// </summary>
        public IEnumerable<string> GetTables()
        {
            return RunStoreCommand(command =>
            {
                command.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'TABLE' ORDER BY TABLE_NAME";
                return Read(command, x => x.GetString(0));
            });
        }

        /// <summary>
        /// The columns of a table in column order, with their primary key and foreign key roles; a
        /// foreign key names the table and column it refers to. SQL Server Compact has no schemas,
        /// so schema is not used here or in the methods below.
        /// </summary>
        public List<ColumnDef> GetTableDetails(string schema, string table)
        {
            return RunStoreCommand(command =>
            {
                command.CommandText = "SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, IS_NULLABLE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table ORDER BY ORDINAL_POSITION";
                AddParameter(command, "@table", table);
                List<ColumnDef> columns = Read(command, x => new ColumnDef
                {
                    Name = x.GetString(0),
                    DbDataType = x.GetString(1),
                    ColumnType = ToDataType(x.GetString(1)),
                    MaxLength = x.IsDBNull(2) ? 0 : Convert.ToInt32(x[2]),
                    AllowsNull = x.GetString(3) == "YES"
                });

                command.CommandText = "SELECT k.COLUMN_NAME, c.CONSTRAINT_TYPE, u.TABLE_NAME, u.COLUMN_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS c " +
                    "INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE k ON k.CONSTRAINT_NAME = c.CONSTRAINT_NAME AND k.TABLE_NAME = c.TABLE_NAME " +
                    "LEFT OUTER JOIN INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS r ON r.CONSTRAINT_NAME = c.CONSTRAINT_NAME " +
                    "LEFT OUTER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE u ON u.CONSTRAINT_NAME = r.UNIQUE_CONSTRAINT_NAME AND u.ORDINAL_POSITION = k.ORDINAL_POSITION " +
                    "WHERE c.TABLE_NAME = @table AND c.CONSTRAINT_TYPE IN ('PRIMARY KEY', 'FOREIGN KEY')";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ColumnDef column = columns.First(x => x.Name == reader.GetString(0));
                        if (reader.GetString(1) == "PRIMARY KEY")
                            column.IsPrimaryKey = true;
                        else
                        {
                            column.IsForeignKey = true;
                            column.FKTable = reader.GetString(2);
                            column.FKColumn = reader.GetString(3);
                        }
                    }
                }
                return columns;
            });
        }

        /// <summary>
        /// Every value of the GUID primary key column, as Guid.ToString() text.
        /// </summary>
        public HashSet<string> GetPrimaryKeys(string schema, string table, string pkColumn)
        {
            return RunStoreCommand(command =>
            {
                command.CommandText = String.Format("SELECT {0} FROM {1}", Quote(pkColumn), Quote(table));
                return new HashSet<string>(Read(command, x => x.GetGuid(0).ToString()));
            });
        }

        /// <summary>
        /// Inserts each row with the columns it holds.
        /// </summary>
        public void InsertData(List<List<DataPoint>> rows, string schema, string table)
        {
            WriteRows(rows, row => String.Format("INSERT INTO {0} ({1}) VALUES ({2})", Quote(table),
                String.Join(", ", row.Select(x => Quote(x.Column.Name))), String.Join(", ", row.Select((x, i) => "@p" + i))));
        }

        /// <summary>
        /// Updates each row, found by its primary key, with the other columns it holds.
        /// </summary>
        public void UpdateData(List<List<DataPoint>> rows, string schema, string table)
        {
            WriteRows(rows, row =>
            {
                List<string> pairs = row.Select((x, i) => Quote(x.Column.Name) + " = @p" + i).ToList();
                int key = row.FindIndex(x => x.Column.IsPrimaryKey);
                return String.Format("UPDATE {0} SET {1} WHERE {2}", Quote(table), String.Join(", ", pairs.Where((x, i) => i != key)), pairs[key]);
            });
        }

        public void DeleteRows(HashSet<string> keys, string schema, string table, string pkColumn)
        {
            RunStoreCommand(command =>
            {
                command.CommandText = String.Format("DELETE FROM {0} WHERE {1} = @key", Quote(table), Quote(pkColumn));
                foreach (string key in keys)
                {
                    command.Parameters.Clear();
                    AddParameter(command, "@key", Guid.Parse(key));
                    command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Runs one statement per row; value i of the row is parameter @pi, converted from text by
        /// the type of its column.
        /// </summary>
        private void WriteRows(List<List<DataPoint>> rows, Func<List<DataPoint>, string> statement)
        {
            RunStoreCommand(command =>
            {
                foreach (List<DataPoint> row in rows)
                {
                    command.Parameters.Clear();
                    for (int i = 0; i < row.Count; i++)
                        AddParameter(command, "@p" + i, ToValue(row[i]));
                    command.CommandText = statement(row);
                    command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Gives work a command on the store connection. A closed connection is opened for the call
        /// and closed again afterwards; an open one is left open.
        /// </summary>
        private T RunStoreCommand<T>(Func<DbCommand, T> work)
        {
            DbConnection connection = ((EntityConnection)Connection).StoreConnection;
            bool opened = connection.State != ConnectionState.Open;
            if (opened)
                connection.Open();
            try
            {
                using (DbCommand command = connection.CreateCommand())
                    return work(command);
            }
            finally
            {
                if (opened)
                    connection.Close();
            }
        }

        private void RunStoreCommand(Action<DbCommand> work)
        {
            RunStoreCommand(command => { work(command); return 0; });
        }

        private static List<T> Read<T>(DbCommand command, Func<DbDataReader, T> read)
        {
            List<T> list = new List<T>();
            using (DbDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    list.Add(read(reader));
            return list;
        }

        internal static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// A table or column name as a bracketed identifier.
        /// </summary>
        private static string Quote(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        private static DataType ToDataType(string dbDataType)
        {
            switch (dbDataType.ToLower())
            {
                case "uniqueidentifier": return DataType.GUID;
                case "datetime": return DataType.DATETIME;
                case "bit": return DataType.BOOL;
                case "tinyint": case "smallint": case "int": case "bigint":
                case "numeric": case "decimal": case "real": case "float": case "money": return DataType.NUMERIC;
                default: return DataType.STRING;
            }
        }

        private static object ToValue(DataPoint point)
        {
            switch (point.Column.ColumnType)
            {
                case DataType.GUID: return Guid.Parse(point.Value);
                case DataType.DATETIME: return DateTime.Parse(point.Value);
                case DataType.BOOL: return point.Value == "1" || point.Value.ToLower() == "true";
                case DataType.NUMERIC: return Decimal.Parse(point.Value, CultureInfo.InvariantCulture);
                default: return point.Value;
            }
        }

        #endregion
    }
}
