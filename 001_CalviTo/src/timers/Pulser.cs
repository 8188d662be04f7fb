/*
 * Calls an action repeatedly on its own thread, about every delta milliseconds, from Start until
 * Stop cancels the token handed to the worker.
 */
using System.Threading;

namespace CalviTo.timers
{
    public class Pulser
    {
        private System.Action action;
        private int delta;
        private CancellationTokenSource cts;

        public Pulser(System.Action a, int delta)
        {
            action = a;
            this.delta = delta;
            cts = null;
        }

        public void Start()
        {
            cts = new CancellationTokenSource();
            Thread t = new Thread(loop);
            t.Start(cts.Token);
        }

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

            while (!ct.IsCancellationRequested)
            {
                int newNow = getNow();
                // The next interval counts from the reading taken before the action ran, so an
                // action slower than delta is followed at once by the next call.
                if (newNow - now >= delta)
                {
                    action();
                    now = newNow;
                }
            }
        }

        private int getNow()
        {
            return System.Environment.TickCount & int.MaxValue;
        }
    }
}
