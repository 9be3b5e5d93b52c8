/*
 * A WPF dialog that changes a password, either the signed-in user's own or, when an admin opens
 * it, another user account's. Callers set the mode and the target account through SetInfo after
 * construction. OKBtn_Click runs its checks in order and stops at the first failure with a message
 * box. It then calls BridgeWrapper, and the window closes only when that call returns zero. The
 * focus handlers show or hide a hint overlay on each password box.
 */
using GrpClient;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BoxMini
{
    /// <summary>
    /// PasswordWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PasswordWindow : Window
    {
        /// <summary>
        /// False means user mode. It stays false unless SetInfo sets it.
        /// </summary>
        public bool ChangeByAdmin = false;
        public string UserID      = string.Empty;
        public string UserName    = string.Empty;
        public PasswordWindow()
        {
            this.InitializeComponent();
            
            // Pressing the left mouse button on the custom title bar lets the user drag the
            // window.
            titleBar.MouseLeftButtonDown += (o, e) =>
            {
                DragMove();
            };
        }
        public void SetInfo(bool admin, string ID, string name)
        {
            // Admin mode hides the current-password grid, and OKBtn_Click then skips the
            // current-password checks.
            if (admin)
                UserPasswordGrid.Visibility = Visibility.Hidden;
            ChangeByAdmin = admin;
            // ID and name are sent only on the admin path, through BoxApplianceSetUserInfo.
            UserID = ID;
            UserName = name;
        }

        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        private void Titlebar_CloseBtn(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void NewPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            NewPasswordHint.Visibility = Visibility.Hidden;
        }

        private void NewPasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The hint comes back only when the box is left empty, so one typed character keeps it
            // hidden.
            if(NewPasswordBox.Password.Length < 1)
            {
                NewPasswordHint.Visibility = Visibility.Visible;
            }
        }

        private void ConfirmPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ConfirmPasswordHint.Visibility = Visibility.Hidden;
        }

        private void ConfirmPasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ConfirmPasswordBox.Password.Length < 1)
            {
                ConfirmPasswordHint.Visibility = Visibility.Visible;
            }
        }

        private void ConfirmPasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter checks the confirmation match before calling OKBtn_Click. OKBtn_Click ignores
            // its null sender and arguments and repeats all checks.
            if(e.Key == Key.Return)
            {
                if (!NewPasswordBox.Password.Equals(ConfirmPasswordBox.Password))
                {
                    Common.Instance.ShowMessageBox(this, "", Common.GetString("Incorrect_password"),
                        ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }

                OKBtn_Click(null, null);
            }
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!ChangeByAdmin)
            {
                // This check and the next apply only to a user changing their own password.
                if (string.IsNullOrEmpty(UserPasswordBox.Password))
                {
                    Common.Instance.ShowMessageBox(this, "", Common.GetString("InputPassword"),
                        ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }

                // string.Equals is an ordinal comparison, so the typed password must match the one
                // held in Common.Instance exactly, including case.
                if (!UserPasswordBox.Password.Equals(Common.Instance.UserPassword))
                {
                    Common.Instance.ShowMessageBox(this, "", Common.GetString("ConfirmPassword"),
                        ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }
            }

            string strValidate = string.Empty;
            // The policy check runs before the empty checks. An empty new password therefore shows
            // whatever message the validator returns if it rejects it.
            if(!Common.Instance.ValidatePassword(NewPasswordBox.Password, out strValidate))
            {
                Common.Instance.ShowMessageBox(this, "", strValidate, ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            if (string.IsNullOrEmpty(NewPasswordBox.Password))
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("Empty_password"),
                    ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            if (string.IsNullOrEmpty(ConfirmPasswordBox.Password))
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("EmptyConfirmPassword"), 
                    ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            // This runs again here because the OK button can be clicked without the Enter key
            // path.
            if (!NewPasswordBox.Password.Equals(ConfirmPasswordBox.Password))
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("Incorrect_password"),
                    ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            int nResult;
            // The admin path sends the target ID and name with the new password. The user path
            // sends only the new password.
            if(ChangeByAdmin)
                nResult = BridgeWrapper.BoxApplianceSetUserInfo(UserID, UserName, NewPasswordBox.Password);
            else
                nResult = BridgeWrapper.BoxApplianceChangePassword(NewPasswordBox.Password);

            // Zero means success. Any other code is inserted into the failure text, so a result of
            // 5 shows "5", and the window stays open for a retry.
            if (nResult == 0)
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("PasswordChanged"), 
                    ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                this.Close();
            }
            else
            {
                Common.Instance.ShowMessageBox(this, "", string.Format(Common.GetString("FailPasswordChanged"), 
                    nResult.ToString()), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UserPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            UserPasswordHint.Visibility = Visibility.Hidden;
        }

        private void UserPasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // This mirrors the other LostFocus handlers and restores the hint only for an empty
            // box.
            if (UserPasswordBox.Password.Length < 1)
            {
                UserPasswordHint.Visibility = Visibility.Visible;
            }
        }
    }
}
