/*
 * Starts the connection check when shown, then closes itself after 2.5 seconds. The delay's
 * continuation does not run on the UI thread, so Close goes through Common.RunUI.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;

namespace BoxMini
{
	public partial class ReadyWindow : Window
	{
        public ReadyWindow()
        {
            InitializeComponent();
        }


        private void OnLoad(object sender, RoutedEventArgs e)
        {
            Common.StartCheckConnection();

			Task.Delay(2500).ContinueWith((o) => {
				Common.RunUI(
					() => { Close(); }
				);
			});
		}

		private void OnTitlebarClose(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
