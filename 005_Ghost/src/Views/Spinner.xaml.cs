using System.Windows.Controls;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for Spinner.xaml: the busy indicator of the loading panel.
    /// </summary>
    public partial class Spinner : UserControl
    {
        public Spinner()
        {
            InitializeComponent();
        }
    }
}
