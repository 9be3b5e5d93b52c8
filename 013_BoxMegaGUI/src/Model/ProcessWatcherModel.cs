/*
 * Keeps an observable, duplicate-free list of programs seen running, fed from two sources: a
 * single scan of running processes and a WMI watcher for process creation.
 * StartWatcer_ProcessExcute clears the list, replaces any existing watcher, starts a new one and
 * then scans existing processes on a background task. The scan stops once the watcher field is
 * cleared. Both sources build a ProcessRowInfoModel and hand it to AddProcess, which skips this
 * program's own executable and fbmegas.exe, keys entries by lower-cased full path and creates
 * ProcessInfoModel items on the UI thread. ProcessInfoModel collects a file hash, the vendor and
 * description from the live process, and a four-line tooltip.
 */
using GartaNo.Util;
using GartaNo.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Management;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows.Media.Media3D;

namespace BoxMegaGUI.Model
{
    public class ProcessInfoModel : ModelBase
    {
        private string _fullPath = string.Empty;
        private string _appPath = string.Empty;
        private string _appFileName = string.Empty;
        private string _hash = string.Empty;
        private string _desc = string.Empty;
        private string _tooltip = string.Empty;


        private ProcessInfoModel() { }
        /// <summary>
        /// The path is split before SetInfo runs, because the tooltip built there uses AppFileName
        /// and Path.
        /// </summary>
        public ProcessInfoModel(string fullPath, int pid)
        {
            FullPath = fullPath;
            Path = System.IO.Path.GetDirectoryName(fullPath);
            AppFileName = System.IO.Path.GetFileName(fullPath);
            SetInfo(pid);
        }
        /// <summary>
        /// Copies the path parts from the row model and uses its PID for the lookup; the session id
        /// is not carried over.
        /// </summary>
        public ProcessInfoModel(ProcessRowInfoModel model)
        {
            FullPath = model.FullPath;
            Path = model.Path;
            AppFileName = model.AppFileName;
            SetInfo(model.PID);
        }
        public string FullPath
        {
            get
            {
                return _fullPath;
            }
            private set
            {
                _fullPath = value;
                OnPropertyChanged("FullPath");
            }
        }

        public string Path
        {
            get
            {
                return _appPath;
            }
            private set
            {
                _appPath = value;
                OnPropertyChanged("Path");
            }
        }

        public string AppFileName
        {
            get
            {
                return _appFileName;
            }
            private set
            {
                _appFileName = value;
                OnPropertyChanged("AppFileName");
            }
        }

        public string Hash
        {
            get
            {
                return _hash;
            }
            private set
            {
                _hash = value;
                OnPropertyChanged("Hash");
            }
        }

        public string Desc
        {
            get
            {
                return _desc;
            }
            private set
            {
                _desc = value;
                OnPropertyChanged("Desc");
            }
        }

        public string Tooltip
        {
            get
            {
                return _tooltip;
            }
            private set
            {
                _tooltip = value;
                OnPropertyChanged("Tooltip");
            }
        }

        /// <summary>
        /// Fills Hash, Desc and Tooltip from the file and the running process; a failure in one
        /// step leaves that field empty without stopping the others.
        /// </summary>
        private void SetInfo(int pid)
        {
            try 
            {
                string strHash = string.Empty;
                // Hash is only set when the path is non-blank and HashFromFile reports success;
                // otherwise it stays empty.
                if(!string.IsNullOrWhiteSpace(FullPath) && NMCrypto.HashFromFile(FullPath, ref strHash))
                {
                    Hash = strHash;
                }

                // The process may already have exited, or its main module may be unreadable; then
                // Desc stays empty but the tooltip is still built.
                try
                {
                    var p = Process.GetProcessById(pid);
                    // Produces text of the form "[Vendor] Description" from the main module's
                    // version info.
                    var strDesc = $"[{p.MainModule.FileVersionInfo.CompanyName}] {p.MainModule.FileVersionInfo.FileDescription}";
                    Desc = strDesc;
                }
                catch (Exception) { }

                

                // Lines come in a fixed order: file name, directory, hash, description. An empty
                // value still leaves a blank line, and AppendLine adds a trailing newline.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(AppFileName);
                sb.AppendLine(Path);
                sb.AppendLine(Hash);
                sb.AppendLine(Desc);
                Tooltip = sb.ToString();
            }
            catch(Exception ex)
            {
                CyraVan.Exception(
                    $"Pid=[{pid}] App=[{FullPath}] Exception=[{ex.Message}]");
            }
            finally { }
        }
    }

    public class ProcessWatcherModel : ModelBase
    {
        /// <summary>
        /// Lower-cased file name of this program's own executable, used by AddProcess to hide
        /// itself from the list.
        /// </summary>
        public string MegaControllerName { get; private set; }
        public string MegaName { get; private set; }

        public ObservableCollection<ProcessInfoModel> ProcessItems
        {
            get { return _processItems; }
            set
            {
                _processItems = value;
                OnPropertyChanged("ProcessItems");
            }
        }

        public event EventHandler<NMEventArgs> OnDetect = null;
        public event EventHandler<NMEventArgs> OnChangeList = null;

