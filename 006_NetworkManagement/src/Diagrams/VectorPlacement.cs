/*
 * Lines shapes up along a straight ray at fixed spacing. The ray starts at a pattern center and
 * points away from the page center. Place finds the direction from the page center to the pattern
 * center, then puts the first shape one spacing out, the next two spacings out, and so on.
 * JoinPlace groups shapes under fixed shapes by a shared property value and runs Place from each
 * fixed shape's position. It passes twice the fixed shape's ReferencePoint as the page size, so
 * the ray points away from the point that shape was arranged around.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonLib.Math;
namespace NetworkManagement.Diagrams
{
    public class VectorPlacement : IPlacement
    {
        public void JoinPlace(IEnumerable<IShape> ShapesToPlace, IEnumerable<IShape> FixedShapes, Size pagesize,
            Dictionary<string, string> args, string ShapesToPlacePropertyName, string FixedShapePropertyName)
        {
            if (ShapesToPlace.Count() == 0 || FixedShapes.Count() == 0)
            {
                return;
            }

            if (!ShapesToPlace.First().ShapeProperties.ContainsKey(ShapesToPlacePropertyName) || !FixedShapes.First().ShapeProperties.ContainsKey(FixedShapePropertyName))
            {
                throw new Exception("Shape collection missing joinging property.");
            }
            Size internalPageSize;
            foreach (IShape shape in FixedShapes)
            {
                IEnumerable<IShape> shapesSubset = ShapesToPlace.Where(c => c.ShapeProperties[ShapesToPlacePropertyName] == shape.ShapeProperties[FixedShapePropertyName]);
                internalPageSize = new Size();
                // A zero coordinate in ReferencePoint falls back to the real page, whose center is
                // then used instead.
                if (shape.ReferencePoint.X == 0 || shape.ReferencePoint.Y == 0)
                {
                    internalPageSize = pagesize;
                }
                else
                {
                    internalPageSize.Width = shape.ReferencePoint.X * 2;
                    internalPageSize.Height = shape.ReferencePoint.Y * 2;
                }
                Place(shapesSubset, new Point(shape.X, shape.Y), internalPageSize, args);
            }
        }//end join

        public void Place(IEnumerable<IShape> shapes, System.Windows.Point patterncenter, Size pagesize, Dictionary<string, string> args)
        {
            double temp;
            double multiplier = 1;
            // The distance between successive shapes along the ray: 100 when -spacing is absent,
            // the parsed value when it is given, and 50 when it does not parse.
            double spacingDegree = 100;
            if (args.ContainsKey("-x"))
            {
                if (double.TryParse(args["-x"], out temp))
                {
                    patterncenter.X = temp;
                }
                else if (args["-x"] == "center")
                {
                    patterncenter.X = pagesize.Width / 2;
                }
            }
            if (args.ContainsKey("-y"))
            {
                if (double.TryParse(args["-y"], out temp))
                {
                    patterncenter.Y = temp;
                }
                else if (args["-y"] == "center")
                {
                    patterncenter.Y = pagesize.Height / 2;
                }
            }
            if (args.ContainsKey("-spacing"))
            {
                if (!double.TryParse(args["-spacing"], out spacingDegree))
                {
                    spacingDegree = 50;
                }
            }

            Point pageCenter = new Point(pagesize.Width / 2, pagesize.Height / 2);
            // A center at the origin is taken to mean the page center.
            if (patterncenter.X == 0 && patterncenter.Y == 0)
            {
                patterncenter.X = pageCenter.X;
                patterncenter.Y = pageCenter.Y;
            }
            int iquad = 0;
            double x = patterncenter.X - pageCenter.X;
            double y = patterncenter.Y - pageCenter.Y;

            // r is the smaller of |x| and |y| divided by the larger, or 1 when either is zero.
            // offsetX and offsetY then split one page unit between the axes, so each shape is
            // nudged at most one unit further out.
            double relRatioMultiplier = x == 0 || y == 0 ? multiplier : Math.Abs(Math.Abs(x) < Math.Abs(y) ? x / y : y / x);
            double offsetX = Math.Abs(x > y ? (multiplier - multiplier * relRatioMultiplier) : multiplier * relRatioMultiplier);
            double offsetY = Math.Abs(multiplier - offsetX);

            double vectorRadius = 0;

            // The quadrants follow screen axes with y growing downward: 1 is left-below, 2
            // right-below, 3 right-above and 4 left-above. A zero offset matches the first test
            // that allows it, so x = y = 0 gives quadrant 1.
            if (x <= 0 && y >= 0)
            {
                iquad = 1;
            }
            else if (x >= 0 && y >= 0)
            {
                iquad = 2;
            }
            else if (x >= 0 && y <= 0)
            {
                iquad = 3;
            }
            else if (x <= 0 && y <= 0)
            {
                iquad = 4;
            }

            x = Math.Abs(x);
            y = Math.Abs(y);

            // The angle of the ray from the x axis, between 0 and 90 degrees.
            double degree = (Math.Atan2(y, x)) * 180 / Math.PI;
            foreach (IShape shape in shapes)
            {
                vectorRadius = vectorRadius + spacingDegree;
                // x works out to cos(degree) times the radius. At 0 degrees, y is 0 and 0/0 gives
                // NaN, which is replaced by the full radius.
                y = Math.Abs(Math.Sin(Algebra.DegreeToRadian(degree)) * vectorRadius);
                x = Math.Abs(y / Math.Tan(Algebra.DegreeToRadian(degree)));
                if (double.IsNaN(x))
                {
                    x = vectorRadius;
                }
                // Take a center 100 right of and 100 below the page center. That gives quadrant 2
                // at 45 degrees, with offsetX 1 and offsetY 0. The first shape lands about 71.7
                // right and 70.7 below the pattern center, and the second about 142.4 right and
                // 141.4 below.
                switch (iquad)
                {
                    case 1:
                        shape.X = patterncenter.X - x - offsetX;
                        shape.Y = patterncenter.Y + y + offsetY;
                        break;
                    case 2:
                        shape.X = patterncenter.X + x + offsetX;
                        shape.Y = patterncenter.Y + y + offsetY;
                        break;
                    case 3:
                        shape.X = patterncenter.X + x + offsetX;
                        shape.Y = patterncenter.Y - y - offsetY;
                        break;
                    case 4:
                        shape.X = patterncenter.X - x - offsetX;
                        shape.Y = patterncenter.Y - y - offsetY;
                        break;
                }

            }
        }
    }
}
