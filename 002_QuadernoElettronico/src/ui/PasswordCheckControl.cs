/*
 * Asks for the admin password and routes to one of two callbacks. InitControl builds a prompt, a
 * masked text box and Ok/Cancel buttons. Pressing Enter in the box or clicking Ok compares the
 * text to AppOptions.AdminPassword. A match runs the success action. A mismatch shows a "Password
 * errata" message whose continuation runs the failure action, while Cancel runs the failure action
 * directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QuadernoElettronico.utils;

namespace QuadernoElettronico.ui
{
    public class PasswordCheckControl : UserControl, IQEControl
    {
        private const string OK = "Ok";
        private const string CANCEL = "Annulla";

        // Fields
        private AppGlobals _appGlobals;
        private Action _failureAction;
        private Action _successAction;
        private TextBox _passwordBox;
        private IContainer components = null;

        public PasswordCheckControl(Action successAction, Action failureAction,
            AppGlobals appGlobals)
        {
            InitializeComponent();
            _successAction = successAction;
            _failureAction = failureAction;
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            Label passwordLabel = new Label();
            passwordLabel.AutoSize = true;
            passwordLabel.Text = "Inserisci la password";
            passwordLabel.Font = _appGlobals.DimboLarge;
            this.Controls.Add(passwordLabel);
            Utils.CenterControlHorizontally(passwordLabel, 0.35f);

            _passwordBox = new TextBox();
            _passwordBox.Font = _appGlobals.RobotoLabelFont;
            _passwordBox.PasswordChar = '*';
            _passwordBox.Width = (int)(_appGlobals.MainForm.Width * 0.5);
            _passwordBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    _CheckPassword();
                }
            };
            this.Controls.Add(_passwordBox);
            Utils.CenterControlHorizontally(_passwordBox, 0.5f);

            Button ok = _CreateButton(OK, _appGlobals.AppIcons.Tick, () => _CheckPassword());
            this.Controls.Add(ok);
            Utils.PlaceControlAtRelativePosition(ok, 0.2f, 0.6f);
            Button cancel = _CreateButton(CANCEL, _appGlobals.AppIcons.Close, _failureAction);
            this.Controls.Add(cancel);
            Utils.PlaceControlAtRelativePosition(cancel, 0.65f, 0.6f);

            // Focus is requested last, after the box has been added to the control, so the user
            // can type without clicking it first.
            _passwordBox.Focus();
            _passwordBox.Select(0, 0); // Deselect text
        }

        private void _CheckPassword()
        {
            // Before InitControl has created the box, the check counts as a failure. The
            // comparison is an exact, case-sensitive string match, and a null AdminPassword never
            // matches.
            bool success = _passwordBox != null;
            if (success) {
                success = _passwordBox.Text.Equals(_appGlobals.AppOptions.AdminPassword);
            }
            if (success)
            {
                _successAction.Invoke();
            }
            else
            {
                // The failure action is not run here but handed to the message screen as its
                // continuation.
                _appGlobals.MainForm.GoToMessageControl("Password errata",
                    () => _failureAction.Invoke());
            }
        }


        /// <summary>
        /// The button shows the image to the left of its label and runs cont on click. Its starting
        /// size is a quarter of the form's width and 15% of its height, and AutoSize lets it grow
        /// from there.
        /// </summary>
        private Button _CreateButton(string label, Bitmap image, Action cont)
        {
            Button b = new Button();
            Utils.StyleButton(b);
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.Image = image;
            b.Text = label;
            b.Font = _appGlobals.DimboLarge;
            b.Click += (s, e) => cont.Invoke();
            b.Size = new Size((int)(_appGlobals.MainForm.Width * 0.25),
                (int)(_appGlobals.MainForm.Height * 0.15));
            b.AutoSize = true;
            return b;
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
