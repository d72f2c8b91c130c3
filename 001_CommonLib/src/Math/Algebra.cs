using System;
using System.Windows;

namespace CommonLib.Math
{
    public class Algebra
    {

        ///<summary>Converts an angle in degrees to the corresponding radian measure</summary>
        ///<param name="angle">Angle in degrees to be converted</param>
        ///<returns>Angle measured in radians</returns>
        public static double DegreeToRadian(double angle)
        {
            // Example: 90 degrees gives PI/2, about 1.5708.
            return System.Math.PI * angle / 180.0;
        }

        public static double DistanceBetweenPoints(Point p, Point q)
        {
            double xDiff = p.X - q.X;
            double yDiff = p.Y - q.Y;

            // Euclidean distance; e.g. (0,0) to (3,4) gives 5.
            double distFormula = System.Math.Sqrt(xDiff * xDiff + yDiff * yDiff);

            return distFormula;
        }

    }
}
