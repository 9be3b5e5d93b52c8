/*
 * Holds a snapshot of one process: its pid, session id and executable path, with the path split
 * into a directory and a file name. The public constructor sets PID and SessionID first and then
 * derives the path parts. An exception along the way is logged, and the remaining fields keep
 * their defaults. Every setter is private and raises PropertyChanged. CreateTime and TerminateTime
 * both start at the current UTC time, and nothing in this file assigns them afterwards.
 */
using GartaNo.Util;
using System;
using System.IO;

namespace BoxMegaGUI.Model
{
    public class ProcessRowInfoModel : ModelBase
    {
        /// <summary>
        /// -1 marks an id that was never assigned; it remains only when construction stops before
        /// the id is set.
        /// </summary>
        private int _pid = -1;
        private int _sessionid = -1;
        private string _fullPath = string.Empty;
        private string _appPath = string.Empty;
        private string _appFileName = string.Empty;
        private DateTime _CreateTime = DateTime.UtcNow;
        private DateTime _TerminateTime = DateTime.UtcNow;


        /// <summary>
        /// Private, so outside code can only build an instance from a path, pid and session.
        /// </summary>
        private ProcessRowInfoModel() { }
        public ProcessRowInfoModel(string excutePath, int pid, int session_id)
        {
            try
            {
                PID = pid;
                SessionID = session_id;
                // Runs after the ids, so an exception while splitting the path still leaves PID
                // and SessionID set.
                setExcutePath(excutePath);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
            finally { }
        }

        public int PID
        {
            get
            {
                return _pid;
            }
            private set
            {
                _pid = value;
                OnPropertyChanged("PID");
            }
        }        
        public int SessionID
        {
            get
            {
                return _sessionid;
            }
            private set
            {
                _sessionid = value;
                OnPropertyChanged("SessionID");
            }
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

        public DateTime CreateTime
        {
            get
            {
                return _CreateTime;
            }
            private set
            {
                _CreateTime = value;
                OnPropertyChanged("CreateTime");
            }
        }

        public DateTime TerminateTime
        {
            get
            {
                return _TerminateTime;
            }
            private set
            {
                _TerminateTime = value;
                OnPropertyChanged("TerminateTime");
            }
        }

        /// <summary>
        /// FullPath is set before the split, so it survives if a split call throws. For example,
        /// "C:\Apps\tool.exe" gives Path "C:\Apps" and AppFileName "tool.exe".
        /// </summary>
        private void setExcutePath(string excutePath)
        {
            FullPath = excutePath;
            Path = System.IO.Path.GetDirectoryName(excutePath);
            AppFileName = System.IO.Path.GetFileName(excutePath);
        }
    }
}
