/*
 * Code-behind for a draggable export window. It shows or hides a loading animation on request and
 * hands a double-clicked file row to the ExportViewModel's ExportData for opening as a PDF.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Box.Model;
using Box.ViewModel;

namespace Box.View
{
    public partial class ExportView : Window
    {
        public ExportView()
        {
            this.InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public void AniLoading(Boolean Show)
        {
            // Named elements are null until InitializeComponent has run, so an early call does
            // nothing, including the storyboard.
            if (AniBorder == null) return;

            if (Show)
            {
                ((Storyboard)FindResource("LoadingImg")).Begin();
                AniBorder.Visibility = Visibility.Visible;
            }
            else
            {
                AniBorder.Visibility = Visibility.Collapsed;
                ((Storyboard)FindResource("LoadingImg")).Stop();
            }
        }


        private void FileListViewCtrl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The as cast yields null when no row is selected, and that null is passed on
            // unchanged to Popup_OpenFileasPDF.
            ExportFileModel model = FileListViewCtrl.SelectedItem as ExportFileModel;

            // DataContext must already be an ExportViewModel, or cx is null here.
            ExportViewModel cx = this.DataContext as ExportViewModel;

            cx.ExportData.Popup_OpenFileasPDF(model);
        }
    }
}
