using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Linq;

namespace FBUpdate.Controls
{
    public class ProcessCtrl
    {
        public bool KilltoProcess(string processName)
        {
            try
            {
                CyraVan.Info(string.Format("{0} 종료", processName));
                Process[] etc = Process.GetProcessesByName(processName);
                foreach (Process toKill in etc)
                {
                    toKill.Kill();
                }
                Thread.Sleep(1000);
                return true;
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
                return false;
            }
        }

        /// <summary>
        /// 프로세스 실행
        /// </summary>
        /// <param name="FileName">실행파일명</param>
        /// <param name="Arg">매개변수들</param>
        /// <param name="WorkingDir">작업경로</param>
        /// <param name="bWait">기다림</param>
        /// <returns></returns>
        public bool StarttoProcess(string FileName, string Arg = "", string WorkingDir = "", bool bWait = true)
        {
            CyraVan.Trace2("Enter");
            CyraVan.Debug("실행 : "+FileName+ " / Arg : "+Arg + " / bWait : "+ bWait);
            bool bRet = true;
            try
            {
                var pro = Process.Start(new ProcessStartInfo
                {
                    FileName = FileName,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = WorkingDir,
                    WindowStyle = ProcessWindowStyle.Normal,
                    Arguments = Arg,
                    RedirectStandardOutput = false
                });
                int nExitLoop = 0;
                if (bWait)
                {
                    while (pro.HasExited == false)
                    {
                        pro.WaitForExit(500);                        
                        nExitLoop++;                        

                        if (nExitLoop == 10) //프로세스 실행대기를 5초로 한정
                        {
                            bRet = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                CyraVan.Exception(string.Format("Path={0}, Arg={1}, WorkingDir={2}, Wait={3}", FileName, Arg, WorkingDir, bWait));
                CyraVan.Exception(ee.ToString());
                bRet = false;
            }
            CyraVan.Trace2("Leave");
            return bRet;
        }
        #region 파일 실행 시 locked결린 프로세스  종료 메소드
        public bool killtoProcessLokingFile(string FilePath)
        {
            CyraVan.Trace2("Enter");
            bool bBet = false;
            try
            {
                List<Process> procs = RestartMasterHelper.GetProcessesLockingFile(FilePath);
                if(0 < procs.Count)
                {
                    for(int iPro=0; iPro< procs.Count;iPro++)
                    {
                        int iLen = procs[iPro].ToString().Length;
                        int iIndex = procs[iPro].ToString().IndexOf("(");
                        string strProcess = string.Empty;
                        
                        strProcess = procs[iPro].ToString().Substring(iIndex + 1, iLen - iIndex - 2);
                        CyraVan.Info(string.Format("{0} : {1} 프로세스에서 {2} 사용 중 ", iPro.ToString(), strProcess, FilePath));
                        bBet = KilltoProcess(strProcess);
                        Thread.Sleep(1000);
                    }
                }

            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
            }
            CyraVan.Trace2("Leave");
            return bBet;
        }
        #endregion
    }
}
