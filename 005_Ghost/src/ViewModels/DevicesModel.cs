/*
 * View model for the devices screen. It keeps a device-count status message in step with the
 * application model's Devices property and asks a background load process to rebuild the network
 * diagram. It also has a routine that lays out neighbor lines and device positions, exports the
 * diagram to Visio or PNG, and opens the dialogs that view, edit, add, remove, ping and connect to
 * devices. Diagram settings are stored as attributes on the selected network and fall back to
 * fixed defaults when no network is selected. Most actions catch their exceptions and pass them to
 * the application model's Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonLib.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ghost.Views;
using System.ComponentModel;
using System.Collections.ObjectModel;
using NetworkManagement;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;

namespace Ghost.ViewModels
{
    /// <summary>
    /// Every settable property raises PropertyChanged through propertyChanged, so bound views
    /// refresh after a write.
    /// </summary>
    public class DevicesModel : ISubViewModel, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// The shared application model. Device lists, selection, database context, dispatcher and
        /// logging all go through it.
        /// </summary>
        private ApplicationModel mainmodel;
        /// <summary>
        /// The control exposed through View. Only this instance gets this model as its DataContext.
        /// </summary>
        private UserControl view;
        private UserControl diagramsView;
        /// <summary>
        /// A second MainDeviceList instance, separate from the one held in view, with no
        /// DataContext set here.
        /// </summary>
        private MainDeviceList listView;
        private DeviceMap mapView;
        private string name;
        private string statusMessage;
        private bool allowDeviceEdit;
        private bool showMap;
        /// <summary>
        /// Layout engine reused on every refresh. Its core ratio and radius are copied from the
        /// network attributes before each Place call.
        /// </summary>
        private NetworkManagement.Diagrams.AutoPlacement diagramPlacement;
        /// <summary>
        /// Held only in memory, unlike the diagram settings that are stored on the selected
        /// network.
        /// </summary>
        private bool showDiagramSettings;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constructor
        /// <summary>
        /// Subscribes to the application model first, so the status message follows later changes
        /// to its Devices property.
        /// </summary>
        public DevicesModel(ApplicationModel model)
        {
            mainmodel = model;
            mainmodel.PropertyChanged += new PropertyChangedEventHandler(model_PropertyChanged);

            //add views
            listView = new MainDeviceList();
            view = new MainDeviceList();
            view.DataContext = this;

            // The map view receives this model directly instead of through a DataContext.
            diagramsView = new DeviceMap(this);

            // Device editing starts out allowed.
            allowDeviceEdit = true;

            diagramPlacement = new NetworkManagement.Diagrams.AutoPlacement();

            model.Log("Devices model loaded", CommonLib.LogLevel.DEBUG);
        }
        #endregion

        #region Method
        /// <summary>
        /// Reacts only to "Devices" and ignores every other property name. With 12 devices the
        /// status reads "12 Devices"; when the collection is null the status is empty.
        /// </summary>
        private void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Devices":
                    if (MainModel.Devices != null)
                        StatusMessage = String.Format("{0} Devices", mainmodel.Devices.Count);
                    else
                        StatusMessage = "";
                    break;                
            }
        }

        /// <summary>
        /// Asks an application load process to place devices. Connections are also placed, onto a
        /// fresh empty line collection, when refreshLines is true or no line collection exists yet.
        /// Otherwise the existing lines are kept.
        /// </summary>
        public void RefreshDiagram(bool refreshLines = false)
        {
            try
            {
                // Example: refreshLines false with NeighborLines already set gives false, so the
                // current lines survive and only devices move.
                bool placeConnections = refreshLines || mainmodel.NeighborLines == null;
                if (placeConnections)
                {
                    // Replacing the collection, instead of clearing it, drops every existing line
                    // before the process rebuilds them.
                    mainmodel.NeighborLines = new ObservableCollection<Diagrams.NeighborLine>();
                }
                Ghost.Processes.AppLoadProcess process = new Ghost.Processes.AppLoadProcess(mainmodel, false);
                process.PlaceDevices = true;
                process.PlaceConnections = placeConnections;
                // The process is registered with the application model before it starts.
                mainmodel.RegisterBackgroundProcess(process);
                process.Start();
            }
            catch (Exception ex)
            {
                // Logged without the extra flag that the export and dialog actions pass.
                mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Rebuilds neighbor lines when asked, applies auto-placement and line display settings,
        /// then shifts devices into a visible range and resizes the map. The argument must be a
        /// boxed bool; any other value fails the cast, and the failure is caught and logged.
        /// </summary>
        private void RefreshDiagramWorker(object refreshlines)
        {
            try
            {
                if ((bool)refreshlines)
                {
                    
                    //add all lines
                    foreach (Neighbor n in mainmodel.DBmodel.Neighbors.Where(x=>x.neiRemoteDeviceID != null))
                    {
                        //Build the lines
                        Device d = n.Device;
                        // The remote end is looked up among the loaded devices, not in the
                        // database. A neighbor whose either end is not loaded gets no line.
                        Device e = mainmodel.Devices.FirstOrDefault(x => x.dvcID == n.neiRemoteDeviceID);
                        if (d != null && e != null)
                        {
                            // Line IDs are compared below to detect duplicates and reverse lines.
                            Ghost.Diagrams.NeighborLine nl = new Diagrams.NeighborLine(d, e, n);
                            nl.AutoHideLabels = true;

                            //check to see if the reverse id already exists - update its arc and don't update the new line
                            if(!mainmodel.NeighborLines.Any(x=>x.ID == nl.ID))
                            {
                                //we do the can-case because if a line becomes valid in the diagram it might have changed its direction from north-heavy
                                //south-heavy (or east-heavy to west-heavy)
                                Diagrams.NeighborLine checkForReverse = mainmodel.NeighborLines.FirstOrDefault(x => x.ID.StartsWith(nl.ID.Substring(0, 72)));
                                // A line whose ID shares the first 72 characters is taken as one
                                // between the same pair of devices, and the new line gets the
                                // opposite sweep direction. An ID shorter than 72 characters makes
                                // Substring throw, which ends the whole refresh through the outer
                                // catch.
                                if (checkForReverse != null)
                                    nl.Arc.SweepDirection = checkForReverse.Arc.SweepDirection == System.Windows.Media.SweepDirection.Counterclockwise ? System.Windows.Media.SweepDirection.Clockwise : System.Windows.Media.SweepDirection.Counterclockwise;
                                    
                                // The add goes through the application dispatcher, so the
                                // collection is changed on the dispatcher's thread while the loop
                                // itself runs on the caller's thread.
                                mainmodel.AppDispatcher.Invoke(new Action(() => { mainmodel.NeighborLines.Add(nl); }));
                            }
                            
                        }
                    }
                }
                //place the devices on their objects loaded
                if (DiagramAutoPlaceShapes)
                {
                    // Settings are copied on every refresh, so attribute changes take effect the
                    // next time devices are placed.
                    diagramPlacement.CoreDeviceRatio = DiagramCoreSelection;
                    diagramPlacement.CoreRadius = DiagramCoreRadius;
                    // The devices are passed as a list copy, together with an empty dictionary.
                    diagramPlacement.Place(mainmodel.Devices.ToList(),
                        new System.Windows.Size(MapWidth, MapHeight), new Dictionary<string, string>());
                }
                
                //arcILs and IsCoreLine points must be changed after the device
                foreach (Diagrams.NeighborLine nl in mainmodel.NeighborLines)
                {
                    //Set the display of the label
                    nl.AutoHideLabels = DiagramHideConnectorLabels;
                    // The two flags are set as opposites: hiding labels turns on auto-hide and
                    // clears visibility.
                    nl.IsLabelVisible = !DiagramHideConnectorLabels;

                    // A line between two devices at placement level 1 uses the core magnitude
                    // (default 60). Any other line uses the general magnitude (default 300).
                    if (nl.ShapeA.ShapePlacementLevel == 1 && nl.ShapeB.ShapePlacementLevel == 1)
                        nl.Arc.Recalculate(DiagramArcMagnitudeCore);
                    else
                        nl.Arc.Recalculate(DiagramArcMagnitude);

                    // CDP lines and IPROUTE lines are hidden only when their own setting is off.
                    // Lines of any other connection type are always shown.
                    if (!DiagramShowCDPConnections && nl.ConnectionType == "CDP")
                        nl.IsVisible = false;
                    else if (!DiagramShowRouteConnections && nl.ConnectionType == "IPROUTE")
                        nl.IsVisible = false;
                    else
                        nl.IsVisible = true;
                }

                //set the mapwidth
                double maxx = mainmodel.Devices.Max(x => x.X);
                // Max and Min throw when Devices is empty. That exception is caught below, and the
                // map size stays unchanged.
                double maxy = mainmodel.Devices.Max(x => x.Y);

                //We have to account for devices that are placed outside of visable range. So, shift them
                double minx = mainmodel.Devices.Min(x => x.X);
                double miny = mainmodel.Devices.Min(x => x.Y);

                // Example: minx -40 shifts every device right by 45, so the leftmost sits at 5.
                // minx 500 subtracts 400, so the leftmost sits at 100. Values from 0 to 300 are
                // left alone.
                if (minx < 0)
                {
                    double xToShift = Math.Abs(minx) + 5;
                    foreach (Device dv in mainmodel.Devices)
                    {
                        dv.X += xToShift;
                    }
                }
                else if (minx > 300)
                {
                    foreach (Device dv in mainmodel.Devices)
                    {
                        dv.X -= minx - 100;
                    }
                }

                // Same rule vertically: a negative minimum moves the top device to 5, and a
                // minimum above 300 moves it to 100.
                if (miny < 0)
                {
                    double yToShift = Math.Abs(miny) + 5;
                    foreach (Device dv in mainmodel.Devices)
                    {
                        dv.Y += yToShift;
                    }
                }
                else if (miny > 300)
                {

                    foreach (Device dv in mainmodel.Devices)
                    {
                        dv.Y -= miny - 100;
                    }
                }
                //We then have to check again, since they may have been shifted
                maxx = mainmodel.Devices.Max(x => x.X);
                maxy = mainmodel.Devices.Max(x => x.Y);

                // The map keeps a 300 margin past the farthest device and is never smaller than
                // 1000. Example: maxy 1200 gives height 1500, and maxy 400 gives 1000. Both
                // setters write to the network attributes.
                MapHeight = Math.Max(1000, maxy + 300);
                MapWidth = Math.Max(1000, maxx + 300);
            }
            catch (Exception e)
            {
                mainmodel.Log(e);
            }
        }

        /// <summary>
        /// Writes the loaded devices as shapes and the neighbor lines as lines into a vdx file, but
        /// only when the save dialog returns true. A cancelled dialog does nothing.
        /// </summary>
        public void ExportDiagramVisio()
        {
            try
            {
                SaveFileDialog sf = new SaveFileDialog();
                sf.Filter = "vdx (*.vdx)|*.vdx";
                bool? result = sf.ShowDialog();
                if (result.GetValueOrDefault() && result.HasValue)
                {
                    NetworkManagement.Diagrams.VisioDiagram d = new NetworkManagement.Diagrams.VisioDiagram(mainmodel.Devices.ToList<NetworkManagement.Diagrams.IShape>(),
                        mainmodel.NeighborLines.ToList<NetworkManagement.Diagrams.ILine>());
                    d.Save(sf.FileName);
                }
            }
            catch(Exception e)
            {
                // Logged with the flag set, as in every other user-triggered action here.
                mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Renders the given element to a PNG at 96 dpi at its actual size. The save dialog is
        /// opened outside the try, so an exception from the dialog is not caught here.
        /// </summary>
        public void ExportToPng(FrameworkElement surface)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.Filter = "PNG (*.png)|*.png";
            //Need to measure and arrange from https://social.msdn.microsoft.com/Forums/en-US/a574e307-a068-46c8-97de-15d8d2bd82ea/algorithm-to-understand-when-measure-and-or-arrange-will-be-called-in-wpf?forum=wpf
            bool? result = sf.ShowDialog();
            if (result.GetValueOrDefault() && result.HasValue)
            {
                // The layout transform, such as zoom, is removed so the bitmap is rendered at the
                // surface's untransformed size. It is put back afterwards, also when the export
                // fails.
                Transform orginalTransform = surface.LayoutTransform;
                try
                {
                    string path = sf.FileName;
                    // Clearing the transform before measuring means the size comes from the
                    // untransformed layout.
                    surface.LayoutTransform = null;
                    var size = new Size(surface.ActualWidth, surface.ActualHeight);
                    surface.Measure(size);
                    // Measure and Arrange are run explicitly at the chosen size before rendering.
                    surface.Arrange(new Rect(size));

                    // if you want to render with the same res as on your monitor, 
                    // you can change this ... I guess
                    RenderTargetBitmap renderBitmap = new RenderTargetBitmap(
                      (int)size.Width,
                      (int)size.Height,
                      96,
                      96,
                      System.Windows.Media.PixelFormats.Pbgra32);
                    // needed otherwise the image output is black
                    renderBitmap.Render(surface);

                    // FileMode.Create overwrites an existing file of the same name.
                    using (var fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create))
                    {
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                        encoder.Save(fileStream);
                    }
                }
                catch (OutOfMemoryException)
                {
                    mainmodel.Log("Not enough memory to export diagram as image, the resolution is to high. You can try changing the core radius to make the diagram smaller or export on a machine with more physical memory.", CommonLib.LogLevel.ERROR, true);
                }
                catch (Exception e)
                {
                    mainmodel.Log(e, true);
                }
                finally
                {
                    surface.LayoutTransform = orginalTransform;
                }
            }
        }

        /// <summary>
        /// Produces a PNG file, not a JPEG. Each element is rendered into its own MapWidth by
        /// MapHeight bitmap and drawn at the origin of one DrawingVisual, so later elements are
        /// layered over earlier ones. The result is then flattened into a single final bitmap.
        /// </summary>
        public void ExportDiagramJpeg(List<FrameworkElement> visuals)
        {
            try
            {
                SaveFileDialog sf = new SaveFileDialog();
                sf.Filter = "PNG (*.png)|*.png";
                bool? result = sf.ShowDialog();
                if (result.GetValueOrDefault() && result.HasValue)
                {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    DrawingVisual dv = new DrawingVisual();
                    double dpi = 96d;
                    using (DrawingContext dc = dv.RenderOpen())
                    {
                        foreach (FrameworkElement visual in visuals)
                        {
                            // Bitmap sizes come from the map settings, not from each element, and
                            // the casts truncate: a width of 2000.7 gives 2000 pixels.
                            RenderTargetBitmap bmp = new RenderTargetBitmap((int)MapWidth, (int)MapHeight, dpi, dpi, System.Windows.Media.PixelFormats.Pbgra32);
                            bmp.Render(visual);
                            dc.DrawImage(BitmapFrame.Create(bmp), new Rect(0, 0, MapWidth, MapHeight));
                        }
                    }

                    // The layered drawing must be rendered into a bitmap before it can be encoded
                    // as a frame.
                    RenderTargetBitmap phase2 = new RenderTargetBitmap((int)MapWidth, (int)MapHeight, dpi, dpi, System.Windows.Media.PixelFormats.Pbgra32);
                    phase2.Render(dv);

                    encoder.Frames.Add(BitmapFrame.Create(phase2));
                    using (var fileStream = File.Create(sf.FileName))
                    {
                        encoder.Save(fileStream);
                        fileStream.Close();
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                mainmodel.Log("Not enough memory to export diagram as image, the resolution is to high. You can try changing the core radius to make the diagram smaller or export on a machine with more physical memory.", CommonLib.LogLevel.ERROR, true);
            }
            catch (Exception e)
            {
                mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Requires a selected device with a vendor. Only the job commands for that vendor that
        /// have jcSaveOutput set are passed to the dialog.
        /// </summary>
        public void ViewDeviceCollection()
        {
            try
            {
                if (mainmodel.SelectedDevice == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1030"));
                else if (mainmodel.SelectedDevice.Vendor == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1032"));

                Dialogs.ViewDeviceCollection dlg = new Dialogs.ViewDeviceCollection(mainmodel.SelectedDevice,
                    mainmodel.DBmodel.JobCommands.Where(x => x.jcVendorID == mainmodel.SelectedDevice.dvcVendorID && x.jcSaveOutput).ToList<JobCommand>(), mainmodel.DBmodel);
                // Show is modeless, so this method returns while the dialog stays open.
                dlg.Show();
            }
            catch (Exception e)
            {
                mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Opens the credential editor modally. After it closes, the device's applied flag is
        /// recomputed against the globally selected credential, if there is one.
        /// </summary>
        public void EditDeviceCredentials()
        {
            try
            {
                if (mainmodel.SelectedDevice == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1031"));
                Dialogs.EditDeviceCredentials dlg = new Dialogs.EditDeviceCredentials(mainmodel.SelectedDevice, mainmodel.DBmodel);
                dlg.ShowDialog();
                if (mainmodel.SelectedCredential != null)
                    mainmodel.SelectedDevice.IsCurrentCredentialApplied = mainmodel.SelectedDevice.DeviceCredentials.Any(x => x.Credential == mainmodel.SelectedCredential);

            }
            catch (Exception e)
            {
                mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// On OK the application model saves. On cancel the device is reloaded from the store with
        /// StoreWins, which discards the in-memory edits made in the dialog.
        /// </summary>
        public void EditDevice()
        {
            try
            {
                if (mainmodel.SelectedDevice == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1031"));
                Dialogs.AddDevice dlg = new Ghost.Dialogs.AddDevice(mainmodel.DBmodel, mainmodel.SelectedDevice, mainmodel.HelpViewModel);
                bool? result = dlg.ShowDialog();
                if (result.GetValueOrDefault() && result.HasValue)
                    mainmodel.Save(true);
                else
                    mainmodel.DBmodel.Refresh(System.Data.Objects.RefreshMode.StoreWins, mainmodel.SelectedDevice);
            }
            catch (Exception e)
            {
                mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Adds a device either through the dialog (no address given) or directly from an IP
        /// address. Both paths require a selected network and update the status count.
        /// </summary>
        public void AddDevice(string ipaddress = null)
        {
            try
            {
                // Runs before the network check. Anything it throws is caught and logged like the
                // other failures.
                mainmodel.FeatureAuthorization(DataModels.Features.ADDDEVICE);

                if (mainmodel.SelectedNetwork == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1015"));
                if(string.IsNullOrEmpty(ipaddress))
                {
                    Dialogs.AddDevice dlg = new Ghost.Dialogs.AddDevice(mainmodel.DBmodel, mainmodel.HelpViewModel);
                    bool? result = dlg.ShowDialog();
                    // A cancelled dialog returns early, so the status message is left unchanged.
                    if (result.GetValueOrDefault(false) && result.HasValue)
                    {
                        Device d = dlg.SelectedDevice;
                        Enclave.UpdateDefaultCredentials(d, mainmodel.DBmodel);
                        mainmodel.SelectedNetwork.Devices.Add(d);
                        // On this path the device joins the loaded list before the save; the
                        // address path below saves first.
                        mainmodel.Devices.Add(d);
                        mainmodel.Save(true);
                    }
                    else
                        return;
                }
                else
                {
                    // A device created from an address gets a new ID, SSH enabled and the current
                    // time as its creation time.
                    Device d = new Device();
                    d.dvcID = Guid.NewGuid();
                    d.dvcIPAddress = ipaddress;
                    d.dvcConnectSSH = true;
                    d.dvcCreated = DateTime.Now;
                    Enclave.UpdateDefaultCredentials(d, mainmodel.DBmodel);
                    mainmodel.SelectedNetwork.Devices.Add(d);
                    mainmodel.Save(true);
                    mainmodel.Devices.Add(d);
                }
                
                StatusMessage = String.Format("{0} Devices", mainmodel.Devices.Count);
            }
            catch(Exception e)
            {
                mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// With deleteAll, every loaded device is removed. Otherwise the devices marked IsSelected
        /// are removed; SelectedDevice only has to be non-null. Each path asks its own
        /// confirmation, and answering No stops before anything changes.
        /// </summary>
        public void RemoveDevice(bool deleteAll)
        {
            try
            {
                if(!deleteAll && mainmodel.SelectedDevice == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1031"));
                if(!deleteAll && System.Windows.MessageBox.Show("Are you sure you want to remove the selected device(s).", "Warning", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning) == System.Windows.MessageBoxResult.No)
                    return;
                if (deleteAll && System.Windows.MessageBox.Show("Are you sure you want to remove ALL devices and associated data.", "Warning", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning) == System.Windows.MessageBoxResult.No)
                    return;
                // ToList takes a snapshot, so removing from Devices inside the loop does not
                // disturb the enumeration.
                foreach (Device d in mainmodel.Devices.Where(x=>deleteAll || x.IsSelected).ToList<Device>())
                {
                    // PreDelete runs before the entity is marked for deletion.
                    d.PreDelete(mainmodel.DBmodel);
                    mainmodel.DBmodel.Devices.DeleteObject(d);
                    mainmodel.Devices.Remove(d);
                    
                    // Selection moves to the first remaining device after each removal and becomes
                    // null once the list is empty.
                    mainmodel.SelectedDevice = mainmodel.Devices.FirstOrDefault();

                }
                // A single save commits all removals at the end.
                mainmodel.Save(true);
                StatusMessage = String.Format("{0} Devices", mainmodel.Devices.Count);
            }
            catch(Exception e)
            {
                mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Starts the bundled plink client under AppLocation\Utilities. SSH is used when enabled,
        /// even if telnet is also enabled. With a login credential, the user name and password are
        /// passed on the command line; without one, only the address is passed.
        /// </summary>
        public void Connect()
        {
            try
            {
                if (mainmodel.SelectedDevice == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1031"));
                if (!File.Exists(mainmodel.AppLocation + @"\Utilities\plink.exe"))
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1033"));

                if (mainmodel.SelectedDevice.dvcConnectSSH)
                {
                    DeviceCredential cred = mainmodel.SelectedDevice.GetUserLogin();
                    if (cred != null)
                        System.Diagnostics.Process.Start(mainmodel.AppLocation + @"\Utilities\plink.exe", String.Format("-ssh {0} -l {1} -pw {2}", QuoteArgument(mainmodel.SelectedDevice.dvcIPAddress), QuoteArgument(cred.Credential.crdUsername), QuoteArgument(cred.Credential.crdPassword)));
                    else
                        System.Diagnostics.Process.Start(mainmodel.AppLocation + @"\Utilities\plink.exe", String.Format("-ssh {0}", QuoteArgument(mainmodel.SelectedDevice.dvcIPAddress)));
                }
                else if (mainmodel.SelectedDevice.dvcConnectTelnet)
                {
                    System.Diagnostics.Process.Start(mainmodel.AppLocation + @"\Utilities\plink.exe", String.Format("-telnet {0}", QuoteArgument(mainmodel.SelectedDevice.dvcIPAddress)));
                }
                else
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1034"));
            }
            catch(Exception e)
            {
                mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Quotes one command-line argument using the Windows backslash rules. Backslashes stay
        /// literal unless they come before a quote. Before a quote they are doubled and one more is
        /// added to escape it, and trailing backslashes are doubled because the closing quote
        /// follows. Examples: a"b becomes "a\"b", C:\dir\ becomes "C:\dir\\", and an empty or null
        /// value becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "\"\"";
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    // Backslashes are only counted here, because how many to write depends on the
                    // next character.
                    backslashes++;
                    continue;
                }
                if (c == '"')
                    sb.Append('\\', backslashes * 2 + 1);
                else
                    sb.Append('\\', backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            // Doubling the trailing run keeps the closing quote from being read as escaped.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Unlike the other actions, this has no try/catch, so the missing-selection exception
        /// reaches the caller.
        /// </summary>
        public void PingDevice()
        {
            if (mainmodel.SelectedDevice == null)
                throw new Exception(ApplicationModel.GetErrorMessage("nv1031"));
            Dialogs.Ping dlg = new Ghost.Dialogs.Ping(mainmodel.SelectedDevice);
            dlg.Show();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Stored as an attribute on the selected network and parsed on every read, with default
        /// 1500. Without a network the setter stores nothing but still raises the change, and the
        /// getter returns the default.
        /// </summary>
        public double MapHeight {
            get{
                return mainmodel.SelectedNetwork != null ? double.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:Height", "1500")) : 1500;
            }
            set {
                if(mainmodel.SelectedNetwork != null) mainmodel.SelectedNetwork.SetAttribute("Diagram:Height", value);
                propertyChanged("MapHeight"); } }
        /// <summary>
        /// Same pattern as MapHeight, with default 2000.
        /// </summary>
        public double MapWidth {
            get{                
                return mainmodel.SelectedNetwork != null ? double.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:Width", "2000")) : 2000;                
            }
            set {
                if (mainmodel.SelectedNetwork != null)mainmodel.SelectedNetwork.SetAttribute("Diagram:Width", value);
                propertyChanged("MapWidth"); } }
        /// <summary>
        /// Text that bool.Parse cannot read throws a FormatException from the getter.
        /// </summary>
        public bool DiagramAutoPlaceShapes {
            get { return mainmodel.SelectedNetwork == null ? true:bool.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:AutoPlaceShapes", "true")); }
            set {
                if (mainmodel.SelectedNetwork != null)mainmodel.SelectedNetwork.SetAttribute("Diagram:AutoPlaceShapes", value);
                propertyChanged("DiagramAutoPlaceShapes"); } }
        public bool DiagramShowCDPConnections {
            get { return mainmodel.SelectedNetwork == null ? true : bool.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:ShowCDPConnections", "true")); }
            set
            {
                if (mainmodel.SelectedNetwork != null) mainmodel.SelectedNetwork.SetAttribute("Diagram:ShowCDPConnections", value);
                propertyChanged("DiagramShowCDPConnections");
            }
        }
        public bool DiagramShowRouteConnections {
            get { return mainmodel.SelectedNetwork == null ? true : bool.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:ShowRouteConnections", "true")); }
            set
            {
                if (mainmodel.SelectedNetwork != null) mainmodel.SelectedNetwork.SetAttribute("Diagram:ShowRouteConnections", value);
                propertyChanged("DiagramShowRouteConnections");
            }
        }
        /// <summary>
        /// Arc magnitude for lines that are not between two core devices, default 300.
        /// </summary>
        public double DiagramArcMagnitude {
            get { return mainmodel.SelectedNetwork != null ? Double.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:ArcMagnitude", "300")) : 300; }
            set {
                if (mainmodel.SelectedNetwork != null)mainmodel.SelectedNetwork.SetAttribute("Diagram:ArcMagnitude", value);
                propertyChanged("DiagramArcMagnitude"); } }
        /// <summary>
        /// Arc magnitude for lines between two placement-level-1 devices, default 60.
        /// </summary>
        public double DiagramArcMagnitudeCore {
            get { return mainmodel.SelectedNetwork != null ? double.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:ArcMagnitudeCore", "60")) : 60; }
            set {
                if (mainmodel.SelectedNetwork != null)mainmodel.SelectedNetwork.SetAttribute("Diagram:ArcMagnitudeCore", value);
                propertyChanged("DiagramArcMagnitudeCore"); } }
        /// <summary>
        /// Copied into the placement engine's CoreDeviceRatio before placing, default 80.
        /// </summary>
        public double DiagramCoreSelection {
            get { return mainmodel.SelectedNetwork != null ? double.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:CoreSelection", "80")) : 80; }
            set {
                if (mainmodel.SelectedNetwork != null) mainmodel.SelectedNetwork.SetAttribute("Diagram:CoreSelection", value);
                propertyChanged("DiagramCoreSelection"); } }
        /// <summary>
        /// Copied into the placement engine's CoreRadius, default 30.
        /// </summary>
        public double DiagramCoreRadius {
            get { return mainmodel.SelectedNetwork != null ? double.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:CoreRadius", "30")) : 30; }
            set {
                if (mainmodel.SelectedNetwork != null)mainmodel.SelectedNetwork.SetAttribute("Diagram:CoreRadius", value);
                propertyChanged("DiagramCoreRadius"); } }
        public bool ShowDiagramSettings {
            get { return showDiagramSettings; }
            set { showDiagramSettings = value; propertyChanged("ShowDiagramSettings"); } }
        /// <summary>
        /// Defaults to false both when the attribute is missing and when no network is selected.
        /// </summary>
        public bool DiagramHideConnectorLabels {
            get 
            { 
                return (mainmodel.SelectedNetwork == null ? false: bool.Parse(mainmodel.SelectedNetwork.GetAttribute("Diagram:HideConnectorLabels", "false"))); } 
            set
            { 
                if (mainmodel.SelectedNetwork != null) mainmodel.SelectedNetwork.SetAttribute("Diagram:HideConnectorLabels", value);
                propertyChanged("DiagramHideConnectorLabels"); 
            } }
        public bool AllowDeviceEdit { get { return allowDeviceEdit; } set { allowDeviceEdit = value; propertyChanged("AllowDeviceEdit"); } }
        /// <summary>
        /// Read-only, and returns the same object held in mainmodel.
        /// </summary>
        public ApplicationModel MainModel { get { return mainmodel; } }
        public string Name { get { return name; } set { name = value; propertyChanged("Name"); } }
        public UserControl View { get { return view; } set { view = value; propertyChanged("View"); } }
        public UserControl DiagramsView { get { return diagramsView; } set { diagramsView = value; propertyChanged("DiagramsView"); } }
        public string StatusMessage { get { return statusMessage; } set { statusMessage = value; propertyChanged("StatusMessage"); } }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Raises PropertyChanged for the given name; without subscribers it does nothing.
        /// </summary>
        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        
    }
}
