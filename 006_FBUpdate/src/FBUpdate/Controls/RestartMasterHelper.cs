using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace FBUpdate.Controls
{
    /// <summary>
    /// Asks the Windows Restart Manager which processes hold a file open.
    /// </summary>
    public static class RestartMasterHelper
    {
        const int ERROR_MORE_DATA = 234;
        const int CCH_RM_MAX_APP_NAME = 255;
        const int CCH_RM_MAX_SVC_NAME = 63;

        [StructLayout(LayoutKind.Sequential)]
        struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct RM_PROCESS_INFO
        {
            public RM_UNIQUE_PROCESS Process;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_APP_NAME + 1)]
            public string strAppName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_SVC_NAME + 1)]
            public string strServiceShortName;
            public int ApplicationType;
            public uint AppStatus;
            public uint TSSessionId;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bRestartable;
        }

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll")]
        static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, [In] RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        [DllImport("rstrtmgr.dll")]
        static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);

        /// <summary>
        /// The processes that have the file open; empty when none does or the query fails.
        /// </summary>
        public static List<Process> GetProcessesLockingFile(string path)
        {
            List<Process> processes = new List<Process>();
            uint handle;
            if (RmStartSession(out handle, 0, Guid.NewGuid().ToString()) != 0)
                return processes;

            try
            {
                if (RmRegisterResources(handle, 1, new string[] { path }, 0, null, 0, null) != 0)
                    return processes;

                uint needed, count = 0, reasons = 0;
                RM_PROCESS_INFO[] infos = null;
                int res = RmGetList(handle, out needed, ref count, null, ref reasons);
                if (res == ERROR_MORE_DATA)
                {
                    infos = new RM_PROCESS_INFO[needed];
                    count = needed;
                    res = RmGetList(handle, out needed, ref count, infos, ref reasons);
                }
                if (res != 0 || infos == null)
                    return processes;

                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        processes.Add(Process.GetProcessById(infos[i].Process.dwProcessId));
                    }
                    catch (ArgumentException) { }   // exited meanwhile
                }
            }
            finally
            {
                RmEndSession(handle);
            }
            return processes;
        }
    }
}
