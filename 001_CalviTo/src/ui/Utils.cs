using System;
using System.Windows.Forms;

namespace CalviTo.ui
{
    public static class Utils
    {
        /// <summary>
        /// Runs the action on the thread that owns the control: through Invoke when called from
        /// another thread, else directly.
        /// </summary>
        public static void SafeUICrossThreadAction(Action action, Control control)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
