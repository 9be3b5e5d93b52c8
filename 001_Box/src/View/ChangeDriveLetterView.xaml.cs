/*
 * Code-behind for a draggable dialog window that passes a drive string into its
 * ChangeDriveLetter_ViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using Box.ViewModel;

namespace Box.View
{
    /// <summary>
    /// ChangeDriveLetterView.xaml 的互動邏輯
    /// </summary>
    public partial class ChangeDriveLetterView : Window
    {
        public string DialogValue { get; set; } = string.Empty;
        public ChangeDriveLetterView()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which holds inside this left-button-down
            // handler.
            this.DragMove();
        }

        /// <summary>
        /// DataContext must already be a ChangeDriveLetter_ViewModel, or the cast or assignment
        /// throws.
        /// </summary>
        public void SetInfo(string info)
        {
            ((ChangeDriveLetter_ViewModel)DataContext).SelectedDrive = info;
        }
    }
}
