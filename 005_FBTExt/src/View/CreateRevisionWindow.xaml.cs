/*
 * Loads the window's XAML and lets the user move the window by holding the left mouse button on
 * TitleBar.
 */
using FBTExt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace FBTExt.View
{
    /// <summary>
    /// CreateRevisionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CreateRevisionWindow : Window
    {
        public CreateRevisionWindow()
        {
            InitializeComponent();

            this.TitleBar.MouseLeftButtonDown += delegate { this.DragMove(); };
        }
    }
}
