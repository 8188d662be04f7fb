using System.Windows.Forms;
using System.Drawing;

namespace CalviTo.ui.controls
{
    /// <summary>
    /// A borderless text box drawn with a single black underline along its bottom edge.
    /// </summary>
    public class TextLineControl : TextBox
    {
        private const int WM_PAINT = 0x000F;

        public TextLineControl()
        {
            BorderStyle = BorderStyle.None;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            _DrawLine(e.Graphics);
        }

        /// <summary>
        /// A text box paints itself without OnPaint, so the line is drawn after each paint message.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                using (Graphics g = CreateGraphics())
                {
                    _DrawLine(g);
                }
            }
        }

        private void _DrawLine(Graphics g)
        {
            Pen p = new Pen(Color.Black, 1.0f);
            // Client coordinates: the line spans the control from its left edge.
            g.DrawLine(p, 0, Height - 1, Width, Height - 1);
        }
    }
}
