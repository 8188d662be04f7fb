using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CalviTo.ui.graph
{
    public partial class CartesianGraph
    {
        private static readonly Color[] kSeriesColors =
            { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown };

        /// <summary>
        /// Adds a series whose values are drawn against their index, then redraws.
        /// </summary>
        public void AddSeries(IEnumerable<double> series)
        {
            _StopDrawingThread();
            _series.Add(series.ToList());
            _RequestDrawChart();
        }

        /// <summary>
        /// Adds a series of (x, y) pairs, then redraws.
        /// </summary>
        public void AddSeries2D(IEnumerable<KeyValuePair<double, double>> series)
        {
            _StopDrawingThread();
            _series2D.Add(series.ToList());
            _RequestDrawChart();
        }

        private void _DrawGraph(Graphics g)
        {
            var points = new List<List<PointF>>();
            foreach (var s in _series)
                points.Add(s.Select((y, i) => new PointF(i, (float)y)).ToList());
            foreach (var s in _series2D)
                points.Add(s.Select(p => new PointF((float)p.Key, (float)p.Value)).ToList());
            var all = points.SelectMany(p => p).ToList();

            double minX = _XAxis.ManuallyConfigured ? _XAxis.MinValue : (all.Count > 0 ? all.Min(p => p.X) : 0.0);
            double maxX = _XAxis.ManuallyConfigured ? _XAxis.MaxValue : (all.Count > 0 ? all.Max(p => p.X) : 1.0);
            double minY = _YAxis.ManuallyConfigured ? _YAxis.MinValue : (all.Count > 0 ? all.Min(p => p.Y) : 0.0);
            double maxY = _YAxis.ManuallyConfigured ? _YAxis.MaxValue : (all.Count > 0 ? all.Max(p => p.Y) : 1.0);
            if (maxX <= minX) maxX = minX + 1.0;
            if (maxY <= minY) maxY = minY + 1.0;

            double width = _DrawingBuffer.Width - 2 * kXPadding;
            double height = _DrawingBuffer.Height - 2 * kYPadding;
            Func<double, float> toX = x => (float)(kXPadding + (x - minX) / (maxX - minX) * width);
            Func<double, float> toY = y => (float)(_DrawingBuffer.Height - kYPadding - (y - minY) / (maxY - minY) * height);

            // Axes cross at the origin when it is in range, else at the lower-left corner.
            float axisY = toY(Math.Min(Math.Max(0.0, minY), maxY));
            float axisX = toX(Math.Min(Math.Max(0.0, minX), maxX));
            g.DrawLine(Pens.Black, toX(minX), axisY, toX(maxX), axisY);
            g.DrawLine(Pens.Black, axisX, toY(minY), axisX, toY(maxY));

            for (int i = 0; i < points.Count; i++)
            {
                PointF[] scaled = points[i].Select(p => new PointF(toX(p.X), toY(p.Y))).ToArray();
                using (Pen pen = new Pen(kSeriesColors[i % kSeriesColors.Length], 2))
                {
                    if (scaled.Length > 1)
                        g.DrawLines(pen, scaled);
                    else if (scaled.Length == 1)
                        g.DrawEllipse(pen, scaled[0].X - 1, scaled[0].Y - 1, 2, 2);
                }
            }
        }
    }
}
