/*
 * Code-behind for a window that edits a user's name: the caller passes the user ID through SetInfo
 * into the view model, while key filtering and a per-character check keep unwanted input out of
 * the name box and a hint label shows only while the box is empty and unfocused.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BoxMini.ViewModel;

namespace BoxMini.View
{
    /// <summary>
    ///     ChangeUserNameView.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeUserNameView : Window
    {
        public ChangeUserNameView()
        {
            InitializeComponent();
        }

        public void SetInfo(string ID)
        {
            // The cast throws if DataContext is another type, so the XAML must set a
            // ChangeUserNameViewModel first.
            var vm = (ChangeUserNameViewModel) DataContext;
            vm.UserId = ID;
        }

        private void User_NameBox_GetFocus(object sender, RoutedEventArgs e)
        {
            User_NameHint.Visibility = Visibility.Hidden;
        }

        private void User_NameBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (User_NameBox.Text.Length < 1)
            {
                User_NameHint.Visibility = Visibility.Visible;
            }
        }

        private void UserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            var selectionStart = User_NameBox.SelectionStart;
            // A caret at 0 has no character before it to check.
            if (selectionStart == 0)
            {
                return;
            }
            if (!Common.Instance.CheckInputChar_Sub(User_NameBox.Text, selectionStart))
            {
                // Drops the character just before the caret and moves the caret back, e.g. caret 3
                // in "ab#" gives "ab" with caret 2.
                User_NameBox.Text = User_NameBox.Text.Remove(selectionStart - 1, 1);
                User_NameBox.SelectionStart = selectionStart - 1;
                Common.Instance.ShowMessageBox(this, Common.GetString("MainTitle"), Common.GetString("InputNotAllow"),
                    MessageViewModel.ButtonType.TYPE_OK);
            }
        }

        private void InputTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key;
            // Lets through digits, letters, numpad digits, editing and navigation keys (End
            // through Down), Tab, Space and IME composition, so text typed through an IME still
            // reaches TextChanged.
            if ((Key.D0 <= key && key <= Key.Z) || (Key.NumPad0 <= key && key <= Key.NumPad9) ||
                (key == Key.Back) || (Key.End <= key && key <= Key.Down) || (key == Key.Delete) ||
                (key == Key.Tab) || (key == Key.Space) || (key == Key.ImeProcessed))
            {
                e.Handled = false;
            }
            else
            {
                // Marking the key handled stops it reaching the text box.
                e.Handled = true;
            }
        }
    }
}
