using System.Windows;
using BoxMegaGUI.ViewModel;

namespace BoxMegaGUI.Windows
{
    /// <summary>
    /// Lists the running programs to pick an allowed app from; the watcher runs while it is open.
    /// </summary>
    public partial class ProcessSelectedWindow : Window
    {
        public ProcessSelectedWindow()
        {
            InitializeComponent();
            ProcessSelectedWindowViewModel vm = new ProcessSelectedWindowViewModel();
            DataContext = vm;
            Loaded += (s, e) => vm.Start();
            Closed += (s, e) => vm.Stop();
        }
    }
}
