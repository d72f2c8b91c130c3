/*
 * Backs the editor where parsing definitions attached to a command are viewed, edited, tested and
 * run over stored command output. The constructor sets up the log list and, on the enterprise tier
 * only, builds the view and watches the application model so the database tree is rebuilt whenever
 * a new DBmodel arrives. EditCommandParsing fills Parsing with wrappers around the selected
 * command's root parsings, and RunTest, AddRootParsing and DeleteParsing work on that collection,
 * so it must run first. Until then Parsing is null, and those commands fail with an exception that
 * is caught and sent to the main log. During a test run this object is the IManageParsing sink, so
 * parse nodes report into Logs and run SQL through ExecuteSQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CommonLib.ViewModels;
using System.Collections.ObjectModel;
using NetworkManagement;
using NetworkManagement.Parsing;
using System.Data;
using System.Text.RegularExpressions;
using MessageBox = System.Windows.MessageBox;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using Ghost.Views;
using Ghost.Dialogs;
using Ghost.DataModels;

namespace Ghost.ViewModels
{
    public class ParsingEditorModel : ISubViewModel, INotifyPropertyChanged, IManageParsing
    {
        #region Model
        private ApplicationModel mainmodel;
        public ApplicationModel MainModel
        {
            get { return mainmodel; }
        }

        System.Windows.Controls.UserControl view;
        public System.Windows.Controls.UserControl View
        {
            get { return view; }
            set
            {
                view = value;
                this.propertyChanged("View");
            }
        }

        string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                this.propertyChanged("Name");
            }
        }

        private ObservableCollection<ParsingWrapper> parsing;
        public ObservableCollection<ParsingWrapper> Parsing
        {
            get { return parsing; }
            set
            {
                parsing = value;
                this.propertyChanged("Parsing");
            }
        }

        ParsingWrapper selectedParsing;
        public ParsingWrapper SelectedParsing
        {
            get { return selectedParsing; }
            set
            {
                selectedParsing = value;
                this.propertyChanged("SelectedParsing");
            }
        }

        string selectedRunString;
        public string SelectedRunString
        {
            get { return selectedRunString; }
            set
            {
                selectedRunString = value;
                this.propertyChanged("SelectedRunString");
            }
        }

        ObservableCollection<string> logs;
        public ObservableCollection<string> Logs
        {
            get { return logs; }
            set
            {
                logs = value;
                this.propertyChanged("Logs");
            }
        }

        ObservableCollection<DatabaseTreeViewNode> databaseTree;
        public ObservableCollection<DatabaseTreeViewNode> DatabaseTree
        {
            get { return databaseTree; }
            set
            {
                databaseTree = value;
                this.propertyChanged("DatabaseTree");
            }
        }

        /// <summary>
        /// Replaced with an empty dictionary at the start of every RunTest, so nothing carries over
        /// between test runs.
        /// </summary>
        public Dictionary<string, string> Repository { get; set; }
        public List<string> DeleteExclusionTables { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a subscriber is attached; every property setter in this class
        /// goes through it.
        /// </summary>
        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Logs is created before anything else so the Log overloads have a list to add to. Below
        /// the enterprise tier, View stays null and no DBmodel change is watched.
        /// </summary>
        public ParsingEditorModel(ApplicationModel model)
        {
            this.mainmodel = model;
            this.ClearLogs();
            if (model.ProductTier == ProductLicenseTier.ENTERPRISE)
            {
                this.mainmodel.PropertyChanged += new PropertyChangedEventHandler(mainmodel_PropertyChanged);
                this.View = new Developer() { DataContext = this };
            }
            model.Log("Developer model loaded", CommonLib.LogLevel.DEBUG, false);
        }

        /// <summary>
        /// Only a non-null DBmodel triggers a reload; if it is set to null, the old tree stays in
        /// place.
        /// </summary>
        void mainmodel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DBmodel" && mainmodel.DBmodel != null)
            {
                this.LoadDatabaseMetadata();
            }
        }

        #endregion
        /// <summary>
        /// Picks commands that have at least one parsing and a non-empty stored value, then walks
        /// them one distinct device ID at a time. Device IDs with no matching loaded device are
        /// skipped. For example, two commands for device A and one for B give NextDevice(A), two
        /// parses, then NextDevice(B), one parse.
        /// </summary>
        public void RunFullParsing()
        {
            try
            {
                SQLCECachedParser parser = new SQLCECachedParser(mainmodel.DBmodel);
                parser.DeleteExclusionTables.Add("dbo.Devices");
                // ToList loads the collection into memory, but the Where stays lazy, so the filter
                // runs again for the Select below and for each per-device loop.
                var commands = this.mainmodel.DBmodel.DeviceCommandCollections.ToList().Where(x => x.JobCommand.JobParsings.Any() && String.IsNullOrEmpty(x.dccValue) == false);
                foreach (var deviceID in commands.Select(x => x.dccDeviceID).Distinct())
                {
                    var device = this.mainmodel.Devices.FirstOrDefault(x => x.dvcID == deviceID);
                    if (device != null)
                    {
                        parser.NextDevice(device);
                        foreach (var command in commands.Where(x => x.dccDeviceID == deviceID))
                        {
                            foreach (JobParsing parsing in command.JobCommand.JobParsings)
                            {
                                // Each parsing gets a fresh "Primer" node whose PassValue is the
                                // command's stored output; it serves only as the input carrier for
                                // Parse.
                                var pass = JobParsing.CreateJobParsing(Guid.NewGuid(), false, 0, 0, false, "Primer", "dbo");
                                pass.PassValue = command.dccValue;
                                // Initializing with the parser, not with this editor, sends the
                                // node's callbacks to the parser during the full run.
                                parsing.Initialize(parser);
                                parsing.Parse(pass, false);
                            }
                        }
                    }
                }
                // Called once after all devices are done. The parser logs are copied to Logs only
                // if nothing threw; on an exception they are dropped and only the exception
                // reaches the main log.
                parser.Finalize();

                foreach (string log in parser.Logs)
                {
                    this.Logs.Add(log);
                }
            }
            catch (Exception ex)
            {
                mainmodel.Log(ex);
            }
        }
        #region Commands
        /// <summary>
        /// Every root parsing in Parsing is initialized with this editor before the dialog opens,
        /// even if the user then cancels. The run starts only on OK with non-empty text. The text
        /// is kept in SelectedRunString, so it is filled in again next time.
        /// </summary>
        public void RunTest()
        {
            try
            {
                if (this.selectedParsing == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1038"));

                InputText dialog = new InputText("Run Text", "Enter text to simulate running through the parsing definitions.");
                dialog.TextValue = this.SelectedRunString;
                this.Repository = new Dictionary<string, string>();
                foreach (ParsingWrapper parse in this.Parsing)
                {
                    parse.Parsing.Initialize(this);
                }

                if (dialog.ShowDialog() == true && String.IsNullOrEmpty(dialog.TextValue) == false)
                {
                    this.SelectedRunString = dialog.TextValue;
                    // A throwaway starting node that holds the input text; Parse is called with
                    // true here, while RunFullParsing passes false.
                    var job = JobParsing.CreateJobParsing(Guid.NewGuid(), false, 0, 0, false, "Starting Node", "dbo");
                    job.Initialize(this);
                    job.PassValue = this.SelectedRunString;
                    this.SelectedParsing.Parsing.Parse(job, true); //start the parsing and perform child nodes...
                }
            }
            catch (Exception ex)
            {
                mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Does nothing, so values written by parse nodes during a test run are not stored anywhere
        /// by this editor.
        /// </summary>
        public void Write(JobParsing parsed)
        {
        }

        public void Log(JobParsing parsed, Exception ex)
        {
            this.Logs.Add(String.Format("Parse node: {0} ERROR: {1}", parsed.jpName, ex.Message));
        }

        /// <summary>
        /// The level argument is not used in the text; the line always carries the node name and
        /// message under the "ERROR" label.
        /// </summary>
        public void Log(JobParsing parsed, string message, CommonLib.LogLevel level)
        {
            this.Logs.Add(String.Format("Parse node: {0} ERROR: {1}", parsed.jpName, message));
        }

        /// <summary>
        /// Uses the level's string form as a prefix, for example "DEBUG: message".
        /// </summary>
        public void Log(string message, CommonLib.LogLevel level)
        {
            this.Logs.Add(String.Format("{0}: {1}", level, message));
        }

        /// <summary>
        /// Rebuilds Parsing from scratch with new wrappers, initializes each root with this editor,
        /// and clears the selection before opening the dialog. ShowDialog blocks until the dialog
        /// closes.
        /// </summary>
        public void EditCommandParsing()
        {
            try
            {
                if (this.mainmodel.SelectedCommand == null)
                    throw new Exception("There is no command selected.");

                EditCommandParsing editParsingMap = new EditCommandParsing();
                editParsingMap.DataContext = this;
                this.Parsing = new ObservableCollection<ParsingWrapper>();

                foreach (JobParsing parse in this.mainmodel.SelectedCommand.JobParsings)
                {
                    parse.Initialize(this);
                    this.Parsing.Add(new ParsingWrapper(parse));
                }
                this.SelectedParsing = null;

                editParsingMap.ShowDialog();
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }


        /// <summary>
        /// Assigns a new collection rather than clearing the old one, so the "Logs" change
        /// notification fires and bound views switch to the empty list.
        /// </summary>
        public void ClearLogs()
        {
            this.Logs = new ObservableCollection<string>();
        }

        /// <summary>
        /// Deletes all descendants first, then the node itself, and saves once. The wrapper is
        /// removed from the UI only after SaveChanges succeeds. A root node is removed from
        /// Parsing; a child node is removed from its parent's Children.
        /// </summary>
        public void DeleteParsing()
        {
            try
            {
                if (this.selectedParsing == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1038"));

                if (this.selectedParsing.Children.Count > 0)
                {
                    foreach (JobParsing parsing in this.selectedParsing.GetDecendents())
                    {
                        this.mainmodel.DBmodel.JobParsings.DeleteObject(parsing);
                    }
                }
                this.mainmodel.DBmodel.JobParsings.DeleteObject(this.selectedParsing.Parsing);
                ((System.Data.Objects.ObjectContext)mainmodel.DBmodel).SaveChanges();
                if (selectedParsing.Parent == null)
                {
                    this.Parsing.Remove(this.selectedParsing);
                }
                else
                {
                    this.selectedParsing.Parent.Children.Remove(this.selectedParsing);
                }
            }
            catch (Exception ex)
            {
                mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// A selected node is required. The new node is attached through the wrapper's AddChild,
        /// then saved with Save(false).
        /// </summary>
        public void AddParsing()
        {
            try
            {
                if (this.selectedParsing == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1038"));

                JobParsing parsing = JobParsing.CreateJobParsing(Guid.NewGuid(), false, 0, 0, false, "New Parsing", "dbo");
                this.SelectedParsing.AddChild(parsing);
                this.mainmodel.Save(false); //save and don't refresh
            }
            catch (Exception ex)
            {
                mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// No selection is needed, but SelectedCommand and Parsing must be set. The wrapper is
        /// added only after the save returns, so a failed save leaves the list unchanged.
        /// </summary>
        public void AddRootParsing()
        {
            try
            {
                JobParsing parsing = JobParsing.CreateJobParsing(Guid.NewGuid(), false, 0, 0, false, "New Parsing", "dbo");
                this.mainmodel.SelectedCommand.JobParsings.Add(parsing);
                this.mainmodel.Save(false); //save and don't refresh
                this.Parsing.Add(new ParsingWrapper(parsing));
            }
            catch (Exception ex)
            {
                mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Text whose first non-space word is SELECT, in any case, returns a DataTable; any other
        /// text is run as a command and returns null. For example, "  select * from t" is run as a
        /// query. Errors are logged and also return null, so a caller cannot tell a failure apart
        /// from a non-SELECT statement.
        /// </summary>
        public DataTable ExecuteSQL(string query)
        {
            try
            {
                if (Regex.IsMatch(query, @"^\s*SELECT", RegexOptions.IgnoreCase))
                {
                    return this.mainmodel.DBmodel.ExecuteQuery(query);
                }
                else
                {
                    this.mainmodel.DBmodel.ExecuteCommand(query);
                    return null;
                }
            }
            catch (Exception ex)
            {
                mainmodel.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// These two IManageParsing members are not supported in the editor. Any parse path that
        /// calls them throws NotSupportedException.
        /// </summary>
        public void Finalize()
        {
            throw new NotSupportedException();
        }

        public string GetPrimaryKeyValue(string schema, string tablename)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Fixed help text describing the value functions, returned the same on every read.
        /// </summary>
        public string OptionsHelp
        {
            get
            {
                return @"All functions are applied to write and pass values. You can use multiple functions together, they are ran in order.

case(a, 1, b, 2, 0) - If value = a then set value = 1 else if value = b else set value to 0, last parameter is optinal. No limit on number of parameters

lower() - changes value to lower case

upper() - changes value to upper case

newguid() - creates a new random guid

hashguid() - creates a hash of the value in guid format

store(name) - stores the pass value in global dictionary with the name provided

retrieve(name) - retrieves a value in the global dictionary by name and assigns it to the pass value

replace(1, a, 2, b) - replace every occurence of 1 with a and 2 with b. No limit on number of parameters. Must be an even number of parameters

regexreplace([0-4], x, [5-9], y) - replace using regular expression. Replaces 0 - 4 with x and 5 - 9 with y. No limit on number of parameters, but there must be an even number.";
            }

        }


        /// <summary>
        /// Clears and rebuilds the whole tree, asking for each table's details with an empty
        /// schema. If a lookup throws partway through, the tables already added stay in the tree
        /// and the error is logged with the false flag.
        /// </summary>
        private void LoadDatabaseMetadata()
        {
            try
            {
                this.DatabaseTree = new ObservableCollection<DatabaseTreeViewNode>();
                var tableList = mainmodel.DBmodel.GetTables();
                foreach (string table in tableList)
                {
                    var columns = mainmodel.DBmodel.GetTableDetails("", table);
                    DatabaseTreeViewNode node = new DatabaseTreeViewNode(table, columns);
                    this.DatabaseTree.Add(node);
                }
            }
            catch (Exception ex)
            {
                mainmodel.Log(ex, false);
            }
        }

    }
}
