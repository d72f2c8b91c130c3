using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NetworkManagement;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for ViewDeviceCollection.xaml: the saved-output commands of the device's
    /// vendor on the left, the latest output the device gave for the selected one on the right.
    /// </summary>
    public partial class ViewDeviceCollection : Window
    {
        public ViewDeviceCollection(Device device, List<JobCommand> savedCommands, GhostDBEntities db)
        {
            InitializeComponent();
            this.Title = string.Format("Collected Output: {0}", device.Name);

            // Every run of a task adds a row per command, so the newest row is the one shown. The
            // key is the list text, for example "show version (05/03/2024 14:30:00)".
            List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
            foreach (JobCommand command in savedCommands)
            {
                DeviceCommandCollection latest = db.DeviceCommandCollections.Where(x => x.dccDeviceID == device.dvcID && x.dccCommandID == command.jcID)
                    .OrderByDescending(x => x.dccLastUpdated).FirstOrDefault();
                if (latest == null)
                    items.Add(new KeyValuePair<string, string>(string.Format("{0} (not collected)", command.jcCommand), ""));
                else
                    items.Add(new KeyValuePair<string, string>(string.Format("{0} ({1})", command.jcCommand, latest.dccLastUpdated), latest.dccValue));
            }
            lstCommands.ItemsSource = items;
        }
    }
}
