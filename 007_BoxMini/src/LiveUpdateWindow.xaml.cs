/*
 * Shows a live-update prompt: confirming starts the download through Common.Instance, swaps the
 * prompt for an animated loading view and hides the window, while cancelling simply closes it.
 */
using GrpClient;
using GartaNo.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace BoxMini
{
    public partial class LiveUpdateWindow : Window
    {
        public LiveUpdateWindow()
        {
            InitializeComponent();
        }

        private void btnLiveUpdate_Click(object sender, RoutedEventArgs e)
        {
            Common.Instance.LiveUpdateDownloadFile();
            LiveUpdateWin.Visibility = Visibility.Collapsed;
            LoadingControl.Visibility = Visibility.Visible;
            ((Storyboard)FindResource("LoadingImg")).Begin();
            // The window is hidden rather than closed, so the window object and its storyboard
            // remain while the download runs.
            this.Visibility = Visibility.Hidden;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
