using System.Windows.Forms;
using System.Drawing;

namespace CalviTo.ui.controls
{
    /// <summary>
    /// A borderless text box drawn with a single black underline along its bottom edge.
    /// </summary>
    public class TextLineControl : TextBox
    {
        public TextLineControl()
        {
            BorderStyle = BorderStyle.None;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Pen p = new Pen(Color.Black, 1.0f);
            // The line is drawn in client coordinates offset by Location.X, so it only spans the
            // full width when the control sits at X = 0.
            g.DrawLine(p, Location.X, Height - 1, Location.X + Width, Height - 1);
        }
    }
}
