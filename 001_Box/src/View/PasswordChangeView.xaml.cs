/*
 * Code-behind for a password-change user control whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Box.ViewModel;

namespace Box.View
{
    /// <summary>
    /// PasswordChangeView.xaml
    /// </summary>
    public partial class PasswordChangeView : UserControl
    {
        #region 建構、解構式
        public PasswordChangeView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
