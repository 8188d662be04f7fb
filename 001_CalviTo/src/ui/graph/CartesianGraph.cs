/*
 * Draws a chart into an off-screen bitmap on a background thread and shows it on a panel. Each
 * redraw request waits for any running render to finish, then starts a new thread. That thread
 * clears _DrawingBuffer, draws the graph, copies the result into _DisplayBuffer under
 * _DisplayBufferLock and invalidates the panel. The panel's Paint handler draws _DisplayBuffer
 * under the same lock. Resizes, axis changes and background changes all take this path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

namespace CalviTo.ui.graph
{
    public partial class CartesianGraph
    {
        /// <summary>
        /// Guards _DisplayBuffer, which the render thread replaces while the UI thread may be
        /// painting it.
        /// </summary>
        private object _DisplayBufferLock = new object();

        private const double kXPadding = 10.0;
        private const double kYPadding = 10.0;

        private Bitmap _DisplayBuffer;
        /// <summary>
        /// Only the render thread draws here; the panel never reads it directly.
        /// </summary>
        private Bitmap _DrawingBuffer;

        private Panel _drawingPanel;
        private Thread _drawingThread;

        private Color _backgroundColor;
        private Brush _backgroundBrush;

        private List<IEnumerable<double>> _series;
        private List<IEnumerable<KeyValuePair<double, double>>> _series2D;

        private Axis _XAxis;
        private Axis _YAxis;

        public CartesianGraph(Panel drawingPanel)
        {
            _drawingPanel = drawingPanel;
            // A resize replaces both bitmaps, then the chart is drawn again at the new size.
            _drawingPanel.Resize += (s, e) =>
            {
                _CreateBitmaps();
                _RequestDrawChart();
            };
            _drawingPanel.Paint += _DrawingPanelPaint;
            // Bitmaps can be made before _Init because _drawingThread is still null here. The
            // first render starts only after the bitmaps, brush and axes all exist.
            _CreateBitmaps();
            _Init();
            _RequestDrawChart();
        }

        private void _DrawingPanelPaint(object sender, PaintEventArgs e)
        {
            lock (_DisplayBufferLock)
            {
                // Holding the lock keeps the render thread from disposing this bitmap while it is
                // being drawn.
                e.Graphics.DrawImage(_DisplayBuffer, Point.Empty);
            }
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                // A running render still paints with the old brush, so it ends before the brush
                // is released.
                _StopDrawingThread();
                _backgroundBrush.Dispose();
                _backgroundBrush = new SolidBrush(_backgroundColor);
                _RequestDrawChart();
            }
        }

        public Axis XAxis
        {
            get { return _XAxis; }
            set
            {
                _XAxis = value;
                // The value must not be null, since it is subscribed to at once.
                _XAxis.AxisChangedEv += _OnAxisChanged;
                _RequestDrawChart();
            }
        }

        public Axis YAxis
        {
            get { return _YAxis; }
            set
            {
                _YAxis = value;
                _YAxis.AxisChangedEv += _OnAxisChanged;
                _RequestDrawChart();
            }
        }

        private void _Init()
        {
            // This thread is never started, so IsAlive is false and the first _StopDrawingThread
            // does not wait on it.
            _drawingThread = new Thread(_DrawOnBuffer);
            _backgroundColor = Color.White;
            _backgroundBrush = new SolidBrush(_backgroundColor);
            _series = new List<IEnumerable<double>>();
            _series2D = new List<IEnumerable<KeyValuePair<double, double>>>();
            _XAxis = new Axis();
            _YAxis = new Axis();
            _XAxis.AxisChangedEv += _OnAxisChanged;
            _YAxis.AxisChangedEv += _OnAxisChanged;
        }

        private void _OnAxisChanged(object sender, object e)
        {
            _RequestDrawChart();
        }

        private void _DrawOnBuffer()
        {
            using (Graphics g = Graphics.FromImage(_DrawingBuffer))
            {
                _ClearBuffer(g);
                _DrawGraph(g);
                lock (_DisplayBufferLock)
                {
                    _DisplayBuffer?.Dispose();
                    // The panel gets a clone rather than the drawing bitmap itself, so the next
                    // render can draw without holding the lock.
                    _DisplayBuffer = (Bitmap)_DrawingBuffer.Clone();
                }
                _drawingPanel.Invalidate();
            }
        }

        private void _ClearBuffer(Graphics g)
        {
            // Fills the whole bitmap, so nothing from the previous render remains.
            g.FillRectangle(_backgroundBrush, 0, 0, _DrawingBuffer.Width, _DrawingBuffer.Height);
        }

        /// <summary>
        /// The drawing thread is joined before both bitmaps are replaced, so a running render
        /// never loses its bitmap mid-draw nor publishes a copy of the old size afterwards.
        /// </summary>
        private void _CreateBitmaps()
        {
            _StopDrawingThread();
            _DisplayBuffer?.Dispose();
            _DisplayBuffer = new Bitmap(_drawingPanel.Width, _drawingPanel.Height);
            _DrawingBuffer?.Dispose();
            _DrawingBuffer = new Bitmap(_drawingPanel.Width, _drawingPanel.Height);
        }

        private void _RequestDrawChart()
        {
            // The caller waits here until any previous render has finished, rather than cancelling
            // it.
            _StopDrawingThread();
            _drawingThread = new Thread(_DrawOnBuffer);
            _drawingThread.Start();
        }
        
        private void _StopDrawingThread()
        {
            // Only a render that has started and not yet finished is joined.
            if (_drawingThread != null && _drawingThread.IsAlive)
            {
                _drawingThread.Join();
            }
        }
    }
}
