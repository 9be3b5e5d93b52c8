/*
 * User control whose code-behind only loads its markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Box.View
{
    public partial class UserInfoView : UserControl
    {
        public UserInfoView()
        {
            InitializeComponent();
        }
    }
}
