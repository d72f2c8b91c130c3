/*
 * Runs the selected report queries against the SQL CE store behind an Entity Framework model on a
 * background worker, and hands each filled DataTable to its Report through the dispatcher captured
 * in the constructor. StartProcess sets the progress total and starts the worker. bw_DoWork opens
 * the store connection if needed, runs the selected reports in list order and notes each failed
 * query in Errors. At the end it closes the connection only if it was not open at the start.
 */
using CommonLib;
using CommonLib.Multithreading;
using Ghost.DataModels;
using Ghost.Languages;
using Ghost.ViewModels;
using NetworkManagement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.EntityClient;
using System.Data.SqlServerCe;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Ghost.Processes
{
    public class ReportProcess : BackgroundProcess
    {
        private List<Guid> selectedReports;
        private IEnumerable<Report> reports;
        private GhostDBEntities dbmodel;
        /// <summary>
        /// Taken from the thread that constructs the process; Results is assigned on that thread
        /// rather than on the worker.
        /// </summary>
        private Dispatcher dispatcher;

        public ReportProcess(IEnumerable<Report> reports, List<Guid> selectedReports, GhostDBEntities DBmodel)
        {
            this.selectedReports = selectedReports;
            this.reports = reports;
            this.dbmodel = DBmodel;
            dispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessName = "Running Reports";
        }

        protected override void StartProcess()
        {
            // Ids with no matching report still count here but add no progress step, so progress
            // can finish below the total.
            this.TotalIterations = selectedReports.Count;
            this.Status = "Running";
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);            
            bw.RunWorkerAsync();
        }

        void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                EntityConnection conn = (EntityConnection)dbmodel.Connection;
                var dbconn = conn.StoreConnection;
                // The starting state decides in finally whether this method closes the connection.
                var origState = dbconn.State;

                try
                {
                    //open connection if it isn't open
                    if (dbconn.State != System.Data.ConnectionState.Open)
                        dbconn.Open();

                    //results must have unqiued names to retain all results in memory
                    //therefore we need to track all current names, and change names to be unique if we find duplicates.
                    Dictionary<string, int> names = new Dictionary<string, int>();

                    foreach (var id in selectedReports)
                    {
                        var report = reports.FirstOrDefault(x => x.repID == id);
                        if (report != null)
                        {
                            this.Status = String.Format("Running {0}", report.repName);

                            if (bw.CancellationPending)
                                break;

                            // The adapter reuses the already open store connection, which must be
                            // a SqlCeConnection or the cast throws.
                            using (SqlCeDataAdapter sad = new SqlCeDataAdapter(report.repQuery, (SqlCeConnection)dbconn))
                            {
                                try
                                {
                                    // Example: "Port Usage" is kept as is; the first such name
                                    // stores 0 in names; a later "port usage" matches
                                    // case-insensitively, bumps the count to 1 and becomes "port
                                    // usage_1", then "port_usage_1" after spaces are replaced.
                                    string name = report.repName.Length > 20 ? report.repName.Substring(0, 20) : report.repName;
                                    //check for duplicate name
                                    if (names.ContainsKey(name.ToLower()))
                                    {
                                        names[name.ToLower()] += 1;
                                        name = String.Format("{0}_{1}", name, names[name.ToLower()]);
                                    }
                                    else
                                    {
                                        names[name.ToLower()] = 0;
                                    }
                                    name = name.Trim().Replace(' ', '_');
                                    DataTable dttemp = new DataTable(name);
                                    sad.Fill(dttemp);
                                    // Invoke blocks the worker until the dispatcher thread has
                                    // stored the table on the report.
                                    dispatcher.Invoke(new Action(() => { report.Results = dttemp; }));
                                }
                                catch (Exception ex)
                                {
                                    // A failed query is noted, and the loop goes on to the next
                                    // report.
                                    Errors.Add(String.Format("The report '{0}' failed: {1}", report.repName, ex.Message));
                                }
                            }

                            UpdateIteration();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (origState != System.Data.ConnectionState.Open)
                        dbconn.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures outside a single query, such as opening the connection, end the whole
                // run with one message.
                Errors.Add("Fatal error during report generation: " + ex.Message);
            }
        }
    }
}
