/*
 * Loads the revision window's XAML, makes TitleBar a drag handle, and copies memo edits into the
 * bound data context.
 */
using FBTExt.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FBTExt.View
{
    /// <summary>
    /// RevisionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RevisionWindow : Window
    {
        public RevisionWindow()
        {
            InitializeComponent();

            this.TitleBar.MouseLeftButtonDown += delegate { this.DragMove(); };
        }

        /// <summary>
        /// On each key release, copies the whole EditMemo text into RevisionMemo and sets
        /// RevisionMemoEdit. Because the cast is dynamic, a data context without these properties
        /// fails only at run time.
        /// </summary>
        private void EditMemoKeyUp(object sender, KeyEventArgs e)
        {
            ((dynamic)this.DataContext).RevisionMemo = EditMemo.Text;
            ((dynamic)this.DataContext).RevisionMemoEdit = true;
        }
    }
}
