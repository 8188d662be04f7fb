/*
 * Runs the supplied callback only when the TimedActivator reports an unexpired activation and its
 * timestamp file is then refreshed; otherwise it shows a message box. Refreshing after each
 * successful check moves the stored lower time bound forward to the time of that run.
 */
using CalviTo.crypto;
using CalviTo.system;
using System;
using System.Windows.Forms;

namespace CalviTo.crypto.activation
{
    public class TimedActivationChecker 
    {
        
        private TimedActivator activator;
        private Action continuation;

        public TimedActivationChecker(string publicKey, Action continuation)
        {
            activator = new TimedActivator(publicKey);
            this.continuation = continuation;
        }

        public void Check()
        {
            bool goExecute = activator.IsActivated();
            if(goExecute)
            {
                // The timestamp is rewritten only after a passing check, so a failed check leaves
                // the last good time in place.
                goExecute = activator.UpdateTimeStamp();                
            }

            if(goExecute)
            {
                continuation();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Software non attivato");
            }
        }
    }
}
