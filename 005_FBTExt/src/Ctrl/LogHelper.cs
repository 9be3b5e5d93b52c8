using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace FBTExt.Ctrl
{
    public class LogHelper
    {
        /// <summary>
        /// 호출하는 곳에서 로그레벨을 설정해 주면 이를 쫓아가고, 설정해주지 않으면 INFO 레벨로 됨.
        /// </summary>
        /// <param name="level">문자열 로그레벨</param>
        public void SetLogLevel(string level)
        {
            // Matching is case-insensitive, and any unknown name falls back to Info. The level
            // name "WARNNING" must be spelled as in LogType to match. A null level throws here.
            switch (level.ToUpper())
            {
                case "TRACE":
                    this.UsingLogLevel = LogHelper.LogType.Trace;
                    break;
                case "DEBUG":
                    this.UsingLogLevel = LogHelper.LogType.Debug;
                    break;
                case "INFO":
                    this.UsingLogLevel = LogHelper.LogType.Info;
                    break;
                case "WARNNING":
                    this.UsingLogLevel = LogHelper.LogType.Warnning;
                    break;
                case "ERROR":
                    this.UsingLogLevel = LogHelper.LogType.Error;
                    break;
                case "EXCEPTION":
                    this.UsingLogLevel = LogHelper.LogType.Exception;
                    break;
                case "CRITICAL":
                    this.UsingLogLevel = LogHelper.LogType.Critical;
                    break;
                default:
                    this.UsingLogLevel = LogHelper.LogType.Info;
                    break;
            }
        }

        /// <summary>
        /// Defaults to Trace, the first enum member, until SetLogLevel is called, so every message
        /// is written until then.
        /// </summary>
        public LogType UsingLogLevel { get; set; }

        /// <summary>
        /// Trace 로그 출력
        /// </summary>
        /// <param name="logMsg">로그 메시지</param>
        /// <param name="memberName">Caller의 메소드명(Automatic로 들어온다.</param>
        /// <param name="lineNumber">Caller의 소스상 줄번호(Automatic로 들어온다.</param>
        /// <param name="filePath">Caller의 소스파일 (Automatic로 들어온다.</param>
        public void Log_Trace(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogHelper.LogType.Trace, logMsg, memberName, lineNumber, filePath);
        }
        /// <summary>
        /// Debug 로그 출력
        /// </summary>
        /// <param name="logMsg">로그 메시지</param>
        /// <param name="memberName">Caller의 메소드명(Automatic로 들어온다.</param>
        /// <param name="lineNumber">Caller의 소스상 줄번호(Automatic로 들어온다.</param>
        /// <param name="filePath">Caller의 소스파일 (Automatic로 들어온다.</param>
        public void Log_Debug(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogHelper.LogType.Debug, logMsg, memberName, lineNumber, filePath);
        }
        /// <summary>
        /// Info 로그 출력
        /// </summary>
        /// <param name="logMsg">로그 메시지</param>
        /// <param name="memberName">Caller의 메소드명(Automatic로 들어온다.</param>
        /// <param name="lineNumber">Caller의 소스상 줄번호(Automatic로 들어온다.</param>
        /// <param name="filePath">Caller의 소스파일 (Automatic로 들어온다.</param>
        public void Log_Info(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogHelper.LogType.Info, logMsg, memberName, lineNumber, filePath);
        }
        /// <summary>
        /// Warnning 로그 출력
        /// </summary>
        /// <param name="logMsg">로그 메시지</param>
        /// <param name="memberName">Caller의 메소드명(Automatic로 들어온다.</param>
        /// <param name="lineNumber">Caller의 소스상 줄번호(Automatic로 들어온다.</param>
        /// <param name="filePath">Caller의 소스파일 (Automatic로 들어온다.</param>
        public void Log_Warnning(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogHelper.LogType.Warnning, logMsg, memberName, lineNumber, filePath);
        }
        /// <summary>
        /// Error 로그 출력
        /// </summary>
        /// <param name="logMsg">로그 메시지</param>
        /// <param name="memberName">Caller의 메소드명(Automatic로 들어온다.</param>
        /// <param name="lineNumber">Caller의 소스상 줄번호(Automatic로 들어온다.</param>
        /// <param name="filePath">Caller의 소스파일 (Automatic로 들어온다.</param>
        public void Log_Error(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogHelper.LogType.Error, logMsg, memberName, lineNumber, filePath);
        }
        /// <summary>
        /// Exception 로그 출력
        /// </summary>
        /// <param name="logMsg">로그 메시지</param>
        /// <param name="memberName">Caller의 메소드명(Automatic로 들어온다.</param>
        /// <param name="lineNumber">Caller의 소스상 줄번호(Automatic로 들어온다.</param>
        /// <param name="filePath">Caller의 소스파일 (Automatic로 들어온다.</param>
        public void Log_Exception(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogHelper.LogType.Exception, logMsg, memberName, lineNumber, filePath);
        }
        /// <summary>
        /// Critical 로그 출력
        /// </summary>
        /// <param name="logMsg">로그 메시지</param>
        /// <param name="memberName">Caller의 메소드명(Automatic로 들어온다.</param>
        /// <param name="lineNumber">Caller의 소스상 줄번호(Automatic로 들어온다.</param>
        /// <param name="filePath">Caller의 소스파일 (Automatic로 들어온다.</param>
        public void Log_Critical(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            this.LogWrite(LogHelper.LogType.Critical, logMsg, memberName, lineNumber, filePath);
        }

        public void LogWrite(LogHelper.LogType logType, string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            // Levels are ordered as declared in LogType, so a message is written only when its
            // level is at or above UsingLogLevel; at Info, Trace and Debug calls return here
            // without touching the disk.
            if (UsingLogLevel > logType)
                return;

            // 로그 파일 저장 위치
            string logDirPath = Environment.ExpandEnvironmentVariables("%PROGRAMDATA%") + @"\Namusoft\Logs";
            // The file name carries the current local date, so each day's entries go to a new
            // file; the "yyy" pattern still gives a four-digit year for years of four digits.
            string logFile = Environment.ExpandEnvironmentVariables("%PROGRAMDATA%") + @"\Namusoft\Logs\FBTExt" + DateTime.Today.ToString("yyyMMdd") + ".log";
            DirectoryInfo di = new DirectoryInfo(logDirPath);
            FileInfo fi = new FileInfo(logFile);

            // Any failure here (no write access, file locked by another Explorer process) is
            // swallowed, so logging never throws into the caller.
            try
            {
                if (!di.Exists)
                {
                    Directory.CreateDirectory(logDirPath);
                }

                // Write a file
                string msgType = logType.ToString();
                string outMsg = string.Empty;

                // At Debug or Trace level, and for every Exception entry, the full caller source
                // path is written; otherwise only its file name, to keep lines short.
                if (UsingLogLevel == LogHelper.LogType.Debug || UsingLogLevel == LogHelper.LogType.Trace || logType == LogHelper.LogType.Exception)
                {
                    outMsg = string.Format("[{0}] : <{1,-5}> [{2}-{3}({4})] - {5}", this.GetDateTime(), msgType, memberName, filePath, lineNumber, logMsg);
                }
                else
                {
                    outMsg = string.Format("[{0}] : <{1,-5}> [{2}-{3}({4})] - {5}", this.GetDateTime(), msgType, memberName, Path.GetFileName(filePath), lineNumber, logMsg);
                }

                // A new file is created with StreamWriter on the first write of the day; later
                // writes append. Both branches write one line per call.
                if (!fi.Exists)
                {
                    using (StreamWriter sw = new StreamWriter(logFile))
                    {
                        sw.WriteLine(outMsg);
                        sw.Close();
                    }
                }
                else
                {
                    using (StreamWriter sw = File.AppendText(logFile))
                    {
                        sw.WriteLine(outMsg);
                        sw.Close();
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 현재 시간 구하기
        /// </summary>
        public string GetDateTime()
        {
            DateTime now = DateTime.Now;
            // Appends milliseconds after the culture-formatted time, e.g. a time printed as "...
            // 14:03:07" becomes "... 14:03:07:042".
            return now.ToString() + ":" + now.Millisecond.ToString("000");
        }

        /// <summary>
        /// 로깅 LEVEL
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// Declaration order is the severity order that LogWrite compares against; reordering
            /// changes which messages are filtered.
            /// </summary>
            Trace, Debug, Info, Warnning, Error, Exception, Critical
        }
    }
}
