/*
 * Turns the local time into fixed-pattern strings and parses strings back into times. Each
 * formatter catches any exception, returns an empty string and reports the exception through
 * GartaNoCommon.Fire_LogEvent. The parser reports failure only through its bool result. All
 * patterns use a 24-hour clock with zero-padded fields.
 */
using System;

namespace GartaNo.Util
{
    public static class NMConvertDateTime
    {
        public static string NowToString()
        {
            string strRet = string.Empty;
            try
            {
                strRet = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                strRet = string.Empty;
                string strError = ex.ToString();
                GartaNoCommon.Fire_LogEvent(Util.LogLevel.Exception, strError); ;
            }
            return strRet;
        }

        /// <summary>
        /// Same as NowToString with a dot and a three-digit millisecond part added.
        /// GartaNoCommon.FileLog and CyraVanEventModel.LogTime take their timestamps from here.
        /// </summary>
        public static string NowMillisecondToString()
        {
            string strRet = string.Empty;
            try
            {
                strRet = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            catch (Exception ex)
            {
                strRet = string.Empty;
                string strError = ex.ToString();
                GartaNoCommon.Fire_LogEvent(Util.LogLevel.Exception, strError); ;
            }
            return strRet;
        }

        /// <summary>
        /// Puts an underscore between date and time and uses no colons, so the result can form part
        /// of a file name.
        /// </summary>
        public static string NowToFileString()
        {
            string strRet = string.Empty;
            try
            {
                strRet = DateTime.Now.ToString("yyyy-MM-dd_HHmmss");
            }
            catch (Exception ex)
            {
                strRet = string.Empty;
                string strError = ex.ToString();
                GartaNoCommon.Fire_LogEvent(Util.LogLevel.Exception, strError); ;
            }
            return strRet;
        }

        public static string ToString(DateTime dateTime)
        {
            string strRet = string.Empty;
            try
            {
                strRet = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                strRet = string.Empty;
                string strError = ex.ToString();
                GartaNoCommon.Fire_LogEvent(Util.LogLevel.Exception, strError); ;
            }
            return strRet;
        }

        /// <summary>
        /// DateTime.Parse uses the current culture. On success, outDate holds the parsed value and
        /// true is returned. Null or unparsable input returns false, leaves outDate at the current
        /// local time and raises no log event.
        /// </summary>
        public static bool ToDateTime(string strDateTime, out DateTime outDate)
        {
            bool fRet = true;
            outDate = DateTime.Now;
            try
            {
                outDate = DateTime.Parse(strDateTime);
            }
            catch (Exception ex)
            {
                fRet = false;
                string strError = ex.ToString();
            }
            return fRet;
        }
    }
}
