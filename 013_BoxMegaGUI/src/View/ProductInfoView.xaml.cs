using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// ProductInfoView.xaml 비하인드 코드입니다.
    /// </summary>
    public partial class ProductInfoView : UserControl
    {
        public ProductInfoView()
        {
            // This code-behind only loads the XAML; layout and bindings live in the markup.
            InitializeComponent();
        }
    }
}