        /// <summary>
        /// Serializes the check-then-add in AddProcess between the scan task and the watcher's
        /// event callbacks, so one path cannot be added twice.
        /// </summary>
        private object _CS = new object();
        ManagementEventWatcher _processStartWatcher = null;
        /// <summary>
        /// Keyed by lower-cased full path and kept in step with ProcessItems, so duplicate checks
        /// need no scan of the collection.
        /// </summary>
        Dictionary<string, ProcessInfoModel> _dicProcessItems = new Dictionary<string, ProcessInfoModel>();
        private ObservableCollection<ProcessInfoModel> _processItems = new ObservableCollection<ProcessInfoModel>();

        public ProcessWatcherModel()
        {
            MegaControllerName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName).ToLower();
            MegaName = "fbmegas.exe";
        }
        /// <summary>
        /// Stops the WMI watcher when the object is finalized.
        /// </summary>
        ~ProcessWatcherModel()
        {
            StopWatcer_ProcessExcute();
        }

        private void ClearProcess()
        {
            // Cleared on the UI thread, where AddProcess adds, and without _CS: a scan holding _CS
            // waits on the UI thread, so the UI thread must never take _CS itself or the two will
            // deadlock.
            Application.Current.Dispatcher.Invoke(() =>
            { _dicProcessItems.Clear(); ProcessItems.Clear(); });
            OnChangeList?.Invoke(this, new NMEventArgs());
        }
        
