/*
 * Builds the notebook list screen for one class inside a fixed split container. The left panel
 * holds the class name, a password-gated options button, a button back to the class list, a
 * backpack picture, an exit button that asks for confirmation, and the contacts line. The right
 * panel pages through the class's notebooks eight at a time, showing only those with a valid
 * signature. Opening a notebook goes to its last page, or creates and saves page 1 if that page is
 * not found. An add button, also behind the password check, appears only while the class is under
 * the licence's notebook limit. InitControl clears both panels before filling them, so it can
 * rebuild the screen.
 */
using CalviTo.ui.controls;
using QuadernoElettronico.storage;
using QuadernoElettronico.ui;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    public class NotebookListControl : UserControl, IQEControl
    {
        /// <summary>
        /// The class being listed: its Id selects the notebooks, its Name is the title, and every
        /// return action passes it back to reopen this same list.
        /// </summary>
        private Class _klass;
        private AppGlobals _appGlobals;
        /// <summary>
        /// Panel1 holds the navigation controls and Panel2 holds the notebook pager; the splitter
        /// is fixed at design time.
        /// </summary>
        private SplitContainer splitContainer1;

        #region Windows Forms Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        public NotebookListControl(Class klass, AppGlobals appGlobals)
        {
            InitializeComponent();
            _klass = klass;
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            _PlaceButtons();
            _PlaceNotebooks();
        }

        private void _PlaceButtons()
        {
            // Clearing first lets InitControl run again without adding duplicate controls.
            splitContainer1.Panel1.Controls.Clear();

            Label lblClass = new Label();
            lblClass.Text = _klass.Name;
            lblClass.Font = _appGlobals.DimboFont;
            lblClass.AutoSize = true;
            splitContainer1.Panel1.Controls.Add(lblClass);
            Utils.PlaceControlAtRelativePosition(lblClass, .1f, .02f);

            Button btnOptions = Utils.CreateStandardButton(_appGlobals.AppIcons.Gear);
            btnOptions.Click += (s, e) => {
                Action backAction = () => _appGlobals.MainForm.GoToNotebookList(_klass);
                // The options screen gets a back action that reopens this class's list. These
                // actions go to GoToPasswordCheck in the same order as editAction and errorAction
                // in the add button below, so @do only reopens the list.
                Action by = () => { _appGlobals.MainForm.GoToOptionsControl(backAction); };
                Action @do = () => _appGlobals.MainForm.GoToNotebookList(_klass);
                _appGlobals.MainForm.GoToPasswordCheck(by, @do);
            };
            splitContainer1.Panel1.Controls.Add(btnOptions);
            Utils.PlaceControlAtRelativePosition(btnOptions, .1f, .1f);

            Button btnBookcase = Utils.CreateStandardButton(_appGlobals.AppIcons.BookcaseSmall);
            btnBookcase.Click += (s, e) => _appGlobals.MainForm.GoToClasses();
            splitContainer1.Panel1.Controls.Add(btnBookcase);
            Utils.PlaceControlAtRelativePosition(btnBookcase, .6f, .1f);

            PictureBox btnBackpack = Utils.CreateStandardPictureBox(_appGlobals.AppIcons.BackpackLarge);
            splitContainer1.Panel1.Controls.Add(btnBackpack);
            Utils.PlaceControlAtRelativePosition(btnBackpack, .1f, .35f);

            Button btnExit = Utils.CreateStandardButton(_appGlobals.AppIcons.Exit);
            btnExit.Click += (s, e) => {
                string question = "Vuoi uscire?";
                // Yes closes the main form; no rebuilds this list instead of returning to any
                // earlier screen.
                Action yesAction = () => _appGlobals.MainForm.Close();
                Action noAction = () => _appGlobals.MainForm.GoToNotebookList(_klass);
                _appGlobals.MainForm.GoToYesNoDialog(question, yesAction, noAction);
            };
            splitContainer1.Panel1.Controls.Add(btnExit);
            Utils.PlaceControlAtRelativePosition(btnExit, .1f, .84f);

            string eMail = Constants.CONTACTS;
            Label lblMail = new Label();
            lblMail.AutoSize = true;
            lblMail.Font = _appGlobals.RobotoTextFont;
            lblMail.Text = eMail;
            splitContainer1.Panel1.Controls.Add(lblMail);
            Utils.PlaceControlAtRelativePosition(lblMail, .34f, .86f);
        }

        private void _PlaceNotebooks()
        {
            splitContainer1.Panel2.Controls.Clear();

            IEnumerable<Notebook> notebooks = _appGlobals.Storage.GetNotebooksFromClassId(_klass.Id);

            ControlPager pager = new ControlPager();
            // With 8 per page, for example, 10 valid notebooks take two pages, with 2 on the
            // second.
            pager.ControlsPerPage = 8;
            splitContainer1.Panel2.Controls.Add(pager);
            pager.Width = splitContainer1.Panel2.Width;
            // The pager takes 75.5% of the panel height, for example 698 of 925 pixels, which
            // leaves the bottom band for the add and paging buttons placed near 0.81.
            pager.Height = (int)(splitContainer1.Panel2.Height * .755);
            pager.PagerBackColor = Color.White;
            Utils.CenterControlHorizontally(pager, .05f);

            foreach (Notebook notebook in notebooks)
            {
                // Notebooks that fail the signature check get no panel at all.
                if (notebook.HasValidSignature())
                {
                    NotebookPanel np = new NotebookPanel(notebook, _appGlobals);
                    // Each handler captures its own notebook, because since C# 5 a foreach
                    // variable is new on each pass.
                    np.Click += (s, e) => {
                        Page page = _appGlobals.Storage.GetPageById(notebook.LastPageId);
                        // If the last page id matches no stored page, page 1 is created and saved
                        // before it is opened, so the page control always gets a stored page.
                        if (page == null)
                        {
                            page = _appGlobals.Storage.GetNewPage();
                            page.NotebookId = notebook.Id;
                            page.PageNumber = 1;
                            _appGlobals.Storage.Update(page);
                        }
                        _appGlobals.MainForm.GoToPageControl(page);
                    };
                    np.InitControl();
                    pager.AddControl(np);
                }
            }
            // This counts every notebook returned for the class, including ones hidden above for a
            // bad signature. With a limit of 5, four notebooks show the add button and five do
            // not.
            if (notebooks.ToList().Count < _appGlobals.Licence.MaxNotebooks)
            {
                Button btnAdd = Utils.CreateStandardButton(_appGlobals.AppIcons.Plus);
                btnAdd.Click += (s, e) => {
                    Action editAction = () =>
                    {
                        // Only an unsaved notebook object is made here; the editing screen gets it
                        // together with the class.
                        Notebook notebook = new Notebook();
                        notebook.Icon = "1";
                        _appGlobals.MainForm.GoToNotebookEditing(notebook, _klass);
                    };
                    Action errorAction = () =>
                    {
                        _appGlobals.MainForm.GoToNotebookList(_klass);
                    };
                    
                    // The editor opens only if the password check runs its first action; otherwise
                    // the list is shown again.
                    _appGlobals.MainForm.GoToPasswordCheck(editAction, errorAction);
                };
                splitContainer1.Panel2.Controls.Add(btnAdd);
                Utils.PlaceControlAtRelativePosition(btnAdd, .85f, .81f);
            }

            Button btnPrevPage = Utils.CreateStandardButton(_appGlobals.AppIcons.Right);
            btnPrevPage.Click += (s, e) => {
                pager.PreviousPage();
            };
            splitContainer1.Panel2.Controls.Add(btnPrevPage);
            Utils.PlaceControlAtRelativePosition(btnPrevPage, .01f, .81f);

            Button btnNextPage = Utils.CreateStandardButton(_appGlobals.AppIcons.Left);
            btnNextPage.Click += (s, e) => {
                pager.NextPage();
            };
            splitContainer1.Panel2.Controls.Add(btnNextPage);
            Utils.PlaceControlAtRelativePosition(btnNextPage, .16f, .81f);
        }

        #region Windows Forms Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Size = new System.Drawing.Size(1565, 925);
            this.splitContainer1.SplitterDistance = 566;
            this.splitContainer1.TabIndex = 0;
            // 
            // NotebookListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.splitContainer1);
            this.Name = "NotebookListControl";
            this.Size = new System.Drawing.Size(1565, 925);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
