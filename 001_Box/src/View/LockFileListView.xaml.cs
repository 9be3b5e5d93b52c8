/*
 * User control listing locked files. Clicking an image inside a row takes that row's LockFileData
 * from the image's DataContext and asks the LockFile_ViewModel's LockInfo to unlock it.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Box.Model;
using Box.ViewModel;

namespace Box.View
{
    /// <summary>
    /// LockFileListView.xaml 的相互作用逻辑
    /// </summary>
    public partial class LockFileListView : UserControl
    {
        public LockFileListView()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LockFileData model = (LockFileData)((Image)e.OriginalSource).DataContext;
            ((LockFile_ViewModel)this.DataContext).LockInfo.UnLockFile(model);
        }

    }
}
