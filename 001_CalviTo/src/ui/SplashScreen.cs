using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalviTo.ui
{
    /// <summary>
    /// Borderless form showing a logo in the middle of the screen for a short while, then showing
    /// the next form and hiding itself. It closes when the next form closes, so as the form that
    /// Application.Run received it ends the application then.
    /// </summary>
    public class SplashScreen : Form
    {
        private const int kDisplayMilliseconds = 2000;

        private readonly Form _next;
        private readonly Timer _timer;

        public SplashScreen(Bitmap logo, Form next)
        {
            _next = next;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.White;
            ShowInTaskbar = false;
            ClientSize = logo.Size;

            PictureBox logoBox = new PictureBox();
            logoBox.Dock = DockStyle.Fill;
            logoBox.SizeMode = PictureBoxSizeMode.CenterImage;
            logoBox.Image = logo;
            Controls.Add(logoBox);

            _timer = new Timer();
            _timer.Interval = kDisplayMilliseconds;
            _timer.Tick += (s, e) => _ShowNext();
            Shown += (s, e) => _timer.Start();
        }

        private void _ShowNext()
        {
            _timer.Stop();
            _next.FormClosed += (s, e) => Close();
            _next.Show();
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
