/*
 * Runs the sign-in window: on load it fills in a remembered user ID from the registry, shows
 * whether a device address is already known, and closes any running LiveUpdateWin processes. The
 * autoAddress field is the shared mode switch: the check box handlers and SetManualConnect set it,
 * and OnLoad and OnLogin read it. In manual mode OnLogin first tests the typed IP on port 10080
 * and stores it, then logs in on a background task. The numeric result then picks an error message
 * or, on 1, the hand-off to ReadyWindow.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using GrpClient;
using static BoxMini.Common;

namespace BoxMini
{
    public partial class LoginWindow
    {
        /// <summary>
        /// True while the device comes from device search; false means the typed IP is tested and
        /// saved before login.
        /// </summary>
        bool autoAddress = true;

        public LoginWindow()
        {
            InitializeComponent();

            this.titleBar.MouseLeftButtonDown += (o, e) =>
            {
                this.DragMove();
            };
        }

        /// <summary>
        /// Sets the field before ticking the check box, and shows the IP grid directly, so manual
        /// mode holds without any check box event. If this runs before OnLoad, OnLoad gives focus
        /// to the IP box.
        /// </summary>
        public void SetManualConnect()
        {
            autoAddress = false;
            AutoAddressCheckBox.IsChecked = true;
            AutoAddressCheckBox.UpdateLayout();
            Grid_IPAddress.Visibility = Visibility.Visible;
            SelectedDevicesBtn_Visibility.Visibility = Visibility.Collapsed;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Any running LiveUpdateWin processes are closed before the form is set up.
            KillLiveUpdateWin();

            bool saveID = false;
            // The ID is prefilled only when SaveID is exactly "true", the string SaveUserID_Click
            // writes, and the stored UserID is non-empty.
            if (Common.RegReadValue("Software\\EldaDex\\FilingBox Team", "SaveID").Equals("true"))
            {
                string id = Common.RegReadValue("Software\\EldaDex\\FilingBox Team", "UserID");

                if (!string.IsNullOrEmpty(id))
                {
                    this.ID.Text = id;
                    saveID = true;
                }
            }

            // An empty IP or a port of 0 counts as no known device, so the label says no server
            // was found.
            if (Common.Instance.DeviceIP.IsEmpty() || Common.Instance.ServicePort == 0)
            {
                ConnectingDevice.Text = Common.GetString("NotFoundServer");
                SearchDeviceBtn.Text = Common.GetString("ConnectFilingBoxMini");
            }
            else
            {
                ConnectingDevice.Text = string.Format(Common.GetString("LoginDevice"), Common.Instance.DeviceName);
                SearchDeviceBtn.Text = Common.GetString("ConnectOtherDevices");
            }

            ConnectingDevice.ToolTip = ConnectingDevice.Text;

            //이전 아이디 저장여부
            if (autoAddress)
            {
                // With a remembered ID, its hint is hidden and the caret goes to the password.
                // Manual mode always starts in the IP box.
                if (saveID)
                {
                    this.SaveUserID.IsChecked = true;
                    this.IDHint.Visibility = Visibility.Collapsed;
                    this.Password.Focus();
                }
                else
                    this.ID.Focus();
            }
            else
                this.IP.Focus();

            Common.BringToFront(Process.GetCurrentProcess().MainWindowHandle);
            this.Activate();
        }

        public void KillLiveUpdateWin()
        {
            // Every process with this name is killed except the current one, so a process that
            // itself runs under that name does not end itself.
            Process[] processCollection = Process.GetProcessesByName("LiveUpdateWin");
            foreach (Process p in processCollection)
            {
                if (p.Id != Process.GetCurrentProcess().Id)
                {
                    p.Kill();
                    GartaNo.Util.CyraVan.Debug("KillLiveUpdateWin() Process kill : LiveUpdateWin.exe [pid " + p.Id.ToString() + "]");
                }
            }
        }

        private void OnPassword(object sender, KeyEventArgs e)
        {
            // Enter in the password box logs in. OnLogin ignores its sender and arguments, so
            // passing nulls is harmless.
            if (e.Key == Key.Return)
                OnLogin(null, null);
        }

        private void OnLogin(object sender, RoutedEventArgs e)
        {
            // Shows the loading overlay. Each failure path below hides it again before showing its
            // message.
            LoadingControl.Visibility = Visibility.Visible;

            // 수동 로그인.
            if (autoAddress == false)
            {
                var ip = IP.Text;

                // Runs synchronously on the UI thread with the fixed port 10080. The reply is JSON
                // whose result field must equal the string "true".
                dynamic result = JObject.Parse(BridgeWrapper.BoxApplianceTestConnection(ip, 10080u));

                if (result.result == "true")
                {
                    Common.Instance.DeviceName = (string)result.server_name;
                    Common.Instance.DeviceIP = ip;
                    Common.Instance.ServicePort = 10080;

                    // Saves the tested address and port under the current user's key.
                    var regDB = new cutie.RegDB(Microsoft.Win32.Registry.CurrentUser, "Software\\EldaDex\\FilingBox Team", true);
                    regDB["DeviceIP"] = Common.Instance.DeviceIP;
                    regDB["ServicePort"] = Common.Instance.ServicePort;
                    regDB.Close();

                    // Aims the selected cloud server at the same address and port that just passed
                    // the test.
                    Common.Instance.CloudServerManager.SelectServer.Address = Common.Instance.DeviceIP;
                    Common.Instance.CloudServerManager.SelectServer.Port = Common.Instance.ServicePort;
                }
                else
                {
                    LoadingControl.Visibility = Visibility.Collapsed;
                    Common.Instance.ShowMessageBox(this, "", Common.GetString("Error_ServerIp"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }
            }

            // The field values are read here on the UI thread, because the continuation below runs
            // on a thread-pool thread and must not touch controls.
            var id = ID.Text;
            var pwd = Password.Password;

            Task.Delay(10).ContinueWith(ni =>
            {
                // Login returns a code. 1 is success; 2, 3, 4 and 5 each show their own message;
                // any other value falls to the last branch. Every UI change goes through RunUI.
                int result = Common.Login(id, pwd, "1.3");

                if (result == 2)
                {
                    Common.RunUI(() =>
                    {
                        LoadingControl.Visibility = Visibility.Collapsed;
                        Common.Instance.ShowMessageBox(this, "", Common.GetString("IDPassword"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    });

                }
                else if (result == 3)
                {
                    Common.RunUI(() =>
                    {
                        LoadingControl.Visibility = Visibility.Collapsed;
                        // This branch shows a fixed text instead of a string looked up with
                        // GetString.
                        Common.Instance.ShowMessageBox(this, "", "연결할 수 있는 드라이브가 없습니다.", ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    });
                }
                else if (result == 4)
                {
                    Common.RunUI(() =>
                    {
                        LoadingControl.Visibility = Visibility.Collapsed;
                        Common.Instance.ShowMessageBox(this, "", Common.GetString("Error_ServerIp"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    });
                }
                else if (result == 5)
                {
                    Common.RunUI(() =>
                    {
                        LoadingControl.Visibility = Visibility.Collapsed;
                        Common.Instance.ShowMessageBox(this, "", Common.GetString("SelectServer"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    });
                }
                else if (result == 1)
                {
                    Common.RunUI(() =>
                    {
                        // Looks for the entry whose User_id equals the logged-in UserID. The first
                        // match sets UserName; with no match or a null reply, UserName keeps its
                        // old value.
                        string usersInfo = BridgeWrapper.BoxApplianceUsersInfo();

                        if (usersInfo != null)
                        {
                            var userinfos = new UsersData();
                            userinfos = JsonConvert.DeserializeObject<UsersData>(usersInfo);
                            for (int i = 0; i < userinfos.Users.Count; i++)
                            {
                                if ((Common.Instance.UserID).Equals(userinfos.Users[i].User_id))
                                {
                                    Common.Instance.UserName = userinfos.Users[i].Name;
                                    break;
                                }
                            }
                        }

                        // The login window is hidden by minimising it, making it transparent and
                        // dropping it from the taskbar, rather than closed.
                        this.WindowState = WindowState.Minimized;
                        this.Opacity = 0;
                        this.ShowInTaskbar = false;

                        LoadingControl.Visibility = Visibility.Collapsed;

                        var window = new ReadyWindow();
                        window.Show();

                        // The base window is closed after ReadyWindow is shown.
                        Common.BaseWindow.Close();

                        // With an invalid product key the user is told first. An admin then has
                        // the admin setup window closed and SeedKeyWindow opened modally through a
                        // further RunUI call.
                        if (Common.Instance.ValidProductKey == false)
                        {
                            Common.Instance.InvalidProductkeyMessage(this);

                            if (Common.Instance.IsAdmin)
                            {
                                Common.RunUI(() =>
                                {
                                    Common.Instance.AdminSetupWindow?.Close();

                                    var seedKeyWindow = new SeedKeyWindow();
                                    seedKeyWindow.ShowDialog();
                                });
                            }
                        }

                        // Starts the update download window when a newer version was flagged.
                        if (Common.Instance.LiveUpdateNewVerFlag)
                        {
                            Common.Instance.LiveUpdateDownloadWindow();
                        }
                    });
                }
                else
                {
                    // Reached for 0, negative numbers and any code above 5.
                    Common.RunUI(() =>
                    {
                        LoadingControl.Visibility = Visibility.Collapsed;
                        Common.Instance.ShowMessageBox(this, "", Common.GetString("IDPasswordInvalid"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    });
                }
            });
        }

        private void OnTitlebarClose(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with exit code 0, not only this window.
            Environment.Exit(0);
        }

        private void OnMinimize(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;

        }
        private void OnPasswordGotFocus(object sender, RoutedEventArgs e)
        {
            this.PasswordHint.Visibility = Visibility.Collapsed;
        }

        private void OnPasswordLostFocus(object sender, RoutedEventArgs e)
        {
            // The hint comes back only if the box is still empty when focus leaves; IDHint and
            // IPHint follow the same rule.
            if (this.Password.Password.IsEmpty())
                this.PasswordHint.Visibility = Visibility.Visible;
        }

        private void OnIDGetFocus(object sender, RoutedEventArgs e)
        {
            this.IDHint.Visibility = Visibility.Collapsed;
        }

        private void OnIDLostFocus(object sender, RoutedEventArgs e)
        {
            if (this.ID.Text.IsEmpty())
                this.IDHint.Visibility = Visibility.Visible;
        }

        private void OnSelectDevice(object sender, MouseButtonEventArgs e)
        {
            // The login window closes first. LoginFlag is then set before the device search opens
            // as a modal dialog.
            this.Close();

            Common.Instance.LoginFlag = true;

            var window = new SearchDeviceWindow();

            window.ShowDialog();
        }

        private void OnIPGetFocus(object sender, RoutedEventArgs e)
        {
            this.IPHint.Visibility = Visibility.Collapsed;
        }

        private void OnIPLostFocus(object sender, RoutedEventArgs e)
        {
            if (this.IP.Text.IsEmpty())
                this.IPHint.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Despite its name, this handler switches to manual entry. It shows the IP grid and hides
        /// the device-selection button, and UnAutoAddress does the reverse.
        /// </summary>
        private void AutoAddress(object sender, RoutedEventArgs e)
        {
            autoAddress = false;
            Grid_IPAddress.Visibility = Visibility.Visible;
            SelectedDevicesBtn_Visibility.Visibility = Visibility.Collapsed;
        }

        private void UnAutoAddress(object sender, RoutedEventArgs e)
        {
            autoAddress = true;
            Grid_IPAddress.Visibility = Visibility.Collapsed;
            SelectedDevicesBtn_Visibility.Visibility = Visibility.Visible;
        }

        private void SaveUserID_Click(object sender, RoutedEventArgs e)
        {
            // Only the flag is stored here, as "true" or "false"; the ID itself is not written.
            // Registry errors are logged and not rethrown.
            try
            {
                if (SaveUserID.IsChecked == true)
                {
                    Common.RegSetValue("Software\\EldaDex\\FilingBox Team", "SaveID", "true");
                }
                else
                {
                    Common.RegSetValue("Software\\EldaDex\\FilingBox Team", "SaveID", "false");
                }
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
        }

        private void MiniInfo_Click(object sender, RoutedEventArgs e)
        {
            // Opens the stored web link via Process.Start.
            Process.Start(Common.Instance.WebLink_mini);
        }
    }
}
