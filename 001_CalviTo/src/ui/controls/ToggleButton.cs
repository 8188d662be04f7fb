/*
 * Draws an on/off switch: a capsule-shaped track with a round knob at the left when off and at the
 * right when on. Each click flips the state. Setting Toggled raises ToggledChanged with the new
 * value and repaints.
 */
using CalviTo.timers;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalviTo.ui.controls
{
    public partial class ToggleButton : UserControl
    {
        private bool _toggled;

        public event EventHandler<bool> ToggledChanged;

        public ToggleButton()
        {
            InitializeComponent();
            _toggled = false;
        }

        public bool Toggled
        {
            get { return _toggled; }
            set
            {
                _toggled = value;
                // Raised on every assignment, even when the value does not change.
                ToggledChanged?.Invoke(this, _toggled);
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            OnPaintBackground(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath gp = new GraphicsPath())
            {                
                // Padding.All is -1 unless all four sides are equal, so the track assumes uniform
                // padding.
                int btnMargin = this.Padding.All;
                int btnSize = this.Height - 2 * btnMargin;
                // Two half circles of diameter Height minus twice the margin (42 - 2 * 5 = 32)
                // form the rounded ends. The left arc sweeps from 90 to 270 degrees and the right
                // from -90 to 90.
                gp.AddArc(btnMargin, btnMargin, btnSize, btnSize, 90, 180);
                gp.AddArc(this.Width - btnSize - btnMargin, btnMargin, btnSize, btnSize, -90, 180);
                gp.CloseFigure();
                e.Graphics.FillPath(Toggled ? Brushes.DarkGray : Brushes.LightGray, gp);
                
                // The knob is a circle one pixel smaller than the height, so its edge is not
                // clipped.
                btnSize = this.Height - 1;
                Rectangle rect;
                if (Toggled)
                {
                    rect = new Rectangle(this.Width - btnSize - 1, 0, btnSize, btnSize);
                }
                else
                {
                    rect = new Rectangle(0, 0, btnSize, btnSize);
                }
                e.Graphics.FillEllipse(Toggled ? Brushes.Green : Brushes.WhiteSmoke, rect);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // The state flips before base.OnClick, so Click handlers already see the new value.
            Toggled = !Toggled;
            base.OnClick(e);
        }
    }
}
