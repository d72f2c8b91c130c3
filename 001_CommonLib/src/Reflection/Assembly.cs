/*
 * Returns the folder holding the process's entry assembly, taken from that assembly's full file
 * location.
 */
using System.IO;
using System.Reflection;

namespace CommonLib.Reflection
{
    public class Assembly
    {
        public static string GetExecutingPath()
        {
            FileInfo file = new FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
            return file.DirectoryName;
        }

    }
}
