/*
 * Shows a form for renaming a notebook and picking its cover, then stores the result under the
 * class being edited and returns to that class's notebook list. The constructor only keeps the
 * notebook, class and shared globals, and starts the selected cover from the notebook's icon.
 * InitControl must run afterwards, once the control has its size, since the cover panel is sized
 * from Width and Height. Each cover button writes the shared selected-cover field and recolours
 * every button, and _Save reads that field and the name box when the tick is pressed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuadernoElettronico.storage;

namespace QuadernoElettronico.ui
{
    /// <summary>
    /// Edits a notebook's name and cover; Tick saves it in its class, Close leaves it unsaved.
    /// </summary>
    public class NotebookEditControl : UserControl, IQEControl
    {
        private Notebook _notebook;
        private Class _klass;
        private AppGlobals _appGlobals;
        private TextBox _nameBox;
        /// <summary>
        /// The cover picked so far; it reaches a notebook only through _Save.
        /// </summary>
        private string _selectedCover;
        /// <summary>
        /// Filled by InitControl so that _MarkSelectedCover can reach every cover button.
        /// </summary>
        private List<Button> _coverButtons;

        private IContainer components = null;

        public NotebookEditControl(Notebook notebook, Class klass, AppGlobals appGlobals)
        {
            InitializeComponent();
            _notebook = notebook;
            _klass = klass;
            _appGlobals = appGlobals;
            _selectedCover = notebook.Icon;
            _coverButtons = new List<Button>();
        }

        public void InitControl()
        {
            // Removes what an earlier call added before the layout is built again.
            Controls.Clear();

            Label nameLabel = new Label();
            nameLabel.AutoSize = true;
            nameLabel.Text = "Nome del quaderno";
            nameLabel.Font = _appGlobals.DimboFont;
            Controls.Add(nameLabel);
            Utils.PlaceControlAtRelativePosition(nameLabel, 0.05f, 0.03f);

            _nameBox = new TextBox();
            _nameBox.Font = _appGlobals.RobotoLabelFont;
            // Half the width of the main control from the globals, not of this control.
            _nameBox.Width = (int)(_appGlobals.MainControlSize.Width * 0.5);
            _nameBox.Text = _notebook.Name;
            Controls.Add(_nameBox);
            Utils.PlaceControlAtRelativePosition(_nameBox, 0.05f, 0.1f);

            FlowLayoutPanel covers = new FlowLayoutPanel();
            // Taken from this control's current size: at 800 x 600 the panel is 720 x 360.
            covers.Size = new Size((int)(Width * 0.9), (int)(Height * 0.6));
            Controls.Add(covers);
            Utils.PlaceControlAtRelativePosition(covers, 0.05f, 0.18f);
            for (int i = 0; i < Constants.INDEX_TO_NOTEBOOK_COVER.Count; i++)
            {
                // Declared inside the loop, so each click handler captures its own cover rather
                // than a shared variable.
                string cover = Constants.INDEX_TO_NOTEBOOK_COVER[i];
                Button coverButton = Utils.CreateStandardButton(_appGlobals.AppIcons.IconFromNotebookName(cover));
                // The tag lets _MarkSelectedCover map a button back to its cover.
                coverButton.Tag = cover;
                coverButton.Click += (s, e) =>
                {
                    _selectedCover = cover;
                    _MarkSelectedCover();
                };
                covers.Controls.Add(coverButton);
                _coverButtons.Add(coverButton);
            }
            // Highlights the notebook's current cover before any click.
            _MarkSelectedCover();

            Button tick = Utils.CreateStandardButton(_appGlobals.AppIcons.Tick);
            tick.Click += (s, e) => _Save();
            Controls.Add(tick);
            Utils.PlaceControlAtRelativePosition(tick, 0.2f, 0.84f);

            Button close = Utils.CreateStandardButton(_appGlobals.AppIcons.Close);
            // Goes back without saving, so the typed name and the picked cover are dropped.
            close.Click += (s, e) => _appGlobals.MainForm.GoToNotebookList(_klass);
            Controls.Add(close);
            Utils.PlaceControlAtRelativePosition(close, 0.65f, 0.84f);
        }

        private void _MarkSelectedCover()
        {
            foreach (Button coverButton in _coverButtons)
            {
                string cover = (string)coverButton.Tag;
                // When the selected cover is null or matches no button, every button stays white.
                coverButton.BackColor = cover == _selectedCover ? Constants.NB_TO_COLOR[cover] : Color.White;
            }
        }

        /// <summary>
        /// A notebook that is not stored yet gets its row first.
        /// </summary>
        private void _Save()
        {
            // In that case the edits go into the notebook that Storage hands back, and _notebook
            // keeps its Id of 0.
            Notebook notebook = _notebook.Id == 0 ? _appGlobals.Storage.GetNewNotebook() : _notebook;
            notebook.Name = _nameBox.Text;
            notebook.Icon = _selectedCover;
            // Set on every save, so the stored notebook always belongs to the class being edited.
            notebook.ClassId = _klass.Id;
            _appGlobals.Storage.Update(notebook);
            _appGlobals.MainForm.GoToNotebookList(_klass);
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
            this.BackColor = Color.White;
        }
    }
}
