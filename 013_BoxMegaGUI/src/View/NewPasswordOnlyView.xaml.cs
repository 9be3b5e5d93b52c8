/*
 * Code-behind for a two-field new-password form. Each PasswordBox pushes its text into the view
 * model's PWD or PWD2 and refuses any text containing a space by restoring the last accepted
 * value. Each box hides its hint while focused and shows the hint again on leaving only if the box
 * is empty.
 */
using System.Windows;
using System.Windows.Controls;
using BoxMegaGUI.ViewModel;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// NewPasswordOnlyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NewPasswordOnlyView : UserControl
    {
        public NewPasswordOnlyView()
        {
            InitializeComponent();
        }

        private void Input_PW_PasswordChanged(object sender, RoutedEventArgs e)
        {
            NewPasswordOnlyViewModel vm = this.DataContext as NewPasswordOnlyViewModel;

            string s = InputPW.Password;

            // 스페이스바 입력 방지. ( Bullet 한국어 IME 문제)
            if (s.Contains(" "))
            {
                // Writing back the stored value raises PasswordChanged again, and that pass has no
                // space, so it stores the same value and stops.
                InputPW.Password = vm.PWD;
            }
            else
                vm.PWD = InputPW.Password;
        }

        private void Input_PW_GotFocus(object sender, RoutedEventArgs e)
        {
            this.InputPWHint.Visibility = Visibility.Hidden;
        }

        private void Input_PW_LostFocus(object sender, RoutedEventArgs e)
        {
            // The hint comes back only when the box is left empty; any text keeps it hidden.
            if (string.IsNullOrEmpty(this.InputPW.Password.ToString()))
            { this.InputPWHint.Visibility = Visibility.Visible; }
        }

        private void Input_PW2_PasswordChanged(object sender, RoutedEventArgs e)
        {
            NewPasswordOnlyViewModel vm = this.DataContext as NewPasswordOnlyViewModel;

            string s = InputPW2.Password;

            // 스페이스바 입력 방지. ( Bullet 한국어 IME 문제)
            if (s.Contains(" "))
            {
                // The same rule applies to the confirmation box with PWD2: typing a, b, space, c
                // leaves both the box and PWD2 at "abc".
                InputPW2.Password = vm.PWD2;
            }
            else
                vm.PWD2 = InputPW2.Password;
        }

        private void Input_PW2_GotFocus(object sender, RoutedEventArgs e)
        {
            this.InputPW2Hint.Visibility = Visibility.Hidden;
        }

        private void Input_PW2_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.InputPW2.Password.ToString()))
            { this.InputPW2Hint.Visibility = Visibility.Visible; }
        }
    }
}
