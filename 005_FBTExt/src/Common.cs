#if FBTEXT
using FBTExt.Ctrl;
using FBTExt.Model;
using FBTExt.View;
using FBTExt.ViewModel;
#else
using BoxShellExtension.Ctrl;
using BoxShellExtension.Model;
using BoxShellExtension.View;
using BoxShellExtension.ViewModel;
#endif
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;

using System.Net;

#if FBTEXT
namespace FBTExt
#else
namespace BoxShellExtension
#endif
{
    /// <summary>
    /// Process-wide singleton holding the helpers, settings and cached values shared by the menu
    /// and overlay handlers.
    /// </summary>
    public class Common
    {
        #region global
        public string Title { get; set; } = "FilingBox Team";

        public string PluginBasePath { get; set; } = string.Empty;

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        static extern void SHChangeNotify(Int32 wEventId, UInt32 uFlags, IntPtr dwItem1, IntPtr dwItem2);
        const Int32 SHCNE_DRIVEADD = 0x08000000;
        const UInt32 SHCNF_PATH = 0x0000;
        #endregion

        /// <summary>
        /// Asks the local agent once, when the singleton is built, whether the user is an admin.
        /// Only an exact "YES" body sets bIsAdmin. A failed request or any other answer leaves it
        /// false for the life of the process. Only the Team extension asks; the Box agent has no such
        /// request.
        /// </summary>
        public Common()
        {
#if FBTEXT
            try
            {
                if (RequestHttp("http://127.0.0.1:8282/am_i_admin") == "YES")
                {
                    bIsAdmin = true;
                    return;
                }
            }
            catch (Exception e)
            {
                // Log is created by a field initializer, which runs before this constructor body,
                // so it can be used here.
                Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }

            bIsAdmin = false;
#endif
        }

        #region 클라이언트 타입
        public Assembly assembly_Newtonsoft;

        public enum RequestType
        {
            Weblink = 0,
            SendFileExternal = 1,
            SendFileInternal = 2
        };

        public enum MountAgentType
        {
            None = 0,
            Unmount = 0,
            Box = 1,
            Mini = 2,
            BoxS = 3
        }
        public enum FolderCtrlType
        {
            Create = 0,
            Rename = 1
        }

        /// <summary>
        /// Maps a path's drive letter to the agent type stored in HKLM under RegKeyDrives. An empty
        /// value or 0 means Unmount, and any error also gives Unmount.
        /// </summary>
        public MountAgentType GetClientType(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                    return MountAgentType.Unmount;

                // Only the first character of the path is used, so the key is the drive letter and
                // case matters. "c:" and "C:" are cached separately.
                string drive = path.Substring(0, 1);

                // 마지막 체크시간과 현제시간이 4초이상 이어야 다시 체크.. 
                if (((DateTime.Now - lastCheckedClientTypes).TotalSeconds < 4) && clientTypes.ContainsKey(drive))
                        return (MountAgentType)clientTypes[drive];

                string dirvekey = Instance.RegEditCtrl.Reg_KeyReadValue(RegstrEditHelper.Reg_Type.HKLM_TYPE, RegKeyDrives, drive);

                // A value that is not a number makes Int32.Parse throw. The catch then returns
                // Unmount and leaves the cache as it was.
                if (string.IsNullOrEmpty(dirvekey) || Int32.Parse(dirvekey) == 0)
                {
                    if (clientTypes.ContainsKey(drive))
                        clientTypes[drive] = MountAgentType.Unmount;
                    else
                        clientTypes.Add(drive, MountAgentType.Unmount);
                    lastCheckedClientTypes = DateTime.Now;
                    return MountAgentType.Unmount;
                }
                else
                {
                    int ret = Int32.Parse(dirvekey);
                    if (clientTypes.ContainsKey(drive))
                        clientTypes[drive] = ret;
                    else
                        clientTypes.Add(drive, ret);

                    lastCheckedClientTypes = DateTime.Now;
                    return (MountAgentType)ret;

                }
             }
            catch (Exception e)
            {
                Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return MountAgentType.Unmount;
            }

        }

        private System.Collections.Hashtable clientTypes = new System.Collections.Hashtable();
        private DateTime lastCheckedClientTypes = DateTime.Now;
        #endregion

        #region 어셈블리 참조 Resolve
        /// <summary>
        /// Handles only Newtonsoft.Json. It loads the file at PluginBasePath once and reuses that
        /// assembly, and returns null for any other name so normal probing goes on.
        /// </summary>
        public Assembly ResolvePluginAssembly(object sender, ResolveEventArgs args)
        {
            AssemblyName assemblyName = new AssemblyName(args.Name);
            if (assemblyName.Name.Equals("Newtonsoft.Json"))
            {
                if(this.assembly_Newtonsoft == null)
                    this.assembly_Newtonsoft = Assembly.LoadFile(PluginBasePath );
                return this.assembly_Newtonsoft;
            }
            else
                return null;
        }
        /// <summary>
        /// Same agent request as in FBTExt: a GET with a 3 second timeout. Errors are thrown to the
        /// caller.
        /// </summary>
        public string RequestHttp(string url)
        {
            string ret = "";

            _ = string.Empty;

            HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpRequest.Method = "GET";
            httpRequest.Timeout = 3000;

            httpRequest.Headers.Add("Authorization", "BASIC YOUR_AUTH_TOKEN");

            using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            {
                HttpStatusCode status = httpResponse.StatusCode;

                using (StreamReader sr = new StreamReader(httpResponse.GetResponseStream()))
                {
                    ret = sr.ReadToEnd();
                }
            }

            return ret;
        }

        #endregion

        #region 공통함수

        public bool CheckProcess(string programName)
        {
            try
            {
                Process[] process = Process.GetProcessesByName(programName);
                
                // True when at least one process has this name, without the .exe extension.
                return 1 <= process.Length;
            }
            catch (Exception e)
            {
                Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return false;
            }
        }

        public void RefreshExplorer()
        {
            // Sends a drive-add notification with no item so Explorer redraws. That redraw makes
            // it ask the overlay handlers again.
            SHChangeNotify(SHCNE_DRIVEADD, SHCNF_PATH, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// True only when the path's first letter is D to Z in either case and matches the
        /// "Mounted" value under the HKCU team key. Any failure, including a missing key or value,
        /// returns false.
        /// </summary>
        public bool CheckClientMounted(string path)
        {
            bool ret = false;
            try
            {
                if (string.IsNullOrEmpty(path))
                    return ret;

                //choosing drive 

                string driveLetter = path.Substring(0, 1);

                // The class starts at c, so paths on A or B, and UNC paths that begin with a
                // backslash, are rejected.
                string n_string = Regex.Replace(driveLetter, "[^c-zC-Z]", "", RegexOptions.Singleline);
                if (!driveLetter.Equals(n_string))
                    return ret ;


                if (Registry.CurrentUser == null)
                {
                    Instance.Log.LogWrite(LogHelper.LogType.Warnning, "Microsoft.Win32.Registry.CurrentUser is null");
                    return ret ;
                }


                RegistryKey key = Registry.CurrentUser.OpenSubKey(RegKey_Team, false);
                string ch = path.Substring(0, 1);

                // A missing key or "Mounted" value throws NullReferenceException here. It is
                // caught, so the result is false.
                string val = key.GetValue("Mounted").ToString();
                key.Close();

                if (string.IsNullOrEmpty(val))
                    return ret;

                // A plain ordinal comparison, so the stored letter must match the path's case.
                if (ch.Equals(val))
                    ret = true;

                return ret;
            }
            catch (Exception e)
            {
                Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return ret;
            }
        }

        /// <summary>
        /// True, after showing msg, when folder is an organization folder at or above the
        /// prohibition depth (GrpCtrl.GetOrgFolderProhibitionDepth reads it when the menu is
        /// built), where only the organization's administrators may work. The depth counts as in
        /// the menu's rename rule: "/a/b/.organized/G7/f1/" is depth 1.
        /// </summary>
        public bool CheckOrgFolderProhibition(string folder, string msg)
        {
            if (OrgProhibitionDepth <= 0 || isAdministratorOfOrganization)
                return false;

            string serverPath = GrpClient.GrpClientNetWrapper.getConvertServerToPath(1, (folder + "\\").Replace('/', '\\'));
            if (string.IsNullOrEmpty(serverPath) || serverPath.IndexOf("/.organized/") < 0 || serverPath.Split('/').Length - 6 > OrgProhibitionDepth)
                return false;

            ShowMessageBox(null, MainTitle, msg, MessageViewModel.ButtonType.TYPE_OK);
            return true;
        }

        public static string LogLevel
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// Shows a modal MessageWindow and returns true only if it was closed with DialogResult
        /// true. Closing it any other way gives false.
        /// </summary>
        public bool ShowMessageBox(Window main, string title, string msg = "", MessageViewModel.ButtonType type = MessageViewModel.ButtonType.TYPE_OK)
        {
            // 1) Data Context 설정
            MessageViewModel vm = new MessageViewModel();
            vm.Title = string.IsNullOrEmpty(title) ? Instance.MainTitle : title;
            vm.Msg = msg;
            vm.BtnType = type;
            bool ret = false;
            // 2) View Show
            MessageWindow wnd = new MessageWindow();
            wnd.DataContext = vm;
            if (main != null)
                wnd.Owner = main;
            wnd.ShowDialog();

            if (wnd.DialogResult.HasValue)
            {
                if (wnd.DialogResult.Value == true)
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Uses base 1024 with at most two decimals. For example, 1572864 gives "1.5 MB". With the
        /// "##.##" format, leading zeros are dropped.
        /// </summary>
        public string GetFileSize(double byteCount)
        {
            string size = "0 Bytes";

            try
            {
                if (byteCount >= 1073741824.0)
                    size = String.Format("{0:##.##}", byteCount / 1073741824.0) + " GB";
                else if (byteCount >= 1048576.0)
                    size = String.Format("{0:##.##}", byteCount / 1048576.0) + " MB";
                else if (byteCount >= 1024.0)
                    size = String.Format("{0:##.##}", byteCount / 1024.0) + " KB";
                else if (byteCount > 0 && byteCount < 1024.0)
                    size = byteCount.ToString() + " Bytes";
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
            return size;
        }

        /// <summary>
        /// Files in rootFolder come first, then each subfolder's files in depth-first order. An
        /// unreadable folder throws and stops the whole walk.
        /// </summary>
        public string[] GetFilesRecursively(string rootFolder)
        {
            string[] files = Directory.GetFiles(rootFolder);

            foreach (var subDir in Directory.GetDirectories(rootFolder))
            {
                var subFiles = this.GetFilesRecursively(subDir);

                // Concat with ToArray copies the growing array at every subfolder, so the cost
                // rises with both the file count and the folder count.
                files = files.Concat(subFiles).ToArray();
            }

            return files;
        }

        #endregion

        #region member
        /// <summary>
        /// Built during type initialization. The constructor calls the agent then, so the first use
        /// of Common.Instance can wait up to 3 seconds.
        /// </summary>
        private static Common instance = new Common();

        private LogHelper _Log = new LogHelper();
        private GrpClientNetController _GrpCtrl = new GrpClientNetController();
        private RegstrEditHelper _RegEditCtrl = new RegstrEditHelper();
        private ServerSideOperationCtrl _SSOCtrl = new ServerSideOperationCtrl();

        private BoxConfigModel _BoxSetInfo = new BoxConfigModel();

        private MiniConfigModel _MiniSetInfo = new MiniConfigModel();

        private List<string> _SelectedItemPath = new List<string>();

        public bool bIsAdmin = false;

        public bool ValidProductKey = true;

        // The organization of the signed-in user and its folder rules (GrpCtrl.GetOrgFolderProhibitionDepth).
        public string OrgID { get; set; } = string.Empty;
        public int OrgProhibitionDepth { get; set; }
        public bool OrgProhibitionNamming { get; set; }
        public bool isAdministratorOfOrganization { get; set; }

        public enum FakeMode
        {
            Fake1 = 0,
            Fake2 = 1
        }

        public const string RegKeyDrives = "software\\EldaDex\\Box\\Drives";
        public const string RegKey_Files = "software\\EldaDex\\FilingBox";
        public const string RegKey_Box = "software\\EldaDex\\Box";
        public const string RegKey_Team = "software\\EldaDex\\FilingBox Team";
        public const string RegKey_Mounted = "software\\EldaDex\\Box\\Mounted\\Status";

        /// <summary>
        /// Only Mini, Box and BoxS map to a config FakeMode. Unmount and any other value give
        /// Fake1.
        /// </summary>
        public FakeMode GetFakeMode(MountAgentType clientType)
        {
            FakeMode fakeMode = FakeMode.Fake1;

            if (clientType == Common.MountAgentType.Mini)
            {
                fakeMode = (FakeMode)MiniSetInfo.FakeMode;
            }
            else if (clientType == Common.MountAgentType.Box || clientType == Common.MountAgentType.BoxS)
            {
                fakeMode = (FakeMode)BoxSetInfo.FakeMode;
            }

            return fakeMode;
        }

        // 메인 제목
        public string MainTitle { get { return this.Title; } }
        public string Letter { get; set; }
        #endregion



        #region simple property
        public static Common Instance
        {
            get { return instance; }
        }

        public LogHelper Log
        {
            get { return _Log; }
        }
        
        public GrpClientNetController GrpCtrl
        {
            get { return _GrpCtrl; }
        }

        public RegstrEditHelper RegEditCtrl
        {
            get { return _RegEditCtrl; }
        }

        public ServerSideOperationCtrl SSOCtrl
        {
            get { return _SSOCtrl; }
        }

        public BoxConfigModel BoxSetInfo
        {
            get { return _BoxSetInfo; }
        }

        public MiniConfigModel MiniSetInfo
        {
            get { return _MiniSetInfo; }
        }

        public List<string> SelectedItemPath
        {
            get { return this._SelectedItemPath; }
            set { this._SelectedItemPath = value; }
        }
        #endregion

    }

}
