/*
 * Provides a UI-thread hook and the logging path that the utility classes share. Init stores a
 * dispatcher delegate for RunUI to use; before Init, or after Init(null), RunUI runs the action
 * inline on the caller's thread. Fire_LogEvent with a level and message builds a tagged text and
 * raises OnLogEvent on a thread-pool task. It then writes the same text through FileLog to
 * CyraVan.Log, so each logged message goes both to event subscribers and to the file logger.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace GartaNo
{
    public static class GartaNoCommon
    {
        static Action<Action> _actUIThread;
        public static Action<Action> ActUIThread { get => _actUIThread; private set => _actUIThread = value; }

        /// <summary>
        /// RunUI neither waits nor catches, so whether the action has finished when this returns
        /// depends on the delegate passed to Init.
        /// </summary>
        public static void RunUI(Action act)
        {
            if (ActUIThread != null)
            {
                ActUIThread(act);
            }
            else
            {
                act();
            }
        }

        public static void Init(Action<Action> act)
        {
            ActUIThread = act;
        }

        /// <summary>
        /// strTime is filled with the current time when blank, but only logLevel, message and the
        /// caller info reach CyraVan.Log.
        /// </summary>
        public static void FileLog(Util.LogLevel logLevel, string message, string strTime = "",
            [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            if (string.IsNullOrWhiteSpace(strTime))
            {
                strTime = Util.NMConvertDateTime.NowMillisecondToString();
            }
            Util.CyraVan.Log(logLevel, message, memberName, lineNumber, filePath);
        }

        public static event Util.CyraVanEventHandler OnLogEvent;
        public static void Fire_LogEvent(object sender, Util.CyraVanEventArgs arg)
        {
            // Handlers run on a pool thread, not the caller's or the UI thread, so subscribers
            // that touch UI need RunUI. The null check happens when the task runs, and an
            // exception from a handler stays inside the task instead of reaching the caller.
            Task.Run(() =>
            {
                if (OnLogEvent != null)
                {
                    OnLogEvent(sender, arg);
                }
            });
        }

        public static void Fire_LogEvent(Util.LogLevel logLevel, string message, object sender = null,
            [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = "")
        {
            string strExent = string.Empty;
            string strText = string.Empty;
            try
            {
                // This return still runs the finally block, so a Notused call passes an empty text
                // to FileLog at level Notused even though no event is raised.
                if (logLevel == Util.LogLevel.Notused)
                {
                    return;
                }

                // The tag is the first four letters of the level name, so Exception with "disk
                // full" gives "<Exce> disk full". A level name shorter than four letters throws
                // here and is logged as an Exception entry.
                string strLevel = logLevel.ToString().Substring(0, 4);
                strText = string.Format("<{0}> {1}", strLevel, message);

                Util.CyraVanEventModel obj = new Util.CyraVanEventModel(logLevel, strText, null, Util.CyraVanEventModel.LogEventType.None
                    , memberName, lineNumber, filePath);

                Fire_LogEvent(sender, new Util.CyraVanEventArgs(obj));
            }
            catch (Exception ex)
            {
                strExent = ex.ToString();
            }
            finally
            {
                // Each call ends in exactly one FileLog write. If building or raising the event
                // failed, the exception text is appended to the formatted message; otherwise the
                // message is written at its own level.
                if (!string.IsNullOrWhiteSpace(strExent))
                {
                    FileLog(Util.LogLevel.Exception, string.Format("{0} \n{1}", strText, strExent),
                        string.Empty, memberName, lineNumber, filePath);
                }
                else
                {
                    FileLog(logLevel, strText,
                        string.Empty, memberName, lineNumber, filePath);
                }
            }
        }

    }
}
