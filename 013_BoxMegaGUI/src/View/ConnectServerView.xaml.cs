
/*
 * Code-behind for a server connection screen. Its IP text change handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class ConnectServerView : UserControl
    {
        public ConnectServerView()
        {
            InitializeComponent();
        }

        private void InputIP_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
