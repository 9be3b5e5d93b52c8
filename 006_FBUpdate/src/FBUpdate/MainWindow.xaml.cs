using System.Windows;

namespace FBUpdate
{
    /// <summary>
    /// The progress window; its DataContext is the run's UpdateModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
