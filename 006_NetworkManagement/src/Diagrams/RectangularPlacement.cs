/*
 * Spreads shapes at equal distances along the outline of a rectangle centered on a given point,
 * starting at the rectangle's top-left corner. Place reads the center, width and height from the
 * args dictionary. It then walks the outline down the left side, along the bottom, up the right
 * side and back along the top. Any step left over at a corner carries into the next side.
 * JoinPlace groups shapes by a shared property value and gives each fixed shape its own rectangle
 * centered on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace NetworkManagement.Diagrams
{
    public class RectangularPlacement : IPlacement
    {
        /// <summary>
        /// The fallback size in page units when -width or -height is missing, unparsable or out of
        /// range.
        /// </summary>
        const double DEF_WIDTH = 4;
        const double DEF_HEIGHT = 4;
        public void Place(IEnumerable<IShape> shapes, System.Windows.Point patterncenter, Size pagesize, Dictionary<string, string> args)
        {
            double temp;
            double width = DEF_WIDTH;
            double height = DEF_HEIGHT;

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

            // A % value must be strictly between 1 and 100 to scale the page width. A plain number
            // is used as it stands only when strictly between 0.1 and 100. Anything else keeps the
            // default of 4. On a 1000-wide page, "90%" gives 900.
            if (args.ContainsKey("-width"))
            {
                if (double.TryParse(args["-width"].Replace("%", ""), out temp))
                {
                    if (args["-width"].Contains("%"))
                    {
                        if (temp < 100 && temp > 1)
                        {
                            width = pagesize.Width * (temp / 100);
                        }
                    }
                    else if (temp > 0.1 && temp < 100)
                    {
                        width = temp;
                    }
                }
            }

            if (args.ContainsKey("-height"))
            {
                if (double.TryParse(args["-height"].Replace("%", ""), out temp))
                {
                    if (args["-height"].Contains("%"))
                    {
                        if (temp < 100 && temp > 1)
                        {
                            height = pagesize.Height * (temp / 100);
                        }
                    }
                    else if (temp > 0.1 && temp < 100)
                    {
                        height = temp;
                    }
                }
            }
            double startPoint = 0;
            double perimeter = width * 2 + height * 2;
            // Each shape gets an equal share of the outline. With no shapes this double division
            // yields infinity, but the loop below then never runs.
            double increment = perimeter / shapes.Count();
            int edge = 0;
            double x = patterncenter.X - width / 2;
            double y = patterncenter.Y - height / 2;
            foreach (IShape shape in shapes)
            {
                shape.X = x;
                shape.Y = y;
                shape.ReferencePoint = patterncenter;
                // Each move starts from the full increment. A corner overshoot replaces it with
                // the leftover before control jumps to the next side.
                startPoint = increment;
                // Take a 4 by 4 rectangle with four shapes, which gives an increment of 4. The
                // shapes land on the top-left, bottom-left, bottom-right and top-right corners, in
                // that order.
                switch (edge)
                {
                    case 0:
                        y = y + startPoint;
                        // y grows downward on the page, so side 0 runs down the left edge.
                        if (y > patterncenter.Y + height / 2)
                        {
                            edge++;
                            // Any overshoot past a corner carries onto the next side, and past
                            // its corner too, so spacing stays equal around the bend.
                            startPoint = y - (patterncenter.Y + height / 2);
                            y = patterncenter.Y + height / 2;
                            goto case 1;
                        }
                        break;
                    case 1:
                        x = x + startPoint;
                        if (x > patterncenter.X + width / 2)
                        {
                            edge++;
                            startPoint = x - (patterncenter.X + width / 2);
                            x = patterncenter.X + width / 2;
                            goto case 2;
                        }
                        break;
                    case 2:
                        y = y - startPoint;
                        if (y < patterncenter.Y - height / 2)
                        {
                            edge++;
                            startPoint = (patterncenter.Y - height / 2) - y;
                            y = patterncenter.Y - height / 2;
                            goto case 3;
                        }
                        break;
                    case 3:
                        // The top side has no corner check. With n equal steps, the last shape
                        // sits one increment short of the starting corner, so no shape lands back
                        // on the first.
                        x = x - startPoint;
                        break;
                }

            }

        }

        public void JoinPlace(IEnumerable<IShape> ShapesToPlace, IEnumerable<IShape> FixedShapes, Size pagesize,
            Dictionary<string, string> args, string ShapesToPlacePropertyName, string FixedShapePropertyName)
        {
            // Empty input on either side does nothing. Only the first shape of each collection is
            // checked for its join key.
            if (ShapesToPlace.Count() == 0 || FixedShapes.Count() == 0)
            {
                return;
            }

            if (!ShapesToPlace.First().ShapeProperties.ContainsKey(ShapesToPlacePropertyName) || !FixedShapes.First().ShapeProperties.ContainsKey(FixedShapePropertyName))
            {
                throw new Exception("Shape collection missing joinging property.");
            }

            foreach (IShape shape in FixedShapes)
            {
                // Each fixed shape becomes the center of its own rectangle, holding the shapes
                // whose property value equals its own.
                IEnumerable<IShape> shapesSubset = ShapesToPlace.Where(c => c.ShapeProperties[ShapesToPlacePropertyName] == shape.ShapeProperties[FixedShapePropertyName]);
                Place(shapesSubset, new Point(shape.X, shape.Y), pagesize, args);
            }
        }//end join
    }
}
