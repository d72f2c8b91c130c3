using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ghost.ViewModels;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for TimedOkCancelDialog.xaml
    /// </summary>
    public partial class TimedOkCancelDialog : Window, INotifyPropertyChanged
    {
        private int delay;
        private System.Timers.Timer t;

        #region INotify props.

        private string message;

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                this.OnPropertyChanged("Message");
            }
        }

        #endregion
        #region INotify props.

        private string titleMessage;

        public string TitleMessage
        {
            get { return titleMessage; }
            set
            {
                titleMessage = value;
                this.OnPropertyChanged("TitleMessage");
            }
        }

        #endregion
        #region INotify props.

        private string timerMessage;

        public string TimerMessage
        {
            get { return timerMessage; }
            set
            {
                timerMessage = value;
                this.OnPropertyChanged("TimerMessage");
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the TimedOkCancelDialog class.
        /// </summary>
        /// <param name="title">Title of the window.</param>
        /// <param name="message">The message to notify with.</param>
        /// <param name="delay">The time, in seconds, to wait before cancel becomes Ok.</param>
        public TimedOkCancelDialog(string title, string message, int delay)
        {
            InitializeComponent();
            this.DataContext = this;
            
            this.TitleMessage = title;
            this.Message = message;
            this.delay = delay;

            // Set up a timer to shut down this dialog if no one responds.
            this.t = new System.Timers.Timer(1000);
            this.t.Elapsed += new System.Timers.ElapsedEventHandler(t_Elapsed);
            // The countdown starts at construction, before the window is shown.
            this.t.Enabled = true;
            // However the dialog is closed, the timer goes with it.
            this.Closed += (param0, param1) => { this.t.Dispose(); };
        }

        /// <summary>
        /// Updates the timer message with the approriate delay time given.  
        /// Triggers a proceed if the delay counts down to 0
        /// </summary>
        void t_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Reduce the time by 1 second.
            this.TimerMessage = ApplicationModel.GetUserMessage("nv3013", (delay--).ToString());

            // If the delay is done, proceed as if Ok was pressed.
            if (delay == 0)
            {
                // delay is post-decremented. With 5, the first tick shows 5 and leaves 4, and the
                // fifth tick shows 1 and leaves 0, so Ok fires about five seconds after
                // construction. A starting delay of 0 or less never reaches 0 here and counts on
                // below zero. Invoke holds the timer thread until Ok has run.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.btnOk_Click_1(this, new RoutedEventArgs());                   
                }));
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event for the given property.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Disables the delay timer and stops the timer, closes with a cancel result.
        /// </summary>
        void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            // The timer is stopped before closing so a late tick cannot fire Ok after a result has
            // been chosen.
            this.t.Enabled = false;
            this.t.Stop();
            base.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Disables the delay timer and stops the timer, closes with an ok result.
        /// </summary>
        void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            this.t.Enabled = false;
            this.t.Stop();
            base.DialogResult = true;
            this.Close();
        }
    }
}
