/*
 * Operations the installer helper exposes: ending running processes, downloading a file, reporting
 * the install result to a server and gating uninstall behind a server-checked password. Network
 * work goes through a fresh HttpFuncModel per call, and the uninstall gate opens PasswordWindow,
 * which itself asks the server whether a password is needed. Outcomes and failures are logged
 * through Common.Log.
 */
using FBHelper.Properties;
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows;
using System.Net;
using System.IO;
using FBHelper.Model;

namespace FBHelper
{
    public class FBHelperClass
    {
        /// <summary>
        /// 프로세스 종료
        /// </summary>
        /// <param name="processName">종료 프로세스 이름</param>
        /// <returns></returns>
        public bool KillProcess(string processName)
        {
            Common.Log.Log_Trace("Trace");
            Common.Log.Log_Info(string.Format("Kill process [{0}]", processName));
            bool bReturn = false;

            try
            {
                bool bIsProcessRunning = false;
                // 사전 조건 : 실행중인 프로그램명 == 프로세스명 
                Process[] processes = Process.GetProcessesByName(processName);

                // GetProcessesByName matches the name without the .exe suffix; with no match
                // nothing is killed and the method still returns true.
                if (processes.Length > 0)
                {
                    // For a process named BOX in any letter case a modal warning appears first, so
                    // the kill happens only after the user dismisses it; the text is Korean or
                    // English by Common.LanguageType.
                    if (processName.ToUpper().Equals("BOX"))
                    {
                        string txtProcess = string.Empty;
                        if (Common.LanguageType())
                        {
                            txtProcess = Resources.Msg_Process;
                        }
                        else
                        {
                            txtProcess = Resources.Msg_Prcoess_en;
                        }

                        MessageBox.Show(txtProcess, Resources.MainTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                    // 프로그램명 == 프로세스명인(GetProcessesByName) 하위 프로그램명을 kill 시킨다
                    for (int process = 0; process < processes.Length; process++)
                    {
                        // Kill returns without waiting, so the process may still be exiting when
                        // this method returns. A failure such as access denied jumps to the catch
                        // and gives false even if earlier instances were already killed.
                        processes[process].Kill();
                        bIsProcessRunning = true;
                    }
                }


                if (!bIsProcessRunning)
                {
                    Common.Log.Log_Info(string.Format("Not running [{0}]", processName));
                }

                // True means no exception occurred, not that anything was running.
                bReturn = true;
            }
            catch (Exception ex)
            {
                Common.Log.Log_Exception(ex.ToString());
                bReturn = false;
            }

            Common.Log.Log_Trace("Leave");

            return bReturn;
        }

        /// <summary>
        /// 파일 다운로드
        /// </summary>
        /// <param name="url">다운로드할 URL</param>
        /// <param name="DownloadPath">파일 저장 경로</param>
        /// <returns>성공/실패</returns>
        public bool DownloadFile(string url, string DownloadPath)
        {
            Common.Log.Log_Info(string.Format("DownloadFile Path : [{0}]", DownloadPath));
            string strResult = string.Empty;

            HttpFuncModel func = new HttpFuncModel();
            // The POST body is empty; the output string is discarded and only the success flag is
            // returned.
            return func.HttpRequest_FileDownLoad(url, "", DownloadPath, out strResult);
        }

        /// <summary>
        /// 설치 종료시 상태(Exit Status)를 서버에 보낸다.
        /// </summary>
        /// <param name="url">서버 URL</param>
        /// <param name="status">Server에 보낼 설치 종료 코드(CompleteInstalled, FailInstall)</param>
        /// <returns>성공/실패</returns>
        public bool SendFBSetupStatusLog(string url, string status)
        {
            // A blank url skips reporting entirely, so no IP or MAC lookup and no request take
            // place.
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            Common.Log.Log_Info(string.Format("Send status info to server : [{0}]", status));
            string result = string.Empty;
            string ip = Common.GetIP();
            string mac = Common.GetMacAddress(ip);

            StringBuilder requestBuilder = new StringBuilder();
            // Only status is URL-encoded; with status FailInstall the body reads
            // action=FailInstall&ip=...&mac=... with the two lookups filled in, and an empty
            // lookup leaves ip= or mac= blank.
            requestBuilder.Append(string.Format("action={0}&", WebUtility.UrlEncode(status)));
            requestBuilder.Append(string.Format("ip={0}&", ip));
            requestBuilder.Append(string.Format("mac={0}", mac));

            HttpFuncModel func = new HttpFuncModel();
            // True only for an HTTP 200 reply; the reply text is not used.
            return func.HttpRequestFunc(url, requestBuilder.ToString(), out result);
        }

        /// <summary>
        /// 프로그램 제거 시 Password가 필요한지 여부에 따른 비밀번호 입력 창
        /// </summary>
        /// <param name="IP">검사할 서버 IP</param>
        /// <returns>
        /// 1 : Success password
        /// 0 : Password is not required
        /// 2 : fail
        /// </returns>
        public int UninstallPassword(string IP)
        {
            // Url is the server base address that the window appends its page names to.
            PasswordWindow pw = new PasswordWindow();
            pw.Url = IP;
            pw.UseDeletePassword();

            // UseDeletePassword is true only when the server answers result true; an unreachable
            // server or any other answer returns 0, the same as no password required.
            if (pw.UseDeletePassword())
            {
                pw.ShowDialog();

                // DialogResult is true only after OK_BtnClick verified the password; Cancel or
                // closing the window gives false, and that path returns 2.
                if (pw.DialogResult.HasValue)
                {
                    if (pw.DialogResult.Value)
                    {
                        Common.Log.Log_Info("Delete program");
                        return 1; //Success password
                    }
                }

                Common.Log.Log_Info("Failed to Password Verification");
                return 2; //fail
            }

            return 0; //Password is not required
        }
    }

}
