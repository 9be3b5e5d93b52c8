/*
 * Keeps the client's shared state in one process-wide instance and connects the desktop client to
 * its bridge library, the registry, a push channel and a small set of HTTP routes. At startup,
 * Init loads Info.xml, copies server settings into the registry and installs the UI delegate that
 * RunUI uses. Login then mounts a free drive letter, records it under the Mounted registry key and
 * may start the push client. Push messages, tray-menu clicks and HTTP routes all feed the same
 * fields and lead into ExitApplication, which unmounts, releases the bridge, clears the mount
 * records and ends the process once the bridge allows it. Other work here covers live-update
 * download, unzip and relaunch, product-key checks, ordering of icon-overlay registry keys and a
 * connection watchdog.
 */
using SimpleHttpServer.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using GartaNo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BoxMini.Model;
using GrpClient;
using BoxMini.ViewModel;
using System.Windows.Interop;
using System.Xml.Serialization;
using BoxMini.Properties;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;

namespace BoxMini
{
    /// <summary>
    /// Common에 대한 요약 설명입니다.
    /// </summary>
    public class Common : ModelBase
    {
        // Icon overlay
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        static extern void SHChangeNotify(long wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);
        /// <summary>
        /// These values go to SHChangeNotify in RefreshExplorer: the drive-add event with the
        /// SHCNF_PATH flag and null item pointers.
        /// </summary>
        const long SHCNE_DRIVEADD = 0x08000000;
        const long SHCNE_UPDATEDIR = 0x00001000;
        const UInt32 SHCNF_PATH = 0x0000;

        /// <summary>
        /// Running counter used as the value name under the Mounted registry key.
        /// SetRegistryMountDriveInfo increments it before each write, so the first mount is stored
        /// as value "1".
        /// </summary>
        public int nMountNum = 0;

        /// <summary>
        /// These Win32 imports are used by BringToFront to restore a window and then give it focus.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string SClassName, string SWindowName);
        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(IntPtr findname, int howShow);
        /// <summary>
        /// Show commands for ShowWindowAsync: 1 restores a minimized or maximized window to its
        /// normal size and position, 2 minimizes it and 3 maximizes it.
        /// </summary>
        public const int showNORMAL = 1;
        public const int showMINIMIZED = 2;
        public const int showMAXIMIZED = 3;

        /// <summary>
        /// IME imports used by ChangeIME to switch a window's input conversion mode.
        /// </summary>
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmGetContext(IntPtr hWnd);
        [DllImport("imm32.dll")]
        public static extern bool ImmSetConversionStatus(IntPtr hIMC, int fdwConversion, int fdwSentence);
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmGetDefaultIMEWnd(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr IParam);

        public AdminSetupWindow AdminSetupWindow { get; set; }
        /// <summary>
        /// Conversion-mode flags for ImmSetConversionStatus: 0 selects alphanumeric input and 1
        /// selects native-language input.
        /// </summary>
        public const int IME_CMODE_ALPHANUMERIC = 0x0;
        public const int IME_CMODE_NATIVE = 0x1;

        /// <summary>
        /// Settings read from Resources\Info.xml by Init. They keep their default values when that
        /// file does not exist.
        /// </summary>
        public InfoXmlModel Info { get; private set; } = new InfoXmlModel();
        public BridgeReportModel ReportControl = new BridgeReportModel();
        public ServiceSetModel ServiceCtrl { get { return _ServiceCtrl; } }
        public ServerConfigModel GrpServerInfo { get { return _GrpServerInfo; } }

        /// <summary>
        /// Tray icon that CreateTrayIcon fills and shows. NotifyIconHide hides it, and so does the
        /// final step of ExitApplication.
        /// </summary>
        private NotifyIcon ni = new NotifyIcon();

        public static MainWindow BaseWindow = null;
        public static CheckServerWindow CurrentCheckServerWindow = null;
        private ServiceSetModel _ServiceCtrl = new ServiceSetModel();
        private ServerConfigModel _GrpServerInfo = new ServerConfigModel();
        /// <summary>
        /// HKCU path where the client keeps its device, user, live-update and mount values. The
        /// Mounted subkey lives beneath it.
        /// </summary>
        public const string RegKey = @"Software\EldaDex\FilingBox Team";
        public const string GrpDllSetDirectory = @"C:\Program Files\GrpDll\";
        public const string MainTitle = "FilingBox Team";

        public const int MaxValue = 10000;

        public int nFakeState = 0;
        public bool checkFakeFileMode = false;

        // 단체사 별 고객 설정 정보
        public int Language { get; set; } = 1;

        public CloudServerManagerModel CloudServerManager { get; private set; } = new CloudServerManagerModel();

        /// <summary>
        /// Appliance address and port. Init fills them from Info.xml when auto search is on, and
        /// Login refuses to mount while DeviceIP is empty.
        /// </summary>
        public string DeviceIP;
        public string DeviceName;
        public int ServicePort;
        /// <summary>
        /// Push settings copied from the global setup by GetGlobalSetup and read by the connect
        /// loop in StartPushClient.
        /// </summary>
        public bool PushEnabled;
        public int PushServerPort;
        public string PushServerAddress = "";
        public string PushDomain = "";

        public string CyraVanLevel { get; set; } = "info";

        /// <summary>
        /// When this flag is set and the product key is invalid, ShowAdminSetupWindow returns
        /// without showing anything.
        /// </summary>
        public bool SeedKeyWindowFlag = false;

        // Productkey valid check
        public bool isLicenseExpiredKey = false;
        /// <summary>
        /// Product-key state filled by VerificationProductKey. The LicenseStatus values INVALID and
        /// ABUSE each select their own message in InvalidProductkeyMessage.
        /// </summary>
        public bool ValidProductKey = false;
        public string ProductKey = "";
        public string LicenseStatus = "";
        public string LicenseExpiredDate;
        public int LicenseMaxUsers;
        public string VerifyAddress = "";

        public string SvcIP;

        /// <summary>
        /// Installed live-update version and hash, loaded from the registry by LiveUpdateVerCheck.
        /// LiveUpdateFirstFlag marks that neither value was stored yet. LiveUpdateNewVerFlag marks
        /// that the server offers a different hash.
        /// </summary>
        public bool LiveUpdateNewVerFlag = false;
        public bool LiveUpdateFirstFlag = false;
        public string LiveUpdateCurrentVer = "";
        public string LiveUpdateCurrentHash = "";
        public string LiveUpdateUploadFileName = "";

        /// <summary>
        /// Details of the package the server offers, plus the local folder and path chosen by
        /// LiveUpdateDownloadFile. The download-success handler reads all of them to unzip and
        /// relaunch.
        /// </summary>
        public string LiveUpdateNewVer = "";
        public string LiveUpdateNewHash = "";
        public string LiveUpdateNewFile = "";
        public string LiveUpdateNewFilePath = "";
        public string LiveUpdateNewFileFolder = "";

        public string Buildstamp = string.Empty;
        public string Githash = string.Empty;
        /// <summary>
        /// Global setup flags written by GetGlobalSetup. BackupEnabled and RestoreEnabled are also
        /// changed by backup push commands.
        /// </summary>
        public bool PreparingStorage = false;
        public bool SetAdministrator = false;
        public bool FileEncryption = false;
        public string Private_Size = string.Empty;
        public bool BackupInCloud = false;
        public bool BackupEnabled = false;
        public bool RestoreEnabled = false;
        public bool UpdateEnabled = false;
        public bool TwoFactorAuthentication = false;
        public string CloudType;
        public string DropBoxtoken = "";
        public bool Used_SetDeviceIP = false;
        public bool IsMounted = false;
        public bool IsAdmin = false;
        public bool LoginFlag = false;
        public bool LicenseKeyChangeFlag = false;
        /// <summary>
        /// ExitApplication sets ShuttingDown, and the push connect loop checks it to stop retrying.
        /// Shutdown makes the exit call the bridge's Shutdown instead of UnmountAll.
        /// </summary>
        public bool ShuttingDown = false;
        public bool Shutdown = false;
        public string UserName { get; set; } = string.Empty;
        /// <summary>
        /// Thread that both exit paths abort before ending the process.
        /// </summary>
        public Thread webthread;

        /// <summary>
        /// Restore mounts to undo when restore is disabled. UnMountRestoreDirve removes each listed
        /// folder and then clears the flag.
        /// </summary>
        public bool bRestoreMount = false;
        public List<string> RestoreMountDrive = new List<string>();

        public string WebLink_mini = "http://help.vendor.example";

        /// <summary>
        /// These are raised from OnPushReceived, on the thread that delivered the push message,
        /// with a null sender and null arguments.
        /// </summary>
        public static event EventHandler OnEvent_backup_restore_enabled;
        public static event EventHandler OnEvent_backup_restore_disabled;
        public static event EventHandler OnEvent_backup_started;
        public static event EventHandler OnEvent_backup_finished;

        /// <summary>
        /// Wait window shown while the exit sequence runs. OnWaitWindowEventReceived creates it.
        /// </summary>
        public ExitAppWindow gCloseWaitWin;

        /// <summary>
        /// Internal events fired by ExitApplication, the show_setup route and the tray Exit item.
        /// Init attaches their handlers.
        /// </summary>
        private UserEvent waitWindowEvent = new UserEvent();
        private UserEvent adminWindowEvent = new UserEvent();
        private UserEvent exitEvent = new UserEvent();

        /// <summary>
        /// Drive letter without a colon, as returned by GetAvailableDriver. Login stores it after a
        /// successful mount.
        /// </summary>
        public string MountDriveLetter { get; set; }

        // 업그레이드 주기 일
        public int nUnlockPeriod = 3;

        /// <summary>
        /// Login sets UserID before the mount attempt. The password and client version are kept
        /// only when the mount returns 1.
        /// </summary>
        public string UserID { get; set; }
        public string UserPassword { get; set; }
        public string ClientVersion { get; set; }

        /// <summary>
        /// Delegate passed to Init that runs an action on the UI thread. RunUI sends work through
        /// it, and it stays null until Init runs.
        /// </summary>
        public static Action<Action> UIThread
        {
            get { return _actUIThread; }
            private set { _actUIThread = value; }
        }
        private static Action<Action> _actUIThread = null;
        /// <summary>
        /// Created when the type is first used. The private constructor keeps this the only
        /// instance, which Instance exposes.
        /// </summary>
        private static Common instance = new Common();

        public static Common Instance { get { return instance; } }

        private Common()
        {
        }

        public class AdminShowEventArg : EventArgs
        {
            public string sRetMsg;

            public AdminShowEventArg()
            {
            }
        }

