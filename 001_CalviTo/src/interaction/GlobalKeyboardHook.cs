using System.Collections.Generic;
using System.Windows.Forms;

namespace CalviTo.interaction
{
    /// <summary>
    /// Raises KeyDown and KeyUp for the hooked keys pressed anywhere in the application, whichever
    /// control has the focus. The keys are caught by a message filter on the application's message
    /// loop, which Windows Forms offers on Windows and under Mono alike. A handler that sets
    /// Handled keeps the key from the focused control.
    /// </summary>
    public class GlobalKeyboardHook : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_SYSKEYUP = 0x105;

        public List<Keys> HookedKeys = new List<Keys>();

        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        public GlobalKeyboardHook()
        {
            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            bool down = m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN;
            bool up = m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP;
            if (!down && !up)
                return false;
            Keys key = (Keys)(m.WParam.ToInt64() & (long)Keys.KeyCode);
            if (!HookedKeys.Contains(key))
                return false;
            KeyEventArgs args = new KeyEventArgs(key | Control.ModifierKeys);
            (down ? KeyDown : KeyUp)?.Invoke(this, args);
            return args.Handled;
        }
    }
}
