/*
 * Collects a product key and, unless cloud verification is chosen, a verification address whose
 * last path segment must pass an IP-address check, then verifies the key through Common on a
 * background task. Input errors show a message and return before any shared state changes. On
 * success a completion message is shown and the process exits. On failure the message depends on
 * Common.Instance.LicenseStatus, the key and address are cleared and verification runs again, and
 * if that also gives no valid key the bridge is switched to manual access and expired-key mode.
 */
using GrpClient;
using GartaNo.Util;
using SimpleHttpServer;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using BoxMini.ViewModel;

namespace BoxMini
{
    /// <summary>
    /// SeedKeyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SeedKeyWindow : Window
    {
        /// <summary>
        /// Set true after a successful verification and false after a failed one, both from the
        /// background task started in OnOK.
        /// </summary>
        public bool SetKeySuccess = false;

        public SeedKeyWindow()
        {
            InitializeComponent();

            // Lets the user move the window by dragging the titleBar element.
            titleBar.MouseLeftButtonDown += (o, e) => { DragMove(); };
        }

        private void OnMinimize(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void OnTitlebarClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            ProductKey.Focus();
            Common.BringToFront(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            // LicenseKeyChangeFlag hides the device-connection option and is reset at once, so it
            // affects only this opening.
            if (Common.Instance.LicenseKeyChangeFlag == true)
            {
                ConnectDevice.Visibility = Visibility.Collapsed;
                Common.Instance.LicenseKeyChangeFlag = false;
            }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            string productKey = ProductKey.Text;
            string verifyAddress = VerifyAddress.Text;
            if (productKey.IsEmpty() == true)
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("LicenseKeyInputError"), MessageViewModel.ButtonType.TYPE_OK);
                return;
            }
            // With cloud selected the typed address is ignored and an empty address is passed on.
            if (CloudSelect.IsChecked.Value == true)
            {
                verifyAddress = "";
                GartaNo.Util.CyraVan.Debug($"SeedkeyWindow->OK -> CloudSelect.IsChecked.Value={CloudSelect.IsChecked.Value.ToString()}");
            }
            else
            {
                // A bare scheme prefix counts as empty, because it has no host part to check.
                if (verifyAddress.IsEmpty() == true || verifyAddress.Equals("https://") == true || verifyAddress.Equals("http://") == true)
                {
                    CyraVan.Debug($"SeedkeyWindow->OK -> IsEmpty verifyAddress={verifyAddress}");
                    Common.Instance.ShowMessageBox(this, "", Common.GetString("LicenseKeyAddressError"), MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }
                string checkVerifyAddress = verifyAddress.Substring(verifyAddress.LastIndexOf('/') + 1);
                // A trailing slash would leave an empty last segment, so the search is repeated on
                // the text without it.
                if (verifyAddress.LastIndexOf('/') == verifyAddress.Length - 1)
                {
                    string deleteEndBackspace = verifyAddress.Substring(0, verifyAddress.Length - 1);
                    checkVerifyAddress = deleteEndBackspace.Substring(deleteEndBackspace.LastIndexOf('/') + 1);
                }
                // The address is rejected unless Common.Instance.IsIPAddr accepts the extracted
                // segment.
                if (Common.Instance.IsIPAddr(checkVerifyAddress) == false)
                {
                    CyraVan.Debug($"SeedkeyWindow->OK -> verifyAddress={verifyAddress}");
                    Common.Instance.ShowMessageBox(this, "", Common.GetString("LicenseKeyAddressError"), MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }
            }
            // Verification runs off the UI thread so the loading overlay can appear; the control
            // changes inside go through Common.RunUI.
            Task.Run(() =>
            {
                Common.RunUI(() =>
                {
                    LoadingControl.Visibility = Visibility.Visible;
                });
                try
                {
                    // VerificationProductKey takes no arguments, so the values are placed on
                    // Common.Instance first and the outcome is read back from ValidProductKey and
                    // LicenseStatus.
                    Common.Instance.ProductKey = productKey;
                    Common.Instance.VerifyAddress = verifyAddress;
                    Common.VerificationProductKey();
                    if (Common.Instance.ValidProductKey == true)
                    {
                        SetKeySuccess = true;
                        Common.Instance.ShowMessageBox(null, Common.GetString("Deviceactivated"), Common.GetString("Completed_ProductKey"),
                            MessageViewModel.ButtonType.TYPE_EXIT);

                        // After success the application does not continue: the window closes, the
                        // connection check stops, and after a short pause the whole process ends
                        // with exit code 0.
                        Common.RunUI(() =>
                        {
                            Close();
                            Common.StopCheckConnection();
                            System.Threading.Thread.Sleep(200);
                            Environment.Exit(0);
                        });
                    }
                    else
                    {
                        SetKeySuccess = false;
                        // INVALID and ABUSE get their own messages with an OK button; any other
                        // status gets the generic key error with an exit button.
                        if (Common.Instance.LicenseStatus == "INVALID")
                        {
                            Common.Instance.ShowMessageBox(this, "", Common.GetString("InvalidProductkeyRegisterError"),
                                MessageViewModel.ButtonType.TYPE_OK);
                        }
                        else if (Common.Instance.LicenseStatus == "ABUSE")
                        {
                            Common.Instance.ShowMessageBox(this, "", Common.GetString("AbuseProductkeyRegisterError"),
                                MessageViewModel.ButtonType.TYPE_OK);
                        }
                        else Common.Instance.ShowMessageBox(this, "", Common.GetString("ProductkeyError"),
                            MessageViewModel.ButtonType.TYPE_EXIT);
                        // The rejected key and address are cleared and verification is run again
                        // with empty values; only if that still reports no valid key is the
                        // configuration below applied.
                        Common.Instance.ProductKey = "";
                        Common.Instance.VerifyAddress = "";
                        Common.VerificationProductKey();
                        if (Common.Instance.ValidProductKey == false)
                        {
                            string isFakeFileMode = "false";
                            GartaNo.Util.CyraVan.Debug($"SeedkeyWindow->OK -> cbxFakeFileMode.IsChecked.ToString()={isFakeFileMode}");
                            BridgeWrapper.UpdateFileFakeMode(isFakeFileMode);

                            // Manual access mode is turned on, the expiry date is cleared and the
                            // expired-key flag is passed to the bridge.
                            BridgeWrapper.BoxApplianceSetManualAccessModeFused(true);

                            Common.Instance.LicenseExpiredDate = "";
                            Common.Instance.isLicenseExpiredKey = true;
                            BridgeWrapper.SetExpiredKeyLicense(Common.Instance.isLicenseExpiredKey);
                        }

                        // The overlay is hidden only on the failure path; on success the process
                        // exits instead.
                        Common.RunUI(() =>
                        {
                            LoadingControl.Visibility = Visibility.Collapsed;
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the steps above is logged and the task ends there.
                    CyraVan.Exception(ex.ToString());
                }
            });
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Switches to device search: this window closes, LoginFlag is cleared, and ShowDialog
        /// blocks until the search window closes.
        /// </summary>
        private void OnSelectDevice(object sender, MouseButtonEventArgs e)
        {
            Close();
            Common.Instance.LoginFlag = false;
            SearchDeviceWindow searchDeviceWindow = new SearchDeviceWindow();
            searchDeviceWindow.ShowDialog();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // Runs whenever this window closes, including the Close calls from OnOK, OnCancel and
            // OnSelectDevice.
            Common.Instance.SeedKeyWindowFlag = false;
        }

        private void OnGenerate(object sender, RoutedEventArgs e)
        {
            GenerateProductKeyWindow generateProductKeyWindow = new GenerateProductKeyWindow();
            // Shown modelessly, so this window stays usable alongside it.
            generateProductKeyWindow.Show();
        }

        private void VerifyAddress_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Cloud_Click(object sender, RoutedEventArgs e)
        {
            // Cloud verification needs no address, so the field is hidden; Hidden keeps its layout
            // space.
            VerifyAddress.Visibility = Visibility.Hidden;
        }

        private void Internal_Click(object sender, RoutedEventArgs e)
        {
            // Internal verification shows the address field again for the IP check done in OnOK.
            VerifyAddress.Visibility = Visibility.Visible;
        }
    }
}
