/*
 * Buffers parsed values as rows for one database table and flushes them in batches. Rows whose
 * GUID primary key is new are inserted and rows with known keys are updated. On the final flush,
 * stored keys that the job never produced are deleted. The constructor loads the column
 * definitions and the existing keys through the dbmodel. NewRow starts a row with a fresh GUID and
 * takes foreign key values from the manager, which reads the current row of the parent table's
 * collection. A parent's row must therefore exist before its child rows start. AddData fills the
 * current row from JobParsing records, and WriteData flushes the buffer.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using CommonLib;
using CommonLib.Extensions;

namespace NetworkManagement.Parsing
{
    /// <summary>
    /// Column metadata returned by GetTableDetails; when IsForeignKey is set, FKTable names the
    /// parent table that NewRow and AddData look up through the manager.
    /// </summary>
    public class ColumnDef
    {
        public String Name;
        public DataType ColumnType;
        public String DbDataType;
        public Boolean IsPrimaryKey;
        public Boolean IsForeignKey;
        public Int32 MaxLength;
        public Boolean AllowsNull;
        public String FKTable;
        public String FKColumn;
    }

    public class DataCollection : IDisposable
    {
        String tablename;
        String schema;
        /// <summary>
        /// Each inner list is one row of column/value pairs. AddData updates a column that is
        /// already present instead of adding it again.
        /// </summary>
        List<List<DataPoint>> rows;
        List<ColumnDef> columndefinitions;
        GhostDBEntities dbmodel;

        List<DataPoint> currentRow;
        private IManageParsing manager;

        /// <summary>
        /// Keys already stored in the table when Initialize ran, plus keys that WriteData has since
        /// inserted. WriteData uses this set to choose between insert and update, and it holds the
        /// candidates for deletion at finalize.
        /// </summary>
        HashSet<String> existingPrimaryKeys;
        /// <summary>
        /// Every primary key that WriteData has seen since the last Initialize; at finalize, an
        /// existing key missing from this set is deleted.
        /// </summary>
        HashSet<String> jobPrimaryKeys;

        public DataCollection(IManageParsing manager, String Schema, String Tablename, GhostDBEntities DBmodel)
        {
            this.tablename = Tablename;
            this.dbmodel = DBmodel;
            this.schema = Schema;
            this.manager = manager;

            Initialize();
        }

        /// <summary>
        /// Clears the buffered rows and the job's key set, and reloads the existing keys on every
        /// call. Column definitions are loaded only the first time. A table without a GUID primary
        /// key throws, because NewRow fills that key with Guid.NewGuid().
        /// </summary>
        public void Initialize()
        {
            rows = new List<List<DataPoint>>();
            jobPrimaryKeys = new HashSet<string>();

            if (columndefinitions == null)
            {
                columndefinitions = dbmodel.GetTableDetails(schema, tablename);
               
                if (!columndefinitions.Any(x => x.IsPrimaryKey && x.ColumnType == DataType.GUID))
                    throw new Exception(Global.GetErrorMessage("nm1068", new string[] { tablename }));
            }

            ColumnDef pkdef = columndefinitions.FirstOrDefault(x => x.IsPrimaryKey && x.ColumnType == DataType.GUID);
            if(pkdef == null)
            {
                throw new Exception(Global.GetErrorMessage("nm1063", new string[] { tablename }));
            }

            // Existing keys are read by the name of the GUID key column.
            existingPrimaryKeys = dbmodel.GetPrimaryKeys(schema, tablename, pkdef.Name);
        }

        /// <summary>
        /// Appends a row and makes it current, with a random GUID as its key; AddData may later
        /// replace that key for key parsings. Foreign keys are resolved in this collection's own
        /// schema. When the parent table has no collection yet, GetPrimaryKeyValue returns null and
        /// that column is left out of the row.
        /// </summary>
        public void NewRow()
        {
            rows.Add(new List<DataPoint>());
            ColumnDef pkdef = columndefinitions.First(x => x.IsPrimaryKey && x.ColumnType == DataType.GUID);

            currentRow = rows.Last();
            currentRow.Add(new DataPoint { Column = pkdef, Value = Guid.NewGuid().ToString()});

            
            foreach (ColumnDef fkdef in columndefinitions.Where(x => x.IsForeignKey))
            {
                String fkvalue = manager.GetPrimaryKeyValue(schema, fkdef.FKTable);
                if (fkvalue != null)
                    currentRow.Add(new DataPoint { Column = fkdef, Value = fkvalue });
            }
        }

        /// <summary>
        /// A new row starts when none exists yet or when the parsing is an iterator, so each
        /// iterator value opens a separate row.
        /// </summary>
        public void AddData(JobParsing parsing)
        {
            if (currentRow == null || parsing.jpIsIterator)
                NewRow();

            // If this datapoint is the parent key, lets calculate the PK record that has already been saved.
            if (parsing.jpIsKey)
            {
                // For a key parsing, the row's random key is replaced by GUIDHash of WriteValue
                // joined with the parent's current key. The key then depends on the value and its
                // parent row. Only the first foreign key column is used. Example: WriteValue
                // "eth0" under parent key "K" hashes "eth0K".
                ColumnDef fkcol = columndefinitions.FirstOrDefault(x => x.IsForeignKey);
                if (fkcol == null)
                    throw new Exception(Global.GetErrorMessage("nm1064", new string[] { parsing.jpName, tablename }));

                String value = parsing.WriteValue;
                // If the parent has no collection, the lookup returns null and C# string
                // concatenation adds nothing, so only WriteValue is hashed.
                value += manager.GetPrimaryKeyValue(schema, fkcol.FKTable);
                value = value.GUIDHash();

                DataPoint point = currentRow.FirstOrDefault(x => x.Column.IsPrimaryKey);
                if (point == null)
                    throw new Exception(Global.GetErrorMessage("nm1065", new string[] { parsing.jpName, tablename}));

                // Prints extra console output only for peDevices.
                if (parsing.jpTableName == "peDevices")
                {
                    Console.WriteLine("PN {0}, WriteValue {1}, FK {2}, PK {3}", parsing.jpName, parsing.WriteValue, manager.GetPrimaryKeyValue(schema, fkcol.FKTable), value);
                }

                point.Value = value;
            }

            // A parsing with an empty WriteValue or no column name adds no data here, although a
            // key parsing has already set the key above.
            if (!String.IsNullOrEmpty(parsing.WriteValue) && !String.IsNullOrEmpty(parsing.jpColumnName))
            {
                
                ColumnDef def = columndefinitions.FirstOrDefault(x => x.Name == parsing.jpColumnName);
                if (def == null)
                    throw new Exception(Global.GetErrorMessage("nm1066", new string[] { parsing.jpName, parsing.jpColumnName, tablename }));

                // A second value for the same column in the same row overwrites the first.
                DataPoint point = currentRow.FirstOrDefault(x => x.Column.Name == parsing.jpColumnName);
                if (point == null)
                {
                    currentRow.Add(new DataPoint { Column = def, Value = parsing.WriteValue });
                }
                else
                {
                    point.Value = parsing.WriteValue;
                }
            }
        }

        /// <summary>
        /// The manager calls this so that child collections can fill their foreign keys. After a
        /// key parsing, it returns the hashed key, not the random one.
        /// </summary>
        public String GetCurrentPKValue()
        {
            if (!currentRow.Any(x => x.Column.IsPrimaryKey))
                throw new Exception(Global.GetErrorMessage("nm1067", new string[0]));

            DataPoint point = currentRow.First(x => x.Column.IsPrimaryKey);
            return point.Value;
        }

        /// <summary>
        /// Non-final calls do nothing until at least 1000 rows are buffered; a finalize call
        /// flushes whatever is buffered.
        /// </summary>
        public void WriteData(bool finalize)
        {
            if (!finalize && rows.Count < 1000)
                return;

            List<List<DataPoint>> notExistRows = new List<List<DataPoint>>();
            List<List<DataPoint>> existsRows = new List<List<DataPoint>>();
            HashSet<String> deleteKeys = new HashSet<string>();

            foreach (List<DataPoint> row in rows)
            {
                // Rows without a primary key are skipped entirely and do not count as seen.
                DataPoint pk = row.FirstOrDefault(x => x.Column.IsPrimaryKey);
                
                if(pk != null)
                {
                    if(tablename == "Devices")
                        Console.WriteLine("{0}: pk {1}", tablename, pk.Value);
                    else if (tablename == "peDevices")
                        Console.WriteLine("{0}: pk {1} fk {2}", tablename, pk.Value, row.Where(x => x.Column.IsForeignKey).Select(x => x.Value).FirstOrDefault());

                    //  Keep track of the jobrows primary keys so we can delete any old rows
                    jobPrimaryKeys.Add(pk.Value);

                    // A row holding only key columns, such as a NewRow with no AddData after it,
                    // is not written. Its key is still recorded as seen, so that stored row
                    // survives the delete step.
                    int count = row.Count(x => !x.Column.IsPrimaryKey && !x.Column.IsForeignKey);
                    if (count == 0)
                        continue;

                    // A newly inserted key joins the existing set, so the same key in a later
                    // batch is sent as an update instead of a second insert.
                    if (!existingPrimaryKeys.Contains(pk.Value))
                    {
                        notExistRows.Add(row);
                        existingPrimaryKeys.Add(pk.Value);
                    }
                    else
                    {
                        existsRows.Add(row);
                    }

                    
                }
            }

            //  Only delete rows, if its the last time save occurs during the operation
            String fqname = String.Format("{0}.{1}", schema, tablename).ToLower();
            // Deletion runs only on finalize. It is skipped when the manager's
            // DeleteExclusionTables contains "schema.table", compared case-insensitively.
            if( finalize && !manager.DeleteExclusionTables.Any(x => x.ToLower() == fqname) )
            {
                foreach (String key in existingPrimaryKeys)
                {
                    if (!jobPrimaryKeys.Contains(key))
                        deleteKeys.Add(key);
                }
            }

            if (notExistRows.Count > 0)
            {
                // Inserts run before updates, and both run before deletes.
                dbmodel.InsertData(notExistRows, this.schema, this.tablename);
                manager.Log(String.Format("{0} rows inserted to {1}", notExistRows.Count, tablename), LogLevel.DEBUG);
            }

            if (existsRows.Count > 0)
            {
                dbmodel.UpdateData(existsRows, this.schema, this.tablename);
                manager.Log(String.Format("{0} rows updated to {1}", existsRows.Count, tablename), LogLevel.DEBUG);
            }

            {
                // Deletes are matched on the first primary key column found.
                ColumnDef def = Columndefinitions.FirstOrDefault(x => x.IsPrimaryKey);
                if (def != null)
                {
                    if (deleteKeys.Count > 0)
                    {
                        dbmodel.DeleteRows(deleteKeys, this.schema, this.tablename, def.Name);
                        manager.Log(String.Format("{0} rows deleted to {1}", deleteKeys.Count, tablename), LogLevel.DEBUG);
                    }
                }

                // Clears the buffer and starts a fresh row, with a new random key and parent
                // foreign keys, so that currentRow and GetCurrentPKValue stay usable after a
                // flush.
                rows = new List<List<DataPoint>>();
                NewRow();
            }

            
        }

        /// <summary>
        /// Drops the row buffers and key sets; column definitions and dbmodel are kept. Later calls
        /// that touch rows or key sets fail because those fields are null.
        /// </summary>
        public void Dispose()
        {
            rows.Clear();
            rows = null;

            currentRow = null;

            existingPrimaryKeys.Clear();
            existingPrimaryKeys = null;

            jobPrimaryKeys.Clear();
            jobPrimaryKeys = null;
        }

        /// <summary>
        /// The manager finds collections by Tablename and Schema. Setting either one does not
        /// reload column definitions or keys.
        /// </summary>
        public String Tablename {
            get { return tablename; }
            set { tablename = value; }
        }
        public String Schema {
            get { return schema; }
            set { schema = value; }
        }
        public List<List<DataPoint>> Rows {
            get { return rows; }
            set { rows = value; }
        }
        public List<ColumnDef> Columndefinitions {
            get { return columndefinitions; }
            set { columndefinitions = value; }
        }
    }
}
