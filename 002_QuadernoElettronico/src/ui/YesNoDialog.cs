/*
 * Asks a yes/no question on screen and aloud, then runs one of two caller-supplied actions
 * depending on which button is clicked. The constructor stores the question, the actions and the
 * globals. InitControl, called after this control is sized, adds a centred label and two buttons
 * placed by fractions of its size, then starts speaking the question.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    public class YesNoDialog : UserControl, IQEControl
    {
        private const string YES = "Sì";
        private const string NO = "No";

        private string _question;
        private Action _yesCont;
        private Action _noCont;
        private AppGlobals _appGlobals;
        private IContainer components = null;

        public YesNoDialog(string question, Action yesContinuation, Action noContinuation, AppGlobals appGlobals)
        {
            InitializeComponent();
            _question = question;
            _yesCont = yesContinuation;
            _noCont = noContinuation;
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            var questionLbl = new Label();
            questionLbl.AutoSize = true;
            questionLbl.Text = this._question;
            questionLbl.Font = _appGlobals.DimboLarge;
            this.Controls.Add(questionLbl);
            // The label is added before centring because CenterControlHorizontally reads its
            // Parent; with AutoSize on, its Width already fits the text.
            Utils.CenterControlHorizontally(questionLbl, 0.35f);

            var yesButton = _CreateButton(YES, _appGlobals.AppIcons.Tick, this._yesCont);
            this.Controls.Add(yesButton);
            Utils.PlaceControlAtRelativePosition(yesButton, 0.20f, 0.6f);

            var noButton = _CreateButton(NO, _appGlobals.AppIcons.Close, this._noCont);
            this.Controls.Add(noButton);
            Utils.PlaceControlAtRelativePosition(noButton, 0.65f, 0.6f);

            _appGlobals.SpeechSynthesizer.SpeakAsync(_question);
            
        }

        private Button _CreateButton(string label, Bitmap image, Action cont)
        {
            var newBtn = new Button();
            Utils.StyleButton(newBtn);
            newBtn.ImageAlign = ContentAlignment.MiddleLeft;
            newBtn.Image = image;
            newBtn.Text = label;
            newBtn.Font = _appGlobals.DimboLarge;
            // The dialog does not remove itself; closing it or moving on is up to the
            // continuation.
            newBtn.Click += (s, e) => cont();
            // The starting size is a share of the main form, so 1024 by 768 gives 235 by 115;
            // AutoSize may then grow it to fit the label and image.
            newBtn.Size = new Size((int)(_appGlobals.MainForm.Width * 0.23),
                                    (int)(_appGlobals.MainForm.Height * 0.15));
            newBtn.AutoSize = true;
            return newBtn;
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
