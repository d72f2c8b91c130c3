/*
 * Contract pairing a WPF UserControl view with a settable display name.
 */
using System.Windows.Controls;

namespace CommonLib.ViewModels
{
    public interface ISubViewModel
    {
        UserControl View { get; set; }
        string Name { get; set; }
    }
}
