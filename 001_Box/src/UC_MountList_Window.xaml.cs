using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Box.Model;
using Box.View;
using Box.ViewModel;

namespace Box.UserControls
{
    /// <summary>
    /// The mount-list tab of the main window: the mounted drives, their sizes, letter change and
    /// disconnect. Its view model starts the drive engine.
    /// </summary>
    public partial class UC_MountList_Window : UserControl
    {
        public UC_MountList_Window()
        {
            InitializeComponent();
            MountListView.ItemsSource = Common.Instance.cifsInfos;
        }

        /// <summary>
        /// Disconnects the drive in the engine and on the server, and drops it from the list and
        /// the drive registry. Runs on any thread.
        /// </summary>
        public void UnMountDrive(CIFSInfo info)
        {
            GartaNo.Util.CyraVan.Info($"Disconnect the drive. Unmount({info.Letter}, {info.Label})");
            if (Common.Instance.UIThema.WrapupDrivesMount)
                Common.Instance.BridgeWrapperController.RemoveNamedFolder(info.Label);
            else
                Common.Instance.BridgeWrapperController.Unmount(info.Letter);
            Common.Instance.nLoginMountCount--;

            string response;
            Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/cifsUnmount.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP),
                "path=" + WebUtility.UrlEncode(info.OriginalPath), out response);

            Common.RunUI(() =>
            {
                info.Status = CIFSInfo.MountStatus.STATUS_UNMOUNTED;
                Common.Instance.cifsInfos.Remove(info);
                Common.Instance.SetUnMountImage(info);
                if (!string.IsNullOrEmpty(info.Letter))
                    Common.Instance.SetAvailableDriver(info.Letter);
                Common.Instance.RegConfig.SetRegistry_MountDriveInfo();
            });
        }

        /// <summary>
        /// The new letter is only marked here; the status bar's button mounts the drives again.
        /// </summary>
        private void ChangeLetter_Click(object sender, RoutedEventArgs e)
        {
            CIFSInfo info = (CIFSInfo)((Button)sender).Tag;
            ChangeDriveLetterView view = new ChangeDriveLetterView { Owner = Application.Current.MainWindow };
            view.SetInfo(info.Letter.ToUpper());
            if (view.ShowDialog() == true)
            {
                StatusBarViewModel status = Common.Instance.StatusBarWindow._StatusViewModel;
                status.ChangeLetter = true;
                status.Status = StatusBarViewModel.StatusBar.TAB1_MOUNTLIST;
            }
        }

        private async void UnMount_Click(object sender, RoutedEventArgs e)
        {
            CIFSInfo info = (CIFSInfo)((Button)sender).Tag;
            if (info.MountTooltip != Common.Instance.GetString("Tooltip_DisConnectFolder"))
                return;
            if (!Common.Instance.ShowMessageBox($"[{info.Label}] {Common.Instance.GetString("disconnect")}", null, Message_ViewModel.ButtonType.TYPE_OKCANCEL))
                return;
            await Task.Run(() => UnMountDrive(info));
        }
    }
}
