using System;
using System.Drawing;
using System.Linq;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// A line through two or more points in image coordinates (a polyline when there are more).
    /// Angle, Center and the end points refer to the first and the last point.
    /// </summary>
    public class LineF
    {
        public LineF(PointF startpoint, PointF endpoint)
        {
            Points = new[] { startpoint, endpoint };
        }

        public LineF(PointF[] points)
        {
            Points = (PointF[])points.Clone();
        }

        public PointF[] Points { get; protected set; }

        public PointF Startpoint
        {
            get { return Points[0]; }
            set { Points[0] = value; }
        }

        public PointF Endpoint
        {
            get { return Points[Points.Length - 1]; }
            set { Points[Points.Length - 1] = value; }
        }

        /// <summary>
        /// Direction from the first to the last point in radians, 0 to 2 PI, clockwise on the
        /// screen (the Y axis points down).
        /// </summary>
        public float Angle
        {
            get
            {
                if (Points.Length < 2) return 0f;
                return ((float)Math.Atan2(Endpoint.Y - Startpoint.Y, Endpoint.X - Startpoint.X)).Normalize(2 * Math.PI);
            }
        }

        public PointF Center
        {
            get
            {
                if (Points.Length == 0) return PointF.Empty;
                return new PointF((Startpoint.X + Endpoint.X) / 2f, (Startpoint.Y + Endpoint.Y) / 2f);
            }
        }

        /// <summary>
        /// Length along all segments.
        /// </summary>
        public float Length
        {
            get { return Utility.Distance(Points); }
        }

        public int SegmentCount
        {
            get { return Math.Max(0, Points.Length - 1); }
        }

        /// <summary>
        /// Shortest distance from the point to any segment of the line.
        /// </summary>
        public float DistanceTo(PointF point)
        {
            if (Points.Length == 1) return Points[0].Distance(point);
            return Enumerable.Range(0, SegmentCount).Min(i => SegmentDistance(Points[i], Points[i + 1], point));
        }

        private static float SegmentDistance(PointF a, PointF b, PointF p)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float lengthSquared = dx * dx + dy * dy;
            if (lengthSquared == 0) return a.Distance(p);
            float t = Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared));
            return new PointF(a.X + t * dx, a.Y + t * dy).Distance(p);
        }
    }
}
