/*
 * Writes the program's text log through System.Diagnostics.Trace and carries single log entries to
 * event subscribers. CyraVan keeps all settings in static properties: Init picks the minimum
 * level, builds a dated file name from the company, product and sub-module parts, opens that file
 * as the only Trace listener and writes a start line. Every level helper such as Info or Error
 * calls Log, which drops entries below the minimum level, formats the rest and writes them to
 * Trace. Quit and LogEnd delete expired files and write a closing line. CyraVanEventModel and
 * CyraVanEventArgs carry one entry to handlers of GartaNoCommon.OnLogEvent.
 */
#region using

using GartaNo.Model;

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

#endregion

namespace GartaNo.Util
{
    /// <summary>
    /// Event payload carried by CyraVanEventArgs; property changes go through NMModelBase and so may
    /// be marshalled to the UI thread.
    /// </summary>
    public class CyraVanEventModel : NMModelBase
    {
        /// <summary>
        /// 로그 이벤트 타입
        /// </summary>
        public enum LogEventType
        {
            /// <summary>
            /// 응용프로그램 이벤트
            /// </summary>
            None
        }


        #region Property
        public DateTime Time { get; private set; }
        public string LogText { get; private set; }
        /// <summary>
        /// Formats the clock at the moment it is read, so it can differ from Time, which is fixed
        /// when the object is built.
        /// </summary>
        public string LogTime 
        {
            get 
            {
                return NMConvertDateTime.NowMillisecondToString(); 
            }
        }
        public LogEventType EventType { get; private set; }
        public object Data { get; private set; }
        public LogLevel Level { get; private set; }
        /// <summary>
        /// The caller fields are kept as strings, so the line number is stored as its decimal text.
        /// </summary>
        public string Caller_MemberName { get; set; }
        public string Caller_LineNumber { get; set; }
        public string Caller_FilePath { get; set; }
        #endregion

