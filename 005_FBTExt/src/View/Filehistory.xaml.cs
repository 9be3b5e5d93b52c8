/*
 * Loads the history window's XAML and lets the user move the window by holding the left mouse
 * button on TitleBar.
 */
using FBTExt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace FBTExt.View
{
    /// <summary>
    /// FilehistoryWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FilehistoryWindow : Window
    {
        public FilehistoryWindow()
        {
            InitializeComponent();

            this.TitleBar.MouseLeftButtonDown += delegate { this.DragMove(); };
        }
    }
}
