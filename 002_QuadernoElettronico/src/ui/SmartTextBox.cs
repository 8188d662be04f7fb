/*
 * A text box whose SetTextInternally replaces the text without raising TextChanged, so handlers
 * react only to other changes.
 */
using System;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    class SmartTextBox : TextBox
    {
        // This subclass has a flag to turn off the OnTextChanged event while the text
        // is set internally

        // Fields
        private bool _filterTextChanged = false;
        private object _filterLock = new object();

        public SmartTextBox() : base()
        { }

        // Methods
        internal void SetTextInternally(string text)
        {
            // The finally block clears the flag even if setting Text throws, so later changes
            // still raise the event.
            try
            {
                _SetFilter(true);
                Text = text;
            }
            finally
            {
                _SetFilter(false);
            }
        }

        /// <summary>
        /// Skipping base.OnTextChanged is what keeps the TextChanged event from reaching
        /// subscribers.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!_GetFilter())
            {
                base.OnTextChanged(e);
            }
        }

        private void _SetFilter(bool value)
        {
            lock (_filterLock)
            {
                _filterTextChanged = value;
            }
        }

        private bool _GetFilter()
        {
            lock (_filterLock)
            {
                return _filterTextChanged;
            }
        }
    }
}
