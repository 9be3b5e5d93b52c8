/*
 * Defines the log record carried by GartaNoCommon.OnLogEvent and the EventArgs that wraps it.
 * CyraVanEventModel holds a level, text, optional data, an event type and caller details. Every
 * constructor chains to the parameterless one, which sets empty strings and Notused, and then
 * overwrites the values it receives. CyraVanEventArgs either wraps a ready model or builds one
 * from a level and a text.
 */
using System;
using System.Runtime.CompilerServices;

namespace GartaNo.Util
{
    public class CyraVanEventModel : Model.NMModelBase
    {
        public enum LogEventType
        {
            None = 0,
        }
        public DateTime Time { get; private set; }
        public string LogText { get; private set; }
        /// <summary>
        /// Time is fixed at construction, but this formats the clock on each read, so reading it a
        /// second after the record was made gives a time one second later than Time.
        /// </summary>
        public string LogTime
        {
            get
            {
                return NMConvertDateTime.NowMillisecondToString();
            }
        }
        public CyraVanEventModel.LogEventType EventType { get; private set; }
        public object Data { get; private set; }
        public LogLevel Level { get; private set; }
        public string Caller_MemberName { get; set; }
        public string Caller_LineNumber { get; set; }
        public string Caller_FilePath { get; set; }

        public CyraVanEventModel()
        {
            Time = DateTime.Now;
            LogText = string.Empty;
            Level = LogLevel.Notused;
            Data = null;
            Level = LogLevel.Notused;
            Caller_MemberName = string.Empty;
            Caller_LineNumber = string.Empty;
            Caller_FilePath = string.Empty;
        }

        public CyraVanEventModel(LogLevel logLevel) : this()
        {
            Level = logLevel;
        }

        /// <summary>
        /// A call with only a level and a text binds to this overload rather than the one with
        /// optional parameters, so its caller fields stay empty strings.
        /// </summary>
        public CyraVanEventModel(LogLevel logLevel, string log) : this()
        {
            Level = logLevel;
            LogText = log;
            Data = null;
            EventType = CyraVanEventModel.LogEventType.None;
        }

        /// <summary>
        /// GartaNoCommon.Fire_LogEvent passes its own caller values here; in any other call without
        /// them, the compiler fills memberName, lineNumber and filePath from that call site.
        /// </summary>
        public CyraVanEventModel(LogLevel logLevel, string log, object data = null, LogEventType type = LogEventType.None
            , [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "") : this()
        {
            Level = logLevel;
            LogText = log;
            Data = data;
            EventType = type;

            try
            {
                Caller_MemberName = memberName;
                Caller_LineNumber = lineNumber.ToString();
                Caller_FilePath = filePath;
            }
            catch (Exception ex)
            {
                string strErr = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strErr); ;
            }
        }
    }

    public class CyraVanEventArgs : EventArgs
    {
        public CyraVanEventModel LogData { get; set; }

        public CyraVanEventArgs(CyraVanEventModel obj)
        {
            LogData = obj;
        }

        public CyraVanEventArgs(LogLevel logLevel, string log, object data = null, CyraVanEventModel.LogEventType type = CyraVanEventModel.LogEventType.None
            , [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            // Only the level and text reach the model. Data, type and the caller arguments are
            // accepted but not stored, so LogData.Data is null, EventType is None and the caller
            // fields are empty.
            LogData = new CyraVanEventModel(logLevel, log);
        }
    }
}
