using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Objects;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using CommonLib;
using CommonLib.ViewModels;
using Ghost.DataModels;
using Ghost.Dialogs;
using Ghost.Views;
using NetworkManagement;
using NetworkManagement.Terminal;

namespace Ghost.ViewModels
{
    /// <summary>
    /// View model for the activities tab, the activity editor and the ad hoc commands dialog.
    /// Activities are Job entities; a DiscoveryCommander runs one on the devices of the selected
    /// network as the background process. A timer runs the JobSchedules that fall due.
    /// </summary>
    public class ActivitiesModel : ISubViewModel, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// The hidden job of the ad hoc dialog. The commander sends its commands whatever the
        /// device's vendor.
        /// </summary>
        private static readonly Guid adhocTaskID = Guid.Parse("EFB72FBD-1AC6-4418-B93E-A939EA757108");
        private ApplicationModel mainmodel;
        private UserControl view;
        private string name;
        private DispatcherTimer scheduler;
        private JobSchedule selectedSchedule;
        private JobScheduleDevice selectedScheduleDevice;
        private string selectedDeviceGroup;
        private Vendor selectedVendor;
        #endregion

        public ActivitiesModel(ApplicationModel model)
        {
            this.mainmodel = model;

            this.view = new ActivitiesView();
            this.view.DataContext = this;

            model.Log("Activities model loaded", LogLevel.DEBUG);
        }

