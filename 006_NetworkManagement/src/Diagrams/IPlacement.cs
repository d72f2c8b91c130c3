/*
 * Lays out shapes on a page. Place arranges one set around a center point, and JoinPlace positions
 * one set against a fixed set, naming a property from each.
 */
using System.Collections.Generic;
using System.Windows;

namespace NetworkManagement.Diagrams {
    public interface IPlacement {
        void Place(IEnumerable<IShape> shapes, Point patterncenter, Size pagesize, Dictionary<string, string> args);
        void JoinPlace(IEnumerable<IShape> ShapesToPlace, IEnumerable<IShape> FixedShapes, Size pagesize, Dictionary<string, string> args, string ShapesToPlacePropertyName, string FixedShapePropertyName);
    }
}
