/*
 * Writes leveled log lines to a dated file under the ProgramData log folder. LogHelper holds a
 * minimum level in UsingLogLevel, which SetLogLevel sets from a string. Each Log_* wrapper
 * forwards to LogWrite with its fixed level. LogWrite drops entries below that minimum, then
 * formats a line with a timestamp from GetDateTime, the level and the caller location. It appends
 * the line to the file of the current day and swallows any I/O failure.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace BoxShellExtension.Ctrl
{
    public class LogHelper
    {
        /// <summary>
        /// Levels are ordered by value from Trace (0) to Critical (6), and LogWrite filters by
        /// comparing these values, so the member order sets the severity order.
        /// </summary>
        public enum LogType
        {
            Trace = 0,
            Debug,
            Info,
            Warnning,
            Error,
            Exception,
            Critical,
        }

        /// <summary>
        /// Left unset, this stays at the enum default Trace, so every entry is written until
        /// SetLogLevel is called.
        /// </summary>
        public LogType UsingLogLevel { get; set; }

        /// <summary>
        /// Matching ignores case because of ToUpper, and any unrecognized string falls back to
        /// Info. A null level throws a NullReferenceException from the ToUpper call.
        /// </summary>
        public void SetLogLevel(string level)
        {
            switch (level.ToUpper())
            {
                case "TRACE":
                    UsingLogLevel = LogHelper.LogType.Trace;
                    break;
                case "DEBUG":
                    UsingLogLevel = LogHelper.LogType.Debug;
                    break;
                case "INFO":
                    UsingLogLevel = LogHelper.LogType.Info;
                    break;
                case "WARNNING":
                    UsingLogLevel = LogHelper.LogType.Warnning;
                    break;
                case "ERROR":
                    UsingLogLevel = LogHelper.LogType.Error;
                    break;
                case "EXCEPTION":
                    UsingLogLevel = LogHelper.LogType.Exception;
                    break;
                case "CRITICAL":
                    UsingLogLevel = LogHelper.LogType.Critical;
                    break;
                default:
                    UsingLogLevel = LogHelper.LogType.Info;
                    break;
            }
            
        }
        /// <summary>
        /// The caller-info defaults are filled in at the call site of this wrapper and passed along
        /// unchanged, so LogWrite records the original caller rather than this method.
        /// </summary>
        public void Log_Trace(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Trace, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Debug(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Debug, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Info(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Info, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Warnning(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Warnning, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Error(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Error, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Exception(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Exception, logMsg, memberName, lineNumber, filePath);
        }
        public void Log_Critical(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Critical, logMsg, memberName, lineNumber, filePath);
        }
        /// <summary>
        /// Called directly, the caller-info attributes here capture the direct caller, as in
        /// RegstrEditHelper, which passes only the level and message.
        /// </summary>
        public void LogWrite(LogType logType, string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            // Entries less severe than the minimum are skipped. For example, with UsingLogLevel
            // Info (2), a Debug (1) entry returns here and an Error (4) entry is written.
            if(UsingLogLevel > logType)
            {
                return;
            }

            string LOG_FOLDER = @"%PROGRAMDATA%";

            String logFormat = "";
            String FullLogPath = Environment.ExpandEnvironmentVariables(LOG_FOLDER) + @"\Namusoft\Logs";
            // The date is appended to the file name, so each day starts a new file, and a date
            // change between calls switches files.
            String FullLogFileName = Environment.ExpandEnvironmentVariables(LOG_FOLDER) + @"\Namusoft\Logs\BoxShellExtension" + DateTime.Today.ToString("yyyMMdd") + ".log";

            DirectoryInfo di = new DirectoryInfo(FullLogPath);
            FileInfo fi = new FileInfo(FullLogFileName);

            try
            {
                if(di.Exists == false)
                    Directory.CreateDirectory(FullLogPath);

                String LogType = logType.ToString();
                // A Debug or Trace minimum, or an Exception entry, keeps the full source path; all
                // other cases keep only the file name. The {1,-5} field left-aligns the level name
                // in at least five characters.
                if (UsingLogLevel == LogHelper.LogType.Debug ||
                    UsingLogLevel == LogHelper.LogType.Trace ||
                    logType == LogHelper.LogType.Exception)
                {
                    logFormat = string.Format("[{0}] : <{1,-5}> [{2}-{3}({4})] - {5}", GetDateTime(), LogType, memberName, filePath, lineNumber, logMsg);
                }
                else
                {
                    logFormat = string.Format("[{0}] : <{1,-5}> [{2}-{3}({4})] - {5}", GetDateTime(), LogType, memberName, Path.GetFileName(filePath), lineNumber, logMsg);
                }
                // Both branches create the file if needed. Because fi was built before the
                // directory check, Exists reflects the state at the start of this call.
                if (!fi.Exists)
                {
                    using (var sw = new StreamWriter(FullLogFileName))
                    {
                        sw.WriteLine(logFormat);
                        sw.Close();
                    }
                }
                else
                {
                    using (var sw = File.AppendText(FullLogFileName))
                    {
                        sw.WriteLine(logFormat);
                        sw.Close();
                    }
                }
                return;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// The timestamp is the current-culture text of local time plus the milliseconds padded to
        /// three digits, for example 7 ms becomes ":007".
        /// </summary>
        public string GetDateTime()
        {
            DateTime dt = System.DateTime.Now;
            return dt.ToString() + ":" + dt.Millisecond.ToString("000");
        }
    }
}
