/*
 * Tests the diagram placement classes, using Device objects as shapes. AutoPlacement lays devices
 * out from their neighbour links. CircularPlacement, RectangularPlacement and VectorPlacement
 * arrange a list around a reference point on a page of a given size, reading optional "-name
 * value" arguments. The helpers build numbered devices, two-way neighbour links, distances from a
 * point, and argument dictionaries. Expected coordinates follow from the page size and defaults
 * the tests pin down, such as a circle radius of 320 on a 1000 by 800 page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NetworkManagement;
using NetworkManagement.Diagrams;
using Xunit;

namespace Ghost.Tests.NetworkManagement
{
    public class DiagramTests
    {
        private static List<Device> Devices(int count)
        {
            return Enumerable.Range(0, count).Select(i => ModelTests.NewDevice("10.0.0." + i, "d" + i)).ToList();
        }

        /// <summary>
        /// Adds a Neighbor on each side pointing at the other, so both devices count the link.
        /// </summary>
        private static void Link(Device a, Device b)
        {
            var there = Neighbor.CreateNeighbor(Guid.NewGuid(), a.dvcID);
            there.neiRemoteDeviceID = b.dvcID;
            a.Neighbors.Add(there);
            var back = Neighbor.CreateNeighbor(Guid.NewGuid(), b.dvcID);
            back.neiRemoteDeviceID = a.dvcID;
            b.Neighbors.Add(back);
        }

        private static double Distance(IShape shape, double x, double y)
        {
            return Math.Sqrt(Math.Pow(shape.X - x, 2) + Math.Pow(shape.Y - y, 2));
        }

        /// <summary>
        /// Arguments alternate name and value; a later duplicate name overwrites the earlier one,
        /// and an odd count throws IndexOutOfRangeException.
        /// </summary>
        private static Dictionary<string, string> Args(params string[] pairs)
        {
            var args = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                args[pairs[i]] = pairs[i + 1];
            return args;
        }

        [Fact]
        public void AutoPlacement_PutsCoresOnACircleLeavesOutwardAndTheRestOnTheEdge()
        {
            // Three cores linked in a triangle; leaf i hangs off core i / 2, so cores 0, 1 and 2
            // get leaves 0-1, 2-3 and 4-5, giving each core four neighbours, each leaf one and
            // lone none.
            var cores = Devices(3);
            var leaves = Devices(6);
            var lone = ModelTests.NewDevice("10.0.1.1", "lone");
            Link(cores[0], cores[1]);
            Link(cores[1], cores[2]);
            Link(cores[2], cores[0]);
            for (int i = 0; i < leaves.Count; i++)
                Link(cores[i / 2], leaves[i]);
            var all = cores.Concat(leaves).Concat(new[] { lone }).ToList();

            new AutoPlacement().Place(all, new Size(1000, 1000), new Dictionary<string, string>());

            // Cores are level 1, all 300 from the centre (500, 500) of the 1000 by 1000 page.
            Assert.All(cores, c => { Assert.Equal(1, c.ShapePlacementLevel); Assert.Equal(300, Distance(c, 500, 500), 3); });
            for (int i = 0; i < leaves.Count; i++)
            {
                var core = cores[i / 2];
                Assert.Equal(2, leaves[i].ShapePlacementLevel);
                // Each leaf sits more than 90 further out than its core and, below, on the same
                // ray from the centre within 0.01 radians.
                Assert.True(Distance(leaves[i], 500, 500) > Distance(core, 500, 500) + 90);
                Assert.InRange(Math.Atan2(core.Y - 500, core.X - 500) - Math.Atan2(leaves[i].Y - 500, leaves[i].X - 500), -0.01, 0.01);
            }
            Assert.Equal(3, lone.ShapePlacementLevel);
            // The unlinked device is level 3 and goes to the top-left edge at (50, 50).
            Assert.Equal(new Point(50, 50), new Point(lone.X, lone.Y));
            foreach (var a in all)
                foreach (var b in all.Where(b => b != a))
                    Assert.False(Math.Abs(a.X - b.X) < a.Width && Math.Abs(a.Y - b.Y) < a.Height, a.dvcHostname + " overlaps " + b.dvcHostname);
        }

        [Fact]
        public void AutoPlacement_CentresTheOneHubAndRingsTheDevicesLinkedToIt()
        {
            // neighbour counts: hub 3, one device 2, three devices 1, the lone one 0
            var hub = ModelTests.NewDevice("10.0.2.1", "hub");
            var others = Devices(4);
            var lone = ModelTests.NewDevice("10.0.2.9", "lone");
            for (int i = 0; i < 3; i++)
                Link(hub, others[i]);
            Link(others[2], others[3]);
            // Lone comes first and the hub last, so the hub is found by its links, not its place
            // in the list.
            var all = new[] { lone }.Concat(others).Concat(new[] { hub }).ToList();

            new AutoPlacement().Place(all, new Size(1000, 800), new Dictionary<string, string>());

            Assert.Equal(1, hub.ShapePlacementLevel);
            Assert.Equal(new Point(500, 400), new Point(hub.X, hub.Y));
            // All four others are level 2 on a ring of 240 round the hub, including others[3],
            // whose only link is to others[2].
            Assert.All(others, d => { Assert.Equal(2, d.ShapePlacementLevel); Assert.Equal(240, Distance(d, 500, 400), 3); });
            // With a hub present, the device with no links gets level -1 rather than the 3 seen in
            // the first test.
            Assert.Equal(-1, lone.ShapePlacementLevel);
        }

        [Fact]
        public void AutoPlacement_RingsANetworkWithoutHubsAndRejectsNoList()
        {
            var chain = Devices(3);
            Link(chain[0], chain[1]);
            Link(chain[1], chain[2]);
            // In a chain the middle device has two links and the ends one; all three come out
            // level 2 on a ring of 160 with CoreRadius 20, and a null argument dictionary is
            // accepted.
            new AutoPlacement { CoreRadius = 20 }.Place(chain, new Size(1000, 800), null);
            Assert.All(chain, d => { Assert.Equal(2, d.ShapePlacementLevel); Assert.Equal(160, Distance(d, 500, 400), 3); });

            // An empty list places nothing and does not throw; a null list throws a plain
            // Exception with the message below.
            new AutoPlacement().Place(new List<Device>(), new Size(1000, 800), null);
            Assert.Equal("There is no list of devices to place.", Assert.Throws<Exception>(() => new AutoPlacement().Place(null, new Size(1000, 800), null)).Message);
        }

        [Fact]
        public void CircularPlacement_SpacesShapesClockwiseFromTheTop()
        {
            var shapes = Devices(6);
            new CircularPlacement().Place(shapes, new Point(500, 400), new Size(1000, 800), Args());
            for (int i = 0; i < shapes.Count; i++)
            {
                // Six shapes are π/3 apart starting at the top: i = 1 gives (500 + 320·sin 60°,
                // 400 − 320·cos 60°), about (777.13, 240).
                var angle = i * Math.PI / 3;
                Assert.Equal(500 + 320 * Math.Sin(angle), shapes[i].X, 6);
                Assert.Equal(400 - 320 * Math.Cos(angle), shapes[i].Y, 6);
                Assert.Equal(new Point(500, 400), shapes[i].ReferencePoint);
            }
        }

        [Fact]
        public void CircularPlacement_ReadsRadiusAndCentreArguments()
        {
            // With two shapes at the top and bottom of the circle, sharing X, half their vertical
            // gap is the radius.
            Func<Dictionary<string, string>, double> radius = args =>
            {
                var shapes = Devices(2);
                new CircularPlacement().Place(shapes, new Point(500, 400), new Size(1000, 800), args);
                Assert.Equal(shapes[0].X, shapes[1].X, 6);
                return (shapes[1].Y - shapes[0].Y) / 2;
            };
            // "25%" gives 200, a quarter of 800.
            Assert.Equal(200, radius(Args("-radius", "25%")), 6);
            Assert.Equal(20, radius(Args("-radius", "20")), 6);
            Assert.Equal(320, radius(Args("-radius", "80")), 6);
            // A value that does not parse, "wide", and one over 100 percent, "150%", both fall
            // back to the default 320.
            Assert.Equal(320, radius(Args("-radius", "wide")), 6);
            Assert.Equal(320, radius(Args("-radius", "150%")), 6);

            var one = Devices(1);
            // "-x center" takes the page centre 500 instead of the passed point's 0, "-y 100" sets
            // the centre's Y, and the single shape sits at the top of the circle, 100 − 320 =
            // −220.
            new CircularPlacement().Place(one, new Point(0, 0), new Size(1000, 800), Args("-x", "center", "-y", "100"));
            Assert.Equal(new Point(500, 100 - 320), new Point(one[0].X, one[0].Y));
        }

        [Fact]
        public void RectangularPlacement_WalksThePerimeterAtEqualSteps()
        {
            var shapes = Devices(6);
            // 40% of 1000 and 50% of 800 make a 400 by 400 rectangle round (500, 400), x 300 to
            // 700 and y 200 to 600, with a perimeter of 1600.
            new RectangularPlacement().Place(shapes, new Point(500, 400), new Size(1000, 800), Args("-width", "40%", "-height", "50%"));
            // position along the walk: down the left side, along the bottom, up the right, back along the top
            Func<IShape, double> walk = s =>
                Math.Abs(s.X - 300) < 1e-6 ? s.Y - 200 :
                Math.Abs(s.Y - 600) < 1e-6 ? 400 + s.X - 300 :
                Math.Abs(s.X - 700) < 1e-6 ? 800 + 600 - s.Y :
                Math.Abs(s.Y - 200) < 1e-6 ? 1200 + 700 - s.X : double.NaN;
            // Shape i sits i·1600/6 along the walk from the top-left corner; for i = 2, 533.33 is
            // past the 400 left side, so (433.33, 600) on the bottom.
            for (int i = 0; i < shapes.Count; i++)
                Assert.Equal(i * 1600 / 6d, walk(shapes[i]), 6);

            // a long thin rectangle: the third step turns two corners
            var thin = Devices(3);
            new RectangularPlacement().Place(thin, new Point(500, 400), new Size(1000, 800), Args("-width", "80%", "-height", "2%"));
            // 80% by 2% gives x 100 to 900 and y 392 to 408, a perimeter of 1632 and a step of
            // 544: shape 1 goes 16 down and 528 along the bottom to (628, 408); shape 2, at 1088,
            // passes the bottom-right and top-right corners and ends 256 back along the top at
            // (644, 392).
            Assert.Equal(new[] { new Point(100, 392), new Point(628, 408), new Point(644, 392) }, thin.Select(s => new Point(s.X, s.Y)));
        }

        [Fact]
        public void RectangularPlacement_FallsBackToTheDefaultSize()
        {
            var shapes = Devices(4);
            new RectangularPlacement().Place(shapes, new Point(0, 0), new Size(1000, 800), Args("-x", "center", "-y", "center", "-width", "150%", "-height", "tall"));
            // Both sizes are rejected, so the default applies; the four corners show a 4 by 4
            // rectangle round the page centre, which "-x center" and "-y center" pick over the
            // passed (0, 0).
            Assert.Equal(new[] { new Point(498, 398), new Point(498, 402), new Point(502, 402), new Point(502, 398) }, shapes.Select(s => new Point(s.X, s.Y)));
            var wide = Devices(2);
            new RectangularPlacement().Place(wide, new Point(500, 400), new Size(1000, 800), Args("-width", "50", "-height", "10"));
            // Plain numbers are absolute sizes: 50 by 10 gives a 120 perimeter, so the second
            // shape, 60 along, is at the bottom-right corner (525, 405).
            Assert.Equal(new[] { new Point(475, 395), new Point(525, 405) }, wide.Select(s => new Point(s.X, s.Y)));
        }

        [Fact]
        public void VectorPlacement_LinesShapesUpAwayFromThePageCentre()
        {
            var shapes = Devices(3);
            new VectorPlacement().Place(shapes, new Point(800, 250), new Size(1000, 800), Args());
            // The line runs from the page centre (500, 400) through the reference (800, 250),
            // direction (300, −150), with the first shape about 100 from the reference and each
            // next one 100 further along it.
            var direction = new Vector(300, -150);
            direction.Normalize();
            Assert.InRange(Distance(shapes[0], 800, 250), 99, 101);
            for (int i = 1; i < shapes.Count; i++)
            {
                Assert.Equal(100 * direction.X, shapes[i].X - shapes[i - 1].X, 6);
                Assert.Equal(100 * direction.Y, shapes[i].Y - shapes[i - 1].Y, 6);
            }
        }

        [Fact]
        public void VectorPlacement_ReadsSpacingAndJoinsShapesToTheirAnchor()
        {
            var shapes = Devices(2);
            new VectorPlacement().Place(shapes, new Point(0, 0), new Size(1000, 800), Args("-spacing", "near"));
            Assert.Equal(new[] { new Point(449, 400), new Point(399, 400) }, shapes.Select(s => new Point(s.X, s.Y)));

            var anchors = Devices(2);
            anchors[0].X = 500; anchors[0].Y = 100; anchors[0].ReferencePoint = new Point(500, 400);
            anchors[1].X = 900; anchors[1].Y = 400;
            var placed = Devices(2);
            for (int i = 0; i < 2; i++)
            {
                // JoinPlace pairs placed[i] with anchors[i] because the placed shape's
                // "NeighborID" value equals the anchor's "ID" value.
                anchors[i].ShapeProperties = new Dictionary<string, string> { { "ID", "a" + i } };
                placed[i].ShapeProperties = new Dictionary<string, string> { { "NeighborID", "a" + i } };
            }
            new VectorPlacement().JoinPlace(placed, anchors, new Size(1000, 800), Args("-spacing", "50"), "NeighborID", "ID");
            // Placed 0 ends up about 50 above anchor 0 at (500, 100), away from that anchor's
            // reference point (500, 400); placed 1 ends up about 50 right of anchor 1 at (900,
            // 400), which has no reference point set.
            Assert.Equal(new Point(500, 49), new Point(placed[0].X, placed[0].Y));
            Assert.Equal(new Point(950, 401), new Point(placed[1].X, placed[1].Y));
            // The test expects a plain Exception from CircularPlacement.JoinPlace, called with
            // "Parent", a property none of the placed shapes carries.
            Assert.Throws<Exception>(() => new CircularPlacement().JoinPlace(placed, anchors, new Size(1000, 800), Args(), "Parent", "ID"));
        }
    }
}