        #region Activities
        public void AddNewActivity()
        {
            try
            {
                this.mainmodel.FeatureAuthorization(Features.NEWACTIVITY);

                Job job = Job.CreateJob(Guid.NewGuid(), "New Activity", false, false, false, 10, false, false, false, this.mainmodel.Activities.Count);
                this.mainmodel.DBmodel.Jobs.AddObject(job);
                this.mainmodel.Save(false);

                this.mainmodel.Activities.Add(job);
                this.mainmodel.SelectedActivity = job;
                this.EditActivity();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void RemoveActivity()
        {
            try
            {
                Job job = this.mainmodel.SelectedActivity;
                if (job == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));
                // Read-only jobs are the built-in ones, such as the discovery job reports depend on.
                if (job.jobIsReadonly)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1052"));

                if (System.Windows.MessageBox.Show("Are you sure you want to remove the selected activity?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    return;

                // Parsings are not deleted with their command, so they go first. The model deletes
                // the job's commands, collected output, device links and schedules with the job.
                foreach (JobCommand command in job.JobCommands.ToList())
                    this.DeleteCommand(command);
                this.mainmodel.DBmodel.Jobs.DeleteObject(job);
                this.mainmodel.Save(false);

                this.mainmodel.Activities.Remove(job);
                this.mainmodel.SelectedActivity = this.mainmodel.Activities.FirstOrDefault();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Lists, commands and schedules are saved as soon as they change; Cancel only reloads the
        /// job's own fields from the database.
        /// </summary>
        public void EditActivity()
        {
            try
            {
                this.mainmodel.FeatureAuthorization(Features.EDITACTIVITY);

                if (this.mainmodel.SelectedActivity == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));

                // Seeds each device's flag from the job's device list so the editor starts from
                // the saved state.
                foreach (Device device in this.mainmodel.Devices)
                    device.IsCurrentSelectedActivity = this.mainmodel.SelectedActivity.JobsDevices.Any(x => x.jdDeviceID == device.dvcID);

                ApplyCancelDialogWindow dialog = new ApplyCancelDialogWindow(new Ghost.Views.EditActivity() { DataContext = this }, "Edit Activity");
                if (dialog.ShowDialog() == true)
                    this.mainmodel.Save();
                else
                    this.mainmodel.DBmodel.Refresh(RefreshMode.StoreWins, this.mainmodel.SelectedActivity);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// true runs the activity on all of its devices, false only on those of them selected in
        /// the device list.
        /// </summary>
        public void RunActivity(bool allDevices)
        {
            try
            {
                if (this.mainmodel.SelectedActivity == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));

                this.Run(this.mainmodel.SelectedActivity, allDevices ? null : new Func<Device, bool>(x => x.IsSelected));
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Sends the commands typed in the ad hoc dialog to the selected devices through the
        /// hidden ad hoc job. The activity selection is put back afterwards.
        /// </summary>
        public void RunAdhocActivity()
        {
            Job previous = this.mainmodel.SelectedActivity;
            try
            {
                if (!this.mainmodel.Devices.Any(x => x.IsSelected))
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1031"));

                Job adhoc = this.mainmodel.DBmodel.Jobs.FirstOrDefault(x => x.jobID == adhocTaskID);
                if (adhoc == null)
                {
                    adhoc = Job.CreateJob(adhocTaskID, "Ad hoc Commands", false, false, false, 10, false, false, true, 1);
                    this.mainmodel.DBmodel.Jobs.AddObject(adhoc);
                }
                // The commands of the last ad hoc run are dropped, so only the ones typed now are
                // sent.
                foreach (JobCommand command in adhoc.JobCommands.ToList())
                    this.DeleteCommand(command);
                this.AddActivityDevices(adhoc, this.mainmodel.Devices.Where(x => x.IsSelected));

                // The dialog writes its commands into the selected activity and saves them.
                this.mainmodel.SelectedActivity = adhoc;
                AdhocCommands dialog = new AdhocCommands();
                dialog.DataContext = this;
                if (dialog.ShowDialog() == true)
                    this.Run(adhoc, x => x.IsSelected);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
            finally
            {
                this.mainmodel.SelectedActivity = previous;
            }
        }

        public void OpenActivityOutputFolder()
        {
            try
            {
                if (this.mainmodel.SelectedActivity == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));
                string folder = this.mainmodel.SelectedActivity.jobOutputFolder;
                if (string.IsNullOrEmpty(folder))
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1053"));

                // A relative folder lies under the data location, as the commander resolves it.
                if (!System.IO.Path.IsPathRooted(folder))
                    folder = string.Format(@"{0}\{1}", this.mainmodel.DataLocation, folder);
                System.Diagnostics.Process.Start(folder);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void SetActivityOutputFolder()
        {
            try
            {
                if (this.mainmodel.SelectedActivity == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));

                using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        this.mainmodel.SelectedActivity.jobOutputFolder = dialog.SelectedPath;
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void ExecutePostParseScript()
        {
            try
            {
                if (this.mainmodel.SelectedActivity == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));
                if (string.IsNullOrEmpty(this.mainmodel.SelectedActivity.jobPostParseScript))
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1054"));

                this.mainmodel.DBmodel.ExecuteBatchScript(this.mainmodel.SelectedActivity.jobPostParseScript);
                this.mainmodel.Log("Post parse script executed.", LogLevel.INFORMATIONAL, true);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }
        #endregion

        #region Devices
        /// <summary>
        /// Links the devices to the job, since the commander only runs devices in the job's
        /// device list, and saves.
        /// </summary>
        public void AddActivityDevices(Job job, IEnumerable<Device> devices)
        {
            foreach (Device device in devices.Where(x => !job.JobsDevices.Any(y => y.jdDeviceID == x.dvcID)).ToList())
                job.JobsDevices.Add(JobsDevice.CreateJobsDevice(Guid.NewGuid(), device.dvcID, job.jobID));
            this.mainmodel.Save(false);
        }

        /// <summary>
        /// Only sets in-memory flags; nothing is saved until ApplyActivityDeviceList runs.
        /// </summary>
        public void MarkAllDevicesInActivity(bool value)
        {
            foreach (Device device in this.mainmodel.Devices)
                device.IsCurrentSelectedActivity = value;
        }

        /// <summary>
        /// Syncs the job's device list to the flags: a flagged device without a link gains one,
        /// an unflagged device with a link loses it.
        /// </summary>
        public void ApplyActivityDeviceList()
        {
            try
            {
                Job job = this.mainmodel.SelectedActivity;
                if (job == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));

                foreach (Device device in this.mainmodel.Devices)
                {
                    JobsDevice link = job.JobsDevices.FirstOrDefault(x => x.jdDeviceID == device.dvcID);
                    if (device.IsCurrentSelectedActivity && link == null)
                        job.JobsDevices.Add(JobsDevice.CreateJobsDevice(Guid.NewGuid(), device.dvcID, job.jobID));
                    else if (!device.IsCurrentSelectedActivity && link != null)
                        this.mainmodel.DBmodel.JobsDevices.DeleteObject(link);
                }
                this.mainmodel.Save(false);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// The command is sent to devices of SelectedVendor (the first vendor when none is chosen)
        /// and goes after the job's other commands.
        /// </summary>
        public void AddNewCommand(string cmd, bool saveOutput)
        {
            try
            {
                Job job = this.mainmodel.SelectedActivity;
                if (job == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));
                if (string.IsNullOrWhiteSpace(cmd))
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1055"));
                Vendor vendor = this.SelectedVendor ?? this.mainmodel.DBmodel.Vendors.FirstOrDefault();
                if (vendor == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1014"));

                JobCommand command = JobCommand.CreateJobCommand(Guid.NewGuid(), vendor.venID, cmd.Trim(), job.jobID, saveOutput,
                    job.JobCommands.Select(x => x.jcOrder + 1).DefaultIfEmpty(0).Max());
                job.JobCommands.Add(command);
                this.mainmodel.Save(false);
                this.mainmodel.SelectedCommand = command;
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void DeleteCommand()
        {
            try
            {
                if (this.mainmodel.SelectedCommand == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1056"));

                this.DeleteCommand(this.mainmodel.SelectedCommand);
                this.mainmodel.Save(false);
                this.mainmodel.SelectedCommand = null;
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void MoveCommandUp()
        {
            this.MoveCommand(-1);
        }

        public void MoveCommandDown()
        {
            this.MoveCommand(1);
        }

        /// <summary>
        /// Opens the parsing editor on the selected command.
        /// </summary>
        public void EditCommandAdvanced()
        {
            this.mainmodel.ParsingEditorViewModel.EditCommandParsing();
        }

        /// <summary>
        /// Swaps jcOrder with the neighbouring command in run order, like MoveFilterUp. The first
        /// command moved up, or the last moved down, is left alone.
        /// </summary>
        private void MoveCommand(int step)
        {
            try
            {
                JobCommand command = this.mainmodel.SelectedCommand;
                if (command == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1056"));

                List<JobCommand> ordered = command.Job.JobCommands.OrderBy(x => x.jcOrder).ToList();
                int index = ordered.IndexOf(command) + step;
                if (index < 0 || index >= ordered.Count)
                    return;

                int tempOrder = command.jcOrder;
                command.jcOrder = ordered[index].jcOrder;
                ordered[index].jcOrder = tempOrder;
                this.mainmodel.Save(false);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Marks the command and its whole parsing tree for deletion; the caller saves.
        /// </summary>
        private void DeleteCommand(JobCommand command)
        {
            this.DeleteParsings(command.JobParsings);
            this.mainmodel.DBmodel.JobCommands.DeleteObject(command);
        }

        private void DeleteParsings(IEnumerable<JobParsing> parsings)
        {
            foreach (JobParsing parsing in parsings.ToList())
            {
                this.DeleteParsings(parsing.Children);
                this.mainmodel.DBmodel.JobParsings.DeleteObject(parsing);
            }
        }
        #endregion

        #region Schedules
        /// <summary>
        /// A new schedule runs the activity on all its devices every day from midnight tonight;
        /// the editor changes the time, interval and targets.
        /// </summary>
        public void AddSchedule()
        {
            try
            {
                Job job = this.mainmodel.SelectedActivity;
                if (job == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1009"));

                JobSchedule schedule = JobSchedule.CreateJobSchedule(Guid.NewGuid(), 86400000, true, job.jobID, true);
                schedule.jsDateTime = DateTime.Today.AddDays(1);
                job.JobSchedules.Add(schedule);
                this.mainmodel.Save(false);
                this.SelectedSchedule = schedule;
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void RemoveSchedule()
        {
            try
            {
                if (this.SelectedSchedule == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1057"));

                this.mainmodel.DBmodel.JobSchedules.DeleteObject(this.SelectedSchedule);
                this.mainmodel.Save(false);
                this.SelectedSchedule = null;
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Adds a group, chosen from the groups of the network's devices, to the selected schedule.
        /// </summary>
        public void AddDeviceGroup()
        {
            try
            {
                if (this.SelectedSchedule == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1057"));

                GenericSelectSingleValue dialog = new GenericSelectSingleValue("Select a device group",
                    this.mainmodel.Devices.Select(x => x.dvcGroup).Where(x => !string.IsNullOrEmpty(x)).Distinct());
                if (dialog.ShowDialog() == true)
                {
                    // DeviceGroups writes itself back into jsDeviceGroups.
                    this.SelectedSchedule.DeviceGroups.Add((string)dialog.SelectedItem);
                    this.mainmodel.Save(false);
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void RemoveDeviceGroup()
        {
            try
            {
                if (this.SelectedSchedule == null || this.SelectedDeviceGroup == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1058"));

                this.SelectedSchedule.DeviceGroups.Remove(this.SelectedDeviceGroup);
                this.mainmodel.Save(false);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Adds the device selected in the device list to the selected schedule.
        /// </summary>
        public void AddScheduleDevice()
        {
            try
            {
                if (this.SelectedSchedule == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1057"));
                Device device = this.mainmodel.SelectedDevice;
                if (device == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1031"));

                if (!this.SelectedSchedule.JobScheduleDevices.Any(x => x.jsDeviceID == device.dvcID))
                {
                    this.SelectedSchedule.JobScheduleDevices.Add(JobScheduleDevice.CreateJobScheduleDevice(Guid.NewGuid(), device.dvcID, this.SelectedSchedule.jsID));
                    this.mainmodel.Save(false);
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void RemoveScheduleDevice()
        {
            try
            {
                if (this.SelectedScheduleDevice == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1031"));

                this.mainmodel.DBmodel.JobScheduleDevices.DeleteObject(this.SelectedScheduleDevice);
                this.mainmodel.Save(false);
                this.SelectedScheduleDevice = null;
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Checks the schedules once a minute on the UI thread, which the commander's dispatcher
        /// must be.
        /// </summary>
        public void StartScheduler()
        {
            this.scheduler = new DispatcherTimer();
            this.scheduler.Interval = TimeSpan.FromMinutes(1);
            this.scheduler.Tick += this.scheduler_Tick;
            this.scheduler.Start();
        }

        /// <summary>
        /// Runs one due schedule per tick, on the selected network, while no other background
        /// process runs and no dialog is open (the save below would store its unfinished edits).
        /// jsLastRan is saved before the run, so a run that fails to start is not retried until
        /// the next period.
        /// </summary>
        private void scheduler_Tick(object sender, EventArgs e)
        {
            try
            {
                if (this.mainmodel.DBmodel == null || ComponentDispatcher.IsThreadModal
                    || (this.mainmodel.BackgroundProcess != null && this.mainmodel.BackgroundProcess.IsRunning))
                    return;

                DateTime now = DateTime.Now;
                JobSchedule schedule = this.mainmodel.DBmodel.JobSchedules.ToList().FirstOrDefault(x => IsDue(x, now));
                if (schedule == null)
                    return;

                schedule.jsLastRan = now;
                this.mainmodel.Save(false);
                this.mainmodel.Log(string.Format("Running scheduled activity '{0}'", schedule.Job.jobName), LogLevel.INFORMATIONAL);
                this.Run(schedule.Job, schedule.jsAllDevices ? null : new Func<Device, bool>(x =>
                    schedule.JobScheduleDevices.Any(y => y.jsDeviceID == x.dvcID) || schedule.DeviceGroups.Contains(x.dvcGroup)));
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// A schedule is due from jsDateTime on. A one-time schedule is due until it has run after
        /// that time; a recurring one falls due again at each whole interval after jsDateTime. For
        /// example, from 1 May 08:30 every day, at 3 May 09:00 the last due time is 3 May 08:30,
        /// so the schedule is due unless it ran at or after then.
        /// </summary>
        private static bool IsDue(JobSchedule schedule, DateTime now)
        {
            if (!schedule.jsDateTime.HasValue || now < schedule.jsDateTime.Value)
                return false;

            DateTime dueTime = schedule.jsDateTime.Value;
            if (schedule.jsIsReoccuring && schedule.jsIntervalPeriod > 0)
                dueTime = dueTime.AddMilliseconds((long)(now - dueTime).TotalMilliseconds / schedule.jsIntervalPeriod * schedule.jsIntervalPeriod);
            return !schedule.jsLastRan.HasValue || schedule.jsLastRan.Value < dueTime;
        }
        #endregion

        #region Running
        /// <summary>
        /// Runs the job on the selected network's devices that "selected" accepts, or on all of
        /// them when it is null, as the background process. A job that parses its output runs on
        /// all devices only, since the parser deletes rows not seen in the run. On completion the
        /// results are saved and the diagram redrawn.
        /// </summary>
        private void Run(Job job, Func<Device, bool> selected)
        {
            if (this.mainmodel.BackgroundProcess != null && this.mainmodel.BackgroundProcess.IsRunning)
                throw new Exception(ApplicationModel.GetErrorMessage("nv1059", this.mainmodel.BackgroundProcess.ProcessName));
            if (this.mainmodel.SelectedNetwork == null)
                throw new Exception(ApplicationModel.GetErrorMessage("nv1015"));
            if (selected != null && !job.AllowSelectedDevices)
                throw new Exception(ApplicationModel.GetErrorMessage("nv1060", job.jobName));

            // The commander counts the flagged devices and runs those in the job's device list,
            // so only those are flagged; the others only tell it which addresses are known.
            foreach (Device device in this.mainmodel.Devices)
                device.IsCurrentSelectedActivity = job.JobsDevices.Any(x => x.jdDeviceID == device.dvcID) && (selected == null || selected(device));
            if (!this.mainmodel.Devices.Any(x => x.IsCurrentSelectedActivity))
                throw new Exception(ApplicationModel.GetErrorMessage("nv1061", job.jobName));

            DiscoveryCommander commander = new DiscoveryCommander(this.mainmodel.DBmodel, job, this.mainmodel.SelectedNetwork, this.mainmodel.MaxDevices, this.mainmodel.DataLocation);
            commander.Devices = this.mainmodel.Devices.ToList();
            commander.MaxThreads = job.jobThreads;
            // Devices are added from a worker thread and removed on the UI thread.
            commander.DeviceAdded += (sender, e) => this.mainmodel.AppDispatcher.Invoke(new Action(() => this.mainmodel.Devices.Add((Device)sender)));
            commander.DeviceRemoved += (sender, e) => this.mainmodel.AppDispatcher.Invoke(new Action(() => this.mainmodel.Devices.Remove((Device)sender)));
            commander.DeviceUpdated += (sender, e) => commander.Status = string.Format("{0}: {1}", ((Device)sender).Name, ((Device)sender).StatusMessage);
            commander.LogOccured += (sender, e) => this.mainmodel.Log((NetworkManagement.Log)sender);

            // Start checks the job and throws before anything runs, so it goes before the
            // registration that shows the loading panel. Completion is raised on this thread,
            // after this method returns.
            commander.Start();
            this.mainmodel.RegisterBackgroundProcess(commander);
            commander.ProcessComplete += (sender, e) =>
            {
                commander.Dispose();
                this.mainmodel.Save();
                this.mainmodel.DevicesViewModel.RefreshDiagram(true);
            };
        }
        #endregion

        #region Properties
        public ApplicationModel MainModel
        {
            get { return this.mainmodel; }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.propertyChanged("Name");
            }
        }

        public UserControl View
        {
            get { return this.view; }
            set
            {
                this.view = value;
                this.propertyChanged("View");
            }
        }

        /// <summary>
        /// The schedule chosen in the activity editor.
        /// </summary>
        public JobSchedule SelectedSchedule
        {
            get { return this.selectedSchedule; }
            set
            {
                this.selectedSchedule = value;
                this.propertyChanged("SelectedSchedule");
            }
        }

        /// <summary>
        /// The device link chosen in the selected schedule's device list.
        /// </summary>
        public JobScheduleDevice SelectedScheduleDevice
        {
            get { return this.selectedScheduleDevice; }
            set
            {
                this.selectedScheduleDevice = value;
                this.propertyChanged("SelectedScheduleDevice");
            }
        }

        /// <summary>
        /// The group chosen in the selected schedule's DeviceGroups.
        /// </summary>
        public string SelectedDeviceGroup
        {
            get { return this.selectedDeviceGroup; }
            set
            {
                this.selectedDeviceGroup = value;
                this.propertyChanged("SelectedDeviceGroup");
            }
        }

        /// <summary>
        /// The vendor new commands are added for.
        /// </summary>
        public Vendor SelectedVendor
        {
            get { return this.selectedVendor; }
            set
            {
                this.selectedVendor = value;
                this.propertyChanged("SelectedVendor");
            }
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
