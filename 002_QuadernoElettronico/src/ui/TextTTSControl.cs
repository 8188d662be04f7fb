/*
 * Shows a page's text in an editable box that writes every change back to storage, with one button
 * that reads the text aloud and one that moves to the page view. The constructor only stores the
 * page and the shared globals. InitControl builds the children and must run after this control has
 * been sized, because positions are fractions of panel1's client area.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuadernoElettronico.storage;

namespace QuadernoElettronico.ui
{
    public class TextTTSControl : UserControl, IQEControl
    {
        private Page _page;
        private AppGlobals _appGlobals;
        private Panel panel1;
        private IContainer components = null;


        public TextTTSControl(Page page, AppGlobals appGlobals)
        {
            InitializeComponent();
            _page = page;
            _appGlobals = appGlobals;
        }

        public void InitControl()
        {
            var tbox = new TextBox();
            tbox.Multiline = true;
            tbox.Text = _page.Text;
            // Each keystroke updates the Page object and calls Storage.Update, so the stored text
            // follows the box without any save step.
            tbox.TextChanged += (s, e) => 
            { 
                _page.Text = tbox.Text;
                _appGlobals.Storage.Update(_page);
            };
            tbox.Font = _appGlobals.RobotoLabelFont;
            tbox.ScrollBars = ScrollBars.Vertical;
            // Sized from MainControlSize rather than from the panel: with a 1000 by 700 main area
            // the box is 900 by 546.
            tbox.Size = new Size((int)(_appGlobals.MainControlSize.Width * 0.90), (int)(_appGlobals.MainControlSize.Height * 0.78));
            this.panel1.Controls.Add(tbox);
            Utils.PlaceControlAtRelativePosition(tbox, 0.05f, 0.05f);

            var rightButton = Utils.CreateStandardButton(_appGlobals.AppIcons.Right);
            rightButton.Click += (s, e) =>
            {
                _appGlobals.MainForm.GoToPageControl(_page);
            };
            this.panel1.Controls.Add(rightButton);
            Utils.PlaceControlAtRelativePosition(rightButton, 0.05f, 0.84f);

            var ttsButton = Utils.CreateStandardButton(_appGlobals.AppIcons.Headphones);
            ttsButton.Click += (s, e) => 
            {
                if (_page.Text != null)
                    _appGlobals.SpeechSynthesizer.SpeakAsync(_page.Text);
            };
            this.panel1.Controls.Add(ttsButton);
            Utils.PlaceControlAtRelativePosition(ttsButton, 0.87f, 0.84f);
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
            this.panel1 = new Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(752, 551);
            this.panel1.TabIndex = 0;
            // 
            // TextTTSControl
            // 
            this.AutoScaleDimensions = new SizeF(12F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "TextTTSControl";
            this.Size = new Size(752, 551);
            this.ResumeLayout(false);
        }
    }
}
