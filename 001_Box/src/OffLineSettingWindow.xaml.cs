/*
 * Code-behind for a borderless settings window whose title bar drags it and whose close control
 * hides and then closes it. A password typed into the PasswordBox is copied into the
 * OffLineSettingWindowViewModel held in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GartaNo.Util;
using System.Windows.Interop;
using System.Drawing.Imaging;
using Box;
using Box.Model;
using Newtonsoft.Json;
using System.Windows.Media.Animation;

namespace Box
{
    public partial class OffLineSettingWindow : Window
    {
        public OffLineSettingWindow()
        {
            InitializeComponent();

            // Dragging anywhere on titleBar moves the whole window.
            titleBar.MouseLeftButtonDown += (o, e) => DragMove();
        }

        private void CloseAgentLogin(object sender, MouseButtonEventArgs e)
        {
            {
                Hide();
                Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// PasswordBox.Password cannot be data-bound, so each edit is pushed by hand. This throws
        /// if DataContext is not an OffLineSettingWindowViewModel.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender != null)
                ((OffLineSettingWindowViewModel)this.DataContext).OffLinePassword = (sender as PasswordBox).Password;
        }
    }

}
