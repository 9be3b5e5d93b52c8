/*
 * Plain message window whose title bar, once the markup is loaded, drags the window with the
 * mouse.
 */
using System.Windows;

namespace Box.View
{
    public partial class MessageWindow : Window
    {

        public MessageWindow()
        {
            InitializeComponent();
            titleBar.MouseLeftButtonDown += (o, e) => this.DragMove();
        }

    }
}
