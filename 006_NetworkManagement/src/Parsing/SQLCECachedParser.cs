/*
 * Routes parsed job values into one DataCollection per schema and table, creating each collection
 * on first use. It also tracks the device being processed. NextDevice flushes full batches for the
 * previous device, writes a Devices row for the new device and starts fresh rows elsewhere, so
 * those rows take the new device's key as their foreign key. Finalize flushes every collection
 * with deletion enabled. DataCollections call back through GetPrimaryKeyValue,
 * DeleteExclusionTables and Log. Errors are written to the console and the Logs list instead of
 * being thrown.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CommonLib;

namespace NetworkManagement.Parsing
{
    public class SQLCECachedParser : IManageParsing, IDisposable
    {
        private GhostDBEntities dbmodel;
        private Device currentDevice;

        public SQLCECachedParser(GhostDBEntities model)
        {
            dbmodel = model;
            Repository = new Dictionary<string, string>();
            DataCollections = new List<DataCollection>();
            Logs = new List<String>();
            DeleteExclusionTables = new List<String>();
        }

        /// <summary>
        /// Passing the same device again, compared with ==, does nothing, so its rows keep
        /// accumulating.
        /// </summary>
        public void NextDevice(Device device)
        {
            if (currentDevice != null && currentDevice == device)
                return;

            if (currentDevice != null)
            {
                // A non-final WriteData writes only when 1000 or more rows are buffered. A failure
                // in one table is logged, and the other tables are still attempted.
                foreach (DataCollection coll in DataCollections)
                {
                    try
                    {
                        coll.WriteData(false);
                    }
                    catch (Exception ex)
                    {
                        Log(String.Format("Failed to update table {0}: {1}", coll.Tablename, ex.Message), LogLevel.ERROR);
                    }
                }
            }

            currentDevice = device;

            // The Devices value goes through the normal Write path before other collections start
            // new rows, so their NewRow calls read the Devices collection's current key.
            JobParsing parse = JobParsing.CreateJobParsing(Guid.NewGuid(), true, 0, 0, false, "Device PK", "dbo");
            parse.jpTableName = "Devices";
            parse.jpColumnName = "dvcID";
            parse.WriteValue = device.dvcID.ToString();
            Write(parse);

            // ToList takes a snapshot of the collections. Devices is excluded because Write just
            // handled it above.
            foreach (DataCollection coll in DataCollections.Where(x => x.Tablename != "Devices").ToList())
                coll.NewRow();

            // The repository is replaced for each device and holds only the vendor ID here.
            Repository = new Dictionary<string, string>();
            Repository.Add("vendorid", device.dvcVendorID.ToString());
        }

        /// <summary>
        /// Skips parsings that have no table name. If building a collection throws, for example
        /// because the table has no GUID key, the error is logged and nothing is added, so each
        /// later write for that table retries and logs again.
        /// </summary>
        public void Write(JobParsing parsed)
        {
            try
            {
                if (String.IsNullOrEmpty(parsed.jpTableName) || String.IsNullOrEmpty(parsed.jpTableName))
                    return;

                DataCollection coll = DataCollections.FirstOrDefault(x => x.Tablename == parsed.jpTableName && x.Schema == parsed.jpSchemaName);
                if (coll == null)
                {
                    coll = new DataCollection(this, parsed.jpSchemaName, parsed.jpTableName, dbmodel);
                    DataCollections.Add(coll);
                }

                coll.AddData(parsed);

            }
            catch (Exception ex)
            {
                Log(parsed, ex);
            }
        }

        /// <summary>
        /// Final flush with deletion enabled. Each table's failure is logged without stopping the
        /// remaining tables.
        /// </summary>
        public void Finalize()
        {
            try
            {
                foreach (DataCollection coll in DataCollections)
                {
                    try
                    {
                        coll.WriteData(true);
                    }
                    catch (Exception ex)
                    {
                        Log(String.Format("Failed to update table {0}: {1}", coll.Tablename, ex.Message), LogLevel.ERROR);
                    }
                }


            }
            catch (Exception ex)
            {
                Log(String.Format("Failed to finalize database: {0}", ex.Message), LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Each Log overload prints to the console and appends the same text to Logs.
        /// </summary>
        public void Log(JobParsing parsed, Exception ex)
        {
            Console.WriteLine("{0}: ERROR: {1}", parsed.jpID, ex.Message);
            Logs.Add(String.Format("{0}: ERROR: {1}", parsed.jpID, ex.Message));
        }

        public void Log(JobParsing parsed, String message, LogLevel level)
        {
            Console.WriteLine("{0}: {2}: {1}", parsed.jpID, message, level.ToString());
            Logs.Add(String.Format("{0}: {2}: {1}", parsed.jpID, message, level.ToString()));

        }

        public void Log(String message, LogLevel level)
        {
            Console.WriteLine("{1}: {0}", message, level.ToString());
            Logs.Add(String.Format("{1}: {0}", message, level.ToString()));
        }

        /// <summary>
        /// Returns null while no collection exists for that schema and table. DataCollection then
        /// leaves out the foreign key or adds nothing to the key hash.
        /// </summary>
        public String GetPrimaryKeyValue(String schema, String tablename)
        {
            DataCollection coll = DataCollections.FirstOrDefault(x => x.Schema == schema && x.Tablename == tablename);
            if (coll == null)
            {
                return null;
            }
            return coll.GetCurrentPKValue();
        }

        /// <summary>
        /// Drops the references only; the DataCollections are not disposed. Later calls fail
        /// because the lists are null.
        /// </summary>
        public void Dispose()
        {
            DeleteExclusionTables.Clear();
            DeleteExclusionTables = null;

            Repository.Clear();
            Repository = null;

            DataCollections.Clear();
            DataCollections = null;

            Logs.Clear();
            Logs = null;

            dbmodel = null;
        }

        /// <summary>
        /// Entries take the form "schema.table" and are compared case-insensitively; those tables
        /// keep their unseen rows at finalize.
        /// </summary>
        public List<String> DeleteExclusionTables
        {
            get;
            set;
        }

        public Dictionary<String, String> Repository
        {
            get;
            set;
        }

        public List<DataCollection> DataCollections
        {
            get;
            set;
        }

        public List<String> Logs
        {
            get;
            set;
        }
    }
}
