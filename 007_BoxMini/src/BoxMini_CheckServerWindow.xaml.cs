/*
 * A window that lists the machine's local addresses. Loading hides the address label and starts a
 * worker thread that asks the bridge for the addresses as JSON, joins them, and shows them through
 * Common.RunUI. Closing clears the shared window reference in Common, and the close button exits
 * the application.
 */
using System;
using System.Windows;
using System.Threading;
using System.Windows.Media.Animation;
using GrpClient;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;

namespace BoxMini
{
    /// <summary>
    /// Interaction logic for CheckServerWindow.xaml
    /// </summary>
    public partial class CheckServerWindow : Window
    {
        public CheckServerWindow()
        {
            InitializeComponent();

            // Pressing the left button on the title bar lets the user drag the window.
            titleBar.MouseLeftButtonDown += delegate {
                DragMove();
            };
        }

        private void Titlebar_CloseBtn(Object sender, RoutedEventArgs e)
        {
            Common.ExitApplication(true, false);
        }

        void OnClosed(object sender, EventArgs e)
        {
            // Clears the shared reference so the rest of the app no longer treats this window as
            // open.
            Common.CurrentCheckServerWindow = null;
        }

        void OnMinimize(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        void OnLoad(object sender, RoutedEventArgs e)
        {
            // The label stays hidden unless the lookup returns a non-empty string.
            LocalIP_Label.Visibility = Visibility.Hidden;

            GetLocalAddress();
        }

        public void GetLocalAddress()
        {
            // The bridge call runs off the UI thread, so the window is not blocked while it waits.
            Thread thread = new Thread(() =>
            {
                string strAddresses = BridgeWrapper.BoxApplianceGetLocalAddresses();

                string temp = "";

                if (!strAddresses.IsEmpty())
                {
                    dynamic jsonData = JObject.Parse(strAddresses);

                    for (int i = 0; i < jsonData.addresses.Count; i++)
                    {
                        // The last address gets no trailing separator, so addresses "a" and "b"
                        // give "a, b".
                        if (i == jsonData.addresses.Count - 1)
                        {
                            temp += jsonData.addresses[i].address;
                        }
                        else
                        {
                            temp += string.Format("{0}, ", jsonData.addresses[i].address);
                        }
                    }

                    // The label can only be changed on the UI thread, so the update is handed to
                    // it.
                    Common.RunUI(() => {
                        Console.WriteLine(string.Format("###### {0}", temp));
                        LocalIP_Label.Text = temp;
                        LocalIP_Label.Visibility = Visibility.Visible;
                    });
                }
            });

            thread.Start();
        }
    }
}
