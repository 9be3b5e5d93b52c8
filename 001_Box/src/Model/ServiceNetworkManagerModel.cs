/*
 * Runs one background thread that polls a stop flag every 100 ms and restarts a stopwatch each
 * time two minutes pass. Start_Check_ServiceNetwork and Stop_Check_ServiceNetwork coordinate
 * through the _sync lock, which guards the thread field and the stop flag.
 */
using System;
using System.Threading;

namespace Box.Model
{
    public class ServiceNetworkManagerModel
    {
        private object _sync = new object();
        private Thread _checkThread = null;
        private bool _stop = false;
        public bool IsAliveCheckThread
        {
            get
            {
                lock (_sync)
                {
                    if (_checkThread != null && _checkThread.IsAlive)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        public bool IsStop
        {
            get
            {
                lock (_sync)
                {
                    return _stop;
                }
            }
            private set
            {
                lock (_sync)
                {
                    _stop = value;
                }
            }
        }
        public event EventHandler OnUpdateState;

        public ServiceNetworkManagerModel()
        { }

        ~ServiceNetworkManagerModel()
        { }

        public bool Start_Check_ServiceNetwork()
        {
            bool startingResult = false;

            // The result tells whether the thread is running after the call; a second call while
            // it runs does not start another.
            lock (_sync)
            {
                if (_checkThread == null)
                {
                    _checkThread = new Thread(Check_ServiceNetwork);
                    _checkThread.IsBackground = true;
                    _checkThread.Name = "Check_ServiceNetwork";
                }

                if (!_checkThread.IsAlive)
                {
                    // Reset before start so a stop left from an earlier run does not end this run at once.
                    _stop = false;
                    _checkThread.Start();
                }

                startingResult = _checkThread.IsAlive;
            }

            return startingResult;
        }

        public void Stop_Check_ServiceNetwork()
        {
            // The flag is set first so the loop exits within about one 100 ms sleep, letting Join
            // return.
            IsStop = true;

            if (_checkThread != null)
            {
                if (_checkThread.IsAlive)
                {
                    // Join runs outside _sync because the worker reads IsStop under that lock;
                    // holding the lock here would block the worker and the join.
                    _checkThread.Join();
                }

                // Dropping the thread lets the next start build a new Thread, since a Thread that
                // has finished cannot be started again.
                _checkThread = null;
            }
        }

        private void Check_ServiceNetwork()
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            Ctrl.LoginManagement loginMangmt = new Ctrl.LoginManagement();

            while (true)
            {
                if (IsStop) break;

                Thread.Sleep(100);
                // Elapsed.Minutes is the minutes part of the time span; restarting at 2 keeps the
                // timer measuring from the latest two-minute mark.
                if (sw.Elapsed.Minutes >= 2)
                {
                    sw.Restart();
                }
            }

            // Left true after the loop; Start_Check_ServiceNetwork resets it before the next run.
            IsStop = true;
            sw.Stop();
        }
    }
}
