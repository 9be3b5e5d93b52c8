/*
 * Shows the title and message copied from MessageTitle and MessageContent at load, so both must be
 * set before the window is shown. IsClosed turns true once the user closes it with OK or the
 * title-bar button.
 */
using System.Windows;
using System.Windows.Controls;

namespace BoxMini
{
	public partial class ShowMessageWindow : Window
	{
		protected bool _IsClosed = false;

		public bool IsClosed
		{
			get { return _IsClosed; }
		}

		public ShowMessageWindow()
		{
			InitializeComponent();
		}


		public string MessageTitle
		{
			get;
			set;
		}

		public string MessageContent
		{
			get;
			set;
		}

		private void OnLoad(object sender, RoutedEventArgs e)
		{
			this.TitleText.Text = this.MessageTitle;
			this.MessageText.Text = this.MessageContent;
		}

		private void OnTitlebarClose(object sender, RoutedEventArgs e)
		{
			this.Close();
			this._IsClosed = true;
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			this.Close();
			this._IsClosed = true;
		}
	}
}
