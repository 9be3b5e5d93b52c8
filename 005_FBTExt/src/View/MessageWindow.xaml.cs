using FBTExt.ViewModel;
using System.Windows;

namespace FBTExt.View
{
    /// <summary>
    /// MessageWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow()
        {
            InitializeComponent();

            // This title bar is named titleBar, unlike the TitleBar used in the other windows.
            this.titleBar.MouseLeftButtonDown += delegate { this.DragMove(); };
        }
    }
}
