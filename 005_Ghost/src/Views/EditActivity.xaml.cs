/*
 * Turns each button and menu click of the activity editor into one call on the ActivitiesModel
 * held in the control's DataContext, and only adding a command passes data from the controls. The
 * model is cached when the DataContext changes, so every handler relies on that having happened
 * with an ActivitiesModel first. Connect, credentials and device removal go through MainModel to
 * the devices view model. Help goes to the help view model, and everything else goes to the
 * activity model.
 */
using System.Windows;
using System.Windows.Controls;
using CommonLib;
using Ghost.ViewModels;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for EditActivity.xaml
    /// </summary>
    public partial class EditActivity : UserControl
    {
        /// <summary>
        /// Cached from DataContext and stays null until the DataContext is an ActivitiesModel.
        /// </summary>
        private ActivitiesModel model;

        public EditActivity()
        {
            InitializeComponent();
        }

        private void btnConnect_Click_1(object sender, RoutedEventArgs e)
        {
            model.MainModel.DevicesViewModel.Connect();
        }

        private void btnEditDeviceCreds_Click_1(object sender, RoutedEventArgs e)
        {
            model.MainModel.DevicesViewModel.EditDeviceCredentials();
        }

        private void btnDeleteDevice_Click_1(object sender, RoutedEventArgs e)
        {
            model.MainModel.DevicesViewModel.RemoveDevice(false);
        }

   
        /// <summary>
        /// Up and down take no argument, so the model decides which command moves.
        /// </summary>
        private void btnMoveCommandUp_Click_1(object sender, RoutedEventArgs e)
        {
            model.MoveCommandUp();
        }

        private void btnMoveCommandDown_Click_1(object sender, RoutedEventArgs e)
        {
            model.MoveCommandDown();
        }

        private void btnCommandAdvanced_Click_1(object sender, RoutedEventArgs e)
        {
            model.EditCommandAdvanced();
        }

        private void btnApplyDeviceActivity_Click_1(object sender, RoutedEventArgs e)
        {
            model.ApplyActivityDeviceList();
        }

        private void mnuCheckAll_Click_2(object sender, RoutedEventArgs e)
        {
            // The check-all and uncheck-all menus share this method and differ only in the flag.
            model.MarkAllDevicesInActivity(true);
        }

        private void mnuUnCheckAll_Click_2(object sender, RoutedEventArgs e)
        {
            model.MarkAllDevicesInActivity(false);
        }

        private void btnAddCommand_Click_1(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate checkbox counts as false; the
            // command text goes through unchanged.
            model.AddNewCommand(txtCommand.Text, ckSaveOutput.IsChecked.HasValue ? ckSaveOutput.IsChecked.Value : false);
        }

        private void btnDeleteCommand_Click_1(object sender, RoutedEventArgs e)
        {
            model.DeleteCommand();
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast sets model to null instead of throwing when the DataContext is another
            // type.
            model = this.DataContext as ActivitiesModel;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            model.SetActivityOutputFolder();
        }

        private void btnHelp_Click_1(object sender, RoutedEventArgs e)
        {
            // Passes a fixed topic name to the help view model.
            model.MainModel.HelpViewModel.OpenHelp("Creating Tasks");
        }

        private void btnOpen_Click_1(object sender, RoutedEventArgs e)
        {
            model.OpenActivityOutputFolder();
        }

        private void mnuDeleteSchedlue_Click_1(object sender, RoutedEventArgs e)
        {
            model.RemoveSchedule();
        }

        private void mnuAddSchedule_Click_1(object sender, RoutedEventArgs e)
        {
            model.AddSchedule();
        }

        private void mnuAddDevice_Click_1(object sender, RoutedEventArgs e)
        {
            model.AddScheduleDevice();
        }

        private void mnuDeleteDevice_Click_1(object sender, RoutedEventArgs e)
        {
            model.RemoveScheduleDevice();
        }

        private void mnuDeleteGroup_Click_1(object sender, RoutedEventArgs e)
        {
            model.RemoveDeviceGroup();
        }

        private void mnuAddGroup_Click_1(object sender, RoutedEventArgs e)
        {
            model.AddDeviceGroup();
        }

        private void btnExecutePPScript_Click_1(object sender, RoutedEventArgs e)
        {
            model.ExecutePostParseScript();
        }
    }
}
