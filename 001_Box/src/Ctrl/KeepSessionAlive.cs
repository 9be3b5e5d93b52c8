/*
 * Runs a polling loop that calls Common.Instance.IsSessionAlive once every third of the session
 * term until the static stopRequested flag is raised, then sets stopped.
 */
using System.Threading;

using GartaNo.Util;

namespace Box.Ctrl
{
    public class KeepSessionAlive
    {
        public static volatile bool stopRequested = false;
        public static volatile bool stopped = false;
        
        public void run()
        {
            // Counts one-second sleeps: a SessionTerm of 30 gives 30 * 60 / 3 = 600 iterations
            // between checks.
            int nWaitTime = Common.Instance.WebPolicy.SessionTerm * 60 / 3;

            while (!stopRequested)
            {
                for (var i = 0; i < nWaitTime; i++)
                {
                    if (stopRequested) break;
                    Thread.Sleep(1000);
                }
                if (!stopRequested)
                    Common.Instance.IsSessionAlive();
            }

            stopped = true;
       }
    }
}
