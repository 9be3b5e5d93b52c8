/*
 * Starts, stops and queries Windows services through ServiceController. An instance keeps one
 * controller, and Open must come before Start, since Start does nothing unless IsOpen is set. Open
 * first closes any previous controller, and ScState holds either the last status read or the last
 * exception message. The static methods each create their own controller per call: GetServiceStat
 * reads one status, and IsCheckService polls a list until some service is Running. StartServiceApi
 * and StopServiceApi change the state with polling, make up to three attempts on timeout, and can
 * change the start mode through ServiceHelper.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading.Tasks;
using ServiceProcess = System.ServiceProcess;
using RegistryClass = Microsoft.Win32.Registry;
using RegistryHive = Microsoft.Win32.RegistryHive;
using RegistryView = Microsoft.Win32.RegistryView;
using RegistryKeyPermissionCheck = Microsoft.Win32.RegistryKeyPermissionCheck;
using RegistryKey = Microsoft.Win32.RegistryKey;
using System.Security.AccessControl;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GartaNo;

namespace MegaHelper
{
    public class NMServiceAPI
    {
        /// <summary>
        /// Null until Open; Close disconnects it but does not clear the field.
        /// </summary>
        private ServiceController SC { get; set; } = null;
        public string ScState { get; private set; } = string.Empty;

        public bool IsOpen { get; private set; } = false;


        public NMServiceAPI() { }

        /// <summary>
        /// Returns true when the named service could be queried. For a name with no installed
        /// service, reading Status throws, so IsOpen stays false and ScState gets the exception
        /// message.
        /// </summary>
        public bool Open(string scName)
        {
            try
            {
                this.Close();

                SC = new System.ServiceProcess.ServiceController(scName);
                if (SC != null)
                {
                    SC.Refresh();
                    ScState = SC.Status.ToString();

                    IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                IsOpen = false;

                int last_err_no = Marshal.GetLastWin32Error();

                ScState = ex.Message;
            }
            finally
            {
            }

            return IsOpen;
        }
        /// <summary>
        /// IsOpen is false after every call, even when refreshing or closing throws; ScState then
        /// holds the status seen just before closing, or the error message.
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

                int last_err_no = Marshal.GetLastWin32Error();
                ScState = ex.Message;
            }
            finally
            {
                IsOpen = false;
            }
        }
        /// <summary>
        /// Returns true only when the service is already Running. Starting a Stopped service or
        /// continuing a Paused one returns false without waiting, and pending states do nothing.
        /// Any exception is swallowed and also gives false. args reach the service only when
        /// non-empty.
        /// </summary>
        public bool Start(string[] args)
        {
            bool _ret = false;

            if (IsOpen)
            {
                try
                {
                    if (SC != null)
                    {
                        SC.Refresh();

                        if (SC.Status != ServiceControllerStatus.Running)
                        {
                            switch (SC.Status)
                            {
                                case ServiceControllerStatus.Stopped:
                                    if (args == null || args.Length == 0) SC.Start();
                                    else
                                        SC.Start(args);
                                    break;
                                case ServiceControllerStatus.Paused:
                                    SC.Continue();
                                    break;
                            }

                        }
                        // 시작을 유지한다.
                        else
                        {
                            _ret = true;
                        }

                    }

                }
                catch (Exception)
                {
                }
                finally
                {
                }

            }

            return _ret;
        }

        /// <summary>
        /// 서비스 조회
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static ServiceProcess.ServiceControllerStatus GetServiceStat(string serviceName)
        {
            // Stopped is also the result when the lookup throws, for example for an unknown
            // service name, so a missing service and a stopped one look the same to callers.
            ServiceProcess.ServiceControllerStatus _ret = ServiceProcess.ServiceControllerStatus.Stopped;
            ServiceProcess.ServiceController NgAgentService = null;

            try
            {
                NgAgentService = new ServiceProcess.ServiceController(serviceName);
                if (NgAgentService != null)
                {
                    NgAgentService.Refresh();
                    _ret = NgAgentService.Status;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());

                int last_err_no = Marshal.GetLastWin32Error();
            }
            finally
            {
                if (NgAgentService != null)
                {
                    NgAgentService.Close();
                    NgAgentService.Refresh();
                    NgAgentService = null;
                }
            }

            return _ret;
        }

        /// <summary>
        /// 서비스를 체크
        /// </summary>
        /// <param name="svcNameList"></param>
        /// <returns></returns>
        public static bool IsCheckService(List<string> svcNameList, int nRetryCount = 3, int nRetryTerm = 100)
        {
            // Written by the worker task and read only after Wait has returned.
            bool isAlive = false;

            // An empty list gives false; a null list throws here, before any task starts.
            if (svcNameList.Count > 0)
            {
                // The checks run on a pool thread, but the caller blocks on Wait, so the call
                // still lasts as long as the polling. Names are tried in list order, each polled
                // up to nRetryCount times with an nRetryTerm ms delay after each miss; with the
                // defaults 3 and 100, a non-running service costs about 300 ms before the next
                // name. The search stops at the first Running service, and an exception ends it
                // with whatever isAlive already held.
                Task _asyn_task = Task.Run(() =>
                {
                    try
                    {
                        foreach (var svcName in svcNameList)
                        {
                            if (string.IsNullOrWhiteSpace(svcName)) continue;

                            int tryCount = 0;
                            // A do-while, so even an nRetryCount of 0 or less polls each name
                            // once.
                            do
                            {
                                tryCount++;
                                var state = GetServiceStat(svcName);
                                if (state == ServiceProcess.ServiceControllerStatus.Running)
                                    isAlive = true;
                                else
                                {
                                    Task.Delay(nRetryTerm).Wait();
                                }
                            } while (tryCount < nRetryCount && isAlive == false);

                            if (isAlive)
                                break;
                        }
                    }
                    catch (Exception)
                    {

                    }
                    finally
                    {

                    }

                });

                _asyn_task.Wait();
            }

            return isAlive;
        }


        /// <summary>
        /// Makes up to three attempts: only a TimeoutException leads to another one, and any other
        /// exception returns false at once. Each attempt starts the service only if it is Stopped;
        /// in any other state it goes straight to the optional mode change and returns true. After
        /// three timeouts the result is false.
        /// </summary>
        public static bool StartServiceApi(string serviceName,
            bool isChangeServiceMode,
            ServiceStartMode mode = ServiceStartMode.Automatic)
        {
            bool _ret = true;

            for (int try_cnt = 0; try_cnt <= 2; try_cnt++)
            {

                try
                {
                    var ctrl = new ServiceProcess.ServiceController();
                    ctrl.ServiceName = serviceName;

                    if (ctrl.Status == ServiceProcess.ServiceControllerStatus.Stopped)
                    {
                        ctrl.Start();

                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();

                        // Prevent Timeout
                        while (ctrl.Status != ServiceProcess.ServiceControllerStatus.Running)
                        {
                            ctrl.Refresh();
                            // WaitForStatus throws TimeoutException if Running is not reached
                            // within 5 s, which lands in the retry branch just as the 30 s check
                            // below does.
                            ctrl.WaitForStatus(ServiceProcess.ServiceControllerStatus.Running, TimeSpan.FromSeconds(5));
                            Thread.Sleep(100);
                            ctrl.Refresh();

                            TimeSpan timeSpan = stopwatch.Elapsed;
                            if (timeSpan.TotalSeconds > 30)
                            {
                                stopwatch.Stop();
                                throw new ServiceProcess.TimeoutException("서비스가 실행상태가 아닙니다. 시간 제한으로 예외를 발생합니다.");
                            }
                        }

                        stopwatch.Stop();
                    }

                    // Reached only after a completed start or when no start was needed; an attempt
                    // that throws skips the mode change.
                    if (isChangeServiceMode)
                    {
                        // 모드를 Startup 모드로 한다.
                        ServiceHelper.ChangeStartMode(ctrl, mode);
                    }


                    _ret = true; //성공을 한다.
                }
                catch (ServiceProcess.TimeoutException ex)
                {
                    Trace.WriteLine(ex.ToString());

                    _ret = false;

                    continue;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());

                    _ret = false;
                }

                break;

            }

            return _ret;
        }

        /// <summary>
        /// Works like StartServiceApi in reverse: it stops only a Running service, retries up to
        /// three times on TimeoutException, and uses Disabled as the default mode when
        /// isChangeServiceMode is true.
        /// </summary>
        public static bool StopServiceApi(string serviceName,
            bool isChangeServiceMode,
             ServiceStartMode mode = ServiceStartMode.Disabled)
        {
            bool _ret = true;

            for (int try_cnt = 0; try_cnt <= 2; try_cnt++)
            {
                try
                {
                    var ctrl = new ServiceProcess.ServiceController();
                    ctrl.ServiceName = serviceName;

                    // A service in any other state, including StopPending or Paused, is left as it
                    // is and the call counts as a success.
                    if (ctrl.Status == ServiceProcess.ServiceControllerStatus.Running)
                    {
                        ctrl.Stop();

                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();

                        // Prevent Timeout
                        while (ctrl.Status != ServiceProcess.ServiceControllerStatus.Stopped)
                        {
                            // Each wait allows up to 30 s and throws TimeoutException when it runs
                            // out, which sends the call to the retry branch.
                            ctrl.WaitForStatus(ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                            Thread.Sleep(100);
                            ctrl.Refresh();

                            TimeSpan timeSpan = stopwatch.Elapsed;
                            if (timeSpan.TotalSeconds > 60)
                            {
                                stopwatch.Stop();
                                throw new ServiceProcess.TimeoutException("서비스가 실행상태가 아닙니다. 시간 제한으로 예외를 발생합니다.");
                            }
                        }

                        stopwatch.Stop();
                    }

                    if (isChangeServiceMode)
                    {
                        // 모드를 disabled 모드로 한다.
                        ServiceHelper.ChangeStartMode(ctrl, mode);
                    }

                    _ret = true; //성공을 한다.

                }
                catch (ServiceProcess.TimeoutException ex)
                {
                    Trace.WriteLine(ex.ToString());

                    _ret = false;

                    continue;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());

                    _ret = false; //실패를 한다.
                }

                break;

            }

            return _ret;
        }
    }
}
