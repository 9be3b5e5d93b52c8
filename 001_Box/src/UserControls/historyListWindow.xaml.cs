/*
 * Shows a file activity history in a ListView. It fetches the personal and the organization
 * history from GrpClient.BridgeWrapper as JSON and turns each server path into a local drive path
 * using Common.Instance.cifsInfos. The results are kept in two cache lists. ChangeListData is the
 * entry point: it either refetches both lists on a background task (GetFileHistory, then the two
 * list builders, then ShowHistoryList) or only swaps the visible list from the caches.
 * ShowHistoryList copies one cache into the bound FileHistoryData. Column clicks reorder that list
 * in place, and a double-click opens the selected entry's mapped path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Net.Sockets;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrpClient;
using GartaNo.Util;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using FilingPushClient;
using Box.Model;

namespace Box.UserControls
{
    /// <summary>
    ///  불러오기에 대한 로직
    /// </summary>
    public partial class historyListWindow : UserControl
    {
        /// <summary>
        /// Sort direction shared by every column and flipped before each sort, so the first click
        /// on any column sorts descending. Clicking a different column continues from the last
        /// direction instead of starting over.
        /// </summary>
        public bool bDescending = false;

        /// <summary>
        /// 사용자 타입 
        /// True = 자료함
        /// False = 조직
        /// </summary>
        public bool PersonalType { get; set; } = true;

        /// <summary>
        /// The list bound as the ListView's ItemsSource. It is a plain List with no change
        /// notification, so every change has to be followed by RefreshListView. Its order is the
        /// displayed order, which the double-click handler relies on when it indexes into it.
        /// </summary>
        public List<ORGHistoryViewModel> FileHistoryData = new List<ORGHistoryViewModel>();
        /// <summary>
        /// Cache filled by GetOrgHistoryList and copied into FileHistoryData by ShowHistoryList
        /// when PersonalType is false, so switching views needs no new request.
        /// </summary>
        public List<ORGHistoryViewModel> FileHistoryOrgInfo = new List<ORGHistoryViewModel>();
        /// <summary>
        /// Cache filled by GetPersonalHistoryList and shown when PersonalType is true.
        /// </summary>
        public List<ORGHistoryViewModel> FileHistoryPersonalInfo = new List<ORGHistoryViewModel>();
        /// <summary>
        /// Held for every access to the two caches and while FileHistoryData is refilled from them,
        /// so the background builders and the UI-side copy never touch a cache at the same time.
        /// </summary>
        private readonly object cacheLock = new object();
        /// <summary>
        /// Held for the whole background fetch, so two GetFileHistory runs happen one after the
        /// other instead of clearing and filling the caches together.
        /// </summary>
        private readonly object refreshLock = new object();

        public historyListWindow()
        {
            InitializeComponent();
            // Any items declared in XAML are removed first, because WPF refuses to set ItemsSource
            // while the Items collection is not empty.
            ORGhistoryList.Items.Clear();
            ORGhistoryList.ItemsSource = FileHistoryData;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the white theme replaces the list background; other themes keep whatever the
            // XAML sets.
            if (Common.Instance.UIThema.Color == UIThemaModel.UI_Thema.THEMA_WHITE) 
                ORGhistoryList.Background = new SolidColorBrush(Color.FromRgb(255, 255,255));
        }

        /// <summary>
        /// ListView Data Refresh 
        /// </summary>
        private void RefreshListView()
        {
            Common.RunUI(() =>
            {
                // Refreshing the default view makes the ListView re-read the bound List, since
                // that List cannot announce its own changes.
                ICollectionView view = CollectionViewSource.GetDefaultView(ORGhistoryList.ItemsSource);
                view.Refresh();
            });
        }
        /// <summary>
        /// 검색조건에 따른 조직 / 자료함 리스트 변경
        /// </summary>
        /// <param name="bChecked"> 조직 : false, 자료함 : true </param>
        /// <param name="GetHistoryData"> true: 자료 이력 조회  False: 변경 이벤트</param>
        public void ChangeListData(bool bChecked, bool GetHistoryData)
        {
            // Starts the loading overlay; ShowHistoryList stops and hides it once the list is
            // filled.
            Common.RunUI(()=> 
            {
                (this.FindResource("LoadingImg") as Storyboard).Begin();
                AniBorder.Visibility = Visibility.Visible;
            });

            FileHistoryData.Clear();

            PersonalType = bChecked;

            // True clears the caches and refetches both histories in the background; false only
            // swaps the shown list using the caches already built.
            if (GetHistoryData)
                GetFileHistory();
            else
                ShowHistoryList();
        }

        /// <summary>
        /// 자료 이력 통합 리스트 취합
        /// </summary>
        private void ShowHistoryList()
        {
            //조회 
            Common.RunUI(() =>
            {
                // The selected cache is copied into the bound list under cacheLock, so a builder
                // adding entries on another thread cannot change the cache during the copy.
                lock (cacheLock)
                {
                    FileHistoryData.Clear();
                    if (PersonalType)
                        FileHistoryData.AddRange(FileHistoryPersonalInfo);
                    else
                        FileHistoryData.AddRange(FileHistoryOrgInfo);
                }
            });
            RefreshListView();

            Common.RunUI(() => 
            { 
                // Hides the overlay shown by ChangeListData, both after a refetch and after a
                // plain switch.
                AniBorder.Visibility = Visibility.Collapsed;
                (this.FindResource("LoadingImg") as Storyboard).Stop();
            });
        }

        /// <summary>
        /// 자료함 이력, 조직 이력 조회
        /// </summary>
        private void GetFileHistory()
        {
            // The two blocking history requests run off the UI thread. ShowHistoryList is reached
            // only after both lists are built, so the loading overlay stays visible during the
            // whole fetch.
            Task.Run(() =>
            {
                CyraVan.Trace2("Enter");
                try
                {
                    lock (refreshLock)
                    {
                        // Cleared when the task starts, so until it finishes a switch shows empty or partial lists.
                        lock (cacheLock)
                        {
                            FileHistoryPersonalInfo.Clear();
                            FileHistoryOrgInfo.Clear();
                        }

                        //개인자료함 이력
                        GetPersonalHistoryList();

                        //조직 이력
                        GetOrgHistoryList();

                        // PersonalType is read when this copy runs, after the fetch, so the list
                        // shown follows the latest selection even if the user switched while
                        // waiting.
                        ShowHistoryList();
                    }
                }
                catch (Exception e)
                {
                    // Errors that escape the two builders are logged here, so the background task
                    // does not end with an unobserved exception.
                    CyraVan.Exception(e.ToString());
                }
                CyraVan.Trace2("Leave");
            });
        }

        /// <summary>
        /// 자료함 이력 리스트 구성 
        /// </summary>
        private void GetPersonalHistoryList()
        {
            CyraVan.Trace2("Enter");

            //개인자료함 이력 조회
            string csResult = GrpClient.BridgeWrapper.GetPersonalActivityHistory();

            // The request above lies outside this try, so a failure in it reaches the catch in
            // GetFileHistory rather than the one below.
            try
            {
                CyraVan.Debug(string.Format("PersonalFileHistory {0}", csResult));

                // Parsing happens before anything is added, so a reply that is not a JSON object
                // is logged below and leaves the personal cache empty.
                JObject jCSResult = JObject.Parse(csResult);
                HistoryFileData list_data = JsonConvert.DeserializeObject<HistoryFileData>(jCSResult.ToString());
                
                // A reply with no Files array leaves the personal cache empty.
                if (list_data.Files == null)
                    return;

                foreach (var fileData in list_data.Files)
                {
                    string filePath = "";
                    bool ret = false;
                    ORGHistoryViewModel orgModel = null;
                    
                    // Takes the first share in cifsInfos whose OriginalPath is a prefix of the
                    // file's path, so the order of cifsInfos decides which share wins. A file that
                    // matches no share is skipped.
                    foreach (var cifs in Common.Instance.cifsInfos)
                    {
                        //개인 자료함
                        if (fileData.Path.StartsWith(cifs.OriginalPath) && cifs.Dirtype.Equals("PRIVATE")) 
                        {
                            ret = true;
                            string f_path = fileData.Path.Replace('/', '\\');
                            // Removes as many leading characters as cifs.Path holds from the
                            // backslash form. For example, with Path '/home/u' (7 characters),
                            // '/home/u/docs/a.txt' becomes '\docs\a.txt', shown as 'P:\docs\a.txt'
                            // for drive letter P.
                            string no_path = f_path.Remove(0, cifs.Path.Length).Replace('/', '\\');
                            // With the wrap-up mount on, each share appears as a folder named by
                            // its Label under one shared drive letter; otherwise each share has
                            // its own letter.
                            if (Common.Instance.UIThema.WrapupDrivesMount)
                                filePath = string.Format(@"{0}:\{1}\{2}", Common.Instance.WrapupDriveMount_Letter,cifs.Label, no_path);
                            else
                                filePath = string.Format(@"{0}:{1}", cifs.Letter, no_path);
                            break;
                        }
                        //그 외 자료함
                        else if (fileData.Path.StartsWith(cifs.OriginalPath))
                        {

                            ret = true;
                            string f_path = fileData.Path.Replace('/', '\\');
                            string no_path = f_path.Remove(0, cifs.Path.Length).Replace('/', '\\');
                            if (Common.Instance.UIThema.WrapupDrivesMount)
                                filePath = string.Format(@"{0}:\{1}\{2}", Common.Instance.WrapupDriveMount_Letter, cifs.Label, no_path);
                            else
                                filePath = string.Format(@"{0}:{1}", cifs.Letter, no_path);
                            break;
                        }
                        else
                        {
                            // Reset on every miss, so ret is true after the loop only when a match
                            // ended it with break.
                            ret = false;
                        }
                    }

                    if (ret == false)
                        continue;

                    orgModel = new ORGHistoryViewModel();
                    orgModel.Path = filePath;
                    orgModel.User_id = fileData.User_id;
                    orgModel.User_name = fileData.User_name;
                    // Parentheses are added only when both parts are present: 'u1' and 'Name' give
                    // 'u1(Name)', while 'u1' with an empty name gives just 'u1'.
                    if (string.IsNullOrEmpty(fileData.User_id) || string.IsNullOrEmpty(fileData.User_name))
                        orgModel.User = String.Format("{0}{1}", orgModel.User_id, orgModel.User_name);
                    else
                        orgModel.User = String.Format("{0}({1})", orgModel.User_id, orgModel.User_name);

                    if(!string.IsNullOrEmpty(fileData.Last_updated_at))
                    {
                        // Keeps the first two space-separated fields, so 'A B C' becomes 'A B'. A
                        // value with no space throws; the exception is logged below and ends the
                        // loop, keeping only the entries added so far.
                        string[] times = fileData.Last_updated_at.Split(' ');
                        orgModel.Last_updated_at = string.Format("{0} {1}",times[0], times[1]);
                    }
                    else
                    {
                        orgModel.Last_updated_at = "";
                    }

                    // Added under cacheLock because ShowHistoryList may be reading this cache from
                    // the UI thread at the same time.
                    lock (cacheLock) FileHistoryPersonalInfo.Add(orgModel);
                }

            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }

            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// 조직 이력 리스트 구성 
        /// </summary>
        private void GetOrgHistoryList()
        {
            CyraVan.Trace2("Enter");

            //조직 이력 조회
            string csResult = GrpClient.BridgeWrapper.GetOrganizeActivityHistory();
            
            try
            {
                CyraVan.Debug(string.Format("ORGFileHistory {0}", csResult));

                JObject jCSResult = JObject.Parse(csResult);
                HistoryFileData list_data = JsonConvert.DeserializeObject<HistoryFileData>(jCSResult.ToString());
                // A Result of 'false' in any letter case means the request failed. Its Message is
                // logged and no organization entries are added.
                if (list_data.Result.ToUpper().Equals("FALSE"))
                {
                    CyraVan.Info(string.Format("History func result false : {0}", list_data.Message));
                }
                else
                {
                    foreach (var fileData in list_data.Files)
                    {
                        string filePath = "";
                        bool ret = false;
                        ORGHistoryViewModel orgModel = null;

                        // For each entry, scans the shares of the entry's Org_id; the first share
                        // that produces a path wins.
                        foreach (var cifs in Common.Instance.cifsInfos)
                        {
                            //조직 자료함
                            if (cifs.OrgId.CompareTo(fileData.Org_id) == 0 && cifs.Dirtype.CompareTo("ORG") == 0)
                            {
                                ret = true;
                                string f_path = fileData.Path.Replace('/', '\\');

                                if (Common.Instance.UIThema.WrapupDrivesMount)
                                    filePath = string.Format(@"{0}:\{1}\{2}", Common.Instance.WrapupDriveMount_Letter, cifs.Label, f_path);
                                else
                                    filePath = string.Format(@"{0}:{1}", cifs.Letter, f_path);
                                break;
                            }
                            else if (cifs.OrgId.Equals(fileData.Org_id))
                            {
                                //조직 하위 경로
                                string tmp = cifs.OrgPath + fileData.Path;
                                // Backslashes become forward slashes so that the prefix test below
                                // compares in the same form as cifs.Path.
                                string convertPath = tmp.Replace('\\', '/');
                                // Any other share of that organization is used only when OrgPath
                                // plus the entry's path starts with the share's Path. For example,
                                // OrgPath '/org', Path '/sub/a.doc' and share Path '/org/sub' give
                                // '/org/sub/a.doc', which is stripped to '\a.doc' and shown as
                                // 'S:\a.doc'.
                                if (convertPath.StartsWith(cifs.Path))
                                {
                                    ret = true;
                                    string no_path = convertPath.Remove(0, cifs.Path.Length).Replace('/', '\\');

                                    if (Common.Instance.UIThema.WrapupDrivesMount)
                                        filePath = string.Format(@"{0}:\{1}\{2}", Common.Instance.WrapupDriveMount_Letter, cifs.Label, no_path);
                                    else
                                        filePath = string.Format(@"{0}:{1}", cifs.Letter, no_path);

                                    break;
                                }
                                else
                                {
                                    ret = false;
                                }
                            }
                            else
                            {
                                // Shares of other organizations never match; ret stays false
                                // unless a later share succeeds.
                                ret = false;
                            }
                        }

                        if (ret == false)
                            continue;

                        orgModel = new ORGHistoryViewModel();
                        orgModel.Path = filePath;
                        orgModel.User_id = fileData.User_id;
                        orgModel.User_name = fileData.User_name;
                        if (string.IsNullOrEmpty(fileData.User_id) || string.IsNullOrEmpty(fileData.User_name))
                            orgModel.User = String.Format("{0}{1}", orgModel.User_id, orgModel.User_name);
                        else
                            orgModel.User = String.Format("{0}({1})", orgModel.User_id, orgModel.User_name);
                        // Same rule as the personal list: keep the first two space-separated
                        // fields, and a value with no space throws into the catch below.
                        if (!string.IsNullOrEmpty(fileData.Last_updated_at))
                        {
                            string[] times = fileData.Last_updated_at.Split(' ');
                            orgModel.Last_updated_at = string.Format("{0} {1}",times[0], times[1]);
                        }
                        else
                        {
                            orgModel.Last_updated_at = "";
                        }
                        // Locked for the same reason as the personal cache.
                        lock (cacheLock) FileHistoryOrgInfo.Add(orgModel);
                    }
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// 파일이력 열 클릭시 정렬하기  
        /// </summary>
        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            //내림차순, 오름차순 Flag
            if (bDescending) bDescending = false;
            else bDescending = true;

            // Sorting builds a new ordered list and copies it back into FileHistoryData. This
            // reorders the bound list itself rather than the view, so list indexes keep matching
            // display positions.
            GridViewColumnHeader columnHeader = e.OriginalSource as GridViewColumnHeader;
            if (columnHeader.Column != null)
            {
                List<ORGHistoryViewModel> sortedList = new List<ORGHistoryViewModel>();
                // The clicked column is identified by comparing its header text with the string
                // resources, so the headers must display those same resource strings.
                string columnName = columnHeader.Column.Header as string;

                if (columnName.Equals(Application.Current.Resources["Header_EditFile"] as string))
                {
                    if (bDescending)
                        sortedList = FileHistoryData.OrderByDescending(o => o.Path).ToList();
                    else
                        sortedList = FileHistoryData.OrderBy(o => o.Path).ToList();
                }
                else if (columnName.Equals(Application.Current.Resources["Header_FilePath"] as string))
                {
                    if (bDescending)
                        sortedList = FileHistoryData.OrderByDescending(o => o.User_id).ToList();
                    else
                        sortedList = FileHistoryData.OrderBy(o => o.User_id).ToList();
                }
                else if (columnName.Equals(Application.Current.Resources["Header_User"] as string))
                {
                    if (bDescending)
                        sortedList = FileHistoryData.OrderByDescending(o => o.User_name).ToList();
                    else
                        sortedList = FileHistoryData.OrderBy(o => o.User_name).ToList();
                }
                else if (columnName.Equals(Application.Current.Resources["Header_Date"] as string))
                {
                    // Dates sort as text, which matches time order only when every value uses one
                    // fixed-width format.
                    if (bDescending)
                        sortedList = FileHistoryData.OrderByDescending(o => o.Last_updated_at).ToList();
                    else
                        sortedList = FileHistoryData.OrderBy(o => o.Last_updated_at).ToList();
                }
                FileHistoryData.Clear();
                foreach (var item in sortedList)
                {
                    FileHistoryData.Add(item);
                }

                RefreshListView();
            }
        }

        /// <summary>
        /// 파일이력 더블클릭으로 연동프로그램 실행
        /// </summary>
        private void ORGhistoryList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CyraVan.Trace2("Enter");
            try
            {
                // double clicked on 'ListViewItem'
                bool isListViewItemClick = false;
                // Walks up the visual tree from the clicked element and stops at the ListView, so
                // double-clicks on headers, scrollbars or empty space open nothing.
                for (DependencyObject depObj = (DependencyObject)e.OriginalSource; depObj != null && depObj != ORGhistoryList; depObj = VisualTreeHelper.GetParent(depObj))
                {
                    if (depObj.GetType() == typeof(ListViewItem))
                    {
                        isListViewItemClick = true;
                        break;
                    }
                }

                if (isListViewItemClick)
                {
                    // ListView Item Click?
                    int indx = ORGhistoryList.SelectedIndex;
                    // SelectedIndex is -1 when nothing is selected.
                    if (indx >= 0)
                    {
                        // The path is read on the UI thread and captured, so later changes to
                        // FileHistoryData do not affect which file is launched.
                        string FilePath = FileHistoryData[indx].Path;

                        // Launched on a background task so that starting the shell does not block
                        // the UI.
                        Task.Run(() =>
                        {
                            try
                            {
                                // Opens the mapped path through the shell, that is, with the
                                // program associated with its file type.
                                System.Diagnostics.Process.Start(FilePath);
                            }
                            catch (Exception ex)
                            {
                                // Only a failure with this HResult falls back to the shell's Open
                                // With dialog; any other failure ends here without being logged.
                                if (ex.HResult == -2147467259)
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start("RUNDLL32.EXE", "shell32.dll,OpenAs_RunDLL " + FilePath);
                                    }
                                    catch (Exception e2)
                                    {
                                        CyraVan.Exception(e2.ToString());
                                    }
                                }
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2("Leave");
        }
    }
}
