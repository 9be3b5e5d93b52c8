namespace MegaService
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using MegaHelper;
    using MegaHelper.Model;
    using MegaService.Model;

    /// <summary>
    /// Started hidden by the MEGA controller after each mount, as
    /// MegaService.exe &lt;key&gt; &lt;IP&gt; &lt;Port&gt; &lt;ID&gt; &lt;PW&gt; &lt;DeviceID&gt; &lt;Drive&gt;, and killed by it.
    /// Each pass checks the drive and the server heartbeat and leaves the files the controller's
    /// watchdog reads under C:\Windows\Temp.
    /// </summary>
    internal static class Program
    {
        private const string LaunchKey = "13459705";
        private const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\FBMEGAS";
        private const string HeartBeatFile = @"C:\Windows\Temp\heartbeat.txt";
        private const string StorageFailFile = @"C:\Windows\Temp\mega_wfail.txt";
        private const string ServiceFailFile = @"C:\Windows\Temp\megaservicefail.txt";
        private const int Interval = 10000;

        private static readonly LogHelper Log = new LogHelper();
        private static readonly RegstrCtrl Reg = new RegstrCtrl();
        private static readonly BoxMegaHelper Helper = new BoxMegaHelper();
        private static string ip, port, id, pw, device, drive, localIp;

        static int Main(string[] args)
        {
            if (args.Length != 7 || args[0] != LaunchKey)
            {
                Log.Log_Error("Invalid arguments.");
                return 1;
            }
            ip = args[1]; port = args[2]; id = args[3]; pw = args[4]; device = args[5]; drive = args[6];
            localIp = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString();
            Log.Log_Info($"MegaService started. Server={ip}:{port} Device={device} Drive={drive}");

            int failCount = 0;
            bool? healthy = null;
            while (true)
            {
                // The heartbeat goes through fbmegas: if it cannot start at all ("Failed to exec."), the controller
                // is told to stop. A heartbeat ended by the controller's logout is only a failed pass.
                ResponseModel beat = Helper.HeartBeat(ip, port, id, pw, device);
                string msg = NoCmdLine(beat.Msg);
                if (msg.StartsWith("Failed to exec."))
                {
                    Log.Log_Critical(msg);
                    File.WriteAllText(ServiceFailFile, msg);
                    return 2;
                }

                string fault = !CheckDrive() ? $"Drive {drive}: is not mounted or not writable." : beat.Result ? null : msg;
                bool ok = fault == null;
                failCount = ok ? 0 : failCount + 1;
                if (!ok)
                    Log.Log_Warnning($"Health check failed ({failCount}): {fault}");
                if (healthy != ok)
                    Report(ok ? Constants.CLIENT_INTEGRITY_PASS_REGULAR : Constants.CLIENT_INTEGRITY_FAIL_REGULAR, fault ?? "Healthy.");
                healthy = ok;
                File.WriteAllText(HeartBeatFile, failCount.ToString());

                Thread.Sleep(Interval);
            }
        }

        /// <summary>
        /// The drive must be mounted and take the probe file the controller deletes. A write refused
        /// for a full disk leaves mega_wfail.txt for the controller's storage-full notice.
        /// </summary>
        private static bool CheckDrive()
        {
            if (Reg.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKLM_TYPE, ServiceKey, "Message") != "mounted")
                return false;
            try
            {
                File.WriteAllText(drive + @":\__heartbeat_check__.dat", DateTime.Now.ToString("o"));
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Log.Log_Error(ex.Message);
                // A full disk: ERROR_DISK_FULL (0x70) or ERROR_HANDLE_DISK_FULL (0x27, what Mono gives for it).
                if (ex.HResult == unchecked((int)0x80070070) || ex.HResult == unchecked((int)0x80070027))
                    File.WriteAllText(StorageFailFile, ex.Message);
                return false;
            }
        }

        private static void Report(string type, string value)
        {
            ResponseModel ret = Helper.AddEvent(type, localIp, drive, value, ip, port, id, pw, device);
            if (!ret.Result)
                Log.Log_Warnning($"Event {type} not reported: {NoCmdLine(ret.Msg)}");
        }

        /// <summary>
        /// The helper's messages end with the fbmegas command line, password included; it stays out.
        /// </summary>
        private static string NoCmdLine(string msg) => msg.Split(new[] { ", CmdLine=" }, StringSplitOptions.None)[0];
    }
}
