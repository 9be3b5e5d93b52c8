/*
 * Offers three ways out after a failed search: search again through
 * Common.BaseWindow.UserInteraction, open LoginWindow in manual-connect mode, or shut the whole
 * application down.
 */
using System.Windows;
using System.Windows.Controls;

namespace BoxMini
{
	public partial class SeekErrorWindow : Window
	{
		public SeekErrorWindow()
		{
			InitializeComponent();
		}

		private void OnSearchAgain(object sender, RoutedEventArgs e)
		{
			Close();
			Common.BaseWindow.UserInteraction();
		}

		private void OnManualConnection(object sender, RoutedEventArgs e)
		{
			Close();

			LoginWindow login = new LoginWindow();
			login.SetManualConnect();
			login.Show();
			login.Activate();
		}
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			Application.Current.Shutdown();
		}
	}
}
