/*
 * Describes a diagram connector between two shapes: its start and end coordinates, Z order,
 * display label, ID and monitoring status.
 */
using NetworkManagement.Model;

namespace NetworkManagement.Diagrams {
    public interface ILine {
        string LabelText { get; set; } //LabelText is what is displayed
        MonitorStatus MonitoringStatus { get; }
        double X { get; } 
        double Y { get; } 
        double X2 { get; } 
        double Y2 { get; } 
        double Z { get; }
        IShape ShapeA { get; }
        IShape ShapeB { get; }
        string ID { get; }
    }
}
