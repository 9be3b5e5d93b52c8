using System.Windows.Controls;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// Shown when the folder manager gets a task it does not know; OK closes the popup.
    /// </summary>
    public partial class FolderManagerNoticeView : UserControl
    {
        public FolderManagerNoticeView()
        {
            InitializeComponent();
        }
    }
}
