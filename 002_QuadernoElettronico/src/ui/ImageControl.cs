using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuadernoElettronico.storage;

namespace QuadernoElettronico.ui
{
    /// <summary>
    /// Shows the page's image, and loads a new one from a file with the Camera button.
    /// </summary>
    public class ImageControl : UserControl, IQEControl
    {
        private Page _page;
        private AppGlobals _appGlobals;
        private PictureBox _pictureBox;

        private IContainer components = null;

        public ImageControl(Page page, AppGlobals appGlobals)
        {
            InitializeComponent();
            _page = page;
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            Button camera = Utils.CreateStandardButton(_appGlobals.AppIcons.Camera);

            _pictureBox = new PictureBox();
            _pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            _pictureBox.Size = new Size(Width, Height - camera.Height);
            Controls.Add(_pictureBox);
            _ShowImage();

            camera.Click += (s, e) =>
            {
                using (OpenFileDialog fd = new OpenFileDialog())
                {
                    fd.Filter = "Immagini|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        _page.ImageData = File.ReadAllBytes(fd.FileName);
                        _appGlobals.Storage.Update(_page);
                        _ShowImage();
                    }
                }
            };
            Controls.Add(camera);
            camera.Location = new Point(0, _pictureBox.Height);
        }

        private void _ShowImage()
        {
            _pictureBox.Image = null;
            if (_page.ImageData != null && _page.ImageData.Length > 0)
            {
                _pictureBox.Image = Image.FromStream(new MemoryStream(_page.ImageData));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
