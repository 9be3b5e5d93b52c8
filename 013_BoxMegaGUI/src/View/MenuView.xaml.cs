/*
 * Code-behind for the menu view, which initializes the shared tab menu engine each time the
 * control's Loaded event fires.
 */
using System.Windows;
using System.Windows.Controls;
using GartaNo.Util;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// MenuView.xaml 비하인드 코드입니다.
    /// </summary>
    public partial class MenuView : UserControl
    {
        public MenuView()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Common.Engine.TabMenu.Init();
        }
    }
}
