/*
 * An integer 2D point with mutable coordinates and value equality, plus helpers for midpoints,
 * Euclidean distance, orientation tests and segment intersection.
 */
using System;
using System.Linq;

namespace CalviTo.geom.geom2d
{
    public class Point
    {
        public int X
        {
            get;
            set;
        }

        public int Y
        {
            get;
            set;
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public Point AveragePoint(Point other)
        {
            // Integer division truncates toward zero: (1, 2) and (4, 5) average to (2, 3), and a
            // coordinate sum of -3 gives -1.
            return new Point((X + other.X) / 2, (Y + other.Y) / 2);
        }

        public double Distance(Point other)
        {
            return Math.Sqrt(Math.Pow((double)(X-other.X), 2) + Math.Pow((double)(Y - other.Y), 2));
        }

        public System.Drawing.Point ToDrawingPoint()
        {
            return new System.Drawing.Point(X, Y);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Point) )
            {
                return false;
            }

            Point other = (Point)obj;

            return X == other.X && Y == other.Y;
        }

        /// <summary>
        /// Equality and the hash both use X and Y, which are settable, so a point changed after
        /// insertion into a hash set or dictionary may not be found again.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 1861411795;
            hashCode = hashCode * -1521134295 + X.GetHashCode();
            hashCode = hashCode * -1521134295 + Y.GetHashCode();
            return hashCode;
        }

        public static bool IsLeft(Point a, Point b, Point c)
        {
            // The cross product of a→b and a→c is positive when c lies counterclockwise from a→b
            // with y pointing up; e.g. a (0,0), b (1,0), c (0,1) gives 1. Collinear points make
            // both IsLeft and IsRight false.
            return ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) > 0;
        }

        public static bool IsRight(Point a, Point b, Point c)
        {
            return ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) < 0;
        }

        /// <summary>
        /// Calculates intersection between two lines
        /// https://www.codeproject.com/Tips/862988/Find-the-Intersection-Point-of-Two-Line-Segments
        /// </summary>
        public static Point IntersectionPoint(Point l1p1, Point l1p2, Point l2p1, Point l2p2)
        {
            Point pt = null;

            // Get A,B,C of first line - points : ps1 to pe1
            var A1 = l1p2.Y - l1p1.Y;
            var B1 = l1p1.X - l1p2.X;
            var C1 = A1 * l1p1.X + B1 * l1p1.Y;

            //Get A,B,C of second line - points : ps2 to pe2
            var A2 = l2p2.Y - l2p1.Y;
            var B2 = l2p1.X - l2p2.X;
            var C2 = A2 * l2p1.X + B2 * l2p1.Y;

            //Get delta and check if the lines are parallel
            var delta = A1 * B2 - A2 * B1;
            // A zero determinant means parallel or collinear lines, which give null even when
            // collinear segments overlap.
            if (delta == 0)
            {
                return null;
            }
            else
            {
                //compute the intersection point
                var X = (B2 * C1 - B1 * C2) / delta;
                // X and Y are ints, so this Cramer's rule step truncates; e.g. (0,0)-(4,4) against
                // (0,4)-(4,0) gives delta -32, X = -64 / -32 = 2 and Y = 2.
                var Y = (A1 * C2 - A2 * C1) / delta;

                var line1LowX = Math.Min(l1p1.X, l1p2.X);
                var line1HighX = Math.Max(l1p1.X, l1p2.X);

                var line1LowY = Math.Min(l1p1.Y, l1p2.Y);
                var line1HighY = Math.Max(l1p1.Y, l1p2.Y);

                var line2LowX = Math.Min(l2p1.X, l2p2.X);
                var line2HighX = Math.Max(l2p1.X, l2p2.X);

                var line2LowY = Math.Min(l2p1.Y, l2p2.Y);
                var line2HighY = Math.Max(l2p1.Y, l2p2.Y);

                // The point must lie within both segments' bounding boxes, so lines that cross
                // beyond either segment's ends give null.
                if ((line1LowX <= X && line1HighX >= X) && (line1LowY <= Y && line1HighY >= Y)
                    && (line2LowX <= X && line2HighX >= X) && (line2LowY <= Y && line2HighY >= Y))
                    pt = new Point((int)X, (int)Y);
            }

            return pt;
        }

    }
}
