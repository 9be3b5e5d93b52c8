/*
 * Window code-behind that adds only one behavior: DragMove moves the window while the left mouse
 * button is held down.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Box.View
{
    public partial class NoticeLockFileView : Window
    {
        public NoticeLockFileView()
        {
            this.InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
