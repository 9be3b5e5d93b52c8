/*
 * Shows export records from the shared Common.Instance collections in a list and filters them
 * through three popups: request date, status and requester. SettingFilterItem fills the filter
 * options from DicExportListInfo, so that dictionary must be filled after this control is built,
 * because the constructor empties it. Each filter button saves the current selection before
 * opening its popup. Cancel puts the saved selection back, and OK updates the button's look and
 * calls SetFilterList, which rebuilds Exportfilelist. Double-clicking a row opens the record in a
 * modal ExportView.
 */
namespace Box.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using GartaNo.Util;
    using Box.ViewModel;
    using System.Collections.ObjectModel;
    using Model;
    using System.Linq;
    using View;

    /// <summary>
    /// UC_ExportListView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UC_ExportListView : UserControl
    {
        /// <summary>
        /// Set by DoubleClickHeader so that the next list double-click is skipped once and the flag
        /// is cleared, instead of opening a record.
        /// </summary>
        public bool bDoubleClickHeader = false;
        public PopupExportDate DateFilters = new PopupExportDate();
        public ObservableCollection<PopupCheckItem<string>> StatusFilters = new ObservableCollection<PopupCheckItem<string>>();
        public ObservableCollection<PopupCheckItem<string>> RequesterFilters = new ObservableCollection<PopupCheckItem<string>>();
        /// <summary>
        /// One snapshot serves both the status and the requester popups, and each open button
        /// overwrites it, so cancelling restores whichever list was saved last.
        /// </summary>
        public List<PopupCheckItem<string>> TempFilters = new List<PopupCheckItem<string>>();
        /// <summary>
        /// With Temp_EndDate, this holds the date selection taken when the date popup opens, so
        /// Date_CancelClick can restore it.
        /// </summary>
        public DateTime Temp_BeginDate;
        public DateTime Temp_EndDate;

        public UC_ExportListView()
        {
            InitializeComponent();

            // The singleton collections are emptied here, so any list loaded before this control
            // is built is lost. The list is then bound to Exportfilelist, so later Add and Clear
            // calls on it show up directly.
            ExportListView.Items.Clear();
            Common.Instance.Exportfilelist.Clear();
            Common.Instance.DicExportListInfo.Clear();

            ExportListView.ItemsSource = Common.Instance.Exportfilelist;
            Popup_RequestDateFilter.DataContext = DateFilters;
            StatusFilterList.ItemsSource = StatusFilters;
            RequesterFilterList.ItemsSource = RequesterFilters;

            // Only the white theme gets an explicit white background; other themes keep the XAML
            // default.
            if (Common.Instance.UIThema.Color == UIThemaModel.UI_Thema.THEMA_WHITE)
                ExportListView.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
        }

        /// <summary>
        /// Only writes the enter and leave traces.
        /// </summary>
        public void CallExportList()
        {
            CyraVan.Trace2("Enter");

            CyraVan.Trace2("Leave");
        }

        public void SettingFilterItem()
        {
            CyraVan.Trace2("Enter");

            try
            {
                //날짜필터
                List<ExportDataModel> data = Common.Instance.DicExportListInfo.Values.ToList<ExportDataModel>();
                // Created_at is a string, so this orders by text. The first and last entries are
                // the earliest and latest only when the text format sorts in time order.
                List<ExportDataModel> sortData = (from o in data orderby o.Created_at select o).ToList<ExportDataModel>();

                // With an empty dictionary, sortData[0] throws; the catch logs it, and the status
                // and requester options are then never added.
                DateFilters.ExportBeginDate = sortData[0].Created_at;
                DateFilters.ExportEndDate = sortData[sortData.Count() - 1].Created_at;

                // Sets the date range the date picker shows; Date_OKClick compares the selection
                // against it.
                DateFilters.DisplayDateStart = Convert.ToDateTime(DateFilters.ExportBeginDate);
                DateFilters.DisplayDateEnd = Convert.ToDateTime(DateFilters.ExportEndDate);

                //상태필터
                foreach (string state in data.Select(w => w.Export_Result).Distinct().OrderBy(w => w))
                {
                    // Each distinct status starts checked. StatusFilters is not cleared here, so a
                    // second call appends another set.
                    StatusFilters.Add(new PopupCheckItem<string>() { Item = state, IsChecked = true });
                }

                //요청자필터
                foreach (string request in data.Select(r => r.Requester_user_name).Distinct().OrderBy(r => r))
                {
                    RequesterFilters.Add(new PopupCheckItem<string>() { Item = request, IsChecked = true });
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave");
        }

        private void ExportFileView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CyraVan.Trace2("Enter");

            try
            {
                // A header double-click also reaches this handler, so it only clears the flag and
                // opens nothing.
                if (bDoubleClickHeader)
                {
                    bDoubleClickHeader = false;
                }
                else
                {
                    // SelectedItem is null when no row is selected; the null check then skips the
                    // dialog.
                    ExportDataModel exportData = ExportListView.SelectedItem as ExportDataModel;
                    

                    if (exportData != null)
                    {
                        // The cast assumes the view's DataContext is an ExportViewModel; if it is
                        // not, the exception is caught and logged. ShowDialog blocks until the
                        // window closes.
                        ExportView exportView = new ExportView();
                        ((ExportViewModel)exportView.DataContext).ExportData.SetExportData(exportData);
                        exportView.Owner = Application.Current.MainWindow;
                        exportView.ShowDialog();

                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave");
        }

        private void DoubleClickHeader(object sender, MouseButtonEventArgs e)
        {
            this.bDoubleClickHeader = true;
        }

        private void btnRequestDateFilter_Click(object sender, RoutedEventArgs e)
        {
            // Saved so that Date_CancelClick can undo changes made inside the popup.
            Temp_BeginDate = DateFilters.BeginSelectedDate;
            Temp_EndDate = DateFilters.EndSeletedDate;

            Popup_RequestDateFilter.IsOpen = true;
        }

        private void btnStatusFilter_Click(object sender, RoutedEventArgs e)
        {
            // Copies values into new objects, so ticking checkboxes in the popup changes
            // StatusFilters items but not this snapshot.
            TempFilters.Clear();

            foreach (PopupCheckItem<string> item in StatusFilters)
            {
                PopupCheckItem<string> temp = new PopupCheckItem<string>();
                temp.IsChecked = item.IsChecked;
                temp.Item = item.Item;

                TempFilters.Add(temp);
            }

            Popup_StatusFilter.IsOpen = true;
        }

        private void btnRequestFilter_Click(object sender, RoutedEventArgs e)
        {
            TempFilters.Clear();

            foreach (PopupCheckItem<string> item in RequesterFilters)
            {
                PopupCheckItem<string> temp = new PopupCheckItem<string>();
                temp.IsChecked = item.IsChecked;
                temp.Item = item.Item;

                TempFilters.Add(temp);
            }

            Popup_RequesterFilter.IsOpen = true;
        }

        private void Date_CancelClick(object sender, RoutedEventArgs e)
        {
            DateFilters.BeginSelectedDate = Temp_BeginDate;
            DateFilters.EndSeletedDate = Temp_EndDate;

            Popup_RequestDateFilter.IsOpen = false;
        }

        private void State_CancelClick(object sender, RoutedEventArgs e)
        {
            // Cancel replaces the item objects with fresh copies of the snapshot, not the objects
            // that were shown.
            StatusFilters.Clear();

            foreach (PopupCheckItem<string> item in TempFilters)
            {
                PopupCheckItem<string> temp = new PopupCheckItem<string>();
                temp.IsChecked = item.IsChecked;
                temp.Item = item.Item;

                StatusFilters.Add(temp);
            }

            Popup_StatusFilter.IsOpen = false;
        }

        private void Requester_CancelClick(object sender, RoutedEventArgs e)
        {
            RequesterFilters.Clear();

            foreach (PopupCheckItem<string> item in TempFilters)
            {
                PopupCheckItem<string> temp = new PopupCheckItem<string>();
                temp.IsChecked = item.IsChecked;
                temp.Item = item.Item;

                RequesterFilters.Add(temp);
            }

            Popup_RequesterFilter.IsOpen = false;
        }

        private void Date_OKClick(object sender, RoutedEventArgs e)
        {
            // The button shows the unselected look only when both ends of the selection equal the
            // full display range.
            if (DateTime.Compare(DateFilters.DisplayDateStart, DateFilters.BeginSelectedDate) == 0 &&
                DateTime.Compare(DateFilters.DisplayDateEnd, DateFilters.EndSeletedDate) == 0)
                btnRequestDateFilter.Content = FindResource("NonSeleted_B");
            else
                btnRequestDateFilter.Content = FindResource("Seleted_B");

            // The date popup is closed by SetFilterList, not here.
            SetFilterList();
        }

        private void Status_OKClick(object sender, RoutedEventArgs e)
        {
            // Any unchecked status means a filter is active, so the button switches to its
            // selected look.
            List<PopupCheckItem<string>> checks = StatusFilters.Where(i => !i.IsChecked).ToList();

            if (checks.Count == 0)
                btnStatusFilter.Content = FindResource("NonSeleted");
            else
                btnStatusFilter.Content = FindResource("Seleted");

            Popup_StatusFilter.IsOpen = false;
            SetFilterList();
        }

        private void Requester_OKClick(object sender, RoutedEventArgs e)
        {
            List<PopupCheckItem<string>> checks = RequesterFilters.Where(i => !i.IsChecked).ToList();

            if (checks.Count == 0)
                btnRequesterFilter.Content = FindResource("NonSeleted_A");
            else
                btnRequesterFilter.Content = FindResource("Seleted_A");

            if (Popup_RequesterFilter.IsOpen)
                Popup_RequesterFilter.IsOpen = false;

            SetFilterList();
        }

        private void SetFilterList()
        {
            try
            {
                DateTime beginDate = DateFilters.BeginSelectedDate;
                // One day is added so the whole end day is included, using an exclusive upper
                // bound. For example, the same begin and end day gives a one-day window starting
                // at begin.
                DateTime endDate = DateFilters.EndSeletedDate.AddDays(1);

                // Only an end date two or more days before the begin date fails here. End one day
                // before begin gives endDate equal to beginDate, passes, and matches nothing.
                if (endDate < beginDate)
                {
                    // The early return skips the popup-closing code below, so the popup stays open
                    // and the list is left unchanged.
                    Common.Instance.ShowMessageBox("날짜 지정이 잘못되었습니다.", null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    return;
                }

                // ExportEndDate is set to the shifted bound, one day after the selected end date.
                DateFilters.ExportBeginDate = beginDate.ToString();
                DateFilters.ExportEndDate = endDate.ToString();

                List<ExportDataModel> CheckItems = new List<ExportDataModel>();
                List<ExportDataModel> CheckRequster = new List<ExportDataModel>();
                List<ExportDataModel> MatchedData = new List<ExportDataModel>();

                // The three filters run in sequence: status, then requester within those results,
                // then date. A record must pass all three, while checked values within one filter
                // combine as either-or.
                foreach (PopupCheckItem<string> item in StatusFilters)
                {
                    if (item.IsChecked)
                    {
                        CheckItems.AddRange((from i in Common.Instance.DicExportListInfo.Values.ToList<ExportDataModel>()
                                             where i.Export_Result == item.Item
                                             select i).ToList());
                    }
                }

                foreach (PopupCheckItem<string> item in RequesterFilters)
                {
                    if (item.IsChecked)
                    {
                        CheckRequster.AddRange((from i in CheckItems
                                                where i.Requester_user_name == item.Item
                                                select i).ToList());
                    }
                }

                // This query is deferred, so Created_at is parsed only in the foreach below, after
                // the Clear. A string that cannot be parsed throws midway, and the list is left
                // partly filled.
                var filterList = from i in CheckRequster
                                 where beginDate <= DateTime.Parse(i.Created_at) && DateTime.Parse(i.Created_at) < endDate
                                 orderby i.Created_at
                                 select i;

                Common.Instance.Exportfilelist.Clear();
                foreach (ExportDataModel data in filterList)
                {
                    Common.Instance.Exportfilelist.Add(data);
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            // Closes whichever popup triggered the filter, including the date popup, which its OK
            // handler does not close itself.
            if (Popup_RequestDateFilter.IsOpen)
                Popup_RequestDateFilter.IsOpen = false;

            if (Popup_StatusFilter.IsOpen)
                Popup_StatusFilter.IsOpen = false;

            if (Popup_RequesterFilter.IsOpen)
                Popup_RequesterFilter.IsOpen = false;
        }

        /// <summary>
        /// Only changes the working items; the list is refiltered when Status_OKClick runs, and
        /// cancel can still undo this.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in StatusFilters)
            {
                item.IsChecked = true;
            }
        }

        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in StatusFilters)
            {
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// Marks every requester option checked. As with status, nothing is applied until
        /// Requester_OKClick runs.
        /// </summary>
        private void PopRequester_btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in RequesterFilters)
            {
                item.IsChecked = true;
            }
        }

        private void PopRequester_btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in RequesterFilters)
            {
                item.IsChecked = false;
            }
        }
    }
}
