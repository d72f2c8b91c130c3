using System.Windows;
using System.Windows.Media;

namespace CommonLib.Extensions
{
    /// <summary>
    /// Some convenience extensions to dig through UI quickly.
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// Get the control up the visual tree by type.
        /// </summary>
        /// <typeparam name="T">The type to look for.</typeparam>
        /// <param name="obj">The dependency object to start with.</param>
        /// <returns>The parent or null.</returns>
        public static T FindAncestor<T>(this DependencyObject obj) where T : DependencyObject
        {
            // Starts at the parent, so obj itself never matches even if it is a T.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null && !(parent is T)) parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }
    }
}
