#region using

using GartaNo.Util;

using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

#endregion

namespace GartaNo
{
    /// <summary>
    /// 공통
    /// </summary>
    public static class GartaNoCommon
    {
        /// <summary>
        /// UI 스레드 함수
        /// </summary>
        private static Action<Action> _actUIThread;
        
        /// <summary>
        /// Delegate that marshals an action onto the UI thread; null until Init is called, in which
        /// case RunUI runs actions inline on the calling thread.
        /// </summary>
        public static Action<Action> ActUIThread
        {
            get { return _actUIThread; }
            private set { _actUIThread = value; }
        }

        /// <summary>
        /// Runs the action through the UI-thread delegate when one is set, otherwise synchronously
        /// on the current thread.
        /// </summary>
        public static void RunUI(Action act)
        {
            if (ActUIThread != null)
                ActUIThread(act);
            else
                act();
        }

        public static void Init(Action<Action> act)
        {
            ActUIThread = act;
        }

        /// <summary>
        /// File 로그 기록
        /// </summary>
        public static void FileLog(LogLevel logLevel, string message, string strTime = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            // The computed time is never passed on; CyraVan.Log stamps its own time, so strTime has
            // no effect on the written line.
            if (string.IsNullOrWhiteSpace(strTime) == true)
            {
                strTime = NMConvertDateTime.NowMillisecondToString();
            }

            CyraVan.Log(logLevel, message, memberName, lineNumber, filePath);
        }

        /// <summary>
        /// 로그 이벤트
        /// </summary>
        public static event CyraVanEventHandler OnLogEvent;

        /// <summary>
        /// 로그이벤트 발생 - CyraVanEventModel[LogData]
        /// </summary>
        /// <param name="sender">보내는 사람</param>
        /// <param name="arg">전달데이터</param>
        public static void Fire_LogEvent(object sender, CyraVanEventArgs arg)
        {
            // Handlers run on a thread-pool thread, not the caller's, so subscribers touching UI
            // must marshal themselves; ordering between successive events is not guaranteed.
            Task.Run(() =>
                {
                    // Checked inside the task, so a subscriber added after this call but before
                    // the task runs still receives the event.
                    if (OnLogEvent != null)
                    {
                        OnLogEvent(sender, arg);
                    }
                });  //엉뚱한 스레드 문제 처리
        }

        /// <summary>
        /// 로그이벤트 발생
        /// </summary>
        /// <param name="logLevel">로그 레벨</param>
        /// <param name="message">로그 메세지</param>
        /// <param name="sender">보내는 사람</param>
        /// <param name="memberName">@caller.memberName</param>
        /// <param name="lineNumber">@caller.lineNumber</param>
        /// <param name="filePath">@caller.filePath</param>
        public static void Fire_LogEvent(LogLevel logLevel, string message, object sender = null, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            string str_Exception = string.Empty;
            string str_Log = string.Empty;
            try
            {
                // Notused messages produce neither an event nor a file line.
                if (logLevel == LogLevel.Notused) return;
                // Takes the first four letters of the enum name, e.g. Exception becomes "Exce" and
                // Info stays "Info"; a level name shorter than four characters would throw here
                // and be caught below.
                string str_LogLevel = logLevel.ToString().Substring(0, 4);
                str_Log = String.Format("<{0}> {1}", str_LogLevel, message);

                // Caller information is forwarded explicitly so the event records the original
                // caller, not this method.
                var evt_Data = new CyraVanEventModel(logLevel, str_Log, null, CyraVanEventModel.LogEventType.None, memberName, lineNumber, filePath);
                Fire_LogEvent(sender, new CyraVanEventArgs(evt_Data));
            }
            catch (Exception ex)
            {
                str_Exception = ex.ToString();
            }
            finally
            {
                // If building or raising the event failed, the file gets the exception text at
                // Exception level instead of the message at its own level.
                if (!string.IsNullOrWhiteSpace(str_Exception))
                    FileLog(LogLevel.Exception, String.Format("{0} \n{1}", str_Log, str_Exception), string.Empty, memberName, lineNumber, filePath);
                else
                    FileLog(logLevel, str_Log, string.Empty, memberName, lineNumber, filePath);
            }
        }
    }
}
