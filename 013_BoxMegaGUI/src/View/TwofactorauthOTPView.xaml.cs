/*
 * Code-behind that mirrors one one-time code PasswordBox into the TOTP property of the
 * TwofactorauthOTPViewModel in DataContext. An edit containing a space is rolled back to the
 * model's last value, and any other edit is copied to the model. The hint overlay is hidden while
 * the box has focus and reappears only if the box is left empty.
 */
using System;
using BoxMegaGUI.ViewModel;
using System.Windows.Controls;
using System.Windows;
using BoxMegaGUI.Model;
using System.Windows.Input;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// TwofactorauthOTPView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TwofactorauthOTPView : UserControl
    {
        public TwofactorauthOTPView()
        {
            InitializeComponent();
        }

        private void Input_OTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            TwofactorauthOTPViewModel model = DataContext as TwofactorauthOTPViewModel;
            string temp = InputOTP.Password;
            if (temp.Contains(" "))
            {
                InputOTP.Password = model.TOTP;
            }
            else
            {
                model.TOTP = InputOTP.Password;
            }
        }

        /// <summary>
        /// Enter here calls the model's Verify method, passing the code box as the argument. Other
        /// keys are ignored.
        /// </summary>
        private void Input_OTP_KeyDown(object sender, KeyEventArgs e)
        {
            TwofactorauthOTPViewModel model = DataContext as TwofactorauthOTPViewModel;
            if (e.Key == Key.Return)
            {
                model.Verify(sender);
            }
        }

        private void Input_OTP_GotFocus(object sender, RoutedEventArgs e)
        {
            InputOTPHint.Visibility = Visibility.Collapsed;
        }

        private void Input_OTP_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(InputOTP.Password.ToString()))
            {
                InputOTPHint.Visibility = Visibility.Visible;
            }
        }
    }
}
