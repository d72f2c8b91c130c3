/*
 * Computes the geometry of a curved connector between two shapes. It finds a start and end point
 * on the shapes and two control points one third and two thirds along the line. Both control
 * points are offset in Y by an amount that grows with distance, and a midpoint is kept for a
 * label. Recalculate must be called again whenever either shape moves or resizes. It writes the
 * fields directly and then raises change notifications for the four points.
 */
using System;
using System.Linq;
using NetworkManagement.Diagrams;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;
using CommonLib.Math;

namespace Ghost.Diagrams
{
    public class ArcLine : INotifyPropertyChanged
    {
        private IShape shapeA;
        private IShape shapeB;
        private Point startPoint;
        private Point endPoint;
        private Point point1;
        private Point point2;
        private Point midPoint;
        /// <summary>
        /// Stored arc size: Recalculate(0) reuses it, and a nonzero argument replaces it for later
        /// calls.
        /// </summary>
        private double arc_size = 60;
        private SweepDirection sweepDirection;

        public ArcLine(IShape shapeA, IShape shapeB)
        {
            this.shapeA = shapeA;
            this.shapeB = shapeB;

            // decide whether clockwise or counter clockwise
            System.Random rnd = new System.Random();
            // Next(0, 10) yields 0 to 9, so values 6 to 9 choose Clockwise (four in ten) and
            // values 0 to 5 choose Counterclockwise.
            if (rnd.Next(0, 10) > 5)
            {
                sweepDirection = SweepDirection.Clockwise;
            }
            else
            {
                sweepDirection = SweepDirection.Counterclockwise;
            }

            Recalculate();
  
        }

        public Point StartPoint { get { return startPoint; } set { startPoint = value; OnPropertyChanged("StartPoint"); } }
        public Point EndPoint { get { return endPoint; } set { endPoint = value; OnPropertyChanged("EndPoint"); } }
        public Point Point1 { get { return point1; } set { point1 = value; OnPropertyChanged("Point1"); } }
        public Point Point2 { get { return point2; } set { point2 = value; OnPropertyChanged("Point2"); } }
        public Point MidPoint { get { return midPoint; } set { midPoint = value; OnPropertyChanged("MidPoint"); } }
        public SweepDirection SweepDirection { get { return sweepDirection; } set { sweepDirection = value; } }
        

       public void Recalculate(double arc = 0)
       {
           if (arc == 0)
           {
               arc = arc_size;
           }
           else
           {
               arc_size = arc;
           }

           // calculate bridge
           startPoint.X = shapeA.X + shapeA.Width / 2;
           // The anchor is the horizontal centre, with Y at half of the height less 20;
           // NeighborLine computes its X and Y the same way.
           startPoint.Y = shapeA.Y + (shapeA.Height - 20) / 2;

           endPoint.X = shapeB.X + shapeB.Width / 2;
           endPoint.Y = shapeB.Y + (shapeB.Height - 20) / 2;

           var distance = Algebra.DistanceBetweenPoints(startPoint, endPoint);
           double arc_distance = 1;
           // A zero distance keeps an offset of 1. Example: a distance of 300 with arc 60 gives
           // 300 / 1000 * 60 = 18.
           if (distance > 0)
           {
               arc_distance = (distance / 1000) * arc;
           }


           // Continuing the example, start (0,0) and end (300,0) give Point1 (100,18) and Point2
           // (200,18). A positive offset moves both points down on screen.
           point1.X = startPoint.X + (endPoint.X - startPoint.X) / 3;
           point2.X = endPoint.X - (endPoint.X - startPoint.X) / 3;
           point1.Y = startPoint.Y + (endPoint.Y - startPoint.Y) / 3 + arc_distance;
           point2.Y = endPoint.Y - (endPoint.Y - startPoint.Y) / 3 + arc_distance;

           midPoint.X = Math.Min(point1.X, point2.X) + Math.Abs(point1.X - point2.X) / 2;
           // MidPoint lies halfway between the control points, lifted by a quarter of the offset,
           // which gives (150, 13.5) in the example. Its change is not raised here; NeighborLine
           // raises LabelX and LabelY after recalculating.
           midPoint.Y = Math.Min(point1.Y, point2.Y) + Math.Abs(point1.Y - point2.Y) / 2 - (arc_distance / 4);

           OnPropertyChanged("EndPoint");
           OnPropertyChanged("StartPoint");
           OnPropertyChanged("Point1");
           OnPropertyChanged("Point2");
       }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
