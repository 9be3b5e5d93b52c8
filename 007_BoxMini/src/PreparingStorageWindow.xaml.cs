/*
 * Waits out storage preparation. A background thread calls Common.GetGlobalSetup every 500 ms
 * while Common.Instance.PreparingStorage stays true, then on the UI thread closes this window and
 * calls Common.BaseWindow.UserInteraction. Setting StopRequested, by choosing a device or by
 * closing, ends the loop without that hand-off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GartaNo.Util;
using System.Threading;
using System.Windows.Input;

namespace BoxMini
{
	public partial class PreparingStorageWindow : Window
	{
		bool StopRequested = false;
		public PreparingStorageWindow()
        {
            InitializeComponent();
        }

		private void OnSelectDevice(object sender, MouseButtonEventArgs e)
		{
			StopRequested = true;

			Close();
			// As from the login window: once the search closes, the start flow goes on.
			Common.Instance.LoginFlag = true;
			SearchDeviceWindow search = new SearchDeviceWindow();
			search.ShowDialog();
		}
		

		private void OnLoad(object sender, RoutedEventArgs e)
		{
			Thread checkThread = new Thread(() => {

				while (Common.Instance.PreparingStorage && !StopRequested)
				{
					Common.GetGlobalSetup();

					System.Threading.Thread.Sleep(500);
				}

				// A stop means the device search or application shutdown has already taken over,
				// so the UI hand-off is skipped.
				if (StopRequested)
				{
					return;
				}

				Common.RunUI(() => {
					Close();
					Common.BaseWindow.UserInteraction();
				});
			});
			checkThread.Start();
		}

		private void Titlebar_CloseBtn(object sender, RoutedEventArgs e)
		{
			StopRequested = true;
			Application.Current.Shutdown();
		}

		private void OnClosed(object sender, EventArgs e)
		{
		}

		private void OnMinimize(object sender, RoutedEventArgs e)
		{
			WindowState = WindowState.Minimized;
		}
	}
}
