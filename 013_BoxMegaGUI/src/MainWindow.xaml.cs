using System.Windows;
using System.Windows.Input;
using BoxMegaGUI.Windows;

namespace BoxMegaGUI
{
    /// <summary>
    /// Hosts the screen of Engine.MainViewState and the folder-manager popup; quitting goes
    /// through the view model's CmdExitApp.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void ProductInfo_Click(object sender, RoutedEventArgs e)
        {
            Common.Engine.MegaInfoWindow = new ProductInformationWindow { Owner = this };
            Common.Engine.MegaInfoWindow.ShowDialog();
        }
    }
}
