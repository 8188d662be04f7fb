using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    /// <summary>
    /// Shows a message, reads it aloud, and runs the continuation when the Tick button is pressed.
    /// </summary>
    public class MessageControl : UserControl, IQEControl
    {
        private const string OK = "Ok";

        private string _message;
        private Action _continuation;
        private AppGlobals _appGlobals;

        private IContainer components = null;

        public MessageControl(string message, Action continuation, AppGlobals appGlobals)
        {
            InitializeComponent();
            _message = message;
            _continuation = continuation;
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            var messageLbl = new Label();
            messageLbl.AutoSize = true;
            messageLbl.Text = _message;
            messageLbl.Font = _appGlobals.DimboLarge;
            this.Controls.Add(messageLbl);
            Utils.CenterControlHorizontally(messageLbl, 0.35f);

            var okButton = new Button();
            Utils.StyleButton(okButton);
            okButton.ImageAlign = ContentAlignment.MiddleLeft;
            okButton.Image = _appGlobals.AppIcons.Tick;
            okButton.Text = OK;
            okButton.Font = _appGlobals.DimboLarge;
            okButton.Click += (s, e) => _continuation();
            okButton.AutoSize = true;
            this.Controls.Add(okButton);
            Utils.CenterControlHorizontally(okButton, 0.6f);

            _appGlobals.SpeechSynthesizer.SpeakAsync(_message);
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
