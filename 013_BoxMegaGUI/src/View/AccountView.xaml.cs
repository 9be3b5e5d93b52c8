/*
 * Code-behind for an account form with two password boxes. It hides each box's hint when the box
 * gains focus and brings the hint back only if the box is left empty. Each accepted password is
 * copied into the AccountViewModel held in DataContext as Pwd or Confirm_Pwd. Those view model
 * values also serve as the fallback when input is rejected.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class AccountView : UserControl
    {
        public AccountView()
        {
            InitializeComponent();
        }

        private void Input_Password_GotFocus(object sender, RoutedEventArgs e)
        {
            PWD_Hint.Visibility = Visibility.Collapsed;
        }

        private void Input_Password_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Input_Password.Password.ToString()))
                PWD_Hint.Visibility = Visibility.Visible;
        }

        private void Confirm_Password_GotFocus(object sender, RoutedEventArgs e)
        {
            ConfiremPWD_Hint.Visibility = Visibility.Collapsed;
        }

        private void Confirm_Password_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Confirm_Password.Password.ToString()))
                ConfiremPWD_Hint.Visibility = Visibility.Visible;
        }

        private void Input_Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Expects DataContext to be an AccountViewModel, or the as cast gives null. Any input
            // containing a space is undone by writing back the last accepted Pwd. For example,
            // with Pwd "abc", typing a space gives "abc " and the box is reset to "abc". Setting
            // Password raises this event again, which then stores the unchanged value.
            AccountViewModel viewModel = this.DataContext as AccountViewModel;
            string str = Input_Password.Password;
            if (str.Contains(" "))
            {
                Input_Password.Password = viewModel.Pwd;
            }
            else
                viewModel.Pwd = Input_Password.Password;
        }

        private void Confirm_Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same space rule for the confirmation box, rolling back to Confirm_Pwd.
            AccountViewModel viewModel = this.DataContext as AccountViewModel;
            string str = Confirm_Password.Password;
            if (str.Contains(" "))
            {
                Confirm_Password.Password = viewModel.Confirm_Pwd;
            }
            else
                viewModel.Confirm_Pwd = Confirm_Password.Password;
        }
    }
}