        #region .ctor
        /// <summary>
        /// Every other constructor chains here first, so Time is always the construction moment and
        /// the caller fields start as empty strings rather than null.
        /// </summary>
        public CyraVanEventModel()
        {
            //컬럼 초기화
            Time = DateTime.Now;
            LogText = string.Empty;
            Level = LogLevel.Notused;
            Data = null;

            Level = LogLevel.Notused;
            Caller_MemberName = string.Empty;
            Caller_LineNumber = string.Empty;
            Caller_FilePath = string.Empty;
        }
        public CyraVanEventModel(LogLevel logLevel)
            :this()
        {
            this.Level = logLevel;
        }
        public CyraVanEventModel(LogLevel logLevel, string log)
            : this()
        {
            this.Level = logLevel;
            LogText = log;
            Data = null;
            EventType = LogEventType.None;
        }
        /// <summary>
        /// Caller attributes fill memberName, lineNumber and filePath from the calling site, unless
        /// the caller passes them, as GartaNoCommon.Fire_LogEvent does to keep the original site.
        /// </summary>
        public CyraVanEventModel(LogLevel logLevel, string log, object data = null, LogEventType type = LogEventType.None, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "") 
            : this()
        {
            Level = logLevel;
            LogText = log;
            Data = data;
            EventType = type;
            // If this block throws, the entry is still built with the level, text and data already
            // set, and the error goes out as a separate log event.
            try
            {
                Caller_MemberName = memberName;
                Caller_LineNumber = lineNumber.ToString();
                Caller_FilePath = filePath;
            }
            catch (Exception ex)
            {
                var str_Exception = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, str_Exception);
            }
        }
        #endregion
    }

    /// <summary>
    /// NMModel 로그 이벤트
    /// </summary>
    public class CyraVanEventArgs : EventArgs
    {
        /// <summary>
        /// 데이터
        /// </summary>
        public CyraVanEventModel LogData { get; set; }

        public CyraVanEventArgs(CyraVanEventModel obj)
        {
            LogData = obj;
        }

        /// <summary>
        /// Only the level and text reach the model, through the two-argument constructor, so
        /// EventType, Data and the caller fields keep the values set by the parameterless
        /// constructor.
        /// </summary>
        public CyraVanEventArgs(LogLevel logLevel, string log, object data = null, CyraVanEventModel.LogEventType type = CyraVanEventModel.LogEventType.None, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogData = new CyraVanEventModel(logLevel, log);
        }
    }


    /// <summary>
    /// GartaNo Log
    /// </summary>
    public static class CyraVan
    {
        /// <summary>
        /// True only when the last Init call opened the log file and attached it to Trace.
        /// </summary>
        public static bool IsInit { get; private set; }

        /// <summary>
        /// Set by Init; both the file name date and the expiry cutoff in ClearLogFiles are counted
        /// from this moment, not from the current time.
        /// </summary>
        private static DateTime LogCreateTime { get; set; }
        private static string CompanyName { get; set; }
        private static string ProductName { get; set; }
        private static String SubModule { get; set; }
        private static string LogFileTitle { get; set; }
        private static string LogFileName { get; set; }
        private static int Log_Storage_Period { get; set; }
        private static string LogPath { get; set; }
        private static string LogFileFullPath { get; set; }

        private static EventLog LogEvent { get; set; }

        private static TextWriterTraceListener ConsolListeners { get; set; }
        private static TextWriterTraceListener FileListeners { get; set; }
        private static EventLogTraceListener EventListeners { get; set; }
        private static string LogTitle { get; set; }
        private static Boolean IsEventLog { get; set; }
        /// <summary>
        /// Minimum level to write; Notused turns off all output in Log.
        /// </summary>
        private static LogLevel LogLevel { get; set; }

        /// <summary>
        /// Sets empty name parts so the Trim calls in Init and ClearLogFiles do not fail before
        /// Init has run, and a default retention of 7 days.
        /// </summary>
        static CyraVan()
        {
            CompanyName = "";
            ProductName = "";
            SubModule = "";
            LogFileTitle = "";
            LogFileName = "";
            Log_Storage_Period = 7;

            SubModule = "";
            LogCreateTime = DateTime.Now;
        }

        /// <summary>
        /// Deletes expired files first, then writes the end line, so the end line goes to the file
        /// that is still open.
        /// </summary>
        public static void Quit()
        {
            //로그 기록
            ClearLogFiles(Log_Storage_Period);
            Info(string.Format("--------------------- LOG END - {0} --------------------- ", LogTitle));            
        }

        /// <summary>
        /// 로그 레벨 설정
        /// </summary>
        public static void SetLogLevel(bool isUsingLog, string level)
        {
            // A null level string with isUsingLog true fails in ToUpper; Init avoids this by
            // passing false for null or blank input.
            if (isUsingLog == false)
                LogLevel = LogLevel.Notused;
            else
            {
                // Matching ignores case, so "info", "Info" and "INFO" all give LogLevel.Info.
                switch (level.ToUpper())
                {
                    case "TRACE":
                        LogLevel = LogLevel.Trace;
                        break;
                    case "DEBUG":
                        LogLevel = LogLevel.Debug;
                        break;

                    case "INFO":
                        LogLevel = LogLevel.Info;
                        break;

                    // The accepted text for the warning level is exactly "WARNNING", spelled as
                    // here.
                    case "WARNNING":
                        LogLevel = LogLevel.Warn;
                        break;

                    case "ERROR":
                        LogLevel = LogLevel.Err;
                        break;

                    case "EXCEPTION":
                        LogLevel = LogLevel.Exception;
                        break;

                    case "CRITICAL":
                        LogLevel = LogLevel.Critical;
                        break;
                    // Any unknown text, such as "verbose", turns logging off rather than failing.
                    default:
                        LogLevel = LogLevel.Notused;
                        break;
                }
            }
        }

        /// <summary>
        /// Re-running Init replaces the earlier configuration; it returns false, and sets IsInit to
        /// false, if anything fails, including a null name part, since Trim is called on each part.
        /// </summary>
        public static bool Init(string companyName = "Eldadex", string productName = "", String subModule = "", string filePath = @"c:\Log", string level = "info", int log_Storage_Period = 7)
        {
            bool flag = false;

            try
            {
                //로그 보관기간
                Log_Storage_Period = log_Storage_Period;

                //로그 레벨 설정
                SetLogLevel(!string.IsNullOrWhiteSpace(level), level);

                //트레이스 로그 설정
                System.Diagnostics.Trace.Listeners.Clear();

                //리스너 초기화
                if (ConsolListeners != null)
                {
                    // Trace.Listeners was just cleared, so the old listeners are closed and
                    // disposed here to release their writers and the file handle before a new file
                    // is opened.
                    ConsolListeners.Close();
                    ConsolListeners.Dispose();
                    ConsolListeners = null;
                }
                if (FileListeners != null)
                {
                    FileListeners.Close();
                    FileListeners.Dispose();
                    FileListeners = null;
                }
                if (EventListeners != null)
                {
                    EventListeners.Close();
                    EventListeners.Dispose();
                    EventListeners = null;
                }

                //로그 큰 Title
                CompanyName = companyName;
                // ProductName and SubModule must not be null either; their Trim calls below would
                // throw and end Init with false.
                ProductName = productName;
                SubModule = subModule;

                // Name parts are joined with "_" and empty or blank parts skipped, e.g. ("A", "",
                // "C") gives "A_C".
                StringBuilder sb = new StringBuilder();

                // Name parts are joined with "_" and empty parts skipped, e.g. ("Eldadex", "",
                // "Up") gives "Eldadex_Up".
                if (!String.IsNullOrWhiteSpace(CompanyName.Trim()))
                {
                    sb.Append(CompanyName);
                }
                if (!String.IsNullOrWhiteSpace(ProductName.Trim()))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append("_");
                    }

                    sb.Append(ProductName);
                }

                if (!String.IsNullOrWhiteSpace(SubModule.Trim()))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append("_");
                    }

                    sb.Append(SubModule);
                }

                // LogFileTitle is also used by ClearLogFiles to build the expiry name for
                // comparison.
                LogFileTitle = string.Format("{0}", sb.ToString());

                //날자가 변경되었는지 확인한다.
                LogCreateTime = DateTime.Now;
                // File name carries the date at Init, e.g. Eldadex_Up_20240305.log; the date does
                // not roll over until Init runs again.
                LogFileName = string.Format("{0}_{1:D4}{2:D2}{3:D2}.log", LogFileTitle, LogCreateTime.Year, LogCreateTime.Month, LogCreateTime.Day);

                //Windows LogFile 저장위치
                LogPath = filePath;
                // A trailing backslash is not doubled: "c:\Log\" and "c:\Log" both lead to the
                // same full path.
                if (LogPath.EndsWith("\\"))
                {
                    LogFileFullPath = LogPath + LogFileName;
                }
                else
                {
                    LogFileFullPath = string.Format(@"{0}\{1}", LogPath, LogFileName);
                }

                //로그 디렉토리 생성
                if (Directory.Exists(LogPath) == false)
                {
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(LogPath);
                }


                //파일 로그 생성
                try
                {
                    // An existing file for the same day is appended to, so restarts on one day
                    // share one file.
                    if (File.Exists(LogFileFullPath))
                    {
                        FileListeners = new TextWriterTraceListener(File.AppendText(LogFileFullPath));
                    }
                    else
                    {
                        FileListeners = new TextWriterTraceListener(File.CreateText(LogFileFullPath));
                    }

                    // After the Clear above, this file listener is the only Trace listener, so all
                    // Log output goes only to this file.
                    System.Diagnostics.Trace.Listeners.Add(FileListeners);
                    flag = true;
                }
                catch (Exception ex)
                {
                    // Without an attached listener, this error call reaches no file; the method
                    // goes on and returns false.
                    flag = false;
                    Exception(string.Format("{0}", ex.ToString()));
                }

                // AutoFlush makes each Trace write reach the file at once, so lines are not lost
                // if the process ends without LogEnd.
                System.Diagnostics.Trace.AutoFlush = true;

                //로그 시작
                System.Diagnostics.Trace.WriteLine("");
                // The blank lines and start marker are written only when logging is enabled, to
                // separate this run from earlier runs in a shared daily file.
                if (LogLevel != LogLevel.Notused)
                {
                    System.Diagnostics.Trace.WriteLine("");
                    System.Diagnostics.Trace.WriteLine("");
                    System.Diagnostics.Trace.WriteLine("");
                    System.Diagnostics.Trace.WriteLine("");
                    System.Diagnostics.Trace.Flush();
                    // Goes through Log, so the start line is dropped if the chosen minimum level
                    // is above Info.
                    Log(LogLevel.Info, string.Format("--------------------- LOG START - {0} --------------------- ", LogTitle));
                }
            }
            catch (Exception)
            {
                flag = false;
            }

            // IsInit is set on every path, so a failed second Init clears an earlier success.
            IsInit = flag;
            return IsInit;
        }

        /// <summary>
        /// Runs Quit and then writes four blank lines; the file listener stays attached afterwards.
        /// </summary>
        public static void LogEnd()
        {
            //로그 기록
            Quit();

            System.Diagnostics.Trace.WriteLine("");
            System.Diagnostics.Trace.WriteLine("");
            System.Diagnostics.Trace.WriteLine("");
            System.Diagnostics.Trace.WriteLine("");
            System.Diagnostics.Trace.Flush();
        }

        /// <summary>
        /// Needs Init to have set LogPath; with no Init, Directory.GetFiles gets a null path and
        /// throws out of this method.
        /// </summary>
        public static void ClearLogFiles(int logExpireDay = 7)
        {
            StringBuilder sb = new StringBuilder();

            if (!String.IsNullOrWhiteSpace(CompanyName.Trim()))
            {
                sb.Append(CompanyName);
            }
            if (!String.IsNullOrWhiteSpace(ProductName.Trim()))
            {
                if(sb.Length > 0)
                {
                    sb.Append("_");
                }

                sb.Append(ProductName);
            }
            if (!String.IsNullOrWhiteSpace(SubModule.Trim()))
            {
                if (sb.Length > 0)
                {
                    sb.Append("_");
                }

                sb.Append(SubModule);
            }

            // The prefix match also catches files of other titles that start with the same text,
            // e.g. "Eldadex*.log" matches "Eldadex_Up_20240305.log".
            string search_FileName = string.Format("{0}*.log", sb.ToString());

            // The retention period is made negative to move the cutoff back, e.g. 7 gives a cutoff
            // 7 days before LogCreateTime.
            int log_clearDay = logExpireDay * (-1);
            DateTime del_ExpireDay = LogCreateTime.AddDays(log_clearDay);
            // Name the file would have on the cutoff date; names of the same length sort by date,
            // since the date is written as fixed-width yyyyMMdd.
            string str_todayFile = string.Format("{0}_{1:D4}{2:D2}{3:D2}.log", LogFileTitle, del_ExpireDay.Year, del_ExpireDay.Month, del_ExpireDay.Day);

            // The pattern is the joined title plus "*.log", so any .log file whose name starts
            // with the title is a candidate, in the top folder only.
            string[] strLogFileNames = Directory.GetFiles(LogPath, search_FileName, SearchOption.TopDirectoryOnly);
            foreach (string strLogFileName in strLogFileNames)
            {
                // Each file is handled on its own; an error on one, such as a locked file, skips
                // it and the loop goes on.
                try
                {
                    // 생성시간으로 삭제
                    if (File.GetCreationTime(strLogFileName) <= del_ExpireDay)
                    {
                        // First rule: the file's creation time is on or before the cutoff.
                        File.Delete(strLogFileName);
                    }
                    // 만료일 이전 날짜 파일 지우기
                    else if (Path.GetFileName(strLogFileName).Length == str_todayFile.Length
                        && string.Compare(Path.GetFileName(strLogFileName), str_todayFile, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        // Second rule: same name length and an earlier name, e.g. with title "A_C"
                        // and cutoff name "A_C_20200110.log", "A_C_20200103.log" sorts lower and
                        // is deleted even if its creation time is recent.
                        File.Delete(strLogFileName);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Enter/Leave markers passed to Trace2 at the start and end of a method.
        /// </summary>
        public static class TraceLevel
        {
            public const string Enter = Const.NMConsts.Enter;
            public const string Leave = Const.NMConsts.Leave;
        }

        /// <summary>
        /// Log Text (O)
        /// </summary>
        public static void Trace(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            // Trace and Trace2 both log at Trace level; Trace2 can also be called with no message.
            Log(LogLevel.Trace, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Log Text (O)
        /// </summary>
        public static void Trace2(string logMsg = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Trace, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Log Text (O)
        /// </summary>
        public static void Debug(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Debug, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Log Text (O)
        /// </summary>
        public static void Info(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Info, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Log Text (O)
        /// </summary>
        public static void Warrning(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Warn, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Log Text (O)
        /// </summary>
        public static void Error(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Err, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Log Text (O)
        /// </summary>
        public static void Critical(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Critical, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Log Text (O)
        /// </summary>
        public static void Exception(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Exception, NMConvertDateTime.NowMillisecondToString(), logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Stamps the entry with the current time to milliseconds and hands it to the full
        /// overload.
        /// </summary>
        public static void Log(LogLevel level, string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            Log(level, NMConvertDateTime.NowMillisecondToString(), logMsg, memberName, lineNumber, filePath);
        }


        /// <summary>
        /// The time argument is written as given, so a caller can pass any text as the timestamp.
        /// </summary>
        public static void Log(LogLevel level, string time, string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            try
            {
                // Nothing is written while logging is off, whatever the entry's level.
                if (LogLevel == LogLevel.Notused)
                    return;

                // Filtering uses the numeric order of the LogLevel values: an entry is written
                // when its level compares equal to or above the minimum.
                string str_Return = string.Empty;
                // 로그 레벨보다 높은 것만 로그
                if (level >= LogLevel)
                {
                    // TRACE 로그 만 추가정보 기록
                    if (LogLevel == 0 || LogLevel == LogLevel.Trace)
                    {
                        // With a minimum of zero or Trace, every line also carries member, file
                        // path and line, as "[time] <Level> [member] path(line) message".
                        str_Return = string.Format("[{0}] <{1,-5}> [{3}] {5}({4}) {2}", time, level, logMsg, memberName, lineNumber, filePath);
                    }
                    else if (level == LogLevel.Exception)
                        str_Return = string.Format("[{0}] <{1,-5}> [{3}]({4})> {2}", time, level, logMsg, memberName, lineNumber);
                    else
                    {
                        // Other levels give "[time] <Level> message"; {1,-5} pads short names to
                        // five characters, e.g. "Info ", and leaves longer names such as
                        // "Exception" whole.
                        str_Return = string.Format("[{0}] <{1,-5}> {2}", time, level, logMsg);                        
                    }

                    // Flush is called even with AutoFlush on; if Init never attached a listener,
                    // the line is written nowhere.
                    System.Diagnostics.Trace.WriteLine(str_Return);
                    System.Diagnostics.Trace.Flush();
                }
            }
            catch (Exception)
            {
                // 예외 발생 시, 처리 할 수 있는 것이 없다.
            }
        }

    }

}
