using System.Windows.Controls;
using BoxMegaGUI.ViewModel;
using System.Windows.Input;
using System.Windows;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
        }
        public bool doLogin = false;

        
        private void Input_Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            LoginViewModel vm = this.DataContext as LoginViewModel;

            string s = InputPassword.Password;

            // 스페이스바 입력 방지. ( Bullet 한국어 IME 문제)
            if (s.Contains(" "))
            {
                // Reverts to the last space-free value in the view model. The reassignment raises
                // this handler again, which stores the same value.
                InputPassword.Password = vm.LoginPassword;
            }
            else
                vm.LoginPassword = InputPassword.Password;
        }

        private void Input_Password_KeyDown(object sender, KeyEventArgs e)
        {
            LoginViewModel vm = this.DataContext as LoginViewModel;

            if (e.Key == Key.Return)
            {
                // Enter submits like the button, which passes its window (DoLogin owns its
                // message boxes by it).
                vm.DoLogin(Window.GetWindow(this));
            }
        }

        private void Input_Password_GotFocus(object sender, RoutedEventArgs e)
        {
            this.InputPasswordHint.Visibility = Visibility.Hidden;
        }

        private void Input_Password_LostFocus(object sender, RoutedEventArgs e)
        {
            if(string.IsNullOrEmpty(this.InputPassword.Password.ToString()))
            { this.InputPasswordHint.Visibility = Visibility.Visible; }
        }

        /// <summary>
        /// Button Preview Event 탑재
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Marks that a click was released over the button. Only after that does leaving the
            // button clear the password.
            this.doLogin = true;
        }

        /// <summary>
        /// Button Preview 마우스 이탈 Event 탑재
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeaveButton(object sender, RoutedEventArgs e)
        {
            if (this.doLogin == true)
            {
                // Clearing raises PasswordChanged, which sets LoginPassword to an empty string.
                // The flag is reset so that later hovers leave the box alone.
                InputPassword.Password = "";
                this.doLogin = false;
            }
        }

        private void InputID_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void InputPasswordHint_TextChanged(object sender, TextChangedEventArgs e)
        {
   
        }
    }
}
