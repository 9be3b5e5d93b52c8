/*
 * Code-behind for a draggable folder-sharing window that relays tree and list events to the
 * FolderShare_ViewModel held in DataContext. SetInfo seeds the view model with the folder to share
 * and clears the search box. Expanding a tree node passes it to ExpandTreeview, and clicking an
 * image in a row removes that row's entry. Selecting in the tree or a list marks the item as the
 * share target. Every handler casts DataContext directly, so it must already be that view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Box.Model;
using Box.ViewModel;

namespace Box.View
{
    /// <summary>
    /// FolderShareWindow.xaml 的相互作用逻辑
    /// </summary>
    public partial class FolderShareWindow : Window
    {
        public FolderShareWindow()
        {
            InitializeComponent();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Call only after DataContext is set. The folder object goes into ShareData, while just
        /// its DisplayName is copied into FolderName.
        /// </summary>
        public void SetInfo(MountableFolder folder)
        {
            FolderShare_ViewModel viewModel = ((FolderShare_ViewModel)this.DataContext);
            viewModel.ShareData.Folder = folder;
            viewModel.FolderName = folder.DisplayName;
            SearchText.Text = string.Empty;

        }

        private void Treeviewctrl_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up from nested items, so the node is read from OriginalSource, the
            // item actually expanded, not from sender.
            FolderShareDataModel model = (FolderShareDataModel)((TreeViewItem)e.OriginalSource).DataContext;
            ((FolderShare_ViewModel)this.DataContext).ShareData.ExpandTreeview(model);

        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FolderShareDataModel model = (FolderShareDataModel)((Image)e.OriginalSource).DataContext;
            ((FolderShare_ViewModel)this.DataContext).ShareData.DeleteListViewItem(model);

        }

        private void Treeviewctrl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            FolderShareDataModel model = (FolderShareDataModel)Treeviewctrl.SelectedItem;
           
            // SelectedItem is null when the selection is cleared, and no target is set then.
            if (model != null)
                ((FolderShare_ViewModel)this.DataContext).SelectedTarget(model);
        }

        private void ListView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Runs on every left-button release in the list, so the current selection is reported
            // again even if it did not change.
            var item = ((ListView)sender).SelectedItem;
            if (item != null)
            {
                FolderShareDataModel model = (FolderShareDataModel)item;
                ((FolderShare_ViewModel)this.DataContext).SelectedTarget(model);
            }
        }
    }
}
