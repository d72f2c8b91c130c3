/*
 * A WPF control that shows the device diagram, with DevicesModel as its data context. Menu and
 * button clicks are forwarded to that model. Hovering over a device makes it the selected device
 * on the main model. The slider zooms the diagram through scaleTransform. When the scroll viewer
 * is resized, the view scrolls to the first device whose placement level is 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using NetworkManagement;
using CommonLib;
using System.Windows.Input;
using Point = System.Windows.Point;
using Ghost.ViewModels;
using System.Windows.Documents;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for DeviceMap.xaml
    /// </summary>
    public partial class DeviceMap : UserControl
    {
        DevicesModel model;
        ContentControl cc;
        public DeviceMap(DevicesModel model)
        {
            InitializeComponent();
            this.DataContext = model;
            this.model = model;
            // Sets the starting zoom. The value reaches scaleTransform through
            // slider_ValueChanged_1, so 0.7 scales both axes to 70 percent.
            slider.Value = 0.7;
            
        }

        private void mnuEditCreds_Click_1(object sender, RoutedEventArgs e)
        {
            model.EditDeviceCredentials();
        }

        private void mnuDeleteDevice_Click_1(object sender, RoutedEventArgs e)
        {
            model.RemoveDevice(false);
        }

        private void mnuViewCollection_Click_1(object sender, RoutedEventArgs e)
        {
            model.ViewDeviceCollection();
        }

        private void mnuConnect_Click_1(object sender, RoutedEventArgs e)
        {
            model.Connect();
        }

        private void mnuEditDevice_Click_1(object sender, RoutedEventArgs e)
        {
            model.EditDevice();
        }

        /// <summary>
        /// Data contexts that are not a Device are ignored. For a Device, the code sets its flag
        /// and makes it SelectedDevice, then clears the flag on every other entry in
        /// MainModel.Devices, so only the hovered one stays marked.
        /// </summary>
        private void ContentControl_MouseEnter_1(object sender, MouseEventArgs e)
        {
            var cc = sender as Control;
            if (cc != null)
            {
                var device = cc.DataContext as Device;
                if (device != null)
                {
                    device.IsSelected = true;
                    model.MainModel.SelectedDevice = device;
                    foreach (var dev in model.MainModel.Devices)
                    {
                        if (device != dev && dev.IsSelected)
                            dev.IsSelected = false;
                    }
                }
            }
        }

        private void slider_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can be raised while InitializeComponent is still applying the slider's
            // markup values, before scaleTransform has been assigned.
            if (scaleTransform != null)
            {
                scaleTransform.ScaleX = e.NewValue;
                scaleTransform.ScaleY = e.NewValue;
            }
        }
        private void mnuExportJpeg_Click_1(object sender, RoutedEventArgs e)
        {
            List<FrameworkElement> list = new List<FrameworkElement>() { this.grdDiagram };
            // Passes grdDiagram, the diagram's grid element, so the model renders that element to
            // an image.
            model.ExportToPng(grdDiagram);
        }

        private void mnuExportVisio_Click_1(object sender, RoutedEventArgs e)
        {
            model.ExportDiagramVisio();
        }

        private void mnuSettings_Click_1(object sender, RoutedEventArgs e)
        {
            // Flips the flag, so each click opens or closes the settings.
            model.ShowDiagramSettings = !model.ShowDiagramSettings;
        }

        private void btnApplySettings_Click_1(object sender, RoutedEventArgs e)
        {
            model.RefreshDiagram(false);
        }

        private void svMapViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (model.MainModel.Devices == null)   // safeguard in case the devices are not loaded yet
                    return;
                // FirstOrDefault returns null when no device has level 1, and the view then stays
                // where it is.
                var device = model.MainModel.Devices.FirstOrDefault(x => x.ShapePlacementLevel == 1);

                if (device != null)
                {
                    // Device coordinates are used directly as offsets, so a device at X=400, Y=120
                    // scrolls the viewer to 400 across and 120 down.
                    svMapViewer.ScrollToVerticalOffset(device.Y);
                    svMapViewer.ScrollToHorizontalOffset(device.X);
                }
            }
            catch { }
        }
    }
}
