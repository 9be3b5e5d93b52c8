/*
 * User control code-behind whose constructor only loads the layout defined in its markup, through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Box.View
{
    /// <summary>
    /// EWBMRegView.xaml 的相互作用逻辑
    /// </summary>
    public partial class EWBMRegView : UserControl
    {
        public EWBMRegView()
        {
            InitializeComponent();
        }
    }
}
