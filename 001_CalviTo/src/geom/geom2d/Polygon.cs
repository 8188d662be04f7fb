/*
 * A polygon stored as an array of integer vertices, with a centroid recomputed whenever the array
 * is assigned. It offers shoelace area, even-odd point containment, crossings of a segment with
 * its edges, and an intersection of two polygons built from the vertices of each that lie inside
 * the other plus their edge crossings, deduplicated and sorted by angle around their mean.
 * Rectangle overrides Contains and Area.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalviTo.geom.geom2d
{
    public class Polygon
    {
        Point[] _vertices = new Point[0];
        public Point[] Vertices
        {
            get
            {
                return _vertices;
            }

            // Centroid is refreshed only when a new array is assigned; changing the array's points
            // in place leaves it stale.
            set
            {
                _vertices = value;
                Centroid = _CalculateCentroid(_vertices);
            }
        }

        public Point Centroid
        {
            get;
            private set;
        } = null;

        public Polygon()
        {
        }

        public Polygon(Point[] vertices)
        {
            Vertices = vertices;
        }

        public virtual bool Contains(Point p)
        {
            return Polygon.IsPointInsidePoly(p, this);
        }

        // Calcualte area using shoelace
        public virtual int Area()
        {
            int area = 0;

            int sum1 = 0;
            int sum2 = 0;

            // Get sum1 (x_i * y_i+1)
            for (int i = 0; i < Vertices.Length - 1; i++)
            {
                sum1 += (Vertices[i].X * Vertices[i + 1].Y);
            }

            // Add (x_n * y_1)
            if (Vertices.Length > 0)
            {
                sum1 += (Vertices[0].Y * Vertices[Vertices.Length - 1].X);
            }
            
            // Get sum2 (y_i * x_i+1)
            for (int i = 0; i < Vertices.Length - 1; i++)
            {
                sum2 += (Vertices[i].Y * Vertices[i + 1].X);
            }
            // Add (y_n * x_1)
            if (Vertices.Length > 0)
            {
                sum2 += (Vertices[0].X * Vertices[Vertices.Length - 1].Y);
            }

            // Integer division halves the doubled signed area before the sign flip and Math.Abs;
            // for (0,0), (2,0), (2,2), (0,2) the sums are 8 and 0, giving 4, while the triangle
            // (0,0), (1,0), (0,1) has a doubled area of 1 that truncates to 0.
            area = (sum1 - sum2) / 2 * -1;

            return Math.Abs(area);
        }

        public static bool IsPointInsidePoly(Point p, Polygon poly)
        {
            int i, j;
            bool c = false;

            // j trails i as the previous vertex, starting with the last, so every edge including
            // the closing one is tested. An edge counts when it straddles the horizontal line
            // through p and crosses it to the right of p; an odd count means inside. The straddle
            // test runs first and guarantees the two Y values differ, so the division never
            // divides by zero.
            for (i = 0, j = poly.Vertices.Length - 1; i < poly.Vertices.Length; j = i++)
            {
                if (((poly.Vertices[i].Y > p.Y) != (poly.Vertices[j].Y > p.Y)) &&
                     (p.X < (poly.Vertices[j].X - poly.Vertices[i].X) * (p.Y - poly.Vertices[i].Y) / (poly.Vertices[j].Y - poly.Vertices[i].Y) + poly.Vertices[i].X))
                {
                    c = !c;
                }   
            }

            return c;
        }

        public static Point[] GetIntersectionPoints(Point l1p1, Point l1p2, Polygon poly)
        {
            List<Point> intersections = new List<Point>();

            for (int i = 0; i < poly.Vertices.Length; i++ )
            {
                // The last edge wraps to vertex 0; a segment through a vertex can be reported
                // twice, once for each edge sharing it.
                int nextIndex = i + 1 == poly.Vertices.Length ? 0 : i + 1;
                Point p = Point.IntersectionPoint(l1p1, l1p2, poly.Vertices[i], poly.Vertices[nextIndex]);
                
                if (p != null)
                {
                    intersections.Add(p);
                }
            }

            return intersections.ToArray();
        }

        // Can be expensive
        public static Polygon GetIntersectionOfPolygons(Polygon poly1, Polygon poly2)
        {
            List<Point> vertices = new List<Point>();

            // Corner vertices inside?
            for (int i = 0; i < poly1.Vertices.Length; i++)
            {
                // Vertices of each polygon that lie inside the other belong to the intersection
                // outline, as do the crossings of poly1's edges with poly2 found below.
                if (IsPointInsidePoly(poly1.Vertices[i], poly2))
                {
                    AddPoints(vertices, new Point[] { poly1.Vertices[i] });
                }
            }

            for (int i = 0; i < poly2.Vertices.Length; i++)
            {
                if (IsPointInsidePoly(poly2.Vertices[i], poly1))
                {
                    AddPoints(vertices, new Point[] { poly2.Vertices[i] });
                }
            }

            // Find intersection points
            for (int i = 0, j = 1; i < poly1.Vertices.Length; i++,j = i + 1 == poly1.Vertices.Length ? 0 : i + 1)
            {
                // j follows i and wraps to 0 after the last vertex, so the closing edge of poly1
                // is included.
                AddPoints(vertices, GetIntersectionPoints(poly1.Vertices[i], poly1.Vertices[j], poly2));
            }

            return new Polygon(Polygon.OrderClockwise(vertices.ToArray()));
        }

        public static List<Point> GetIntersectionsWithLine(Polygon p, Point a, Point b)
        {
            List<Point> points = new List<Point>();

            // Unlike GetIntersectionPoints, a two-vertex polygon is tested as one segment rather
            // than twice.
            for (int i = 0; i < p.Vertices.Length - 1; i++)
            {
                Point intersection = Point.IntersectionPoint(a, b, p.Vertices[i], p.Vertices[i+1]);
                if (intersection != null)
                {
                    points.Add(intersection);
                }
            }

            // Need to wrap around last point with first vertex if there are more than 2 vertices in the polygon
            if (p.Vertices.Length > 2)
            {
                Point intersection = Point.IntersectionPoint(a, b, p.Vertices[p.Vertices.Length - 1], p.Vertices[0]);
                if (intersection != null)
                {
                    points.Add(intersection);
                }
            }            
            
            return points;
        }
        
        /// <summary>
        /// Skips any point whose coordinates match one already pooled or added earlier, so the
        /// first instance is kept; the scan is linear per point.
        /// </summary>
        private static void AddPoints(List<Point> pool, Point[] newpoints)
        {
            foreach (Point np in newpoints)
            {
                bool exists = false;
                foreach(Point p in pool)
                {
                    if (p.X == np.X && p.Y == np.Y)
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    pool.Add(np);
                }
            }
        }

        /*
         *  Order points clock-wise
        */
        private static Point[] OrderClockwise(Point[] points)
        {
            double mX = 0;
            double my = 0;

            foreach(Point p in points)
            {
                mX += p.X;
                my += p.Y;
            }

            mX = mX / points.Length;
            my = my / points.Length;

            // Sorts by ascending atan2 angle around the mean point, from -π to π; with no points
            // the mean is NaN, but the result is simply empty.
            return points.OrderBy(v => Math.Atan2(v.Y - my, v.X - mX)).ToArray();
        }

        //https://www.mathopenref.com/coordcentroid.html
        private Point _CalculateCentroid(Point[] ps)
        {
            // The centroid is the truncated vertex average, not the area centroid; e.g. (0,0),
            // (3,0), (3,3) give (2,1), and an empty array gives null.
            Point centroid = null;

            if (ps.Length > 0)
            {
                centroid = new Point(0, 0);

                foreach(Point p in ps)
                {
                    centroid.X += p.X;
                    centroid.Y += p.Y;
                }

                centroid.X = centroid.X / ps.Length;
                centroid.Y = centroid.Y / ps.Length;
            }

            return centroid;
        }
    }
}
