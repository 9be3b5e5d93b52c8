using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Box.Ctrl;
using Box.defines;
using Box.Model;
using Box.View;
using Box.ViewModel;
using GartaNo.Util;

namespace Box
{
    /// <summary>
    /// The main window, opened by the login window once the user is signed in. It holds the
    /// session: keep-alive, push connection, drives (the mount-list tab starts the engine) and
    /// ends it on logoff or exit.
    /// </summary>
    public partial class MainWindow : Window
    {
        public bool bExitProgram = false;

        private readonly MainViewModel _MainViewModel = new MainViewModel();
        private readonly LockFile_ViewModel _LockFileViewModel = new LockFile_ViewModel();
        private readonly Push _Push = new Push();
        private PassNICSLoginTimer _PassNICSLoginTimer = null;

        public MainWindow()
        {
            InitializeComponent();
            // The login window was the application's first window; the message boxes and views
            // that use Application.Current.MainWindow must find this one from now on.
            Application.Current.MainWindow = this;

            Common common = Common.Instance;
            common.bLoginState = true;
            common.IsLogout = false;
            // Nothing is mounted yet and no copy or move is pending for the shell extension.
            common.RegConfig.SetRegistry_MountDriveInfo();
            common.RegConfig.ServerSideOperationInit();

            DataContext = _MainViewModel;
            StatusBarHost.Content = common.StatusBarWindow;
            LockFileList.DataContext = _LockFileViewModel;
            _MainViewModel.Tab5_BtnCollector_Visibility = common.UIThema.Tab_CollectorList && common.WebPolicy.UseCollectorlist ? Visibility.Visible : Visibility.Collapsed;
            _MainViewModel.Tab6_BtnDwonloadLink_Visibility = common.WebPolicy.UseDownloadLinklist ? Visibility.Visible : Visibility.Collapsed;
            // Loaded, the list requests the server's download links: it is hosted only when they are used.
            if (!common.WebPolicy.UseDownloadLinklist)
                ((Panel)DownLoadLinkList.Parent).Children.Remove(DownLoadLinkList);
            _MainViewModel.ShowCollectedLogMenu_Visibility = common.WebPolicy.CollectedLog ? Visibility.Visible : Visibility.Collapsed;

            // The tray icon comes with the main view model; its exit item closes this window.
            new Main_ViewModel { Main_Window = this };
            common.OnEvent_CloseMainWindow += Tray_Exit;
            common.OnEvent_CollectorListRefresh += CollectorList_Refresh;

            KeepSessionAlive.stopRequested = false;
            new Thread(Common.SessionAlive.run) { IsBackground = true }.Start();

            Common.PushCtrl.OnReceiveMsg += Common.PushCtrl.Push_OnReceiveMsg;
            Task.Run(() => _Push.DoConnect(common.WebPolicy.PushServerIp, common.WebPolicy.PushServerPort, common.WebPolicy.PushServerDomain, common.LoginID, ""));

            if (common.UIThema.Timer_PassNICSLogin > 0)
            {
                _PassNICSLoginTimer = new PassNICSLoginTimer();
                _PassNICSLoginTimer.SetTimer();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Common.Instance.WebPolicy.UseRecentFileList)
                HistoryListRefresh();
            if (Common.Instance.UIThema.HideWindow)
                Hide();
        }

        /// <summary>
        /// Closing the window keeps the session and leaves Box in the tray.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (Common.Instance.bLoginState)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnClosing(e);
        }

        #region Status bar
        public void StatusChange()
        {
            SetStatusBar(string.Empty, false);
        }

