using System.Windows;
using System.Windows.Controls;

namespace BoxMini
{
	/// <summary>
	/// DisconnectAlertWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class DisconnectAlertWindow : Window
	{
		public DisconnectAlertWindow()
		{
			InitializeComponent();
		}

		private void OnLoad(object sender, RoutedEventArgs e)
		{
		}


		/// <summary>
		/// Closes the dialog and shuts the process down once the exit is confirmed (the exit hides
		/// the tray icon).
		/// </summary>
		private void OnOK(object sender, RoutedEventArgs e)
		{
			Close();

            Common.Instance.Shutdown = true; //서버에서 의도적으로 종료하는 것임.
			// The Shutdown flag is set before ExitApplication so the exit is handled as one
			// requested by the server; a cancelled exit clears it again.
			if (!Common.ExitApplication(true, false))
			{
				Common.Instance.Shutdown = false;
			}
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void OnTitlebarClose(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
