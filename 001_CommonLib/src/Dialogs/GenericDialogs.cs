using CommonLib.Extensions;
using Microsoft.Win32;
using System;

namespace CommonLib.Dialogs
{
    /// <summary>
    /// Convenience dialogs for taking care of the basics.
    /// </summary>
    public class GenericDialogs
    {
        /// <summary>
        /// Never read or assigned below.
        /// </summary>
        static string lastFolderLocation;
        /// <summary>
        /// Display a SaveFileDialog and save the string content to a valid location.
        /// </summary>
        /// <param name="content">The string contents to save.</param>
        /// <param name="extension">The file extension to use.</param>
        public static void SaveToFile(string content, string extension)
        {
            // Accepts "txt" or ".txt"; every dot is removed, so "tar.gz" becomes "targz".
            extension = extension.Replace(".", "");
            // Configure save file dialog box
            var dialog = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = string.Format("{0} file | *.{1}", extension.ToUpper(), extension.ToLower()) // Filter files by extension
            };

            // Show save file dialog box
            bool? result = dialog.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                content.WriteFile(dialog.FileName);
            }
            // A cancelled dialog returns with nothing written; an existing file at the chosen path
            // is overwritten.
            return;
        }
    }
}
