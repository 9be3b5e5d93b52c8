/*
 * Queries and controls Windows services through ServiceController. An instance holds one
 * controller: Open binds it to a service name and records its status in ScState, Start then starts
 * or resumes it, and Close records the final status and releases it; Start does nothing unless
 * Open succeeded. The static helpers each create their own controller. GetServiceStat reads one
 * status as text, IsCheckService polls a list of names until one is Running, and StartServiceApi
 * and StopServiceApi drive a service to Running or Stopped, wait under time limits, retry on
 * timeouts and can pass a new start mode to ServiceHelper.ChangeStartMode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace GartaNo.Util
{
    public class NMServiceAPI
    {
        /// <summary>
        /// Null until the first Open; Close releases the controller but keeps the reference until
        /// the next Open replaces it.
        /// </summary>
        private ServiceController SC
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the last status name read, such as "Running", or, after a failure, the exception
        /// message, so it is not always a status value.
        /// </summary>
        public string ScState
        {
            get;
            private set;
        }

        public bool IsOpen
        {
            get;
            private set;
        }

        public NMServiceAPI()
        {
            IsOpen = false;
            ScState = string.Empty;
        }

        /// <summary>
        /// Close runs first so a controller from a previous Open is released before rebinding. The
        /// constructor does not check that the service exists; reading Status after Refresh is
        /// where an unknown name fails, landing in the catch with IsOpen false and the message in
        /// ScState.
        /// </summary>
        public bool Open( string scName )
        {

            try
            {
                Close();

                SC = new ServiceController(scName);

                if(SC != null)
                {
                    SC.Refresh();
                    ScState = SC.Status.ToString();
                    IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                IsOpen = false;
                System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                ScState = ex.Message;
            }

            return IsOpen;
        }


        /// <summary>
        /// IsOpen ends false on every path through the finally block, even when reading the status
        /// throws.
        /// </summary>
        public void Close()
        {
            try
            {
                if (SC != null)
                {
                    SC.Refresh();
                    ScState = SC.Status.ToString();
                    SC.Close();
                }
            }
            catch (Exception ex)
            {
                IsOpen = false;
                System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                ScState = ex.Message;
            }
            finally
            {
                IsOpen = false;
            }
        }


        /// <summary>
        /// Returns true only when the service is already Running. A Stopped service is started and
        /// a Paused one resumed without waiting, and those paths return false. A call before Open,
        /// any exception, and pending states also return false; the default case leaves pending
        /// states alone.
        /// </summary>
        public bool Start( string[] args )
        {
            bool bRet = false;

            if(IsOpen)
            {
                try
                {
                    if(SC != null)
                    {
                        SC.Refresh();

                        if (SC.Status != ServiceControllerStatus.Running)
                        {
                            switch (SC.Status)
                            {
                                case ServiceControllerStatus.Stopped:
                                    //만약 arg null or empty일 경우 OnStart가 호출 된다.
                                    if (args != null && args.Length != 0)
                                    {
                                        SC.Start(args);
                                    }
                                    else
                                    {
                                        SC.Start();
                                    }
                                    break;

                                case ServiceControllerStatus.Paused:
                                    SC.Continue();
                                    break;

                                default:
                                    break;
                            }
                        }
                        else  // status - running
                        {
                            bRet = true;
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            }

            return bRet;
        }



        /// <summary>
        /// Sample 1 : Service Status Check
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static string GetServiceStat(string serviceName)
        {
            // Returns the ServiceControllerStatus name, such as "Running" or "Stopped", or the
            // exception text when the service cannot be queried, for example an unknown name.
            // IsCheckService compares this string to "Running".
            string svcStat = string.Empty;
            ServiceController ctl = null;

            try
            {
                ctl = new System.ServiceProcess.ServiceController(serviceName);
                if (ctl != null)
                {
                    ctl.Refresh();
                    svcStat = ctl.Status.ToString();
                }

            }
            catch (Exception ex)
            {
                System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                svcStat = ex.Message;
            }
            finally
            {
                // Closes the per-call controller on both the success and the failure path.
                if (ctl != null)
                {
                    ctl.Close();
                    ctl.Refresh();
                    ctl = null; // Marked for Garbage Collect
                }
            }

            return svcStat;
        }



        /// <summary>
        /// 서비스 동작 여부
        /// </summary>
        /// <param name="svcNameList">서비스명 목록</param>
        /// <param name="nRetryCount">재시도 횟수</param>
        /// <param name="nRetryTerm">재시도 텀(단위 ms)</param>
        /// <returns></returns>
        public static bool IsCheckService(List<string> svcNameList, int nRetryCount = 3, int nRetryTerm = 100)
        {
            // isAlive is shared with the task below. taskIsAlive.Wait() blocks the caller, so the
            // method stays synchronous and the value is read only after the task ends.
            bool isAlive = false;

            // An empty list returns false without polling; the list itself must not be null.
            if(svcNameList.Count > 0)
            {
                Task taskIsAlive = Task.Run(() => {

                    try
                    {
                        foreach(var item in svcNameList)
                        {
                            if(string.IsNullOrWhiteSpace(item) == false)
                            {
                                int retryCount = 0;
                    
                                // Each name is polled at least once even if nRetryCount is zero or
                                // less, because the condition is tested after the body. With the
                                // defaults 3 and 100, a service that never reaches Running is
                                // queried three times with a 100 ms delay after each miss, about
                                // 300 ms per name, before the next name is tried.
                                do
                                {
                                    retryCount += 1;

                                    var stat = GetServiceStat(item);

                                    CyraVan.Debug($"[{retryCount}] {item} stat : {stat}");

                                    if(stat == "Running")
                                    {
                                        isAlive = true;
                                    }
                                    else
                                    {
                                        Task.Delay(nRetryTerm).Wait();
                                    }
                                }while(retryCount < nRetryCount && isAlive == false);

                                // The first Running service ends the whole scan, so the result is
                                // true if any listed service runs, not only if all of them do.
                                if(isAlive)
                                    break;
                            }
                        }
                    }
                    catch(Exception )
                    {
                    }
    
                });
                    
                    taskIsAlive.Wait();
            }
    
            return isAlive;
        }

        /// <summary>
        /// 서비스를 "실행"상태로 변경하고, StartMode를 명시한다. 
        /// </summary>
        public static bool  StartServiceApi( string serviceName, bool isChangeServiceMode, ServiceStartMode mode = ServiceStartMode.Automatic)
        {
            // Allows up to three attempts: nTryCount goes 1, 2, 3 while the check is <= 2. Only a
            // TimeoutException leads to another attempt via continue; success and any other
            // exception reach the break and end after one pass.
            bool retVal = true;
            int nTryCount = 0;

            CyraVan.Trace2("Enter : {0}", serviceName);

            while(nTryCount <= 2)
            {
                nTryCount++; 

                try
                {
                    // A new controller is built on every attempt, so each retry reads a fresh
                    // status.
                    ServiceController sc = new ServiceController();
                    sc.ServiceName = serviceName;
                    
                    CyraVan.Debug(string.Format("서비스[{0}] 의 상태: {1}", sc.ServiceName, sc.Status));

                    // Only a Stopped service is started. Running, Paused or pending services skip
                    // straight to the start-mode step and still return true, and if a retry finds
                    // the service no longer Stopped, Start is not sent again.
                    if (sc.Status == ServiceControllerStatus.Stopped) //Stopped 상태에서 실행
                    {
                        CyraVan.Debug(string.Format("서비스[{0}]를 실행하려고 합니다.", sc.ServiceName));

                        sc.Start();
                        Stopwatch swatch = new Stopwatch();
                        swatch.Start();

                        // WaitForStatus throws TimeoutException when 5 s pass without Running, and
                        // the catch below handles that like the 30 s limit, so one slow start
                        // costs an attempt. The 30 s Stopwatch limit is a further bound checked on
                        // each pass.
                        while (sc.Status != ServiceControllerStatus.Running)
                        {
                            sc.Refresh();
                            sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(5));
                            System.Threading.Thread.Sleep(100);

                            CyraVan.Debug(string.Format("서비스[{0}]가 실행하고 있습니다. 상태: {1}", sc.ServiceName, sc.Status));

                            sc.Refresh();
                            TimeSpan ts = swatch.Elapsed;
                            if(ts.TotalSeconds > 30)
                            {
                                CyraVan.Debug(string.Format("서비스[{0}]가 실행상태가 아닙니다. 시간 제한으로 예외를 발생합니다. 상태: {1}", sc.ServiceName, sc.Status));
                                swatch.Stop();
                                throw new System.ServiceProcess.TimeoutException("서비스가 실행상태가 아닙니다. 시간 제한으로 예외를 발생합니다.");
                            }
                        }

                        swatch.Stop();

                        CyraVan.Debug(string.Format("서비스[{0}]가 실행되었습니다.", sc.ServiceName));
                    }
                    
                    // The start mode is changed even when no start was needed, as long as no
                    // exception came first; mode defaults to Automatic.
                    if(isChangeServiceMode)
                    {
                        CyraVan.Debug(string.Format("서비스[{0}] 상태를 {1}으로 변경합니다.", sc.ServiceName, mode));
                        ServiceHelper.ChangeStartMode(sc, mode);
                    }

                    retVal = true;
                }
                catch (System.ServiceProcess.TimeoutException ex1)   // ttserver 관련 문제로 서버가 실행되지 않을 수 있어 재시도를 한다.
                {
                    retVal = false;
                    CyraVan.Exception(string.Format("ServiceName={0}<TimeoutException>. {1}", serviceName, ex1.ToString()));
                    continue;
                }
                catch (Exception ex2)
                {
                    retVal = false;
                    CyraVan.Exception(string.Format("ServiceName={0}. {1}", serviceName, ex2.ToString()));
                }

                break;
            }

            CyraVan.Trace2("Leave : {0}", serviceName);
            return retVal;
        }


        /// <summary>
        /// 서비스를 "중지"상태로 변경하고, StartMode를 명시한다. 
        /// </summary>
        public static bool StopServiceApi( string serviceName, bool isChangeServiceMode, ServiceStartMode mode = ServiceStartMode.Disabled)
        {
            // Mirrors StartServiceApi with Stopped as the target: three attempts, a retry only on
            // TimeoutException, and a default mode of Disabled.
            bool retVal = true;
            int nTryCount = 0;

            CyraVan.Trace2("Enter : {0}", serviceName);

            while (nTryCount <= 2)
            {
                nTryCount++;

                try
                {
                    ServiceController sc = new ServiceController();
                    sc.ServiceName = serviceName;

                    CyraVan.Debug(string.Format("서비스[{0}] 의 상태: {1}", sc.ServiceName, sc.Status));

                    // Only a Running service is stopped. A Paused or pending service keeps its
                    // state, and the method still goes on to the start-mode step and returns true.
                    if (sc.Status == ServiceControllerStatus.Running)    //Running상태에서 실행
                    {
                        CyraVan.Debug(string.Format("서비스[{0}]를 중지하려고 합니다.", sc.ServiceName));

                        sc.Stop();
                        Stopwatch swatch = new Stopwatch();
                        swatch.Start();

                        // Each WaitForStatus call waits up to 30 s and throws TimeoutException if
                        // the service has not stopped by then, which triggers a retry; the 60 s
                        // Stopwatch check bounds the loop otherwise.
                        while (sc.Status != ServiceControllerStatus.Stopped)
                        {
                            //서비스가 중지상태가 될 때까지 30초 동안 대기
                            sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                            System.Threading.Thread.Sleep(100);
                            sc.Refresh();

                            TimeSpan ts = swatch.Elapsed;
                            if (ts.TotalSeconds > 60)
                            {
                                swatch.Stop();
                                throw new System.ServiceProcess.TimeoutException("서비스가 실행상태가 아닙니다. 시간 제한으로 예외를 발생합니다.");
                            }

                            CyraVan.Debug(string.Format("서비스[{0}]가 중지하고 있습니다. 상태: {1}", sc.ServiceName, sc.Status));
                        }

                        swatch.Stop();

                        CyraVan.Debug(string.Format("서비스[{0}]가 중지되었습니다.", sc.ServiceName));
                    }

                    if(isChangeServiceMode)
                    {
                        CyraVan.Debug(string.Format("서비스[{0}] 상태를 {1}으로 변경합니다.", sc.ServiceName, mode));
                        ServiceHelper.ChangeStartMode(sc, mode);
                    }

                    retVal = true;
                }
                catch (System.ServiceProcess.TimeoutException ex1)   // ttserver 관련 문제로 서버가 실행되지 않을 수 있어 재시도를 한다.
                {
                    retVal = false;
                    CyraVan.Exception(string.Format("ServiceName={0}<TimeoutException>. {1}", serviceName, ex1.ToString()));
                    continue;
                }
                catch (Exception ex2)
                {
                    retVal = false;
                    CyraVan.Exception(string.Format("ServiceName={0}. {1}", serviceName, ex2.ToString()));
                }

                break;
            }

            CyraVan.Trace2("Leave : {0}", serviceName);
            return retVal;
        }


    }
}
