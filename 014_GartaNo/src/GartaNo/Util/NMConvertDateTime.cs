/*
 * Turns the current time or a given DateTime into fixed text patterns, and parses text back into a
 * DateTime. The formatting methods return an empty string if formatting throws and report the
 * error through GartaNoCommon.Fire_LogEvent. ToDateTime signals failure only by returning false.
 */
using System;

namespace GartaNo.Util
{
    public static class NMConvertDateTime
    {
        public static string NowToString()
        {
            string STime = string.Empty;
            try
            {///yyyy-MM-dd HH:mm:ss, DateTime.Now.ToString()
                STime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                STime = string.Empty;
                var strErr = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strErr);
            }
            return STime;
        }

        public static string NowMillisecondToString()
        {
            string STime = string.Empty;
            try
            {///yyyy-MM-dd HH:mm:ss.fff, DateTime.Now.ToString()
                // The millisecond form is what FileLog stamps when it is given a blank time.
                STime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            catch (Exception ex)
            {
                STime = string.Empty;
                var strErr = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strErr);
            }
            return STime;
        }

        public static string NowToFileString()
        {
            string STime = string.Empty;
            try
            {///yyyy-MM-dd_HHmmss, DateTime.Now.ToString()
                // The date and time are separated by an underscore and the time has no colons, so
                // the result can be used inside a file name.
                STime = DateTime.Now.ToString("yyyy-MM-dd_HHmmss");
            }
            catch (Exception ex)
            {
                STime = string.Empty;
                var strErr = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strErr);
            }
            return STime;
        }
                
        public static string ToString(DateTime dateTime)
        {
            string STime = string.Empty;
            try
            {///yyyy-MM-dd HH:mm:ss, dateTime.ToString()
                STime = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                STime = string.Empty;
                var strErr = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strErr);
            }
            return STime;
        }

        public static bool ToDateTime(string strDateTime, out DateTime outDate)
        {
            bool isResult = true;
            // An out parameter must be assigned before return, so a failed parse leaves outDate at
            // the current local time, not DateTime.MinValue.
            outDate = DateTime.Now;
            
            try
            {
                // Parsing follows the current culture; null or unparseable text throws, is caught,
                // and yields false without being logged.
                outDate = DateTime.Parse(strDateTime);
            }
            catch (Exception ex)
            {
                isResult = false;
                var strErr = ex.ToString();
            }
            
            return isResult;
        }
    }
}
