/*
 * Loads the signed-in requester's download-link approval requests into a list view. On load, a
 * background task posts "type=requester" to the broker's getDownloadTakeoutList endpoint. It
 * parses each approval_list entry of the JSON reply into a DownLoadLinkInfo, copies the entries
 * into the shared ListInfo on the UI thread, refreshes the view and hides the loading border.
 * ListInfo is bound as ItemsSource once, so later reloads through Refresh_ListView change its
 * contents instead of rebinding. DownLoadLinkInfo adds derived display properties for the expiry
 * date and the status.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Box.UserControls
{
    /// <summary>
    /// UC_DownLoadLink_List_Window.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class UC_DownLoadLink_List_Window : UserControl
    {
        /// <summary>
        /// Bound once as ItemsSource in OnLoad; it must stay the same instance, because
        /// RefreshListView refreshes the view of whatever list is bound.
        /// </summary>
        List<DownLoadLinkInfo> ListInfo = new List<DownLoadLinkInfo>();
        public UC_DownLoadLink_List_Window()
        {
            InitializeComponent();
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {

            GetListInfo();
            // GetListInfo returns at once because its work runs in Task.Run, so ListInfo is
            // usually still empty here and rows appear later. ItemsSource is cleared before
            // Items.Clear because WPF throws if Items is changed while ItemsSource is set.
            DownLoadLink_ListView.ItemsSource = null;
            DownLoadLink_ListView.Items.Clear();
            DownLoadLink_ListView.ItemsSource = ListInfo;

        }

        public void GetListInfo()
        {
            // Runs on a thread-pool thread, so UI elements and the bound list are touched only
            // through Common.RunUI.
            Task.Run(() =>
            {

                GartaNo.Util.CyraVan.Trace2("Enter");
                try
                {

                    string strResult = string.Empty;
                    Common.Instance.HttpRequester.HttpRequestFunc(Common.Instance.WebProtocal + Common.Instance.RegConfig.WebServerIP + "/boxBroker/getDownloadTakeoutList", "type=requester", out strResult);
                    // An empty reply skips parsing and leaves the list as it was, but the loading
                    // border is still hidden below.
                    if (!string.IsNullOrEmpty(strResult))
                    {
                        dynamic JsonData = JObject.Parse(strResult);
                        // Only a result equal to "true" fills the list; a missing or other result
                        // leaves it unchanged.
                        if (JsonData.result != null && JsonData.result == "true")
                        {
                            dynamic Approval_List = JArray.Parse(JsonData.data.approval_list.ToString());
                            List<DownLoadLinkInfo> items = new List<DownLoadLinkInfo>();
                            foreach (var menu in Approval_List)
                            {
                                // Newtonsoft matches JSON keys to property names without regard to
                                // case, so a key "file_name" fills File_name.
                                DownLoadLinkInfo rarry = JsonConvert.DeserializeObject<DownLoadLinkInfo>(menu.ToString());
                                items.Add(rarry);
                            }
                            // Items are built off-thread, then swapped into ListInfo in a single
                            // UI-thread action.
                            Common.RunUI(() =>
                            {
                                ListInfo.Clear();
                                ListInfo.AddRange(items);
                            });
                            RefreshListView();

                        }

                    }
                }
                catch (Exception ex)
                {
                    GartaNo.Util.CyraVan.Exception(ex.ToString());
                }
                // Reached after success, an empty reply or an exception, so the loading border is
                // hidden whenever the task ends.
                Common.RunUI(() =>
                {
                    AniBorder.Visibility = System.Windows.Visibility.Collapsed;
                });


                GartaNo.Util.CyraVan.Trace2("Leave");
            });
        }
        void RefreshListView()
        {
            // List<T> raises no change notifications, so rows copied into it appear
            // only after this Refresh of the default view, which runs on the UI thread.
            Common.RunUI(() =>
            {

                ICollectionView view = CollectionViewSource.GetDefaultView(DownLoadLink_ListView.ItemsSource);
                view.Refresh();
            });
        }
        public void Refresh_ListView()
        {
            GartaNo.Util.CyraVan.Trace2("Enter");
            try
            {

                Common.RunUI(() =>
                {
                    // Shows the loading border, which the task started by GetListInfo hides when
                    // it finishes.
                    AniBorder.Visibility = System.Windows.Visibility.Visible;
                });
                // The list is emptied first; GetListInfo then replaces its contents on the UI
                // thread, so a reload does not show every row twice.
                ListInfo.Clear();
                GetListInfo();

            }
            catch (Exception e)
            {
                GartaNo.Util.CyraVan.Exception(e.ToString());
            }


            GartaNo.Util.CyraVan.Trace2("Leave");
        }
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is labelled "1".
            e.Row.Header = $"{e.Row.GetIndex() + 1}";
        }
    }
    public class DownLoadLinkInfo
    {
        public string Pysical_file { get; set; }
        public string File_name { get; set; }
        public string Created_at { get; set; }
        public string Id { get; set; }
        public string Expire_at_Date
        {
            get
            {
                // Keeps the text before the first space, so "A B" gives "A"; a value without a
                // space, including the default "", is returned whole.
                string[] PlistArray = this.Expire_at.Split(' ');
                return PlistArray[0];

            }

        }
        public string Expire_at { get; set; } = "";
        public string Remain_count { get; set; }
        public string Userid { get; set; }
        public string Status { get; set; } = "0";
    
        public string IsExpires { get; set; }
        public string Seq { get; set; }
        public string Pdf_path { get; set; }
        public string Personal_info { get; set; }
        public string Status_translate
        {
            get {
                // "1" and "2" map to their own labels; any other value, including the default "0",
                // gives the third label.
                if(this.Status.Equals("1"))
                    return "승인";
                else if(this.Status.Equals("2"))
                    return "반려";
                else 
                    return "대기";
            }
        }
        public string Requester { get; set; }
        public string Approver { get; set; }
        public string Comment { get; set; }
        public string Approval_comment { get; set; }
        public string Requested_at { get; set; }
        public string Modified_at { get; set; }
    }
}
