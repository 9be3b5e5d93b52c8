/*
 * Code-behind for MegaInfoView; the constructor only builds the components defined in its XAML.
 */
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// MegaInfoView.xaml 비하인드 코드입니다.
    /// </summary>
    public partial class MegaInfoView : UserControl
    {
        public MegaInfoView()
        {
            InitializeComponent();
        }
    }
}
