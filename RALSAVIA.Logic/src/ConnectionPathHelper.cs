/*
 * Routes a wire between two pins with horizontal and vertical segments: out of the source pin by a
 * margin, across, and into the sink pin from its side.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ixrano.RALSAVIA.Logic
{
    internal static class ConnectionPathHelper
    {
        private const double Margin = 20;

        /// <summary>The corner points of the wire, from the source pin to the sink pin (showLastLine: kept for callers, the end segment is always drawn).</summary>
        public static List<Point> GetConnectionLine(Connector.ConnectorInfo source, Connector.ConnectorInfo sink, bool showLastLine)
        {
            var points = new List<Point>();
            Point start = source.Position, end = sink.Position;
            Point startOut = Offset(source, start);
            Point endOut = Offset(sink, end);
            points.Add(start);
            points.Add(startOut);
            if (startOut.X <= endOut.X)
            {
                double midX = (startOut.X + endOut.X) / 2;
                points.Add(new Point(midX, startOut.Y));
                points.Add(new Point(midX, endOut.Y));
            }
            else
            {
                // The sink lies behind the source: go round below (or above) both blocks.
                double sourceBottom = source.DesignerItemTop + source.DesignerItemSize.Height;
                double sinkBottom = sink.DesignerItemTop + sink.DesignerItemSize.Height;
                double midY = end.Y >= start.Y
                    ? (sourceBottom + sink.DesignerItemTop) / 2
                    : (sink.DesignerItemTop + sink.DesignerItemSize.Height + source.DesignerItemTop) / 2;
                if (sink.DesignerItemTop < sourceBottom && source.DesignerItemTop < sinkBottom)
                {
                    midY = System.Math.Max(sourceBottom, sinkBottom) + Margin;
                }

                points.Add(new Point(startOut.X, midY));
                points.Add(new Point(endOut.X, midY));
            }

            points.Add(endOut);
            points.Add(end);

            return points;
        }

        private static Point Offset(Connector.ConnectorInfo info, Point position)
        {
            switch (info.Orientation)
            {
                case Connector.ConnectorOrientation.Left: return new Point(position.X - Margin, position.Y);
                case Connector.ConnectorOrientation.Top: return new Point(position.X, position.Y - Margin);
                case Connector.ConnectorOrientation.Bottom: return new Point(position.X, position.Y + Margin);
                case Connector.ConnectorOrientation.Right: return new Point(position.X + Margin, position.Y);
                default: return info.Direction == Infrastructure.IoDirection.In ? new Point(position.X - Margin, position.Y) : new Point(position.X + Margin, position.Y);
            }
        }
    }
}