        private void AddProcess(ProcessRowInfoModel processInfo)
        {
            CyraVan.Debug("Enter");
            if (processInfo == null)
            {
                CyraVan.Debug("Leave - 1");
                return;
            }
            else if (string.IsNullOrWhiteSpace(processInfo.FullPath))
            {
                CyraVan.Debug("Leave - 2");
                return;
            }
            else
            {
                // The match is by file name only and ignores case, so any executable with either
                // name is skipped, whatever its folder.
                if (MegaControllerName.Equals(processInfo.AppFileName, StringComparison.OrdinalIgnoreCase)) return;
                if (MegaName.Equals(processInfo.AppFileName, StringComparison.OrdinalIgnoreCase)) return;

                lock (_CS)
                {
                    CyraVan.Debug($"lock enter");
                    // Lower-casing makes "C:\A\X.EXE" and "c:\a\x.exe" the same entry.
                    string key = processInfo.FullPath.ToLower();
                    if (!_dicProcessItems.ContainsKey(key))
                    {
                        CyraVan.Info($"Add to program list. {processInfo.FullPath}");

                        // The item is created on the UI thread because a DependencyObject belongs
                        // to the thread that creates it; this also means the file hashing in
                        // SetInfo runs on the UI thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var new_item = new ProcessInfoModel(processInfo.FullPath, processInfo.PID);
                            _dicProcessItems.Add(key, new_item);
                            ProcessItems.Add(new_item);
                        });
                        OnPropertyChanged("ProcessItems");
                        // Raised on the adding thread while _CS is still held, so handlers run
                        // inside the lock.
                        OnChangeList?.Invoke(this, new NMEventArgs());
                    }
                    CyraVan.Debug($"lock leave");
                }
                CyraVan.Debug("Leave - 3");
            }
        }

        /// <summary>
        /// Works on a snapshot of the processes taken at the start, and returns as soon as the
        /// watcher field is null. Processes whose main module cannot be read, such as protected
        /// system processes, throw and are logged and skipped. The 10 ms pause per process means
        /// 300 processes take at least 3 seconds.
        /// </summary>
        public void FindAllProcess()
        {
            Process[] procs = Process.GetProcesses();
            CyraVan.Info($"@@@@@@@@@ FindAllProcess Loop Start");
            foreach (Process proc in procs)
            {
                if (_processStartWatcher == null)
                    return;
                try
                {
                    string fullpath = proc.MainModule.FileName;
                    int pid = proc.Id;
                    int session = proc.SessionId;
                    ProcessRowInfoModel processInfo = new ProcessRowInfoModel(fullpath, pid, session);
                    AddProcess(processInfo);
                }
                catch (Exception ex)
                {
                    CyraVan.Exception($"<FindAllProcess>  Session=[{proc.SessionId}] App=[ {proc.ProcessName} <{proc.Id}> ]");
                }
                System.Threading.Thread.Sleep(10);
            }
            CyraVan.Info($"@@@@@@@@@ FindAllProcess Loop Stop");
        }

        public void StartWatcer_ProcessExcute()
        {
            // The list is cleared before the old watcher is stopped; stopping it this way does not
            // clear it again, because StopWatcer_ProcessExcute detaches the Stopped handler first.
            ClearProcess();

            if (_processStartWatcher != null)
            {
                StopWatcer_ProcessExcute();
            }
            CyraVan.Info("StartWatcer_ProcessExcute");
            try
            {
                _processStartWatcher = new ManagementEventWatcher();
                // WMI is asked for Win32_Process creation events with a 5 ms WITHIN polling
                // interval; the options timeout is 10 ms.
                WqlEventQuery query =
                    new WqlEventQuery("__InstanceCreationEvent", new TimeSpan(0, 0, 0, 0, 5), "TargetInstance isa \"Win32_Process\"");
                _processStartWatcher.Query = query;
                _processStartWatcher.EventArrived += new EventArrivedEventHandler(_processStartWatcher_EventArrived);
                _processStartWatcher.Options.Timeout = new TimeSpan(0, 0, 0, 0, 10);
                // If WMI stops the watcher on its own, the handler clears the list and drops the
                // watcher.
                _processStartWatcher.Stopped += new StoppedEventHandler(_processStartWatcher_Stopped);
                _processStartWatcher.Start();
                // The scan starts only after the watcher is running, so a process started during
                // the scan still arrives as an event; the path key removes the overlap.
                System.Threading.Tasks.Task.Run(() => 
                {
                    CyraVan.Info($"@@@@@@@@@ FindAllProcess Start");
                    FindAllProcess();
                    CyraVan.Info($"@@@@@@@@@ FindAllProcess Stop");
                });

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
            finally { }
        }
        private void _processStartWatcher_Stopped(object sender, StoppedEventArgs e)
        {
            ClearProcess();
            StopWatcer_ProcessExcute();
        }

        /// <summary>
        /// Reads the embedded Win32_Process from TargetInstance and returns silently on any missing
        /// part of the event.
        /// </summary>
        private void _processStartWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            string fullPath = string.Empty;

            ManagementBaseObject mb = e.NewEvent;
            if (e.NewEvent == null) return;
            if (e.NewEvent.Properties == null) return;
            if (e.NewEvent.Properties.Count <= 0) return;

            PropertyDataCollection pdc = e.NewEvent.Properties;
            try
            {
                PropertyData pdDiskName = pdc["TargetInstance"];
                if (pdDiskName == null) return;
                var mboInst = (pdDiskName.Value) as ManagementBaseObject;
                if (mboInst == null) return;
                PropertyDataCollection instInfo = mboInst.Properties;
                if (instInfo == null) return;
                if (instInfo.Count <= 0) return;

                PropertyData Caption = instInfo["Caption"];
                PropertyData pid = instInfo["ProcessId"];
                PropertyData session_id = instInfo["SessionId"];
                // Caption, ProcessId and SessionId are assumed present; a missing one throws at
                // .Value, and the outer catch logs it.
                CyraVan.Info($"## Detected AppName. Session=[{session_id.Value}] App=[ {Caption.Value} <{pid.Value}> ]");

                PropertyData CreationDate = instInfo["CreationDate"];
                PropertyData TerminationDate = instInfo["TerminationDate"];
                PropertyData ExecutablePath = instInfo["ExecutablePath"];
                fullPath = ExecutablePath.Value as string;
                // ExecutablePath can come back empty, so the path is looked up through the pid's
                // main module instead; if that fails, the event is dropped.
                if(string.IsNullOrWhiteSpace(fullPath) && pid != null)
                {
                    // ExecutablePath가 null일 경우
                    // Pid로 찾지 못하면 종료
                    try
                    {
                        // WMI gives ProcessId as a boxed uint32, so it must be unboxed as uint
                        // before the cast to int; a direct (int) unbox would throw
                        // InvalidCastException.
                        Process proc = Process.GetProcessById((int)((uint)pid.Value));
                        if(proc.MainModule != null)
                        {
                            if (string.IsNullOrWhiteSpace(proc.MainModule.FileName)) return;

                            fullPath = proc.MainModule.FileName;
                            if (string.IsNullOrWhiteSpace(fullPath)) return;
                        }
                        else { return; }
                    }
                    catch(Exception ex2)
                    {
                        CyraVan.Exception($"@@@ <ProcessStartWatcher_EventArrived> Session=[{session_id.Value}] App=[ {Caption.Value} <{pid.Value}> ], Reason=[ {ex2.Message} ]");
                        return;
                    }
                }

                // SessionId is unboxed the same way, as uint first and then cast to int.
                ProcessRowInfoModel processInfo = new ProcessRowInfoModel(fullPath, (int)((uint)pid.Value), (int)((uint)session_id.Value));
                try
                {
                    CyraVan.Info($"## Detected program execution. {fullPath}");
                    AddProcess(processInfo);
                }
                catch (Exception ex)
                {
                    CyraVan.Exception($"## {fullPath}. Exception={ex.Message}");
                }
                finally
                {

                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
            finally { }
        }

        /// <summary>
        /// Stopped is detached before Stop, so a deliberate stop does not run the handler that
        /// would clear the list and call back here. Nulling the field also ends a running
        /// FindAllProcess at its next process.
        /// </summary>
        public void StopWatcer_ProcessExcute()
        {
            if (_processStartWatcher != null)
            {
                CyraVan.Info("StopWatcer_ProcessExcute");
                _processStartWatcher.Stopped -= _processStartWatcher_Stopped;
                _processStartWatcher.Stop();
                _processStartWatcher.EventArrived -= _processStartWatcher_EventArrived;
                _processStartWatcher = null;
            }
        }
    }
}
