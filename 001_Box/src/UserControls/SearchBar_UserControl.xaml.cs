/*
 * Code-behind for a WPF search bar user control; apart from loading its XAML in the constructor,
 * everything about it lives in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Box.Model;
namespace Box.UserControls
{
    /// <summary>
    /// SearchBar_UserControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SearchBar_UserControl : UserControl
    {
        public SearchBar_UserControl()
        {
            InitializeComponent();
        }
    }
}
