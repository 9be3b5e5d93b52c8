/*
 * Code-behind for a password-only admin check. It toggles the hint's visibility on focus changes
 * and keeps the AdminVerifyPasswordViewModel's PWD in step with the password box.
 */
using BoxMegaGUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class AdminVerifyPasswordView : UserControl
    {
        public AdminVerifyPasswordView()
        {
            InitializeComponent();
        }

        private void Input_Password_GotFocus(object sender, RoutedEventArgs e)
        {
            InputPasswordHint.Visibility = Visibility.Collapsed;
        }

        private void Input_Password_LostFocus(object sender, RoutedEventArgs e)
        {
            // The hint reappears only when the box is left empty.
            if (string.IsNullOrEmpty(InputPassword.Password.ToString()))
            {
                InputPasswordHint.Visibility = Visibility.Visible;
            }
        }

        private void Input_Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // A value containing a space is replaced by the last accepted PWD. Otherwise the new
            // value becomes PWD.
            AdminVerifyPasswordViewModel viewModel = this.DataContext as AdminVerifyPasswordViewModel;
            string str = InputPassword.Password;
            if (str.Contains(" "))
            {
                InputPassword.Password = viewModel.PWD;
            }
            else
                viewModel.PWD = InputPassword.Password;
        }
    }
}
