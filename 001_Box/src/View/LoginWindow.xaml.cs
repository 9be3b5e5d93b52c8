/*
 * Code-behind for the login window. It publishes itself in Common.Login_Window, starts the loading
 * animation and lets the title bar drag the window. On load it may hide itself per the UI theme,
 * then focuses the ID box. Public helpers move focus, copy the ID text into the Login_ViewModel,
 * start its login and toggle the animation.
 */
using System.Windows;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Box.ViewModel;
using System.Windows.Media.Animation;
using System;

namespace Box.View
{
    /// <summary>
    /// LoginWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginWindow : Window
    {

        public LoginWindow()
        {
            // Assigned before InitializeComponent, so the static reference exists while the markup
            // is still loading.
            Common.Login_Window = this;
            InitializeComponent();
            AniLoading(true);

            titleBar.MouseLeftButtonDown += (o, e) => this.DragMove();
            // A null OverrideCursor gives cursor control back to individual elements, undoing any
            // application-wide override.
            Mouse.OverrideCursor = null;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {

            // During a logout the window always stays visible. Otherwise the theme's HideWindow
            // flag can start it hidden.
            if (Common.Instance.IsLogout)
            {

            }
            else
            {
                if (Common.Instance.UIThema.HideWindow)
                    Visibility = Visibility.Hidden;
            }

            IDTextbox_Focus();
        }

        public void Passwordbox_Focus()
        {
            InputPassword.Focus();
        }
        public void IDTextbox_Focus()
        {
            Input_IDTextBox.Focusable = true;
            Keyboard.Focus(Input_IDTextBox);
            // A zero-length selection at the text length puts the caret after any existing ID
            // instead of selecting it.
            Input_IDTextBox.Select(Input_IDTextBox.Text.Length, 0);
        }

        public void IDText_Text()
        {
            ((Login_ViewModel)this.DataContext).Input_ID = Input_IDTextBox.Text;
        }

        public void DoLogin()
        {
            ((Login_ViewModel)this.DataContext).DoLogin(null);
        }
        public void AniLoading(Boolean show)
        {
            if (AniBorder == null) return;

            if (show)
            {
                ((Storyboard)FindResource("LoadingImg")).Begin();
                AniBorder.Visibility = Visibility.Visible;
            }
            else
            {
                AniBorder.Visibility = Visibility.Collapsed;
                ((Storyboard)FindResource("LoadingImg")).Stop();
            }
        }
    }
}