        /// <summary>
        /// Call once at startup with a delegate that runs an action on the UI thread. It loads
        /// Info.xml from the Resources folder under the application base directory. When auto
        /// server search is on, it writes the appliance IP, port and search flag to the HKCU key
        /// and copies the IP and port into the instance. It then installs the UI delegate and hooks
        /// up the three internal event handlers.
        /// </summary>
        public static void Init(Action<Action> act)
        {
            string sFile = string.Format(@"{0}Resources\Info.xml", AppDomain.CurrentDomain.BaseDirectory);
            if (!string.IsNullOrWhiteSpace(sFile) && File.Exists(sFile))
            {
                Instance.Info = GartaNo.Util.NMXmlHelper.DeserializeFromFile<InfoXmlModel>(sFile);
            }

            // Registry writes happen only in auto-search mode. Otherwise DeviceIP and ServicePort
            // keep whatever values were set elsewhere.
            if (Instance.Info.IsAutoSearchServer)
            {
                try
                {
                    // 무조건 IP를 공통 정보에서 적용해 준다. 
                    cutie.RegDB reg = new cutie.RegDB(Microsoft.Win32.Registry.CurrentUser, RegKey, true);
                    if (reg != null)
                    {
                        reg.Get("AutoServerFind");
                        reg["DeviceIP"] = Instance.Info.ApplianceSvr.ServerIP.ToString();
                        reg["ServicePort"] = Instance.Info.ApplianceSvr.ServerPort.ToString();
                        // bool.ToString gives "True", so the stored value is "TRUE".
                        reg["AutoServerFind"] = Instance.Info.IsAutoSearchServer.ToString().ToUpper();
                        reg.Close();
                    }
                    Instance.DeviceIP = Instance.Info.ApplianceSvr.ServerIP;
                    Instance.ServicePort = Instance.Info.ApplianceSvr.ServerPort;
                }
                catch(Exception e)
                {
                    // A registry failure is logged and printed to the console. Startup continues
                    // without the registry values and without the IP and port assignment.
                    CyraVan.Debug($"## Common.Init() Error : [{e.ToString()}] ");
                    Console.WriteLine(e.ToString());
                }
            }

            // The delegate is installed only after the registry work, so any RunUI call made
            // before this point runs on the caller's thread.
            UIThread = act;

            Instance.waitWindowEvent.Handler += Instance.OnWaitWindowEventReceived;
            Instance.adminWindowEvent.Handler += Instance.OnAdminWindowEventReceived;
            Instance.exitEvent.Handler += Instance.OnExitEventReceived;
        }

        /// <summary>
        /// Keeps this client's overlay subkeys (names containing FBT_) ahead of all other overlay
        /// subkeys under HKLM by padding their names with leading spaces. A space sorts before
        /// letters and digits, so more leading spaces list a name earlier. Example: other entries
        /// have at most 3 spaces and FBT_ entries have 2, so every FBT_ key is renamed with 4
        /// spaces and IconOverlayNum is set to "4". If the FBT_ entries already had 4 spaces,
        /// nothing is renamed. Errors, such as lacking write access to HKLM, are only logged.
        /// </summary>
        public static void CheckShellIconOverlay()
        {
            try
            {
                //Icon overlay registry key
                string regKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers";
                CyraVan.Debug($"## CheckShellIconOverlay => regKey : [{regKey}] ");
               
                int maxCnt = 0; // 가장 큰 값을 찾기 위한 변수 : box_appliance 가 등록된 값
                int maxCntFBT = 0; //최신 값을 찾기 위한 변수 : FBT_
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey))
                {
                    if (key != null)
                    {
                        foreach (string symbolLinkName in key.GetSubKeyNames())
                        {
                            // Names without FBT_ count as other overlays. The two maximum counts
                            // are tracked separately.
                            if (symbolLinkName.Contains("FBT_") == false)
                            {
                                int count = instance.GetLeftSpaceCount(symbolLinkName);
                                if (count > maxCnt)
                                {
                                    maxCnt = count;
                                }
                            }
                            else
                            {
                                int count = instance.GetLeftSpaceCount(symbolLinkName);
                                if (count > maxCntFBT)
                                {
                                    maxCntFBT = count;
                                }
                            }
                        }
                    }
                    else
                    {
                        CyraVan.Error($"## CheckShellIconOverlay => Registry key not found: : [{key}] ");
                    }
                }

