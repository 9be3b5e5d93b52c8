/*
 * Shows a web page in an embedded browser when the window loads. If starting the navigation
 * throws, the exception text goes to CyraVan.Exception and DialogResult is set to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GartaNo.Util;

namespace BoxMini
{
	/// <summary>
	/// GenerateProductKeyWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class GenerateProductKeyWindow : Window
	{
		public GenerateProductKeyWindow()
		{
			InitializeComponent();
		}

		private void OnLoad(object sender, RoutedEventArgs e)
		{
			try
			{
				WebBrowser.Navigate("http://203.0.113.10/admin");
			}
			catch (Exception ex)
			{
				CyraVan.Exception(ex.ToString());
				this.DialogResult = false;
			}
		}

		private void OnNavigated(object sender, NavigationEventArgs e)
		{

		}
	}
}
