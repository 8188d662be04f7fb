/*
 * Speaks text from a Windows Forms text box as the user types. On each text change, if Active is
 * true and a synthesizer is set, it cancels any queued speech and speaks the part of the text
 * before the cursor that ReadingMode selects. The handler is attached in the constructor, so
 * speech begins as soon as Active is true.
 */
using System;
using System.Speech.Synthesis;
using System.Windows.Forms;

namespace CalviTo.ui.assistive
{
    public class TTSTextBox
    {
        private SpeechSynthesizer _synthesizer;
        private TextBoxBase _textBox;
        private readonly char[] SEPARATORS = { ' ', '\t', '\n' };

        public TTSReadingMode ReadingMode { get; set; } = TTSReadingMode.LastWord;

        public TTSTextBox(TextBoxBase textBox, SpeechSynthesizer synthesizer)
        {
            _textBox = textBox;
            _synthesizer = synthesizer;
            _textBox.TextChanged += OnTextChange;
        }

        public bool Active { get; set; }

        
        private void OnTextChange(object sender, EventArgs e)
        {
            if (Active && _synthesizer != null)
            {
                string text = _GetText().Trim();
                if (text != null && text.Length > 0)
                {
                    // Cancelling first stops fast typing from building a queue of stale words.
                    _synthesizer.SpeakAsyncCancelAll();
                    _synthesizer.SpeakAsync(text);
                }                
            }
        }

        private string _GetText()
        {
            string text = "";
            string rawText = _textBox.Text;
            // The end of any selection counts as the cursor, so selected text is treated as
            // already typed.
            int cursorPosition = _textBox.SelectionStart + _textBox.SelectionLength;            
            rawText = rawText.Substring(0, cursorPosition);

            switch (ReadingMode)
            {
                case TTSReadingMode.LastChar:
                    if (rawText.Length > 0)
                    {
                        text = rawText[rawText.Length - 1].ToString();
                    }
                    break;

                case TTSReadingMode.LastWord:
                    // For "hello wor" this gives "wor". After a trailing space the last piece is
                    // empty, so nothing is spoken.
                    string[] words = rawText.Split(SEPARATORS);
                    if (words.Length > 0)
                    {
                        text = words[words.Length - 1];
                    }
                    break;

                case TTSReadingMode.Everything:
                    text = rawText;
                    break;
            }

            return text;
        }
    }
}
