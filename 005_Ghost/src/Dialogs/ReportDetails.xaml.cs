/*
 * A window that displays one report detail through data binding and prints its stkPrintView panel
 * through the main model's print helper.
 */
using Ghost.DataModels;
using Ghost.ViewModels;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for ReportDetails.xaml
    /// </summary>
    public partial class ReportDetails : Window
    {
        ReportsModel model = null;

        /// <summary>
        /// The model must not be null, because the print button reaches through it to MainModel.
        /// </summary>
        public ReportDetails(ReportDetail reportDetail, ReportsModel model)
        {
            InitializeComponent();
            this.DataContext = reportDetail;
            this.model = model;
        }

        private void btnPrint_Click_1(object sender, RoutedEventArgs e)
        {
            model.MainModel.PrintVisualObject(stkPrintView, "Report Details");
        }
    }
}
