/*
 * Code-behind for the administrator setup window. On load it registers itself in the shared
 * Common.Instance. When storage is mounted it fills the device name and auto-unlock period from
 * Common and BridgeWrapper, and it disables the licensed options when the product key is invalid
 * or expired. Focus handlers toggle placeholder hints, and key filters and TextChanged handlers
 * reject disallowed characters. Edits reach the DataContext through dynamic property sets, so the
 * view model must expose ChangeDeviceName, bChangeUnloickPeriod, AdminPassword and
 * ConfirmPassword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.Windows.Media.Animation;
using BoxMini.ViewModel;
using GartaNo.Util;
using GrpClient;

namespace BoxMini
{
    /// <summary>
    /// AdminSetupWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AdminSetupWindow : Window
    {
        /// <summary>
        /// Set to true by the first OnContentRendered, so anything placed after its guard runs only
        /// once per window.
        /// </summary>
        bool bShown = false;

        /// <summary>
        /// The text the size box would hold after the pending keystroke, or its current text when
        /// that keystroke is refused.
        /// </summary>
        public string TextString { get; set; }
        /// <summary>
        /// Set to true at the start of each PrivateFolderSize_PreviewTextInput and back to false
        /// only when that handler throws.
        /// </summary>
        public bool InputText { get; set; }

        public AdminSetupWindow()
        {
            InitializeComponent();
            // DragMove needs the left button held down, which is why it is called from
            // MouseLeftButtonDown on the custom title bar.
            this.titleBar.MouseLeftButtonDown += (o, e) => this.DragMove();
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Lets other code reach this window through Common; Window_Closed sets it back to
            // null.
            Common.Instance.AdminSetupWindow = this;

            // Starts with the loading overlay hidden and its storyboard stopped.
            LoadingCtrl(false);
            cbxFakeFileMode.IsChecked = Common.Instance.checkFakeFileMode;

            Common.BringToFront(Process.GetCurrentProcess().MainWindowHandle);

            // The device name and unlock period are only read while storage is mounted; otherwise
            // their boxes stay empty and the device name hint stays visible.
            if (Common.Instance.IsMounted)
            {
                DeviceNameHint.Visibility = Visibility.Hidden;
                DeviceName.Text = Common.Instance.DeviceName;

                // The value cached here is the baseline that OnKeyUp_UnlockPeriod compares typed
                // text against to decide whether the period changed.
                Common.Instance.nUnlockPeriod = BridgeWrapper.GetUnlockPeriod();
                AutoUnlockPeriodDay.Text = Common.Instance.nUnlockPeriod.ToString();


            }

            // An invalid or expired license turns off fake-file mode and locks the users, period
            // and update controls.
            if (!Common.Instance.ValidProductKey || Common.Instance.isLicenseExpiredKey)
            {
                cbxFakeFileMode.IsEnabled = false;
                cbxFakeFileMode.IsChecked = false;
                btnSetupUsers.IsEnabled = false;
                AutoUnlockPeriodDay.IsEnabled = false;
                btnLiveUpdateUpload.IsEnabled = false;

                // IsChecked was just forced to false, so the bridge receives "False" for fake-file
                // mode and true for the fused manual access mode.
                if (Common.Instance.SetAdministrator)
                {
                    DeviceName.IsEnabled = false;
                    BridgeWrapper.UpdateFileFakeMode(cbxFakeFileMode.IsChecked.ToString());
                    BridgeWrapper.BoxApplianceSetManualAccessModeFused(!(bool)cbxFakeFileMode.IsChecked);
                }
            }

            Activate();
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            if (bShown)
                return;
            bShown = true;
        }

        private void OnIDGetFocus(object sender, RoutedEventArgs e)
        {
            IDHint.Visibility = Visibility.Hidden;
        }

        private void OnIDLostFocus(object sender, RoutedEventArgs e)
        {
            if (AdminID.Text.IsEmpty())
            {
                IDHint.Visibility = Visibility.Visible;
            }
        }

        private void OnNameGetFocus(object sender, RoutedEventArgs e)
        {
            NameHint.Visibility = Visibility.Hidden;
        }

        private void OnNameLostFocus(object sender, RoutedEventArgs e)
        {
            if (AdminName.Text.IsEmpty())
            {
                NameHint.Visibility = Visibility.Visible;
            }
        }

        private void OnPasswordGotFocus(object sender, RoutedEventArgs e)
        {
            PasswordHint.Visibility = Visibility.Hidden;
        }

        private void OnPasswordLostFocus(object sender, RoutedEventArgs e)
        {
            if (Password.Password.IsEmpty())
            {
                PasswordHint.Visibility = Visibility.Visible;
            }
        }

        private void OnPasswordConfirmGotFocus(object sender, RoutedEventArgs e)
        {
            PasswordConfirmHint.Visibility = Visibility.Hidden;
        }

        private void OnPasswordConfirmLostFocus(object sender, RoutedEventArgs e)
        {
            if (PasswordConfirm.Password.Length < 1)
            {
                PasswordConfirmHint.Visibility = Visibility.Visible;
            }
        }

        private void OnDeviceNameGetFocus(object sender, RoutedEventArgs e)
        {
            DeviceNameHint.Visibility = Visibility.Hidden;
        }

        private void OnDeviceNameLostFocus(object sender, RoutedEventArgs e)
        {
            if (DeviceName.Text.Length < 1)
            {
                DeviceNameHint.Visibility = Visibility.Visible;
            }
        }

     

        /// <summary>
        /// Marks the device name as changed only when it differs from the stored name. With "Box1"
        /// stored, typing "Box12" sets ChangeDeviceName true and switches the brush; deleting back
        /// to "Box1" sets it false and restores the first brush.
        /// </summary>
        private void OnKeyUp_DeviceName(object sender, KeyEventArgs e)
        {
            if (Common.Instance.IsMounted)
            {
                if (Common.Instance.DeviceName == DeviceName.Text)
                {
                    (DataContext as dynamic).ChangeDeviceName = false;
                    DeviceName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc"));
                    return;
                }
                (DataContext as dynamic).ChangeDeviceName = true;
                DeviceName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e8ac6c"));
            }
        }
        
        
        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so each change is
        /// copied into the view model by hand.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
                (DataContext as dynamic).AdminPassword = (sender as PasswordBox).Password;
        }

        private void ConfirmPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
                (DataContext as dynamic).ConfirmPassword = (sender as PasswordBox).Password;
        }

        /// <summary>
        /// Drops the Common reference so nothing reaches a closed window, then hides the overlay.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Common.Instance.AdminSetupWindow = null;
            LoadingCtrl(false);
        }

        /// <summary>
        /// Shows or hides the overlay and starts or stops the "LoadingImg" storyboard, with the
        /// work handed to Common.RunUI. An empty Text shows the localized "PreparingStorage"
        /// string.
        /// </summary>
        public void LoadingCtrl(bool Show, string Text = "")
        {
            Common.RunUI(() =>
            {
                if (Show)
                {
                    this.Comment_Text.Text = (Text == "") ? Common.GetString("PreparingStorage") : Text;
                    this.LoadingControl.Visibility = Visibility.Visible;
                    Storyboard sb = this.FindResource("LoadingImg") as Storyboard;
                    sb.Begin();
                }
                else
                {
                    this.LoadingControl.Visibility = Visibility.Hidden;
                    Storyboard sb = this.FindResource("LoadingImg") as Storyboard;
                    sb.Stop();
                }
            });
        }

        /// <summary>
        /// Lets through keys D1 to Z in Key enum order, which covers D1 to D9 and A to Z but not
        /// D0. It also lets through NumPad0 to NumPad9, Backspace, End, Home, the arrows, Tab and
        /// Delete. Every other key is marked handled so the box never sees it.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            if ((Key.D1 <= key && key <= Key.Z) || (Key.NumPad0 <= key && key <= Key.NumPad9) ||
                key == Key.Back || (Key.End <= key && key <= Key.Down) || key == Key.Tab || key == Key.Delete)
            {
                e.Handled = false;
            }
            else
                e.Handled = true;
        }

        /// <summary>
        /// The same filter as OnPreviewKeyDown, but it also allows D0 and Space.
        /// </summary>
        private void OnPreviewKeyDown_Sub(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            if ((Key.D0 <= key && key <= Key.Z) || (Key.NumPad0 <= key && key <= Key.NumPad9) ||
                key == Key.Back || (Key.End <= key && key <= Key.Down) || key == Key.Tab || key == Key.Delete || key == Key.Space)
            {
                e.Handled = false;
            }
            else
                e.Handled = true;
        }

        /// <summary>
        /// Allows D1 to Z, the number pad, editing keys and Space, plus ImeProcessed so that
        /// keystrokes taken by an input method editor during composition are not swallowed.
        /// </summary>
        private void OnPreviewKeyDown_Name(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            if ((Key.D1 <= key && key <= Key.Z) || (Key.NumPad0 <= key && key <= Key.NumPad9) ||
                key == Key.Back || (Key.End <= key && key <= Key.Down) || key == Key.Tab || key == Key.Delete || key == Key.Space || 
                key == Key.ImeProcessed)
            {
                e.Handled = false;
            }
            else
                e.Handled = true;
        }

        /// <summary>
        /// Checks only the character just before the caret. If CheckInputChar_Sub refuses it, that
        /// one character is removed and the caret is put back. For example, "ab#" with the caret at
        /// 3 becomes "ab" with the caret at 2. Position 0 means there is nothing before the caret
        /// to check.
        /// </summary>
        private void DeviceName_TextChanged(object sender, TextChangedEventArgs e)
        {
            int position = DeviceName.SelectionStart;

            if (position == 0)
            {
                return;
            }

            if (!Common.Instance.CheckInputChar_Sub(DeviceName.Text, position))
            {
                // Assigning Text raises TextChanged again, so this handler runs once more on the
                // shortened text.
                DeviceName.Text = DeviceName.Text.Remove(position - 1, 1);
                DeviceName.SelectionStart = position - 1;

                Common.Instance.ShowMessageBox(this,
                Common.GetString("MainTitle"),
                Common.GetString("InputNotAllow"),
                MessageViewModel.ButtonType.TYPE_OK);

                return;
            }
        }

        /// <summary>
        /// The same caret-based rejection as DeviceName_TextChanged, using the CheckInputChar_Sub
        /// rule set.
        /// </summary>
        private void AdminName_TextChanged(object sender, TextChangedEventArgs e)
        {
            int position = AdminName.SelectionStart;

            if(position == 0)
            {
                return;
            }

            if (!Common.Instance.CheckInputChar_Sub(AdminName.Text, position))
            {
                AdminName.Text = AdminName.Text.Remove(position - 1, 1);
                AdminName.SelectionStart = position - 1;

                Common.Instance.ShowMessageBox(this,
                Common.GetString("MainTitle"),
                Common.GetString("InputNotAllow"),
                MessageViewModel.ButtonType.TYPE_OK);

                return;
            }
 
         }

        /// <summary>
        /// Like the name handlers, but it validates with CheckInputChar rather than
        /// CheckInputChar_Sub.
        /// </summary>
        private void ID_TextChanged(object sender, TextChangedEventArgs e)
        {
            int position = AdminID.SelectionStart;

            if (position == 0)
            {
                return;
            }

            if (!Common.Instance.CheckInputChar(AdminID.Text,
                position))
            {
                AdminID.Text = AdminID.Text.Remove(position - 1, 1);
                AdminID.SelectionStart = position - 1;

                Common.Instance.ShowMessageBox(this,
                Common.GetString("MainTitle"),
                Common.GetString("InputNotAllow"),
                MessageViewModel.ButtonType.TYPE_OK);

                return;
            }
        }

        /// <summary>
        /// Only the first character of the composed text is examined. A digit is appended to the
        /// end of the current text, whatever the caret position, and the result is parsed. For
        /// example, "100" plus "5" gives 1005, which is over 1000, so TextString falls back to
        /// "100" and the limit message is shown. A non-digit shows the numbers-only message.
        /// </summary>
        private void PrivateFolderSize_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            InputText = true;

            char text = e.Text.ToCharArray().First();
            bool isNumber = char.IsNumber(text);
            TextBox txtbox = sender as TextBox;
            try
            {
                if (isNumber)
                {
                    TextString = string.Format("{0}{1}", txtbox.Text.ToString(), text.ToString());
                    // char.IsNumber also accepts non-ASCII numeric characters, and a long digit
                    // string overflows int; either case makes Parse throw into the catch below.
                    int size = int.Parse(TextString);
                    if (1000 < size)
                    {
                        TextString = txtbox.Text;

                        Common.Instance.ShowMessageBox(this,
                        Common.GetString("MainTitle"),
                        Common.GetString("InputlimitSize"),
                        MessageViewModel.ButtonType.TYPE_OK);
                    }
                }
                else
                {
                    TextString = txtbox.Text;
                    Common.Instance.ShowMessageBox(this,
                    Common.GetString("MainTitle"),
                    Common.GetString("InputAllowNumber"),
                    MessageViewModel.ButtonType.TYPE_OK);
                }

            }
            catch (Exception ex)
            {
                // Reports the failure through InputText and passes the exception text to
                // CyraVan.Exception.
                InputText = false;
                CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Works like OnKeyUp_DeviceName for the period. With 30 stored, typing 45 sets
        /// bChangeUnloickPeriod true and switches the brush, and typing 30 again clears it. Empty
        /// or unparsable text leaves the flag untouched.
        /// </summary>
        private void OnKeyUp_UnlockPeriod(object sender, KeyEventArgs e)
        {
            if (Common.Instance.IsMounted)
            {
                if (AutoUnlockPeriodDay.Text.IsEmpty())
                    return;

                int nUnlockPeriod;
                if (!int.TryParse(AutoUnlockPeriodDay.Text, out nUnlockPeriod))
                    return;

                // TryParse has already succeeded just above, so this Parse cannot throw.
                if (Common.Instance.nUnlockPeriod == int.Parse(AutoUnlockPeriodDay.Text))
                {
                    (DataContext as dynamic).bChangeUnloickPeriod = false;
                    AutoUnlockPeriodDay.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc"));
                    return;
                }
                (DataContext as dynamic).bChangeUnloickPeriod = true;
                AutoUnlockPeriodDay.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e8ac6c"));
            }
        }


        private void OnUnlockPeriodPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            // Only 0 to 9 on either key row can be typed, plus editing keys and Space. Any text
            // that does not parse is cleared in OnUnlockPeriodTextChanged.
            if ((Key.D0 <= key && key <= Key.D9) || (Key.NumPad0 <= key && key <= Key.NumPad9) ||
                key == Key.Back || (Key.End <= key && key <= Key.Down) || key == Key.Tab || key == Key.Delete || key == Key.Space )
            {
                e.Handled = false;
            }
            else
                e.Handled = true;
        }

        /// <summary>
        /// Any text that is not a valid int empties the box. This covers "3 0" with a typed space
        /// and an overflowing value such as "99999999999".
        /// </summary>
        private void OnUnlockPeriodTextChanged(object sender, TextChangedEventArgs e)
        {
            int nUnlockPeriod;
            if(!int.TryParse(AutoUnlockPeriodDay.Text, out nUnlockPeriod))
            {
                AutoUnlockPeriodDay.Text = "";
                return;
            }

        }
    }
}
