/*
 * Runs a background polling thread that calls the engine's DisabledMegaExplorer once too much time
 * passes without a reset. Start launches ThreadProc, which checks a Stopwatch every 500 ms. When
 * elapsed seconds exceed MaxLimit, it fires LockMegaExplorer on the thread pool and restarts the
 * clock. Reset pushes the deadline back, Stop sets IsRequestedStop and joins the thread, and
 * SetLockTime changes MaxLimit.
 */
using GartaNo.Model;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GartaNo.Util;

namespace BoxMegaGUI.Model
{
    public class MegaExplorerLockMonitorModel : ModelBase
    {
        //======================================================================================
        // [멤버 변수, Property]
        //======================================================================================
        private object _lock = new object();
        private bool _requestedStop = false;
        private Stopwatch _stopWatch = null;
        private Thread _thread = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public MegaExplorerLockMonitorModel()
        {


        }

        /// <summary>
        /// Stores sec * 60 as the limit in seconds, so 5 gives 300. Zero or negative input leaves
        /// MaxLimit unchanged and returns false.
        /// </summary>
        public bool SetLockTime(int sec)
        {
            if (sec > 0)
            {
                MaxLimit = sec * 60;
                return true;
            }
            return false;
        }

        public bool IsRequestedStop
        {
            get { return _requestedStop; }
            set
            {
                lock (_lock)
                {
                    _requestedStop = value;
                }
                // 방송
                OnPropertyChanged("IsRequestedStop");
            }
        }
        /// <summary>
        /// Threshold in seconds, compared against the Stopwatch's elapsed seconds; the default is
        /// 600.
        /// </summary>
        public int MaxLimit{get; private set;} = 60*10;

        //======================================================================================
        // [Method]
        //======================================================================================
        public void LockMegaExplorer()
        {
            CyraVan.Info($"@@@ Enter Lock MegaExplorer");
            Common.Engine.DisabledMegaExplorer();
            CyraVan.Info($"@@@ Leave Lock MegaExplorer");
        }

        public void Start()
        {
            if (_thread == null)
            {
                _thread = new Thread(ThreadProc);
            }

            _thread.IsBackground = true;
            _thread.Name = "MegaExplorerLockMonitorModel";
            _thread.Start();
        }

        public void Stop()
        {
            CyraVan.Info($"Enter Stop MegaExplorerLockMonitor");
            IsRequestedStop = true;
            if (_thread != null)
            {
                // Join blocks until the loop sees the flag, which can take up to one 500 ms sleep.
                _thread.Join();
            }
            _thread = null;
            // The flag is cleared only after the thread has ended, so a later Start gets a loop
            // that runs.
            IsRequestedStop = false;
            CyraVan.Info($"Leave Stop MegaExplorerLockMonitor");
        }

        public void Reset()
        {
            CyraVan.Trace($"Enter Reset MegaExplorerLockMonitor");
            // Restarts the countdown only while the thread's clock exists and more than 10 s have
            // passed; calls in the first 10 s change nothing.
            if (_thread != null && _stopWatch != null && _stopWatch.ElapsedMilliseconds > 10000)
            {
                _stopWatch.Reset();
                _stopWatch.Restart();
                CyraVan.Debug($"Reset check pass time.");
            }
            CyraVan.Trace($"Leave Reset MegaExplorerLockMonitor");
        }

        //======================================================================================
        // [Private Method]
        //======================================================================================
        private void ThreadProc()
        {
            CyraVan.Info($"MegaExplorerLockMonitor Thread Start");

            if (_stopWatch == null)
            {
                _stopWatch = new Stopwatch();
                _stopWatch.Start();
            }
            

            while (!IsRequestedStop)
            {
                if (_stopWatch.IsRunning == true)
                {

                    double ms = _stopWatch.Elapsed.TotalSeconds;
                    if (ms > MaxLimit)
                    {
                        CyraVan.Info($"####### Pass time is {ms} Sec. Call Lock megaExplorer. ####### ");
                        // Runs on the thread pool so a slow lock call does not hold up polling or
                        // Stop.
                        Task.Run(() => {
                            LockMegaExplorer();
                        });

                        // Begins a new full period; with MaxLimit 600 the next lock follows about
                        // 600 s later, give or take one 500 ms poll.
                        _stopWatch.Restart();

                    }
                }
                Thread.Sleep(500);
            }

            if (_stopWatch != null)
            {
                if (_stopWatch.IsRunning) _stopWatch.Stop();
                // Cleared so the next ThreadProc run builds a fresh Stopwatch starting from zero.
                _stopWatch = null;
            }

            CyraVan.Info($"MegaExplorerLockMonitor Thread Stop");
        }
    }
}
