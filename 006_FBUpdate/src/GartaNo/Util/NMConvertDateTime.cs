/*
 * Formats and parses date and time text for display, log timestamps and file names. Each
 * formatting method returns an empty string if formatting throws, and reports the error through
 * GartaNoCommon.Fire_LogEvent at Exception level. ToDateTime parses in the Try style: it reports
 * success as a bool and hands back the value in an out parameter.
 */
#region using

using System;
using System.Runtime.CompilerServices;

#endregion

namespace GartaNo.Util
{
    public static class NMConvertDateTime
    {
        /// <summary>
        /// DateTime -> yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string NowToString()
        {
            string str_Return = string.Empty;
            try
            {
                str_Return = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                str_Return = string.Empty;
                var str_Exception = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, str_Exception);
            }
            return str_Return;
        }

        /// <summary>
        /// DateTime -> yyyy-MM-dd HH:mm:ss.fff
        /// </summary>
        public static string NowMillisecondToString()
        {
            string str_Return = string.Empty;
            try
            {
                // The fff part gives milliseconds, e.g. "12:30:05.042"; CyraVan.Log puts this text
                // at the start of each line.
                str_Return = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            catch (Exception ex)
            {
                str_Return = string.Empty;
                var str_Exception = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, str_Exception);
            }
            return str_Return;
        }

        /// <summary>
        /// DateTime -> yyyy-MM-dd_HHmmss
        /// </summary>
        public static string NowToFileString()
        {
            string str_Return = string.Empty;
            try
            {
                // Uses no colons or spaces in the time, so the result can be used inside a file
                // name.
                str_Return = DateTime.Now.ToString("yyyy-MM-dd_HHmmss");
            }
            catch (Exception ex)
            {
                str_Return = string.Empty;
                var str_Exception = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, str_Exception);
            }
            return str_Return;
        }

        /// <summary>
        /// DateTime -> yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string ToString(DateTime dateTime)
        {
            string str_Return = string.Empty;
            try
            {
                str_Return = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                str_Return = String.Empty;
                var str_Exception = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, str_Exception);
            }
            return str_Return;
        }

        // yyyy-MM-dd hh:mm:ss
        public static bool ToDateTime(string strDateTime, out DateTime outDate)
        {
            bool flag = true;
            // If parsing fails, outDate keeps the current time and the method returns false, so
            // callers must check the result before using the date.
            outDate = DateTime.Now;

            try
            {
                // DateTime.Parse uses the current culture, so the accepted formats depend on the
                // machine's settings; a null input fails and returns false.
                outDate = DateTime.Parse(strDateTime);
            }
            catch (Exception ex)
            {
                flag = false;
                ex.ToString();
            }

            return flag;
        }

    }
}
