using System.Windows;
using BoxMegaGUI.ViewModel;

namespace BoxMegaGUI
{
    /// <summary>
    /// Builds the engine on the UI thread, then shows the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Common.Init();
            MainWindow = new MainWindow { DataContext = new MainViewModel() };
            MainWindow.Show();
        }
    }
}
