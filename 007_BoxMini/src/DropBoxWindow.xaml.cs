/*
 * Signs in to Dropbox with the OAuth2 token flow in an embedded browser. Loading the window opens
 * the authorize page, and each finished navigation is checked for the localhost redirect. That
 * redirect's URL fragment carries the token, which is saved to Common.Instance.DropBoxtoken before
 * the dialog closes with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using GartaNo.Util;
using System.Web;

namespace BoxMini
{
	/// <summary>
	/// DropBoxWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class DropBoxWindow : Window
	{
		public DropBoxWindow()
		{
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				const string redirectUrl = "http://localhost";
				const string clientId = "YOUR_DROPBOX_APP_KEY";

				string navigateUrl = string.Format(
					"https://www.dropbox.com/1/oauth2/authorize?response_type=token&redirect_uri={0}&client_id={1}",
					redirectUrl,
					clientId
				);

				WebDropBoxBrowser.Navigate(navigateUrl);
			}
			catch (Exception ex)
			{
				CyraVan.Exception(ex.ToString());
				this.DialogResult = false;
			}
		}

		private void WebDropBoxBrowser_Navigated(object sender, NavigationEventArgs e)
		{
			try
			{
				if (e.Uri.AbsoluteUri.StartsWith("http://localhost/#access_token="))
				{
					// The fragment begins with '#', which Substring(1) drops; for example
					// '#access_token=abc&token_type=bearer' yields 'abc'.
					string token = HttpUtility.ParseQueryString(e.Uri.Fragment.Substring(1))["access_token"];

					Common.Instance.DropBoxtoken = token;
					CyraVan.Debug("accessToken received");

					this.DialogResult = true;
					this.Close();
				}
			}
			catch (Exception ex)
			{
				// Any failure while reading the redirect closes the dialog with DialogResult
				// false.
				CyraVan.Exception(ex.ToString());
				this.DialogResult = false;
				this.Close();
			}
		}
	}
}
