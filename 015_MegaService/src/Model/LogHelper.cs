/*
 * Writes leveled, one-line text entries to a daily log file under the expanded %PROGRAMDATA%
 * folder. A threshold is set through SetLogLevel or UsingLogLevel. Each Log_ wrapper passes its
 * fixed level, plus the compiler-filled caller member, line and file path, to LogWrite. LogWrite
 * drops entries below the threshold, stamps the line with GetDateTime, and creates or appends to
 * the file. Write errors are printed to the console and never reach the caller.
 */
namespace MegaService.Model
{
    using System; 
    using System.Diagnostics; 
    using System.IO; 
    using System.Runtime.CompilerServices; 
 
    public class LogHelper
    {

        /// <summary>
        /// Levels are ordered by value and LogWrite compares them numerically, so a higher number
        /// is more severe. Warnning is the exact spelling SetLogLevel matches.
        /// </summary>
        public enum LogType
        {
            Trace = 0,
            Debug = 1,
            Info = 2,
            Warnning = 3,
            Error = 4,
            Exception = 5,
            Critical = 6,
        }
 
        public void SetLogLevel(string level)
        {
            // Matching ignores case through ToUpper, and any unrecognized text falls back to Info.
            // A null level throws before any case is checked.
            switch (level.ToUpper())
            {
                case "TRACE":
                    this.UsingLogLevel = LogType.Trace;
                    break;
                case "DEBUG":
                    this.UsingLogLevel = LogType.Debug;
                    break;
                case "INFO":
                    this.UsingLogLevel = LogType.Info;
                    break;
                case "WARNNING":
                    this.UsingLogLevel = LogType.Warnning;
                    break;
                case "ERROR":
                    this.UsingLogLevel = LogType.Error;
                    break;
                case "EXCEPTION":
                    this.UsingLogLevel = LogType.Exception;
                    break;
                case "CRITICAL":
                    this.UsingLogLevel = LogType.Critical;
                    break;
                default:
                    this.UsingLogLevel = LogType.Info;
                    break;
            }
        }

        //using log type
        public LogType UsingLogLevel { get; set; }

        /// <summary>
        /// Each wrapper only fixes the level. Callers should leave the attributed parameters unset
        /// so the compiler supplies the calling member, line and source path.
        /// </summary>
        public void Log_Trace(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogType.Trace, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Debug(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogType.Debug, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Info(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogType.Info, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Warnning(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogType.Warnning, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Error(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogType.Error, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Exception(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogType.Exception, logMsg, memberName, lineNumber, filePath);
        }

        public void Log_Critical(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogType.Critical, logMsg, memberName, lineNumber, filePath);
        }

        public void LogWrite(LogType logType, string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            // Entries less severe than the threshold are dropped. With Info (2) set, a Debug (1)
            // call returns here while Error (4) is written. Before any level is set the threshold
            // is Trace, the enum default, so everything is written.
            if (this.UsingLogLevel > logType)
            {
                return;
            }
            
            string folder= "%PROGRAMDATA%";
            // The file name is rebuilt from today's date on every call, so entries move to a new
            // file once the date changes.
            string logDir = Environment.ExpandEnvironmentVariables(folder)+ @"\Namusoft\FilingBox Mega";
            string logName = Environment.ExpandEnvironmentVariables(folder) + @"\Namusoft\FilingBox Mega\MegaService" + DateTime.Today.ToString("yyyMMdd") + ".log";

            DirectoryInfo di = new DirectoryInfo(logDir);
            FileInfo fi = new FileInfo(logName);
            try
            {
                // 폴더가 존재하지 않는 경우
                if (!di.Exists)
                {
                    Directory.CreateDirectory(logDir);
                }
                
                string sType = logType.ToString();
                string str = string.Empty;
                // Trace or Debug thresholds, and any Exception entry, keep the full source path;
                // otherwise only the file name is logged. {1,-5} pads the level name to five
                // characters, so Info becomes "Info ", and longer names are not cut.
                if (this.UsingLogLevel == LogType.Debug || this.UsingLogLevel == LogType.Trace || logType == LogType.Exception)
                {
                    str = string.Format("[{0}] : <{1,-5}> [{2}-{3}({4})] - {5}", this.GetDateTime(), sType, memberName, filePath, lineNumber, logMsg);
                }
                else
                {
                    str = string.Format("[{0}] : <{1,-5}> [{2}-{3}({4})] - {5}", this.GetDateTime(), sType, memberName, Path.GetFileName(filePath), lineNumber, logMsg);
                }

                // A new StreamWriter is used only when the file is absent, because it would
                // overwrite an existing one. AppendText adds to the end otherwise.
                if (!fi.Exists)
                {
                    using (StreamWriter stream = new StreamWriter(logName))
                    {
                        stream.WriteLine(str);
                        stream.Close();
                    }
                }
                else
                {
                    using (StreamWriter stream = File.AppendText(logName))
                    {
                        stream.WriteLine(str);
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // A locked file or missing permission is printed here and swallowed, so the entry
                // is lost but the caller continues.
                Console.WriteLine(ex.ToString());
            }
        }

        public string GetDateTime()
        {
            DateTime now = DateTime.Now;
            // Milliseconds follow a colon, zero-padded to three digits, so 7 ms ends the stamp
            // with :007.
            return now.ToString("yyyy-MM-dd HH:mm:ss") + ":" + now.Millisecond.ToString("000");
        }
    }
}
