/*
 * Holds the client's connection, account and allowed-app state, and drives the main view through
 * the service's install, start, mount, admin-registration and unmount steps by calling the shared
 * BoxMegaHelper. Most server calls turn Connect.Port into a number (0 when empty) and pass it with
 * Connect's IP, user ID, password and drive. The constructor picks a data folder, clears the
 * heartbeat fail-count file and starts three 10-second timers. These timers watch flag files in
 * C:\Windows\Temp and the MegaService process, and they serialize their shared-state sections on
 * one lock object. A fatal flag file, a heartbeat count of 3 or a vanished MegaService process can
 * lead to logout, unmount, stopping the helper processes and killing this process. WriteToFile
 * writes only while a marker file exists in the temp folder.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.ServiceProcess;
using System.Net;
using System.Net.NetworkInformation;
using MegaHelper;
using MegaHelper.Model;
using BoxMegaGUI.ViewModel;
using System.Net.Sockets;

using GartaNo.Util;
using System.Windows.Media.Imaging;
using GartaNo;

namespace BoxMegaGUI.Model
{
    public class EngineModel : ModelBase
    {
        public string ProductType { get; private set; } = string.Empty;
        public void SetProductType(string type)
        {
            this.ProductType = type;

            // Called after the assignment, so anything it reads from this model already sees the
            // new ProductType.
            Common.SetLogoImage();
        }

        #region Service Property
        /// <summary>
        /// Static, so every EngineModel instance shares this one controller, created when the type
        /// is first initialized.
        /// </summary>
        public static BridgeWrapperController GrpWrpCtrl { get; } = new BridgeWrapperController();

        /// <summary>
        /// Mega2UnMount reads HKLM values through this static instance; registry writes elsewhere
        /// in this class go through Common.RegCtrl instead.
        /// </summary>
        public static RegstrCtrl Reg { get; } = new RegstrCtrl();

        #endregion

        #region Property [Private]

        #region Check Routine Field
        /// <summary>
        /// The three timers are kept in fields so they stay referenced; a System.Threading.Timer
        /// with no live reference can be collected and stop firing.
        /// </summary>
        private System.Threading.Timer _timer_CheckHeartBeat = null;
        private System.Threading.Timer _timer_StorageOverQuota = null;
        private System.Threading.Timer _timer_CheckKillMySelf = null;
        /// <summary>
        /// Used as both due time and period, so each check first runs 10 s after construction and
        /// then every 10 s.
        /// </summary>
        private const int CheckInterval = 10000; // MegaService reports every 10 seconds
        /// <summary>
        /// Timer callbacks run on thread-pool threads and can overlap. The heartbeat and storage
        /// callbacks hold this lock for their whole bodies, and the kill check holds it for its
        /// process section, so a dialog opened inside one of them stalls the others.
        /// </summary>
        private object timerLockCounter = new Object();
        /// <summary>
        /// Holds -1 until Timer_CheckKillMySelf first sees a MegaService process, then 1.
        /// MegaServiceStop puts it back to -1, so a stopped process is not taken as a crash.
        /// </summary>
        private int MegaServiceProcessStatus = -1;
        /// <summary>
        /// Starts at -1; the MegaService watch in Timer_CheckKillMySelf is skipped while this is 0.
        /// </summary>
        public int fbmegasProcessStatus = -1;

        /// <summary>
        /// While false, the heartbeat callback returns before logging. It is cleared once the
        /// fail-count dialog is answered and set back to true when the user declines to quit.
        /// </summary>
        private bool HeartBeatStatus = true;
        /// <summary>
        /// Set to true when the storage-full alert is shown. Nothing in this class clears it again,
        /// so that alert appears at most once per instance.
        /// </summary>
        private bool StorageFullStatus = false;
        public bool ShutdownStatus = false;
        public static int memorySequence = 0; // security check memory value;

        private int fbmegaConfirmCount = 0;
        #endregion

        /// <summary>
        /// Every service, mount and server operation in this class goes through this single helper
        /// instance.
        /// </summary>
        private MegaHelper.BoxMegaHelper _helper = new MegaHelper.BoxMegaHelper();
        /// <summary>
        /// The constructor starts its LockMonitor.
        /// </summary>
        private MegaExplorerModel _MegaExplorer = new MegaExplorerModel();
        #endregion

        #region Property [Public]

        #region Data Folder

        /// <summary>
        /// Stays empty when the common application-data folder is missing. In that case the QR-code
        /// PNG paths built by Path.Combine have no folder part and resolve against the current
        /// directory.
        /// </summary>
        public string DataFolder { get; private set; } = string.Empty;
        #endregion

        public BoxMegaHelper Helper { get { return _helper; } }

        public MegaExplorerModel MegaExplorer { get { return _MegaExplorer; } }

        /// <summary>
        /// Mega Drive 정보 창
        /// </summary>
        public Window MegaInfoWindow { get; set; } = null;


		public string AppVerificationText { get; set; } = "Allowed app addition";

		public ProcessWatcherModel ProcessWatcher { get; private set; } = new ProcessWatcherModel();

        /// <summary>
        /// 메가 연결시 정보
        /// </summary>
        public ConnectModel Connect { get; private set; } = new ConnectModel();

        /// <summary>
        /// 메가 계정 정보
        /// </summary>
        public AccountModel Account { get; private set; } = new AccountModel();

        /// <summary>
        /// GetAlwApp clears and refills this same instance, so bindings see those changes through
        /// collection events and not through the AlwApps property notification.
        /// </summary>
        private ObservableCollection<AllowedInfoModel> _AlwApps = new ObservableCollection<AllowedInfoModel>();

        /// <summary>
        /// 허용 앱 추가시 정보
        /// </summary>
        public AllowedInfoModel AllwodAppInfo { get; private set; } = new AllowedInfoModel();

        public AllowedInfoModel selectedApp { get; set; } = null;

        /// <summary>
        /// 허용 앱 리스트
        /// </summary>
        public ObservableCollection<AllowedInfoModel> AlwApps
        {
            get { return _AlwApps; }
            // Replacing the collection raises AlwApps so that views rebind to the new instance.
            set
            {
                _AlwApps = value;

                OnPropertyChanged("AlwApps");
            }
        }

        /// <summary>
        /// Complete 정보
        /// </summary>
        public CompletedModel Completed { get; private set; } = new CompletedModel();

        /// <summary>
        /// 2차 인증 시 보여주는 큐알 소스
        /// </summary>
        public BitmapSource QRCodeSource { get; set; } = null;

        /// <summary>
        /// 현재 메인창
        /// </summary>
        private Enum.MainViewStates _mainViewState = Enum.MainViewStates.Start;
        /// <summary>
        /// The setter raises MainViewState on every assignment, even when the value is unchanged.
        /// Start therefore raises it twice when it sets MenuView twice.
        /// </summary>
        public Enum.MainViewStates MainViewState
        {
            get { return _mainViewState; }
            set
            {
                _mainViewState = value;

                OnPropertyChanged("MainViewState");
            }
        }

        private bool _logIned = false;
        /// <summary>
        /// Plain flag with no change notification. It gates the server logout in Mega2Logout, which
        /// clears it, and the MegaService process watch in Timer_CheckKillMySelf.
        /// </summary>
        public bool Logined
        {
            get { return _logIned; }
            set { _logIned = value; }
        }
        private bool _mounted = false;
        /// <summary>
        /// Set to true by StartAndMount and Mega2StartAndMount once startService succeeds, and
        /// cleared when the mount wait fails or UnMount finishes. UnMount returns early while it is
        /// false, and the storage check needs it true.
        /// </summary>
        public bool Mounted
        {
            get { return _mounted; }
            set { _mounted = value; }
        }
        private bool _useOTP = false;
        /// <summary>
        /// Decides whether AlwApp requires a TOTP in addition to the password.
        /// </summary>
        public bool UseOTP
        {
            get { return _useOTP; }
            set { _useOTP = value; }
        }

        /// <summary>
        /// 현재 메뉴창
        /// </summary>
        private Enum.MenuViewStates _menuViewState = Enum.MenuViewStates.AllowAppManager;
        /// <summary>
        /// Moving to any menu other than FolderManager, while the tab menu has at least two tabs,
        /// reloads the allowed-app list and selects the first tab.
        /// </summary>
        public Enum.MenuViewStates MenuViewState
        {
            get { return _menuViewState; }
            set
            {
                // Formatted before the assignment, so the log shows the state being left, not the
                // new one.
                CyraVan.Debug(string.Format("MenuViewStates {0}", this._menuViewState));

                _menuViewState = value;

                OnPropertyChanged("MenuViewState");

                // GetAlwApp blocks this setter until the server fetch finishes and the list is
                // rebuilt. When the setter runs on the UI thread, the Dispatcher.Invoke inside
                // GetAlwApp runs inline.
                if (_menuViewState != Enum.MenuViewStates.FolderManager && TabMenu != null && TabMenu.TabItems.Count >= 2)
                {
                    GetAlwApp();

                    TabMenu.SelectedTab = TabMenu.TabItems[0];
                }
            }
        }

        /// <summary>
        /// 현재 메뉴창
        /// </summary>
        private MenuViewModel _menuView = null;
        /// <summary>
        /// The previous view model is disposed before the new one is stored. Assigning null
        /// disposes the current one, and assigning the same instance again disposes it and then
        /// keeps it.
        /// </summary>
        public MenuViewModel MenuView
        {
            get { return _menuView; }
            set
            {
                if (_menuView != null)
                {
                    _menuView.Dispose();
                    _menuView = null;
                }

                _menuView = value;
            }
        }
        public MenuModel TabMenu { get; private set; } = new MenuModel();

        private FolderManagerPopupModel _folderManagerPopupModel = new FolderManagerPopupModel();
        public FolderManagerPopupModel FolderManagerPopupModel { get { return _folderManagerPopupModel; } }
        private FolderManagerProcessingModel _folderManagerProcessingModel = new FolderManagerProcessingModel();
        public FolderManagerProcessingModel FolderManagerProcessingModel { get { return _folderManagerProcessingModel; } }

        private bool _isShowPopup = false;
        public bool IsShowPopup
        {
            get { return _isShowPopup; }
            set
            {
                _isShowPopup = value;

                OnPropertyChanged("IsShowPopup");
            }
        }
        private Enum.FolderManagerPopupViewStates _folderManagerPopupViewState = Enum.FolderManagerPopupViewStates.Explorer_Operation;
        public Enum.FolderManagerPopupViewStates FolderManagerPopupViewState
        {
            get { return _folderManagerPopupViewState; }
            set
            {
                _folderManagerPopupViewState = value;

                OnPropertyChanged("FolderManagerPopupViewState");
            }
        }

        #endregion

        #region 생성자, 소멸자          -------------------------------------------------------------------

        public EngineModel()
        {
            // CommonApplicationData is the machine-wide data folder, so DataFolder is shared by
            // all users of the machine.
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            if (!string.IsNullOrWhiteSpace(appData) && Directory.Exists(appData))
            {
                string localAppData = Path.Combine(appData, "Eldadex\\FilingBox Mega");
                // CreateDirectory does nothing when the folder already exists. An exception here,
                // for example from missing write rights, propagates out of the constructor.
                Directory.CreateDirectory(localAppData);

                if (!string.IsNullOrWhiteSpace(localAppData) && Directory.Exists(localAppData))
                {
                    this.DataFolder = localAppData;
                }
            }

            // These banner lines reach the log only while the logging marker file exists; see
            // WriteToFile.
            WriteToFile("======================================================= ");
            WriteToFile("[INFO] service is started ...... ");
            WriteToFile("======================================================= ");

            // A fail count left by an earlier session would count against this one.
            RemoveHeartBeatFile();
            // Construction order matters: the stale count is removed before the first heartbeat
            // tick 10 s later. Each callback runs off the UI thread, which is why the dialogs they
            // show use WinForms message boxes with their own top-most owner.
            _timer_CheckHeartBeat = new System.Threading.Timer(Timer_CheckHeartBeat, null, CheckInterval, CheckInterval);
            _timer_StorageOverQuota = new System.Threading.Timer(Timer_CheckStorageOverQuota, null, CheckInterval, CheckInterval);
            _timer_CheckKillMySelf = new System.Threading.Timer(Timer_CheckKillMySelf, null, CheckInterval, CheckInterval);
            MegaExplorer.LockMonitor.Start();
        }
        #endregion // 생성자, 소멸자 영역

        #region 메소드    -------------------------------------------------------------------
        /// <summary>
        /// 상태 업데이트
        /// </summary>
        public void GoToNextState()
        {          
            // 연결 설정, Mount 완료시 다음 진행
            ResponseModel response1 = Helper.isCompleted_ServiceExecution_AND_Mounted();

            if (response1.Result == true) //Mount완료후
            {
                ResponseModel response2 = Helper.isCompleted_RegisterAdmin(Connect.UserPassword);
                // ExitCode => 0이면 실행 성공, 1이면 계정 관리자 미등록, 2이면 2차인증 미등록, 3이면 2차인증 미확인
                // ExitCode => 0  Success,   1 unregistered admin account    2 Second is unregistered     3 Second is unconfirmed
                if (response2.Result==false || response2.ExitCode != 3)
                {
                    // Reached when the call fails or returns any exit code other than 3. A
                    // successful call returning 0 also lands on the Account view.
                    MainViewState = Enum.MainViewStates.Account;
                }
                else // Mount완료, 2차 계정 등록 완료 됨
                {
                    MainViewState = Enum.MainViewStates.MenuView;
                }
            }


            else//Mount안됬을시
            {
                // A failed mount check always sends the user back to the connection screen.
                MainViewState = Enum.MainViewStates.Connect;
            }
        }

        /// <summary>
        /// 서비스 상태 체크해서 현재 보여줘야할 화면 업데이트
        /// </summary>
        public void Start()
        {
            // Sleep : 시작 속성에 Start on Load가 활성화 because we don't wanna be 
            // 실수로 여러번 클릭햇을 경우 마운트가 2번일어나기 때문
            Thread.Sleep(500);

            // The checks run in a chain: package install, then service install, then mount, then
            // admin registration. Each later check runs only if the earlier one succeeded.
            ResponseModel installBoxMegaResponse = Helper.isCompleted_InstallBoxMega();

            if(installBoxMegaResponse.Result == false) {
                // Three resource lines are joined with newlines into one message.
                StringBuilder builder = new StringBuilder();
                builder.Append(Common.GetResString("Check_Error_Install_Line1"));
                builder.AppendLine();
                builder.Append(Common.GetResString("Check_Error_Install_Line2"));
                builder.AppendLine();
                builder.Append(Common.GetResString("Check_Error_Install_Line3"));

                // A new TopMost Form is used only as the owner, so the box appears above other
                // windows. On this path MainViewState is left unchanged.
                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form() { TopMost = true }, builder.ToString());
            }
            else {
                // Together with the other sleeps, Start blocks its caller for up to 2.5 s (5 × 500
                // ms) on the full success path.
                Thread.Sleep(500);
                // 실행
                ResponseModel response = Helper.isCompleted_InstallService();
                // A missing service also leads to the Connect view, where installing happens as
                // part of StartAndMount.
                if (response.Result == false)
                {
                    // 서비스가 설치되지 않음, 연결 설정 상태로 변경
                    MainViewState = Enum.MainViewStates.Connect;
                }
                else
                {
                    Thread.Sleep(500);
                    // 실행
                    ResponseModel response2 = Helper.isCompleted_ServiceExecution_AND_Mounted();
                    if (response2.Result == false)
                    {
                        // 연결 설정, Mount 완료시 다음 진행
                        MainViewState = Enum.MainViewStates.Connect;
                    }
                    else
                    {                      
                        Thread.Sleep(500);
                        // 실행
                        ResponseModel response3 = Helper.isCompleted_RegisterAdmin(Connect.UserPassword);
                        // ExitCode => 0이면 실행 성공, 1이면 계정 관리자 미등록, 2이면 2차인증 미등록, 3이면 2차인증 미확인
                        if (response3.Result == false || response3.ExitCode != 3)
                        {
                            // Mount완료, 2차 계정 등록 미완료 됨
                            MainViewState = Enum.MainViewStates.Account;
                        }
                        else
                        {
                            // Mount완료, 2차 계정 등록 완료 됨
                            DisabledMegaExplorer();
                            // Runs before the view switch and blocks until the list has been
                            // fetched and rebuilt on the UI thread.
                            GetAlwApp(); // 허용앱리스트 가져오기
                            MainViewState = Enum.MainViewStates.MenuView;

                            // Sleep
                            Thread.Sleep(500);

                            // Assigned again after the pause, which raises MainViewState a second
                            // time for late-bound views.
                            MainViewState = Enum.MainViewStates.MenuView;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 프로그램이 종료될경우. 
        /// </summary>
        public void Quit()
        {
            // 메가 익스플로러 끄기
            DisabledMegaExplorer();
        }

        // Example : delete all files ending in .txt 
        public void DeleteTempTextFile()
        {
            // Every *.txt in the system temp folder is a candidate, including flag and count files
            // that the timers read, such as heartbeat.txt and mega_wfail.txt.
            DirectoryInfo di = new DirectoryInfo(@"C:\Windows\Temp");

            FileInfo[] fileList = di.GetFiles("*.txt");
            string wlog = "";

            foreach (FileInfo fi in fileList)
            {
                // String.Contains is ordinal and case-sensitive, so a name such as "x_hash.txt" is
                // kept while "x_HASH.txt" is deleted.
                if (!fi.Name.Contains("hash"))
                {
                    wlog = "[INFO] delete temp operation file ("
                                + fi.Name + ") !";
                    WriteToFile(wlog);
                    try
                    {
                        fi.Delete();
                    }
                    catch (Exception e)
                    {
                        // Any exception, not only a sharing violation, is logged with this fixed
                        // text, and the loop goes on to the next file.
                        wlog = "   ---  fail (used by another process) !";
                        WriteToFile(wlog);
                    }
                }
            }
        }

        // Example : delete the .exe and .dll files that the package copy brings from the current folder
        public void DeleteTempExecFile()
        {
            // Only temp copies whose name also exists in the process's current directory are
            // removed, so unrelated .exe and .dll files in the temp folder are left alone.
            DirectoryInfo di = new DirectoryInfo(@"C:\Windows\Temp");

            FileInfo[] fileList = di.GetFiles("*.exe");
            string wlog = "";

            wlog = "[INFO] scan temp operation file () !";
            WriteToFile(wlog);

            foreach (FileInfo fi in fileList)
            {
                // Matches by file name only; sizes and contents are not compared.
                if (!File.Exists(Path.Combine(Directory.GetCurrentDirectory(), fi.Name))) continue;
                wlog = "[INFO] delete temp operation file ("
                            + fi.Name + ") !";
                WriteToFile(wlog);
                try
                {
                    fi.Delete();
                }
                catch (Exception e)
                {
                    // The full exception text goes to the log, and the loop continues with the
                    // next file.
                    wlog = "[INFO] delete temp operation file ("
                                + e.ToString() + ") !";
                    WriteToFile(wlog);
                }
            }

            // The same name-matched deletion is repeated for DLLs.
            fileList = di.GetFiles("*.dll");
            foreach (FileInfo fi in fileList)
            {
                if (!File.Exists(Path.Combine(Directory.GetCurrentDirectory(), fi.Name))) continue;
                wlog = "[INFO] delete temp operation file ("
                            + fi.Name + ") !";
                WriteToFile(wlog);
                try
                {
                    fi.Delete();
                }
                catch (Exception e)
                {
                    wlog = "[INFO] delete temp operation file ("
                                + e.ToString() + ") !";
                    WriteToFile(wlog);
                }
            }
        }

        public void makePackageZipFile()
        {
            // /Y overwrites without prompting. ".\" resolves against the working directory cmd.exe
            // inherits, which is this process's current directory.
            string filename = @"/C copy /Y .\*.exe C:\Windows\Temp\";
            String filename2 = @"/C copy /Y .\*.dll C:\Windows\Temp\";

            // Old copies are removed first, so a copy that fails does not leave a stale file
            // behind under the same name.
            DeleteTempExecFile();

            // Process.Start returns without waiting for the copy to finish. Both copies run in
            // parallel, and the 500 ms sleep is the only delay before returning, so copying may
            // still be going on afterwards.
            Process.Start("cmd.exe", filename);
            Process.Start("cmd.exe", filename2);

            // 명령어 실행 시간 지연
            Thread.Sleep(500);
        }

        #region Start And Mount & UnMount         -------------------------------------------------------------------

        /// <summary>
        /// 서비스 시작 및 마운트
        /// </summary>
        public MegaState StartAndMount(string letter, string server_ip, ushort server_port)
        {

            // Unknown is returned only when the service install fails; every later failure reports
            // Disconnected.
            MegaState conState = MegaState.Unknown;
            bool changedMountInfo = false;

            ResponseModel responseDellService = Helper.isCompleted_InstallService();
            // An installed service with a different drive letter, IP or port is removed and
            // reinstalled. The same settings skip straight to startService.
            if (responseDellService.Result == true && Helper.isDifferentMountInfo(letter, server_ip, server_port))
            {
                Helper.removeService(server_ip, server_port, Common.Engine.Connect.UserID, Common.Engine.Connect.UserPassword, letter);

                // A one-second pause after removal, before the reinstall below.
                Thread.Sleep(1000);

                changedMountInfo = true;
            }

            if (responseDellService.Result == false || changedMountInfo == true)
            {
                // Mount를 시도하기 앞서 파일 업데이트, = make zipFile
                ResponseModel updateResponse = Helper.makeZipFile();
                // Only the install result decides; the makeZipFile response is not checked.
                ResponseModel installResponse = Helper.installService(letter, server_ip, server_port,Common.Engine.Connect.Drive);

                if (installResponse.Result == false)
                {
                    return conState;
                }
            }

            conState = MegaState.Disconnected;


            // The password is passed twice and "false" is the last credential string;
            // Mega2StartAndMount passes its npw and notp arguments in these same positions.
            ResponseModel response = Helper.startService(server_ip, server_port, Connect.UserID, Connect.UserPassword, Connect.UserPassword, "false",
                 Connect.Drive);

            if (response.Result == false)
            {
                return conState;

            }
            else
            {
                // Set before the wait so that UnMount works even in the middle of the attempt; it
                // is cleared again if mounting does not complete.
                Common.Engine.Mounted = true;
                // Connecting
                conState = MegaState.Connecting;
                // wait service execution, 30 seconds at most
                DateTime deadline = DateTime.Now.AddSeconds(30);
                // Polls every 100 ms for at most 30 s, about 300 rounds. Because the deadline uses
                // DateTime.Now, a change of the system clock stretches or shortens the wait.
                while (DateTime.Now < deadline)
                {
                    ServiceControllerStatus status = Helper.getServiceState();
                    // Mount completion is checked only while the service is Running or
                    // StartPending. Stopped ends the wait at once, and other states such as
                    // StopPending keep polling until the deadline.
                    if (status == ServiceControllerStatus.Running || status == ServiceControllerStatus.StartPending)
                    {
                        ResponseModel response2 = Helper.isCompleted_ServiceExecution_AND_Mounted();
                        if (response2.Result == true)
                        {
                            conState = MegaState.Completed;
                            break;
                        }
                    }
                    else if(status == ServiceControllerStatus.Stopped)
                    {
                        conState = MegaState.Disconnected;
                        break;
                    }

                    Thread.Sleep(100);
                }

                // 실패시 STATE 바꿔줌
                if (conState != MegaState.Completed)
                {
                    // On a timeout or an early stop the service is stopped and the mount flag is
                    // cleared before Disconnected is returned.
                    Helper.stopService(server_ip, server_port, Connect.UserID, Connect.UserPassword,Connect.Drive);
                    conState = MegaState.Disconnected;
                    Common.Engine.Mounted = false;

                    return conState;

                }

                // 성공시 Mini Explorer 보여줘ㅣㅎ
                if (conState == MegaState.Completed)
                {
                    // Mini Explorer실행
                    Common.Engine.DisabledMegaExplorer();  // me;  no more use DisabledMegaExplorer
                }

                // Reached only with Completed, since every other state returned earlier.
                return conState;
            }
        }

        /// <summary>
        /// 관리자 등록 (QR 코드 생성)
        /// </summary>
        public bool SetupAdmin(string admin_id, string admin_pwd, out string msg)
        {
            CyraVan.Trace("Enter");

            msg = string.Empty;

            // Admin registration requires the Windows service to be Running; otherwise false is
            // returned and msg stays empty.
            ServiceControllerStatus status = Helper.getServiceState();
            if (status != ServiceControllerStatus.Running)
            {
                return false;
            }

            // A GUID file name keeps each QR image unique in DataFolder.
            string path = Path.Combine(DataFolder, string.Format("{0}.png", Guid.NewGuid().ToString()));

            BitmapSource bitmapSource = null;

            ResponseModel response = Helper.registerAdmin(admin_id, admin_pwd, path, out bitmapSource);

            // success
            if (response.Result == true)
            {
                // The bitmap comes from the helper's out parameter and is bound through
                // QRCodeSource.
                QRCodeSource = bitmapSource;

                MainViewState = Enum.MainViewStates.Twofactorauth;
            }

            // fail
            else
            {
                // On failure msg carries the helper's message, and QRCodeSource keeps its previous
                // image.
                msg = response.Msg;

                MainViewState = Enum.MainViewStates.Twofactorauth;
            }

            CyraVan.Trace("Leave");

            // Returns true whether or not registration succeeded; false comes only from the
            // service-state check, so callers must read msg to see a failure.
            return true;
        }

        /// <summary>
        /// 관리자 등록 완료
        /// </summary>
        public bool CompletedSetupAdmin()
        {
            ServiceControllerStatus status = Helper.getServiceState();
            if (status != ServiceControllerStatus.Running)
            {
                return false;
            }

            // The menu view is shown only after the server confirms completion; a failure leaves
            // the view unchanged.
            ResponseModel response = Helper.completedRegisterAdmin(Connect.UserPassword);
            if (response.Result == true)
            {
                MainViewState = Enum.MainViewStates.MenuView;

                return true;
            }

            return false;
        }

        /// <summary>
        /// 계정 비밀번호 확인
        /// </summary>
        public bool AuthPassword(string pwd)
        {
            CyraVan.Trace("Enter");

            // Unlike AuthTOTP, this checks that the service is Running before contacting the
            // server.
            ServiceControllerStatus status = Helper.getServiceState();
            if (status != ServiceControllerStatus.Running)
            {
                CyraVan.Trace("Leave");

                return false;
            }

            if (string.IsNullOrWhiteSpace(pwd) == true)
            {
                CyraVan.Trace("Leave");

                return false;
            }

            int portNum = 0;
            // Connect.Port must not be null. An empty value means port 0, and any other value must
            // parse as an int, otherwise int.Parse throws FormatException. The same rule holds
            // wherever Connect.Port is parsed in this class.
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);

            // The result is the server's verdict for the supplied pwd, not for the stored
            // Connect.UserPassword.
            ResponseModel response = Helper.verityAccountPwd(Connect.IP, portNum, Connect.UserID, pwd, Connect.Drive);

            CyraVan.Trace("Leave");

            return response.Result;
        }

        /// <summary>
        /// 2차 인증 확인
        /// </summary>
        public bool AuthTOTP(string otp, bool isSetup = false)
        {
            CyraVan.Trace("Enter");

            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);

            // No service-state check is made here; isSetup is passed through to the helper
            // unchanged.
            ResponseModel response = Helper.verityTOTP(otp, isSetup, Connect.IP, portNum, Connect.UserID, Connect.UserPassword, Connect.Drive);

            CyraVan.Trace("Leave");

            return response.Result;
        }

        /// <summary>
        /// 관리자 입력값 확인
        /// </summary>
        public bool AuthAdmin(string pwd, string totp)
        {
            CyraVan.Trace("Enter");

            // Validation is purely local: the method returns true when the service is Running and
            // both inputs are non-blank, with no server call.
            ServiceControllerStatus status = Helper.getServiceState();
            if (status != ServiceControllerStatus.Running)
            {
                CyraVan.Trace("Leave");

                return false;
            }

            if (string.IsNullOrWhiteSpace(pwd) == true)
            {
                CyraVan.Trace("Leave");

                return false;
            }

            if (string.IsNullOrWhiteSpace(totp) == true)
            {
                CyraVan.Trace("Leave");

                return false;
            }

            CyraVan.Trace("Leave");

            return true;
        }

        /// <summary>
        /// 서비스 일시정지 및 언마운트
        /// </summary>
        public bool UnMount(bool forceUnMount = true)
        {
            System.Action act;
            bool isCompleted = false;
            bool isUnMount = false;

            // Nothing to undo when not mounted, so the method reports success at once.
            if (Common.Engine.Mounted == false)
            {
                return true;
            }

            // act stops the service and then polls every 100 ms with no time limit, so it returns
            // only once the service reports Stopped.
            act = () =>
            {
                int portNum = 0;
                if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);
                Helper.stopService(Connect.IP, portNum, Connect.UserID, Connect.UserPassword, Connect.Drive);

                // wait service stop
                while (true)
                {
                    ServiceControllerStatus status = Helper.getServiceState();
                    if (status == ServiceControllerStatus.Stopped)
                    {
                        break;
                    }

                    Thread.Sleep(100);
                }

                // Setting isCompleted releases the waiting task below.
                isCompleted = true;

                isUnMount = true;
                Common.Engine.Mounted = true;
            };

            // This task finishes once isCompleted is true, either after act has run or after the
            // user declines. task.Wait then blocks the caller until that happens.
            Task task = Task.Run(() =>
            {
                while (isCompleted == false)
                {
                    Thread.Sleep(100);
                }
            });

            if (forceUnMount == false)
            {
                Common.RunUI(() =>
                {
                    string message = Common.GetResString("Confirm_UnMount");
                    string caption = Common.GetResString("MainTitle");

                    // The confirmation is owned by the WPF main window and goes through
                    // Common.RunUI.
                    MessageBoxResult result = MessageBox.Show(Application.Current.MainWindow, message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        // On Yes the service is stopped on this thread, and the connect state
                        // returns to ready only if act completed.
                        Common.Engine.DisabledMegaExplorer();

                        act();

                        if (isUnMount)
                            Connect.State = Enum.ConnectStates.STATE_CONNECT_READY;

                    }
                    else
                    {
                        // On No the wait is released without stopping anything, isUnMount stays
                        // false and UnMount returns false.
                        isCompleted = true;

                    }
                });
            }
            else
            {
                // The forced path stops the service directly on the caller's thread with no
                // prompt.
                act();

            }

            // 완료될때까지 대기
            task.Wait();

            // Runs after the wait in every case, so Mounted ends false whether the service was
            // stopped or the user declined.
            Common.Engine.Mounted = false;

            // True only when act ran to completion. Example: with forceUnMount true and the
            // service reaching Stopped, the method returns true and Mounted is false.
            return isUnMount;
        }

        /// <summary>
        /// Mega 드라이브 오픈
        /// </summary>
        /// <returns></returns>
        public string OpenMegaDrive()
        {
            string megaRootPath = string.Empty;
            bool isMounted = false;

            // Explorer is opened only when the helper call succeeds, reports mounted, returns a
            // non-blank root and that directory exists. In every other case an empty string is
            // returned.
            if (Helper.getMountState(out megaRootPath, out isMounted))
            {
                if (isMounted && string.IsNullOrWhiteSpace(megaRootPath) == false)
                {
                    if (Directory.Exists(megaRootPath))
                    {
                        Process.Start("explorer.exe", megaRootPath);

                        return megaRootPath;
                    }
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Mega 드라이브인지 체크
        /// </summary>
        /// <returns></returns>
        public bool IsMegaDrive(string path)
        {
            string megaRootPath = string.Empty;
            bool isMounted = false;

            if (Helper.getMountState(out megaRootPath, out isMounted))
            {
                if (isMounted && string.IsNullOrWhiteSpace(megaRootPath) == false)
                {
                    if (Directory.Exists(megaRootPath))
                    {
                        // Case-insensitive prefix test. With root "M:\" the path "m:\docs\a.txt"
                        // returns true; any path starting with the root text counts, even without
                        // a separator after it.
                        return path.StartsWith(megaRootPath, StringComparison.CurrentCultureIgnoreCase);
                    }
                }
            }

            return false;
        }

        #endregion // Start And Mount & UnMount 영역

        #region Allowed Apps  (허용 앱 관련)    -------------------------------------------------------------------


        /// <summary>
        /// 허용 앱 추가
        /// </summary>
        public ResponseModel AlwApp(string pwd, string totp)
        {
            CyraVan.Trace("Enter");

            ResponseModel response = new ResponseModel();
            // This message is returned for every validation failure below, without contacting the
            // server.
            response.Msg = "Error: Invalied parameters.";

            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);

            // With OTP enabled both the password and the TOTP must be non-blank; without it only
            // the password is checked.
            if (Common.Engine.UseOTP)
            {
                if (string.IsNullOrWhiteSpace(pwd) == true || string.IsNullOrWhiteSpace(totp) == true)
                {
                    CyraVan.Trace("Leave");

                    return response;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(pwd) == true)
                {
                    CyraVan.Trace("Leave");

                    return response;
                }
            }

            // AllwodAppInfo must be filled in before the call; missing folder or file data stops
            // the request here.
            if (string.IsNullOrWhiteSpace(AllwodAppInfo.Path) == true ||
                string.IsNullOrWhiteSpace(AllwodAppInfo.ExcuteFile) == true ||
                string.IsNullOrWhiteSpace(AllwodAppInfo.AccessFolder) == true)
            {
                CyraVan.Trace("Leave");

                return response;
            }

            // Add
            if (AllwodAppInfo.ActionState == Enum.AlwAppMode.Add || Common.Engine.AllwodAppInfo.ActionState == Enum.AlwAppMode.MegaExplorer_On)
            {
                // Add and MegaExplorer_On share this call. The program path is Path + "\" +
                // ExcuteFile, so "C:\Tools" and "app.exe" give "C:\Tools\app.exe".
                response = Helper.add_AlwApp(AllwodAppInfo.Path + "\\" + AllwodAppInfo.ExcuteFile,
                                                AllwodAppInfo.AccessFolder,

                                                AllwodAppInfo.IsReadOnly, true,
                                                Connect.IP, portNum, Connect.UserID, pwd, totp,
                                                Connect.Drive);
            }

            // Del
            else if (AllwodAppInfo.ActionState == Enum.AlwAppMode.Del ||Common.Engine.AllwodAppInfo.ActionState == Enum.AlwAppMode.MegaExplorer_Off)
            {
                // Del and MegaExplorer_Off identify the entry by Processname; entries loaded by
                // GetAlwApp carry the app path in that field.
                response = Helper.del_AlwApp(AllwodAppInfo.Processname,
                                                AllwodAppInfo.AccessFolder,
                                                Connect.IP, portNum, Connect.UserID, pwd, totp,
                                                Connect.Drive);
            }

            // Mod
            else if (AllwodAppInfo.ActionState == Enum.AlwAppMode.Mod)
            {
                // Mod identifies the entry by FileFullPath. Any other ActionState returns the
                // default error message.
                response = Helper.mod_AlwApp(AllwodAppInfo.FileFullPath,
                                                AllwodAppInfo.AccessFolder,

                                                AllwodAppInfo.IsReadOnly, true,
                                                Connect.IP, portNum, Connect.UserID, pwd, totp,
                                                Connect.Drive);
            }

            // After a successful change the list is reloaded in the background; the returned bool
            // of that reload is discarded.
            if (response.Result == true)
            {
                Task.Run(() =>
                {
                    GetAlwApp(); // 허용앱리스트 가져오기
                });
            }

            CyraVan.Trace("Leave");

            return response;
        }

        /// <summary>
        /// 허용 앱 리스트 가져오기
        /// </summary>
        public bool GetAlwApp()
        {
            CyraVan.Trace("Enter"); 

            bool isSuccess = false;
            string log;


            isSuccess = false;

            log = "(DEV) GetAlwApp";

            WriteToFile(log);

            // Replaced through the helper's out parameter inside the task; the empty list matters
            // only if the task never reaches that call.
            List<AlwAppModel> apps = new List<AlwAppModel>();

            ResponseModel response = new ResponseModel();
            // The fetch runs on a pool thread while this method waits for it, so a call from the
            // UI thread blocks the UI until the server answers.
            Task t = Task.Run(() =>
            {
                string devicepwd;
                int portNum = 0;

                // The stored session password is used, not one typed by the user.
                devicepwd = Connect.UserPassword;

                if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);

                log = "(DEV) GetAlwApp " + this.Connect.IP + " " + portNum.ToString() + " " + Connect.UserID;

                WriteToFile(log);

                response = Helper.Mega2GetList_AlwApp(out apps, this.Connect.IP, portNum, Connect.UserID,
                                                             devicepwd, Connect.Drive);
                log = response.Msg;

                WriteToFile(log);
                if (response.Result == true)
                {
                    isSuccess = true;
                }
            });

            // An exception thrown inside the task surfaces here wrapped in an AggregateException.
            t.Wait();
            
            // The collection is bound to the UI, so it is changed on the dispatcher thread. Invoke
            // waits for the update, and Application.Current must be non-null.
            Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                       // The list is rebuilt from apps even when the fetch failed, so the view
                       // shows whatever the helper put into its out list.
                       if(AlwApps.Count>0) AlwApps.Clear();

                        CyraVan.Debug("[GetAlwApp] AlwApps list Setting Start.");

                        log = "(DEV) [GetAlwApp] AlwApps list Setting Start. " + AlwApps.Count.ToString();
                        WriteToFile(log);

                        apps.ForEach(p =>
                        {
                            AllowedInfoModel allowedAppInfo = new AllowedInfoModel();

                            // The server's App value fills both FileFullPath and Processname,
                            // which is why Del and Mod in AlwApp can use either field.
                            allowedAppInfo.FileFullPath = p.App;
                            allowedAppInfo.Processname = p.App;
                            allowedAppInfo.AccessFolder = p.Folder;
                            allowedAppInfo.IsReadOnly = p.IsReadOnly;

                            AlwApps.Add(allowedAppInfo);
                        });

                        CyraVan.Debug("[GetAlwApp] AlwApps list Setting End.");
                        log = "(DEV) [GetAlwApp] AlwApps list Setting End.";
                        WriteToFile(log);
                    }
                );
            

            CyraVan.Trace("Leave");

            // True only when the helper reported success; the UI list is refreshed either way.
            return isSuccess;
        }

        #endregion // Allowed Apps 허용 앱 영역

        #region Revision (revision 관련)    -------------------------------------------------------------------
        public ResponseModel RevisionCommand(string input, string pwd, string otp)
        {
            CyraVan.Trace("Enter");

            ResponseModel response = new ResponseModel();

            // 유효성 체크 rrs C : dir or full path
            if (input.Length < 3)
            {
                // The same usage text is returned for each malformed input; the checks require at
                // least three characters and a space.
                response.Msg = " rls <dir or full path> \n rrm <full path[*]> \n rrs <dir or full path> \n\n  * rls : revsion list\n  * rrm : revsion remove\n  * rrs : revsion restore\n";
                return response;
            }

            // 구분문자 

            if (!input.Contains(" "))
            {
                response.Msg = " rls <dir or full path> \n rrm <full path[*]> \n rrs <dir or full path> \n\n  * rls : revsion list\n  * rrm : revsion remove\n  * rrs : revsion restore\n";
                return response;
            }


            // 명령어 rls rrm rrs

            string cmdText = input.Substring(0, 3);
            // Only the first three characters are compared, case-sensitively, so "rlsx C:\a" is
            // accepted as "rls".
            if (!cmdText.Equals("rls") && !cmdText.Equals("rrm") && !cmdText.Equals("rrs"))
            {
                response.Msg = " rls <dir or full path> \n rrm <full path[*]> \n rrs <dir or full path> \n\n  * rls : revsion list\n  * rrm : revsion remove\n  * rrs : revsion restore\n";
                return response;
            }

            // File path
            string filePath = input.Substring(input.IndexOf(' '));
            // filePath starts at the first space and keeps it: "rls C:\dir" gives " C:\dir", which
            // is passed on unchanged.
            if (string.IsNullOrEmpty(filePath))
            {
                response.Msg = " rls <dir or full path> \n rrm <full path[*]> \n rrs <dir or full path> \n\n  * rls : revsion list\n  * rrm : revsion remove\n  * rrs : revsion restore\n";
                return response;
            }
            string IP;
            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);
            // The local IP receives pwd when it is non-empty, else Connect.UserPassword, and is
            // passed right after Connect.UserID; the address argument is Connect.IP.
            if (pwd.Length > 0) IP = pwd;
            else IP = Connect.UserPassword;

            // HMAC
            string dllPWD;
            if (otp.Length > 0) dllPWD = otp;
            else dllPWD = "123456";
            response = Helper.revision_Command(cmdText, filePath, Connect.IP, portNum, Connect.UserID, IP, dllPWD,
                    Connect.Drive);

            return response;
            }
        #endregion      

        #region  Mini Explorer             -------------------------------------------------------------------
        /// <summary>
        /// Mini Explorer
        /// </summary>
        /// <returns></returns>
        public ResponseModel DisabledMegaExplorer()
        {
            CyraVan.Trace("Enter");

            // Result is forced to true so that callers such as StartAndMount and UnMount can call
            // this freely.
            ResponseModel response = new ResponseModel();
            // Nothing is switched on any more, so there is nothing to fail.
            response.Result = true;

            CyraVan.Trace("No more Used");
            return response;
        }
            /// <summary>
            /// Mini Explorer
            /// </summary>
            /// <returns></returns>
            public ResponseModel ActiveMegaExplorer(string pwd, string totp)
        {
            CyraVan.Trace("Enter");

            // Returned as constructed; nothing is set on it.
            ResponseModel response = new ResponseModel();

            CyraVan.Trace("No more Used");

            return response;
        }
        #endregion

        #region INSTALL SERVICE     

        /// <summary>
        /// Service 설치 여부 체크
        /// </summary>
        /// <returns></returns>
        public bool IsInstallService()
        {
            ResponseModel response = Helper.isCompleted_InstallService();
            return response.Result;
        }

        /// <summary>
        /// Service 설치실행
        /// </summary>
        /// <param name="letter"></param>
        /// <param name="server_ip"></param>
        /// <param name="server_port"></param>
        public bool RunInstallService(string letter, string server_ip, ushort server_port)
        {
            // The package is prepared before installing; only the install result is returned.
            ResponseModel makeResponse = Helper.makeZipFile();
            ResponseModel response = Helper.installService(letter, server_ip, server_port,
                Common.Engine.Connect.Drive);

            return response.Result;
        }

        #endregion

        #region SERVER COMMAND      

        public bool Mega2UserAccountVerification(string ID, string PW)
        {
            // Connect.Port is passed as the raw string here, while the other server calls parse it
            // first.
            ResponseModel response = Helper.Mega2UserAccountVerification(Connect.IP, Connect.Port, ID, PW, Connect.Drive);
            return response.Result;
        }

        public bool Mega2SetRegisterSession(string ID, string PW, bool Release)
        {
            ResponseModel response = new ResponseModel();

            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);

            if (Release==true)
            {
                // A release is sent only while a session ID is held; otherwise the default
                // response's Result is returned.
                if (!string.IsNullOrEmpty(Connect.GrpSessionID))
                {
                    response = Helper.Mega2SetRegisterSession(Connect.IP, portNum, ID, PW, Release, Connect.GrpSessionID, Connect.Drive);                  
                }

            }

            else
            {
                // Registration replies with comma-separated key:value pieces. The first piece's
                // value becomes GrpSessionID and the second's becomes GrpDeviceID, so
                // "sid:abc,dev:42" yields "abc" and "42".
                response = Helper.Mega2SetRegisterSession(Connect.IP, portNum, ID, PW, Release, Connect.GrpSessionID, Connect.Drive); 
                string temp = response.Msg;

		        string[] val = temp.Split(',');
		        int valcount = temp.Split(',').Length-1;
		  
                // The first piece is used only when its colon is not at index 0. Only the text
                // between the first and second colon is kept, so "sid:a:b" gives "a".
                if(0 < val[0].IndexOf(':'))
		  		{
		  			string[] val2 = val[0].Split(':');
                    Connect.GrpSessionID = val2[1];

                    
		  		}
                if (valcount > 0)
                {
                    // The second piece needs its colon at index 2 or later, so a one-letter key
                    // such as "d:42" is not taken.
                    if (1 < val[1].IndexOf(':'))
                    {
                        string[] val2 = val[1].Split(':');
                        Connect.GrpDeviceID = val2[1];

                    }
                }
            }     
            return response.Result;
        }

        public bool Mega2GetPackageInfo(string ID, string PW)
        {
            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);
            // Sends the stored GrpSessionID, so Mega2SetRegisterSession with Release false has to
            // run first.
            ResponseModel response = Helper.Mega2GetPackageInfo(Connect.IP, portNum, ID, PW, Connect.GrpSessionID, Connect.Drive);
            
            return response.Result;
        }

        public bool Mega2UpdatePackageFile(string ID, string PWD)
        {
            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);
            ResponseModel response = Helper.Mega2UpdatePackageFile(Connect.IP, portNum, ID, PWD, Connect.GrpSessionID, Connect.Drive);

            return response.Result;
        }

        public bool Mega2PackageCopy()
        {
            ResponseModel response = Helper.Mega2PackageCopy();
            return response.Result;
        }

        public int Mega2TwoFacotrauthUseQRCode(string accountName, string accountPwd, out string msg)
        {
            msg = string.Empty;

            string password = accountPwd;

            // A GUID name keeps each QR image unique in DataFolder, as in SetupAdmin.
            string path = Path.Combine(DataFolder, string.Format("{0}.png", Guid.NewGuid().ToString()));

            BitmapSource bitmapSource = null;

            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);
            ResponseModel response = Helper.Mega2TwoFactorauthUseQRCode(Connect.IP, portNum, accountName, accountPwd, path, out bitmapSource, Connect.Drive);

            // success
            if (response.Result == true)
            {
                QRCodeSource = bitmapSource;

                // On success response.Msg must hold an integer string, otherwise int.Parse throws
                // FormatException. On failure 0 is returned and msg carries the reason.
                return int.Parse(response.Msg);
            }

            // fail
            else
            {
                msg = response.Msg;

                return 0;

            }

        }

        public bool Mega2LiveUpdateExist(string accountName, string accountPwd, out string msg)
        {
            msg = string.Empty;

            string password = accountPwd;

            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);
            // The same server call as Mega2GetPackageInfo, but the failure message is handed back
            // through msg.
            ResponseModel response = Helper.Mega2GetPackageInfo(Connect.IP, portNum, accountName, accountPwd, Connect.GrpSessionID, Connect.Drive);

            // success
            if (response.Result == true)
            {
                return true;
            }

            // fail
            else
            {
                msg = response.Msg;

                return false;

            }

        }

        /// <summary>
        /// 2차 인증
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        /// 
        public bool Mega2AuthTOTP(string otp,string pw,bool setupConfirm)
        {

            CyraVan.Trace("Enter");

            int portNum = 0;
            if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);

            // setupConfirm is passed through unchanged and picks the helper's setup-confirmation
            // path.
            ResponseModel response = Helper.Mega2verityTOTP(Connect.IP, portNum, otp, Connect.UserID, pw, Connect.Drive,setupConfirm);

            CyraVan.Trace("Leave");

            return response.Result;
        }

        public MegaState Mega2StartAndMount(string letter, string server_ip, ushort server_port, string npw, string notp)
        {

            // No install step and no Unknown state here: this assumes the service is already
            // installed, and every failure reports Disconnected.
            MegaState conState = MegaState.Disconnected;

            CyraVan.Info($": Mega2StartAndMount  ...1 ID=[{Connect.UserID}]");
            // npw and notp fill the slots that StartAndMount fills with the password and "false".
            ResponseModel response = Helper.startService(server_ip, server_port, Connect.UserID, Connect.UserPassword,
                  npw, notp, Connect.Drive);
            CyraVan.Info($": Mega2StartAndMount  ...2 ID=[{Connect.UserID}]");

            if (response.Result == false)
            {
                return conState;

            }
            else
            {
                Common.Engine.Mounted = true;
                // wait service execution, 30 seconds at most
                DateTime deadline = DateTime.Now.AddSeconds(30);
                // The same 30 s wait as StartAndMount, polling every 100 ms; Stopped ends it
                // early.
                while (DateTime.Now < deadline)
                {
                    ServiceControllerStatus status = Helper.getServiceState();
                    if (status == ServiceControllerStatus.Running || status == ServiceControllerStatus.StartPending)
                    {
                        ResponseModel response2 = Helper.isCompleted_ServiceExecution_AND_Mounted();
                        if (response2.Result == true)
                        {
                            conState = MegaState.Completed;
                            break;
                        }
                    }
                    else if (status == ServiceControllerStatus.Stopped)
                    {
                        conState = MegaState.Disconnected;
                        break;
                    }

                    Thread.Sleep(100);
                }

                // 실패시 STATE 바꿔줌
                if (conState != MegaState.Completed)
                {
                    int portNum = 0;
                    if (Connect.Port.Length > 0) portNum = int.Parse(Connect.Port);
                    // On failure the service is stopped with Connect's stored IP and port, not
                    // with the server_ip and server_port arguments.
                    Helper.stopService(Connect.IP, portNum, Connect.UserID, Connect.UserPassword, Connect.Drive);
                    conState = MegaState.Disconnected;
                    Common.Engine.Mounted = false;

                    return conState;

                }

                // 성공시 Mini Explorer 보여줘ㅣㅎ
                if (conState == MegaState.Completed)
                {
                    // Mini Explorer실행
                    Common.Engine.DisabledMegaExplorer();  // me;  no more use DisabledMegaExplorer
                }

                return conState;
            }
        }

        public void Mega2Logout()
        {

            int Port = 0;
            // Waits one second, then ends every fbmegas process before the server logout.
            Thread.Sleep(1000);

            Process[] pList2 = Process.GetProcessesByName("fbmegas");
            if (pList2.Length != 0)
            {
                foreach (Process p in pList2)
                    p.Kill();
            }

            if (Connect.Port.Length > 0) Port = Int32.Parse(Connect.Port);
            // The logout request is sent only for a logged-in session, and the flag is cleared
            // afterwards so a second call skips it.
            if (Common.Engine.Logined == true)
            {
                Helper.Mega2UserLogout(Connect.IP, Port, Connect.UserID, Connect.UserPassword, Connect.Drive);
                Common.Engine.Logined = false;
            }
        }

        public void Mega2UnMountWithNoReport()
        {
            bool installService = false;

            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController szc in services)
            {
                // Exact, case-sensitive comparison of the service name.
                if (szc.ServiceName.Equals("FBMEGAS"))
                {
                    installService = true;
                    break;
                }
            }

            // Unmounting runs if the UI thinks it is connected or if the service is still
            // installed, so a leftover service is removed even after a disconnect.
            if (Connect.State == Enum.ConnectStates.STATE_CONNECTED || installService == true)
            {
                int Port = 0;
                if (Connect.Port.Length > 0) Port = Int32.Parse(Connect.Port);

                DisabledMegaExplorer();
                // Forced unmount with no prompt; it returns at once if Mounted is already false.
                // The service is removed only after the unmount call returns.
                Common.Engine.UnMount(true);
                Helper.removeService(Connect.IP, Port, Connect.UserID, Connect.UserPassword, Connect.Drive);

                Thread.Sleep(100);

                // Records the logged-out state in the registry after removal.
                Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "login", "false", false);

            }
        }

        public void Mega2UnMount()
        {
            bool installService = false;

            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController szc in services)
            {
                if (szc.ServiceName.Equals("FBMEGAS"))
                {
                    installService = true;
                    break;
                }
            }

            // Same steps and order as Mega2UnMountWithNoReport: forced unmount, service removal, a
            // 100 ms pause, then login=false in the registry.
            if (Connect.State == Enum.ConnectStates.STATE_CONNECTED || installService == true)
            {
                string id = Common.Engine.Connect.UserID;
                string pw = Common.Engine.Connect.UserPassword;
                string svrip = Reg.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKLM_TYPE, "SOFTWARE\\\\EldaDex\\\\FilingBox MEGA2 v2", "MachineName");
                string drive = Reg.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKLM_TYPE, "SYSTEM\\\\CurrentControlSet\\\\Services\\\\FBMEGAS",
                    "Drive");

                int Port = 0;
                if (Connect.Port.Length > 0) Port = Int32.Parse(Connect.Port);

                DisabledMegaExplorer();
                Common.Engine.UnMount(true);
                Helper.removeService(Connect.IP, Port, Connect.UserID, Connect.UserPassword, Connect.Drive);

                Thread.Sleep(100);

                Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "login", "false", false);

            }
        }

        public void Mega2RemoveService()
        {
            int Port = 0;
            if (Connect.Port.Length > 0) Port = Int32.Parse(Connect.Port);
            Helper.removeService(Connect.IP, Port, Connect.UserID, Connect.UserPassword, Connect.Drive);
        }
        #endregion

        #region PROCESS CONTROLLER START/STOP      -------------------------------------------------------------------

        public void MegaServiceStop()
        {
            // Ends every process with this name. Resetting the status to -1 keeps
            // Timer_CheckKillMySelf from treating the missing process as a crash until it has seen
            // the process again.
            Process[] pList = Process.GetProcessesByName("MegaService");
            if (pList.Length != 0)
            {
                foreach (Process p in pList)
                    p.Kill();
                MegaServiceProcessStatus = -1;
            }
        }

        public void PushServiceStop()
        {
            Process[] pList = Process.GetProcessesByName("FilingPushLibTest");
            if (pList.Length != 0)
            {
                foreach (Process p in pList)
                    p.Kill();
            }
        }

        /// <summary>
        /// "MegaService" Process Kill
        /// </summary>
        public void MegaServiceKill()
        {
            // Unlike MegaServiceStop, the status is not reset here. While logged in with the
            // status at 1, the next kill check sees the process missing and shuts the application
            // down.
            Process[] pList = Process.GetProcessesByName("MegaService");
            if (pList.Length != 0)
            {
                foreach (Process p in pList)
                    p.Kill();
            }
        }

        public void MegaServiceRun()
        {
            // A new process starts only when none is running, so repeated calls do not stack
            // instances.
            Process[] pList = Process.GetProcessesByName("MegaService");
            if (pList.Length == 0)
            {
                String wlog = "[INFO] MegaService Started .... ";
                WriteToFile(wlog);

                Process p = new Process();
                // The relative path is resolved against the current directory.
                p.StartInfo.FileName = ".\\MegaService.exe";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // UserID and UserPassword are quoted through ConsoleExcute.QuoteArg. IP, Port,
                // GrpDeviceID and Drive are inserted as they are, so they must not contain spaces.
                p.StartInfo.Arguments = "13459705  " + Common.Engine.Connect.IP + " "
                    + Common.Engine.Connect.Port + " " + ConsoleExcute.QuoteArg(Common.Engine.Connect.UserID) + " "
                    + ConsoleExcute.QuoteArg(Common.Engine.Connect.UserPassword) + " "+
                    Common.Engine.Connect.GrpDeviceID + " " + Common.Engine.Connect.Drive;

                p.Start();
            }
        }
       
        public void StartMegaServiceScheduler()
        {
        }

        public void StopMegaServiceScheduler()
        {
            Process p = new Process();
            p.StartInfo.FileName = @"C:\\Windows\\System32\\schtasks.exe";
            p.StartInfo.Verb = "deleteas";
            // /f removes the scheduled task named MegaServiceMonitor without a confirmation
            // prompt.
            p.StartInfo.Arguments = "/delete /tn MegaServiceMonitor /f";

            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            // Close frees this Process object right away; it neither waits for schtasks nor stops
            // it.
            p.Close();
        }

        public void PushClientRun()
        {
            // Started only if not already running; the arguments are the server IP and
            // GrpDeviceID.
            Process[] pList = Process.GetProcessesByName("FilingPushLibTest");
            if (pList.Length == 0)
            {
                Process p = new Process();
                p.StartInfo.FileName = ".\\FilingPushLibTest.exe";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.Arguments = Common.Engine.Connect.IP + " "+Common.Engine.Connect.GrpDeviceID;
                p.Start();
            }
        }

        #endregion

        #region HEARTBEAT CHECK                                        -------------------------------------------------------------------

        /// <summary>
        /// Heartbeat, Service overquote Check
        /// </summary>
        private int GetSavedSequence()
        {
            String filename = @"C:\\Windows\\Temp\\MegaControllerConfirm.txt";
            String line = "0";
            String wlog;

            // A missing file counts as sequence 0.
            if (!File.Exists(filename))
                return 0;

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(filename);
                line = sr.ReadToEnd();
            }
            catch (FileNotFoundException e)
            {
                wlog = "[WARN] heartbeat checking : " + e.FileName + "is not found";
                WriteToFile(wlog);
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            // int.Parse accepts surrounding whitespace, so "12\r\n" yields 12. An empty file
            // throws FormatException, and so does text left at "0" only when a non-FileNotFound
            // error escapes first.
            return int.Parse(line);

        }
        private int GetHeartBeatFailCount()
        {
            String filename = @"C:\\Windows\\Temp\\heartbeat.txt";
            String line = "0";
            String wlog;

            bool fileIsExist = false;

            StreamReader sr = null;
            try
            {
                fileIsExist = File.Exists(filename);
            }
            catch (FileNotFoundException e)
            {
                return 0;
            }
            try
            {
                // A file missing or locked at this point is logged, and line stays "0".
                sr = new StreamReader(filename);
                line = sr.ReadToEnd();
            }
            catch (FileNotFoundException e)
            {
                wlog = "[WARN] heartbeat checking : " + e.FileName + "is not found";
                WriteToFile(wlog);
            }
            catch (IOException e)
            {
                WriteToFile("[WARN] heartbeat checking : " + e.Message);
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            int count;
            // Anything that is not an integer counts as 0, meaning success; "3\r\n" yields 3.
            return int.TryParse(line, out count) ? count : 0;

        }

        private void RemoveHeartBeatFile()
        {
            String filename = @"C:\Windows\Temp\heartbeat.txt";
            String wlog;

            // Only DirectoryNotFoundException is caught. An IOException such as a sharing
            // violation while another process holds the file reaches the caller, which here is the
            // constructor.
            if (File.Exists(filename))
            {
                WriteToFile(string.Format("[INFO] MegaService health checking file is removed!!"));

                try
                {
                    File.Delete(filename);
                }
                catch (DirectoryNotFoundException ex)
                {
                    WriteToFile(
                        string.Format("[INFO] file(megaservicefail.txt) remove fail : {0}", ex.ToString()));
                }
            }
        }

        /// <summary>
        /// "Heartbeat" time checking procedure
        /// </summary>
        /// <param name="status"></param>
        private void Timer_CheckHeartBeat(Object status)
        {
            String checkdatafile = @"C:\\Windows\\Temp\\MegaControllerConfirm.txt";
            string wlog;

            // The probe file sits at the root of the mounted drive, e.g. Drive "M" gives
            // "M:\__heartbeat_check__.dat". It is removed on each tick, and I/O errors during
            // removal are ignored.
            string heartBeatFile = Common.Engine.Connect.Drive + @":\__heartbeat_check__.dat";
            lock (timerLockCounter)
            {
                try
                {
                    if (File.Exists(heartBeatFile))
                    {


                        File.Delete(heartBeatFile);
                    }
                }
                catch (IOException e) { }

                int checkcount = this.GetHeartBeatFailCount();
                // Counts above 10, or a dialog already answered with quit pending, end the tick
                // without logging.
                if (checkcount > 10 || this.HeartBeatStatus == false) return;
                if (checkcount == 0)
                {
                    wlog = "[INFO] heartbeat check  Success(" + heartBeatFile + ")";
                    WriteToFile(wlog);
                }
                else
                {
                    wlog = "[CRIT] heartbeat check Fail(" + checkcount.ToString() + ") !";
                    WriteToFile(wlog);
                    // The dialog appears only when the count is exactly 3. A count rising 1, 2, 3
                    // prompts on the third tick; a jump from 2 to 4 never prompts, and 4 to 10 are
                    // only logged.
                    if (checkcount == 3)
                    {
                        WriteToFile(string.Format("   --  all processes are stopped!!"));
                        string message = Common.GetResString("Confirm_Quit_HeartBeatError");
                        string caption = Common.GetResString("MainTitle");
                        // The dialog blocks this thread-pool thread while timerLockCounter is
                        // held, so the storage check and the process watch wait behind it.
                        System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form() { TopMost = true }, message, caption, System.Windows.Forms.MessageBoxButtons.YesNo);
                        this.HeartBeatStatus = false;
                        if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Shutdown order: end fbmegas and log out, unmount and remove the
                            // service, stop MegaService, stop the push client, then end this
                            // process.
                            Mega2Logout();
                            Mega2UnMount();
                            MegaServiceStop();
                            this.PushServiceStop();
                            Process.GetCurrentProcess().Kill();
                            Environment.Exit(0);
                        }
                        else
                        {
                            // Only the flag is restored; heartbeat.txt is left as it is, so a
                            // count still at 3 on the next tick shows the dialog again.
                            WriteToFile(string.Format("[WARN] reset heartbeat fail count !!"));
                            this.HeartBeatStatus = true;
                        }
                    }

                }
            }
        }

        private void Timer_CheckStorageOverQuota(Object status)
        {
            String checkdatafile = @"C:\\Windows\\Temp\\mega_wfail.txt";
            string wlog;

            lock (timerLockCounter)
            {
                try
                {
                    // The alert needs all four conditions: the flag file exists, no alert has been
                    // shown yet, the drive is mounted, and MegaService is running.
                    if (File.Exists(checkdatafile) && this.StorageFullStatus == false && this.Mounted == true &&
                        this.IsCheckProcess("MegaService") == 1)
                    {
                        wlog = "[WARN] File  (mega_wfail.txt) is Exist   (" + checkdatafile + ")";
                        WriteToFile(wlog);

                        string message = Common.GetResString("Confirm_Quit_StorageFull");
                        string caption = Common.GetResString("MainTitle");
                        // Set before the blocking dialog, so that ticks queued on the lock skip
                        // the alert once they get in.
                        this.StorageFullStatus = true;
                        System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form() { TopMost = true }, message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        {
                            // Runs after OK is pressed; the flag file is removed so the condition
                            // clears at its source.
                            File.Delete(checkdatafile);
                            wlog = "[INFO] Alert File is Deleted  (" + checkdatafile + ")";
                            WriteToFile(wlog);
                        }
                    }
                }
                catch (IOException e) { }
            }
        }

        private int IsCheckProcess(string ProcessName)
        {
            Process[] pList = Process.GetProcessesByName(ProcessName);
            if (pList.Length < 1)
            {
                // 0 when no process has this name, 1 when at least one does.
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// "Kill Check MySelf" time checking procedure
        /// </summary>
        /// <param name="status"></param>
        private void Timer_CheckKillMySelf(Object status)
        {

            String checkdatafile = @"C:\Windows\Temp\pushfail.txt";
            string wlog;

            // The three flag files are checked in order: push client failure, MegaService failure,
            // integrity failure. Any one of them triggers the full shutdown, and these checks run
            // outside timerLockCounter.
            if (File.Exists(checkdatafile))
            {

                WriteToFile(string.Format("[CRIT] PushClient health checking(fail) is received!!"));
                WriteToFile(string.Format("   --  all processes are stopped!!"));

                try
                {
                    File.Delete(checkdatafile);
                }
                catch (DirectoryNotFoundException ex)
                {
                    WriteToFile(
                        string.Format("[INFO] file(pushfail.txt) remove fail : {0}", ex.ToString()));
                }
                // The same shutdown order as the heartbeat quit path; killing the current process
                // ends execution here.
                Mega2Logout();
                Mega2UnMount();
                MegaServiceStop();
                this.PushServiceStop();
                Process.GetCurrentProcess().Kill();
                Environment.Exit(0);
            }

            checkdatafile = @"C:\Windows\Temp\megaservicefail.txt";

            if (File.Exists(checkdatafile))
            {
                WriteToFile(string.Format("[CRIT] MegaService health checking(fail) is received!!"));
                WriteToFile(string.Format("   --  all processes are stopped!!"));

                try
                {
                    File.Delete(checkdatafile);
                }
                catch (DirectoryNotFoundException ex)
                {
                    WriteToFile(
                        string.Format("[INFO] file(megaservicefail.txt) remove fail : {0}", ex.ToString()));
                }

                Mega2Logout();
                Mega2UnMount();

                MegaServiceStop();
                this.PushServiceStop();
                Process.GetCurrentProcess().Kill();
                Environment.Exit(0);
            }

            checkdatafile = @"C:\Windows\Temp\integrityfail.txt";

            if (File.Exists(checkdatafile))
            {
                WriteToFile(string.Format("[CRIT] integrity checking(fail) is received!!"));
                WriteToFile(string.Format("   --  all processes are stopped!!"));

                try
                {
                    File.Delete(checkdatafile);
                }
                catch (DirectoryNotFoundException ex)
                {
                    WriteToFile(
                        string.Format("[INFO] file(integrityfail.txt) remove fail : {0}", ex.ToString()));
                }

                Mega2Logout();
                Mega2UnMount();

                MegaServiceStop();
                this.PushServiceStop();
                Process.GetCurrentProcess().Kill();
                Environment.Exit(0);
            }

            lock (timerLockCounter)
            {
                // The process watch runs only for a logged-in session while neither status is 0.
                if (this.fbmegasProcessStatus != 0 && this.MegaServiceProcessStatus != 0 && Common.Engine.Logined == true)
                {
                    // First sighting: the status stays -1 until MegaService is found, then becomes
                    // 1. Example: tick 1 finds no process (-1), tick 2 finds it (1), and tick 3
                    // without it shows the dialog.
                    if (this.MegaServiceProcessStatus == -1)
                    {
                        this.MegaServiceProcessStatus = IsCheckProcess("MegaService");
                        if (this.MegaServiceProcessStatus == 0) this.MegaServiceProcessStatus = -1;
                        return;
                    }
                    // Once seen, a missing MegaService leads to a one-second pause, a log of this
                    // process's ID, an OK-only dialog and then the full shutdown.
                    if (this.IsCheckProcess("MegaService") != 1)
                    {
                        string message = Common.GetResString("Confirm_Quit_ProcessError");
                        string caption = Common.GetResString("MainTitle");
                        WriteToFile("[WARN] MegaService process is not running! ");
                        Thread.Sleep(1000);
                        wlog = "  --- kill mySelf process(" + Process.GetCurrentProcess().Id.ToString() + ") !";
                        WriteToFile(wlog);
                        System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form() { TopMost = true }, message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        {
                            Mega2Logout();
                            Mega2UnMount();
                            MegaServiceStop();
                            this.PushServiceStop();
                            Process.GetCurrentProcess().Kill();
                            Environment.Exit(0);
                        }

                    }
                }
            }
        }
        #endregion
        #region  Internal Functions     -------------------------------------------------------------------
        private void cg() { GetAlwApp(); }

        private string GetLocalIP()
        {
            string ip = string.Empty;

            // 호스트 정보 가져오기        
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            // The loop keeps overwriting ip, so the last IPv4 address in the host list is
            // returned, or an empty string if there is none. Dns.GetHostEntry throws
            // SocketException when resolution fails.
            foreach (IPAddress hostAddress in host.AddressList)
            {
                if (hostAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    ip = hostAddress.ToString();
                }
            }

            return ip;
        }

        /// <summary>
        ///  MacAddress가져오기 (MAC Addtess는 사용자 PC간 겹칠수 있음으로 사용자 정책에 따라 사용
        /// </summary>
        /// <returns></returns>
        public string GetMacAddress()
        {
            string macAddress = string.Empty;

            NetworkInterface[] networkInterface = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in networkInterface)
            {
                // Description matching is case-sensitive. Interfaces with an empty physical
                // address, such as loopback, are skipped by the next test.
                if (ni.OperationalStatus == OperationalStatus.Up
                    && ni.Description.Contains("Virtual") == false
                    && ni.Description.Contains("Pseudo") == false)
                {
                    if (ni.GetPhysicalAddress().ToString() != "")
                    {
                        // Returns the first match as "MAC is " followed by the uppercase hex
                        // digits with no separators, e.g. "MAC is 001A2B3C4D5E"; an empty string
                        // means no interface matched.
                        macAddress = "MAC is " + ni.GetPhysicalAddress().ToString();
                        return macAddress;
                    }
                }
            }
            return macAddress;
        }

        /// <summary>
        ///  ------------------------------------ Controller 에서 사용하는 공통 함수정의   여기서부터   -----------------------------------
        ///                                                     fbmegas.conf 에서 읽어옴......
        /// </summary>
        /// <returns></returns>
        public string GetCachedServerIP()
        {
            FileInfo fileInfo;
            string returnValue = string.Empty;

            string textFile = @"C:\Windows\\Temp\\fbmegas.conf";
            string findString = "ip=";

            fileInfo = new FileInfo(textFile);
            if (fileInfo.Exists)
            {

                // Returns an empty string when the file is missing. Otherwise the first line
                // containing "ip=" anywhere wins.
                string[] lines = File.ReadAllLines(textFile);
                if (lines.Length > 0)
                {
                    foreach (string line in lines)
                    {
                        int nIndex = line.IndexOf(findString);
                        if (nIndex > -1)
                        {
                            line.Trim();
                            returnValue = line.Substring(findString.Length);
                            return returnValue;
                        }
                    }
                }


            }

            return returnValue;
        }

        public string GetCachedServerPort()
        {
            FileInfo fileInfo;
            string returnValue = string.Empty;

            string textFile = @"C:\Windows\\Temp\\fbmegas.conf";
            string findString = "port=";

            fileInfo = new FileInfo(textFile);
            if (fileInfo.Exists)
            {

                string[] lines = File.ReadAllLines(textFile);
                if (lines.Length > 0)
                {
                    foreach (string line in lines)
                    {
                        // The first line containing "port=" wins, and the key must start that line
                        // for the cut to be right: "port=8080" yields "8080".
                        int nIndex = line.IndexOf(findString);
                        if (nIndex > -1)
                        {
                            line.Trim();
                            returnValue = line.Substring(findString.Length);
                            return returnValue;
                        }
                    }
                }


            }


            return returnValue;
        }

        public string GetCachedUserID()
        {
            FileInfo fileInfo;
            string returnValue = string.Empty;

            string textFile = @"C:\Windows\\Temp\\fbmegas.conf";
            string findString = "id=";

            fileInfo = new FileInfo(textFile);
            if (fileInfo.Exists)
            {

                string[] lines = File.ReadAllLines(textFile);
                if (lines.Length > 0)
                {
                    foreach (string line in lines)
                    {
                        // Any earlier line that contains "id=" inside a longer key also matches,
                        // so the user-ID line must be the first line holding that text and must
                        // start with the key.
                        int nIndex = line.IndexOf(findString);
                        if (nIndex > -1)
                        {
                            line.Trim();
                            returnValue = line.Substring(findString.Length);
                            return returnValue;
                        }
                    }
                }


            }

            return returnValue;
        }

        #endregion


        #region   etc      -------------------------------------------------------------------
        #endregion
        #endregion // 메소드 영역


        public bool IsLoggingFileExist()
        {
            // Logging is switched on only by the presence of this file, which is checked anew on
            // every write.
            String filename = @"C:\Windows\Temp\logging.dat";

            if (File.Exists(filename))
            {
                
                
                return true;
            }
            return false;
        }

        public void WriteToFile(string Message)
        {
            String path = @"C:\ProgramData\Eldadex\FilingBox Mega\Logs";
             string logMessage = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + Message;
            // Without the marker file nothing is written, and the timestamp computed above is
            // simply dropped.
            if (!this.IsLoggingFileExist()) return;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // One file per day. The name comes from the culture's short date with '/' replaced by
            // '_', so a "M/d/yyyy" culture gives "ControllerLog_M_d_yyyy.txt", while cultures
            // using '-' or '.' keep those characters.
            string filePath = path + "\\ControllerLog_" + DateTime.Now.Date.ToShortDateString().Replace('/', '_') + ".txt";
            if (!File.Exists(filePath))
            {
                using (StreamWriter sw = File.CreateText(filePath))
                {
                    try
                    {
                        // The first entry of a new file is written without the timestamp prefix;
                        // later entries get it.
                        sw.WriteLine(Message);
                    }
                    catch (Exception ex) { }
                }
            }
            else
            {
                // Only WriteLine sits inside the try. An exception from File.CreateText or
                // File.AppendText, such as a sharing violation when two threads log at once,
                // reaches the caller.
                using (StreamWriter sw = File.AppendText(filePath))
                {
                    try
                    {
                        sw.WriteLine(logMessage);

                       
                    }
                    catch (Exception ex) { }

                }
            }
        }
	}
}