        public void SetStatusBar(string msg, bool show)
        {
            StatusBarViewModel status = Common.Instance.StatusBarWindow._StatusViewModel;
            status.Status_Text = msg;
            status.MountProgress_Visibility = show ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Orders the drives by letter (by label on the wrap-up drive) and updates their sizes.
        /// </summary>
        public void MountFoldersSort()
        {
            Common.Instance.cifsInfos.Sort((a, b) => string.Compare(a.Letter + a.Label, b.Letter + b.Label, StringComparison.OrdinalIgnoreCase));
            Task.Run(() => Common.Instance.SetMountFolderSize());
        }

        /// <summary>
        /// A mount report of the engine (ReportEventArg), or a named folder added again: marks the
        /// drive of the report and refreshes the list and the drive registry.
        /// </summary>
        public void Report_MainviewEvent(object sender, EventArgs e)
        {
            ReportData data = (e as ReportEventArg)?.Data;
            Common.RunUI(() =>
            {
                if (data != null)
                {
                    CIFSInfo.MountStatus status = data.Code == BridgeReportModel.BRIDGE_REPORT_MOUNT ? CIFSInfo.MountStatus.STATUS_MOUNTED :
                        data.Code == BridgeReportModel.BRIDGE_REPORT_UNMOUNT ? CIFSInfo.MountStatus.STATUS_UNMOUNTED : CIFSInfo.MountStatus.STATUS_ERROR;
                    foreach (CIFSInfo info in Common.Instance.cifsInfos.Where(i => string.Equals(i.Letter, data.Param1, StringComparison.OrdinalIgnoreCase)))
                        info.Status = status;
                }
                MountFoldersSort();
                Common.Instance.RegConfig.SetRegistry_MountDriveInfo();
            });
        }
        #endregion

        #region Tabs
        private void Tab_Click(object sender, RoutedEventArgs e)
        {
            switch ((string)((Button)sender).Tag)
            {
                case "1": _MainViewModel.Selected_Tab1(); break;
                case "2": _MainViewModel.Selected_Tab2(); break;
                case "3":
                    _MainViewModel.Selected_Tab3();
                    _LockFileViewModel.LockInfo.GetLockFiles();
                    break;
                case "4":
                    _MainViewModel.Selected_Tab4();
                    ExportList.CallExportList();
                    break;
                case "5": _MainViewModel.Selected_Tab5(); break;
                case "6": _MainViewModel.Selected_Tab6(); break;
            }
        }

        /// <summary>
        /// Checked shows the organisation's recent files, unchecked the user's own.
        /// </summary>
        public void HistoryListRefresh()
        {
            historyList.ChangeListData(!Common.Instance.StatusBarWindow._StatusViewModel.IsHisoryCheckBtn, true);
        }

        public void HistoryListToggleBtn_Click()
        {
            historyList.ChangeListData(!Common.Instance.StatusBarWindow._StatusViewModel.IsHisoryCheckBtn, false);
        }

        public void DownLoadLinkList_Refresh_BtnClick()
        {
            DownLoadLinkList.Refresh_ListView();
        }

        /// <summary>
        /// No list request is in the code: the view shows Common.CollectorData as it is.
        /// </summary>
        public void CollectorList_Refresh_BtnClick()
        {
            CollectorList.RefreshList();
        }

        private void CollectorList_Refresh(object sender, EventArgs e)
        {
            Common.RunUI(CollectorList_Refresh_BtnClick);
        }

        /// <summary>
        /// No delete request is in the code.
        /// </summary>
        public void CollectorList_itemDelete_BtnClick()
        {
        }

        public void CollectorList_itemMove_BtnClick()
        {
            CollectType_ViewModel item = CollectorList.SelectedItem;
            if (item == null)
                return;
            PopupWindows.CollectorListMove_Window win = new PopupWindows.CollectorListMove_Window { Owner = this };
            win.Init(item.Machine_name);
            win.ShowDialog();
        }

        public void CollectorList_itemChange_BtnClick()
        {
            CollectType_ViewModel item = CollectorList.SelectedItem;
            if (item == null)
                return;
            PopupWindows.CollectorListChange_Window win = new PopupWindows.CollectorListChange_Window { Owner = this };
            win.Initialize(item);
            win.ShowDialog();
        }
        #endregion

        #region Drive letters
        /// <summary>
        /// Mounts again, under their new letters, the drives whose letter was changed in the list.
        /// </summary>
        public async void ChangeMountDriveLetter()
        {
            List<CIFSInfo> changed = Common.Instance.cifsInfos.Where(i => i.SetChangeLetter).ToList();
            SetStatusBar(Common.Instance.GetString("connecting"), true);
            await Task.Run(() =>
            {
                foreach (CIFSInfo info in changed)
                {
                    Common.Instance.BridgeWrapperController.Unmount(info.ChangeLetter);
                    Common.Instance.SetAvailableDriver(info.ChangeLetter);
                    info.MountPath = info.Letter + ":\\";
                    Common.Instance.BridgeWrapperController.Mount(info);
                }
            });
            foreach (CIFSInfo info in changed)
            {
                info.ChangeLetter = string.Empty;
                info.SetChangeLetter = false;
            }
            StatusBarViewModel status = Common.Instance.StatusBarWindow._StatusViewModel;
            status.ChangeLetter = false;
            status.Status = StatusBarViewModel.StatusBar.TAB1_MOUNTLIST;
            MountFoldersSort();
            Common.Instance.RegConfig.SetRegistry_MountDriveInfo();
            SetStatusBar(string.Empty, false);
        }

        /// <summary>
        /// Moves the wrap-up drive, which holds every named folder, to another letter.
        /// </summary>
        public async void ChangeWrapupDriveLetter()
        {
            ChangeDriveLetterView view = new ChangeDriveLetterView { Owner = this };
            view.SetInfo(Common.Instance.WrapupDriveMount_Letter);
            if (view.ShowDialog() != true || string.IsNullOrEmpty(view.DialogValue))
                return;

            string letter = view.DialogValue;
            SetStatusBar(Common.Instance.GetString("connecting"), true);
            await Task.Run(() =>
            {
                Common.Instance.BridgeWrapperController.Unmount(Common.Instance.WrapupDriveMount_Letter);
                if (Common.Instance.BridgeWrapperController.WrapupDrivesMount(letter))
                {
                    Common.Instance.WrapupDriveMount_Letter = letter;
                    Common.Instance.RegConfig.wrapdriveletter = letter;
                }
            });
            Common.Instance.RegConfig.SetRegistry_MountDriveInfo();
            SetStatusBar(string.Empty, false);
        }
        #endregion

        #region Menu
        private void Config_Click(object sender, RoutedEventArgs e)
        {
            new InformationView { Owner = this }.ShowDialog();
        }

        private void Bulletinboard_Click(object sender, RoutedEventArgs e)
        {
            if (Common.Instance.BulletinboardWindow == null)
                new BulletinboardWindow().Show();
            else
                Common.Instance.BulletinboardWindow.Activate();
        }

        private void CollectedLog_Click(object sender, RoutedEventArgs e)
        {
            new CollectedLogWindow().Show();
        }

        private void Logout_Click(object sender, RoutedEventArgs e)
        {
            if (CheckOpenDocuments())
                Logoff_MainWindow(false, false, string.Empty);
        }

        private void Tray_Exit(object sender, EventArgs e)
        {
            ExitClick(null, null);
        }
        #endregion

        #region Logoff and exit
        /// <summary>
        /// Ends the session and goes back to the login window (or exits with bExit). Called on
        /// the UI thread, also when the server ended the session or the account.
        /// </summary>
        public void Logoff_MainWindow(bool bExit, bool bSessionExpired, string msg)
        {
            // Every request failing on an expired session reports it; one logoff is enough: the
            // session (bLoginState) ends before the modal message, so none passes while it is open.
            if (!Common.Instance.bLoginState)
                return;
            CyraVan.Info($"Logoff exit={bExit}, expired={bSessionExpired}, msg={msg}");
            EndSession();
            if (!string.IsNullOrEmpty(msg))
                Common.Instance.ShowMessageBox(msg, this);

            if (bExit)
            {
                Common.Instance.Shutdown();
                return;
            }

            Common.Instance.IsLogout = true;
            Common.Main_Window = null;
            LoginWindow login = new LoginWindow();
            Application.Current.MainWindow = login;
            login.Show();
            Close();
        }

        public void ExitClick(object sender, RoutedEventArgs e)
        {
            // A forced termination (push, launcher) does not wait for the user's documents.
            if (Common.Instance.Forced_Termination_State == Forced_Terminat_Box.No_Forced_Termination && !CheckOpenDocuments())
                return;
            EndSession();
            Common.Instance.Shutdown();
        }

        /// <summary>
        /// The drive server shuts down: the user is told, then Box exits.
        /// </summary>
        public void GrpServerReStart(string msg)
        {
            Common.Instance.GrpServerShutDownMsg(msg);
            Common.RunUI(() => ExitClick(null, null));
        }

        /// <summary>
        /// Lists the user's files still locked on the drives; true when none are, or the user
        /// unlocked them all, false when the user cancels.
        /// </summary>
        private bool CheckOpenDocuments()
        {
            List<LockFileData> files;
            if (!Common.Instance.UIThema.CheckOpenDocuments || !new LockFileModel().GetLockFiles(out files) || files.Count == 0)
                return true;

            NoticeLockFileView view = new NoticeLockFileView();
            ((LockFile_ViewModel)view.DataContext).LockInfo.SetLockFiles(files);
            return view.ShowDialog() == false;
        }

        private void EndSession()
        {
            Common common = Common.Instance;
            if (!common.bLoginState)
                return;
            common.bLoginState = false;

            KeepSessionAlive.stopRequested = true;
            Common.PushCtrl.OnReceiveMsg -= Common.PushCtrl.Push_OnReceiveMsg;
            _Push.DoDisconnect();
            _PassNICSLoginTimer?.StopTimer();
            common.OnEvent_CloseMainWindow -= Tray_Exit;
            common.OnEvent_CollectorListRefresh -= CollectorList_Refresh;

            common.BridgeWrapperController.UnmountAll();
            common.cifsInfos.Clear();
            common.ResetAvailableDrivers();
            common.RegConfig.DeleteRegistry_MountDriveInfo();
            common.BridgeWrapperController.UnRegisterSession();
            common.BridgeWrapperController.Release();

            common.RegConfig.AppWidth = Width.ToString();
            common.RegConfig.AppHeight = Height.ToString();
            common.RemoveTrayIcon();
            StatusBarHost.Content = null;
        }
        #endregion
    }
}
