/*
 * Holds the full-screen window that shows one screen at a time inside a 16:10 area centred on a
 * black background. Each GoTo method builds a screen control, swaps it into the main area and then
 * initializes it; the screens receive the shared AppGlobals and call back into these methods to
 * navigate. On Shown the form maximizes, builds the background and main area, publishes its size
 * and itself on AppGlobals, and opens either the last visited class or the class list. The id of
 * the last visited class is stored through Storage as a key/value Register.
 */
using CalviTo.interaction;
using QuadernoElettronico.storage;
using QuadernoElettronico.ui;
using QuadernoElettronico.ui.messages;
using Message = QuadernoElettronico.ui.messages.Message;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuadernoElettronico
{
    public partial class MainForm : Form, IMessageAware
    {
        /// <summary>
        /// Register key whose value is the id of the last class opened, written as decimal text.
        /// </summary>
        private const string LAST_CLASS_VISITED = "QuadernoElettronico.MainForm.LAST_CLASS_VISITED";

        /// <summary>
        /// Closes the form when F12 is released.
        /// </summary>
        GlobalKeyboardHook _gkh;

        AppGlobals _appGlobals;

        /// <summary>
        /// Created just before the form registers with the message router, so GetGuid returns
        /// Guid.Empty until the constructor has run.
        /// </summary>
        System.Guid _guid;

        /// <summary>
        /// _background fills the window in black. _mainControl is its only child, holds the current
        /// screen, and is sized by _SetupResolution.
        /// </summary>
        Control _background, _mainControl;

        public MainForm(AppGlobals appGlobals)
        {
            InitializeComponent();

            _appGlobals = appGlobals;

            _SetupGKH();
            _SetupUiMessaging();
        }

        public System.Guid GetGuid()
        {
            return _guid;
        }

        public void ProcessMessage(Message m, IMessageAware sender)
        {
            switch (m.MessageType)
            {

            }
        }

        /// <summary>
        /// Valid only after Shown, because _mainControl is created in _SetupScreen.
        /// </summary>
        public Size MainControlSize { get { return _mainControl.Size; } }

        /// <summary>
        /// Order matters here. MaximizeForm skips the resolution step on this first call because
        /// _mainControl is still null. _SetupScreen then creates the areas and sizes them. The size
        /// is published only after that, and _Start runs last because every screen is added to
        /// _mainControl.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            this.DoubleBuffered = true;
            if (!Constants.DEBUG)
            {
                TopMost = true;
            }

            MaximizeForm();
            _SetupScreen();
            _appGlobals.MainControlSize = MainControlSize;
            _appGlobals.MainForm = this;
            _Start();
        }

        /// <summary>
        /// Every GoTo follows the same steps: create, dock to fill, replace the current screen,
        /// then InitControl once the control has a parent.
        /// </summary>
        public void GoToClasses()
        {
            ClassListControl cl = new ClassListControl(_appGlobals);
            cl.Dock = DockStyle.Fill;

            _ChangeCurrentControl(cl);

            cl.InitControl();
        }

        public void GoToNotebookList(Class klass)
        {
            // The class is recorded before the list is shown, so a restart reopens this class.
            _RegisterLastClassVisited(klass);

            NotebookListControl nll = new NotebookListControl(klass, _appGlobals);
            nll.Dock = DockStyle.Fill;

            _ChangeCurrentControl(nll);

            nll.InitControl();
        }

        public void GoToNotebookEditing(Notebook notebook, Class klass)
        {
            NotebookEditControl nec = new NotebookEditControl(notebook, klass,  _appGlobals);
            nec.Dock = DockStyle.Fill;

            _ChangeCurrentControl(nec);

            nec.InitControl();
        }

        public void GoToPageControl(Page page)
        {
            PageControl pc = new PageControl(page, _appGlobals);
            pc.Dock = DockStyle.Fill;

            _ChangeCurrentControl(pc);

            pc.InitControl();
        }

        public void GoToTextTTSControl(Page page)
        {
            TextTTSControl ttsc = new TextTTSControl(page, _appGlobals);
            ttsc.Dock = DockStyle.Fill;

            _ChangeCurrentControl(ttsc);

            ttsc.InitControl();
        }

        public void GoToYesNoDialog(string question, Action yesAction, Action noAction)
        {
            YesNoDialog ynd = new YesNoDialog(question, yesAction, noAction, _appGlobals);
            ynd.Dock = DockStyle.Fill;

            _ChangeCurrentControl(ynd);

            ynd.InitControl();
        }

        /// <summary>
        /// _mainControl is set to fill so it follows the smaller window. The form is shrunk to the
        /// mini control's size, then the control positions the window itself.
        /// </summary>
        public void GoToMinimizedUI(Action backAction, long pageId)
        {
            MinimizedUIControl miniControl = new MinimizedUIControl(backAction, _appGlobals, pageId);

            _mainControl.Dock = DockStyle.Fill;
            _ChangeCurrentControl(miniControl);

            miniControl.InitControl();

            MinimizeForm(miniControl.Size);

            miniControl.PlaceWindow();
        }

        public void MaximizeForm()
        {

            // On the first call, from Shown, _mainControl is still null, so the layout is left to
            // _SetupScreen.
            if (_mainControl != null)
                _SetupResolution();
            WindowState = FormWindowState.Maximized;
        }

        public void MinimizeForm(Size size)
        {
            WindowState = FormWindowState.Normal;
            this.Size = size;
        }

        public void GoToPasswordCheck(Action successAction, Action failureAction)
        {
            PasswordCheckControl pcc = new PasswordCheckControl(successAction, failureAction, _appGlobals);
            pcc.Dock = DockStyle.Fill;

            _ChangeCurrentControl(pcc);

            pcc.InitControl();
        }

        public void GoToOptionsControl(Action backAction)
        {
            OptionsControl oc = new OptionsControl(_appGlobals, backAction);
            oc.Dock = DockStyle.Fill;

            _ChangeCurrentControl(oc);

            oc.InitControl();
        }

        public void GoToCredits()
        {
            CreditsControl cc = new CreditsControl(_appGlobals);
            cc.Dock = DockStyle.Fill;

            _ChangeCurrentControl(cc);

            cc.InitControl();
        }

        public void GoToMessageControl(string message, Action continuation)
        {
            MessageControl mc = new MessageControl(message, continuation, _appGlobals);
            mc.Dock = DockStyle.Fill;

            _ChangeCurrentControl(mc);

            mc.InitControl();
        }


        private void _SetupGKH()
        {
            _gkh = new GlobalKeyboardHook();
            _gkh.HookedKeys.Add(Keys.F12);
            _gkh.KeyUp += new KeyEventHandler((s, e) =>
            {
                if (e.KeyCode == Keys.F12)
                    Close();
            });
        }

        private void _SetupUiMessaging()
        {
            _guid = Guid.NewGuid();
            this._appGlobals.MessageRouter.RegisterReceiver(this);
        }

        /// <summary>
        /// Keeps exactly one screen in _mainControl. The old controls are disposed before the new
        /// one is added, so a screen must not be reused after navigating away.
        /// </summary>
        private void _ChangeCurrentControl(Control control)
        {
            // The previous screen is detached and disposed.
            Utils.ClearAndDisposeControls(_mainControl.Controls);
            _mainControl.Controls.Add(control);
        }

        /// <summary>
        /// Falls back to the class list if no register exists, its value is not a number, or no
        /// class has that id.
        /// </summary>
        private void _Start()
        {
            Action doAfterIt = new Action(() => GoToClasses());

            Register registerKlass = _appGlobals.Storage.GetRegisterByKey(LAST_CLASS_VISITED);
            if (registerKlass != null)
            {
                long idClass;
                if (Int64.TryParse(registerKlass.Value, out idClass))
                {
                    Class classLastVisited = _appGlobals.Storage.GetClassById(idClass);
                    if (classLastVisited != null)
                    {
                        doAfterIt = new Action(() => GoToNotebookList(classLastVisited));
                    }
                }
            }

            doAfterIt();
        }

        /// <summary>
        /// Creates the register on first use, otherwise overwrites its value, then saves it through
        /// Update.
        /// </summary>
        private void _RegisterLastClassVisited(Class klass)
        {
            Register r = _appGlobals.Storage.GetRegisterByKey(LAST_CLASS_VISITED);
            if (r == null)
            {
                r = _appGlobals.Storage.GetNewRegister();
                r.Key = LAST_CLASS_VISITED;
            }
            r.Value = klass.Id.ToString();
            _appGlobals.Storage.Update(r);
        }

        private void _SetupScreen()
        {
            _background = new Control();
            _background.BackColor = Color.Black;
            _background.Dock = DockStyle.Fill;
            this.Controls.Add(_background);

            _mainControl = new Control();
            _mainControl.BackColor = Color.White;
            _background.Controls.Add(_mainControl);

            _SetupResolution();
        }

        /// <summary>
        /// Letterboxes the main area to 16:10. On a 1920×1080 screen the ratio is 1.78, which is
        /// above 1.6, so the height stays 1080, the width becomes 1080*8/5 = 1728 and x =
        /// (1920-1728)/2 = 96. On a 1280×1024 screen the ratio is 1.25, so the width stays 1280,
        /// the height becomes 1280*5/8 = 800 and y = (1024-800)/2 = 112.
        /// </summary>
        private void _SetupResolution()
        {
            double targetRatio = ((double)Screen.PrimaryScreen.Bounds.Width) / ((double)Screen.PrimaryScreen.Bounds.Height);
            double idealRatio = 1.6;

            // Undoes the fill of the minimized mode; a 16:10 screen fills again below.
            _mainControl.Dock = DockStyle.None;
            // A 1920×1200 screen gives exactly the same double as 1.6, so that case simply fills.
            if (targetRatio == idealRatio)
                _mainControl.Dock = DockStyle.Fill;
            else if (targetRatio < idealRatio)
            {
                int width = Screen.PrimaryScreen.Bounds.Width;
                int height = (width * 5) / 8;
                _mainControl.Size = new Size(width, height);
                int x = 0;
                int y = (Screen.PrimaryScreen.Bounds.Height - height) / 2;
                _mainControl.Location = new Point(x, y);
            }
            else
            {
                int height = Screen.PrimaryScreen.Bounds.Height;
                int width = (height * 8) / 5;
                _mainControl.Size = new Size(width, height);
                int x = (Screen.PrimaryScreen.Bounds.Width - width) / 2;
                int y = 0;
                _mainControl.Location = new Point(x, y);
            }
        }
    }
}
