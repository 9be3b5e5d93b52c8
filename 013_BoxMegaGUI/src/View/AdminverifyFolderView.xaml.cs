/*
 * Code-behind for an admin check that asks for both a password and an OTP. Each box hides its hint
 * on focus and shows it again on leaving if empty. Space-free input is copied into the
 * AdminverifyFolderViewModel's PWD or OTP, while input with a space is reverted to the stored
 * value.
 */
using BoxMegaGUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class AdminverifyFolderView : UserControl
    {
        public AdminverifyFolderView()
        {
            InitializeComponent();
        }

        private void Input_Password_GotFocus(object sender, RoutedEventArgs e)
        {
            InputPasswordHint.Visibility = Visibility.Collapsed;
        }

        private void Input_Password_LostFocus(object sender, RoutedEventArgs e)
        {
            // The hint is shown again only when nothing was typed.
            if (string.IsNullOrEmpty(InputPassword.Password.ToString()))
            {
                InputPasswordHint.Visibility = Visibility.Visible;
            }
        }

        private void Input_Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Expects an AdminverifyFolderViewModel in DataContext. With PWD "x1", typing "x1 "
            // resets the box to "x1". The reset re-raises this event, which then stores "x1"
            // again.
            AdminverifyFolderViewModel viewModel = this.DataContext as AdminverifyFolderViewModel;
            string str = InputPassword.Password;
            if (str.Contains(" "))
            {
                InputPassword.Password = viewModel.PWD;
            }
            else
                viewModel.PWD = InputPassword.Password;
        }

        private void Input_OTP_GotFocus(object sender, RoutedEventArgs e)
        {
            InputOTPHint.Visibility = Visibility.Collapsed;
        }

        private void Input_OTP_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same empty check for the OTP hint.
            if (string.IsNullOrEmpty(InputOTP.Password.ToString()))
            {
                InputOTPHint.Visibility = Visibility.Visible;
            }
        }

        private void Input_OTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The OTP box follows the same space rule, with OTP as the rollback value.
            AdminverifyFolderViewModel viewModel = this.DataContext as AdminverifyFolderViewModel;
            string str = InputOTP.Password;
            if (str.Contains(" "))
            {
                InputOTP.Password = viewModel.OTP;
            }
            else
                viewModel.OTP = InputOTP.Password;
        }

        private void InputPasswordHint_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
