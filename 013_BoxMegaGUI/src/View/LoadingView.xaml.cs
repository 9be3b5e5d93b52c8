using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// LoadingView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoadingView : UserControl
    {
        public LoadingView()
        {
            // This code-behind only loads the XAML; layout and bindings live in the markup.
            InitializeComponent();
        }
    }
}
