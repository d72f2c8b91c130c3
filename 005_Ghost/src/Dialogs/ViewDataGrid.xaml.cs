/*
 * Shows a DataTable in a window that binds to itself and exports the table to a delimited text
 * file. The constructor keeps the table for export and sets three change-notifying properties: its
 * default view, a title and a formatted row count. The tab and comma menu handlers pass different
 * delimiters to one export routine. That routine asks for a file name, converts the table to text
 * with a library extension and writes it there, showing any exception in a message box.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CommonLib.Extensions;
using Ghost.ViewModels;
using Microsoft.Win32;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for ViewDataGrid.xaml
    /// </summary>
    public partial class ViewDataGrid : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// The source table is kept for export, while Data exposes only its default view for
        /// display.
        /// </summary>
        private DataTable dt;

        #region INotify props.

        private string message;

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                this.propertyChanged("Message");
            }
        }

        #endregion

        #region INotify props.

        private DataView data;

        public DataView Data
        {
            get { return data; }
            set
            {
                data = value;
                this.propertyChanged("Data");
            }
        }

        #endregion

        #region INotify props.

        private string rowCount;

        public string RowCount
        {
            get { return rowCount; }
            set
            {
                rowCount = value;
                this.propertyChanged("RowCount");
            }
        }

        #endregion

        public ViewDataGrid(string title, DataTable data)
        {
            InitializeComponent();

            this.Data = data.DefaultView;
            this.dt = data;
            this.Message = title;
            this.DataContext = this;

            // The row count is read once here, so rows added to the table later do not update this
            // text.
            this.RowCount = ApplicationModel.GetUserMessage("nv3002", data.Rows.Count.ToString());
        }

        #region INotify Members

        public event PropertyChangedEventHandler PropertyChanged;
        void propertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        void mnuExportTab_Click_1(object sender, RoutedEventArgs e)
        {
            this.ExportDelimitedFile("\t");
        }

        void mnuExportCommaCSV_Click_1(object sender, RoutedEventArgs e)
        {
            this.ExportDelimitedFile(",");
        }

        private void ExportDelimitedFile(string delimiter)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                // A file name typed without an extension gets .csv, even for a tab-delimited
                // export.
                dlg.DefaultExt = ".csv";

                bool? result = dlg.ShowDialog();
                // ShowDialog returns false or null when the dialog is cancelled, and
                // GetValueOrDefault turns null into false, so nothing is written.
                if (result.GetValueOrDefault() && result.HasValue)
                {
                    string sb = this.dt.ToString(delimiter, true);

                    CommonLib.Extensions.Strings.WriteFile(sb, dlg.FileName, false);
                }


            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, "Error");
            }
        }
    }
}
