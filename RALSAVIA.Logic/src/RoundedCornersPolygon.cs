/*
 * A polyline shape whose corners are drawn as arcs of the given roundness; the wires of the
 * canvas are drawn with it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Ixrano.RALSAVIA.Logic
{
    /// <summary>
    /// Draws a polyline through Points whose interior corners are rounded: Data turns each corner
    /// into a quadratic Bezier that uses the corner as control point and joins points lying radius
    /// back along both adjacent edges, and DefiningGeometry hands that path to WPF.
    /// </summary>
    public class RoundedCornersPolygon : Shape
    {
        public RoundedCornersPolygon()
        {
            Points = new PointCollection();
        }

        public PointCollection Points { get; set; }

        /// <summary>Radius of the arcs that replace the corners.</summary>
        public double ArcRoundness { get; set; }

        public bool IsClosed { get; set; }

        /// <summary>The path of the points with rounded corners.</summary>
        public Geometry Data
        {
            get
            {
                var geometry = new PathGeometry();
                if (Points.Count < 2)
                {
                    return geometry;
                }

                var figure = new PathFigure { StartPoint = Points[0], IsClosed = IsClosed };
                // Only interior points are rounded; the first and last stay sharp, also when
                // IsClosed joins them.
                for (int i = 1; i < Points.Count - 1; i++)
                {
                    Point previous = Points[i - 1], corner = Points[i], next = Points[i + 1];
                    Vector toPrevious = previous - corner, toNext = next - corner;
                    // The cap of half the shorter edge keeps the arcs of two neighbouring corners
                    // from overlapping; for example, ArcRoundness 10 with edges 8 and 30 gives
                    // radius 4.
                    double radius = Math.Min(ArcRoundness, Math.Min(toPrevious.Length, toNext.Length) / 2);
                    // Duplicate points or a non-positive roundness give a sharp corner.
                    if (radius <= 0 || toPrevious.Length == 0 || toNext.Length == 0)
                    {
                        figure.Segments.Add(new LineSegment(corner, true));
                        continue;
                    }

                    toPrevious.Normalize();
                    toNext.Normalize();
                    figure.Segments.Add(new LineSegment(corner + toPrevious * radius, true));
                    figure.Segments.Add(new QuadraticBezierSegment(corner, corner + toNext * radius, true));
                }

                figure.Segments.Add(new LineSegment(Points[Points.Count - 1], true));
                geometry.Figures.Add(figure);
                return geometry;
            }
        }

        protected override Geometry DefiningGeometry => Data;
    }
}
