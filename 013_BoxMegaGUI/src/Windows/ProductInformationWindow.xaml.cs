using System.Windows;

namespace BoxMegaGUI.Windows
{
    /// <summary>
    /// Product name, module versions and copyright; the view model closes it as Engine.MegaInfoWindow.
    /// </summary>
    public partial class ProductInformationWindow : Window
    {
        public ProductInformationWindow()
        {
            InitializeComponent();
        }
    }
}
