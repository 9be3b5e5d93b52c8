using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace GartaNo
{
    /// <summary>
    /// Changes a Windows service's start mode through the Service Control Manager.
    /// </summary>
    public static class ServiceHelper
    {
        #region  서비스 실행모드 변경
        // 매개변수가 NULL 이면 변경사항 없음.
        private const uint SERVICE_NO_CHANGE = 0xFFFFFFFF;

        /// <summary>
        /// Unicode selects the wide-character entry point. Every null string or char[] argument
        /// leaves that setting unchanged.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool ChangeServiceConfig(
            IntPtr hService,
            uint nServiceType,
            uint nStartType,
            uint nErrorControl,
            string lpBinaryPathName,
            string lpLoadOrderGroup,
            IntPtr lpdwTagId,
            [In] char[] lpDependencies,
            string lpServiceStartName,
            string lpPassword,
            string lpDisplayName);

        const uint SERVICE_QUERY_CONFIG = 0x00000001;
        const uint SERVICE_CHANGE_CONFIG = 0x00000002;
        const uint SC_MANAGER_ALL_ACCESS = 0x000F003F;

        [DllImport("advapi32.dll", EntryPoint = "OpenService", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr OpenService(
            IntPtr hSCManager,
            string lpServiceName,
            uint dwDesiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenSCManager(
            string machineName,
            string databaseName,
            uint dwAccess);
        [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle")]
        public static extern int CloseServiceHandle(IntPtr hSCObject);

        #endregion

        /// <summary>
        /// Changes only the start type. Every other setting is passed as SERVICE_NO_CHANGE or null
        /// so it stays as it is. The cast works because ServiceStartMode values match the manager's
        /// start types, e.g. Automatic = 2, Manual = 3, Disabled = 4.
        /// </summary>
        public static void ChangeStartMode(ServiceController svc, ServiceStartMode mode)
        {
            var scManagerHandle = OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);
            if (scManagerHandle == IntPtr.Zero)
                throw new ExternalException("Open Service Manager Error");

            var serviceHandle = OpenService(
                scManagerHandle,
                svc.ServiceName,
                SERVICE_QUERY_CONFIG | SERVICE_CHANGE_CONFIG);

            if (serviceHandle == IntPtr.Zero)
                throw new ExternalException("Open Service Error");

            var result = ChangeServiceConfig(
                serviceHandle,
                SERVICE_NO_CHANGE,
                (uint)mode,
                SERVICE_NO_CHANGE,
                null,
                null,
                IntPtr.Zero,
                null,
                null,
                null,
                null);

            if (result == false)
            {
                // Read right after the failed call, before any other P/Invoke can overwrite the
                // thread's last error.
                int nError = Marshal.GetLastWin32Error();
                var win32Exception = new Win32Exception(nError);
                throw new ExternalException("Could not change service start type: "
                    + win32Exception.Message);
            }

            CloseServiceHandle(serviceHandle);
            CloseServiceHandle(scManagerHandle);
        }
    }
}
