/*
 * Wraps an Activator built from the given key parameters and runs the supplied callback only when
 * the activation signature verifies for this machine. Check() shows a message box on failure,
 * while Check(filename) reads the signature from the given file and returns silently.
 */
using CalviTo.crypto;
using CalviTo.system;
using System;
using System.Windows.Forms;

namespace CalviTo.crypto.activation
{
    public class ActivationChecker
    {

        private Activator activator;
        private Action continuation;

        public ActivationChecker(string publicKey, Action continuation)
        {
            activator = new Activator(publicKey);
            this.continuation = continuation;
        }


        /// <summary>
        /// Uses the signature file name resolved against the current working directory.
        /// </summary>
        public bool Check()
        {
            bool hasBeenActivated = activator.IsActivated();
            if (hasBeenActivated)
            {
                continuation();
            }
            else
            {
                MessageBox.Show("Software non attivato");
            }

            return hasBeenActivated;
        }

        /// <summary>
        /// A null continuation is allowed here; the result is only returned, with no message shown.
        /// </summary>
        public bool Check(string filename)
        {
            bool hasBeenActivated = activator.IsActivated(filename);
            if (hasBeenActivated)
            {
                if (continuation != null)
                {
                    continuation();
                }
            }

            return hasBeenActivated;
        }
    }
}
