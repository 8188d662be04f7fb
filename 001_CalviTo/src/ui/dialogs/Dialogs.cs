/*
 * Static wrappers over MessageBox for a plain message and for a yes/no question.
 */
using System.Windows.Forms;

namespace CalviTo.ui.dialogs
{
    public class Dialogs
    {
        public static void ShowMessage(string message, string title)
        {
            MessageBox.Show(message, title);
        }

        public static bool ShowYesNoConfirmation(string message, string title)
        {
            DialogResult res = MessageBox.Show(message, title, MessageBoxButtons.YesNo);
            // Any result other than Yes counts as no.
            if (res == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }
    }
}
