/*
 * Editor window for command parsing rules. Every button and menu action is passed to a
 * ParsingEditorModel taken from the window's DataContext, so that DataContext must be set before
 * any button is used.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for EditCommandParsing.xaml
    /// </summary>
    public partial class EditCommandParsing : Window
    {
        ViewModels.ParsingEditorModel model;
        public EditCommandParsing()
        {
            this.InitializeComponent();
        }

        #region Event Handlers
        /// <summary>
        /// Runs the same test as the Run button.
        /// </summary>
        private void btnRunNode_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.RunTest();
        }

        private void mnuSearch_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void mnuNew_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.AddParsing();
        }

        private void mnuRemove_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DeleteParsing();
        }

        private void mnuNewRoot_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.AddRootParsing();
        }

        private void Window_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // If the DataContext is some other type, model becomes null.
            this.model = this.DataContext as ViewModels.ParsingEditorModel;
        }

        private void TreeView_SelectedItemChanged_1(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selecting a tree item that is not a ParsingWrapper sets SelectedParsing to null.
            this.model.SelectedParsing = e.NewValue as DataModels.ParsingWrapper;
        }

        private void btnRun_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.RunTest();
        }

        private void btnRunFull_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.RunFullParsing();
        }

        private void btnClear_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.ClearLogs();
        }
        #endregion
    }
}
