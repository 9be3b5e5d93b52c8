/*
 * Holds the client's process-wide state in one shared object reached through Common.Instance,
 * alongside static controllers, window references and registry key paths. Work that must touch WPF
 * objects is routed through RunUI, which uses the delegate handed to Init, or runs inline when
 * Init was never called. Command-line arguments are parsed once by SaveArgs into Args, which
 * IsRun_Task later queries. Drive letters are tracked in a static 26-slot array that is filled
 * from the system's logical drives and handed out from a starting letter that web policy can move.
 * Mount lists, tray icon setup, process launching and killing, TCP reachability probes and size
 * formatting all read or update the same singleton state.
 */
using FilingPushClient;
using GrpClient;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net;
using Newtonsoft.Json.Linq;
using System.Windows.Media;
using System.Text.RegularExpressions;
using Box.Ctrl;
using Box.Model;
using System.Text;
using System.Net.Sockets;
using System.Xml;
using Box.UserControls;
using Box.ViewModel;
using FBUpdate.Controls;
using RegstrCtrl = Box.Ctrl.RegstrCtrl;
using System.ServiceProcess;
using Application = System.Windows.Application;

namespace Box
{
    /// <summary>
    /// Derives from ModelBase, whose NotifyPropertyChanged is called by IsMountManualLock and
    /// Forced_Termination_State whenever they are set.
    /// </summary>
    public class Common : ModelBase
    {
        #region UI 표시 
        /// <summary>
        /// Static window references are shared by every caller. MessageBox_Window is overwritten by
        /// each ShowMessageBox call, so it holds the most recently opened message window.
        /// </summary>
        public static Window Login_Window { get; set; } = null;
        public static Window Main_Window { get; set; } = null;
        public static Window MessageBox_Window { get; set; } = null;
        public Window InformationWindow { get; set; } = null;
        #endregion

        #region 네트워크
        public bool DisConnectNetwork { get; set; } = false;
        #endregion

        #region Program Name, Title, URL
        public const string ExternalExecuteBox = "ExternalExecuteBox";
        public const string ExternalExecuteBoxExe = "ExternalExecuteBox.exe";
        public static string TitleImage { get { return "..\\ImageAll\\Common\\BoxIcon_Image.png"; } }

        public const string BoxExe = "Box.exe";

        public const string Box = "Box";
        public const string CompanyName = "Eldadex";
        /// <summary>
        /// BaseDirectory normally ends with a directory separator, which is why CheckStartUp
        /// appends BoxExe to it directly without adding one.
        /// </summary>
        public string StartUpPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
        public const string BGColor = "#f2f5fa";
        #endregion

        #region 레지스트리 이름
        /// <summary>
        /// These are relative subkey paths. The hive they are opened under is decided by the code
        /// that uses them, not here.
        /// </summary>
        public const string RegKey_Boxs = @"software\Eldadex\FilingBox S";
        public const string RegKey = @"software\EldaDex\Box";
        public const string RegKey_Mounted = @"software\EldaDex\Box\Mounted";
        public const string RegKey_Status = @"software\EldaDex\Box\Mounted\Status";
        public const string RegCollectorKey = @"software\EldaDex\Collector";
        public const string RegGrpDllSetKey = @"software\Eldadex\GrpDll";
        public const string ShellRegKey = @"SOFTWARE\Eldadex\BoxShellExtension";
        public const string ShellBaseDirectory = @"C:\Program Files\BoxShellExtension\";
        public const string GrpDllSetDirectory = @"C:\Program Files\GrpDll\";
        #endregion
        /// <summary>
        /// Evaluated on every read from RegConfig.UseSSL, so a change to that flag applies to the
        /// next URL built by IsSessionAlive or ReportToWeb_Changed_MachineName.
        /// </summary>
        public string WebProtocal
        {
            get
            {
                if (Common.Instance.RegConfig.UseSSL)
                    return "https://";
                else
                    return "http://";
            }
        }
        public const string CurrentFileVer = "1.3";
        public const string nSafeKey = "<AES_KEY_PLACEHOLDER>";
        // default value setting
        public string ClientVersion { get; set; } = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
        public string CyraVanLevel { get; set; } = "info";
        /// <summary>
        /// If PROGRAMDATA is not defined, ExpandEnvironmentVariables leaves the %PROGRAMDATA% token
        /// in the string unchanged.
        /// </summary>
        public string LogPath { get; set; } = Environment.ExpandEnvironmentVariables("%PROGRAMDATA%") + @"\Namusoft\Logs";
        public string LoginID { get; set; } = string.Empty;
        public string LoginPassword { get; set; } = string.Empty;
        public string LocalIP { get; set; } = string.Empty;
        public bool CyraVanInit { get; set; } = false;
        public bool bCmdLine_SSOLogin = false;
        public bool bNCSSOLogin = false;
        public bool bCALNORO_TemporaryUse = false;

        // Policy Field
        public bool SkipUpdate { get; set; } = false;

        // Others
        public bool bOsCurrentCultureKR { get; set; } = true;

        public bool IsLogout { get; set; } = false;
        public bool bLoginState { get; set; } = false;

        public bool EzmaruLogin { get; set; } = false;
        public string EzmaruArg { get; set; } = string.Empty;

        /// <summary>
        /// These controllers are created once when the type initializes and are shared process-wide
        /// through the read-only getters below. _sessionAlive is also a public field, so
        /// SessionAlive returns whatever object that field currently holds.
        /// </summary>
        private static PushModelCtrl _pushModelCtrl = new PushModelCtrl();
        public static KeepSessionAlive _sessionAlive = new KeepSessionAlive();
        private static BridgeReportModel _grpReport = new BridgeReportModel();
        private static RegstrCtrl _RegCtrl = new RegstrCtrl();
        private static Action<Action> _actUIThread = null;

        public static PushModelCtrl PushCtrl { get { return _pushModelCtrl; } }
        public static KeepSessionAlive SessionAlive { get { return _sessionAlive; } }
        public static BridgeReportModel GrpReport { get { return _grpReport; } }
        public static RegstrCtrl RegCtrl { get { return _RegCtrl; } }

        /// <summary>
        /// Builds a new FileFolderCtrl on every read, so no state carries over between two uses of
        /// this property.
        /// </summary>
        public static FileFolderCtrl FileFolderCtrl { get => new FileFolderCtrl(); }

        /// <summary>
        /// The setter is private, so Init is the only way to install the UI dispatch delegate.
        /// </summary>
        public static Action<Action> UIThread { get => _actUIThread; private set => _actUIThread = value; }

        /// <summary>
        /// Call this at startup with a delegate that runs an action on the UI thread. Until then,
        /// RunUI executes every action directly on the caller's thread.
        /// </summary>
        public static void Init(Action<Action> act) {
            UIThread = act;
        }

        /// <summary>
        /// Whether the caller blocks depends on the delegate installed by Init. With no delegate,
        /// the action runs synchronously here, and any exception it throws reaches the caller.
        /// </summary>
        public static void RunUI(Action act) {
            if (UIThread != null) {
                UIThread(act);
            } else {
                act();
            }
        }

