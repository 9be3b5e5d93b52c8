/*
 * Starts and stops a Windows service through ServiceController, making up to three attempts and
 * polling until the target status is reached or a time limit passes. StartServiceApi first calls
 * CheckRunService, which scans the installed services for an exact name match. If the service is
 * absent, it runs the executable at FilePath with "-install" before trying to start it. After a
 * start or stop, both methods can change the start mode through
 * GartaNo.ServiceHelper.ChangeStartMode, and most paths sleep one second before returning.
 */
using System.ComponentModel;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System;
using System.Threading;

namespace FBUpdate.Controls
{
    public static class ServiceHelper
    {
        /// <summary>
        /// Returns false when installing fails or the last attempt ends in an exception. Otherwise
        /// it returns true, including when the service was already running or in another
        /// non-stopped state, because only Stopped leads to a call to Start.
        /// </summary>
        public static bool StartServiceApi(string serviceName, bool isChangeServiceMode, ServiceStartMode mode = ServiceStartMode.Automatic, string FilePath = "")
        {
            Boolean retValue = true;
            int i = 0;
            GartaNo.Util.CyraVan.Trace2("Enter : {0}", serviceName);

            // When the name is not installed, a failed launch of FilePath with -install returns
            // false at once, with no start attempt and no trailing sleep. After a successful
            // launch it pauses 500 ms before the controller is opened.
            if (!CheckRunService(serviceName))
            {
                GartaNo.Util.CyraVan.Info(String.Format("서비스 미등록 상태 [{0}]", serviceName));
                if (Common.ProcessCtrl.StarttoProcess(FilePath, "-install") == false)
                {
                    return false;
                }
                GartaNo.Util.CyraVan.Info(String.Format("서비스 등록 완료 [{0}]", serviceName));
                System.Threading.Thread.Sleep(500);
            }

            // i takes the values 1, 2 and 3. Only a TimeoutException continues to the next pass;
            // success or any other exception reaches the break. So at most three attempts are
            // made, and retValue reflects the last one.
            while (i <= 2)
            {
                i++;
                try
                {
                    // Open service found with the same name as the process (all should have the same name)
                    ServiceController bckgrndService = new ServiceController();
                    bckgrndService.ServiceName = serviceName;

                    // Start the background service
                    GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}] 의 상태: {1}", bckgrndService.ServiceName, bckgrndService.Status));
                    // On a retry after a timeout the service may be StartPending, which is not
                    // Stopped. Start is then skipped, and that attempt succeeds without waiting
                    // for Running.
                    if (bckgrndService.Status == ServiceControllerStatus.Stopped)
                    {
                        GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}]를 실행하려고 합니다.", bckgrndService.ServiceName));
                        bckgrndService.Start();

                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();
                        // Each pass waits up to 5 seconds in WaitForStatus, which throws
                        // System.ServiceProcess.TimeoutException if Running is not reached. That
                        // exception jumps straight to the catch, so the 30-second stopwatch check
                        // runs only after WaitForStatus has returned.
                        while (bckgrndService.Status != ServiceControllerStatus.Running)
                        {
                            bckgrndService.Refresh();
                            bckgrndService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(5));
                            Thread.Sleep(100);

