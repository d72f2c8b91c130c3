using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace NetworkManagement.Diagrams
{
    /// <summary>
    /// Writes a map as a Visio 2003 XML drawing (.vdx): one page, a rectangle with its LabelText
    /// per shape and a connector glued to both end shapes per line. Map units are WPF pixels with
    /// X/Y the top-left corner and Y pointing down; Visio uses inches from the bottom-left corner,
    /// so positions are divided by 96 and Y is flipped within a page 1 inch larger than the map.
    /// </summary>
    public class VisioDiagram
    {
        private static readonly XNamespace vdx = "http://schemas.microsoft.com/visio/2003/core";
        private const double PixelsPerInch = 96;

        private List<IShape> shapes;
        private List<ILine> lines;

        public VisioDiagram(List<IShape> shapes, List<ILine> lines)
        {
            this.shapes = shapes;
            this.lines = lines;
        }

        /// <summary>
        /// Every line's ShapeA and ShapeB must be in the shape list. Shapes get IDs 1..n in list
        /// order and connectors the IDs after them.
        /// </summary>
        public void Save(string filename)
        {
            // Each position is read once: an unplaced Device returns a new random X/Y on every read.
            var boxes = shapes.Select(s => new { Shape = s, X = s.X / PixelsPerInch, Y = s.Y / PixelsPerInch, Width = s.Width / PixelsPerInch, Height = s.Height / PixelsPerInch }).ToList();
            double pageWidth = boxes.Select(b => b.X + b.Width).DefaultIfEmpty(0).Max() + 1;
            double pageHeight = boxes.Select(b => b.Y + b.Height).DefaultIfEmpty(0).Max() + 1;

            Dictionary<IShape, int> ids = new Dictionary<IShape, int>();
            Dictionary<IShape, double[]> pins = new Dictionary<IShape, double[]>();
            XElement shapesElement = new XElement(vdx + "Shapes");
            foreach (var b in boxes)
            {
                int id = ids.Count + 1;
                double[] pin = { b.X + b.Width / 2, pageHeight - b.Y - b.Height / 2 };
                ids.Add(b.Shape, id);
                pins.Add(b.Shape, pin);
                shapesElement.Add(new XElement(vdx + "Shape", new XAttribute("ID", id), new XAttribute("Type", "Shape"),
                    XForm(pin[0], pin[1], b.Width, b.Height, 0),
                    Geom(b.Width, b.Height),
                    new XElement(vdx + "Text", b.Shape.LabelText)));
            }

            XElement connects = new XElement(vdx + "Connects");
            int lineId = ids.Count;
            foreach (ILine line in lines)
            {
                int id = ++lineId;
                double[] begin = pins[line.ShapeA];
                double[] end = pins[line.ShapeB];
                double dx = end[0] - begin[0], dy = end[1] - begin[1];
                double length = Math.Sqrt(dx * dx + dy * dy);
                shapesElement.Add(new XElement(vdx + "Shape", new XAttribute("ID", id), new XAttribute("Type", "Shape"),
                    XForm((begin[0] + end[0]) / 2, (begin[1] + end[1]) / 2, length, 0, Math.Atan2(dy, dx)),
                    new XElement(vdx + "XForm1D",
                        new XElement(vdx + "BeginX", begin[0]), new XElement(vdx + "BeginY", begin[1]),
                        new XElement(vdx + "EndX", end[0]), new XElement(vdx + "EndY", end[1])),
                    new XElement(vdx + "Misc", new XElement(vdx + "ObjType", 2)),
                    Geom(length, 0),
                    new XElement(vdx + "Text", line.LabelText)));
                // Part 9 is the connector's begin point, 12 its end, 3 the whole target shape.
                connects.Add(Connect(id, "BeginX", 9, ids[line.ShapeA]), Connect(id, "EndX", 12, ids[line.ShapeB]));
            }

            new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement(vdx + "VisioDocument",
                    new XElement(vdx + "Pages",
                        new XElement(vdx + "Page", new XAttribute("ID", 0), new XAttribute("NameU", "Page-1"),
                            new XElement(vdx + "PageSheet", new XElement(vdx + "PageProps",
                                new XElement(vdx + "PageWidth", pageWidth), new XElement(vdx + "PageHeight", pageHeight))),
                            shapesElement,
                            connects)))).Save(filename);
        }

        private static XElement XForm(double pinX, double pinY, double width, double height, double angle)
        {
            return new XElement(vdx + "XForm",
                new XElement(vdx + "PinX", pinX), new XElement(vdx + "PinY", pinY),
                new XElement(vdx + "Width", width), new XElement(vdx + "Height", height),
                new XElement(vdx + "LocPinX", width / 2), new XElement(vdx + "LocPinY", height / 2),
                new XElement(vdx + "Angle", angle));
        }

        /// <summary>
        /// The outline in the shape's own coordinates: a rectangle, or a line along X when height is 0.
        /// </summary>
        private static XElement Geom(double width, double height)
        {
            double[][] points = height == 0
                ? new[] { new[] { 0.0, 0 }, new[] { width, 0 } }
                : new[] { new[] { 0.0, 0 }, new[] { width, 0 }, new[] { width, height }, new[] { 0.0, height }, new[] { 0.0, 0 } };
            return new XElement(vdx + "Geom", new XAttribute("IX", 0),
                points.Select((p, i) => new XElement(vdx + (i == 0 ? "MoveTo" : "LineTo"), new XAttribute("IX", i + 1),
                    new XElement(vdx + "X", p[0]), new XElement(vdx + "Y", p[1]))));
        }

        private static XElement Connect(int fromSheet, string fromCell, int fromPart, int toSheet)
        {
            return new XElement(vdx + "Connect", new XAttribute("FromSheet", fromSheet), new XAttribute("FromCell", fromCell),
                new XAttribute("FromPart", fromPart), new XAttribute("ToSheet", toSheet), new XAttribute("ToCell", "PinX"), new XAttribute("ToPart", 3));
        }
    }
}
