/*
 * Code-behind for the revision form with a command text box, a password box and an OTP box. The
 * two PasswordBoxes feed RevisionPWD and RevisionOTP on the view model and reject any text with a
 * space by restoring the last accepted value. Each hint hides on focus and reappears when its box
 * is left empty. The shared key handler sends Return to BtnClick_Input and, on Escape, clears the
 * fields before calling BtnClick_Clean.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BoxMegaGUI.ViewModel;
using GartaNo.Util;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// RevisionManagerView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RevisionManagerView : UserControl
    {
        public RevisionManagerView()
        {
            CyraVan.Trace("Enter");
            InitializeComponent();
            CyraVan.Trace("Leave");
        }

        private void Input_RevisionPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            this.InputPasswordHint.Visibility = Visibility.Hidden;
        }

        private void Input_RevisionPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.InputRevisionPassword.Password.ToString()))
            { this.InputPasswordHint.Visibility = Visibility.Visible; }
        }
        private void Input_RevisionPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            RevisionManagerViewModel vm = this.DataContext as RevisionManagerViewModel;

            string s = InputRevisionPassword.Password;

            // 스페이스바 입력 방지. ( Bullet 한국어 IME 문제)
            if (s.Contains(" "))
            {
                // Restoring the stored value raises PasswordChanged again without a space, so
                // RevisionPWD keeps its previous value.
                InputRevisionPassword.Password = vm.RevisionPWD;
            }
            else
                vm.RevisionPWD = InputRevisionPassword.Password;
        }

        private void Input_RevisionOTP_GotFocus(object sender, RoutedEventArgs e)
        {
            this.InputOTPHint.Visibility = Visibility.Hidden;
        }

        private void Input_RevisionOTP_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.InputRevisionOTP.Password.ToString()))
            { this.InputOTPHint.Visibility = Visibility.Visible; }
        }
        private void Input_RevisionOTP_PasswordChanged(object sender, RoutedEventArgs e)
        {
            RevisionManagerViewModel vm = this.DataContext as RevisionManagerViewModel;

            string s = InputRevisionOTP.Password;

            // 스페이스바 입력 방지. ( Bullet 한국어 IME 문제)
            if (s.Contains(" "))
            {
                // The same restore logic applies to the OTP box, keyed on RevisionOTP.
                InputRevisionOTP.Password = vm.RevisionOTP;
            }
            else
                vm.RevisionOTP = InputRevisionOTP.Password;
        }

        private void Input_Revision_KeyDown(object sender, KeyEventArgs e)
        {
            RevisionManagerViewModel vm = this.DataContext as RevisionManagerViewModel;

            if (e.Key == Key.Return)
            {
                // The control that raised the key is passed on as the sender.
                vm.BtnClick_Input(sender);
            }
            else if (e.Key == Key.Escape)
            {
                // The boxes are emptied before BtnClick_Clean runs. Clearing the PasswordBoxes
                // also raises their PasswordChanged handlers, so RevisionPWD and RevisionOTP
                // become empty too.
                RevisionCommand.Text = "";
                InputRevisionOTP.Password = "";
                InputRevisionPassword.Password = "";
                vm.BtnClick_Clean(sender);
            }
        }
    }
}
