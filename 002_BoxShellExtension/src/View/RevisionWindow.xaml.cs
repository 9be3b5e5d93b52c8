/*
 * Code-behind for the revision window; it makes the title bar drag the window and copies the memo
 * box text into the DataContext as the user types.
 */
using System.Windows;
using System.Windows.Input;

namespace BoxShellExtension.View
{
    /// <summary>
    /// RevisionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RevisionWindow : Window
    {
        public RevisionWindow()
        {
            InitializeComponent();

            this.TitleBar.MouseLeftButtonDown += new MouseButtonEventHandler((o, e) => DragMove());
        }

        /// <summary>
        /// Runs on each key release; dynamic binding resolves RevisionMemo and RevisionMemoEdit at
        /// runtime, so a DataContext without those settable properties throws
        /// RuntimeBinderException.
        /// </summary>
        private void EditMemoKeyUp(object sender, KeyEventArgs e)
        {
            ((dynamic)this.DataContext).RevisionMemo = EditMemo.Text;
            ((dynamic)this.DataContext).RevisionMemoEdit = true;
        }
    }
}
