/*
 * Models one discovered neighbor link between two devices as a bindable diagram line. The
 * constructor builds an ID and label that do not depend on which device reported the link. It also
 * picks a colour from the discovery method and creates an ArcLine for the curve. It then follows
 * both devices' property changes: moves and resizes re-raise the endpoint coordinates, update the
 * label angle and recalculate the arc. Selection changes set line thickness and, with auto-hide
 * on, label visibility.
 */
using System;
using NetworkManagement.Diagrams;
using NetworkManagement.Model;
using System.Windows.Media;
using System.ComponentModel;
using NetworkManagement;

namespace Ghost.Diagrams
{
    /// <summary>
    /// Representation of a line between two items
    /// </summary>
    public class NeighborLine : ILine, INotifyPropertyChanged
    {
        private string labelText;
        private Device deviceA;
        private Device deviceB;
        private string id;
        private int thickness;
        private double z;
        private double labelAngle;
        private Brush lineColor;
        private ArcLine arc;
        private bool isVisible;
        private bool autoHideLabels;
        private bool isLabelVisible;

        private string connectionType;

        public NeighborLine(Device localDevice, Device remoteDevice, Neighbor neiEntry)
        {
            deviceA = localDevice;
            deviceB = remoteDevice;

            // Ordering by device ID makes the ID and label the same whichever device reported the
            // neighbor. If deviceB's ID sorts first, the devices are swapped, and so are the local
            // and remote interfaces.
            bool first = (deviceA.dvcID.CompareTo(deviceB.dvcID) < 0);
            id =
                String.Format("{0}{1}{2}{3}",
                (first) ? deviceA.dvcID : deviceB.dvcID,
                (first) ? deviceB.dvcID : deviceA.dvcID,
                (first) ? neiEntry.neiLocalInterface : neiEntry.neiRemoteInterface,
                (first) ? neiEntry.neiRemoteInterface : neiEntry.neiLocalInterface);

            // Example: local GigabitEthernet0/1 and remote FastEthernet0/2, with the local device
            // first, give "<Gi0/1 - Fa0/2>".
            LabelText = string.Format("<{0} - {1}>",
                GetIntAbbr((first) ? neiEntry.neiLocalInterface : neiEntry.neiRemoteInterface),
                GetIntAbbr((first) ? neiEntry.neiRemoteInterface : neiEntry.neiLocalInterface)
                );

            Thickness = 1;

            // default to
            lineColor = Brushes.DarkGray;

            // A null or empty discovery method leaves ConnectionType null and the colour dark
            // gray. cdp gives black and iproute blue. Any other method keeps dark gray, but
            // ConnectionType is still set to its upper-case form.
            if (!String.IsNullOrEmpty(neiEntry.neiDiscoveryMethod))
            {
                connectionType = neiEntry.neiDiscoveryMethod.ToUpper();
                switch (neiEntry.neiDiscoveryMethod.ToLower())
                {
                    case "cdp":
                        lineColor = Brushes.Black;
                        break;
                    case "iproute":
                        lineColor = Brushes.Blue;
                        break;
                }
            }

            deviceA.PropertyChanged += new PropertyChangedEventHandler(device_PropertyChanged);
            deviceB.PropertyChanged += new PropertyChangedEventHandler(device_PropertyChanged);

            SetLabelAngle();

            // The handler below calls Arc.Recalculate, so it relies on this assignment having run.
            Arc = new ArcLine(deviceA, deviceB);
        }

        

        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
               // Moving or resizing either end reshapes the arc using its stored size, then moves
               // the label.
               case "X":
               case "Width":
                            // Both devices share this handler, so the sender decides whether the
                            // first or the second endpoint coordinate changed.
                            if (sender == deviceA)
                            {
                                OnPropertyChanged("X");
                            }
                            else
                            {
                                OnPropertyChanged("X2"); 
                            }

                            SetLabelAngle();
                            // Called with no argument, Recalculate keeps the arc's stored size.
                            // LabelX is raised after it because the label reads the arc midpoint.
                            Arc.Recalculate();
                            OnPropertyChanged("LabelX");
                        break;
                
