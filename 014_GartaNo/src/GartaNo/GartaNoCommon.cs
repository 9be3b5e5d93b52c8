/*
 * Holds process-wide hooks for the game core: an optional UI-thread dispatcher that RunUI sends
 * work through, and a log event that Fire_LogEvent raises on the thread pool. Until Init stores a
 * dispatcher, RunUI runs work directly on the calling thread. The message overload of
 * Fire_LogEvent builds a tagged line, raises the event, and in every path then writes to FileLog.
 * FileLog passes the caller's member, line and file on to CyraVan.Log.
 */
using GartaNo.Util;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace GartaNo
{
    /// <summary>
    /// 게임코어 공통 데이터
    /// </summary>
    public static class GartaNoCommon
    {
        /// <summary>
        /// UI 쓰레드에서 작업할 내용 전달 Action
        /// </summary>
        private static Action<Action> _actUIThread;
        public static Action<Action> ActUIThread
        {
            get { return _actUIThread; }
            private set { _actUIThread = value; }
        }

        /// <summary>
        /// UI 작업을 백그라운드에서 요청할 경우, 처리방법 메소드
        /// (WPF인 경우) Dispather.BeginInvok(_NickName, new Action(()=>{'요청내용과 동일'}));
        /// </summary>
        public static void RunUI(Action act)
        {
            // With no dispatcher set, the work runs synchronously on whatever thread called, even
            // a background one.
            if (ActUIThread != null)
            {
                ActUIThread(act);
            }
            else
            {
                act();
            }
        }

        /// <summary>
        /// UIThread Action 초기화
        /// </summary>
        /// <param name="act"></param>
        public static void Init(Action<Action> act)
        {
            ActUIThread = act;
        }

        public static void FileLog(LogLevel logLevel, string message, string strTime = "",
            [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            if (string.IsNullOrWhiteSpace(strTime))
            {
                // A blank strTime is replaced with a millisecond timestamp, but neither value
                // reaches CyraVan.Log.
                strTime = NMConvertDateTime.NowMillisecondToString();
            }

            CyraVan.Log(logLevel, message, memberName, lineNumber, filePath);
        }

        public static event CyraVanEventHandler OnLogEvent;

        public static void Fire_LogEvent(object sender, CyraVanEventArgs arg)
        {
            // Handlers run on a thread-pool thread, not the caller's, so handlers that touch UI
            // need RunUI.
            Task.Run(() =>
            {
                if(OnLogEvent != null) OnLogEvent(sender, arg);
            });
        }
        public static void Fire_LogEvent(LogLevel logLevel, string message, object sender = null,
            [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            string strError = string.Empty;
            string str = string.Empty;
            try
            {
                // Returning here still runs the finally block, so FileLog is called at Notused
                // level with the still-empty str.
                if(logLevel == LogLevel.Notused) return;
                // The tag is the first four letters of the level name: Exception gives "<Exce>
                // message". A level name shorter than four characters throws here and takes the
                // catch path.
                string val = logLevel.ToString().Substring(0, 4);

                str = string.Format("<{0}> {1}", val, message);

                CyraVanEventModel mod = new CyraVanEventModel(logLevel, str, null, CyraVanEventModel.LogEventType.None,
                                                                memberName, lineNumber, filePath);
                Fire_LogEvent(sender, new CyraVanEventArgs(mod));
            }
            catch (Exception err)
            {
                strError = err.ToString();                
            }
            finally
            {
                // On failure the exception text is appended and logged at Exception level. Caller
                // details are forwarded so the log points at the original call site, not this
                // method.
                if (!string.IsNullOrWhiteSpace(strError)) FileLog(LogLevel.Exception, string.Format("{0} \n{1}", str, strError), string.Empty, memberName, lineNumber, filePath);
                else FileLog(logLevel, str, string.Empty, memberName, lineNumber, filePath);
            }
        }
    }
}
