/*
 * Places shapes at equal angles on a circle, either around one center or around each shape of a
 * fixed set. Place takes the radius and center from the args dictionary. It then steps clockwise
 * on screen, starting from the top, by 360 divided by the shape count. JoinPlace groups the shapes
 * to place by a property value equal to a fixed shape's property value, then runs Place once per
 * fixed shape, centered on that shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonLib.Math;

namespace NetworkManagement.Diagrams
{
    public class CircularPlacement : IPlacement
    {
        /// <summary>
        /// The default radius as a fraction of the smaller page side; on an 800-high page, 0.4
        /// gives 320.
        /// </summary>
        const double DEF_RADIUS_PERCENT = 0.4;
        public void JoinPlace(IEnumerable<IShape> ShapesToPlace, IEnumerable<IShape> FixedShapes, Size pagesize,
            Dictionary<string, string> args, string ShapesToPlacePropertyName, string FixedShapePropertyName)
        {
            if (ShapesToPlace.Count() == 0 || FixedShapes.Count() == 0)
            {
                return;
            }

            // Only the first shape of each collection is checked for its key. A later shape
            // without the key fails when the subset is enumerated.
            if (!ShapesToPlace.First().ShapeProperties.ContainsKey(ShapesToPlacePropertyName) || !FixedShapes.First().ShapeProperties.ContainsKey(FixedShapePropertyName))
            {
                throw new Exception("Shape collection missing joinging property.");
            }

            foreach (IShape shape in FixedShapes)
            {
                // Values are compared as strings with ==, so matching is exact and case-sensitive.
                // Shapes that match no fixed shape are not moved, and a shape matching several is
                // placed by each in turn, so the last one wins.
                IEnumerable<IShape> shapesSubset = ShapesToPlace.Where(c => c.ShapeProperties[ShapesToPlacePropertyName] == shape.ShapeProperties[FixedShapePropertyName]);
                Place(shapesSubset, new Point(shape.X, shape.Y), pagesize, args);
            }
        }//end join

        public void Place(IEnumerable<IShape> shapes, System.Windows.Point patterncenter, Size pagesize, Dictionary<string, string> args)
        {
            // The sequence is counted here and enumerated again below, so a lazy query must yield
            // the same shapes both times.
            if (shapes == null || shapes.Count() == 0)
            {
                return;
            }

            int iquad;
            double degreeIncrement = 360d / shapes.Count();
            double currentDegree = 0;
            double radiusX, radiusY, radius;
            double tempNum;

            radius = DEF_RADIUS_PERCENT;
            // A value with % is a percentage of the smaller page side and must lie between 1 and
            // 100. A plain number is an absolute radius, accepted between 0.1 and 50; outside that
            // range the 40% default applies. A missing or unparsable value also gives the default.
            if (args.ContainsKey("-radius") && double.TryParse(args["-radius"].Replace("%", ""), out radius))
            {
                if (args["-radius"].Contains("%"))
                {
                    // An out-of-range percentage is replaced by the default, 40% of the smaller side.
                    if (radius > 100 || radius < 1)
                    {
                        radius = DEF_RADIUS_PERCENT * 100;
                    }
                    radius = Math.Min(pagesize.Width, pagesize.Height) * (radius / 100);
                }
                else if (radius < 0.1 || radius > 50)
                {
                    radius = Math.Min(pagesize.Width, pagesize.Height) * DEF_RADIUS_PERCENT;
                }
            }
            else
            {
                radius = Math.Min(pagesize.Width, pagesize.Height) * DEF_RADIUS_PERCENT;
            }

            // -x takes a number or "center", and any other text keeps the given center. Point is a
            // struct, so the override changes only this call's copy.
            if (args.ContainsKey("-x"))
            {
                if (double.TryParse(args["-x"], out tempNum))
                {
                    patterncenter.X = tempNum;
                }
                else if (args["-x"] == "center")
                {
                    patterncenter.X = pagesize.Width / 2;
                }
            }
            if (args.ContainsKey("-y"))
            {
                if (double.TryParse(args["-y"], out tempNum))
                {
                    patterncenter.Y = tempNum;
                }
                else if (args["-y"] == "center")
                {
                    patterncenter.Y = pagesize.Height / 2;
                }
            }

            foreach (IShape shape in shapes)
            {
                // iquad picks the quarter of the circle and remainder the angle within it. radiusX
                // and radiusY are then the sine and cosine parts of the radius.
                iquad = Convert.ToInt32(Math.Floor(currentDegree / 90));
                double remainder = currentDegree % 90;

                shape.ReferencePoint = patterncenter;

                if (remainder != 0 && remainder != 90)
                {
                    radiusX = Math.Abs(Math.Sin(Algebra.DegreeToRadian(remainder)) * radius);
                    radiusY = Math.Abs(radiusX / Math.Tan(Algebra.DegreeToRadian(remainder)));
                }
                else if (remainder == 0)
                {
                    radiusY = radius;
                    radiusX = 0;
                }
                else
                {
                    radiusX = radius;
                    radiusY = 0;
                }

                // Each quarter swaps and signs those parts. With four shapes the step is 90, and
                // they land at the top (cx, cy-R), right (cx+R, cy), bottom (cx, cy+R) and left
                // (cx-R, cy).
                switch (iquad)
                {
                    case 0:
                        shape.X = patterncenter.X + radiusX;
                        shape.Y = patterncenter.Y - radiusY;
                        break;
                    case 1:
                        shape.X = patterncenter.X + radiusY;
                        shape.Y = patterncenter.Y + radiusX;
                        break;
                    case 2:
                        shape.X = patterncenter.X - radiusX;
                        shape.Y = patterncenter.Y + radiusY;
                        break;
                    case 3:
                        shape.X = patterncenter.X - radiusY;
                        shape.Y = patterncenter.Y - radiusX;
                        break;
                }
                currentDegree += degreeIncrement;
            }
        }
    }
}
