/*
 * Backs the status bar control, with its view model as the DataContext. Most button handlers just
 * forward to methods of the application's MainWindow. Cancelling a drive-letter change is handled
 * here by resetting the view model and the shared cifsInfos entries.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Box.UserControls
{
    /// <summary>
    /// UC_StatusBarWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UC_StatusBarWindow : UserControl
    {
        /// <summary>
        /// One instance per control, assigned as DataContext in the constructor so the XAML
        /// bindings read from it; being public, other code can change the status through this same
        /// object.
        /// </summary>
        public Box.Model.StatusBarViewModel _StatusViewModel = new Model.StatusBarViewModel();

        public UC_StatusBarWindow()
        {
            InitializeComponent();

            this.DataContext = _StatusViewModel;
        }

        /// <summary>
        /// Each forwarding handler casts Application.Current.MainWindow to MainWindow; if the main
        /// window is another type, the cast throws InvalidCastException, which nothing here
        /// catches.
        /// </summary>
        private void DownLoadLinkList_Refresh_BtnClick(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).DownLoadLinkList_Refresh_BtnClick();
        }
        private void CollectorList_Refresh_BtnClick(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).CollectorList_Refresh_BtnClick();
        }
        private void CollectorList_itemDelete_BtnClick(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).CollectorList_itemDelete_BtnClick();
        }
        private void CollectorList_itemMove_BtnClick(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).CollectorList_itemMove_BtnClick();
        }
        private void CollectorList_itemChange_BtnClick(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).CollectorList_itemChange_BtnClick();
        }
        private void ExportFolder_BtnClick(object sender, RoutedEventArgs e)
        {
          
        }

        private void CancelChangeDriveButton_Click(object sender, RoutedEventArgs e)
        {
            // Leaves letter-change mode and returns the status bar to the mount list tab before
            // any drive entry is touched.
            _StatusViewModel.ChangeLetter = false;
            _StatusViewModel.Status = Model.StatusBarViewModel.StatusBar.TAB1_MOUNTLIST;
            GartaNo.Util.CyraVan.Trace2("Enter");
            try
            {
                for (int i = 0; i < Common.Instance.cifsInfos.Count; i++)
                {
                    // Only entries with a pending letter are changed, and null and "" both count
                    // as none. For example, Letter "Z" with ChangeLetter "Y" ends as Letter "Y",
                    // ChangeLetter "" and SetChangeLetter false.
                    if (Common.Instance.cifsInfos[i].ChangeLetter != "" && Common.Instance.cifsInfos[i].ChangeLetter != null)
                    {
                        Common.Instance.cifsInfos[i].Letter = Common.Instance.cifsInfos[i].ChangeLetter;
                        Common.Instance.cifsInfos[i].ChangeLetter = "";
                        Common.Instance.cifsInfos[i].SetChangeLetter = false;
                    }
                }
            }catch (Exception ex)
            {
                // An exception stops the loop, so entries after the failing one keep their pending
                // letters.
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }            
            GartaNo.Util.CyraVan.Trace2("Leave");
        }


        private void ChangeDriveLetter_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).ChangeMountDriveLetter();
        }

        private void ChangeWrapupDriveLetter_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).ChangeWrapupDriveLetter();
        }

        private void HistoryRefresh_BtnClick(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).HistoryListRefresh();
        }

        private void HistoryToggleBtn_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).HistoryListToggleBtn_Click();
        }
    }
}
