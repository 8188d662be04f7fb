/*
 * Shows one notebook as a tile: its icon with the name in an editable text box laid over it. The
 * picture box and text box pass mouse enter and leave on to the panel, so the pink hover colour
 * follows the pointer over the children. A click on the picture is raised as the panel's own
 * Click. The name is saved on every change, and clicking it reads it aloud.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    public partial class NotebookPanel : UserControl, IQEControl
    {
        private storage.Notebook _notebook;
        private AppGlobals _appGlobals;

        public NotebookPanel(storage.Notebook notebook, AppGlobals appGlobals)
        {
            InitializeComponent();
            _notebook = notebook;
            _appGlobals = appGlobals;

            MouseEnter += (s, e) => BackColor = Color.LightPink;
            MouseLeave += (s, e) => BackColor = Color.White;
        }

        public void InitControl()
        {
            Bitmap notebookIcon = _appGlobals.AppIcons.IconFromNotebookName(_notebook.Icon);

            var pictureBox = Utils.CreateStandardPictureBox(notebookIcon);

            pictureBox.MouseEnter += (s, e) => OnMouseEnter(e);
            pictureBox.MouseLeave += (s, e) => OnMouseLeave(e);
            pictureBox.Click += (s, e) => OnClick(e);

            var label = new TextBox();
            label.Width = (int)(notebookIcon.Size.Width * 0.68);
            label.BorderStyle = BorderStyle.None;
            label.Text = _notebook.Name;
            label.Font = _appGlobals.RobotoNotebook;

            // The name box sits 24% across and 22% down the icon and is 68% of the icon's width.
            // For a 200×300 icon that gives a width of 136 at (48, 66).
            label.Location = new Point( (int)(notebookIcon.Size.Width * 0.24),(int)(notebookIcon.Size.Height * 0.22) );
            label.MouseEnter += (s, e) => OnMouseEnter(e);
            label.MouseLeave += (s, e) => OnMouseLeave(e);

            label.TextChanged += (s, e) =>
            {
                _notebook.Name = label.Text;
                _appGlobals.Storage.Update(_notebook);
            };

            label.Click += (s, e) => 
            {
                _appGlobals.SpeechSynthesizer.SpeakAsync(label.Text);
            };

            pictureBox.Controls.Add(label);

            Size = notebookIcon.Size;
            Controls.Add(pictureBox);
        }
    }
}
