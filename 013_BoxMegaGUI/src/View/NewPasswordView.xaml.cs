/*
 * Code-behind for a form with a one-time code box and two password boxes, each copied by hand into
 * the NewPasswordViewModel held in DataContext. PasswordBox.Password is not a bindable property,
 * so each PasswordChanged handler does the copying. If the new text contains a space, the handler
 * writes the model's last stored value back into the box; otherwise it copies the box text into
 * the model. Focus handlers hide or show a hint overlay, and Enter in the code box runs the
 * model's verify action.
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
    /// NewPasswordView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NewPasswordView : UserControl
    {
        public NewPasswordView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The model property holds the last accepted value, so typing "12 3" after "12" puts "12"
        /// back into the box. Writing the box raises this event again, and that pass copies the
        /// restored value to the model.
        /// </summary>
        private void Input_OTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            NewPasswordViewModel model = DataContext as NewPasswordViewModel;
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
        /// Passes the code box itself as the argument. Any other key does nothing.
        /// </summary>
        private void Input_OTP_KeyDown(object sender, KeyEventArgs e)
        {
            NewPasswordViewModel model = DataContext as NewPasswordViewModel;
            if (e.Key == Key.Return)
            {
                model.BtnClick_Verify(sender);
            }
        }

        private void Input_OTP_GotFocus(object sender, RoutedEventArgs e)
        {
            InputOTPHint.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The hint comes back only when the box is left empty; a filled box keeps its text visible
        /// without the overlay.
        /// </summary>
        private void Input_OTP_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(InputOTP.Password.ToString()))
            {
                InputOTPHint.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same space rule as the code box, with the accepted text kept in PWD.
        /// </summary>
        private void Input_PW_PasswordChanged(object sender, RoutedEventArgs e)
        {
            NewPasswordViewModel model = DataContext as NewPasswordViewModel;
            string temp = InputPW.Password;
            if (temp.Contains(" "))
            {
                InputPW.Password = model.PWD;
            }
            else
            {
                model.PWD = InputPW.Password;
            }
        }

        private void Input_PW_GotFocus(object sender, RoutedEventArgs e)
        {
            InputPWHint.Visibility = Visibility.Collapsed;
        }

        private void Input_PW_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(InputPW.Password.ToString()))
            {
                InputPWHint.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Confirmation box, kept in PWD2 under the same space rule.
        /// </summary>
        private void Input_PW2_PasswordChanged(object sender, RoutedEventArgs e)
        {
            NewPasswordViewModel model = DataContext as NewPasswordViewModel;
            string temp = InputPW2.Password;
            if (temp.Contains(" "))
            {
                InputPW2.Password = model.PWD2;
            }
            else
            {
                model.PWD2 = InputPW2.Password;
            }
        }

        private void Input_PW2_GotFocus(object sender, RoutedEventArgs e)
        {
            InputPW2Hint.Visibility = Visibility.Collapsed;
        }

        private void Input_PW2_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(InputPW2.Password.ToString()))
            {
                InputPW2Hint.Visibility = Visibility.Visible;
            }
        }
    }
}
