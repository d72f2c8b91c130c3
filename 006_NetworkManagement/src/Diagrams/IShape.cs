using System.Collections.Generic;
using System.Windows;
using NetworkManagement.Model;

namespace NetworkManagement.Diagrams
{
    /// <summary>
    /// Wraps a drawable map element for layout and display.
    /// </summary>
    public interface IShape
    {
        // Properties for manipulating shape to be wrapped...
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; } // ZOrder
        /// <summary>
        /// The point a placement positions the shape by.
        /// </summary>
        Point ReferencePoint { get; set; }
        double Height { get; set; }
        double Width { get; set; }
        string LabelText { get; set; } //LabelText is what is displayed
        MonitorStatus MonitoringStatus { get; }
        Dictionary<string, string> ShapeProperties { get; set; } // COLOR would be one..       
        /// <summary>
        /// Placement level and neighbour count are written by placement routines when arranging
        /// shapes.
        /// </summary>
        int ShapePlacementLevel { get; set; }
        int ShapeNeighborCount { get; set; }
        string ID { get; } //to make ID's available
        DeviceType DeviceType { get; }

    }
}
