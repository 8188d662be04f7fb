/*
 * Shows one notebook page, with its notes in the left panel of a split container. The right panel
 * holds the notebook name, an editable page title, an embedded text-to-speech box and buttons for
 * volume, navigation, playing all notes, minimizing and going back to the notebook list.
 * InitControl builds all of it only when the page's signature is valid, and records the page as
 * the notebook's last seen page. The note list and the TTS control must exist before the play-all
 * button and the next-page check use them. Title edits and newly created pages are written to
 * storage at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using CalviTo.native.win;

using QuadernoElettronico.storage;
using QuadernoElettronico.utils;

namespace QuadernoElettronico.ui
{
    public class PageControl : UserControl, IQEControl
    {
        // Fields
        private Page _page;
        private AppGlobals _appGlobals;
        /// <summary>
        /// Created in _PlaceNotes and read by the play-all wrapper and by _CanAddNewPage, so it
        /// must be set before those run.
        /// </summary>
        private NoteListControl _noteListControl;
        /// <summary>
        /// Created in _PlaceEmbeddedTTS. Its Text counts as page content when deciding whether a
        /// next page may be created.
        /// </summary>
        private EmbeddedTTSControl _ttsControl;

        private SplitContainer splitContainer1;
        private Label subject;
        private TextBox pageTitle;
        private IContainer components = null;

        // Constructors and initalisation methods
        public PageControl(Page page, AppGlobals appGlobals)
        {
            InitializeComponent();
            _page = page;
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            // With an invalid signature nothing is placed, and the control keeps only the split
            // container, label and text box built by InitializeComponent.
            if (_page.HasValidSignature())
            {
                _RegisterAsLastSeen();
                _PlaceNotes();
                _PlaceRightControls();
            }
        }

        // Helper methods
        private void _RegisterAsLastSeen()
        {
            // If the notebook is not found, nothing is recorded. Otherwise the notebook's
            // LastPageId becomes this page's id and the notebook is saved.
            Notebook notebook = _appGlobals.Storage.GetNotebookById(_page.NotebookId);
            if (notebook != null)
            {
                notebook.LastPageId = _page.Id;
                _appGlobals.Storage.Update(notebook);
            }
        }

        private void _PlaceNotes()
        {
            // Clearing Panel1 first keeps a rebuild from leaving an older note list behind the new
            // one.
            splitContainer1.Panel1.Controls.Clear();
            _noteListControl = new NoteListControl(_page, _appGlobals);
            _noteListControl.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(_noteListControl);
            _noteListControl.InitControl();
        }

        private void _PlaceRightControls()
        {
            // The same notebook object is shared by the subject label and the back button.
            // _PlaceSubject reads nb.Name directly, while the back button checks for null before
            // use.
            Notebook notebook = _appGlobals.Storage.GetNotebookById(_page.NotebookId);
            _PlaceSubject(notebook);
            _PlaceTitle();
            _PlaceEmbeddedTTS();
            _PlaceBackButton(notebook);
            _PlaceVolumeButtons();
            _PlaceNavigationButtons();
            _PlacePlayAllButton();
            _PlaceMinimizeButton();
            // The title is spoken last, after every control is placed. An untitled page speaks
            // nothing.
            _SayPageTitle();
        }

        private void _PlaceMinimizeButton()
        {
            Button minimizing = Utils.CreateStandardButton(_appGlobals.AppIcons.Analytics);
            // Passes GoToMinimizedUI the page id and an action that maximizes the main form and
            // reopens this page.
            minimizing.Click += (s, e) =>
            {
                Action action = () => 
                {
                    _appGlobals.MainForm.MaximizeForm();
                    _appGlobals.MainForm.GoToPageControl(_page);
                };
                _appGlobals.MainForm.GoToMinimizedUI(action, _page.Id); 
            };
            splitContainer1.Panel2.Controls.Add(minimizing);
            Utils.PlaceControlAtRelativePosition(minimizing, 0.68f, 0.05f);
        }

        private void _PlacePlayAllButton()
        {
            PlaybackAllButtonWrapper playbackAllWrapper =
                new PlaybackAllButtonWrapper(_noteListControl, _appGlobals);
            splitContainer1.Panel2.Controls.Add(playbackAllWrapper.Button);
            Utils.PlaceControlAtRelativePosition(playbackAllWrapper.Button, 0.05f, 0.05f);
        }

        private void _SayPageTitle()
        {
            if (_page.Name != null)
            {
                _appGlobals.SpeechSynthesizer.SpeakAsync(_page.Name);
            }
        }

        private void _PlaceTTSButton()
        {
            Button ttsButton = Utils.CreateStandardButton(_appGlobals.AppIcons.Book);
            ttsButton.Click += (s, e) =>
            {   
                _appGlobals.MainForm.GoToTextTTSControl(_page);
            };
            splitContainer1.Panel2.Controls.Add(ttsButton);
            Utils.PlaceControlAtRelativePosition(ttsButton, 0.8f, 0.5f);
        }

        private void _PlaceSubject(Notebook nb)
        {
            subject.Text = nb.Name;
            subject.Font = _appGlobals.DimboFont;
            subject.AutoSize = true;
            splitContainer1.Panel2.Controls.Add(subject);
            Utils.PlaceControlAtRelativePosition(subject, 0.25f, 0.05f);
        }

        private void _PlaceTitle()
        {
            // Untitled pages show a grey placeholder text instead of an empty box.
            pageTitle.Text = _page.Name == null ? "Titolo pagina" : _page.Name;
            if (_page.Name == null)
            {
                pageTitle.ForeColor = Color.DarkGray;
            }
            pageTitle.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            // Hooked after the initial Text is set, so the placeholder is not written to storage
            // as the page name. Every later change, each keystroke included, saves the page.
            pageTitle.TextChanged += (s, e) =>
            {
                _page.Name = pageTitle.Text;
                _appGlobals.Storage.Update(_page);
            };
            pageTitle.Font = _appGlobals.RobotoLabelFont;
            pageTitle.Click += (s, e) =>
            {
                if (pageTitle.Text != null)
                {
                    _appGlobals.SpeechSynthesizer.SpeakAsync(pageTitle.Text);
                }
            };
            // On first focus of an untitled page the placeholder is removed. Setting Text to empty
            // fires TextChanged, which stores an empty name. From then on Name is no longer null
            // and this branch does not run again.
            pageTitle.GotFocus += (s, e) =>
            {
                if (_page.Name == null)
                {
                    pageTitle.ForeColor = Color.Black;
                    pageTitle.Text = "";
                }
            };
            pageTitle.BackColor = Color.FromArgb(217, 231, 255);
            pageTitle.Width = (int)(_appGlobals.MainControlSize.Width * 0.23);
            Utils.PlaceControlAtRelativePosition(pageTitle, 0.25f, 0.14f);
        }

        private void _PlaceImage()
        {
            ImageControl imgControl = new ImageControl(_page, _appGlobals);
            imgControl.Size = new Size((int)(_appGlobals.MainControlSize.Width * 0.4),
                (int)(_appGlobals.MainControlSize.Width * 0.4 / 4) * 3);
            splitContainer1.Panel2.Controls.Add(imgControl);
            imgControl.InitControl();
            Utils.PlaceControlAtRelativePosition(imgControl, 0.05f, 0.3f);
        }

        private void _PlaceEmbeddedTTS()
        {
            _ttsControl = new EmbeddedTTSControl(_page, _appGlobals);
            // The height is also taken from the main control's width: 40% of it, against 50% for
            // the width.
            _ttsControl.Size = new Size((int)(_appGlobals.MainControlSize.Width * 0.5),
                (int)(_appGlobals.MainControlSize.Width * 0.4));
            splitContainer1.Panel2.Controls.Add(_ttsControl);
            _ttsControl.InitControl();
            Utils.PlaceControlAtRelativePosition(_ttsControl, 0.05f, 0.22f);
        }

        private void _PlaceBackButton(Notebook nb)
        {
            Button backToNotebook = new Button();
            Utils.StyleButton(backToNotebook);
            backToNotebook.Image = _appGlobals.AppIcons.BackpackSmall;
            backToNotebook.Size = _appGlobals.AppIcons.BackpackSmall.Size;
            // Does nothing if the notebook was not found. Otherwise it opens the notebook list of
            // the notebook's class.
            backToNotebook.Click += (s, e) =>
            {
                if (nb != null)
                {
                    Class aClass = _appGlobals.Storage.GetClassById(nb.ClassId);
                    _appGlobals.MainForm.GoToNotebookList(aClass);
                }
            };
            splitContainer1.Panel2.Controls.Add(backToNotebook);
            Utils.PlaceControlAtRelativePosition(backToNotebook, 0.83f, 0.05f);
        }

        private void _PlaceVolumeButtons()
        {
            Button volUp = Utils.CreateStandardButton(_appGlobals.AppIcons.VolumeUp);
            // Each click calls VolUp three times, so one press moves the system volume three
            // steps. volDown mirrors this.
            volUp.Click += (s, e) => {
                VolumeControl.VolUp(_appGlobals.MainForm.Handle);
                VolumeControl.VolUp(_appGlobals.MainForm.Handle);
                VolumeControl.VolUp(_appGlobals.MainForm.Handle);
            };
            splitContainer1.Panel2.Controls.Add(volUp);
            Utils.PlaceControlAtRelativePosition(volUp, 0.2f, 0.87f);

            Button volDown = Utils.CreateStandardButton(_appGlobals.AppIcons.VolumeDown);
            volDown.Click += (s, e) => {
                VolumeControl.VolDown(_appGlobals.MainForm.Handle);
                VolumeControl.VolDown(_appGlobals.MainForm.Handle);
                VolumeControl.VolDown(_appGlobals.MainForm.Handle);
            };
            splitContainer1.Panel2.Controls.Add(volDown);
            Utils.PlaceControlAtRelativePosition(volDown, 0.05f, 0.87f);
        }

        private void _PlaceNavigationButtons()
        {
            Button beginning = Utils.CreateStandardButton(_appGlobals.AppIcons.Right);
            // Goes to the page numbered one less in the same notebook. When storage returns no
            // page, the click does nothing.
            beginning.Click += (s, e) =>
            {
                Page prevPage = _GetPreviousPage();
                if (prevPage != null)
                {
                    _appGlobals.MainForm.GoToPageControl(prevPage);
                }
            };

            Button next = Utils.CreateStandardButton(_appGlobals.AppIcons.Left);
            // When no page numbered one more exists and _CanAddNewPage allows it, a new page is
            // created with the next number in the same notebook and stored before navigating.
            // Example: on page 3 with no page 4, a licence allowing 10 pages and a real title,
            // page 4 is created. If creation is not allowed, the click does nothing.
            next.Click += (s, e) =>
            {
                Page nextPage = _GetNextPage();
                if (nextPage == null && _CanAddNewPage())
                {
                    nextPage = _appGlobals.Storage.GetNewPage();
                    nextPage.PageNumber = _page.PageNumber + 1;
                    nextPage.NotebookId = _page.NotebookId;
                    _appGlobals.Storage.Update(nextPage);
                }
                if (nextPage != null)
                {
                    _appGlobals.MainForm.GoToPageControl(nextPage);
                }
            };

            Button last = Utils.CreateStandardButton(_appGlobals.AppIcons.End);
            last.Click += (s, e) =>
            {
                Page lastPage = _GetLastPage();
                // Skips navigation when the current page is already the last one, so the same page
                // is not rebuilt.
                if (lastPage != null && lastPage.Id != _page.Id)
                {
                    _appGlobals.MainForm.GoToPageControl(lastPage);
                }
            };

            Label pagenumberLabel = new Label();
            // For page 3 this shows "Pag. 3".
            pagenumberLabel.Text = string.Format("Pag. {0}", _page.PageNumber);
            pagenumberLabel.Font = _appGlobals.RobotoLabelFont;
            pagenumberLabel.AutoSize = true;

            splitContainer1.Panel2.Controls.Add(beginning);
            splitContainer1.Panel2.Controls.Add(pagenumberLabel);
            splitContainer1.Panel2.Controls.Add(next);
            splitContainer1.Panel2.Controls.Add(last);

            Utils.PlaceControlAtRelativePosition(beginning, 0.35f, 0.87f);
            Utils.PlaceControlAtRelativePosition(pagenumberLabel, 0.51f, 0.915f);
            Utils.PlaceControlAtRelativePosition(next, 0.65f, 0.87f);
            Utils.PlaceControlAtRelativePosition(last, 0.8f, 0.87f);
        }

        /// <summary>
        /// A new page is allowed only when the current page number is below the licence's MaxPages
        /// and the page already has content. Content means a title other than blank or the
        /// placeholder, text in the TTS box, or at least one note. Example: with MaxPages 5, page 5
        /// never gets a successor, and page 4 gets one only if it holds some content.
        /// </summary>
        private bool _CanAddNewPage()
        {
            bool res = _page.PageNumber < _appGlobals.Licence.MaxPages;
            // The placeholder text counts as empty, because it is what an untitled page shows.
            bool somethingWrittenInPage = pageTitle.Text.Trim().Length > 0 &&
                !pageTitle.Text.Trim().Equals("Titolo pagina");
            somethingWrittenInPage = somethingWrittenInPage ||
                _ttsControl.Text.Trim().Length > 0;
            somethingWrittenInPage = somethingWrittenInPage ||
                !_noteListControl.IsEmpty();
            res = res && somethingWrittenInPage;
            return res;
        }

        private Page _GetPreviousPage()
        {
            return _appGlobals.Storage.GetPageByNumberAndNotebookId(
                            _page.PageNumber - 1, _page.NotebookId);
        }

        private Page _GetLastPage()
        {
            Page lastPage = null;
            // Takes the last element of the list ordered by GetOrderedPagesByNotebookId. An empty
            // notebook yields null, which the caller ignores.
            List<Page> allPagesOfNotebook = _appGlobals.Storage.
                GetOrderedPagesByNotebookId(_page.NotebookId).ToList();
            if (allPagesOfNotebook.Count > 0)
            {
                lastPage = allPagesOfNotebook.Last();
            }
            return lastPage;
        }

        private Page _GetNextPage()
        {
            return _appGlobals.Storage.GetPageByNumberAndNotebookId(
                            _page.PageNumber + 1, _page.NotebookId);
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
            this.subject = new Label();
            this.pageTitle = new TextBox();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel2.Controls.Add(this.subject);
            this.splitContainer1.Panel2.Controls.Add(this.pageTitle);
            this.splitContainer1.Size = new Size(1565, 925);
            this.splitContainer1.SplitterDistance = 680;
            this.splitContainer1.TabIndex = 0;
            // 
            // subject
            // 
            this.subject.AutoSize = true;
            this.subject.Location = new Point(72, 45);
            this.subject.Name = "subject";
            this.subject.Size = new Size(70, 25);
            this.subject.TabIndex = 1;
            this.subject.Text = "label1";
            // 
            // pageTitle
            // 
            this.pageTitle.Anchor = AnchorStyles.Left;
            this.pageTitle.Location = new Point(29, 151);
            this.pageTitle.Name = "pageTitle";
            this.pageTitle.Size = new Size(442, 31);
            this.pageTitle.TabIndex = 0;
            // 
            // PageControl
            // 
            this.AutoScaleDimensions = new SizeF(12F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "PageControl";
            this.Size = new Size(1565, 925);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
