using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuadernoElettronico.storage;

namespace QuadernoElettronico.ui
{
    /// <summary>
    /// The classes, each a button that opens its notebook list; a class that the licence does not
    /// enable is shown but cannot be opened.
    /// </summary>
    public class ClassListControl : UserControl, IQEControl
    {
        private AppGlobals _appGlobals;
        private SplitContainer splitContainer1;

        private IContainer components = null;

        public ClassListControl(AppGlobals appGlobals)
        {
            InitializeComponent();
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            _PlaceButtons();
            _PlaceClasses();
        }

        private void _PlaceButtons()
        {
            splitContainer1.Panel1.Controls.Clear();

            Label lblTitle = new Label();
            lblTitle.Text = "Classi";
            lblTitle.Font = _appGlobals.DimboFont;
            lblTitle.AutoSize = true;
            splitContainer1.Panel1.Controls.Add(lblTitle);
            Utils.PlaceControlAtRelativePosition(lblTitle, .1f, .02f);

            Button btnCredits = Utils.CreateStandardButton(_appGlobals.AppIcons.Book);
            btnCredits.Click += (s, e) => _appGlobals.MainForm.GoToCredits();
            splitContainer1.Panel1.Controls.Add(btnCredits);
            Utils.PlaceControlAtRelativePosition(btnCredits, .1f, .1f);

            PictureBox bookcase = Utils.CreateStandardPictureBox(_appGlobals.AppIcons.BookcaseLarge);
            splitContainer1.Panel1.Controls.Add(bookcase);
            Utils.PlaceControlAtRelativePosition(bookcase, .1f, .35f);

            Button btnExit = Utils.CreateStandardButton(_appGlobals.AppIcons.Exit);
            btnExit.Click += (s, e) => {
                string question = Constants.EXIT_QUESTION;
                Action yesAction = () => _appGlobals.MainForm.Close();
                Action noAction = () => _appGlobals.MainForm.GoToClasses();
                _appGlobals.MainForm.GoToYesNoDialog(question, yesAction, noAction);
            };
            splitContainer1.Panel1.Controls.Add(btnExit);
            Utils.PlaceControlAtRelativePosition(btnExit, .1f, .84f);
        }

        private void _PlaceClasses()
        {
            splitContainer1.Panel2.Controls.Clear();

            FlowLayoutPanel classes = new FlowLayoutPanel();
            classes.Dock = DockStyle.Fill;
            classes.Padding = new Padding((int)(splitContainer1.Panel2.Width * .05));
            splitContainer1.Panel2.Controls.Add(classes);

            foreach (Class klass in _appGlobals.Storage.GetClasses())
            {
                if (klass.HasValidSignature())
                {
                    Button btnClass = new Button();
                    Utils.StyleButton(btnClass);
                    btnClass.Image = _appGlobals.AppIcons.Blackboard;
                    btnClass.TextImageRelation = TextImageRelation.ImageAboveText;
                    btnClass.Text = klass.Name;
                    btnClass.Font = _appGlobals.DimboFont;
                    btnClass.AutoSize = true;
                    btnClass.Enabled = _appGlobals.Licence.IsClassEnabled(klass.Name);
                    btnClass.Click += (s, e) => _appGlobals.MainForm.GoToNotebookList(klass);
                    classes.Controls.Add(btnClass);
                }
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
            this.splitContainer1 = new SplitContainer();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Size = new Size(1565, 925);
            this.splitContainer1.SplitterDistance = 566;
            this.AutoScaleDimensions = new SizeF(12F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ClassListControl";
            this.Size = new Size(1565, 925);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