                // A tie also triggers renaming, because equal counts would leave other entries
                // level with the FBT_ ones. This way FBT_ moves one space further ahead.
                if (maxCnt >= maxCntFBT)
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey))
                    {
                        if (key != null)
                        {
                            string value = $"{maxCnt+1}";                    // 현재 가장 큰값에서 + 1 을 한값으로 기존의 상황에서 변경
                            // The count is stored under the client's own HKCU key, not under the
                            // overlay key.
                            RegSetValue(RegKey, "IconOverlayNum", value);   // 가장 큰값으로 설정해준다.

                            foreach (string symbolLinkName in key.GetSubKeyNames())
                            {
                                if (symbolLinkName.Contains("FBT_") == true)
                                {
                                    // The new name is the trimmed name with maxCnt + 1 spaces in
                                    // front. Any existing padding is replaced, not added to.
                                    string newValue = instance.AddtLeftSpaceCount(symbolLinkName, maxCnt + 1);
                                    ChangeNameShellIconOverlay(symbolLinkName, newValue);
                                    CyraVan.Debug($"## CheckShellIconOverlay => Name : [{symbolLinkName}], newName=[{newValue}], maxCnt = {maxCnt},  maxCntFBT = {maxCntFBT}");
                                }
                            }
                        }
                        else
                        {
                            CyraVan.Error($"## CheckShellIconOverlay => Registry key not found: : [{key}] ");
                        }
                    }
                }

                // This runs in every case, after any renaming, to drop older FBT_ keys that have
                // fewer spaces than the newest one.
                DeleteShellIconOverlay(); // 만약 값이 중복된다면 미리 되어 있는 FBT_ 를 삭제한다.
            }
            catch (Exception ex)
            {
                CyraVan.Error($"## CheckShellIconOverlay Error : [{ex.ToString()}] ");
            }
        }

        /// <summary>
        /// Makes two passes over the overlay key. The first finds the largest leading-space count
        /// among FBT_ subkeys, and the second deletes every FBT_ subkey with fewer spaces. Example:
        /// FBT_ keys with 2 and 4 spaces leave only the 4-space key, and keys that tie at the
        /// maximum all stay. With no FBT_ key the maximum stays 0, so nothing is deleted.
        /// </summary>
        public static void DeleteShellIconOverlay()
        {
            try
            {
                //Icon overlay registry key
                string regKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers";

                int maxCntFBT = 0; //최신 값을 찾기 위한 변수 : FBT_

                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey))
                {
                    if (key != null)
                    {
                        foreach (string symbolLinkName in key.GetSubKeyNames())
                        {
                            if (symbolLinkName.Contains("FBT_") == true)
                            {
                                int count = instance.GetLeftSpaceCount(symbolLinkName);
                                if (count > maxCntFBT)
                                {
                                    maxCntFBT = count;
                                }
                            }
                        }
                    }
                    else
                    {
                        CyraVan.Error($"## DeleteShellIconOverlay => Registry key not found: : [{key}] ");
                    }
                }

                // The key is opened again because the first handle was disposed when the previous
                // using block ended.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey))
                {
                    if (key != null)
                    {
                        foreach (string symbolLinkName in key.GetSubKeyNames())
                        {
                            if (symbolLinkName.Contains("FBT_") == true)
                            {
                                int count = instance.GetLeftSpaceCount(symbolLinkName);
                                if (maxCntFBT > count)
                                {
                                    DeleteNameShellIconOverlay(symbolLinkName);
                                }
                            }
                        }
                    }
                    else
                    {
                        CyraVan.Error($"## DeleteShellIconOverlay => Registry key not found: : [{key}] ");
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Error($"## DeleteShellIconOverlay Error : [{ex.ToString()}] ");
            }
        }

        /// <summary>
        /// Renames an overlay subkey by creating a key under the new name and moving the old key's
        /// default value into it, since the registry API has no rename. Any existing key with the
        /// new name is removed first; passing false suppresses the error when it does not exist.
        /// Only the unnamed default value is copied, so other values and nested keys of the old key
        /// are lost with it. Failures are logged, not thrown.
        /// </summary>
        public static void ChangeNameShellIconOverlay(string oldSubKeyName, string newSubKeyName)
        {
            try
            {
                string regKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers";
                CyraVan.Debug($"## ChangeNameShellIconOverlay => regKey : [{regKey}] ");
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey, true))
                {
                    if (key != null)
                    {
                        // The rename runs only when the old name is listed. Otherwise nothing is
                        // created or deleted.
                        if (key.GetSubKeyNames().Contains(oldSubKeyName))
                        {
                            // Clearing the target first means CreateSubKey starts from an empty
                            // key even when the new name already exists.
                            key.DeleteSubKeyTree(newSubKeyName, false);
                            key.CreateSubKey(newSubKeyName).Close();
                            RegistryKey newKey = key.OpenSubKey(newSubKeyName, true);
                            RegistryKey oldKey = key.OpenSubKey(oldSubKeyName, true);
                            // string.Empty refers to the key's default value.
                            newKey.SetValue(string.Empty, oldKey.GetValue(string.Empty));
                            key.DeleteSubKeyTree(oldSubKeyName);
                            CyraVan.Debug($"## ChangeNameShellIconOverlay =>  regKey=[{regKey}], subkey change : [{oldSubKeyName}] -> [{newSubKeyName}] ");
                        }
                        else
                        {
                            CyraVan.Error($"## ChangeNameShellIconOverlay => subkey not found: : [{oldSubKeyName}] ");
                        }
                    }
                    else
                    {
                        CyraVan.Error($"## ChangeNameShellIconOverlay => Registry key not found: : [{regKey}] ");
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Error($"## ChangeNameShellIconOverlay Error : [{ex.ToString()}] ");
            }
        }

        /// <summary>
        /// Deletes one overlay subkey and all its children if that name is listed. A missing name
        /// or missing parent key is logged as an error, and nothing is thrown.
        /// </summary>
        public static void DeleteNameShellIconOverlay(string oldSubKeyName)
        {
            try
            {
                string regKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers";
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey, true))
                {
                    if (key != null)
                    {
                        if (key.GetSubKeyNames().Contains(oldSubKeyName))
                        {
                            key.DeleteSubKeyTree(oldSubKeyName);
                            CyraVan.Debug($"## DeleteNameShellIconOverlay =>  regKey=[{regKey}], subkey delete : [{oldSubKeyName}] ");
                        }
                        else
                        {
                            CyraVan.Error($"## DeleteNameShellIconOverlay => subkey not found: : [{oldSubKeyName}] ");
                        }
                    }
                    else
                    {
                        CyraVan.Error($"## DeleteNameShellIconOverlay => Registry key not found: : [{regKey}] ");
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Error($"## DeleteNameShellIconOverlay Error : [{ex.ToString()}] ");
            }
        }

        /// <summary>
        /// Counts only the run of spaces at the start and stops at the first other character; tabs
        /// do not count. Example: "  FBT_A" gives 2, "FBT_A" gives 0, and a string of only spaces
        /// gives its length.
        /// </summary>
        public int GetLeftSpaceCount(string str)
        {
            int count = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == ' ')
                    count++;
                else
                    break;
            }
            return count;
        }

        /// <summary>
        /// Builds count spaces and appends the trimmed string, so padding on either side is
        /// replaced. Example: ("  FBT_A", 4) gives "    FBT_A". A count of 0 or less only trims.
        /// </summary>
        public string AddtLeftSpaceCount(string str, int count)
        {
            string space = "";
            for (int i = 0; i < count; i++)
            {
                space = space + " ";
            }
            space = space + str.Trim();
            return space;
        }

        /// <summary>
        /// Handles the wait event fired by ExitApplication. It runs on the UI through RunUI and
        /// keeps the new window in gCloseWaitWin.
        /// </summary>
        private void OnWaitWindowEventReceived(object sender, EventArgs e)
        {
            RunUI(() =>
            {
                HideCheckServerWindow();
                gCloseWaitWin = new ExitAppWindow();
                gCloseWaitWin.Show();
            });
        }

        /// <summary>
        /// Handles the show_setup route. The window must be created on the dispatcher thread, so
        /// the call goes through Invoke, which waits until ShowAdminSetupWindow returns.
        /// </summary>
        private void OnAdminWindowEventReceived(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                ShowAdminSetupWindow();
            }));
        }

        /// <summary>
        /// Handles the tray Exit item. The work runs on a new thread, so the click returns at once
        /// while ExitApplication waits on its confirmation dialog. Only after confirmation does it
        /// abort webthread, stop the watchdog and end the process with code 0.
        /// </summary>
        private void OnExitEventReceived(object sender, EventArgs e)
        {
            Thread appThrd = new Thread(() =>
            {
                if (ExitApplication(ShowExitMsg: true) == true)
                {
                    Instance.webthread.Abort();

                    //webthread 의 서버 소켓을 닫는 것만으로는 webthread 가 죽지 않는 경우가 있다. 그래서 sleep 하여 자연적으로 죽도록 한 뒤 프로세스를 자살시킨다.
                    Thread.Sleep(300);
                    StopCheckConnection();
                    Environment.Exit(0);
                }
            });
            appThrd.Start();
        }

        /// <summary>
        /// Route table for the HTTP server, rebuilt on every read. Each route matches the request
        /// path against its regular expression and answers with status 200. am_i_admin answers YES
        /// or NO from IsAdmin, close_app runs the same confirmed exit as the tray Exit item, and
        /// show_setup fires the admin window event.
        /// </summary>
        public static List<Route> GET
        {
            get
            {
                return new List<Route>
                {
                    new Route
                    {
                        // The pattern is anchored only at the start, so longer paths that begin
                        // with this text also match.
                        UrlRegex = @"^\/am_i_admin",
                        Method = "GET",
                        Callable = (HttpRequest request) =>
                        {
                            Console.WriteLine("am_i_admin received");
                            // The reason phrase is YES for both answers; only the body differs.
                            string response = "NO";
                            if (Instance.IsAdmin == true)
                            {
                                response = "YES";
                            }
                            return new HttpResponse()
                            {
                                 ContentAsUTF8 = response,
                                 ReasonPhrase = "YES",
                                 StatusCode = "200"
                            };
                        }
                    },
                    new Route
                    {
                        UrlRegex = @"^\/close_app",
                        Method = "GET",
                        Callable = (HttpRequest request) =>
                        {
                            Console.WriteLine("close_app received");

                            // The request is held until the user answers the confirmation. If the
                            // exit is declined, the route falls through to the normal 200
                            // response.
                            if (ExitApplication(ShowExitMsg: true) == true)
                            {
                                Instance.webthread.Abort();

                                //webthread 의 서버 소켓을 닫는 것만으로는 webthread 가 죽지 않는 경우가 있다. 그래서 sleep 하여 자연적으로 죽도록 한 뒤 프로세스를 자살시킨다.
                                Thread.Sleep(300);
                                StopCheckConnection();
                                Environment.Exit(0);

                                Instance.gCloseWaitWin.Close();
                            }

                            return new HttpResponse()
                            {
                                ContentAsUTF8 = "From SimpleHttpServer",
                                ReasonPhrase = "OK",
                                StatusCode = "200"
                            };
                        }
                    },
                    new Route
                    {
                        UrlRegex = @"^\/show_setup",
                        Method = "GET",
                        Callable = (HttpRequest request) =>
                        {
                            // The route only fires the event; the window opens through
                            // OnAdminWindowEventReceived. The response has no body.
                            Instance.adminWindowEvent.Trigger();

                            return new HttpResponse()
                            {
                                ReasonPhrase = "OK",
                                StatusCode = "200"
                            };
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Hands the action to the delegate installed by Init. Before Init, the action runs inline
        /// on the calling thread. Whether the call waits for the action depends on that delegate.
        /// </summary>
        public static void RunUI(Action act)
        {
            if(UIThread != null)
            {
                UIThread(act);
            }
            else
            {
                act();
            }
        }

        /// <summary>
        /// Current push connection. StartPushClient replaces it and ExitApplication clears it.
        /// </summary>
        public static Push push = null;

        /// <summary>
        /// Drops any previous connection and starts a thread that retries DoConnect once a second
        /// until it succeeds or ShuttingDown is set. The method returns at once. push is assigned
        /// from the new thread, so it can still be null right after the call. Example: if the
        /// server is unreachable for about 5 seconds, roughly five attempts fail before the
        /// connection is made.
        /// </summary>
        public static void StartPushClient()
        {
            if (push != null)
            {
                push.DoDisconnect();
                push = null;
            }
            Thread pushThread = new Thread(() =>
            {
                // A new Push object is created on every call, after the previous one was
                // disconnected.
                push = new Push();
                while (Instance.ShuttingDown == false)
                {
                    // Uses the push settings from GetGlobalSetup and the UserID set by Login, with
                    // an empty last argument.
                    if(push.DoConnect(Instance.PushServerAddress, Instance.PushServerPort, Instance.PushDomain, Instance.UserID, "") == true)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                }
            });
            pushThread.Start();
        }

        /// <summary>
        /// Shared window for push notices. Each handler creates a new one once the old one reports
        /// IsClosed, because a closed WPF window cannot be shown again.
        /// </summary>
        protected static ShowMessageWindow showMessageWindow = new ShowMessageWindow();

        /// <summary>
        /// Handles one push message: a JSON object with command and arg fields, matched by exact
        /// command text. Commands that touch windows go through RunUI. Backup and restore commands
        /// update the flags and raise the static events on the calling thread. Any other command
        /// changes nothing.
        /// </summary>
        public static void OnPushReceived(string message)
        {
            // JObject.Parse throws on text that is not a JSON object, and this method does not
            // catch that.
            dynamic pushMessage = JObject.Parse(message);

            string command = pushMessage.command;
            string arg = pushMessage.arg;

            CyraVan.Debug($"## Push command : [{command.ToString()}] message : [{arg}]");
            if (command == "box_appliance_change_global_setup")
            {
            }
            else if (command == "box_appliance_reset")
            {
            }
            else if (command == "box_appliance_remove_user")
            {
                // The notice is modal, so the exit prompt from ExitApplication appears only after
                // the user closes it.
                RunUI(() =>
                {
                    if (showMessageWindow.IsClosed == true)
                    {
                        showMessageWindow = new ShowMessageWindow();
                    }
                    showMessageWindow.MessageTitle = GetString("KickedOutTitle");
                    showMessageWindow.MessageContent = GetString("KickedOutDescription");
                    showMessageWindow.ShowDialog();
                    ExitApplication(true, false);
                });
            }
            else if (command == "box_appliance_sync_error")
            {
                // The notice is non-modal, and the file name from arg is appended to the localized
                // description.
                RunUI(() =>
                {
                    if (showMessageWindow.IsClosed == true)
                    {
                        showMessageWindow = new ShowMessageWindow();
                    }
                    showMessageWindow.MessageTitle = GetString("SyncErrorTitle");
                    showMessageWindow.MessageContent = GetString("SyncErrorDescription") + string.Format(" File : {0}", arg);
                    showMessageWindow.Show();
                });
            }
            else if (command == "report") // {"internal_push":"true","korean_message":"\uc2dc\uc2a4\ud15c\uc1a1\uc2e0","english_message":"SystemReport","command":"report"}
            {
                RunUI(() =>
                {
                    if (showMessageWindow.IsClosed == true)
                    {
                        showMessageWindow = new ShowMessageWindow();
                    }
                    string msg = "";
                    showMessageWindow.MessageTitle = GetString("ReportTitle");
                    // Only ko-KR and en-US select a text from the message. For any other culture
                    // the report window shows an empty body.
                    switch (Thread.CurrentThread.CurrentCulture.ToString())
                    {
                        case "ko-KR":
                            msg = pushMessage.korean_message;
                            break;
                        case "en-US":
                            msg = pushMessage.english_message;
                            break;
                    }
                    showMessageWindow.MessageContent = msg;
                    showMessageWindow.Show();
                });
            }
            else if (command == "imaging_box_incoming_files")
            {
                // Asks the bridge to signal a change on the mounted private folder path that the
                // bridge itself reports.
                GrpClient.BridgeWrapper.BoxApplianceFolderChangeNotify(GrpClient.BridgeWrapper.BoxApplianceGetMountedPrivatePath());
            }
            else if (command == "box_appliance_backup_enabled")
            {
            }
            else if (command == "box_appliance_backup_disabled")
            {
            }
            else if (command == "box_appliance_backup_started")
            {
                // Backup stays disabled while one runs; the finished command turns it back on.
                Instance.BackupEnabled = false;
                if (OnEvent_backup_started != null)
                {
                    OnEvent_backup_started(null, null);
                }
            }
            else if (command == "box_appliance_backup_finished")
            {
                // Finishing re-enables backup and raises the enabled event first, then the
                // finished event.
                Instance.BackupEnabled = true;
                if (OnEvent_backup_restore_enabled != null)
                {
                    OnEvent_backup_restore_enabled(null, null);
                }
                if (OnEvent_backup_finished != null)
                {
                    OnEvent_backup_finished(null, null);
                }
            }
            else if (command == "box_appliance_backup_failed")
            {
            }
            else if (command == "box_appliance_backup_restore_enabled")
            {
                Instance.BackupEnabled = true;
                Instance.RestoreEnabled = true;
                if (OnEvent_backup_restore_enabled != null)
                {
                    OnEvent_backup_restore_enabled(null, null);
                }
            }
            else if(command == "box_appliance_backup_restore_disabled")
            {
                // Disabling also calls UnMountRestoreDirve, which removes any restore mounts in
                // the background.
                Instance.BackupEnabled = false;
                Instance.RestoreEnabled = false;
                if (OnEvent_backup_restore_disabled != null)
                {
                    OnEvent_backup_restore_disabled(null, null);
                }
                UnMountRestoreDirve();
            }
        }

        /// <summary>
        /// Returns the file's MD5 hash as 32 uppercase hex digits. BitConverter produces pairs like
        /// "9E-10", which the Replace call turns into "9E10". Any failure, such as a missing or
        /// locked file, is logged and returns an empty string.
        /// </summary>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(fileName))
                    {
                        return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Fetches the global setup JSON from the bridge and copies it into the instance. An empty
        /// reply is logged, shows a message box and leaves every field unchanged. Flags compared
        /// with "true" become true only for that exact text. The backup, restore and update flags,
        /// the push port and the size are assigned by dynamic conversion of the JSON values as
        /// given.
        /// </summary>
        public static void GetGlobalSetup()
        {
            string res = GrpClient.BridgeWrapper.BoxApplianceGetGlobalSetup();
            if(StringExt.IsEmpty(res))
            {
                CyraVan.Critical("Can't get the global setup information");
                Instance.ShowMessageBox(null, "", "Can't get global setup information");
                return;
            }
            CyraVan.Debug($"GetGlobalSetup : {res}");
            dynamic m = JObject.Parse(res);
            Instance.PreparingStorage = m.preparing_storage == "true";
            Instance.SetAdministrator = m.set_administrator == "true";
            Instance.FileEncryption = m.file_encryption == "true";
            Instance.CloudType = m.cloud_type;
            Instance.PushEnabled = m.push_enabled == "true";
            Instance.PushServerAddress = m.push_server_address;
            Instance.PushServerPort = m.push_server_port;
            Instance.PushDomain = m.push_domain;
            Instance.BackupEnabled = m.backup_enabled;
            Instance.RestoreEnabled = m.restore_enabled;
            Instance.UpdateEnabled = m.update_enabled;
            Instance.TwoFactorAuthentication = m.two_factor_authentication == "true";
            Instance.Private_Size = m.private_size;
        }

        /*
         * 상품키 인증 API
         */
        public static void VerificationProductKey()
        {
            // Checks ProductKey against VerifyAddress through the bridge and rewrites the license
            // fields from the reply. An empty reply, a missing ProductKeyID or an empty one all
            // mark the key invalid and expired and clear the key and expiry date. A reply with a
            // key copies every license field, and a key reported invalid is then also treated as
            // expired. Whenever the key ends up invalid, the bridge is told through
            // SetExpiredKeyLicense.
            CyraVan.Debug($"==========VerificationProductKey : start ProductKey={Instance.ProductKey}, VerifyAddress={Instance.VerifyAddress}");
            string res = GrpClient.BridgeWrapper.BoxApplianceVerificationProductKey(Instance.ProductKey, Instance.VerifyAddress);
            if (StringExt.IsEmpty(res))
            {
                Instance.ValidProductKey = false;
                Instance.isLicenseExpiredKey = true;
                Instance.ProductKey = "";
                Instance.LicenseExpiredDate = "";
                // The empty-reply path reports to the bridge and returns here, skipping the shared
                // report at the end.
                GrpClient.BridgeWrapper.SetExpiredKeyLicense(Instance.isLicenseExpiredKey);
                return;
            }
            else
            {
                dynamic keyInfo = JObject.Parse(res);
                CyraVan.Debug($"==========VerificationProductKey : {res}");
                // The null check handles a missing field and the following "" check an empty one.
                if (keyInfo.ProductKeyID != null)
                {
                    if (keyInfo.ProductKeyID != "")
                    {
                        Instance.ProductKey = keyInfo.ProductKeyID;
                        Instance.ValidProductKey = keyInfo.ValidProductKey;
                        Instance.isLicenseExpiredKey = keyInfo.LicenseExpiredKey;
                        Instance.LicenseExpiredDate = keyInfo.LicenseExpiredDate;
                        Instance.LicenseMaxUsers = keyInfo.LicenseMaxUsers;
                        Instance.LicenseStatus = keyInfo.LicenseStatus;
                        // Example: ValidProductKey false with LicenseExpiredKey false still ends
                        // with isLicenseExpiredKey set to true.
                        if (Instance.ValidProductKey == false)
                        {
                            Instance.isLicenseExpiredKey = true;
                        }
                    }
                    else
                    {
                        Instance.ValidProductKey = false;
                        Instance.isLicenseExpiredKey = true;
                        Instance.ProductKey = "";
                        Instance.LicenseExpiredDate = "";
                        Instance.LicenseStatus = "";
                    }
                }
                else
                {
                    Instance.ValidProductKey = false;
                    Instance.isLicenseExpiredKey = true;
                    Instance.ProductKey = "";
                    Instance.LicenseExpiredDate = "";
                    Instance.LicenseStatus = "";
                }
            }

            if (Instance.ValidProductKey == false)
            {
                GrpClient.BridgeWrapper.SetExpiredKeyLicense(Instance.isLicenseExpiredKey);
            }
        }

        /// <summary>
        /// Logs the message as an error, then throws a plain Exception with the same text. Callers
        /// have to catch it.
        /// </summary>
        public static void RaiseException(string message)
        {
            CyraVan.Error(message);
            throw new Exception(message);
        }

        /// <summary>
        /// Restores the window to its normal state first, then asks for foreground focus.
        /// ShowWindowAsync queues the show command and does not wait for the target window.
        /// </summary>
        public static void BringToFront(IntPtr hWnd)
        {
            ShowWindowAsync(hWnd, showNORMAL);
            SetForegroundWindow(hWnd); 
        }

        /// <summary>
        /// Sends a drive-added shell change notification with both item pointers null.
        /// </summary>
        public void RefreshExplorer()
        {
            SHChangeNotify(SHCNE_DRIVEADD, SHCNF_PATH, IntPtr.Zero, IntPtr.Zero);
        }

        public void ExpiredProductkeyMessage()
        {
            Instance.ShowMessageBox(null, "", GetString("ProductkeyExpiredError"));
        }
        /// <summary>
        /// Picks the message from LicenseStatus as set by VerificationProductKey. INVALID and ABUSE
        /// have their own texts; any other status, including an empty one, gets the general
        /// registration error.
        /// </summary>
        public void InvalidProductkeyMessage(Window main)
        {
            if (Instance.LicenseStatus == "INVALID")
            {
                Instance.ShowMessageBox(main, "", GetString("InvalidProductkeyRegisterError"));
            }
            else if (Instance.LicenseStatus == "ABUSE")
            {
                Instance.ShowMessageBox(main, "", GetString("AbuseProductkeyRegisterError"));
            }
            else
            {
                Instance.ShowMessageBox(main, "", GetString("ProductkeyRegisterError"));
            }
        }

        /// <summary>
        /// Completion handler for an upload. It shows the new hash on the admin window, disables
        /// the apply button and stops the loading animation started by LiveUpdateUploadFileApply.
        /// It touches AdminSetupWindow controls directly, so that window must be open and the call
        /// must be on the UI thread.
        /// </summary>
        public void LiveUpdateUploadFileSuccess()
        {
            CyraVan.Debug($"LiveUpdateUploadFileSuccess() = {Instance.LiveUpdateNewFile}, Ver = {Instance.LiveUpdateNewVer}, hash = {Instance.LiveUpdateNewHash}");
            Instance.AdminSetupWindow.txtClientNewHashValue.Content = Instance.LiveUpdateNewHash;
            Instance.AdminSetupWindow.ClientNewHashName.Visibility = System.Windows.Visibility.Visible;
            Instance.AdminSetupWindow.btnLiveUpdateApply.IsEnabled = false;
            Instance.AdminSetupWindow.LoadingControl.Visibility = System.Windows.Visibility.Collapsed;
            var sb = (System.Windows.Media.Animation.Storyboard)Instance.AdminSetupWindow.FindResource("LoadingImg");
            sb.Stop();
        }

        /// <summary>
        /// Loads the installed version and hash from the HKCU key, but only when either one is
        /// missing in memory. If the registry also lacks one of them, LiveUpdateFirstFlag is set.
        /// LiveUpdateDownloadFileInfo then adopts the server's offer as current instead of flagging
        /// an update.
        /// </summary>
        public void LiveUpdateVerCheck()
        {
            if (StringExt.IsEmpty(Instance.LiveUpdateCurrentVer) || StringExt.IsEmpty(Instance.LiveUpdateCurrentHash))
            {
                cutie.RegDB reg = new cutie.RegDB(Microsoft.Win32.Registry.CurrentUser, RegKey);
                Instance.LiveUpdateCurrentVer = reg.Get("LiveUpdateVer");
                Instance.LiveUpdateCurrentHash = reg.Get("LiveUpdateHash");
                reg.Close();
                if (StringExt.IsEmpty(Instance.LiveUpdateCurrentVer) || StringExt.IsEmpty(Instance.LiveUpdateCurrentHash))
                {
                    Instance.LiveUpdateFirstFlag = true;
                }
            }
        }

        /// <summary>
        /// Shows the loading animation, sends the new file's name, version and hash to the bridge,
        /// waits one second, then uploads the file at LiveUpdateNewFilePath. The caller's thread is
        /// held for that second.
        /// </summary>
        public void LiveUpdateUploadFileApply()
        {
            Instance.AdminSetupWindow.LoadingControl.Visibility = System.Windows.Visibility.Visible;
            var sb = (System.Windows.Media.Animation.Storyboard)Instance.AdminSetupWindow.FindResource("LoadingImg");
            sb.Begin();
            GrpClient.BridgeWrapper.LiveUpdateUploadFileInfo(instance.LiveUpdateNewFile, instance.LiveUpdateNewVer, instance.LiveUpdateNewHash);
            Thread.Sleep(1000);
            GrpClient.BridgeWrapper.LiveUpdateUploadFile(instance.LiveUpdateNewFilePath);
        }

        /// <summary>
        /// Makes sure a fixed live-update folder under %PROGRAMDATA% exists, then asks the bridge
        /// to download the offered file into it. The folder string ends with a backslash.
        /// UnZipFiles and the copy step rely on that, because they join it to names by plain
        /// concatenation.
        /// </summary>
        public void LiveUpdateDownloadFile()
        {
            string fileFolder = string.Empty;

            fileFolder = Environment.ExpandEnvironmentVariables(@"%PROGRAMDATA%") + @"\Namusoft\FilingBox Team\LiveUpdate\";
            if (!Directory.Exists(fileFolder))
            {
                Directory.CreateDirectory(fileFolder);
            }

            // The folder and path are stored for LiveUpdateDownloadFileSuccess, which runs after
            // the download.
            Instance.LiveUpdateNewFileFolder = fileFolder;
            string filePath = Path.Combine(fileFolder, Instance.LiveUpdateNewFile);
            CyraVan.Debug($"LiveUpdateDownloadFile() Folder = {Instance.LiveUpdateNewFileFolder}, File = {filePath}");
            Instance.LiveUpdateNewFilePath = filePath;
            GrpClient.BridgeWrapper.LiveUpdateDownloadFile(filePath);
        }

        /// <summary>
        /// Runs after a download. It closes the admin window, records the new version and hash in
        /// the registry as installed, unzips the package into the same folder and deletes the zip.
        /// It then copies LiveUpdateWin.exe next to the running assembly, tells the user, and
        /// starts the copied program. An IO error during the copy is only logged, and the program
        /// is still started from the target path.
        /// </summary>
        public void LiveUpdateDownloadFileSuccess()
        {
            if (Instance.AdminSetupWindow != null)
            {
                Instance.AdminSetupWindow.Close();
            }
            CyraVan.Debug($"LiveUpdateDownloadFileSuccess() = {Instance.LiveUpdateNewFile}, Ver= {Instance.LiveUpdateCurrentVer}, hash = {Instance.LiveUpdateCurrentHash}");
            // The registry is updated before the unzip, so the new hash counts as installed even
            // if extraction fails.
            RegSetValue(RegKey, "LiveUpdateVer", Instance.LiveUpdateNewVer);
            RegSetValue(RegKey, "LiveUpdateHash", Instance.LiveUpdateNewHash);
            CyraVan.Debug($"LiveUpdateDownloadFileSuccess() Folder = {Instance.LiveUpdateNewFileFolder}, File = {Instance.LiveUpdateNewFilePath}");

            // Unzip
            UnZipFiles(Instance.LiveUpdateNewFilePath, Instance.LiveUpdateNewFileFolder, "", true);

            //Copy
            string currentDirName = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The source path relies on LiveUpdateNewFileFolder ending with a backslash.
            string sourceFile = Instance.LiveUpdateNewFileFolder + "LiveUpdateWin.exe";
            string targetFile = currentDirName + "\\LiveUpdateWin.exe";

            CyraVan.Debug($"LiveUpdateDownloadFileSuccess() Copy = {sourceFile} to {targetFile}");
            try
            {
                // Passing true overwrites any existing copy in the program folder.
                File.Copy(sourceFile, targetFile, true);
            }
            catch(IOException iox)
            {
                CyraVan.Info($"LiveUpdateDownloadFileSuccess() Copy Error = {iox.Message}");
            }

            // The message is modal, so the program starts only after the user dismisses it.
            Instance.ShowMessageBox(null, GetString("LiveUpdate"), GetString("LiveUpdate_Completed"), BoxMini.ViewModel.MessageViewModel.ButtonType.TYPE_EXIT);
            CyraVan.Info($"LiveUpdateDownloadFileSuccess() Process Start = {targetFile}");
            Process.Start(targetFile);
        }

        /// <summary>
        /// Asks the bridge whether a newer package exists for the installed version and hash. With
        /// no reply or no non-empty NewHash, no update is flagged. On the first run the offered
        /// version and hash are written as installed and no update is flagged. Otherwise an update
        /// is flagged only when the installed hash differs from the offered one by an ordinal,
        /// case-sensitive comparison. Example: installed "A1" and offered "a1" count as different
        /// and flag an update.
        /// </summary>
        public static void LiveUpdateDownloadFileInfo()
        {
            Instance.LiveUpdateVerCheck();
            string jsonData = GrpClient.BridgeWrapper.LiveUpdateDownloadFileInfo(Instance.LiveUpdateCurrentVer, Instance.LiveUpdateCurrentHash);
            if (!StringExt.IsEmpty(jsonData))
            {
                dynamic liveUpdateInfo = JObject.Parse(jsonData);
                if (liveUpdateInfo.NewHash != null)
                {
                    if (!StringExt.IsEmpty((string)liveUpdateInfo.NewHash))
                    {
                        CyraVan.Debug($"LiveUpdateDownloadFileInfo() : {liveUpdateInfo}");
                        Instance.LiveUpdateNewFile = liveUpdateInfo.NewFileName;
                        Instance.LiveUpdateNewVer = liveUpdateInfo.NewVer;
                        Instance.LiveUpdateNewHash = liveUpdateInfo.NewHash;
                        if (Instance.LiveUpdateFirstFlag == true)
                        {
                            Instance.LiveUpdateFirstFlag = false;
                            Instance.LiveUpdateCurrentVer = Instance.LiveUpdateNewVer;
                            Instance.LiveUpdateCurrentHash = Instance.LiveUpdateNewHash;
                            RegSetValue(RegKey, "LiveUpdateVer", Instance.LiveUpdateCurrentVer);
                            RegSetValue(RegKey, "LiveUpdateHash", Instance.LiveUpdateCurrentHash);
                            Instance.LiveUpdateNewVerFlag = false;
                        }
                        else if (!Instance.LiveUpdateCurrentHash.Equals(Instance.LiveUpdateNewHash))
                        {
                            Instance.LiveUpdateNewVerFlag = true;
                        }
                        else
                        {
                            Instance.LiveUpdateNewVerFlag = false;
                        }
                    }
                    else
                    {
                        Instance.LiveUpdateNewVerFlag = false;
                    }
                }
                else
                {
                    Instance.LiveUpdateNewVerFlag = false;
                }
            }
            else
            {
                Instance.LiveUpdateNewVerFlag = false;
            }
        }

        /// <summary>
        /// Maps bridge download error codes 921 to 924 to short texts for the log. Any other code
        /// is logged with an empty message.
        /// </summary>
        public void LiveUpdateDownloadFileError(int code)
        {
            string msg = "";
            switch (code)
            {
                case 921:
                    msg = "DownloadFileInfo Error";
                    break;
                case 922:
                    msg = "DownloadFile Open Error";
                    break;
                case 923:
                    msg = "DownloadFile Read Error";
                    break;
                case 924:
                    msg = "DownloadFile Write Error";
                    break;
                default:
                    break;
            }
            CyraVan.Error($"LiveUpdateDownloadFileError() Error  Code = {code}, Msg = {msg}");
        }

        /// <summary>
        /// Same mapping for upload codes 931 to 934, using the download wording.
        /// </summary>
        public void LiveUpdateUploadFileError(int code)
        {
            string msg = "";
            switch (code)
            {
                case 931:
                    msg = "DownloadFileInfo Error";
                    break;
                case 932:
                    msg = "DownloadFile Open Error";
                    break;
                case 933:
                    msg = "DownloadFile Read Error";
                    break;
                case 934:
                    msg = "DownloadFile Write Error";
                    break;
                default:
                    break;
            }
            CyraVan.Error($"LiveUpdateUploadFileError() Error  Code = {code}, Msg = {msg}");
        }

        /// <summary>
        /// Opens the live-update window modally on the UI thread through RunUI.
        /// </summary>
        public void LiveUpdateDownloadWindow()
        {
            RunUI(() =>
            {
                LiveUpdateWindow window = new LiveUpdateWindow();
                window.ShowDialog();
            });
        }

        // ZIP 파일 압축 해제 하기
        public static bool UnZipFiles(string zipFilePath, string unZipTargetFolderPath, string password, bool isDeleteZipFile)
        {
            // Extracts every entry under unZipTargetFolderPath, which must end with a separator
            // because paths are built by concatenation. Returns false when the zip does not exist,
            // in which case it is left alone. Also returns false when any entry fails; files
            // written before the failure stay on disk. With isDeleteZipFile set, the zip is
            // deleted after extraction whether or not it succeeded, and delete errors are ignored.
            bool result = false;
            if (File.Exists(zipFilePath))
            {
                ZipInputStream inputStream = new ZipInputStream(File.OpenRead(zipFilePath));
                // Only a non-empty password is set on the stream.
                if (null != password && password != string.Empty)
                {
                    //설정된 암호가 있을경우 암호 설정
                    inputStream.Password = password;
                }

                try
                {
                    ZipEntry entry = null;
                    long entryCount = 0;
                    while ((entry = inputStream.GetNextEntry()) != null)
                    {
                        string directoryName = Path.GetDirectoryName(entry.Name);
                        string fileName = Path.GetFileName(entry.Name);

                        // 대상 폴더 밖으로 나가는 항목은 건너뜀
                        if (!IsPathInsideFolder(unZipTargetFolderPath, entry.Name))
                        {
                            CyraVan.Warrning($"UnZipFiles() skipped entry outside target folder : [{entry.Name}]");
                            entryCount++;
                            continue;
                        }

                        //디렉토리가 없으면 미리 생성
                        Directory.CreateDirectory(unZipTargetFolderPath + directoryName);

                        //압축대상 파일명이 있는경우 파일 복사 작업
                        if (!fileName.Equals(string.Empty))
                        {
                            //압축 대상 파일을 복사
                            FileStream streamWriter = File.Create(unZipTargetFolderPath + entry.Name);
                            // Read returns 0 at the end of the current entry, not of the whole
                            // archive, so each loop copies exactly one entry. File.Create
                            // overwrites any existing file with the same name.
                            int size = 2048;
                            byte[] dataBuffer = new byte[2048];
                            while (true)
                            {
                                //압축 대상 파일을 2KB 씩 읽어서 목표 경로 파일에 쓰기
                                size = inputStream.Read(dataBuffer, 0, dataBuffer.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(dataBuffer, 0, size);
                                }
                                else break;
                            }
                            streamWriter.Close();
                        }
                        entryCount++;
                    }
                    result = true;
                }
                catch
                {
                    // Any exception, such as an unreadable entry or a locked target file, stops
                    // the remaining entries and reports false.
                    result = false;
                }
                finally
                {
                    inputStream.Close();
                }

                if (isDeleteZipFile)
                {
                    try
                    {
                        File.Delete(zipFilePath);
                    }
                    catch
                    {

                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves the entry against the folder and checks that the result stays under it.
        /// Appending "_" and taking the directory name gives folderPath with its trailing separator
        /// removed. Example: folder C:\Data\Up\ with entry a\b.txt gives C:\Data\Up\a\b.txt\, which
        /// starts with C:\Data\Up\ and passes; entry ..\x.exe gives C:\Data\x.exe\ and fails. The
        /// separator added to both sides keeps a sibling such as C:\Data\Up2 from passing. Case is
        /// ignored in the comparison.
        /// </summary>
        private static bool IsPathInsideFolder(string folderPath, string entryName)
        {
            char sep = Path.DirectorySeparatorChar;
            string baseDir = Path.GetDirectoryName(Path.GetFullPath(folderPath + "_"));
            string basePrefix = baseDir.TrimEnd(sep) + sep;
            string fullPath = Path.GetFullPath(folderPath + entryName).TrimEnd(sep) + sep;
            return fullPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs the exit sequence and returns true once it has started. Returns false if the user
        /// declines the optional confirmation, meaning any dialog result other than true. It shows
        /// the wait window, stops the watchdog, marks ShuttingDown, shuts down or unmounts through
        /// the bridge, releases it, drops the push connection and clears the mount records. A
        /// background thread then waits for the bridge, hides the tray icon on the UI thread, may
        /// start the updater and ends the process. Callers get control back before the process
        /// ends.
        /// </summary>
        public static bool ExitApplication(bool ShowExitMsg = true, bool ReStart = false)
        {
            if (ShowExitMsg == true)
            {
                if (Instance.ShowMessageBox(null, GetString("MainTitle"), GetString("Msg_ExitProgram"), BoxMini.ViewModel.MessageViewModel.ButtonType.TYPE_EXITCANCEL) == false)
                {
                    return false;
                }
            }

            // Shows the wait window through the handler hooked up in Init.
            Instance.waitWindowEvent.Trigger();

            StopCheckConnection();
            // Set before the bridge calls, so the push retry loop stops trying to reconnect.
            Instance.ShuttingDown = true;
            // A pending Shutdown request is used here and reset, so a later exit unmounts instead.
            if(Instance.Shutdown == true)
            {
                GrpClient.BridgeWrapper.Shutdown();
                Instance.Shutdown = false;
            }
            else
            {
                GrpClient.BridgeWrapper.UnmountAll();
            }

            // Release comes after the shutdown or unmount. BoxApplianceCanExit is still polled
            // afterwards on the close thread.
            GrpClient.BridgeWrapper.Release();

            if (push != null)
            {
                push.DoDisconnect();
                push = null;
            }


            // Clears the mount records, so nothing stays marked as mounted after the exit.
            DeleteRegistryMountDriveInfo();

            Thread closeThread = new Thread(() =>
            {
                RunUI(() =>
                {
                    HideCheckServerWindow();
                });
                // There is no timeout: the process waits here, checking every 200 ms, until the
                // bridge allows exiting.
                while (!GrpClient.BridgeWrapper.BoxApplianceCanExit())
                {
                    Thread.Sleep(200);
                }

                RunUI(() =>
                {
                    // For ICON HIDE
                    instance.ni.Visible = false;
                    // Exit
                    if (ReStart == true)
                    {
                        // The updater is looked for next to the running assembly, where
                        // LiveUpdateDownloadFileSuccess copies it, and is passed the argument
                        // "false".
                        Process.Start($"{Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)}\\LiveUpdateWin.exe","false");
                    }
                    Environment.Exit(0);
                    App.Current.Shutdown();
                });
            });
            closeThread.Start();
            return true;
        }

        /// <summary>
        /// Looks up a localized string in the WPF application resources by key. The WPF application
        /// must already exist when this runs.
        /// </summary>
        public static string GetString(string name)
        {
            return (string)System.Windows.Application.Current.Resources[name];
        }

        /// <summary>
        /// Shows a modal MessageWindow on the WPF dispatcher and waits for it, so it can be called
        /// from worker threads. An empty title becomes the MainTitle resource. With an owner
        /// window, the dialog is centred on that owner. Returns true only when the dialog closes
        /// with a true result; cancelling or closing it gives false.
        /// </summary>
        public bool ShowMessageBox(Window main, string title, string msg = "", BoxMini.ViewModel.MessageViewModel.ButtonType type = BoxMini.ViewModel.MessageViewModel.ButtonType.TYPE_OK)
        {
            bool result = false;

            // Display Message
            MessageViewModel MsgInfo = new MessageViewModel();
            MsgInfo.Title = string.IsNullOrEmpty(title) ? GetString("MainTitle") : title;
            MsgInfo.Msg = msg;
            MsgInfo.BtnType = type;

            // Invoke blocks until the dialog closes, which is why result is already set when the
            // method returns.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                MessageWindow window = new MessageWindow();
                window.DataContext = MsgInfo;
                if (main != null)
                {
                    window.Owner = main;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }

                window.ShowDialog();

                if(window.DialogResult.HasValue)
                {
                    if (window.DialogResult.Value)
                    {
                        result = true;
                    }
                }
            }));

            return result;
        }

        public static void ShowCheckServerWindow()
        {
        }

        public static void HideCheckServerWindow()
        {
        }

        // Error 처리. 에러 종류에 따라 최초/최상위 윈도우 상태가 다르기 때문에 각각 분리해서 메시지를 처리한다.
        // 에러 오버라이드에 대해서는 최초/최상위 윈도우가 통합하여 대응한다.
        public static void DisplayError(Window wnd, int errorCode, int overrideCode = 0, string overrideTitle = "", string overrideMessage = "")
        {
            // An override applies only when overrideCode is non-zero and equal to errorCode; its
            // title and text then replace the normal message. Example: errorCode 7 with
            // overrideCode 7 shows the override, while errorCode 7 with overrideCode 6 falls
            // through to the request error.
            if (overrideCode != 0)
            {
                if (errorCode == overrideCode)
                {
                    Instance.ShowMessageBox(wnd, overrideTitle, overrideMessage);
                    return;
                }
            }

            // Code 0 shows nothing, and 1 to 9, 20 and 300 have their own texts. Codes 10 to 19
            // share the default branch, so any other value, for example 42 or a negative code,
            // shows the communication error.
            switch (errorCode)
            {
                case 0:
                    break;
                case 1:
                    Instance.ShowMessageBox(wnd, GetString("CompatibleErrorTitle"), GetString("CompatibleError"));
                    break;
                case 2:
                    Instance.ShowMessageBox(wnd, GetString("SettingErrorTitle"), GetString("SettingError"));
                    break;
                case 3:
                    Instance.ShowMessageBox(wnd, GetString("DeviceErrorTitle"), GetString("DeviceError"));
                    break;
                case 4:
                    Instance.ShowMessageBox(wnd, GetString("PermissionErrorTitle"), GetString("PermissionError"));
                    break;
                case 5: // NM_ERROR_MOUNT_ONLY_ADMINISTRATOR
                    Instance.ShowMessageBox(wnd, GetString("PermissionErrorTitle"), GetString("AdministratorOnly"));
                    break;
                case 6:
                    Instance.ShowMessageBox(wnd, GetString("SearchErrorTitle"), GetString("SearchError"));
                    break;
                case 7:
                    Instance.ShowMessageBox(wnd, GetString("RequestErrorTitle"), GetString("RequestError"));
                    break;
                case 8:
                    Instance.ShowMessageBox(wnd, GetString("ProductKeyErrorTitle"), GetString("ProductKeyError"));
                    break;
                case 9:
                    Instance.ShowMessageBox(wnd, GetString("LicenseErrorTitle"), GetString("LicenseError"));
                    break;
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                default:
                    Instance.ShowMessageBox(wnd, GetString("CommunicationErrorTitle"), GetString("CommunicationError"));
                    break;
                case 20:
                    Instance.ShowMessageBox(wnd, GetString("MainTitle"), GetString("DriveIsFull"));
                    break;
                case 300:
                    Instance.ShowMessageBox(wnd, GetString("ReportTitle"), GetString("Trytoformat"));
                    break;
            }
        }

        /// <summary>
        /// Creates the Mounted subkey under the client's HKCU key when it is missing, because
        /// SetRegistryMountDriveInfo needs it to exist. Errors are logged, not thrown.
        /// </summary>
        public static void SetRegistryKey()
        {
            try
            {
                if (Microsoft.Win32.Registry.CurrentUser == null)
                {
                    CyraVan.Warrning("Microsoft.Win32.Registry.CurrentUser is null");
                }

                string regKey = string.Format(@"{0}\Mounted", RegKey);
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey) == null)
                {
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regKey);
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
        }

        /// <summary>
        /// Writes one string value under an HKCU key through cutie.RegDB opened for writing. It is
        /// used for version, hash, user ID and overlay count values.
        /// </summary>
        public static void RegSetValue(string key, string name, string value)
        {
            CyraVan.Trace2("Enter");
            cutie.RegDB reg = new cutie.RegDB(Microsoft.Win32.Registry.CurrentUser, key, true); //read/write
            reg[name] = value;
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Reads one HKCU string value. A key that cannot be opened and an empty value both give an
        /// empty string.
        /// </summary>
        public static string RegReadValue(string key, string name)
        {
            CyraVan.Trace2("Enter");
            cutie.RegDB reg = new cutie.RegDB();
            if (false == reg.Open(Microsoft.Win32.Registry.CurrentUser, key))
            {
                return "";
            }
            string value = (string)reg[name];
            if (StringExt.IsEmpty(value))
            {
                return "";
            }
            return value;
        }

        /// <summary>
        /// Records a mounted drive on a thread-pool task and returns before the write happens.
        /// nMountNum is incremented and used as the value name under Mounted, holding the letter
        /// followed by "|N". The client key's Mounted value is then set to the letter. Example: a
        /// first call with E writes "1" = "E|N" and Mounted = "E". If the Mounted subkey is absent,
        /// the open returns null and the resulting exception is only logged.
        /// </summary>
        public static void SetRegistryMountDriveInfo(string letter)
        {
            CyraVan.Trace2("Enter");
            Task.Run(() =>
            {
                try
                {
                    if (Microsoft.Win32.Registry.CurrentUser == null)
                    {
                        CyraVan.Warrning("Microsoft.Win32.Registry.CurrentUser is null");
                    }

                    //Mounted key를 write 가능한 상태로 open
                    string regKey = string.Format(@"{0}\Mounted", RegKey);
                    var subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey, true);
                    instance.nMountNum += 1;
                    subKey.SetValue(instance.nMountNum.ToString(), string.Format("{0}|N", letter));
                    subKey.Close();

                    //Reg key 에 mount 정보 저장
                    subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegKey, true);
                    subKey.SetValue("Mounted", string.Format("{0}", letter));
                    subKey.Close();
                }
                catch (Exception e)
                {
                    CyraVan.Exception(e.ToString());
                }
            });
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Removes the whole Mounted subkey with its numbered entries and sets the Mounted value to
        /// an empty string, so no drive is marked as mounted. ExitApplication calls this; errors
        /// are logged, not thrown.
        /// </summary>
        public static void DeleteRegistryMountDriveInfo()
        {
            CyraVan.Trace2("Enter");
            try
            {
                CyraVan.Info("Try to delete mount drive letter");

                //Mounted sub key 삭제
                string regKey = string.Format(@"{0}\Mounted", RegKey);
                var subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey);
                if (subkey != null)
                {
                    if (Microsoft.Win32.Registry.CurrentUser != null)
                    {
                        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(regKey);
                    }
                    else
                    {
                        CyraVan.Warrning("Microsoft.Win32.Registry.CurrentUser is null");
                    }
                    subkey.Close();
                }
                else
                {
                    CyraVan.Warrning("No data - registry Mounted Info ");
                }

                //Reg key 에 unmount 상태 정보 저장
                subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegKey, true);
                subkey.SetValue("Mounted", "");
                subkey.Close();
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Deletes an HKCU key if it exists. RegistryKey.DeleteSubKey throws when the key still has
        /// subkeys, and nothing here catches that.
        /// </summary>
        public void RegDeleteKey(string key)
        {
            CyraVan.Trace2("Enter");
            RegistryKey subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, true);
            if (subkey != null)
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(key);
            }

            if (subkey != null)
            {
                subkey.Close();
            }
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Language codes for the Language property, which defaults to 1 (KOREAN) and is passed to
        /// the bridge at mount.
        /// </summary>
        public enum ELng
        {
            KOREAN = 1,
            ENGLISH = 2
        }

        public enum ErrMsgType
        {
            DEFAULT = 0
        }

        // 해당 키의 값을 지우는 함수.
        public enum Reg_Type
        {
            HKCU_TYPE = 1,  // 레지스트리 HKEY_CURRENT_USER 아래
            HKLM_TYPE = 2   // 레지스트리 HKEY_LOCAL_MACHINE 아래
        }

        /// <summary>
        /// Deletes one named value under HKLM when RegType is HKLM_TYPE, otherwise under HKCU. A
        /// missing key or value leaves everything as it is. Errors, such as lacking write access to
        /// HKLM, are logged.
        /// </summary>
        public void Reg_DeleteValue(Reg_Type RegType, string key, string value)
        {
            CyraVan.Trace2("Enter");
            try
            {
                RegistryKey subkey = null;
                if (RegType == Reg_Type.HKLM_TYPE)
                {
                    subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, true);
                }
                else
                {
                    subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, true);
                }

                if (subkey != null)
                {
                    bool check = false;
                    // An exact, case-sensitive name match decides whether the value is deleted.
                    foreach (string temp in subkey.GetValueNames().Where(v => v.Equals(value)))
                    {
                        check = true;
                        break;
                    }

                    if (check == true)
                    {
                        subkey.DeleteValue(value);
                        subkey.Close();
                    }
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Opens the admin setup window, creating it once and reusing that instance afterwards.
        /// Nothing is shown while the product key is invalid and SeedKeyWindowFlag is set. A reused
        /// window is brought back from a minimized state with Topmost cleared. It must run on the
        /// UI thread, which both callers in this class arrange.
        /// </summary>
        public static void ShowAdminSetupWindow()
        {
            CyraVan.Info($"ShowAdminSetupWindow() -> Common.Instance.SeedKeyWindowFlag : {Instance.SeedKeyWindowFlag.ToString()}, {Instance.ValidProductKey.ToString()}");
            if (Instance.ValidProductKey == false && Instance.SeedKeyWindowFlag == true)
            {
                return;
            }

            if (Instance.AdminSetupWindow == null)
            {
                Instance.AdminSetupWindow = new AdminSetupWindow();

                Instance.AdminSetupWindow.Show();
    
            }
            else
            {
                Instance.AdminSetupWindow.Topmost = false;
                Instance.AdminSetupWindow.WindowState = WindowState.Normal;
                Instance.AdminSetupWindow.Show();
            }
        }

        /// <summary>
        /// Opens a new non-modal password window on each call.
        /// </summary>
        public static void PasswordChange()
        {
            PasswordWindow window = new PasswordWindow();

            window.Show();
        }

        /// <summary>
        /// Validates the inputs, then mounts through the bridge. Before any mount it returns 2 for
        /// an empty id or password, 5 when no device IP is set, 4 when the server configuration
        /// cannot be loaded, and 3 when no drive letter from D to Z is free. Otherwise it returns
        /// the bridge's mount result. Only a result of 1 stores the password, client version and
        /// drive letter, ensures the Mounted key exists, saves the user ID in the registry and
        /// starts the push client if push is enabled.
        /// </summary>
        public static int Login(string id, string password, string clientVersion)
        {
            if (StringExt.IsEmpty(id) || StringExt.IsEmpty(password))
            {
                return 2; // NM_ERROR_MOUNT_INVALID_PARAM
            }

            if (string.IsNullOrEmpty(Instance.DeviceIP))
            {
                return 5; // NM_ERROR_MOUNT_NO_APPLIANCE_BOND
            }

            if (!Instance.GrpServerInfo.GetServerConfig())
            {
                return 4; // NM_ERROR_MOUNT_GRPDLL
            }

            // The letter comes back bare, such as "E" with no colon, and is used in that form for
            // the mount and for MountDriveLetter.
            string availableDriver = GetAvailableDriver();
            if (string.IsNullOrEmpty(availableDriver))
            {
                return 3; // NM_ERROR_MOUNT_CANNT_GET_LOCAL_DRIVER_INFO
            }

            // UserID is stored before the mount, so it holds the attempted id even when mounting
            // fails.
            Instance.UserID = id;
            // Language and the chosen letter go to the bridge, with an empty third argument.
            int resMount = GrpClient.BridgeWrapper.BoxApplianceMount(id, password, "", clientVersion, Instance.Language, availableDriver);
            // 1 is the only success value; any other result is returned to the caller unchanged.
            if (resMount == 1)
            {
                Instance.UserPassword = password;
                Instance.ClientVersion = clientVersion;
                Instance.MountDriveLetter = availableDriver;
                SetRegistryKey();
                RegSetValue(RegKey, "UserID", Instance.UserID);
                if (Instance.PushEnabled)
                {
                    StartPushClient();
                }
            }
            return resMount;
        }

        private static void GetDriveInfo()
        {
            DriveInfo lettter = new DriveInfo(@"E:\");

            Console.WriteLine(lettter.Name);
            Console.WriteLine(lettter.TotalFreeSpace);
            Console.WriteLine(lettter.AvailableFreeSpace);
            Console.WriteLine(lettter.VolumeLabel);
            Console.WriteLine(lettter.IsReady);
            Console.WriteLine(lettter.DriveFormat);
            Console.WriteLine(lettter.DriveType);
            Console.WriteLine(lettter.RootDirectory);

            int code = lettter.GetHashCode();
            Console.WriteLine(code.ToString());

            DirectoryInfo root = lettter.RootDirectory;
            Console.WriteLine(root.Attributes.ToString());

            //루드 파일
            foreach (FileInfo file in root.GetFiles("*.*"))
            {
                Console.WriteLine("{0}: {1}: {2}", file.Name, file.LastAccessTime, file.Length);
            }


            //하위 디렉토리
            foreach (DirectoryInfo dirs in root.GetDirectories("*.*"))
            {
                Console.WriteLine(dirs.Name);
            }

            string currentPath = System.IO.Directory.GetCurrentDirectory();
            Console.WriteLine(currentPath);

            foreach (var filePath in System.IO.Directory.GetFiles(currentPath, "*.txt"))
            {
                FileInfo fileInfo = null;
                try
                {
                    fileInfo = new FileInfo(filePath);
                }
                catch (FileNotFoundException fnfe)
                {
                    Console.WriteLine(fnfe.Message);
                    continue;
                }

                Console.WriteLine("{0} : {1}", fileInfo.Name, fileInfo.Directory);
            }

            if (System.IO.Directory.Exists(@"C:\Users\Public\TestFolder\") == false)
            {
                System.IO.Directory.CreateDirectory(@"C:\Users\Public\TestFolder\");
            }

            System.IO.Directory.SetCurrentDirectory(@"C:\Users\Public\TestFolder\");

            Console.WriteLine(System.IO.Directory.GetCurrentDirectory());
            Console.WriteLine("Press any key to exit.");
            Console.ReadKey();
        }

        private static void CallStackLog()
        {
            var stackTrace = new StackTrace(fNeedFileInfo: true);
            string str = "";
            foreach (var stackFrame in stackTrace.GetFrames())
            {
                str += ($"File:{stackFrame.GetFileName()}, Line:{stackFrame.GetFileLineNumber()}, Func:{stackFrame.GetMethod()}\n");
            }
            Console.WriteLine(str);
        }

        /// <summary>
        /// Shared stop flag for every watchdog thread started by StartCheckConnection.
        /// </summary>
        public static bool stopRequestedForCheckConnection = false;
        /// <summary>
        /// Starts a watchdog thread that checks the appliance connection every 30 minutes.
        /// Consecutive failures are counted, and any success resets the count. The tenth
        /// consecutive failure stops the watchdog and shows DisconnectAlertWindow. Example: if the
        /// first check fails and every later one fails too, the alert appears after nine sleeps,
        /// about 4.5 hours. Each call starts a new thread.
        /// </summary>
        public static void StartCheckConnection()
        {
            stopRequestedForCheckConnection = false;
            Thread checkConnectionThread = new Thread(() =>
            {
                int checkCount = 0;
                while(!stopRequestedForCheckConnection)
                {
                    if (GrpClient.BridgeWrapper.BoxApplianceCheckConnection() == false)
                    {
                        checkCount++;
                        CyraVan.Warrning($"Server connection check : [{checkCount.ToString()}]");
                        // The count can reach 10 only through consecutive failures, since any
                        // success resets it to 0.
                        if (10 <= checkCount)
                        {
                            CyraVan.Warrning($"Server connection failed");
                            // Sets the shared flag before breaking out, so any other watchdog
                            // thread stops as well.
                            StopCheckConnection();
                            RunUI(() =>
                            {
                                DisconnectAlertWindow disconnectWindow;
                                disconnectWindow = new DisconnectAlertWindow();
                                disconnectWindow.Show();
                            });
                            break;
                        }
                    }
                    else
                    {
                        checkCount = 0;
                    }
                    // A stop request is noticed only after this sleep ends, so the thread can keep
                    // running for up to 30 minutes after StopCheckConnection.
                    Thread.Sleep(1800000 /* 30분 */);
                }
            });
            checkConnectionThread.Start();
        }

        /// <summary>
        /// Only sets the flag. A running watchdog exits after its current sleep, and
        /// StartCheckConnection clears the flag again.
        /// </summary>
        public static void StopCheckConnection()
        {
            stopRequestedForCheckConnection = true;
        }

        protected static bool FoundServer = false;

        /// <summary>
        /// Builds the tray context menu and shows the icon. It first asks the bridge whether the
        /// user is an administrator, so the Setting item appears only if that is true at the time
        /// of this call. The items, in order, are: entry assembly version, user name with ID, help
        /// link, Setting, change password and Exit. Any exception is discarded.
        /// </summary>
        public static void CreateTrayIcon()
        {
            try
            {
                GetIsAdminStatus();

                ContextMenuStrip MnuStrip = new System.Windows.Forms.ContextMenuStrip();
                ToolStripMenuItem MnuVersion = new ToolStripMenuItem();
                ToolStripMenuItem MnuUserinfo = new ToolStripMenuItem();
                ToolStripMenuItem MnuInfo = new ToolStripMenuItem();
                ToolStripMenuItem MnuSetting = new ToolStripMenuItem();
                ToolStripMenuItem MnuPasswordChage = new ToolStripMenuItem();
                ToolStripMenuItem MnuExit = new ToolStripMenuItem();

                // menuItem is a ToolStripMenuItem
                MnuStrip.Items.Add(MnuVersion);
                MnuVersion.ImageIndex = 0;
                MnuVersion.Text = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();

                MnuStrip.Items.Add(MnuUserinfo);
                MnuUserinfo.ImageIndex = 0;
                // Example: UserName "Admin" with UserID "u1" shows "Admin(u1)"; an empty name
                // shows just the ID.
                if (string.IsNullOrEmpty(Instance.UserName))
                {
                    MnuUserinfo.Text = Instance.UserID;
                }
                else
                {
                    MnuUserinfo.Text = string.Format("{0}({1})", Instance.UserName, Instance.UserID);
                }

                MnuStrip.Items.Add(MnuInfo);
                MnuInfo.ImageIndex = 0;
                MnuInfo.Text = GetString("Menu_Info"); // 도움말
                MnuInfo.Click += delegate (object click, EventArgs eClick)
                {
                    Process.Start(Instance.WebLink_mini);
                };

                if (instance.IsAdmin == true)
                {
                    MnuStrip.Items.Add(MnuSetting);
                    MnuSetting.ImageIndex = 0;
                    MnuSetting.Text = GetString("Setting");
                    MnuSetting.Click += delegate (object click, EventArgs eClick)
                    {
                        ShowAdminSetupWindow();
                    };
                }

                MnuStrip.Items.Add(MnuPasswordChage);
                MnuPasswordChage.ImageIndex = 0;
                MnuPasswordChage.Text = GetString("ChangePassword"); // 비밀번호 변경
                MnuPasswordChage.Click += delegate (object click, EventArgs eClick)
                {
                    PasswordChange();
                };

                MnuStrip.Items.Add(MnuExit);
                MnuExit.ImageIndex = 0;
                MnuExit.Text = GetString("Exit"); // 종료
                MnuExit.Click += delegate (object click, EventArgs eClick)
                {
                    // Fires the exit event, whose handler runs the confirmation and the exit on a
                    // separate thread.
                    Instance.exitEvent.Trigger();
                };

                // Add the tray icon
                instance.ni.Icon = Properties.Resources.ransomfreedisk_favi_128px;
                instance.ni.Visible = true;
                instance.ni.ContextMenuStrip = MnuStrip;
                instance.ni.Text = System.Windows.Application.Current.Resources["MainTitle"] as string;
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Sends a GET with a 3-second timeout and a fixed Authorization header, and returns the
        /// whole body as text. Timeouts and non-success status codes surface as a WebException from
        /// GetResponse, which this method does not catch.
        /// </summary>
        public static string RequestHttp(string url)
        {
            string result = "";

            HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
            wr.Method = "GET";
            wr.Timeout = 3000;
            wr.Headers.Add("Authorization", "BASIC <BASIC_AUTH_CREDENTIALS>");

            using (var resp = (HttpWebResponse)wr.GetResponse())
            {
                using (var sr = new StreamReader(resp.GetResponseStream()))
                {
                    result = sr.ReadToEnd();
                }
            }

            return result;
        }

        /// <summary>
        /// Refreshes IsAdmin from the bridge. The am_i_admin route and the tray menu read this
        /// cached value.
        /// </summary>
        static private void GetIsAdminStatus()
        {
            Instance.IsAdmin = GrpClient.BridgeWrapper.BoxApplianceIsAdministrator();
            CyraVan.Debug($"IsAdmin = [{Instance.IsAdmin.ToString()}]");
        }

        public static void NotifyIconHide()
        {
            instance.ni.Visible = false;
        }

        /// <summary>
        /// When restore mounts exist, removes each folder in RestoreMountDrive on a background task
        /// and then clears bRestoreMount. The list keeps its entries, and an exception leaves the
        /// flag set. The method returns before the removal runs.
        /// </summary>
        public static void UnMountRestoreDirve()
        {
            // restore mount되어 있으면 unmount
            if(Instance.bRestoreMount)
            {
                Task.Run(() =>
                {
                    try
                    {
                        foreach (string driver in instance.RestoreMountDrive)
                        {
                            GrpClient.BridgeWrapper.RemoveNamedFolder(driver);
                        }

                        Instance.bRestoreMount = false;
                    }
                    catch(Exception e)
                    {
                        CyraVan.Exception(e.ToString());
                    }
                });
            }
        }

        /// <summary>
        /// Starts a program without a window. When bWait is set, it waits up to ten 500 ms
        /// intervals, about 5 seconds. Returns false if the start throws or the program is still
        /// running after the tenth wait; the program is left running in that case. Without bWait it
        /// returns true as soon as the process starts.
        /// </summary>
        public bool SettingHelper(string path, string Arg, string WorkingDir, bool bWait)
        {
            CyraVan.Trace2("Enter");

            CyraVan.Debug("실행 : " + path + " / Arg : " + Arg + " / bWait : " + bWait.ToString());
            Boolean bSetting = true;

            try
            {
                // With UseShellExecute false the file runs directly, and CreateNoWindow suppresses
                // a console window.
                Process sendToVD = Process.Start(new ProcessStartInfo
                {
                    FileName = path,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = WorkingDir,
                    WindowStyle = ProcessWindowStyle.Normal,
                    Arguments = Arg,
                    RedirectStandardOutput = false,
                });

                int nWaitExitCount = 0;
                if (bWait == true)
                {
                    while (sendToVD.HasExited == false)
                    {
                        sendToVD.WaitForExit(500);
                        nWaitExitCount++;
                        if (nWaitExitCount == 10)
                        {
                            bSetting = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(string.Format("Path={0}, Arg={1}, WorkingDir={2}, Wait={3}", path, Arg, WorkingDir, bWait));
                CyraVan.Exception(e.ToString());
                bSetting = false;
            }

            CyraVan.Trace2("Leave");
            return bSetting;
        }


        /// <summary>
        /// Reports whether a cloud server is selected in CloudServerManager.
        /// </summary>
        public bool IsUsedCloudServer()
        {
            return instance.CloudServerManager.IsSelectCloudServer;
        }

        /// <summary>
        /// Kills every other process with the fixed name given below, leaving the current process
        /// alone. It waits for each one to end, then pauses briefly.
        /// </summary>
        public void KillBoxMini()
        {
            Process[] processName;


            processName = Process.GetProcessesByName("FilingBoxTeam");
            foreach (Process process in processName)
            {
                if (process.Id != Process.GetCurrentProcess().Id)
                {
                    process.Kill();
                    // Ended, so its port 8282 is free for this copy's web server.
                    process.WaitForExit();
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Same as KillBoxMini but for any process name, and without waiting for exit; each kill is
        /// followed only by a 100 ms pause.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process[] processNames;



            processNames = Process.GetProcessesByName(processName);
            foreach (Process process in processNames)
            {
                if (process.Id != Process.GetCurrentProcess().Id)
                {
                    process.Kill();
                    Thread.Sleep(100);
                }
            }
        }

        public bool IsIPAddr(string sIPAddr)
        {
            //해당 부분을 검색
            bool bMatchIPResult = false;
            string strIp = sIPAddr;
            //문자 ":"이 있는 확인
            int index = sIPAddr.IndexOf(":");
            //만약 문자가 있다면  strIp 변수는 IP 만 저장한다.
            if (index > 0)
            {
                strIp = sIPAddr.Substring(0, index);
            }

            //정규 표현식을 이용해 IP 형식 체크
            Regex ipReg = new Regex(@"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$");

            if (ipReg.IsMatch(strIp))
            {
                //IP 형식인 경우 true 를 리턴함
                bMatchIPResult = true;
            }
            return bMatchIPResult;
        }

        /// <summary>
        /// WindowInteropHelper.Handle is IntPtr.Zero until the window's native handle exists, for
        /// example before the window is first shown.
        /// </summary>
        public IntPtr GetWindowHandle(Window window) //윈도우 핸들러
        {
            IntPtr hWnd = new WindowInteropHelper(window).Handle;
            return hWnd;
        }

        /// <summary>
        /// Sets the conversion mode on the window's input context, 1 for native input or 0 for
        /// alphanumeric, with sentence mode 0.
        /// </summary>
        public void ChangeIME(bool b_toggle, IntPtr handle) // IME 전환을 위한 함수, true : 한글 전환, false : 영어 전환
        {
            //최상위 윈도우의 입력기의 핸들을 가져온다.
            IntPtr HandleContext = ImmGetContext(handle);

            //입력기의 상태를 변경한다.
            int conversion = b_toggle ? IME_CMODE_NATIVE : IME_CMODE_ALPHANUMERIC;

            ImmSetConversionStatus(HandleContext, conversion, 0);
        }


        /// <summary>
        /// Checks the rules in order and reports the first failure through ErrorMsg. The order is:
        /// blank input, length outside 8 to 16 characters, then a missing ASCII letter, digit or
        /// listed special character. Example: "abcd1234" fails only the special-character check,
        /// while "abcd123!" passes. An exception returns false with an empty ErrorMsg.
        /// </summary>
        public bool ValidatePassword(string password, out string ErrorMsg)
        {
            string pwd = password;
            ErrorMsg = string.Empty;

            bool result = false;
            try
            {
                Regex regex_number = new Regex("[0-9]+");
                Regex regex_english = new Regex("[a-zA-Z]+");
                Regex regex_special = new Regex(@"[!@#$%^&*()_+=\[{\]};:<>|./?,-]");

                if (string.IsNullOrWhiteSpace(pwd))
                {
                    ErrorMsg = GetString("InputPassword");
                }
                else if (password.Length <= 7 || 17 <= password.Length)
                {
                    ErrorMsg = GetString("Digits_Password");
                }
                else if (!regex_english.IsMatch(pwd))
                {
                    ErrorMsg = GetString("Combination_Password");
                }
                else if (!regex_number.IsMatch(pwd))
                {
                    ErrorMsg = GetString("Combination_Password");
                }
                else if (!regex_special.IsMatch(pwd))
                {
                    ErrorMsg = GetString("Combination_Password");
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }

            return result;
        }

        public bool CheckInputChar(string text, int Corser)
        {
            return true;
        }

        public bool CheckInputChar_Sub(string text, int Corser)
        {
            return true;
        }

        /// <summary>
        /// Marks drive letters A to Z as taken (1). The array is static and never cleared, so the
        /// marks persist across calls.
        /// </summary>
        static int[] letters = new int[26];

        /// <summary>
        /// Marks the letter of every logical drive, then returns the first unmarked letter from D
        /// to Z as a single character without a colon, and marks that letter too. Example: with C:
        /// and D: present, the result is "E". A second call then skips E and returns "F", even if E
        /// was never mounted. An empty string means D to Z are all taken.
        /// </summary>
        public static string GetAvailableDriver()
        {
            CyraVan.Trace2("Enter");

            string Letter = string.Empty;

            // 사용중인 Drive
            foreach (string drive in Directory.GetLogicalDrives())
            {
                int index = drive.IndexOf(':');
                string driveLetter = drive.Substring(0, index);
                // The index is the letter minus 'A' (0x41); for example, 'C' gives 2.
                letters[driveLetter.ToUpper()[0] - 0x41] = 1;
            }

            // 0(A), 1(B), 2(C) 제외, 3(D) ~ 25(Z) 까지 체크
            for (int i = 3; i < 26; i++)
            {
                if (letters[i] == 0)
                {
                    letters[i] = 1;
                    // 0x41 + i turns the index back into a letter; for example, 4 gives "E".
                    Letter = string.Format("{0}", (char)(0x41 + i));
                    break;
                }
            }

            CyraVan.Trace2("Leave");
            return Letter;
        }
    }
}
