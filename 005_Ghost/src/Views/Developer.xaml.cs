/*
 * Code-behind for a developer panel that sends the SQL editor's text to a ParsingEditorModel and
 * shows the returned table in the dgData grid.
 */
using System.Windows;
using System.Windows.Controls;
using Ghost.ViewModels;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for Developer.xaml
    /// </summary>
    public partial class Developer : UserControl
    {
        ParsingEditorModel model;
        public Developer()
        {
            InitializeComponent();
        }

        private void btnExecute_Click_1(object sender, RoutedEventArgs e)
        {
            System.Data.DataTable dt = model.ExecuteSQL(txtSQLEditor.Text);
            // A null result clears the grid instead of leaving the previous query's rows on
            // screen.
            if (dt != null)
                dgData.ItemsSource = dt.DefaultView;
            else
                dgData.ItemsSource = null;
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            model = DataContext as ParsingEditorModel;
        }
    }
}
