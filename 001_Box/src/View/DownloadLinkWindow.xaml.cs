/*
 * Window code-behind whose one added behavior moves the window with DragMove when the left mouse
 * button is pressed on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Box.View
{
    public partial class DownloadLinkWindow : Window
    {
        public DownloadLinkWindow()
        {
            this.InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
