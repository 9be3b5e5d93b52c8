using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BoxMegaGUI.Controls
{
    /// <summary>
    /// CustomButtonControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomButtonControl : UserControl
    {
        /// <summary>
        /// All content comes from the XAML.
        /// </summary>
        public CustomButtonControl()
        {
            InitializeComponent();
        }
    }
}
