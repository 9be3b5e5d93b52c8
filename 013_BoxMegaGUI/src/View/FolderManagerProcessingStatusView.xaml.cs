/*
 * Code-behind for a processing status view that only initializes its components.
 */
using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    public partial class FolderManagerProcessingStatusView : UserControl
    {
        public FolderManagerProcessingStatusView()
        {
            InitializeComponent();
        }
    }
}
