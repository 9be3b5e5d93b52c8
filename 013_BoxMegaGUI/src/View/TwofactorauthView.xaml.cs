/*
 * Code-behind for a form with a one-time code box, a password box and a confirmation box, each
 * mirrored by hand into the TwofactorauthVeiwModel found in DataContext. Every PasswordChanged
 * handler follows one rule. Text containing a space is replaced by the model's stored value (TOTP,
 * PWD or PWD2), and any other text is copied into that property. Each box has a hint overlay that
 * disappears on focus and returns only when the box loses focus while empty. Enter in the code box
 * triggers the model's BtnClick_Verify.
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
    /// TwofactorauthVeiw.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TwofactorauthVeiw : UserControl
    {
        public TwofactorauthVeiw()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Example: with TOTP "48" stored, typing a space gives "48 ", and the box is reset to
        /// "48". The reset raises this event again, which copies "48" back to the model.
        /// </summary>
        private void Input_OTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            TwofactorauthVeiwModel model = DataContext as TwofactorauthVeiwModel;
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
        /// The code box is passed as the argument. Other keys leave the model untouched.
        /// </summary>
        private void Input_OTP_KeyDown(object sender, KeyEventArgs e)
        {
            TwofactorauthVeiwModel model = DataContext as TwofactorauthVeiwModel;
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

        /// <summary>
        /// The password box follows the same space rule, stored in PWD.
        /// </summary>
        private void Input_PW_PasswordChanged(object sender, RoutedEventArgs e)
        {
            TwofactorauthVeiwModel model = DataContext as TwofactorauthVeiwModel;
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
        /// The confirmation box is kept in PWD2, separate from PWD.
        /// </summary>
        private void Input_PW2_PasswordChanged(object sender, RoutedEventArgs e)
        {
            TwofactorauthVeiwModel model = DataContext as TwofactorauthVeiwModel;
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
