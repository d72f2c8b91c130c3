/*
 * Backs the information and help view. It shows the running assembly's version, opens the about
 * dialog, the help file and web pages, starts product registration, and runs update checks through
 * updater.exe in the application folder. StartAutoUpdateBackgroundTimer must be called once the
 * database model exists. It reads the stored AutoUpdate setting and, if that is on, starts a timer
 * whose first tick comes after three seconds and later ticks a day apart. Each tick runs the
 * updater in check-only mode. When the updater exits with code 0, the tick moves to the UI
 * dispatcher to ask the user what to do. The autoupdate flag is shared by the timer thread, the
 * prompt and the public Autoupdate property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using NetworkManagement;
using System.Data.EntityClient;
using System.Data.SqlServerCe;
using System.Data.Objects;
using System.Timers;
using System.Windows.Threading;
using System.Diagnostics;
using Ghost.DataModels;
using System.Reflection;
using CommonLib;
using CommonLib.ViewModels;
using Ghost.Views;
using Ghost.Dialogs;
using System.Xaml;

namespace Ghost.ViewModels
{
    public class HelpModel : ISubViewModel, INotifyPropertyChanged
    {
        private ApplicationModel mainmodel;
        private System.Windows.Controls.UserControl view;
        private string name;
        private string statusmessage;

        private string applicationVersion;
        private bool autoupdate;
        /// <summary>
        /// Null until the auto-update timer is started; a non-null value makes
        /// StartAutoUpdateBackgroundTimer return early, so one instance never creates a second
        /// timer.
        /// </summary>
        private Timer scheduler;

        public HelpModel(ApplicationModel model)
        {
            this.mainmodel = model;

            // The view is created here and bound to this model, so its bindings such as
            // ApplicationVersion resolve against it.
            this.view = new Ghost.Views.Information();
            this.view.DataContext = this;

            this.ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Stays on until StartAutoUpdateBackgroundTimer replaces it with the stored setting.
            this.autoupdate = true;

            model.Log("Help model loaded", LogLevel.DEBUG);
        }

        public void StartAutoUpdateBackgroundTimer()
        {
            // Returns early when a timer already exists, so repeated calls do not stack timers. It
            // also returns when there is no database model to read the setting from.
            if (this.scheduler != null || this.mainmodel.DBmodel == null)
                return;

            // Boolean.Parse accepts only true or false in any letter case, so the stored attribute
            // must hold one of those; anything else throws out of this method.
            this.autoupdate = Boolean.Parse(this.mainmodel.DBmodel.GetAttribute("AutoUpdate", true));
            if (this.autoupdate)
            {
                this.scheduler = new Timer(3000);
                this.scheduler.Elapsed += new ElapsedEventHandler(scheduler_Elapsed);
                this.scheduler.Enabled = true;
                this.scheduler.Start();
            }
        }

        public void About()
        {
            try
            {
                Ghost.Dialogs.About about = new About(this);
                about.Show();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void OpenWebpage(string url)
        {
            try
            {
                // Only strings starting with http are passed on; anything else is logged as an
                // error instead of being started as a process.
                if (!url.StartsWith("http"))
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1035", new string[0]));

                System.Diagnostics.Process.Start(url);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void OpenHelp(string helpDocument)
        {
            try
            {
                // The HelpFilename setting is a format string whose {0} is filled with the
                // application folder.
                string helpfile = String.Format(Ghost.Properties.Settings.Default.HelpFilename, this.mainmodel.AppLocation);
                Ghost.Dialogs.Help help = new Help(helpfile);
                help.Show();
                help.OpenPage(helpDocument);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void OpenHelp()
        {
            try
            {
                string helpfile = String.Format(Ghost.Properties.Settings.Default.HelpFilename, this.mainmodel.AppLocation);
                Ghost.Dialogs.Help help = new Help(helpfile);
                help.Show();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void Register()
        {
            this.mainmodel.RegisterProduct();
        }

        private void scheduler_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The first tick comes after 3000 ms. From then on the interval is raised to
                // 86,400,000 ms (1000 × 60 × 60 × 24), so checks run once a day.
                if (this.scheduler.Interval < (1000.0 * 60.0 * 60.0 * 24.0))
                    this.scheduler.Interval = (1000.0 * 60.0 * 60.0 * 24.0);

                if (this.mainmodel.IsExpired && this.autoupdate)
                {
                    this.autoupdate = false;  // If the license has expired then an update will never be available, stop checking.
                }

                if (this.autoupdate)
                {
                    Process process = System.Diagnostics.Process.Start(String.Format(@"{0}\updater.exe", this.mainmodel.AppLocation), "/justcheck");
                    // This blocks the timer's thread until the updater finishes; only an exit code
                    // of 0 leads to the update prompt.
                    process.WaitForExit();

                    if (process.ExitCode == 0)
                    {
                        // The timer fires on a thread-pool thread, so the dialog is shown through
                        // the application dispatcher on the UI thread.
                        this.mainmodel.AppDispatcher.Invoke(new Action(() =>
                        {
                            GetConfirmedUpdates();
                        }));
                    }
                }
            }
            catch (Exception error)
            {
                mainmodel.Log(error, false);
            }
        }

        public void GetUpdate()
        {
            try
            {
                // Unlike the timer, a manual check with an expired license reports the expiry
                // message instead of staying silent.
                if (!this.mainmodel.IsExpired)
                {
                    System.Diagnostics.Process proc = System.Diagnostics.Process.Start(String.Format(@"{0}\updater.exe", this.mainmodel.AppLocation), "/checknow");
                }
                else
                {
                    throw new Exception("Your license's maintenance period expired. The use of your current version is unlimited, however, you will no longer be able to get updates.");
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        private void GetConfirmedUpdates()
        {
            try
            {
                List<string> values = new List<string>();
                values.Add("Update Now");
                values.Add("Update Later");
                values.Add("Turn off auto update");

                GenericSelectSingleValue dialog = new GenericSelectSingleValue("Update is available", values);
                // Update Now is preselected. Choosing Update Later changes nothing, so the next
                // daily tick prompts again.
                dialog.SelectedItem = dialog.Items.First();
                bool? result = dialog.ShowDialog();
                if (result == true && result != null)
                {
                    if (dialog.SelectedItem.ToString() == "Update Now")
                    {
                        System.Diagnostics.Process proc = System.Diagnostics.Process.Start(String.Format(@"{0}\updater.exe", this.mainmodel.AppLocation), "/checknow");
                    }
                    else if (dialog.SelectedItem.ToString() == "Turn off auto update")
                    {
                        // Clearing the flag makes later ticks skip the updater for this session.
                        // Storing the attribute means the next StartAutoUpdateBackgroundTimer call
                        // reads false and creates no timer.
                        this.autoupdate = false;
                        this.mainmodel.DBmodel.SetAttribute("AutoUpdate", false);
                    }
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Setting this changes only the in-memory flag; only the prompt writes the AutoUpdate
        /// attribute.
        /// </summary>
        public bool Autoupdate
        {
            get { return this.autoupdate; }
            set { this.autoupdate = value; }
        }
        public string ApplicationVersion
        {
            get { return this.applicationVersion; }
            set
            {
                this.applicationVersion = value;
                this.propertyChanged("ApplicationVersion");
            }
        }

        #region Fields
        public ApplicationModel MainModel
        {
            get { return this.mainmodel; }
        }

        public string StatusMessage
        {
            get { return this.statusmessage; }
            set
            {
                this.statusmessage = value;
                this.propertyChanged("StatusMessage");
            }
        }
        #endregion

        #region ISubViewModel Implementation
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.propertyChanged("Name");
            }
        }

        public System.Windows.Controls.UserControl View
        {
            get { return this.view; }
            set
            {
                this.view = value;
                this.propertyChanged("View");
            }
        }
        #endregion

        #region Property Change Mahcinery
        public event PropertyChangedEventHandler PropertyChanged;
        private void propertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
