using System.Windows;
using System.Windows.Controls;

namespace BoxMini
{
	/// <summary>
	/// ExitAppWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ExitAppWindow : Window
	{
		/// <summary>
		/// A spinner and text panel with no buttons, so the user cannot close it.
		/// </summary>
		public ExitAppWindow()
		{
			InitializeComponent();
		}
	}
}
