/*
 * Collects a server IP and port. OnADD validates both fields and shows a message box for each
 * problem it finds. Only when every check passes does it set DialogResult true and copy the text
 * into Input_IP and Input_Port for the caller to read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BoxMini.ViewModel;
using System.Text.RegularExpressions;

namespace BoxMini
{
	public partial class ServerInfoInputWindow : Window
	{
		public ServerInfoInputWindow()
		{
			InitializeComponent();

            titleBar.MouseLeftButtonDown += (o, e) => DragMove();
        }
		public string Input_IP { get; set; }
		/// <summary>
		/// Default port, replaced only by a successful add.
		/// </summary>
		public string Input_Port { get; set; } = "10080";

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			Close();
		}

		private void OnADD(object sender, RoutedEventArgs e)
		{
			// Empty-field checks clear CheckIP but let later checks run; format errors return at
			// once.
			bool CheckIP = true;

			if (string.IsNullOrEmpty(this.Input_IP_Text.Text.Trim()))
			{
				Common.Instance.ShowMessageBox(this, "", Common.GetString("InputIP"), MessageViewModel.ButtonType.TYPE_OK);
				CheckIP = false;
			}

			if (!Common.Instance.IsIPAddr(this.Input_IP_Text.Text))
			{
				Common.Instance.ShowMessageBox(this, "", Common.GetString("InputIPError"), MessageViewModel.ButtonType.TYPE_OK);
				return;
			}

			if (string.IsNullOrEmpty(this.Input_Port_Text.Text.Trim()))
			{
				Common.Instance.ShowMessageBox(this, "", Common.GetString("InputPort"), MessageViewModel.ButtonType.TYPE_OK);
				CheckIP = false;
			}

			string output = Regex.Replace(Input_Port_Text.Text, "[^0-9]", "", RegexOptions.Singleline);

			int port;
			// The regex deletes every non-digit, so any change means the port contained one. The
			// value must also parse and be at most 65535, so '80a' and '70000' both fail.
			if (!Input_Port_Text.Text.Equals(output) || !int.TryParse(Input_Port_Text.Text, out port) || port > 65535)
			{
				Common.Instance.ShowMessageBox(this, "", Common.GetString("InputPortError"), MessageViewModel.ButtonType.TYPE_OK);
				return;
			}
			
			if (CheckIP)
			{
				this.DialogResult = true;
				Input_IP = this.Input_IP_Text.Text;
				Input_Port = this.Input_Port_Text.Text;

				Close();
			}
		}

		private void Input_Port_Text_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				OnADD(null, null);
			}
		}
	}
}
