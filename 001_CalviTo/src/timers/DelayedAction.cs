/*
 * Runs an action once on a dedicated thread after delta milliseconds from Start, unless Stop
 * cancels it first. Start and Stop lock on the instance. Each Start makes a fresh cancellation
 * source and thread, and the worker polls the tick clock until the delay passes or the token is
 * cancelled.
 */
using System.Threading;

namespace CalviTo.timers
{
    public class DelayedAction
    {
        /// <summary>
        /// Must be set before Start, because a thread's apartment state can only be chosen before
        /// the thread begins.
        /// </summary>
        public bool IsSingleThreadApartment { get; set; } = false;

        private System.Action action;
        private int delta;
        private CancellationTokenSource cts;
        /// <summary>
        /// The worker sets this after the action runs so the loop ends, and Start clears it so the
        /// object can be started again.
        /// </summary>
        private bool actionPerformed;

        public DelayedAction(System.Action a, int delta)
        {
            action = a;
            this.delta = delta;
            cts = null;
            actionPerformed = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Start()
        {
            actionPerformed = false;
            cts = new CancellationTokenSource();
            Thread t = new Thread(loop);
            if (IsSingleThreadApartment)
            {
                t.SetApartmentState(ApartmentState.STA);
            }
            t.Start(cts.Token);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Stop()
        {
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
                cts = null;
            }
        }

        private void loop(object obj)
        {
            CancellationToken ct = (CancellationToken)obj;
            int now = getNow();

            while (!ct.IsCancellationRequested && !actionPerformed)
            {
                int newNow = getNow();
                // With delta 1000 and a start reading of 5000, the action fires on the first poll
                // that reads 6000 or more, and it runs on this worker thread.
                if (newNow - now >= delta)
                {
                    action();
                    now = newNow;
                    actionPerformed = true;
                }
            }
        }

        private int getNow()
        {
            // Masking the sign bit keeps every reading between 0 and int.MaxValue.
            return System.Environment.TickCount & int.MaxValue;
        }
    }
}
