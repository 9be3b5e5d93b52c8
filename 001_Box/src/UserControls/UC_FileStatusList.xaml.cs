/*
 * A WPF user control that shows file-use entries in a grid and lets the user filter the rows by
 * status through a popup checklist. OriginFileStatusItems holds the full set, and FileStatusItems
 * is the bound collection that SetFilterList rebuilds from it for each checked status.
 * SettingFilterItem fills the checklist from the statuses present in FileStatusItems when it runs.
 * Opening the popup copies the checklist into TempFilter, so Cancel can restore it, while OK
 * applies it to the grid and relabels the filter button.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Box.Model;

namespace Box.UserControls
{
    /// <summary>
    /// UC_FileStatusList.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UC_FileStatusList : UserControl
    {

        /// <summary>
        /// Full unfiltered list of rows; SetFilterList reads from it and never modifies it.
        /// </summary>
        public List<FiletUseInfo_ViewModel> OriginFileStatusItems = new List<FiletUseInfo_ViewModel>();

        /// <summary>
        /// Bound to the grid in OnLoad; its contents are replaced each time a filter is applied.
        /// </summary>
        public ObservableCollection<FiletUseInfo_ViewModel> FileStatusItems = new ObservableCollection<FiletUseInfo_ViewModel>();

        public ObservableCollection<PopupCheckItem<string>> FileUseList_StatusFilter = new ObservableCollection<PopupCheckItem<string>>();
        /// <summary>
        /// Snapshot of the checklist taken when the popup opens, used to undo edits on Cancel.
        /// </summary>
        public List<PopupCheckItem<string>> TempFilter = new List<PopupCheckItem<string>>();

        /// <summary>
        /// UC_FileStatusList 생성자
        /// </summary>
        public UC_FileStatusList()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Load 이벤트 처리
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트</param>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Items.Clear is only allowed while no ItemsSource is set; WPF throws
            // InvalidOperationException otherwise.
            if (FileUseList_DataGrid.ItemsSource == null) FileUseList_DataGrid.Items.Clear();

            OriginFileStatusItems.Clear();
            FileStatusItems.Clear();
            FileUseList_StatusFilter.Clear();
            TempFilter.Clear();

            // Binding happens after clearing, so the grid shows the live FileStatusItems
            // collection from then on.
            FileUseList_DataGrid.ItemsSource = FileStatusItems;
            StatusFilterList.ItemsSource = FileUseList_StatusFilter;

            SettingFilterItem();
  

        }

        public void SettingFilterItem()
        {
            try
            {
                // Builds one checked entry per distinct status, sorted; statuses B, A, B yield
                // entries A then B. Entries are appended without clearing the checklist first.
                foreach (var item in FileStatusItems.Select(w => w.Status).Distinct().OrderBy(w => w).ToList())
                {
                    FileUseList_StatusFilter.Add(new PopupCheckItem<string>() { Item = item, IsChecked = true });
                }
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }

        }

        private void FileUseList_DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void DoubleClickHeader(object sender, MouseButtonEventArgs e)
        {

        }

        private void StatusFilter_Click(object sender, RoutedEventArgs e)
        {
            TempFilter.Clear();
            foreach (var row in FileUseList_StatusFilter)
            {
                // New objects rather than references, so toggling checkboxes in the popup leaves
                // the snapshot unchanged.
                var t = new PopupCheckItem<string>();
                t.IsChecked = row.IsChecked;
                t.Item = row.Item;
                TempFilter.Add(t);
            }
            Popup_StatusFilter.IsOpen = true;            

        }
        private void StatusFilter_OKClick(object sender, RoutedEventArgs e)
        {
            var CheckCount = FileUseList_StatusFilter.Where(i => i.IsChecked == false).ToList();
            // The "NonSeleted" resource is used when nothing is unchecked, meaning every status is
            // shown; otherwise "Seleted".
            if (CheckCount.Count() == 0) btnStatusFilter.Content = FindResource("NonSeleted");
            else btnStatusFilter.Content = FindResource("Seleted");

            SetFilterList();
            Popup_StatusFilter.IsOpen = false;
        }
        private void StatusFilter_CancelClick(object sender, RoutedEventArgs e)
        {
            // Rebuilds the checklist from the snapshot, discarding every checkbox change made
            // while the popup was open.
            FileUseList_StatusFilter.Clear();
            foreach (var row in TempFilter)
            {
                var t = new PopupCheckItem<string>();
                t.IsChecked = row.IsChecked;
                t.Item = row.Item;
                FileUseList_StatusFilter.Add(t);
            }
            Popup_StatusFilter.IsOpen = false;
        }
        /// <summary>
        /// Only changes the checkboxes; the grid is not refiltered until OK is clicked.
        /// </summary>
        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var row in FileUseList_StatusFilter)
            {
                row.IsChecked = true;
            }
        }

        private void UnselectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var row in FileUseList_StatusFilter)
            {
                row.IsChecked = false;
            }
        }

        private void SetFilterList()
        {
            try
            {
                List<FiletUseInfo_ViewModel> viewItems = new List<FiletUseInfo_ViewModel>();
                foreach (var item in FileUseList_StatusFilter)
                {
                    if (item.IsChecked)
                    {
                        // Rows are grouped in checklist order: with A (2 rows) and B (1 row)
                        // checked, the grid gets 3 rows with A's first. Rows whose status has no
                        // checklist entry never appear.
                        viewItems.AddRange(OriginFileStatusItems.ToList().Where(i => i.Status == item.Item).ToList());
                    }
                }

                // Clearing and refilling the same ObservableCollection keeps the grid binding
                // intact.
                FileStatusItems.Clear();
                foreach (var item in viewItems)
                {
                    FileStatusItems.Add(item);
                }

                
            }
            catch (Exception ex)
            {
                // Errors here go to a message box, whereas SettingFilterItem logs its errors
                // instead.
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
