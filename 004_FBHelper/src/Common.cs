/*
 * Static helpers shared by the installer helper: one LogModel instance that every class writes
 * through, folder creation, local IPv4 and MAC lookup, an https prefix test and a Korean-culture
 * test. Each network or file helper catches its own exceptions, logs them through that shared log
 * and returns a fallback (false or an empty string) rather than throwing, so callers see only
 * flags or empty results.
 */
using FBHelper.Model;
using System;
using System.Net.NetworkInformation;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace FBHelper
{
    public class Common
    {
        /// <summary>
        /// One logger for the whole process; its level starts at Info, so the Log_Trace calls
        /// elsewhere are dropped unless UsingLogLevel is lowered.
        /// </summary>
        private static LogModel log = new LogModel();
        public static LogModel Log
        {
            get
            {
                return log;
            }
        }

        /// <summary>
        /// 폴더 생성 메소드
        /// </summary>
        /// <param name="path">폴더 경로</param>
        /// <returns>성공, 실패(폴더가 이미 존재하는 경우 false)</returns>
        public static bool CreateDirectory(string path)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                // An existing folder counts as false, so a caller that only needs the folder to
                // exist can ignore the result. A null or empty path throws inside the try, is
                // logged and also gives false.
                if (!di.Exists)
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Log_Exception(ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// IP조회
        /// </summary>
        /// <returns>IP</returns>
        public static string GetIP()
        {
            string ipAddress = string.Empty;
            try
            {
                IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
                // Each IPv4 entry overwrites the one before, so the last InterNetwork address in
                // the DNS list wins; with no IPv4 entry or a failed lookup the result stays empty.
                for (int addressCount = 0; addressCount < host.AddressList.Length; addressCount++)
                {
                    if (host.AddressList[addressCount].AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddress = host.AddressList[addressCount].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Log_Exception(ex.ToString());
            }

            Log.Log_Info(string.Format("GetIP [{0}]", ipAddress));
            return ipAddress;
        }

        /// <summary>
        /// 맥 주소 조회
        /// </summary>
        /// <param name="ip">PC IP</param>
        /// <returns></returns>
        public static string GetMacAddress(string ip)
        {
            string macAddress = string.Empty;
            try
            {
                // Takes the first interface the OS enumerates, whatever its state;
                // PhysicalAddress.ToString gives hex digits with no separators, for example
                // 001A2B3C4D5E.
                macAddress = NetworkInterface.GetAllNetworkInterfaces()[0].GetPhysicalAddress().ToString();
            }
            catch (Exception ex)
            {
                Log.Log_Exception(ex.ToString());
            }
            Log.Log_Info(string.Format("mac [{0}]", macAddress));
            return macAddress;
        }

        /// <summary>
        /// SSL을 사용하는지 여부
        /// </summary>
        /// <param name="url">확인할 URL</param>
        /// <returns>https://로 시작하는 경우 true 반환</returns>
        public static bool UseSSL(string url)
        {
            bool useSSL = false;
            try
            {
                useSSL = url.StartsWith("https:");
            }
            catch (Exception ex)
            {
                Log.Log_Exception(ex.ToString());
            }

            return useSSL;
        }

        /// <summary>
        /// Client 언어 타입조회
        /// </summary>
        /// <returns>ko-KR  : 한국, 한국 외</returns>
        public static bool LanguageType()
        {

            // Only the exact culture name ko-KR counts as Korean; "ko" or any other culture makes
            // callers pick the English resource strings.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.ToString().Equals("ko-KR"))  // 한국 언어일 경우
            {
                return true;
            }
            else                                                                              // 그 외의 언어일 경우
            {
                return false;
            }
        }
    }
}