        [DllImport("Shell32.dll")]
        private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        /// <summary>
        /// Sends the shell's association-changed event with the flush flag and no item pointers.
        /// The call returns after the notification has been processed, which prompts Explorer to
        /// redraw its views.
        /// </summary>
        public static void RefreshWindowsExplorer() {
            SHChangeNotify(0x08000000, 0x1000, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Created by a static field initializer, so the singleton exists before Instance is first
        /// read. Instance members throughout this class refer back to it through Instance rather
        /// than through this.
        /// </summary>
        static Common instance = new Common();
        public static Common Instance => instance;

        /// <summary>
        /// A single cookie store shared by whatever request code passes it along, so cookies set by
        /// the server persist across those requests.
        /// </summary>
        private static CookieContainer _CookieContainer = new CookieContainer();
        public static CookieContainer CookieContainer { get { return _CookieContainer; } }

        // ini file
        [DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
        /// <summary>
        /// Reads a value through the Win32 profile API into a 255-character buffer. Longer values
        /// come back truncated, and a missing section or key yields def. If the call itself throws,
        /// for example because the DLL cannot load, the exception is logged and def is returned.
        /// The API's return count is ignored.
        /// </summary>
        public string ReadIniFile(string section, string key, string def, string filePath) {
            string strRetuen = string.Empty;
            try {
                System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
                GetPrivateProfileString(section, key, def, temp, temp.Capacity, filePath);
                strRetuen = temp.ToString();
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception("" + ex.ToString());
                strRetuen = def;
            }
            return strRetuen;
        }

        public void InputIPParsing(string ServerIp, out string IP, out string Port) {
            string InputIP = ServerIp.Trim();

            int nPortPos = InputIP.IndexOf(':');
            if (0 > nPortPos) {
                IP = InputIP;
                Port = "80";
            } else {
                IP = InputIP.Substring(0, nPortPos);
                Port = InputIP.Substring(nPortPos + 1, InputIP.Length - nPortPos - 1);
            }

        }


        /// <summary>
        /// Returns path from index length to its end. For example, "Z:\docs\a.txt" with length 3
        /// gives "docs\a.txt". A null path, a negative length or a length beyond the path's end
        /// throws inside the try, and the method then returns an empty string.
        /// </summary>
        public string ExtractPath(string path, int length) {
            string NetPath = string.Empty;
            try {
                int count = path.Length;
                NetPath = path.Substring(length, (count - length));
            } catch (Exception) {
                NetPath = "";
            }
            return NetPath;
        }

        #region new web server

        // KeepAlive 용
        public bool IsSessionAlive() {
            // Asks the web server whether the session is still valid. It requests
            // continueSession.jsp with empty parameters and 100000 as the timeout argument, then
            // loads the reply as XML with no resolver, so external references are not fetched. The
            // result is true only when the document's inner text equals "TRUE" ignoring case. An
            // empty reply, any other text or any exception gives false.
            GartaNo.Util.CyraVan.Trace2("Enter");

            try {
                string xmlInfo = string.Empty;
                // Without the session check of HttpRequestFunc, which calls back here on failure.
                bool bSuccessHttpConnect = Instance.HttpRequester.HttpRequestFuncTimeout(
                        string.Format("{0}{1}/continueSession.jsp", Instance.WebProtocal, Instance.RegConfig.WebServerIP),
                        "",
                        100000,
                        out xmlInfo);
                // An empty or null reply skips parsing and falls through to return false.
                if (!string.IsNullOrEmpty(xmlInfo)) {
                    XmlDocument xml = new XmlDocument();
                    xml.XmlResolver = null;
                    xml.Load(new StringReader(xmlInfo));
                    string xmlStr = xml.InnerText;
                    if (xmlStr.ToUpper().Equals("TRUE"))
                        return true;
                }
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception("" + ex.ToString());
            }

            GartaNo.Util.CyraVan.Trace2("Leave");
            return false;
        }


        #endregion

        #region Merge here.
        /// <summary>
        /// Encodes the string as UTF-8 and writes each byte as two uppercase hex digits, so the
        /// output is twice the byte count. For example, "é" becomes the two bytes C3 A9 and so
        /// "C3A9". A null input throws from GetBytes.
        /// </summary>
        public string ToHexString(string str) {
            var sb = new StringBuilder();

            var bytes = Encoding.UTF8.GetBytes(str);
            foreach (var t in bytes) {
                sb.Append(t.ToString("X2"));
            }

            return sb.ToString(); // returns: "48656C6C6F20776F726C64" for "Hello world"
        }

        /// <summary>
        /// Reverses ToHexString by reading two characters per byte. The byte count is Length / 2,
        /// so an odd-length input drops its last character: "41F" becomes the single byte 0x41,
        /// which decodes to "A". Non-hex characters throw FormatException, which is not caught
        /// here.
        /// </summary>
        public string FromHexString(string hexString) {
            var bytes = new byte[hexString.Length / 2];
            for (var i = 0; i < bytes.Length; i++) {
                bytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }

            return Encoding.UTF8.GetString(bytes); // returns: "Hello world" for "48656C6C6F20776F726C64"
        }

        /// <summary>
        /// Begins an asynchronous connect and waits at most 1000 ms. The result comes from
        /// client.Connected at that moment, so a connection that completes after the wait counts as
        /// false. The client is closed afterwards and the outcome is logged. CheckConnetedServer
        /// performs the same steps.
        /// </summary>
        public bool CheckconnecttoServer(string serverip, int serverport) {
            bool bret = false;
            TcpClient client = new TcpClient();
            try {
                client = new TcpClient();
                IAsyncResult connection = client.BeginConnect(serverip, serverport, null, null);
                bool success = connection.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(1000));
                if (client.Connected)
                    bret = true;
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
                bret = false;
            }

            client.Close();
            GartaNo.Util.CyraVan.Info($"Conneted = [{bret.ToString()}]    ip = [{serverip}]    port = [{serverport.ToString()}]");
            return bret;
        }

        /// <summary>
        /// Behaves identically to InputIPParsing: it splits at the first colon and defaults the
        /// port to "80" when no colon is present.
        /// </summary>
        public void Parsing_IPPORT(string ServerIp, out string IP, out string Port) {
            string InputIP = ServerIp.Trim();

            int nPortPos = InputIP.IndexOf(':');
            if (0 > nPortPos) {
                IP = InputIP;
                Port = "80";
            } else {
                IP = InputIP.Substring(0, nPortPos);
                Port = InputIP.Substring(nPortPos + 1, InputIP.Length - nPortPos - 1);
            }
        }

        /// <summary>
        /// Looks up an application resource by key. A missing key yields null, and a resource that
        /// is not a string throws InvalidCastException from the cast.
        /// </summary>
        public string GetString(string name) {
            return (string)Application.Current.Resources[name];
        }

        /// <summary>
        /// Returns true only when the user closes the dialog with a true DialogResult. An empty msg
        /// logs a warning and returns false without showing anything. Dispatcher.Invoke blocks
        /// until the modal window closes, so the caller waits for the user's answer. Exceptions
        /// raised inside the dispatched action surface from Invoke and are caught here, which also
        /// turns them into false.
        /// </summary>
        public bool ShowMessageBox(string msg = "", Window window = null, Message_ViewModel.ButtonType type = Message_ViewModel.ButtonType.TYPE_OK, string title = "", bool emphasize = false) {
            try {

                bool bRet = false;
                if (string.IsNullOrEmpty(msg)) {
                    GartaNo.Util.CyraVan.Warrning("No display message in MessageBox.");
                } else {
                    Message_ViewModel MsgInfo = new Message_ViewModel() {
                        Msg = msg,
                        Title = title,
                        BtnType = type,
                        Emphasize = emphasize
                    };

                    App.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => {
                        var messageWindow = new View.MessageWindow { DataContext = MsgInfo };
                        MessageBox_Window = messageWindow;
                        // With no window given, the dialog is owned by the main window. The owner
                        // and centering are applied only when that window has a nonzero
                        // ActualWidth, so a window that has not been laid out leaves the dialog
                        // unowned at its default position.
                        if (window == null) window = Application.Current.MainWindow;
                        if (0 < window.ActualWidth) {
                            messageWindow.Owner = window;
                            messageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        }

                        messageWindow.ShowDialog();
                        // DialogResult stays null when the window is closed without setting it,
                        // for example through the title-bar close button, and that case returns
                        // false.
                        if (messageWindow.DialogResult != null) {
                            if ((bool)messageWindow.DialogResult)
                                bRet = true;
                        }
                    }));
                }
                return bRet;
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The tray icon is removed before shutdown so it does not remain in the notification area.
        /// The work goes through RunUI because Application.Shutdown must run on the thread that
        /// owns the application.
        /// </summary>
        public void Shutdown() {
            RunUI(new Action(() => {
                RemoveTrayIcon();
                Application.Current.Shutdown();
            }));
        }

        /// <summary>
        /// These models are created with each Common object. Only the singleton is constructed in
        /// this class, so in practice there is one of each, reached through Instance.
        /// </summary>
        private HttpFuncModel _httpRequester = new HttpFuncModel();
        public HttpFuncModel HttpRequester { get { return _httpRequester; } }

        private ConfigSettingModel _configSetting = new ConfigSettingModel();
        public ConfigSettingModel ConfigSetting { get { return _configSetting; } }

        private UIThemaModel _UI_Thema = new UIThemaModel();
        public UIThemaModel UIThema { get { return _UI_Thema; } }

        private WebPolicyModel _WebPolicy = new WebPolicyModel();
        public WebPolicyModel WebPolicy { get { return _WebPolicy; } }

        private BridgeWrapperController _bridgeWrapperController = new BridgeWrapperController();
        public BridgeWrapperController BridgeWrapperController { get { return _bridgeWrapperController; } }

        private RegstrConfigModel _RegConfig = new RegstrConfigModel();
        public RegstrConfigModel RegConfig { get { return _RegConfig; } }

        private UC_StatusBarWindow _StatusBarWindow = new UC_StatusBarWindow();
        public UC_StatusBarWindow StatusBarWindow { get { return _StatusBarWindow; } }

        /// <summary>
        /// Box Dictionary 정보 ( Key : Original_Path, Value : MountableFolder )
        /// </summary>
        public Dictionary<string, MountableFolder> Dictionary_mountableFolders { get; set; } = new Dictionary<string, MountableFolder>();

        /// <summary>
        /// Box Sub Dictionary 정보 ( Key : Original_Path, Value : MountableFolder )
        /// </summary>
        public Dictionary<string, MountableFolder> Dictionary_mountableFolders_Sub { get; set; } = new Dictionary<string, MountableFolder>();

        /// <summary>
        /// 오프라인 다운로드 한 파일 목록 (Collector, Open)
        /// </summary>
        public ObservableCollection<ExportDataModel> Exportfilelist { get; set; } = new ObservableCollection<ExportDataModel>();

        /// <summary>
        /// 오프라인 다운로드 한 파일 목록 Key : (파일 경로) , Value : (파일 정보)
        /// </summary>
        public Dictionary<string, ExportDataModel> DicExportListInfo { get; set; } = new Dictionary<string, ExportDataModel>();

        /// <summary>
        /// ReportControl, ReportModel and the static GrpReport are three separate BridgeReportModel
        /// objects, so state set on one is not visible through the others.
        /// </summary>
        public BridgeReportModel ReportControl = new BridgeReportModel();

        #endregion

        public event EventHandler<SearchTextEventArgs> OnSearch_Refresh;
        /// <summary>
        /// Raises OnSearch_Refresh with a null sender, carrying the search text in the event args.
        /// With no subscribers it does nothing.
        /// </summary>
        public void Refresh_Search(string SearchText) {
            if (OnSearch_Refresh != null) {
                OnSearch_Refresh(null, new SearchTextEventArgs { _searchText = SearchText });
            }
        }

        /// <summary>
        /// Raised by Refresh_CollectorList with both sender and args null, so handlers must not
        /// dereference either of them.
        /// </summary>
        public event EventHandler OnEvent_CollectorListRefresh;

        /// <summary>
        /// RunUI hands the call to the UI thread. ShowMessageBox then dispatches again with Invoke,
        /// which runs inline when it is already on that thread. The OK-button result is discarded.
        /// </summary>
        public void GrpServerShutDownMsg(string msg) {
            RunUI(() => {
                Instance.ShowMessageBox(msg, null, Message_ViewModel.ButtonType.TYPE_OK);
            });
        }

        public void Refresh_CollectorList() {
            if (OnEvent_CollectorListRefresh != null) {
                OnEvent_CollectorListRefresh(null, null);
            }
        }

        #region policy define
        public string JsonSourceOfPrograms {
            get;
            set;
        }
        #region policy query
        /// <summary>
        /// Always returns false; there is no backing state behind it.
        /// </summary>
        public bool IsSecureMode {
            get { return false; }
        }

        /// <summary>
        /// Returns true when SaveArgs stored a key that equals "TaskAutoRun" exactly, using the
        /// dictionary's default case-sensitive comparison. A "/TaskAutoRun" argument is stored with
        /// its slash and does not match, whereas "TaskAutoRun" or "TaskAutoRun:1" does.
        /// </summary>
        public bool IsRun_Task() {
            bool bRet = false;
            try {
                if (Instance.Args != null)
                    bRet = Instance.Args.ContainsKey("TaskAutoRun");
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
            return bRet;
        }

        public bool UsedLocalOpenLock_menu = true;
        #endregion

        #endregion

        /// <summary>
        /// Filled only by SaveArgs. The private setter keeps callers from replacing the dictionary,
        /// although they can still change its contents.
        /// </summary>
        public Dictionary<string, string> Args {
            get;
            private set;
        } = new Dictionary<string, string>();

        /// <summary>
        /// The list of mounted drives. IsMountedPath, GetMountedDrive, SortCifsMountData and
        /// SetMountFolderSize all read it.
        /// </summary>
        public ObservableCollection<CIFSInfo> cifsInfos = new ObservableCollection<CIFSInfo>();
        /// <summary>
        /// Clears Args and then parses every argument after index 0, so args[0] is skipped. A key
        /// takes its text before a colon and a value takes the text after it. For example,
        /// "TaskAutoRun:1" stores key "TaskAutoRun" with value "1", "/key:val" stores "/key" with
        /// value "val", and "/Flag" stores "/Flag" with an empty value. Blank arguments are
        /// ignored. A repeated key makes Dictionary.Add throw ArgumentException, which is not
        /// caught and leaves Args partly filled.
        /// </summary>
        public void SaveArgs(string[] args) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            if (Args.Count > 0)
                Args.Clear();

            for (int i = 0; i < args.Length; ++i) {
                string _param = args[i];
                string _arg_param = string.Empty;
                string _value_param = string.Empty;

                if (string.IsNullOrWhiteSpace(_param))
                    continue;

                if (0 < i) {
                    var img = _param.IndexOf('/');
                    var val = _param.IndexOf(':');
                    if (0 > img || 0 > val)
                        _arg_param = _param.Clone() as string;

                    if (val > img) {
                        int SepLen = 0 < val ? val : _param.Length;

                        _arg_param = _param.Substring(0, SepLen);
                        if (_param.Length > SepLen)
                            _value_param = _param.Substring(SepLen + 1, _param.Length - SepLen - 1);
                    }
                    Args.Add(_arg_param, _value_param);
                }
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        public List<CIFSInfo> SortMountData = new List<CIFSInfo>();
        public ProgressModel ProgressInfo = new ProgressModel();

        public bool FirstMountDrive = false;// 최초 마운트 유무 체크
        public int nLoginMountCount = 0;
        public bool bIncorrentVer = false;
        public bool ExitMainWindow = false;
        public bool Success_GrpInit = false;

        /// <summary>
        /// Static, so the state is shared process-wide. Slot i stands for the letter 'A' + i, where
        /// 0 means available and 1 means in use. ChangeAvailableDriveLetter and both
        /// GetAvailableDriver overloads set slots to 1. ResetAvailableDrivers and
        /// SetAvailableDriver set them back to 0.
        /// </summary>
        private static int[] letters = new int[26];

        /// <summary>
        /// 드라이브 문자 사용 가능 여부를 모두 초기화한다. (모두 Available 상태로 만든다)
        /// </summary>
        public void ResetAvailableDrivers() {
            // Marks all 26 letters as available. Letters held by existing logical drives are
            // marked in use again the next time either GetAvailableDriver overload runs.
            for (int i = 0; i < 26; ++i)
                letters[i] = 0;
        }

        /// <summary>
        /// 지정하는 드라이브 문자를 사용 가능 상태로 마크한다.
        /// </summary>
        /// <param name="availableDriverLetter">사용 가능으로 전환할 드라이브 문자</param>
        public void SetAvailableDriver(string availableDriverLetter) {
            // Uses the first character after upper-casing it, so "e:" frees slot 4 (E). An empty
            // string, or a first character outside A–Z, throws because the computed index is out
            // of range.
            GartaNo.Util.CyraVan.Trace2("Enter");
            letters[availableDriverLetter.ToUpper()[0] - 'A'] = 0;
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// 사용 가능한 드라이브 문자 중에서 아무 것이나 하나를 리턴하며, 그 문자를 사용 중으로 마크한다. 사용 가능한 문자가 없으면 "" 를 리턴한다.
        /// </summary>
        /// <returns>설정된 드라이브 문자</returns>
        public string ChangeAvailableDriveLetter() {
            // Scans from C (index 2) upward, or from the first character of WebPolicy.Beginletter
            // when it is set; "H" starts the scan at index 7. The first free slot is marked in use
            // and returned as a single letter. If no slot is free, it returns "". It relies only
            // on the array and does not re-read the system's drives.
            GartaNo.Util.CyraVan.Trace2("Enter");
            int begin = 2;
            if (!(string.IsNullOrEmpty(Instance.WebPolicy.Beginletter)))
                begin = Instance.WebPolicy.Beginletter[0] - 'A';

            string driveletter = "";
            for (int i = begin; i < 26; ++i)
            {
                if (letters[i] == 0) {
                    letters[i] = 1;
                    driveletter = string.Format("{0}", (char)('A' + i));

                    break;
                }
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
            return driveletter;
        }

        /// <summary>
        /// 지정한 드라이브 문자가 사용 가능한지 알려주며, 사용 가능하면 즉시 사용 중으로 마크한다.
        /// 그 문자가 사용 가능하지 않으면 사용 가능한 다른 목표를 리턴하고 그 값을 사용 중으로 마크한다.
        /// </summary>
        /// <param name="desireDriverLetter">확인하고자 하는 드라이브 문자</param>
        /// <returns>설정된 드라이브 문자</returns>
        public string GetAvailableDriver(string desireDriverLetter) {
            // First marks every current logical drive as in use. A single-letter request that
            // matches none of them is marked and returned exactly as passed. For example, with C:
            // and D: present, "E" returns "E", while "D" falls back to ChangeAvailableDriveLetter
            // and gets "E". An argument longer than one character, such as "E:", always takes the
            // fallback path. The direct path checks only the logical drive list, not earlier marks
            // in the array.
            GartaNo.Util.CyraVan.Trace2("Enter");
            bool bDriveLetter = desireDriverLetter.Length > 1 ? true : false;

            // 사용중인 드라이브 list
            string[] subKeys = Directory.GetLogicalDrives();
            foreach (string subKey in subKeys) {
                int nColonPos = subKey.IndexOf(':');
                string strDriveLetter = subKey.Substring(0, nColonPos);
                letters[strDriveLetter.ToUpper()[0] - 'A'] = 1;

                if (desireDriverLetter.ToUpper().Equals(strDriveLetter.ToUpper()))
                    bDriveLetter = true;
            }

            if (!bDriveLetter) {
                // 원하는 문자가 사용 가능하면 자동으로 할당 후 드라이브 문자 반환
                letters[desireDriverLetter.ToUpper()[0] - 'A'] = 1;
                return desireDriverLetter;
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
            // 이미 원하는 문자를 사용중이면, 다른 문자를 찾아서 리턴
            return Instance.ChangeAvailableDriveLetter();
        }

        /// <summary>
        /// Marks the system's current logical drives as in use, then claims the first free letter
        /// at or after the starting letter, using the same rules as ChangeAvailableDriveLetter. It
        /// returns an empty string when no letter is left.
        /// </summary>
        public string GetAvailableDriver() {
            GartaNo.Util.CyraVan.Trace2("Enter");
            string desireDriverLetter = string.Empty;

            string[] subKeys = Directory.GetLogicalDrives();
            foreach (string subKey in subKeys) {
                int nLetterCulonPos = subKey.IndexOf(':');
                string strDriveLetter = subKey.Substring(0, nLetterCulonPos);
                letters[strDriveLetter.ToUpper()[0] - 'A'] = 1;
            }

            int begin = 2;
            if (!(string.IsNullOrEmpty(Instance.WebPolicy.Beginletter)))
                begin = Instance.WebPolicy.Beginletter[0] - 'A';

            for (int i = begin; i < 26; ++i) {
                if (letters[i] == 0) {
                    letters[i] = 1;
                    desireDriverLetter = string.Format("{0}", (char)('A' + i));

                    break;
                }
            }
            GartaNo.Util.CyraVan.Trace2("Leave");

            return desireDriverLetter;
        }

        /// <summary>
        /// Places the window against the bottom-right of the work area, which excludes the taskbar.
        /// For example, a 1920×1040 work area and a 300×200 window give Left 1620 and Top 840. It
        /// uses the declared Width and Height, so a content-sized window whose Width is NaN gets
        /// NaN coordinates.
        /// </summary>
        public void SetWindowRightBottom(Window window) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            Rect workArea = SystemParameters.WorkArea;
            window.Left = workArea.Right - window.Width;
            window.Top = workArea.Bottom - window.Height;
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Hit-tests the drop position and walks up the visual parents to the first TreeViewItem,
        /// returning it in pNode. If the walk reaches the tree view itself, or runs out of parents,
        /// pNode stays null.
        /// </summary>
        public void FindDropTarget(System.Windows.Controls.TreeView tv, out System.Windows.Controls.TreeViewItem pNode, System.Windows.DragEventArgs pDragEventArgs) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            pNode = null;

            DependencyObject prt = VisualTreeHelper.HitTest(tv, pDragEventArgs.GetPosition(tv)).VisualHit;
            for (; prt != null; prt = VisualTreeHelper.GetParent(prt)) {
                if (prt is System.Windows.Controls.TreeViewItem) {
                    System.Windows.Controls.TreeViewItem found = prt as System.Windows.Controls.TreeViewItem;

                    pNode = found;
                    break;
                } else if (prt == tv) {
                    return;
                }
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Compares path against each mounted OriginalPath after turning backslashes into forward
        /// slashes. Path itself is not converted, so callers must pass forward slashes, and the
        /// match is exact and case-sensitive. Reaching an entry with a null OriginalPath ends the
        /// search with false.
        /// </summary>
        public bool IsMountedPath(string path) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            foreach (CIFSInfo info in cifsInfos) {
                if (info.OriginalPath == null) return false;
                string originalPath = info.OriginalPath.Replace('\\', '/');
                if (path.Equals(originalPath)) return true;
            }

            GartaNo.Util.CyraVan.Trace2("Leave");
            return false;
        }

        /// <summary>
        /// Returns the first mounted entry whose slash-converted OriginalPath equals
        /// folder.Original_path exactly, or null when none matches.
        /// </summary>
        public CIFSInfo GetMountedDrive(MountableFolder folder) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            CIFSInfo mountedFolder = null;

            foreach (CIFSInfo info in cifsInfos) {
                string originalPath = info.OriginalPath.Replace('\\', '/');
                if (folder.Original_path.Equals(originalPath)) {
                    mountedFolder = info;
                    break;
                }
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
            return mountedFolder;
        }

        /// <summary>
        /// At the top level, where folder is null, each entry in mountableFolders whose
        /// Original_path starts with the slash-converted path is updated, together with all of its
        /// descendants. Because the test is a prefix match, "srv/dept" also matches "srv/dept2". At
        /// child levels, every subfolder is updated without any path test. A child with a null
        /// Original_path stops the loop at that level and leaves its later siblings unchanged.
        /// </summary>
        private void setMountedPath(MountableFolder folder, string path, bool mounted) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            String _path = path.Replace('\\', '/');

            if (folder == null) {
                foreach (MountableFolder _folder in mountableFolders) {
                    if (_folder.Original_path.StartsWith(_path)) {
                        _folder.IsMounted = mounted;
                        setMountedPath(_folder, path, mounted);
                    }
                }
            } else {
                foreach (MountableFolder _folder in folder.Folders) {
                    if (_folder.Original_path == null)
                        return;

                    _folder.IsMounted = mounted;
                    setMountedPath(_folder, path, mounted);
                }
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// The public entry point: it starts the recursive update at the top-level mountableFolders
        /// list.
        /// </summary>
        public void SetMountedPath(string path, bool mounted) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            setMountedPath(null, path, mounted);
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        #region Report
        public BridgeReportModel ReportModel = new BridgeReportModel();

        #endregion

        /// <summary>
        /// 실패 시 MessageBox를 띄워주는 Json 값을 반환받아 Dictionary에 저장됨.
        /// </summary>
        public Dictionary<string, string> MessageBoxData { get; private set; } = new Dictionary<string, string>();
        /// <summary>
        /// Clears IsMounted on every dictionary entry whose Original_path equals info.OriginalPath
        /// exactly, without the slash conversion that IsMountedPath applies. Matching entries are
        /// copied to a list first and then looked up by key.
        /// </summary>
        public void SetUnMountImage(CIFSInfo info) {
            foreach (var item in Dictionary_mountableFolders.Where(item => item.Value.Original_path == info.OriginalPath).ToList())
            {
                Dictionary_mountableFolders[item.Key].IsMounted = false;
            }
        }

        /// <summary>
        /// url의 연결 유무를 확인
        /// </summary>
        /// <returns></returns>
        public bool CheckConnetedServer(string serverip, int serverport) {
            // Performs the same 1000 ms connect probe as CheckconnecttoServer and returns the
            // client's Connected state at the end of the wait. The outcome is logged.
            bool bret = false;
            TcpClient client = new TcpClient();
            try {
                client = new TcpClient();
                IAsyncResult connection = client.BeginConnect(serverip, serverport, null, null);
                bool success = connection.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(1000));
                if (client.Connected)
                    bret = true;
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());

            }

            client.Close();
            GartaNo.Util.CyraVan.Info($"Conneted = [{bret.ToString()}]    ip = [{serverip}]    port = [{serverport.ToString()}]");
            return bret;
        }

        #region 윈도우 버전 확인

        /// <summary>
        /// Windows version 이 6.2 (Windows 8) 이상인지 확인
        /// </summary>
        /// <returns></returns>
        public bool CheckWinVer() {
            // Environment.OSVersion reports 6.2 on later Windows releases when the application
            // manifest does not declare them. Those systems still pass this check, because 6.2
            // meets the threshold.
            GartaNo.Util.CyraVan.Trace2("Enter");
            bool bCheckWinVer = false;

            try {
                OperatingSystem WinVer = Environment.OSVersion;
                // 윈도우 버전 얻기
                Version Ver = WinVer.Version;
                // Any major above 6 qualifies; major 6 requires minor 2 or higher.
                if (Ver.Major >= 6) {
                    if (Ver.Major > 6 || Ver.Minor >= 2)
                        bCheckWinVer = true;
                }
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
                bCheckWinVer = false;
            }
            return bCheckWinVer;
        }



        #endregion

        /// <summary>
        /// 부팅 속도 Check 용
        /// </summary>
        /// <returns></returns>
        public string GetDateTime() {
            // DateTime.ToString uses the current culture's format and shows whole seconds, so the
            // milliseconds are appended after a colon, padded to three digits. A millisecond value
            // of 7 gives ":007".
            GartaNo.Util.CyraVan.Trace2("Enter");
            DateTime dt = DateTime.Now;
            string strDate = dt.ToString();
            GartaNo.Util.CyraVan.Trace2("Leave");

            return strDate + ":" + dt.Millisecond.ToString("000");
        }

        /// <summary>
        /// 파일 용량 문자열을 반환한다.
        /// </summary>
        /// <param name="byteCount">파일의 바이트 수</param>
        /// <returns></returns>
        public string GetFileSize(double byteCount) {
            // Chooses the largest binary unit the value reaches and formats with "{0:##}", which
            // rounds to a whole number with no decimals. For example, 1,572,864 bytes is 1.5 MB
            // and prints as "2 MB", while 512 prints as "512 Bytes". Zero and negative values
            // return "0 Bytes".
            GartaNo.Util.CyraVan.Trace2("Enter");

            string sFileSize = "0 Bytes";

            if (byteCount >= 1099511627776)
                sFileSize = String.Format("{0:##}", byteCount / 1099511627776) + " TB";
            else if (byteCount >= 1073741824)
                sFileSize = String.Format("{0:##}", byteCount / 1073741824) + " GB";
            else if (byteCount >= 1048576)
                sFileSize = String.Format("{0:##}", byteCount / 1048576) + " MB";
            else if (byteCount >= 1024)
                sFileSize = String.Format("{0:##}", byteCount / 1024) + " KB";
            else if (byteCount > 0 && byteCount < 1024)
                sFileSize = byteCount.ToString() + " Bytes";

            GartaNo.Util.CyraVan.Trace2("Leave");
            return sFileSize;
        }
        /// <summary>
        /// Returns the gigabyte count with no unit, rounded by "##". Because that format omits a
        /// zero integer part, any value under half a gigabyte gives an empty string.
        /// </summary>
        public string GetFileSizetoGB(double byteCount) {
            string sFileSize = String.Format("{0:##}", byteCount / 1073741824);
            return sFileSize;
        }

        // 자동실행 등록 유무
        public bool CheckStartUp() {
            // Runs "schtasks.exe /query /TN" with the MainTitle resource as the task name and
            // returns true when the command's standard output contains that name. A missing task
            // writes its error to standard error, which is not redirected, so the result is false.
            // ReadToEnd blocks until schtasks exits. Nothing here is inside a try, so a failure to
            // start the process propagates to the caller.
            GartaNo.Util.CyraVan.Trace2("Enter");

            bool bRet = false;
            string strArg = "";
            string strString = Application.Current.Resources["MainTitle"] as string;
            string strPath = string.Format(@"{0}{1}", Instance.StartUpPath, BoxExe);
            strPath = "\"" + strPath + "\"";


            strArg = "/query /TN " + strString;

            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = "schtasks.exe";
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.Arguments = strArg;
            info.RedirectStandardOutput = true;

            using (var process = Process.Start(info)) {
                using (StreamReader sr =
                  process.StandardOutput) {
                    string result = sr.ReadToEnd();

                    if ((result.Contains(strString)))
                        bRet = true;
                    else
                        bRet = false;
                }
            }

            GartaNo.Util.CyraVan.Trace2("Le3ave");
            return bRet;
        }

        /// <summary>
        /// 프로세스 실행
        /// </summary>
        /// <param name="path">실행 경로</param>
        /// <param name="Arg">인수</param>
        /// <param name="WorkingDir">작업경로</param>
        /// <param name="bWait">종료 대기 여부 (true : 최대 5초 대기 후 미종료 시 false 반환, false : 대기하지 않음)</param>
        /// <returns></returns>
        public bool SettingHelper(string path, string Arg, string WorkingDir, bool bWait) {
            // Starts the executable directly, since UseShellExecute is false, in WorkingDir. With
            // bWait set, it polls WaitForExit(500) up to ten times, about 5 seconds, and returns
            // false if the process is still running, which leaves that process alive. Without
            // waiting, it returns true once the process has started. The process exit code is
            // never checked. A failure to start is logged and returns false.
            GartaNo.Util.CyraVan.Trace2("Enter");
            GartaNo.Util.CyraVan.Debug("실행 : " + path + " / Arg : " + Arg + " / bWait : " + bWait);

            bool bRet = true;
            try {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = path;
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.WorkingDirectory = WorkingDir;
                info.WindowStyle = ProcessWindowStyle.Normal;
                info.Arguments = Arg;
                info.RedirectStandardOutput = false;

                var process = System.Diagnostics.Process.Start(info);
                int nCount = 0;
                if(bWait) {
                    while(!process.HasExited){
                        process.WaitForExit(500);
                        ++nCount;

                        if (10 == nCount) {
                            bRet = false;
                            break;
                        }
                    }
                }
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(string.Format("Path={0}, Arg={1}, WorkingDir={2}, Wait={3}", path, Arg, WorkingDir, bWait));
                GartaNo.Util.CyraVan.Exception(ex.ToString());

                bRet = false;
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
            return bRet;
        }

        /// <summary>
        /// 패스워드가 유효한지 알려준다.
        /// </summary>
        /// <param name="password">패스워드</param>
        /// <returns></returns>
        public bool ValidatePassword(string password, out string ErrorMsg) {
            // Checks the rules in order and reports the first one that fails. Blank gives
            // Non_NewPwd. A length outside 8–16 characters gives Digits_Password. A missing
            // letter, digit or listed special character gives Combination_Password. For example,
            // "ab1!" fails on length, and "abcd1234" fails on the special character. A space does
            // not count as special. ErrorMsg is null when the resource key is missing.
            GartaNo.Util.CyraVan.Trace2("Enter");

            string sKeypad = password;
            ErrorMsg = string.Empty;
            bool bRet = false;

            try {
                Regex reDigit = new Regex(@"[0-9]+");
                Regex reAlphaBet = new Regex(@"[a-zA-Z]+");
                Regex reSpecialChar = new Regex(@"[!@#$%^&*()_+=\[{\]};:<>|./?,-]"); // 특수문자 1개 이상 포함

                if (string.IsNullOrWhiteSpace(sKeypad))
                    ErrorMsg = Application.Current.Resources["Non_NewPwd"] as string;
                else if (!(8 <= password.Length && 16 >= password.Length))
                    ErrorMsg = Application.Current.Resources["Digits_Password"] as string;
                else if (!reAlphaBet.IsMatch(sKeypad))
                    ErrorMsg = Application.Current.Resources["Combination_Password"] as string;
                else if (!reDigit.IsMatch(sKeypad))
                    ErrorMsg = Application.Current.Resources["Combination_Password"] as string;
                else if (!reSpecialChar.IsMatch(sKeypad))
                    ErrorMsg = Application.Current.Resources["Combination_Password"] as string;
                else
                    bRet = true;
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
            return bRet;
        }

        #region policy json
        /// <summary>
        /// Plain data holders with no logic. result and msg start as empty strings, while data
        /// stays null until it is assigned.
        /// </summary>
        public class AdministratorPolicy {
            public string result {
                get;
                set;
            } = string.Empty;
            public PolicyData data {
                get;
                set;
            }
            public string msg {
                get;
                set;
            } = string.Empty;
        }

        public class PolicyData {
            public string use_change_passwd {
                get;
                set;
            }

        }
        /// <summary>
        /// Every field starts as an empty string, so a field left unset reads as "" rather than
        /// null.
        /// </summary>
        public class SSOLoginData {
            public string agent_id {
                get;
                set;
            } = string.Empty;
            public string instance_id {
                get;
                set;
            } = string.Empty;
            public string passport {
                get;
                set;
            } = string.Empty;
            public string public_key {
                get;
                set;
            } = string.Empty;
            public string result {
                get;
                set;
            } = string.Empty;
            public string message {
                get;
                set;
            } = string.Empty;
        }
        #endregion

        #region Wrapup용

        public string WrapupDriveMount_Letter = "";

        #endregion

        /// <summary>
        /// GetProcessesByName expects the name without ".exe". The method returns true even when no
        /// process matches, and false only when the lookup or a Kill throws. A Kill that throws
        /// stops the loop, so later processes keep running. Kill does not wait for the process to
        /// exit.
        /// </summary>
        public bool KillProcess(string processName) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            bool bret = false;
            try {
                GartaNo.Util.CyraVan.Info("kill processName - " + processName);
                Process[] _processes = System.Diagnostics.Process.GetProcessesByName(processName);
                if (_processes.Length != 0) {
                    for (int i = 0; i < _processes.Length; ++i) {
                        _processes[i].Kill();
                    }
                }
                bret = true;
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
            return bret;
        }

        /// <summary>
        /// Mouse.OverrideCursor applies to the whole application and must be set on the UI thread,
        /// which is why the change goes through RunUI. Passing false restores the normal
        /// per-control cursors.
        /// </summary>
        public void MouseCursorActionWait(bool bAction) {
            RunUI(() => {
                GartaNo.Util.CyraVan.Trace2("Enter");
                try {
                    if (bAction)
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    else
                        System.Windows.Input.Mouse.OverrideCursor = null;

                } catch (Exception ex) {
                    GartaNo.Util.CyraVan.Exception(ex.ToString());
                }
                GartaNo.Util.CyraVan.Trace2("Leave");
            });
        }

        #region TrayIcon
        // NoticeIcon, ContextMenu, MenuItem
        public NotifyIcon trayIcon_menu = new NotifyIcon();
        public event EventHandler OnEvent_CloseMainWindow;
        public event EventHandler OnEvent_CloseLoginWindow;


        /// <summary>
        /// Builds a new tray icon and menu. The exit item is always present. When
        /// ServiceNetworkState is Online, an open item is inserted above it and double-clicking the
        /// icon restores the main window. Otherwise the main window is hidden. The menu layout is
        /// fixed when this runs, so the method has to be called again after the network state
        /// changes.
        /// </summary>
        public void SettingTrayIcon() {
            try {
                if (trayIcon_menu != null)
                    trayIcon_menu = null;

                trayIcon_menu = new NotifyIcon();

                ContextMenu trayMenu = new System.Windows.Forms.ContextMenu();

                MenuItem MenuItemExcut = new MenuItem();
                trayMenu.MenuItems.Add(MenuItemExcut);
                MenuItemExcut.Index = 0;
                MenuItemExcut.Text = Application.Current.Resources["exit"] as String;
                // The network state is read at click time. Offline, the click raises
                // OnEvent_CloseLoginWindow; online, it raises OnEvent_CloseMainWindow. In either
                // case Shutdown is called instead when no handler is subscribed.
                MenuItemExcut.Click += new EventHandler((click, eClick) => {

                    if (Instance.ServiceNetworkState != defines.NetworkStatus.Online) {
                        if (OnEvent_CloseLoginWindow != null) {
                            OnEvent_CloseLoginWindow(null, null);
                        } else
                            Shutdown();
                    } else {
                        if (OnEvent_CloseMainWindow != null) {
                            OnEvent_CloseMainWindow(null, null);
                        } else
                            Shutdown();
                    }
                });

                if (Instance.ServiceNetworkState == defines.NetworkStatus.Online) {
                    MenuItem MenuItemSetting = new MenuItem();
                    trayMenu.MenuItems.Add(MenuItemSetting);
                    // Setting Index to 0 after the exit item has already taken index 0 moves open
                    // to the top, placing exit below it.
                    MenuItemSetting.Index = 0;
                    MenuItemSetting.Text = Application.Current.Resources["open"] as String;
                    MenuItemSetting.Click += new EventHandler((click, eClick) => {
                        // Setting Topmost on and then off brings the window in front of other
                        // windows without leaving it pinned on top.
                        Application.Current.MainWindow.Topmost = true;
                        Application.Current.MainWindow.WindowState = WindowState.Normal;
                        Application.Current.MainWindow.Show();
                        Application.Current.MainWindow.Topmost = false;
                    });

                    trayIcon_menu.DoubleClick += new EventHandler((senders, args) => {

                        Application.Current.MainWindow.Topmost = true;
                        Application.Current.MainWindow.WindowState = WindowState.Normal;
                        Application.Current.MainWindow.Show();
                        Application.Current.MainWindow.Topmost = false;
                    });
                } else {
                    Application.Current.MainWindow.Visibility = Visibility.Hidden;
                }

                trayIcon_menu.Icon = Properties.Resources.Box_Logo;
                trayIcon_menu.Visible = true;
                trayIcon_menu.ContextMenu = trayMenu;

                // NotifyIcon on .NET Framework rejects text longer than 63 characters with
                // ArgumentException. Here that exception lands in the catch below, after the icon
                // is already visible.
                trayIcon_menu.Text = Application.Current.Resources["MainTitle"] as string;
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Hiding the icon removes it from the notification area before the reference is dropped. A
        /// second call does nothing because the field is then null.
        /// </summary>
        public void RemoveTrayIcon() {
            if (trayIcon_menu != null) {
                trayIcon_menu.Visible = false;
                trayIcon_menu = null;
            }
        }
        #endregion

        /// <summary>
        /// Posts form-style parameters such as
        /// "mac=...&amp;userid=...&amp;old_name=...&amp;now_name=...". Each value is URL-encoded so
        /// spaces and ampersands cannot break the pairs; for example, "PC 01" becomes "PC+01". The
        /// success flag and the reply are both ignored, and exceptions are only logged.
        /// </summary>
        public void ReportToWeb_Changed_MachineName(string mac, string userid, string old_machinename, string now_machinename) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            try {
                string xmlInfo = string.Empty;

                System.Text.StringBuilder strParams = new System.Text.StringBuilder();
                strParams.Append("mac=" + WebUtility.UrlEncode(mac));
                strParams.Append("&userid=" + WebUtility.UrlEncode(userid));
                strParams.Append("&old_name=" + WebUtility.UrlEncode(old_machinename));
                strParams.Append("&now_name=" + WebUtility.UrlEncode(now_machinename));

                bool bSuccessHttpConnect = Instance.HttpRequester.HttpRequestFunc(
                        string.Format(@"{0}{1}/boxBroker/changedMachineName", Instance.WebProtocal, Instance.RegConfig.WebServerIP),
                        strParams.ToString(),
                        out xmlInfo);
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }

            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Returns the index of the first cifsInfos entry whose drive letter comes after the given
        /// letter, comparing first characters case-sensitively. When the list is already in letter
        /// order, this is the insertion point that keeps it ordered. For example, with D:, F: and
        /// K:, "G:" gives 2. It returns -1 when no entry is later, such as for "Z", or when an
        /// empty letter throws.
        /// </summary>
        public static int SortCifsMountData(string letter) {
            GartaNo.Util.CyraVan.Trace2("Enter");
            int SortNumber = -1;
            try {
                int i = 0;
                bool bResult = false;

                int nLetterCulonPos = letter.IndexOf(':');
                string dLetter = "";
                if (nLetterCulonPos == -1)
                    dLetter = letter;
                else
                dLetter = letter.Substring(0, nLetterCulonPos);

                char[] dArr = dLetter.ToArray();

                #region cifsInfos.Sort(); 말고 적용
                int nCifsInfoCount = Instance.cifsInfos.Count();
                for (int cif = 0; cif < nCifsInfoCount; ++cif) {
                    string strCifsLetter = Instance.cifsInfos[cif].Letter;
                    int nCifsLetterCulonPos = strCifsLetter.IndexOf(':');
                    string cLetter = "";
                    if (nCifsLetterCulonPos == -1)
                        cLetter = strCifsLetter;
                    else
                        cLetter = strCifsLetter.Substring(0, nCifsLetterCulonPos);

                    char[] cArr = cLetter.ToArray();

                    //dArr[0] : 응답문자, cArr[0] : 마운트 드라이브 리스트
                    if (dArr[0] < cArr[0]) {
                        // 몇번째인지
                        i = cif;
                        bResult = true;
                        break;
                    }

                }
                #endregion cifsInfos.Sort(); 말고 적용
                if (bResult)
                    SortNumber = i;
            } catch (Exception ex) { GartaNo.Util.CyraVan.Exception(ex.ToString()); }
            GartaNo.Util.CyraVan.Trace2("Leave");
            return SortNumber;
        }

        /// <summary>
        /// For each mounted drive, this sets a used percentage and a "used/total" text. The two
        /// modes read different sources: in WrapupDrivesMount mode it uses the bridge's used_size
        /// JSON against the Quota, and otherwise it uses the volume total and free size for the
        /// letter. For example, a 100 GB volume with 30 GB free gives Used 70 and UsedSize "70
        /// GB/100 GB". One exception ends the loop, so the remaining drives keep their previous
        /// values.
        /// </summary>
        public void SetMountFolderSize() {
            GartaNo.Util.CyraVan.Trace2("Enter");
            try {
                DateTime dt = DateTime.Now;

                foreach (CIFSInfo info in Instance.cifsInfos) {
                    #region Bridge
                    if (Instance.UIThema.WrapupDrivesMount) {
                        dynamic json = JObject.Parse(Instance.BridgeWrapperController.GetNamedFolderSizeInfo(info.Label));
                        GartaNo.Util.CyraVan.Debug(string.Format("########## 용량 계산 {0} 드라이브 : total[{1}], 사용된 용량[{2}]", info.Label, info.Quota, json.used_size));
                        info.Used = (double)json.used_size / info.Quota * 100;
                        info.UsedSize = Instance.GetFileSize((double)json.used_size) + "/" + Instance.GetFileSize(info.Quota);
                    } else {
                        #region RESOLVER
                        long nTotalSize, nTotalFreeSize;
                        nTotalSize = Instance.BridgeWrapperController.GetVolumeSize(info.Letter);
                        nTotalFreeSize = Instance.BridgeWrapperController.GetVolumeFreeSize(info.Letter);
                        info.Used = (double)(nTotalSize - nTotalFreeSize) / nTotalSize * 100;
                        info.UsedSize = Instance.GetFileSize(nTotalSize - nTotalFreeSize) + "/" + Instance.GetFileSize(nTotalSize);
                        GartaNo.Util.CyraVan.Debug("########## 용량 계산 UsedSize [" + info.UsedSize + "] 마운트 드라이브 [" + info.Letter + "]");
                        #endregion RESOLVER
                    }
                    #endregion Bridge
                }
            } catch (Exception ex) {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        // 이관 리스트
        public ObservableCollection<MountableFolder> mountableFolders = new ObservableCollection<MountableFolder>();
        /// <summary>
        /// mountableFolders, declared just above, is the top-level list that setMountedPath
        /// searches. mountableFolderFiles and CollectorData are separate collections.
        /// </summary>
        public ObservableCollection<MountableFolder> mountableFolderFiles = new ObservableCollection<MountableFolder>();
        public ObservableCollection<CollectType_ViewModel> CollectorData = new ObservableCollection<CollectType_ViewModel>();

        #region Window 유무

        public Window SearchWindow { get; set; } = null;
        public Window BulletinboardWindow { get; set; } = null;

        #endregion

        public bool bCloseMainwindow = false;
        public bool bCloseMessageWindow = false;
        public string DownloadLinkFilesData { get; set; } = string.Empty;
        public string DownloadLinkWebPolicy { get; set; } = string.Empty;



        /// <summary>
        /// IsSedingFile reads and writes its flag under this lock, so threads see a consistent
        /// value. The other flags in this class are not locked.
        /// </summary>
        private object _syncSedingFile = new object();
        private bool _isSedingFile = false;
        public bool IsSedingFile {
            get {
                lock (_syncSedingFile) {
                    return _isSedingFile;
                }
            }
            set {
                lock (_syncSedingFile) {
                    _isSedingFile = value;
                }
            }
        }


        bool _isMountManualLock = false;
        public bool IsMountManualLock {
            get {
                return _isMountManualLock;
            }
            set {
                _isMountManualLock = value;
                // Raises the change notification on every assignment, even when the value is
                // unchanged.
                NotifyPropertyChanged("IsMountManualLock");
            }
        }

        defines.Forced_Terminat_Box _forced_Termination_State = defines.Forced_Terminat_Box.No_Forced_Termination;
        public defines.Forced_Terminat_Box Forced_Termination_State {
            get {
                return _forced_Termination_State;
            }
            set {
                _forced_Termination_State = value;
                NotifyPropertyChanged("Forced_Termination_State");
            }
        }

        // 서비스 네트워크 상태 (외부에 있는지, 내부에 있는지)
        public defines.NetworkStatus ServiceNetworkState { get; set; } = defines.NetworkStatus.Online;
        /// <summary>
        /// ServiceNetworkState, declared above, starts as Online. SettingTrayIcon reads it both
        /// when building the menu and when the exit item is clicked.
        /// </summary>
        private ServiceNetworkManagerModel _serviceNetworkManagerModel = new ServiceNetworkManagerModel();
        public ServiceNetworkManagerModel ServiceNetworkManagerModel { get { return _serviceNetworkManagerModel; } }

        double _offLineDriveSize = 16;
        public double OffLineDriveSize {
            get {
                return _offLineDriveSize;
            }
            set {
                _offLineDriveSize = value;
            }
        }

        public WarningManagerModel warningManager = new WarningManagerModel();
    }
}
