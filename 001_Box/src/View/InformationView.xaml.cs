/*
 * Tabbed information window that can be dragged from anywhere. The caller sets SelectedTab before
 * the window loads; on load, the window registers itself on Common.Instance.InformationWindow and
 * opens that tab.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Box.View
{
    /// <summary>
    /// InformationView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InformationView : Window
    {
        /// <summary>
        /// Index of the tab to open, read once in Window_Loaded; 0 opens the first tab.
        /// </summary>
        public int SelectedTab = 0;
        public InformationView()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Common.Instance.InformationWindow = this;
            InfoTabCtrl.SelectedIndex = SelectedTab;
        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }
    }
}
