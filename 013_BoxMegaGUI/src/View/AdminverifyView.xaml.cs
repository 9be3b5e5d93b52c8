/*
 * Code-behind for an admin check using a password and an OTP. It manages both hints on focus
 * changes and mirrors space-free input into the AdminverifyViewModel's PWD and OTP.
 */
using BoxMegaGUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class AdminverifyView : UserControl
    {
        public AdminverifyView()
        {
            InitializeComponent();
        }

        private void Input_Password_GotFocus(object sender, RoutedEventArgs e)
        {
            InputPasswordHint.Visibility = Visibility.Collapsed;
        }

        private void Input_Password_LostFocus(object sender, RoutedEventArgs e)
        {
            // Bringing the hint back only for an empty box keeps it from covering typed
            // characters.
            if (string.IsNullOrEmpty(InputPassword.Password.ToString()))
            {
                InputPasswordHint.Visibility = Visibility.Visible;
            }
        }

        private void Input_Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Expects DataContext to be an AdminverifyViewModel. A space anywhere in the input
            // reverts the box to the last accepted PWD. Setting Password fires this handler again,
            // which then writes that same value back.
            AdminverifyViewModel viewModel = this.DataContext as AdminverifyViewModel;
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
            // The OTP hint returns only if the box is empty.
            if (string.IsNullOrEmpty(InputOTP.Password.ToString()))
            {
                InputOTPHint.Visibility = Visibility.Visible;
            }
        }

        private void Input_OTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // OTP input containing a space is reverted to the stored OTP.
            AdminverifyViewModel viewModel = this.DataContext as AdminverifyViewModel;
            string str = InputOTP.Password;
            if (str.Contains(" "))
            {
                InputOTP.Password = viewModel.OTP;
            }
            else
                viewModel.OTP = InputOTP.Password;
        }
    }
}
