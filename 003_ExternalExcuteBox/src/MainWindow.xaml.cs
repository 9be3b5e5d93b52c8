using System.Windows;
using GartaNo.Util;

namespace ExternalExcuteBox
{
    /// <summary>
    /// Invisible start window. With /L (Box's periodic run) it asks Box to shut down when Info.xml
    /// sets request_count_shutdown, and goes on to the sign-in only with restart_passnicslogin.
    /// The sign-in is TemporaryUseWindow: OK starts Box with the entered ID, Cancel for temporary use.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2();
            if (Common.Instance.Check_PassNICSLogin)
            {
                if (Common.Instance.RequestShutdown)
                {
                    SocketHelper socketHelper = new SocketHelper();
                    if (socketHelper.connectsoket())
                    {
                        socketHelper.createListener(string.Format("{{\"request_type\":\"{0}\"}}", Common.ExternalExecuteBox));
                        socketHelper.DisConnectSocket();
                    }
                }

                if (!Common.Instance.Restart_PassNICSLogin)
                {
                    Close();
                    return;
                }
            }

            TemporaryUseWindow window = new TemporaryUseWindow();
            window.bResult = true;
            window.ShowDialog();
            Close();
        }
    }
}
