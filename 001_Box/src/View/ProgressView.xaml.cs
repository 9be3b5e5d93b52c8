/*
 * Draggable progress window that, once loaded, places itself at the primary screen's bottom-right
 * corner and hands its Progress_ViewModel's Data a reference to itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Box.View
{
    public partial class ProgressView : Window
    {
        public ProgressView()
        {
            InitializeComponent();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // For example, a 1920x1080 screen and a 300x120 window give Left 1620 and Top 960.
            this.Left = SystemParameters.PrimaryScreenWidth - this.Width;
            this.Top = SystemParameters.PrimaryScreenHeight - this.Height;
            ((ViewModel.Progress_ViewModel)DataContext).Data.win = this;

        }
    }
}
