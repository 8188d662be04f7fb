using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalviTo.ui.assistive;
using QuadernoElettronico.importer;
using QuadernoElettronico.storage;

namespace QuadernoElettronico.ui
{
    /// <summary>
    /// The page's text inside the page screen: saved as typed, its last word read aloud when
    /// tts-active, the whole of it read by the Headphones button, and text imported from a file
    /// by the GreenLink button.
    /// </summary>
    public class EmbeddedTTSControl : UserControl, IQEControl
    {
        private Page _page;
        private AppGlobals _appGlobals;
        private TextBox _textBox;
        private TTSTextBox _ttsTextBox;

        private IContainer components = null;

        public EmbeddedTTSControl(Page page, AppGlobals appGlobals)
        {
            InitializeComponent();
            _page = page;
            _appGlobals = appGlobals;
        }

        /// <summary>
        /// The text in the box.
        /// </summary>
        public override string Text
        {
            get { return _textBox == null ? "" : _textBox.Text; }
            set { if (_textBox != null) _textBox.Text = value; }
        }

        public void InitControl()
        {
            Button ttsButton = Utils.CreateStandardButton(_appGlobals.AppIcons.Headphones);
            Button importButton = Utils.CreateStandardButton(_appGlobals.AppIcons.GreenLink);

            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.ScrollBars = ScrollBars.Vertical;
            _textBox.Font = _appGlobals.RobotoTextLarge;
            _textBox.Text = _page.Text;
            _textBox.Size = new Size(Width, Height - ttsButton.Height);
            _textBox.TextChanged += (s, e) =>
            {
                _page.Text = _textBox.Text;
                _appGlobals.Storage.Update(_page);
            };
            Controls.Add(_textBox);
            _ttsTextBox = new TTSTextBox(_textBox, _appGlobals.SpeechSynthesizer);
            _ttsTextBox.Active = _appGlobals.AppConfig.TTSActive;

            ttsButton.Click += (s, e) =>
            {
                if (_page.Text != null)
                    _appGlobals.SpeechSynthesizer.SpeakAsync(_page.Text);
            };
            Controls.Add(ttsButton);
            ttsButton.Location = new Point(Width - ttsButton.Width, _textBox.Height);

            importButton.Click += (s, e) =>
            {
                TextImporter importer = new TextImporter();
                // The importer finishes on its own thread.
                importer.ImportingFinished += (sender, text) =>
                    CalviTo.ui.Utils.SafeUICrossThreadAction(() =>
                        _textBox.AppendText(_textBox.TextLength > 0 && text.Length > 0 ? System.Environment.NewLine + text : text), this);
                importer.ImportTextAsync();
            };
            Controls.Add(importButton);
            importButton.Location = new Point(0, _textBox.Height);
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