                            GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}]가 실행하고 있습니다. 상태: {1}", bckgrndService.ServiceName, bckgrndService.Status));
                            bckgrndService.Refresh();
                            if (stopwatch.Elapsed.TotalSeconds > 30)
                            {
                                GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}]가 실행상태가 아닙니다. 시간 제한으로 예외를 발생합니다. 상태: {1}", bckgrndService.ServiceName, bckgrndService.Status));
                                stopwatch.Stop();
                                throw new System.ServiceProcess.TimeoutException("서비스가 실행상태가 아닙니다. 시간 제한으로 예외를 발생합니다.");
                            }
                        }
                        stopwatch.Stop();
                        GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}]가 실행되었습니다.", bckgrndService.ServiceName));
                    }

                    // Changed startup mode with new one
                    if (isChangeServiceMode)
                    {
                        GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}] 상태를 {1}으로 변경합니다.", bckgrndService.ServiceName, mode));
                        // Runs whether or not Start was called, so an already running service
                        // still gets its start mode changed.
                        GartaNo.ServiceHelper.ChangeStartMode(bckgrndService, mode);
                    }

                    retValue = true;
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    // A timed-out attempt moves on to the next pass. After the third one the loop
                    // condition fails, and false is returned.
                    retValue = false;
                    GartaNo.Util.CyraVan.Exception(String.Format("ServiceName={0}<TimeoutException>. 제한시간 초과", serviceName));
                    continue;
                }
                catch (Exception e)
                {
                    // Any other exception ends the loop at once with false; there is no retry.
                    retValue = false;
                    GartaNo.Util.CyraVan.Exception(String.Format("ServiceName={0}. {1}", serviceName, e.ToString()));
                }
                break;
            }
            GartaNo.Util.CyraVan.Trace2("Leave : {0}", serviceName);
            Thread.Sleep(1000);
            return retValue;
        }

        /// <summary>
        /// Stops a service the same way StartServiceApi starts one, with Disabled as the default
        /// mode. A service that is not installed counts as success and returns true straight away.
        /// </summary>
        public static bool StopServiceApi(string serviceName, bool isChangeServiceMode, ServiceStartMode mode = ServiceStartMode.Disabled)
        {
            Boolean retValue = true;
            int i = 0;
            GartaNo.Util.CyraVan.Trace2("Enter : {0}", serviceName);

            while (i <= 2)
            {
                i++;
                GartaNo.Util.CyraVan.Info(String.Format("Stop service : {0} [{1}]", serviceName, i.ToString()));
                try
                {
                    // Checked inside the try on every attempt, so an error while listing services
                    // is caught and logged like any other failure.
                    if (!CheckRunService(serviceName))
                    {
                        GartaNo.Util.CyraVan.Info(String.Format("서비스 미 등록 상태[{0}]", serviceName));
                        return true;
                    }

                    // Open service found with the same name as the process (all should have the same name)
                    ServiceController bckgrndService = new ServiceController();
                    bckgrndService.ServiceName = serviceName;

                    // Stop the background service
                    GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}] 의 상태: {1}", bckgrndService.ServiceName, bckgrndService.Status));
                    if (bckgrndService.Status == ServiceControllerStatus.Running)
                    {
                        GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}]를 중지하려고 합니다.", bckgrndService.ServiceName));
                        bckgrndService.Stop();

                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();
                        // Each WaitForStatus call waits up to 30 seconds, inside a 60-second
                        // overall limit, and a timeout throws directly into the catch. On the
                        // retry the service may be StopPending, which is not Running, so Stop is
                        // not called again and only the mode change runs.
                        while (bckgrndService.Status != ServiceControllerStatus.Stopped)
                        {
                            bckgrndService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                            Thread.Sleep(100);
                            bckgrndService.Refresh();
                            if (stopwatch.Elapsed.TotalSeconds > 60)
                            {
                                stopwatch.Stop();
                                throw new System.ServiceProcess.TimeoutException("서비스가 실행상태가 아닙니다. 시간 제한으로 예외를 발생합니다.");
                            }

                            GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}]가 중지하고 있습니다. 상태: {1}", bckgrndService.ServiceName, bckgrndService.Status));
                        }
                        stopwatch.Stop();
                        GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}]가 중지되었습니다.", bckgrndService.ServiceName));
                    }

                    // Changed startup mode with new one
                    if (isChangeServiceMode)
                    {
                        GartaNo.Util.CyraVan.Debug(String.Format("서비스[{0}] 상태를 {1}으로 변경합니다.", bckgrndService.ServiceName, mode));
                        GartaNo.ServiceHelper.ChangeStartMode(bckgrndService, mode);
                    }
                    retValue = true;

                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    retValue = false;
                    GartaNo.Util.CyraVan.Exception(String.Format("ServiceName={0}<TimeoutException>. 제한시간 초과", serviceName));
                    continue;
                }
                catch (Exception e)
                {
                    retValue = false;
                    GartaNo.Util.CyraVan.Exception(String.Format("ServiceName={0}. {1}", serviceName, e.ToString()));
                }
                break;
            }
            GartaNo.Util.CyraVan.Trace2("Leave : {0}", serviceName);
            Thread.Sleep(1000);
            return retValue;
        }

        /// <summary>
        /// Reports whether a service with exactly this name is installed, using a case-sensitive
        /// Equals; it does not check whether the service is running. A null name or an empty
        /// service list gives false.
        /// </summary>
        public static Boolean CheckRunService(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();

            // Enumerate the entire set of services.
            foreach (ServiceController s in services)
            {
                if (s.ServiceName.Equals(serviceName))
                {
                    return true;
                }
            }
            return false;
        }



    }
}