                case "Y":
                case "Height":
                            if (sender == deviceA)
                            {
                                OnPropertyChanged("Y");
                            }
                            else
                            {
                                OnPropertyChanged("Y2");
                            }

                            SetLabelAngle();
                            Arc.Recalculate();
                            OnPropertyChanged("LabelY");
                        break;

                case "IsSelected":
                            // With auto-hide on, label visibility depends on selection, so it is
                            // re-evaluated here.
                            if (autoHideLabels)
                            {
                                OnPropertyChanged("IsLabelVisible"); 
                            }

                            // Thickness is 2 while either end is selected and 1 otherwise.
                            if (deviceA.IsSelected || deviceB.IsSelected)
                            {
                                Thickness = 2;
                            }
                            else
                            {
                                Thickness = 1;
                            }

                break;
            }
        }

        public string ConnectionType { get { return connectionType; } }

        public bool AutoHideLabels {get {return autoHideLabels;} set {autoHideLabels = value;  OnPropertyChanged("AutoHideLabels"); OnPropertyChanged("IsLabelVisible");}}
        public bool IsLabelVisible
        {
            get
            {
                // With auto-hide on, the label shows only while either end is selected; otherwise
                // it follows IsVisible.
                if (autoHideLabels)
                {
                    return (deviceA.IsSelected || deviceB.IsSelected);
                }
                else
                {
                    return this.isVisible;
                }
            }

            set
            {
                isLabelVisible = value;
                OnPropertyChanged("IsLabelVisible");
            }

            
        }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; OnPropertyChanged("IsVisible"); OnPropertyChanged("IsLabelVisible"); } }

        public IShape ShapeA{get {return deviceA;}}

        public IShape ShapeB { get { return deviceB; } }

        public ArcLine Arc { get { return arc; } set { arc = value; OnPropertyChanged("Arc"); } }

        public double LabelAngle { get { return labelAngle; } set { labelAngle = value; OnPropertyChanged("LabelAngle"); } }

        public Brush LineColor {get {return lineColor;} set {lineColor = value; OnPropertyChanged("LineColor"); }} 

        public int Thickness {get {return thickness;} set {thickness = value; OnPropertyChanged("Thickness");}}

        public string ID {get {return id;}}

        public string LabelText { get { return labelText; } set { labelText = value; OnPropertyChanged("LabelText"); } }

        /// <summary>
        /// Always returns the default value of MonitorStatus.
        /// </summary>
        public MonitorStatus MonitoringStatus
        {
            get { return default(MonitorStatus); }
        }

        public double LabelX { get { return arc.MidPoint.X; } }
        public double LabelY { get { return arc.MidPoint.Y; } }

        public double X { get { return deviceA.X + deviceA.Width / 2; } }
        public double Y { get { return deviceA.Y + (deviceA.Height - 20) / 2; } }
        public double X2 { get { return deviceB.X + deviceB.Width / 2; } }
        public double Y2 { get { return deviceB.Y + (deviceB.Height - 20) / 2; } }
        public double Z { get { return z; } }

        private void SetLabelAngle()
        {
            var deltaX = X - X2;
            var deltaY = Y - Y2;

            // Angle in degrees, from -180 to 180, of the vector from the second endpoint to the
            // first. Example: with B 100 below A, deltaX is 0 and deltaY is -100, giving -90.
            LabelAngle = Math.Atan2(deltaY, deltaX) * 180 / Math.PI;
        }

        private string GetIntAbbr(string interfaceName)
        {
            if (String.IsNullOrEmpty(interfaceName)) { return ""; }
            var match = System.Text.RegularExpressions.Regex.Match(interfaceName, @"([a-zA-Z]+)(.+)");

            // A name that does not match, or whose leading letter run is shorter than three
            // letters, is returned unchanged. The letter group gives back one letter to the second
            // group, so a name made only of letters, such as Ethernet, becomes Ett.
            if (!match.Success || match.Groups[1].Value.Length < 3)
            {
                return interfaceName;
            }

            // Keeps the first two letters and everything after the letter run, so
            // GigabitEthernet0/1 becomes Gi0/1.
            return String.Format("{0}{1}", match.Groups[1].Value.Substring(0, 2), match.Groups[2].Value);
        }

        #region [INotifyPropertyChanged Implementation]
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion


    }
}
