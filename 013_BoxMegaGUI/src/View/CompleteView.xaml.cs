
/*
 * Code-behind for a completion screen that moves keyboard focus to its button once loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class CompleteView : UserControl
    {
        public CompleteView()
        {
            InitializeComponent();
        }

        #region User Events

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            btn.Focus();
        }
        #endregion
    }
}
