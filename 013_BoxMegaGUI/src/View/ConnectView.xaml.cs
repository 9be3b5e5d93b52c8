/*
 * Code-behind for a connect screen that only initializes its components.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;


using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class ConnectView : UserControl
    {
        public ConnectView()
        {
            InitializeComponent();          
        }
    }
}
