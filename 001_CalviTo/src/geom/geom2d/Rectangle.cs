/*
 * An axis-aligned rectangle given by its edge coordinates; it also fills the base polygon's four
 * corners, so Centroid and the polygon helpers work, while Contains and Area use the edges
 * directly.
 */
using System;

namespace CalviTo.geom.geom2d
{
    public class Rectangle : Polygon
    {
        public int Left
        {
            get;
            set;
        }
        public int Top
        {
            get;
            set;
        }
        public int Right
        {
            get;
            set;
        }
        public int Bottom
        {
            get;
            set;
        }

        public Rectangle(int left, int top, int right, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;

            Vertices = new Point[] {
                new Point(left, top),
                new Point(right, top),
                new Point(right, bottom),
                new Point(left, bottom)
            };
        }

        public override bool Contains(Point p)
        {
            bool res = p.X >= Left;
            res = res && p.X <= Right;
            // Top is treated as the larger Y, so Rectangle(0, 10, 10, 0) contains (5, 5), and one
            // with Top below Bottom contains nothing.
            res = res && p.Y <= Top;
            res = res && p.Y >= Bottom;

            return res;
        }

        public override int Area()
        {
            return Math.Abs((Right - Left) * (Top - Bottom));
        }
    }
}
