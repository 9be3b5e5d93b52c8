using System.Windows;
using Box.UserControls;

namespace Box
{
    /// <summary>
    /// The main window, opened by the login window once the user is signed in.
    /// </summary>
    public partial class MainWindow : Window
    {
        public bool bExitProgram = false;
        public UC_FolderList_Window _FolderListWindow = null;
        public UC_MountList_Window _MountListWindow = null;

        public MainWindow()
        {
            InitializeComponent();
            // The login window was the application's first window; the message boxes and views
            // that use Application.Current.MainWindow must find this one from now on.
            Application.Current.MainWindow = this;
        }

        public void StatusChange() { }
        public void SetStatusBar(string msg, bool show) { }
        public void MountFoldersSort() { }
        public void Logoff_MainWindow(bool exit, bool sessionExpired, string msg) { }
        public void ExitClick(object sender, RoutedEventArgs e) { }
        public void GrpServerReStart(string msg) { }
        public void Report_MainviewEvent(object sender, System.EventArgs e) { }
        public void HistoryListRefresh() { }
        public void HistoryListToggleBtn_Click() { }
        public void DownLoadLinkList_Refresh_BtnClick() { }
        public void CollectorList_Refresh_BtnClick() { }
        public void CollectorList_itemDelete_BtnClick() { }
        public void CollectorList_itemMove_BtnClick() { }
        public void CollectorList_itemChange_BtnClick() { }
        public void ChangeMountDriveLetter() { }
        public void ChangeWrapupDriveLetter() { }
    }
}
