/*
 * A message window the user can drag by its title bar, whose wait indicator callers show and hide
 * on demand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BoxMini
{
	public partial class MessageWindow : Window
	{
		public MessageWindow()
        {
            InitializeComponent();

            titleBar.MouseLeftButtonDown += (o, e) =>  DragMove();
        }

        public void StartWaitCursor()
        {
            WaitCursor.Visibility = Visibility.Visible;
        }


        public void StopWaitCursor()
        {
            // Hidden rather than Collapsed, so the indicator keeps its layout space.
            WaitCursor.Visibility = Visibility.Hidden;
        }
    }
}
