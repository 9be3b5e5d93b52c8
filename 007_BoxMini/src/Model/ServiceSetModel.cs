/*
 * Registers and starts a helper service through an external setup executable, but only when the
 * server config has trust explorer mode off. It picks the x64 or x86 executable by OS bitness and
 * scans the installed services to decide whether to install first. It then asks the service to
 * start. Any exception is logged and swallowed, and the method returns nothing.
 */
using GartaNo.Util;
using System;
using System.ServiceProcess;

namespace BoxMini.Model
{
    public class ServiceSetModel
    {
        public void GrpDllSet_Service()
        {
            try
            {
                String progpath = string.Empty;

                if (Environment.Is64BitOperatingSystem)
                {
                    progpath = string.Format("{0}GrpDllSetx64.exe", "C:\\Program Files\\GrpDll\\");
                }
                else
                {
                    progpath = string.Format("{0}GrpDllSetx86.exe", "C:\\Program Files\\GrpDll\\");
                }

                // TrustExplorerMode defaults to true in ServerConfigModel, which calls this method
                // after reading the server flag, so nothing happens here unless the server sent
                // false.
                if (Common.Instance.GrpServerInfo.TrustExplorerMode == false)
                {
                    Boolean isregist = false;
                    ServiceController[] services = ServiceController.GetServices();
                    // Either service name counts as registered, whatever the OS bitness, and the
                    // loop keeps scanning after a match.
                    foreach (var ser in services)
                    {
                        if (ser.ServiceName.Equals("GrpDllSet_X64") || ser.ServiceName.Equals("GrpDllSet_X86"))
                        {
                            isregist = true;
                        }
                    }

                    if (isregist == false)
                    {
                        if (Common.Instance.SettingHelper(progpath, "-install", "C:\\Program Files\\GrpDll\\", true))
                        {
                            CyraVan.Info("서비스 등록 : [GrpDllSet]");
                        }
                    }

                    // The start request runs whether installing was skipped, succeeded or failed.
                    if (Common.Instance.SettingHelper(progpath, "-start", "C:\\Program Files\\GrpDll\\", true))
                    {
                        CyraVan.Info("서비스 실행 : [GrpDllSet]");
                    }
                }                
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }
    }
}
