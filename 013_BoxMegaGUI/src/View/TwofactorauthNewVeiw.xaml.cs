/*
 * Code-behind that keeps one one-time code PasswordBox in step with the TOTP property of the
 * TwofactorauthNewVeiwModel in DataContext. An edit containing a space is undone by writing the
 * model's last value back into the box, and any other edit is copied to the model. Enter calls the
 * model's BtnClick_Verify with the box as argument. A hint overlay is hidden on focus and shown
 * again when focus leaves an empty box.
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
    /// TwofactorauthNewVeiw.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TwofactorauthNewVeiw : UserControl
    {
        public TwofactorauthNewVeiw()
        {
            InitializeComponent();
        }

        private void Input_OTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            TwofactorauthNewVeiwModel model = DataContext as TwofactorauthNewVeiwModel;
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

        private void Input_OTP_KeyDown(object sender, KeyEventArgs e)
        {
            TwofactorauthNewVeiwModel model = DataContext as TwofactorauthNewVeiwModel;
            if (e.Key == Key.Return)
            {
                model.BtnClick_Verify(sender);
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
