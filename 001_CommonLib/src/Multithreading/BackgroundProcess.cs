/*
 * Provides an abstract base for long-running jobs that report progress through property-change
 * notifications. Start resets the progress fields, creates a cancellable BackgroundWorker in bw,
 * wires completion and a DoWork handler, then calls the derived StartProcess. Derived code calls
 * UpdateIteration once per unit of work to advance the counters and the estimate. When the worker
 * completes, the stopwatch stops, the status fields reset, and ProcessComplete fires.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace CommonLib.Multithreading
{
    public abstract class BackgroundProcess : INotifyPropertyChanged
    {

        public List<String> Errors
        {
            get { return errors; }
            set { errors = value; propertyChanged("Errors"); }
        }
        public String ProcessName
        {
            get { return processName; }
            set { processName = value; propertyChanged("ProcessName"); }
        }

        public int CurrentIteration
        {
            get { return currentiteration; }
            // Setting the iteration back to zero also resets PercentComplete, so a restarted count
            // begins from 0%.
            set { currentiteration = value; if (value == 0) PercentComplete = 0; propertyChanged("CurrentIteration"); }
        }
        public int TotalIterations
        {
            get { return totaliterations; }
            set { totaliterations = value; propertyChanged("TotalIterations"); }
        }
        public long EstimatedCompletion
        {
            get { return estimatedCompletion; }
            set { estimatedCompletion = value; propertyChanged("EstimatedCompletion"); }
        }
        public String Status
        {
            get { return status; }
            set { status = value; propertyChanged("Status"); }
        }
        public int PercentComplete
        {
            get { return percentComplete; }
            set { percentComplete = value; propertyChanged("PercentComplete"); }
        }
        public bool IsRunning
        {
            get { return isRunning; }
            set { isRunning = value; propertyChanged("IsRunning"); }
        }
        public Stopwatch Runtime
        {
            get { return runtime; }
            set { runtime = value; propertyChanged("Runtime"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each public setter calls this after storing its value, so listeners always read the new
        /// value.
        /// </summary>
        protected void propertyChanged(String name) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name)); }
        public event EventHandler ProcessComplete;
        private void processComplete(){if (ProcessComplete != null) ProcessComplete(this, new EventArgs()); }



        private int totaliterations = 0, currentiteration = 0;
        protected BackgroundWorker bw;
        private Stopwatch runtime = new Stopwatch();
        private bool isRunning;
        private int percentComplete;
        private String status;
        private long estimatedCompletion;
        private String processName;
        private List<String> errors = new List<string>();

        protected abstract void StartProcess();

        /// <summary>
        /// Only usable after Start, because bw is created there.
        /// </summary>
        public void Stop()
        {
            Status = "Canceling";
            bw.CancelAsync();
        }
        public void Start()
        {
            PercentComplete = 0;
            Status = "Starting";
            // Each Start builds a new worker, so completion handlers from an earlier run stay on
            // the old worker.
            bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;

            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.DoWork += new DoWorkEventHandler((param0, param1) =>
            {
                // Writes the fields directly, so these two resets raise no change notifications.
                currentiteration = 0;
                percentComplete = 0;
                runtime.Reset();
                runtime.Start();
                Status = "Running";
                IsRunning = true;
            });
            StartProcess();
        }
        /// <summary>
        /// PercentComplete is set back to 0 on completion rather than left at 100.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            runtime.Stop();
            IsRunning = false;
            Status = "Complete";
            PercentComplete = 0;
            processComplete();
        }
        protected void UpdateIteration()
        {
            CurrentIteration++;
            // Multiplies the average milliseconds per iteration by the iterations left. For
            // example, 2000 ms after 4 of 10 iterations gives 2000 / 4 * 6 = 3000 ms. The long
            // division drops any remainder.
            EstimatedCompletion = runtime.ElapsedMilliseconds / currentiteration * (totaliterations - currentiteration);
            Double pct = (Double)currentiteration / (Double)totaliterations * 100f;
            // Percent only ever rises and is capped at 100. For example, 4 of 10 gives 40.
            if ((int)pct > percentComplete)
            {
                PercentComplete = (int)pct;
                if (PercentComplete > 100)
                    PercentComplete = 100;
            }
        }
    }
}
