using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace FBHelper.Model
{
    /// <summary>
    /// Order matters: LogWrite drops every message whose level value is below UsingLogLevel.
    /// </summary>
    public enum LogType
    {
        Trace = 0,
        Debug,
        Info,
        Warnning,
        Error,
        Exception,
        Critical
    }

    public class LogModel
    {
        /// <summary>
        /// Read under HKEY_CURRENT_USER.
        /// </summary>
        public string RegKey = @"software\EldaDex\Install";
        /// <summary>
        /// The default is Info, so Trace and Debug messages are dropped unless this is lowered.
        /// </summary>
        public LogType UsingLogLevel { get; set; } = LogType.Info;

        /// <summary>
        /// Registry에서 로그독 설정 값 읽기
        /// </summary>
        /// <returns>0(TRACE)~6(CRITICAL) / default(INFO)</returns>
        public LogType Reg_KeyRead_LogLevel()
        {
            // This only returns the level. UsingLogLevel is not changed here, so the caller must
            // assign the result to it.
            LogType LogLevel = LogType.Info;
            try
            {
                int logType =(int)LogType.Info;
                string usingLogLevel = "USING_LOG_LEVEL";
                RegistryKey key = Registry.CurrentUser.OpenSubKey(RegKey, false);
                if (key != null && key.GetValue(usingLogLevel) != null)
                {
                    // The value must be a DWORD; any other type makes the cast throw, which is
                    // logged and leaves Info. Values outside 0..6 are ignored and also leave Info.
                    logType = (int)key.GetValue(usingLogLevel);
                    // Written at the current UsingLogLevel, so this line is dropped when that
                    // level is above Info.
                    Log_Info(string.Format("read usingLogLevel=[{0}]", logType));
                    if (logType <= (int)LogType.Critical && logType >= (int)LogType.Trace)
                    {
                        LogLevel = (LogType)logType;
                    }
                }
            }
            catch (Exception ex)
            {
                Log_Exception(ex.ToString());
            }
            Log_Info(string.Format("Read Value UsingLogLevel=[{0}]", LogLevel));
            return LogLevel;
        }

        /// <summary>
        /// Trace Log
        /// </summary>
        /// <param name="logMsg">Log 메시지</param>
        /// <param name="memberName">호출 함수명</param>
        /// <param name="lineNumber">호출이 일어난 원본 소스 코드 행</param>
        /// <param name="filePath">호출한 함수명의 원본 파일(소스 코드)의 경로</param>
        public void Log_Trace(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Trace, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Debug Log
        /// </summary>
        /// <param name="logMsg">Log 메시지</param>
        /// <param name="memberName">호출 함수명</param>
        /// <param name="lineNumber">호출이 일어난 원본 소스 코드 행</param>
        /// <param name="filePath">호출한 함수명의 원본 파일(소스 코드)의 경로</param>
        public void Log_Debug(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Debug, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Info Log
        /// </summary>
        /// <param name="logMsg">Log 메시지</param>
        /// <param name="memberName">호출 함수명</param>
        /// <param name="lineNumber">호출이 일어난 원본 소스 코드 행</param>
        /// <param name="filePath">호출한 함수명의 원본 파일(소스 코드)의 경로</param>
        public void Log_Info(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Info, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Warning Log
        /// </summary>
        /// <param name="logMsg">Log 메시지</param>
        /// <param name="memberName">호출 함수명</param>
        /// <param name="lineNumber">호출이 일어난 원본 소스 코드 행</param>
        /// <param name="filePath">호출한 함수명의 원본 파일(소스 코드)의 경로</param>
        public void Log_Warnning(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Warnning, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Error Log
        /// </summary>
        /// <param name="logMsg">Log 메시지</param>
        /// <param name="memberName">호출 함수명</param>
        /// <param name="lineNumber">호출이 일어난 원본 소스 코드 행</param>
        /// <param name="filePath">호출한 함수명의 원본 파일(소스 코드)의 경로</param>
        public void Log_Error(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Error, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Exception Log
        /// </summary>
        /// <param name="logMsg">Log 메시지</param>
        /// <param name="memberName">호출 함수명</param>
        /// <param name="lineNumber">호출이 일어난 원본 소스 코드 행</param>
        /// <param name="filePath">호출한 함수명의 원본 파일(소스 코드)의 경로</param>
        public void Log_Exception(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Exception, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Critical Log
        /// </summary>
        /// <param name="logMsg">Log 메시지</param>
        /// <param name="memberName">호출 함수명</param>
        /// <param name="lineNumber">호출이 일어난 원본 소스 코드 행</param>
        /// <param name="filePath">호출한 함수명의 원본 파일(소스 코드)의 경로</param>
        public void Log_Critical(string logMsg, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            LogWrite(LogType.Critical, logMsg, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// Log 기록
        /// </summary>
        /// <param name="logType">Log 종류</param>
        /// <param name="logMsg">Log 메시지</param>
        /// <param name="memberName">호출 함수명</param>
        /// <param name="lineNumber">호출이 일어난 원본 소스 코드 행</param>
        /// <param name="filePath">호출한 함수명의 원본 파일(소스 코드)의 경로</param>
        public void LogWrite(LogType logType,
                            string logMsg,
                            [CallerMemberName] string memberName = "",
                            [CallerLineNumber] int lineNumber = 0,
                            [CallerFilePath] string filePath = "")
        {
            // Example: with UsingLogLevel Warnning (3), an Info (2) message is skipped and an
            // Error (4) message is written.
            if (UsingLogLevel > logType)
            {
                return;
            }

            string env = @"%PROGRAMDATA%";
            string dir = Environment.ExpandEnvironmentVariables(env) + @"\Namusoft\Logs";
            // Gives one file per local calendar day. "yyy" still prints the full four-digit year.
            string LogPathFileName = Environment.ExpandEnvironmentVariables(env) + @"\Namusoft\Logs" + @"\FilingBoxInstall" + DateTime.Today.ToString("yyyMMdd") + ".log";

            DirectoryInfo DicInfo = new DirectoryInfo(dir);
            FileInfo FileInfo = new FileInfo(LogPathFileName);

            // Any failure while writing is swallowed, so logging never throws into the caller and
            // the failed entry is lost.
            try
            {
                if (!DicInfo.Exists)
                {
                    Directory.CreateDirectory(dir);
                }

                string StrLogType = logType.ToString();

                string strResult = string.Empty;

                // The full source path is written only for Exception entries or when the level is
                // Debug or Trace. Otherwise only the file name is kept.
                if ((UsingLogLevel == LogType.Debug) || (UsingLogLevel == LogType.Trace) || (logType == LogType.Exception))
                {

                    // {1,-5} left-aligns the level name in at least 5 characters. Longer names
                    // such as Warnning are not cut.
                    strResult = string.Format("[{0}] : <{1,-5}> [{2}-{3}({4})] - {5}"
                                               , GetDateTime(), StrLogType, memberName, filePath, lineNumber, logMsg);
                }
                else
                {
                    strResult = string.Format("[{0}] : <{1,-5}> [{2}-{3}({4})] - {5}"
                                               , GetDateTime(), StrLogType, memberName, Path.GetFileName(filePath), lineNumber, logMsg);
                }

                // Both branches add one line: a missing file is created and an existing one is
                // appended to.
                if (!FileInfo.Exists)
                {
                    using (StreamWriter writer = new StreamWriter(LogPathFileName))
                    {
                        writer.WriteLine(strResult);
                        writer.Close();
                    }
                }
                else
                {
                    using (StreamWriter writer = File.AppendText(LogPathFileName))
                    {
                        writer.WriteLine(strResult);
                        writer.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public string GetDateTime()
        {
            DateTime now = DateTime.Now;
            // Local time in the current culture's format, plus ":" and three-digit milliseconds;
            // for example, 7 ms becomes "007".
            return now.ToString() + ":" + now.Millisecond.ToString("000");
        }
    }
}
