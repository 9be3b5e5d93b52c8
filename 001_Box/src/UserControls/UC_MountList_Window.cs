using System.Windows.Controls;
using Box.Model;

namespace Box.UserControls
{
    /// <summary>
    /// The mount-list tab of the main window.
    /// </summary>
    public class UC_MountList_Window : UserControl
    {
        public void UnMountDrive(CIFSInfo info) { }
    }
}
