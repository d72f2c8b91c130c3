/*
 * Lets the user type several commands and add them to the selected activity's job in one step. The
 * window takes its ActivitiesModel from DataContext, which must be set before Send is used. Each
 * line becomes one command tied to the first vendor in the database. All commands are saved
 * together, and if that save fails they are taken out again so nothing is left half added.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ghost.ViewModels;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for AdhocCommands.xaml
    /// </summary>
    public partial class AdhocCommands : Window
    {
        ActivitiesModel model;
        public AdhocCommands()
        {
            InitializeComponent();
        }

        #region Events
        private void btnSend_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.txtCommands.Text.Trim().Length == 0) throw new Exception("No commands entered to send.");
                // Checked after the empty-text test. Both failures are shown by the outer catch.
                if (this.model.MainModel.SelectedActivity == null) throw new Exception(ApplicationModel.GetErrorMessage("nv1009", new string[0]));

                // Uses the first vendor in the database for every command. With no vendors the
                // nv1014 error is raised.
                var vendor = this.model.MainModel.DBmodel.Vendors.FirstOrDefault();
                if (vendor == null) throw new Exception(ApplicationModel.GetErrorMessage("nv1014", new string[0]));

                // Every line becomes a command, and blank lines between commands become commands
                // with empty text. Trim removes the '\r' left by Windows line endings.
                string[] commands = this.txtCommands.Text.Split('\n');
                NetworkManagement.JobCommand jc;
                var added = new System.Collections.Generic.List<NetworkManagement.JobCommand>();
                foreach(string command in commands)
                {
                    jc = new NetworkManagement.JobCommand();
                    jc.jcCommand = command.Trim();
                    jc.jcID = Guid.NewGuid();
                    jc.jcSaveOutput = false;
                    jc.jcJobID = this.model.MainModel.SelectedActivity.jobID;
                    jc.jcVendorID = vendor.venID;
                    // Count grows after each Add, so an activity that already has 2 commands gets
                    // orders 2, 3 and 4 for three new lines.
                    jc.jcOrder = this.model.MainModel.SelectedActivity.JobCommands.Count;
                    this.model.MainModel.SelectedActivity.JobCommands.Add(jc);
                    added.Add(jc);
                }
                // A single save after all commands are added. If it fails, the commands are taken
                // out again, the message is shown and the dialog stays open.
                try
                {
                    this.model.MainModel.Save(false);
                }
                catch
                {
                    foreach (var c in added)
                    {
                        // Detaches each new command from both the context and the activity, so a
                        // retry does not add duplicates.
                        this.model.MainModel.DBmodel.JobCommands.DeleteObject(c);
                        this.model.MainModel.SelectedActivity.JobCommands.Remove(c);
                    }
                    // Rethrows the original exception so the outer catch shows its message and the
                    // dialog stays open.
                    throw;
                }

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Window_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            model = this.DataContext as ActivitiesModel;
        }
        #endregion
    }
}
