/*
 * Code-behind for the folder list: on load it binds the context button's menu to the current
 * folder's items. A double-click opens the selected folder, and a checkbox click sends its path
 * and checked state to the shared MegaExplorer engine. Both user actions call LockMonitor.Reset
 * first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GartaNo.Util;

namespace BoxMegaGUI.View
{
    /// <summary>
    /// FolderManagerView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FolderManagerView : UserControl
    {
        public FolderManagerView()
        {
            CyraVan.Trace("Enter");
            InitializeComponent();
            CyraVan.Trace("Leave");
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The menu takes the collection as read from CurrentFolder once, when Loaded fires.
            btnContext.ContextMenu.ItemsSource = Common.Engine.MegaExplorer.CurrentFolder.HideParentFolder_DeptItems;
        }

        /// <summary>
        /// Re-entry guard: a double-click that arrives while ShowSelectedFolder is still running in
        /// this handler is ignored. The finally block clears the flag even if that call throws.
        /// </summary>
        bool isDBClick = false;
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CyraVan.Trace("Enter");
            if (!isDBClick)
            {
                isDBClick = true;
                try
                {
                    Common.Engine.MegaExplorer.LockMonitor.Reset();
                    Common.Engine.MegaExplorer.ShowSelectedFolder();
                }
                finally
                {
                    isDBClick = false;
                }
            }
            CyraVan.Trace("Leave");
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace("Enter");
            Common.Engine.MegaExplorer.LockMonitor.Reset();

            var cb = sender as CheckBox;
            if (cb != null && cb.Tag != null)
            {
                Model.PathModel pm = cb.Tag as Model.PathModel;
                // Tags that are not a PathModel are ignored, so only checkboxes bound to a path
                // reach SetCheck.
                if (pm == null) return;
                bool isCheck = cb.IsChecked.Value;

                Common.Engine.MegaExplorer.SetCheck(pm.Path, isCheck);
            }
            CyraVan.Trace("Leave");
        }
    }
}
