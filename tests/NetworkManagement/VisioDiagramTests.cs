/*
 * Saves a diagram of two shapes and one connector through VisioDiagram and reads the resulting XML
 * back. It checks the page size, shape order and text, shape positions, and how the connector is
 * glued to its shapes. Shape coordinates are given at 96 units per inch with Y growing downward,
 * while the saved cells are in inches with Y growing upward from the page bottom. The temporary
 * file is removed whether or not an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using NetworkManagement.Diagrams;
using NetworkManagement.Model;
using Xunit;

namespace Ghost.Tests.NetworkManagement
{
    public class VisioDiagramTests
    {
        /// <summary>
        /// ID returns the label, so each box is identified by its text.
        /// </summary>
        private class Box : IShape
        {
            public double X { get; set; }
            public double Y { get; set; }
            public double Z { get; set; }
            public Point ReferencePoint { get; set; }
            public double Height { get; set; }
            public double Width { get; set; }
            public string LabelText { get; set; }
            public MonitorStatus MonitoringStatus { get { return MonitorStatus.UP; } }
            public Dictionary<string, string> ShapeProperties { get; set; }
            public int ShapePlacementLevel { get; set; }
            public int ShapeNeighborCount { get; set; }
            public string ID { get { return LabelText; } }
            public DeviceType DeviceType { get { return DeviceType.ROUTER; } }
        }

        /// <summary>
        /// The line's own coordinates are all zero, so the connector's ends can only come from its
        /// two shapes.
        /// </summary>
        private class Link : ILine
        {
            public string LabelText { get; set; }
            public MonitorStatus MonitoringStatus { get { return MonitorStatus.UP; } }
            public double X { get { return 0; } }
            public double Y { get { return 0; } }
            public double X2 { get { return 0; } }
            public double Y2 { get { return 0; } }
            public double Z { get { return 0; } }
            public IShape ShapeA { get; set; }
            public IShape ShapeB { get; set; }
            public string ID { get { return LabelText; } }
        }

        [Fact]
        public void Save_WritesShapesAndAGluedConnector()
        {
            XNamespace v = "http://schemas.microsoft.com/visio/2003/core";
            Box core = new Box { X = 96, Y = 0, Width = 96, Height = 48, LabelText = "core-1" };
            Box edge = new Box { X = 288, Y = 192, Width = 96, Height = 48, LabelText = "edge-2" };
            string file = Path.Combine(Path.GetTempPath(), "visio-" + Guid.NewGuid().ToString("N") + ".vdx");
            try
            {
                new VisioDiagram(new List<IShape> { core, edge }, new List<ILine> { new Link { LabelText = "<Gi0/1 - Fa0/2>", ShapeA = core, ShapeB = edge } }).Save(file);
                XElement page = XDocument.Load(file).Root.Element(v + "Pages").Elements(v + "Page").Single();
                // Reads the first descendant cell with that name and converts its text to a
                // double.
                Func<XElement, string, double> cell = (e, name) => (double)e.Descendants(v + name).First();

                // The map is 4 x 2.5 inches, so the page is 5 x 3.5 and Y is measured up from its bottom.
                Assert.Equal(5, cell(page, "PageWidth"));
                // The extents run from the origin to the far corners: 384/96 = 4 inches wide and
                // 240/96 = 2.5 inches high. The page adds one inch each way.
                Assert.Equal(3.5, cell(page, "PageHeight"));
                List<XElement> shapes = page.Element(v + "Shapes").Elements(v + "Shape").ToList();
                // Shapes are numbered from 1 in order, boxes first, then the connector.
                Assert.Equal(new[] { "1", "2", "3" }, shapes.Select(s => (string)s.Attribute("ID")));
                // The label's angle brackets survive XML escaping and come back as written.
                Assert.Equal(new[] { "core-1", "edge-2", "<Gi0/1 - Fa0/2>" }, shapes.Select(s => (string)s.Element(v + "Text")));
                // PinX is the centre, (96 + 48)/96 = 1.5. PinY is the page height minus the
                // centre, 3.5 - 24/96 = 3.25.
                Assert.Equal(1.5, cell(shapes[0], "PinX"));
                Assert.Equal(3.25, cell(shapes[0], "PinY"));
                // For the second box: (288 + 48)/96 = 3.5, and 3.5 - (192 + 24)/96 = 1.25.
                Assert.Equal(3.5, cell(shapes[1], "PinX"));
                Assert.Equal(1.25, cell(shapes[1], "PinY"));

                XElement line = shapes[2].Element(v + "XForm1D");
                // The connector runs from the first box's centre to the second box's centre.
                Assert.Equal(new[] { 1.5, 3.25, 3.5, 1.25 }, new[] { "BeginX", "BeginY", "EndX", "EndY" }.Select(n => cell(line, n)));
                // The Connect rows glue the start of sheet 3 to sheet 1 and its end to sheet 2.
                Assert.Equal(new[] { "3 BeginX 1", "3 EndX 2" }, page.Element(v + "Connects").Elements(v + "Connect")
                    .Select(c => string.Format("{0} {1} {2}", c.Attribute("FromSheet").Value, c.Attribute("FromCell").Value, c.Attribute("ToSheet").Value)));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
