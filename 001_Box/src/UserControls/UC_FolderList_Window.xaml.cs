/*
 * Drives a WPF folder browser made of two parts: a tree of server folders that can be mounted as
 * drives or named folders, and a file list for the selected folder. Folder lists come back as JSON
 * from a Propfind-style web request and are filtered by Obj_type bit tests. They are kept in
 * dictionaries on the shared Common.Instance, keyed "Href|Obj_type|Root_Obj_type" or "_ROShare|"
 * plus an org name, and the tree and file list bind to collections on that same object. Requests
 * run on worker threads, while list edits and dialogs return to the UI thread. ExitMainWindow is
 * held true while the tree is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Box.Model;
using Box.ViewModel;
using Box.View;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net;
using Box.defines;
using System.Windows;
using GartaNo.Util;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Data;
using System.IO;

namespace Box.UserControls
{
    public partial class UC_FolderList_Window : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Action codes passed to RecycleBinAction and RecycleBinActionToGrpServer. Only their
        /// equality is tested, and RECYCLEBIN_DELETE adds a confirmation dialog before any item is
        /// processed.
        /// </summary>
        const int RECYCLEBIN_DELETE = 6;
        const int RECYCLEBIN_RECOVERY = 7;

        /// <summary>
        /// Click guard for the tree's mount button. TreeView_MountBtnClick returns at once while it
        /// is true, and every exit path of Mount_Folder and UnMount_Folder sets it back to false.
        /// </summary>
        private bool DontClick = false;

        /// <summary>
        /// Set as DataContext in Init, so the button enable flags, loading overlay column and
        /// overlay visibility written to it here drive the XAML bindings.
        /// </summary>
        private readonly FolderListViewModel _FolderListViewModel = new FolderListViewModel();

        /// <summary>
        /// One share dialog instance is created with the control and reused for every share,
        /// project and secret request; CallShareWindow only refills and shows it.
        /// </summary>
        private readonly FolderShareWindow ShareWin = new FolderShareWindow();

        /// <summary>
        /// Sort direction for FileListView_HeaderClick. It flips on every header click, whichever
        /// column is clicked.
        /// </summary>
        private bool bDescending = false;

        /// <summary>
        /// Lets RecycleBinAction's worker threads show only the first error dialog of a batch. It
        /// is reset to false at the start of each batch.
        /// </summary>
        private bool bStopMessage = false;

        /// <summary>
        /// Counter for file list requests. ReadMountableFolderFiles takes a ticket from it and
        /// drops its response if a newer request was started in the meantime.
        /// </summary>
        private int fileRequestSeq = 0;

        public UC_FolderList_Window()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // Common.Instance is shared, so its folder collections and both dictionaries are
            // emptied before binding, leaving no entries from an earlier instance of this control.
            DataContext = _FolderListViewModel;

            Common.Instance.mountableFolders.Clear();
            Common.Instance.mountableFolderFiles.Clear();
            Common.Instance.Dictionary_mountableFolders.Clear();
            Common.Instance.Dictionary_mountableFolders_Sub.Clear();

            // WPF refuses to set ItemsSource while the Items collection still holds entries, so
            // both controls are cleared first.
            FileListView.Items.Clear();
            MountableFoldersTreeView.Items.Clear();

            FileListView.ItemsSource = Common.Instance.mountableFolderFiles;
            MountableFoldersTreeView.ItemsSource = Common.Instance.mountableFolders;
        }

        /// <summary>
        /// Loaded handler that starts the first tree fill. SetTreeList is async void, so this
        /// returns before the folders arrive.
        /// </summary>
        private void WindowLoad(object sender, RoutedEventArgs e)
        {
            SetTreeList();
        }

        private async void SetTreeList()
        {
            // While this is true, MountableFoldersTreeViewSelectedItemChanged does nothing, so
            // clearing and refilling the bound tree does not trigger file list requests.
            Common.Instance.ExitMainWindow = true;
            ShowLoading(FolderListViewModel.LoadAniType.TYPE_ALL, true);

            Common.Instance.mountableFolderFiles.Clear();
            Common.Instance.Dictionary_mountableFolders.Clear();
            Common.Instance.mountableFolders.Clear();

            // Only the HTTP request and the dictionary fill run off the UI thread. The bound tree
            // collection is filled afterwards in SetRootFolderListView, once the await has resumed
            // on the UI thread.
            await Task.Run(() =>
            {
                // Passing null builds the root request with fixed Target, Parent and Type values.
                // A null base folder also makes every accepted entry its own root by copying
                // Obj_type into Root_Obj_type.
                SetDictionary_FolderList(ReadMountableFolders(null), null);
            });
            SetRootFolderListView();

            ShowLoading(FolderListViewModel.LoadAniType.TYPE_ALL, false);
            Common.Instance.ExitMainWindow = false;
        }

        private void SetRootFolderListView()
        {
            try
            {
                // When called from SetTreeList, the dictionary holds only root-request results, so
                // every entry is flagged RootFolder here.
                foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders)
                {
                    item.Value.RootFolder = true;
                    // Entries with bit 256 go to index 0, ahead of the rest, so several such
                    // entries end up in reverse dictionary order.
                    if ((item.Value.Obj_type & 256) == 256)
                    {
                        Common.Instance.mountableFolders.Insert(0, item.Value);
                    }
                    else
                    {
                        Common.Instance.mountableFolders.Add(item.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a form-encoded Propfind request for the children of one folder and returns the
        /// raw JSON text. It returns an empty string when the request reports failure or throws.
        /// Href, Parent and Obj_type are URL-encoded; Level, Start and Limit are always 0 and
        /// Object is 1.
        /// </summary>
        private string ReadMountableFolders(MountableFolder folder)
        {
            CyraVan.Trace2("Enter");
            string response = string.Empty;
            bool res = false;
            try
            {
                StringBuilder parameter = new StringBuilder();
                parameter.Append("Action=Propfind&");

                if (folder != null)
                {
                    parameter.Append("Target=" + WebUtility.UrlEncode(folder.Href) + "&");
                    parameter.Append("Parent=" + WebUtility.UrlEncode(folder.Parent) + "&");
                    parameter.Append("Type=" + WebUtility.UrlEncode(folder.Obj_type.ToString()) + "&");
                }
                else
                {
                    parameter.Append("Target=1&");
                    parameter.Append("Parent=1&");
                    parameter.Append("Type=73&");
                }

                // Server text language follows the OS culture flag: ko-KR when it is set, en-US
                // otherwise.
                string language = Common.Instance.bOsCurrentCultureKR ? "ko-KR" : "en-US";
                parameter.Append("Language=" + language + "&");
                parameter.Append("Level=0&");
                parameter.Append("Start=0&");
                parameter.Append("Limit=0&");
                parameter.Append("Object=1");

                res = Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/cifsClientFolderList.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), parameter.ToString(), out response);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                Common.Instance.ShowMessageBox(Application.Current.Resources["FolderList error"] as string, null, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
            }
            CyraVan.Trace2("Leave");
            // Callers test for an empty string, so a failed request reads the same as a folder
            // with no children.
            return res ? response : string.Empty;
        }

        /// <summary>
        /// Parses one folder-list response and adds the accepted children of baseFolder (or the
        /// roots, when baseFolder is null) to Dictionary_mountableFolders. Each accepted entry gets
        /// its parent links, its mount state and a placeholder child when it has subfolders. The
        /// caller then links dictionary entries into Folders lists by ParentFolder.Key.
        /// </summary>
        private void SetDictionary_FolderList(string response, MountableFolder baseFolder)
        {
            try
            {
                // Anything under 5 characters is treated as no data; an empty JSON array "[]" is
                // only 2 characters.
                if (string.IsNullOrEmpty(response) || response.Length < 5)
                {
                    return;
                }
                JArray results = JArray.Parse(response);
                if (results != null)
                {
                    bool bMakeOrgFolder = false;
                    // A root base folder that carries bits 65536, 8, 512 and 1 together gets an
                    // extra grouping level. One synthetic folder is made per distinct Linkdir_org,
                    // and every accepted child is placed beneath the matching one.
                    if (baseFolder != null && baseFolder.RootFolder)
                    {
                        if ((baseFolder.Obj_type & 65536) == 65536 &&
                             (baseFolder.Obj_type & 8) == 8 &&
                             (baseFolder.Obj_type & 512) == 512 &&
                             (baseFolder.Obj_type & 1) == 1)
                        {
                            bMakeOrgFolder = true;

                            List<string> ListOrg = new List<string>();
                            // This first pass only collects the distinct Linkdir_org values, in
                            // first-seen order; children with A, B, A give the list A, B. Entries
                            // that the filter below later rejects still create a grouping folder,
                            // because no filtering happens in this pass.
                            foreach (JObject result in results)
                            {
                                MountableFolder mf = JsonConvert.DeserializeObject<MountableFolder>(result.ToString());
                                var bFind = false;
                                for (int i = 0; i < ListOrg.Count; i++)
                                {
                                    if (ListOrg[i].Equals(mf.Linkdir_org))
                                    {
                                        bFind = true;
                                        break;
                                    }
                                }
                                if (!bFind)
                                {
                                    ListOrg.Add(mf.Linkdir_org);
                                }
                            }
                            foreach (var orgstr in ListOrg)
                            {
                                // Synthetic folders have no Href and are keyed "_ROShare|" plus
                                // the org name. They are marked loaded and expanded, so the tree
                                // shows them open without requesting anything from the server.
                                MountableFolder orgFolder = new MountableFolder();
                                orgFolder.ParentFolder = baseFolder;
                                orgFolder.Root_Obj_type = baseFolder.Root_Obj_type;
                                orgFolder.DisplayName = orgstr;
                                orgFolder.Key = "_ROShare|" + orgstr;
                                orgFolder.IsMounted = false;
                                orgFolder.Mount = "N";
                                orgFolder.Obj_type = baseFolder.Obj_type;
                                orgFolder.IsLoaded = true;
                                orgFolder.IsExpanded = true;

                                // Add throws if a grouping folder with this key is already
                                // present. The outer catch then logs it and abandons the rest of
                                // the response.
                                Common.Instance.Dictionary_mountableFolders.Add(orgFolder.Key, orgFolder);
                            }
                        }
                    }

                    foreach (JObject result in results)
                    {
                        MountableFolder mf = JsonConvert.DeserializeObject<MountableFolder>(result.ToString());

                        // Entries whose Flag is "N", in any case, fall into this empty branch and
                        // are dropped. A null Flag throws here, and the catch ends processing of
                        // the response.
                        if (mf.Flag.ToUpper().Equals("N"))
                        {
                        }
                        else if (((mf.Obj_type & 1) == 1 &&       // cifs 마운트 대상
                            (mf.Obj_type & 4194304) != 4194304 &&
                            (mf.Obj_type & 8388608) != 8388608 &&
                            (mf.Obj_type & 16777216) != 16777216 &&
                            (mf.Obj_type & 33554432) != 33554432 &&
                            (mf.Obj_type & 67108864) != 67108864 &&
                            (mf.Obj_type & 134217728) != 134217728 &&
                            (mf.Obj_type & 268435456) != 268435456 &&           // 개인폴더 이동설치 폴더 제외
                            (mf.Obj_type & 536870912) != 536870912))   // 외부전송 휴지통 폴더 제외
                        {
                            // Within the accepted set, entries carrying 1073741824, 512, 8 and 1
                            // together are dropped.
                            if ((mf.Obj_type & 1073741824) == 1073741824 &&                // Person Folder root
                                (mf.Obj_type & 512) == 512 &&
                                (mf.Obj_type & 8) == 8 &&
                                (mf.Obj_type & 1) == 1)
                            {
                                continue;   // 개인폴더 root는 제외
                            }


                            // Entries with the 65536|8|512|1 combination are dropped as children
                            // too; they appear only as roots.
                            if ((mf.Obj_type & 65536) == 65536 &&
                                 (mf.Obj_type & 8) == 8 &&
                                 (mf.Obj_type & 512) == 512 &&
                                 (mf.Obj_type & 1) == 1)
                            {
                                continue;
                            }

                            // A 128|16|8|1 entry is kept through this empty branch. Only entries
                            // that fail it reach the broader 16|8|1 test that rejects them, so the
                            // order of these two tests matters.
                            if ((mf.Obj_type & 128) == 128 && // Taskforce root
                                (mf.Obj_type & 16) == 16 &&
                                (mf.Obj_type & 8) == 8 &&
                                (mf.Obj_type & 1) == 1)
                            {
                            }
                            else if ((mf.Obj_type & 16) == 16 &&      // cifs 마운트 대상 제외
                                    (mf.Obj_type & 8) == 8 &&
                                    (mf.Obj_type & 1) == 1)
                            {
                                continue;
                            }

                            // Children of a grouped base hang under their "_ROShare|" folder and
                            // take its Root_Obj_type, which was copied from the base. Other
                            // children hang directly under baseFolder, and roots become their own
                            // Root_Obj_type.
                            if (baseFolder != null)
                            {
                                if(bMakeOrgFolder)
                                {
                                    string orgKey = "_ROShare|" + mf.Linkdir_org;

                                    mf.ParentFolder = Common.Instance.Dictionary_mountableFolders[orgKey];
                                    mf.Root_Obj_type = Common.Instance.Dictionary_mountableFolders[orgKey].Root_Obj_type;
                                }
                                else
                                {
                                    mf.ParentFolder = baseFolder;
                                    mf.Root_Obj_type = baseFolder.Root_Obj_type;
                                }
                            }
                            else
                            {
                                mf.Root_Obj_type = mf.Obj_type;
                            }

                            // IsMounted is derived from the local mount list by Original_path, so
                            // the tree reflects drives that were mounted before this load.
                            if (mf.Original_path != null && Common.Instance.IsMountedPath(mf.Original_path))
                            {
                                mf.IsMounted = true;
                            }

                            // Folders with bit 4 never get a placeholder. For the rest,
                            // ExistSubFolders issues one more request per child, and one empty
                            // MountableFolder is added so the tree shows an expander;
                            // SetSubFolderList and RefreshFolderList replace it later.
                            if ((mf.Obj_type & 4) != 4)
                            {
                                if (ExistSubFolders(mf))
                                {
                                    MountableFolder subFolder = new MountableFolder();
                                    subFolder.ParentFolder = mf;
                                    mf.Folders.Add(subFolder);
                                }
                            }

                            // For example, Href "42", Obj_type 9 and Root_Obj_type 9 give the key
                            // "42|9|9". The same server folder reached from different roots
                            // therefore gets different keys.
                            mf.Key = string.Format("{0}|{1}|{2}", mf.Href, mf.Obj_type, mf.Root_Obj_type);
                            // On a key clash with an entry of the same Obj_type whose Vir_path
                            // equals baseFolder's, the new entry is not added. Any other clash
                            // appends Parent, e.g. "42|9|9|7", so both entries are kept.
                            if (Common.Instance.Dictionary_mountableFolders.ContainsKey(mf.Key))
                            {
                                // 존재하는 폴더는 리스트에서 폴더가 펼쳐져 있는 지에 대한 여부를 새로운 항목에 적용하여 UI 에서 해당처리  
                                if (Common.Instance.Dictionary_mountableFolders[mf.Key].Obj_type == mf.Obj_type &&
                                    Common.Instance.Dictionary_mountableFolders[mf.Key].Vir_path == baseFolder.Vir_path  )
                                {
                                    mf.IsExpanded = Common.Instance.Dictionary_mountableFolders[mf.Key].IsExpanded;
                                    continue;
                                }

                                mf.Key = string.Format("{0}|{1}|{2}|{3}", mf.Href, mf.Obj_type, mf.Root_Obj_type, mf.Parent);
                            }

                            // Add throws if even the extended key already exists, and the catch
                            // then ends processing of the remaining entries.
                            Common.Instance.Dictionary_mountableFolders.Add(mf.Key, mf);
                            // Grouped children are linked into their grouping folder's Folders
                            // here, because SetSubFolderList only links entries whose ParentFolder
                            // is the expanded folder itself.
                            if (bMakeOrgFolder)
                            {
                                string orgKey = "_ROShare|" + mf.Linkdir_org;
                                Common.Instance.Dictionary_mountableFolders[orgKey].Folders.Add(mf);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Loads the children of one folder into the dictionary and rebuilds its Folders list from
        /// every entry whose ParentFolder.Key equals the folder's key. Folders with bit 4 are
        /// inserted at the front; the rest are appended in dictionary order. It runs on a worker
        /// thread when called from the Expanded handler.
        /// </summary>
        public void SetSubFolderList(MountableFolder folder)
        {
            try
            {
                // Clearing removes the placeholder child added when the folder was first listed.
                // The lookup throws if the folder's key is not in the dictionary; the catch logs
                // it and the folder stays unloaded.
                if (Common.Instance.Dictionary_mountableFolders[folder.Key].Folders != null)
                {
                    Common.Instance.Dictionary_mountableFolders[folder.Key].Folders.Clear();
                }

                // The request uses the dictionary's copy of the folder, while the folder object
                // passed in is used as the base for parent links.
                SetDictionary_FolderList(ReadMountableFolders(Common.Instance.Dictionary_mountableFolders[folder.Key]), folder);

                // ToList takes a snapshot of the matches because the loop body edits collections
                // on the same dictionary values. IsLoaded is set only when at least one child is
                // found, so a folder with no children is requested again on its next expansion.
                foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders.Where(subItem => subItem.Value.ParentFolder != null && subItem.Value.ParentFolder.Key == folder.Key).ToList())
                {
                    Common.Instance.Dictionary_mountableFolders[folder.Key].IsLoaded = true;
                    if ((item.Value.Obj_type & 4) == 4)
                    {
                        Common.Instance.Dictionary_mountableFolders[folder.Key].Folders.Insert(0, item.Value);
                    }
                    else
                    {
                        Common.Instance.Dictionary_mountableFolders[folder.Key].Folders.Add(item.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Answers whether a folder has at least one child that passes the bit filter, returning
        /// true at the first such entry without parsing the rest. A 2097152|1 entry whose Flag is
        /// "N" does not count. Any exception shows a message box and counts as no children.
        /// </summary>
        private bool ExistSubFolders(MountableFolder baseFolder)
        {
            string response = ReadMountableFolders(baseFolder);

            try
            {
                // An empty string from ReadMountableFolders, which includes a failed request,
                // gives false.
                if (!string.IsNullOrEmpty(response))
                {
                    JArray results = JArray.Parse(response);
                    foreach (JObject result in results)
                    {
                        MountableFolder mf = JsonConvert.DeserializeObject<MountableFolder>(result.ToString());
                        if (((mf.Obj_type & 1) == 1 &&       // cifs 마운트 대상
                            (mf.Obj_type & 4194304) != 4194304 &&
                            (mf.Obj_type & 8388608) != 8388608 &&
                            (mf.Obj_type & 16777216) != 16777216 &&
                            (mf.Obj_type & 33554432) != 33554432 &&
                            (mf.Obj_type & 67108864) != 67108864 &&
                            (mf.Obj_type & 134217728) != 134217728 &&
                            (mf.Obj_type & 268435456) != 268435456 &&           // 개인폴더 이동설치 폴더 제외
                            (mf.Obj_type & 536870912) != 536870912))   // 외부전송 휴지통 폴더 제외
                        {
                            if ((mf.Obj_type & 2097152) == 2097152 &&     // secret folder root 제외
                                (mf.Obj_type & 1) == 1)
                            {
                                if (mf.Flag.ToUpper().Equals("N"))
                                {
                                    continue;
                                }
                            }
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("ExistMountableFodlers {0}", e.ToString()));
                return false;
            }
        }


        /// <summary>
        /// Refreshes the tree's default collection view on the UI thread through BeginInvoke, so it
        /// can be called from the worker thread that runs RefreshFolderList. It returns before the
        /// refresh happens.
        /// </summary>
        private void Refresh_ListView()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(MountableFoldersTreeView.ItemsSource);
                    view.Refresh();
                }
                catch (Exception e)
                {
                    CyraVan.Exception(e.ToString());
                }
            });
        }

        /// <summary>
        /// Shows or hides the loading animation. TYPE_ALL puts the overlay in grid column 0 and any
        /// other type in column 4. Start and stop go through the LoadingImg storyboard resource.
        /// </summary>
        public void ShowLoading(FolderListViewModel.LoadAniType type, bool Show)
        {
            if(type == FolderListViewModel.LoadAniType.TYPE_ALL)
            {
                _FolderListViewModel.AniBorder_GridColumn = 0;
            }
            else
            {
                _FolderListViewModel.AniBorder_GridColumn = 4;
            }

            if (Show)
            {
                ((Storyboard)FindResource("LoadingImg")).Begin();
                _FolderListViewModel.AniBorder_Visibility = Visibility.Visible;
                Console.WriteLine("### loading start");
            }
            else
            {
                _FolderListViewModel.AniBorder_Visibility = Visibility.Collapsed;
                ((Storyboard)FindResource("LoadingImg")).Stop();
                Console.WriteLine("=== loading end");
            }
        }

        /// <summary>
        /// Refresh button handler, also called with null arguments after a share deletion. It
        /// resets the file-list columns and buttons, empties the file list and the staging
        /// dictionary, then rebuilds the tree on a worker thread. The folder size update is started
        /// without being awaited.
        /// </summary>
        public async void Refresh_BtnClick(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            ShowLoading(FolderListViewModel.LoadAniType.TYPE_ALL, true);

            try
            {
                Task.Run(() => { Common.Instance.SetMountFolderSize(); });
                ColumnHeader_CheckBox.Width = 0;
                ColumnHeader_RestorePath.Width = 0;
                ColumnHeader_Date.Header = Common.Instance.GetString("Header_Date");

                _FolderListViewModel.SetBtnMenuInit();

                // Dictionary_mountableFolders_Sub must be empty before RefreshFolderList runs,
                // because it Adds into it and would throw on a key left over from an earlier
                // refresh.
                Common.Instance.mountableFolderFiles.Clear();
                Common.Instance.Dictionary_mountableFolders_Sub.Clear();

                await Task.Run(() => {
                    RefreshFolderList();
                });
            }
            catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            ShowLoading(FolderListViewModel.LoadAniType.TYPE_ALL, false);
            CyraVan.Trace2("Leave");
        }

        private void RefreshFolderList()
        {
            // Rebuilds the tree while keeping expansion and load state. Roots stay; loaded folders
            // are re-requested into the staging dictionary Dictionary_mountableFolders_Sub; all
            // non-root entries are removed from the main dictionary; staged entries are merged
            // back; and every Folders list is rebuilt from ParentFolder keys.
            Common.Instance.ExitMainWindow = true;      // 오른쪽 폴더리스트에서 선택된 폴더 경로를 보여주는 status bar 업데이트를 막기 위해 flag값 줌

            // refreshList holds the Obj_type of roots that no longer have children, and their
            // descendants are purged below. ShareRootFolderKey remembers the root with bits 65536,
            // 8, 512 and 1, whose children are regrouped later.
            List<int> refreshList = new List<int>();
            List<String> deleteItemKeys = new List<String>();
            List<MountableFolder> subFolders = new List<MountableFolder>();
            string ShareRootFolderKey = string.Empty;
            foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders.Where(item => item.Value.RootFolder).ToList())
            {
                // A root that still has children keeps its IsLoaded and IsExpanded flags, and its
                // list is reduced to one placeholder. A root without children is cleared and
                // marked unloaded and collapsed.
                if (ExistSubFolders(item.Value))
                {
                    Common.Instance.Dictionary_mountableFolders[item.Key].Folders.Clear();
                    MountableFolder folder = new MountableFolder();
                    folder.ParentFolder = item.Value;
                    item.Value.Folders.Add(folder);
                }
                else
                {
                    Common.Instance.Dictionary_mountableFolders[item.Key].Folders.Clear();
                    Common.Instance.Dictionary_mountableFolders[item.Key].IsLoaded = false;
                    Common.Instance.Dictionary_mountableFolders[item.Key].IsExpanded = false;
                    refreshList.Add(item.Value.Obj_type);
                }

                if ((item.Value.Obj_type & 65536) == 65536 &&
                     (item.Value.Obj_type & 8) == 8 &&
                     (item.Value.Obj_type & 512) == 512 &&
                     (item.Value.Obj_type & 1) == 1)
                {
                    ShareRootFolderKey = item.Key;
                }
            }

            // Removes every non-root entry whose Root_Obj_type equals a recorded root type. Values
            // and Keys are snapshotted again with ToList on each pass, and the index is reset
            // after a removal because removal shifts positions.
            foreach (int value in refreshList)
            {
                for (int i = 0; i < Common.Instance.Dictionary_mountableFolders.Count(); i++)
                {
                    string key = string.Empty;
                    int Root_Obj_type = Common.Instance.Dictionary_mountableFolders.Values.ToList()[i].Root_Obj_type;
                    bool RootFolder = Common.Instance.Dictionary_mountableFolders.Values.ToList()[i].RootFolder;


                    if (Root_Obj_type == value && RootFolder == false)
                    {
                        key = Common.Instance.Dictionary_mountableFolders.Keys.ToList()[i];
                    }
                    if (!string.IsNullOrEmpty(key))
                    {
                        Common.Instance.Dictionary_mountableFolders.Remove(key);
                        i = 0;
                    }
                }
            }

            // Every loaded entry is requested again, including non-root entries still present at
            // this point. Grouping folders are skipped because they have no server Href.
            foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders.Where(item => item.Value.IsLoaded).ToList())
            {
                if (item.Key.StartsWith("_ROShare|"))
                {
                    continue;
                }

                string response = ReadMountableFolders(item.Value);

                try
                {
                    // The same under-5-characters rule applies as in SetDictionary_FolderList. The
                    // catch below covers only this entry, so one bad response does not stop the
                    // loop.
                    if (string.IsNullOrEmpty(response) || response.Length < 5)
                    {
                        continue;
                    }
                    JArray results = JArray.Parse(response);
                    if (results != null)
                    {
                        foreach (JObject result in results)
                        {
                            MountableFolder mf = JsonConvert.DeserializeObject<MountableFolder>(result.ToString());

                            // This pass applies only the Flag and high-bit filter, without the
                            // root, grouping and 16|8|1 exclusions used when the tree is first
                            // loaded.
                            if (mf.Flag.ToUpper().Equals("N"))
                            {
                            }
                            else if (((mf.Obj_type & 1) == 1 &&       // cifs 마운트 대상
                                (mf.Obj_type & 4194304) != 4194304 &&
                                (mf.Obj_type & 8388608) != 8388608 &&
                                (mf.Obj_type & 16777216) != 16777216 &&
                                (mf.Obj_type & 33554432) != 33554432 &&
                                (mf.Obj_type & 67108864) != 67108864 &&
                                (mf.Obj_type & 134217728) != 134217728 &&
                                (mf.Obj_type & 268435456) != 268435456 &&           // 개인폴더 이동설치 폴더 제외
                                (mf.Obj_type & 536870912) != 536870912))   // 외부전송 휴지통 폴더 제외
                            {
                                // Looks for the entry this child had before the refresh, under
                                // either key form. A match on Href, Obj_type, Original_path and
                                // Vir_path whose parent (or, for a grouped entry, its grandparent)
                                // is the folder being refreshed passes its key, IsExpanded and
                                // IsLoaded to the new object.
                                foreach (KeyValuePair<string, MountableFolder> subItem in Common.Instance.Dictionary_mountableFolders.Where(t => t.Key == string.Format("{0}|{1}|{2}", mf.Href, mf.Obj_type, item.Value.Root_Obj_type) || t.Key == string.Format("{0}|{1}|{2}|{3}", mf.Href, mf.Obj_type, item.Value.Root_Obj_type, mf.Parent)).ToList())
                                {
                                    if (subItem.Value.Href == mf.Href &&
                                        subItem.Value.Obj_type == mf.Obj_type &&
                                        subItem.Value.Original_path == mf.Original_path &&
                                        subItem.Value.Vir_path == mf.Vir_path )
                                    {
                                        var subFolderPKey = subItem.Value.ParentFolder.Key;
                                        //  RO Share inner folder 처리
                                        if( subFolderPKey.StartsWith("_ROShare|") )
                                        {
                                            subFolderPKey = subItem.Value.ParentFolder.ParentFolder.Key;
                                        }

                                        // 키가 같아야 refresh 시 인식됨 (하위 폴더 중복 표시 방지)
                                        if (item.Value.Key == subFolderPKey)
                                        {
                                            // Reusing the old key lets the merge and relinking
                                            // below treat the object as the same node instead of
                                            // showing it twice.
                                            mf.Key = subItem.Key;
                                            mf.IsExpanded = subItem.Value.IsExpanded;
                                            mf.IsLoaded = subItem.Value.IsLoaded;
                                        }
                                    }
                                }
                                // A child not seen before gets the three-part key, built from the
                                // refreshed folder's Root_Obj_type.
                                if (string.IsNullOrEmpty(mf.Key))
                                {
                                    mf.Key = string.Format("{0}|{1}|{2}", mf.Href, mf.Obj_type, item.Value.Root_Obj_type);
                                }

                                #region + 부모폴더 데이터 타입 설정
                                // Parent is always set to the refreshed folder here; grouped
                                // children are moved under their grouping folder in the regroup
                                // pass below.
                                mf.ParentFolder = item.Value;
                                mf.Root_Obj_type = item.Value.Root_Obj_type;
                                #endregion

                                if (mf.Original_path != null && Common.Instance.IsMountedPath(mf.Original_path))
                                {
                                    mf.IsMounted = true;
                                }

                                // 하위 폴더가 존재하는 지 판단
                                if ((mf.Obj_type & 4) != 4)
                                {
                                    if (ExistSubFolders(mf))
                                    {
                                        MountableFolder subFolder = new MountableFolder();
                                        subFolder.ParentFolder = mf;
                                        mf.Folders.Add(subFolder);
                                    }
                                }

                                // On a clash inside the staging dictionary the Parent value is
                                // appended. Add still throws if that key is also taken, and the
                                // per-entry catch logs it, skipping the rest of that folder's
                                // response.
                                if (Common.Instance.Dictionary_mountableFolders_Sub.ContainsKey(mf.Key))
                                {
                                    mf.Key = string.Format("{0}|{1}|{2}|{3}", mf.Href, mf.Obj_type, item.Value.Root_Obj_type, mf.Parent);
                                }
                                Common.Instance.Dictionary_mountableFolders_Sub.Add(mf.Key, mf);

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CyraVan.Exception(ex.ToString());
                }
            }

            // Removes every non-root entry, grouping folders included, so only roots remain before
            // the staged entries are merged back.
            foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders.Where(item => item.Value.RootFolder == false).ToList())
            {
                deleteItemKeys.Add(item.Key);
            }

            for (int i = 0; i < deleteItemKeys.Count(); i++)
            {
                if (Common.Instance.Dictionary_mountableFolders.ContainsKey(deleteItemKeys[i])) 
                {
                    Common.Instance.Dictionary_mountableFolders.Remove(deleteItemKeys[i]);

                }
            }


            // 대외공유가 Parent 값이 다르지만 실제 Root 가 같은 하위 폴더가 존재하므로 Root 값을 통해 Parent를 갱신해야함 
            foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders_Sub.Where(item => item.Value.ParentFolder.Key == ShareRootFolderKey).ToList())
            {
                // Staged children whose parent is the grouping root are moved under a "_ROShare|"
                // folder named after their Linkdir_org, which is created on first use. The
                // Root_Obj_type test must also pass, so children staged under another root are
                // untouched.
                if ((item.Value.Root_Obj_type & 65536) == 65536 &&
                     (item.Value.Root_Obj_type & 8) == 8 &&
                     (item.Value.Root_Obj_type & 512) == 512 &&
                     (item.Value.Root_Obj_type & 1) == 1)
                {
                    string newRootKey = "_ROShare|" + item.Value.Linkdir_org;
                    if(!Common.Instance.Dictionary_mountableFolders.ContainsKey(newRootKey))
                    {
                        MountableFolder newMountableFolder = new MountableFolder();
                        newMountableFolder.ParentFolder = item.Value.ParentFolder;
                        newMountableFolder.Root_Obj_type = item.Value.Root_Obj_type;
                        newMountableFolder.DisplayName = item.Value.Linkdir_org;
                        newMountableFolder.Key = "_ROShare|" + item.Value.Linkdir_org;
                        newMountableFolder.IsMounted = false;
                        newMountableFolder.Mount = "N";
                        // A newly created grouping folder copies Obj_type from the root it sits
                        // under, like the grouping folders built in SetDictionary_FolderList.
                        newMountableFolder.Obj_type = item.Value.ParentFolder.Obj_type;
                        newMountableFolder.IsLoaded = true;
                        newMountableFolder.IsExpanded = true;


                        Common.Instance.Dictionary_mountableFolders_Sub[item.Key].ParentFolder = newMountableFolder;
                        Common.Instance.Dictionary_mountableFolders.Add(newRootKey, newMountableFolder);
                    }
                    else
                    {
                        Common.Instance.Dictionary_mountableFolders_Sub[item.Key].ParentFolder = Common.Instance.Dictionary_mountableFolders[newRootKey];

                    }
                }
            }

            //마운트폴더가 리스트에 존재하지않을시 값추가.
            foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders_Sub.ToList())
            {
                // Staged entries are added only under keys not yet taken. A clash with a root or
                // grouping-folder key is logged as a warning and the staged entry is dropped.
                if (!Common.Instance.Dictionary_mountableFolders.ContainsKey(item.Key))
                {
                    Common.Instance.Dictionary_mountableFolders.Add(item.Key, item.Value);
                }
                else
                {
                    CyraVan.Warrning($"폴더리스트 새로고침 {item.Key} : {item.Value.Original_path}");
                }
            }

            // Relinks the tree: for each entry, every dictionary entry naming it as ParentFolder
            // is appended to its Folders, and the list is sorted again by DisplayName. A list
            // holding only the nameless placeholder is emptied before the first real child, and
            // any parent with children is marked loaded.
            foreach (KeyValuePair<string, MountableFolder> pfor in Common.Instance.Dictionary_mountableFolders.ToList())
            {
                foreach (KeyValuePair<string, MountableFolder> sitem in Common.Instance.Dictionary_mountableFolders.Where(subItem => subItem.Value.ParentFolder != null && subItem.Value.ParentFolder.Key == pfor.Key).ToList())
                {
                    if (Common.Instance.Dictionary_mountableFolders[pfor.Key].Folders != null && Common.Instance.Dictionary_mountableFolders[pfor.Key].Folders.Count == 0)
                    {
                        Common.Instance.Dictionary_mountableFolders[pfor.Key].Folders.Clear();
                    }

                    if (Common.Instance.Dictionary_mountableFolders[pfor.Key].Folders.Count == 1 && string.IsNullOrEmpty(Common.Instance.Dictionary_mountableFolders[pfor.Key].Folders[0].DisplayName))
                    {
                        Common.Instance.Dictionary_mountableFolders[pfor.Key].Folders.Clear();
                    }
                    Common.Instance.Dictionary_mountableFolders[pfor.Key].IsLoaded = true;

                    Common.Instance.Dictionary_mountableFolders[pfor.Key].Folders.Add(sitem.Value);

                    // Sorting uses string CompareTo on DisplayName after every single addition, so
                    // a child with a null name throws. The exception reaches Refresh_BtnClick
                    // through the awaited task.
                    Common.Instance.Dictionary_mountableFolders[pfor.Key].Folders.Sort((p1, p2) => p1.DisplayName.CompareTo(p2.DisplayName));
                }
            }

            // The view refresh is queued to the UI thread. ExitMainWindow is cleared right after
            // queueing, not after the refresh has run.
            Refresh_ListView();
            Common.Instance.ExitMainWindow = false;
        }
        /// <summary>
        /// 하위 폴더 존재여부 체크 및 마운트 가능한 폴더 판단
        /// null 인 경우 baseFolder를 찾을 수 없음
        /// </summary>
        public bool ExistMountableFolders(MountableFolder baseFolder)
        {
            // Does the request of ReadMountableFolders and the child test of ExistSubFolders in
            // one call, returning true at the first child that passes the bit filter. A child with
            // bits 2097152 and 1 whose Flag is "N" is skipped. Any exception shows the folder-list
            // error box and gives false.
            CyraVan.Trace2("Enter");

            string response = string.Empty;
            bool res = false;
            try
            {

                StringBuilder parameter = new StringBuilder();
                parameter.Append("Action=Propfind&");
                if (baseFolder != null)
                {
                    parameter.Append("Target=" + WebUtility.UrlEncode(baseFolder.Href) + "&");
                    parameter.Append("Parent=" + WebUtility.UrlEncode(baseFolder.Parent) + "&");
                    parameter.Append("Type=" + WebUtility.UrlEncode(baseFolder.Obj_type.ToString()) + "&");
                }
                else
                {
                    parameter.Append("Target=1&");
                    parameter.Append("Parent=1&");
                    parameter.Append("Type=73&");
                }
                string language = "ko-KR";
                if (!Common.Instance.bOsCurrentCultureKR) language = "en-US";
                parameter.Append("Language=" + language + "&");
                parameter.Append("Level=0&");
                parameter.Append("Start=0&");
                parameter.Append("Limit=0&");
                parameter.Append("Object=1");

                res = Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/cifsClientFolderList.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), parameter.ToString(), out response);

                JArray results = JArray.Parse(response);

                foreach (JObject result in results)
                {
                    MountableFolder mf = JsonConvert.DeserializeObject<MountableFolder>(result.ToString());
                    if (((mf.Obj_type & 1) == 1 &&       // cifs 마운트 대상
                        (mf.Obj_type & 4194304) != 4194304 &&
                        (mf.Obj_type & 8388608) != 8388608 &&
                        (mf.Obj_type & 16777216) != 16777216 &&
                        (mf.Obj_type & 33554432) != 33554432 &&
                        (mf.Obj_type & 67108864) != 67108864 &&
                        (mf.Obj_type & 134217728) != 134217728 &&
                        (mf.Obj_type & 268435456) != 268435456 &&               // 개인폴더 이동설치 폴더 제외
                        (mf.Obj_type & 536870912) != 536870912))       // 외부전송 휴지통 폴더 제외
                    {
                        if ((mf.Obj_type & 2097152) == 2097152 &&     // secret folder root 제외
                            (mf.Obj_type & 1) == 1)
                        {
                            if (mf.Flag.ToUpper().Equals("N"))
                            {
                                continue;
                            }
                        }

                        CyraVan.Trace2("Leave");
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
                Common.Instance.ShowMessageBox(Application.Current.Resources["FolderList error"] as string, null, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                return false;
            }
        }

        #region treeview event
        /// <summary>
        /// Handles Expanded as it bubbles up from any TreeViewItem; the folder is that item's
        /// DataContext. Folders with bit 4 are not loaded. The IsExpanded guard turns repeated
        /// events for an open folder into no-ops, and children are requested on a worker thread
        /// only for a folder not yet loaded.
        /// </summary>
        private async void MountableFoldersTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            Console.WriteLine("=========== Expanded");
            ShowLoading(FolderListViewModel.LoadAniType.TYPE_ALL, true);
            MountableFolder folder = (MountableFolder)(e.OriginalSource as TreeViewItem).DataContext;
            if ((folder.Obj_type & 4) != 4)
            {
                try
                {
                    if (!folder.IsExpanded)
                    {
                        folder.IsExpanded = true;
                        // Expansion is mirrored into the dictionary copy, which RefreshFolderList
                        // reads to keep the folder open after a refresh. The lookup throws for an
                        // object without a dictionary key, such as a placeholder, and the catch
                        // logs it.
                        Common.Instance.Dictionary_mountableFolders[folder.Key].IsExpanded = true;
                        if (!folder.IsLoaded)
                        {
                            await Task.Run(() =>
                            {
                                SetSubFolderList(folder);
                            });
                        }
                        Refresh_ListView();
                    }
                }
                catch (Exception err)
                {
                    CyraVan.Exception(err.ToString());
                }
            }
            ShowLoading(FolderListViewModel.LoadAniType.TYPE_ALL, false);
            CyraVan.Trace2("Leave");
        }
        /// <summary>
        /// Mirrors a collapse into the dictionary so that a later refresh keeps the folder closed.
        /// Nothing is unloaded.
        /// </summary>
        private void MountableFoldersTreeView_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                MountableFolder folder = (MountableFolder)(e.OriginalSource as TreeViewItem).DataContext;
                if (folder.IsExpanded)
                {
                    folder.IsExpanded = false;
                    Common.Instance.Dictionary_mountableFolders[folder.Key].IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }


        /// <summary>
        /// Reloads the file list for the newly selected folder and sets which buttons are enabled
        /// from its Obj_type bits, its Root_Obj_type and the user's WebPolicy.Approve level.
        /// Branches are tested in order and only the first match applies, so narrower combinations
        /// must stay before broader ones; for example, 65536|8|512|1 is caught before the plain
        /// 65536|1 test.
        /// </summary>
        private void MountableFoldersTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            CyraVan.Trace2("Enter");
            Console.WriteLine("================ SelectedItem");
            try
            {
                // Skipped while a tree load or refresh holds ExitMainWindow, so rebuilding the
                // bound tree does not fire file requests.
                if(!Common.Instance.ExitMainWindow)
                {
                    Common.Instance.MouseCursorActionWait(true);

                    // All buttons and the recycle-bin columns are reset first; each branch below
                    // only turns on what applies to it.
                    _FolderListViewModel.SetBtnMenuInit();
                    ColumnHeader_CheckBox.Width = 0;
                    ColumnHeader_RestorePath.Width = 0;
                    ColumnHeader_Date.Header = Common.Instance.GetString("Header_Date");



                    Common.Instance.StatusBarWindow._StatusViewModel.Status_Text = string.Empty;

                    MountableFolder selectedFolder = (MountableFolder)MountableFoldersTreeView.SelectedItem;
                    // ReadMountableFolderFiles is async void and returns at its first await, so
                    // the button setup below runs while the file request is still in flight.
                    ReadMountableFolderFiles(selectedFolder);

                    if ((selectedFolder.Obj_type & 65536) == 65536 &&
                          (selectedFolder.Obj_type & 8) == 8 &&
                          (selectedFolder.Obj_type & 512) == 512 &&
                          (selectedFolder.Obj_type & 1) == 1)
                    {
                    }
                    else if ((selectedFolder.Obj_type & 65536) == 65536 &&      // public root 폴더
                    (selectedFolder.Obj_type & 1) == 1)
                    {
                        if (!string.IsNullOrEmpty(selectedFolder.Owner)) Common.Instance.StatusBarWindow._StatusViewModel.Status_Text =
                                 (Application.Current.Resources["Owner_Info"] as string) + " " + selectedFolder.Owner;

                        // Share buttons here need an administrator, or a department manager whose
                        // Org equals the folder's Parent_org. Equals throws on a null Parent_org,
                        // and the catch logs it.
                        if ((Common.Instance.WebPolicy.Approve == User_Auth.department_manager &&
                            selectedFolder.Parent_org.Equals(Common.Instance.WebPolicy.Org)) ||
                            Common.Instance.WebPolicy.Approve == User_Auth.administrator)
                        {
                            _FolderListViewModel.ShareBtn_IsEnable = true;
                            _FolderListViewModel.ShareDeleteBtn_IsEnable = true;
                        }
                    }
                    else if ((selectedFolder.Obj_type & 512) == 512 &&      // taskforce root 폴더
                            (selectedFolder.Obj_type & 128) == 128 &&
                            (selectedFolder.Obj_type & 16) == 16 &&
                            (selectedFolder.Obj_type & 8) == 8 &&
                            (selectedFolder.Obj_type & 1) == 1)
                    {
                        // For the 512|128|16|8|1 root, any approval level other than general_user
                        // may create a project folder.
                        if (Common.Instance.WebPolicy.Approve != User_Auth.general_user)
                        {
                            _FolderListViewModel.TFCreateBtn_IsEnable = true;
                        }
                    }
                    else if ((selectedFolder.Obj_type & 128) == 128 &&    // taskforce 폴더
                        (selectedFolder.Obj_type & 16) == 16 &&
                        (selectedFolder.Obj_type & 8) == 8 &&
                        (selectedFolder.Obj_type & 1) == 1)
                    {
                        if (!string.IsNullOrEmpty(selectedFolder.Owner)) Common.Instance.StatusBarWindow._StatusViewModel.Status_Text =
                                (Application.Current.Resources["Owner_Info"] as string) + " " + selectedFolder.Owner;

                        // A department manager may manage only folders whose Userid equals the
                        // login ID; an administrator may manage all of them.
                        if ((Common.Instance.WebPolicy.Approve == User_Auth.department_manager &&
                            selectedFolder.Userid.Equals(Common.Instance.LoginID)) ||
                            Common.Instance.WebPolicy.Approve == User_Auth.administrator)
                        {
                            _FolderListViewModel.TFCreateBtn_IsEnable = true;
                            _FolderListViewModel.TFDeleteBtn_IsEnable = true;
                        }
                    }
                    else if ((selectedFolder.Obj_type & 16) == 16 &&            // 조직 폴더
                      (selectedFolder.Obj_type & 8) == 8 &&
                      (selectedFolder.Obj_type & 1) == 1)
                    {
                        if (Common.Instance.WebPolicy.Approve != User_Auth.general_user)
                        {
                            _FolderListViewModel.ShareBtn_IsEnable = true;
                            _FolderListViewModel.ShareDeleteBtn_IsEnable = true;
                        }

                    }
                    else if ((selectedFolder.Obj_type & 128) == 128 &&    // Taskforce 폴더
                       (selectedFolder.Obj_type & 8) == 8 &&
                       (selectedFolder.Obj_type & 1) == 1)
                    {

                    }
                    else if ((selectedFolder.Obj_type & 256) == 256 &&
                       (selectedFolder.Obj_type & 8) == 8 &&
                       (selectedFolder.Obj_type & 1) == 1)
                    {

                    }
                    else if ((selectedFolder.Obj_type & 2097152) == 2097152 &&
                       (selectedFolder.Obj_type & 1) == 1)
                    {
                        if (!string.IsNullOrEmpty(selectedFolder.Owner)) Common.Instance.StatusBarWindow._StatusViewModel.Status_Text =
                            (Application.Current.Resources["Owner_Info"] as string) + " " + selectedFolder.Owner;

                        if ((Common.Instance.WebPolicy.Approve == User_Auth.department_manager &&
                            selectedFolder.Parent_org.Equals(Common.Instance.WebPolicy.Org)) ||
                            Common.Instance.WebPolicy.Approve == User_Auth.administrator)
                        {
                            _FolderListViewModel.SecretBtn_IsEnable = true;
                            _FolderListViewModel.SecretDeleteBtn_IsEnable = true;
                        }
                    }
                    else if ((selectedFolder.Obj_type & 4) == 4)         // 휴지통 폴더
                    {
                        // Bit 4 switches the file list to recycle-bin mode: restore and delete
                        // buttons, a deletion-date header, and the checkbox and restore-path
                        // columns widened from 0 to 30 and 200.
                        _FolderListViewModel.RestorationBtn_IsEnable = true;
                        _FolderListViewModel.RecycleBinDelBtn_IsEnable = true;
                        _FolderListViewModel.ChkWspSelectAll_IsChecked = false;
                        ColumnHeader_Date.Header = Common.Instance.GetString("Header_DelDate");
                        ColumnHeader_CheckBox.Width = 30;
                        ColumnHeader_RestorePath.Width = 200;
                    }
                    else if ((selectedFolder.Obj_type & 1) == 1)     // 개인 폴더 & 부서장 권한
                    {
                        if (selectedFolder.Linkdired)
                        {
                            if (!string.IsNullOrEmpty(selectedFolder.Owner)) Common.Instance.StatusBarWindow._StatusViewModel.Status_Text =
                                    (Application.Current.Resources["Owner_Info"] as string) + " " + selectedFolder.Owner;

                        }
                        // The remaining bit-1 folders take their rights from Root_Obj_type, the
                        // type of the root they were listed under.
                        if ((selectedFolder.Root_Obj_type & 512) == 512 &&
                          (selectedFolder.Root_Obj_type & 128) == 128 &&
                          (selectedFolder.Root_Obj_type & 16) == 16 &&
                          (selectedFolder.Root_Obj_type & 8) == 8 &&
                          (selectedFolder.Root_Obj_type & 1) == 1)
                        {
                            _FolderListViewModel.ShareBtn_IsEnable = false;
                            _FolderListViewModel.SecretBtn_IsEnable = false;
                            _FolderListViewModel.ShareDeleteBtn_IsEnable = false;
                        }
                        else if ((selectedFolder.Root_Obj_type & 128) == 128 &&    // taskforce 폴더
                            (selectedFolder.Root_Obj_type & 8) == 8 &&
                            (selectedFolder.Root_Obj_type & 1) == 1)
                        {
                            if (Common.Instance.WebPolicy.Approve == User_Auth.administrator ||
                                (Common.Instance.WebPolicy.Approve == User_Auth.department_manager &&
                                    selectedFolder.Parent_org.Equals(Common.Instance.WebPolicy.Org)))
                            {
                                // Depth test for sub-folder creation. Original_path "/a/b/c/d/e/f"
                                // splits into 7 parts (the first is empty), so 7 - 5 = 2; with a
                                // prohibition value of 2, the test 2 > 2 fails and the share and
                                // secret buttons stay off. A prohibition of 0 or less never
                                // disables them.
                                string[] DivPath = selectedFolder.Original_path.Split('/');
                                int prohibition = Common.Instance.BridgeWrapperController.OrgFolderCreationProhibition();
                             
                                if(prohibition > 0 && !(DivPath.Count() - 5 > prohibition) )
                                {
                                   _FolderListViewModel.ShareBtn_IsEnable = false;
                                   _FolderListViewModel.SecretBtn_IsEnable = false;
                                }                 
                                else
                                {
                                    _FolderListViewModel.ShareBtn_IsEnable = true;
                                    _FolderListViewModel.SecretBtn_IsEnable = true;
                                }
                                if(selectedFolder.Linkdired)
                                {
                                    _FolderListViewModel.ShareDeleteBtn_IsEnable = true;
                                }
                                
                            }
                        }
                        else
                        {
                            _FolderListViewModel.ShareBtn_IsEnable = false;
                            _FolderListViewModel.SecretBtn_IsEnable = false;
                            _FolderListViewModel.ShareDeleteBtn_IsEnable = false;
                        }
                    }
                    // The wait cursor is restored here on success and in the catch on failure;
                    // when ExitMainWindow is set, it was never shown.
                    Common.Instance.MouseCursorActionWait(false);
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                Common.Instance.MouseCursorActionWait(false);
            }
            CyraVan.Trace2("Leave");
        }
        #endregion

        /// <summary>
        /// Fills the shared file list for one folder. The request runs on a worker thread, and the
        /// ticket from fileRequestSeq lets only the latest request write results, so fast selection
        /// changes cannot mix two folders' files. Parse errors show the folder-list error box.
        /// </summary>
        private async void ReadMountableFolderFiles(MountableFolder baseFolder)
        {
            CyraVan.Trace2("Enter");
            string response = string.Empty;
            string hrefTemp = string.Empty;
            int seq = ++fileRequestSeq;
            // The list is emptied at once, before the request, so the previous folder's files
            // vanish while the new ones load.
            Common.Instance.mountableFolderFiles.Clear();

            // Parent is the part of Href before the first colon: "120:35" gives "120", and an Href
            // without a colon is used whole.
            if (!(0 > baseFolder.Href.IndexOf(':'))) hrefTemp = baseFolder.Href.Substring(0, baseFolder.Href.IndexOf(':'));
            else hrefTemp = baseFolder.Href;
            // Only an Obj_type of exactly 13 allows multiple selection; any other value gives
            // single selection, even one that has those bits plus more.
            if (baseFolder.Obj_type == 13) FileListView.SelectionMode = SelectionMode.Multiple;
            else FileListView.SelectionMode = SelectionMode.Single;

            try
            {
                await Task.Run(() =>
                {
                    try
                    {
                        StringBuilder parameter = new StringBuilder();
                        parameter.Append("Action=Propfind&");
                        // This request carries no Language parameter, unlike the folder-tree
                        // requests.
                        parameter.Append("Target=" + WebUtility.UrlEncode(baseFolder.Href) + "&");
                        parameter.Append("Parent=" + WebUtility.UrlEncode(hrefTemp) + "&");
                        parameter.Append("Type=" + WebUtility.UrlEncode(baseFolder.Obj_type.ToString()) + "&");
                        parameter.Append("Level=0&");
                        parameter.Append("Start=0&");
                        parameter.Append("Limit=0&");
                        parameter.Append("Object=1");
                        bool res = false;
                        res = Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/cifsClientFolderList.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), parameter.ToString(), out response);
                    }
                    catch (Exception e)
                    {
                        CyraVan.Exception(e.ToString());
                    }
                });
                

                // A newer call has bumped fileRequestSeq during the await, so this response
                // belongs to a folder that is no longer selected and is dropped.
                if (seq != fileRequestSeq) return;
                if (!string.IsNullOrEmpty(response))
                {
                    JArray results = JArray.Parse(response);
                    foreach (JObject result in results)
                    {
                        MountableFolder mf = JsonConvert.DeserializeObject<MountableFolder>(result.ToString());
                        // Inside a recycle-bin folder (bit 4), both files (bit 2) and folders (bit
                        // 1) are listed with a shortened restore path. Elsewhere only bit-2
                        // entries are listed.
                        if ((baseFolder.Obj_type & 4) == 4)
                        {
                            if ((mf.Obj_type & 2) == 2 ||
                                (mf.Obj_type & 1) == 1)
                            {
                                mf.Root_Obj_type = baseFolder.Root_Obj_type;
                                try
                                {
                                    // Cuts the restore path down to the part after the folder's
                                    // own path. Original_path "/a/b/.trash" gives "/a/b/";
                                    // Restore_path "/a/b/docs/x.txt" is found at 0 and becomes
                                    // "docs/x.txt". A null path or an out-of-range cut throws, and
                                    // the catch leaves Restore_path empty.
                                    string trashPath = baseFolder.Original_path.Replace(".trash", "");
                                    int n = mf.Restore_path.IndexOf(trashPath);
                                    mf.Restore_path = mf.Restore_path.Substring(n + trashPath.Length, mf.Restore_path.Length - (n + trashPath.Length));
                                }
                                catch (Exception e)
                                {
                                    CyraVan.Exception(e.ToString());
                                    mf.Restore_path = string.Empty;
                                }

                                Common.Instance.mountableFolderFiles.Add(mf);
                            }
                        }
                        else
                        {
                            if ((mf.Obj_type & 2) == 2)
                                Common.Instance.mountableFolderFiles.Add(mf);
                        }
                    }
                }
            } 
            catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
                Common.Instance.ShowMessageBox(Application.Current.Resources["FolderList error"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
            }

            CyraVan.Trace2("Leave");
        }

        private void Recovery_BtnClick(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            // Restore goes through RecycleBinAction's per-item threads, while deletion uses the
            // bridge calls of RecycleBinActionToGrpServer.
            RecycleBinAction(RECYCLEBIN_RECOVERY);

            CyraVan.Trace2("Leave");
        }
        private void RecycleBinDel_BtnClick(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            RecycleBinActionToGrpServer(RECYCLEBIN_DELETE); 
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Permanently removes selected recycle-bin items through the bridge controller, one item
        /// at a time, each awaited before the next. An item is removed from the shared file list
        /// once the bridge reports success. Only items whose Parent_type is "13" are sent.
        /// </summary>
        private async void RecycleBinActionToGrpServer(int nType)
        {
            CyraVan.Trace2("Enter");

            // The selection is copied first because removing an item from the bound list also
            // removes it from SelectedItems while the loop is running.
            List<MountableFolder> SelectedFiles = new List<MountableFolder>();
            foreach(MountableFolder fde in FileListView.SelectedItems)
            {
                SelectedFiles.Add(fde);
            }

            try
            {
                int nCount = SelectedFiles.Count;
                if (nCount == 0)
                {
                    Common.Instance.ShowMessageBox(Application.Current.Resources["NonSelectFile"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                    return;
                }

                bStopMessage = false;
                if (nType == RECYCLEBIN_DELETE)
                {
                    // Cancelling the confirmation returns before the wait cursor or loading
                    // overlay is shown, so nothing needs undoing.
                    if (!Common.Instance.ShowMessageBox(Application.Current.Resources["RecycleBin_Delete"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OKCANCEL, $"", false)) return;
                }

                Common.Instance.MouseCursorActionWait(true);
                ShowLoading(FolderListViewModel.LoadAniType.TYPE_ALL, true);

                for (int i = 0; i < nCount; i++)
                {
                    MountableFolder File = SelectedFiles[i];

                    // The parent's key is built like tree keys, first in three-part form, then
                    // with Parent appended. Parent "120", Parent_type "13" and Root_Obj_type 9
                    // give "120|13|9", then "120|13|9|120". If neither key exists, Virtual_path is
                    // left as it was.
                    string fKey = string.Format("{0}|{1}|{2}", File.Parent, File.Parent_type, File.Root_Obj_type);
                    bool ret = Common.Instance.Dictionary_mountableFolders.ContainsKey(fKey);
                    if (ret)
                    {
                        File.Virtual_path = Common.Instance.Dictionary_mountableFolders[fKey].Virtual_path;
                    }
                    else
                    {
                        string sKey = string.Format("{0}|{1}", fKey, File.Parent);
                        if (Common.Instance.Dictionary_mountableFolders.ContainsKey(sKey))
                        {
                            File.Virtual_path = Common.Instance.Dictionary_mountableFolders[sKey].Virtual_path;
                        }
                    }

                    // Int32.Parse throws on a non-numeric Parent. The outer catch then ends the
                    // loop, so later items are not processed, but the overlay and cursor are still
                    // reset.
                    int parentid = Int32.Parse(File.Parent);
                    // idx is the 1-based position and max the batch size, both passed to the
                    // bridge; the third of five items gives 3 and 5.
                    int idx = i + 1;
                    int max = nCount;
                    string fullpath = File.Virtual_path + "/" + File.DisplayName;
                    string target = File.Href;

                    CyraVan.Debug(" *** RecycleBinActionToGrpServer *** ");
                    CyraVan.Debug(string.Format("parent : [{0}]", parentid));
                    CyraVan.Debug(string.Format("idx : [{0}]", idx.ToString()));
                    CyraVan.Debug(string.Format("max : [{0}]", max.ToString()));
                    CyraVan.Debug(string.Format("fullpath : [{0}]", fullpath));
                    CyraVan.Debug(string.Format("target : [{0}]", target));
                    CyraVan.Debug(" ");


                    if (File.Parent_type.Equals("13"))
                    {
                        await Task.Run(() =>
                        {
                            CyraVan.Trace2("Enter");
                            try
                            {
                                bool res = Common.Instance.BridgeWrapperController.RemoveTrashFolder(parentid, idx, max, fullpath, target);
                                if (res)
                                {
                                    // Removal from the bound list is marshalled to the UI thread
                                    // because this code runs inside Task.Run.
                                    Common.RunUI(delegate ()
                                    {
                                        Common.Instance.mountableFolderFiles.Remove(File);
                                    });
                                }
                            }
                            catch(Exception ex)
                            {
                                CyraVan.Exception(ex.ToString());
                            }
                            CyraVan.Trace2("Leave");
                        });
                    }
                }
            } catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            ShowLoading(FolderListViewModel.LoadAniType.TYPE_ALL, false);
            Common.Instance.MouseCursorActionWait(false);
            // Folder sizes are recalculated in the background without waiting.
            Task.Run(() => { Common.Instance.SetMountFolderSize(); });
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Sends one Restore (or Delete) request per selected recycle-bin item, each on its own
        /// thread. The threads are started and not joined, so the method and its cursor reset
        /// finish before the requests do. Successful items leave the list later, on the UI thread.
        /// </summary>
        private void RecycleBinAction(int nType)
        {
            CyraVan.Trace2("Enter");
            try
            {
                int nCount = FileListView.SelectedItems.Count;
                if (nCount == 0)
                {
                    Common.Instance.ShowMessageBox(Application.Current.Resources["NonSelectFile"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                    return;
                }

                bStopMessage = false;
                // ActionType is "Restore" unless nType is RECYCLEBIN_DELETE, which also asks for
                // confirmation before any request.
                string ActionType = "Restore";
                if (nType == RECYCLEBIN_DELETE)
                {
                    ActionType = "Delete";
                    if (!Common.Instance.ShowMessageBox(Application.Current.Resources["RecycleBin_Delete"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OKCANCEL, $"", false)) return;
                }

                Common.Instance.MouseCursorActionWait(true);
                for (int i = 0; i < nCount; i++)
                {
                    MountableFolder File = (MountableFolder)FileListView.SelectedItems[i];
                    if (File == null) continue;

                    // Only items whose Parent_type is "13" get a request; other items are skipped
                    // without a message.
                    if (File.Parent_type.Equals("13"))
                    {
                        Thread thread1 = new Thread(() =>
                        {
                            CyraVan.Trace2("Enter");
                            try
                            {
                                string response = string.Empty;
                                StringBuilder parameter = new StringBuilder();
                                // FullPath is always 0; Parent and Target are the URL-encoded
                                // Parent and Href of the item.
                                parameter.Append("Action=" + ActionType + "&");
                                parameter.Append("Parent=" + WebUtility.UrlEncode(File.Parent) + "&");
                                parameter.Append("FullPath=0&");
                                parameter.Append("Target=" + WebUtility.UrlEncode(File.Href));
                                bool res = Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/TaoBroker", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), parameter.ToString(), out response);

                                if (res)
                                {
                                    Common.RunUI(delegate ()
                                    {
                                        Common.Instance.mountableFolderFiles.Remove(File);
                                    });
                                }
                            }
                            catch (Exception e)
                            {
                                CyraVan.Exception(e.ToString());
                                // The first failing thread sets bStopMessage and shows one error
                                // box, chosen by nType; later failures in the same batch are only
                                // logged.
                                if (!bStopMessage)
                                {
                                    bStopMessage = true;
                                    Common.RunUI(delegate ()
                                    {
                                        Common.Instance.MouseCursorActionWait(false);
                                        if (nType == RECYCLEBIN_DELETE) Common.Instance.ShowMessageBox(Application.Current.Resources["RecycleBinDel error"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                                        else Common.Instance.ShowMessageBox(Application.Current.Resources["Restoration error"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                                    });
                                }
                            }
                            CyraVan.Trace2("Leave");
                        });
                        thread1.Start();
                    }
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
            // Runs right after the threads are started, not after they finish.
            Common.Instance.MouseCursorActionWait(false);
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Deletes the share on the selected folder after a type-specific confirmation, then
        /// refreshes the tree. Mounted folders are refused, and folders without bit 1 return with
        /// no request. A plain bit-1 folder is confirmed only when Linkdired; otherwise the request
        /// goes out without asking.
        /// </summary>
        private void ShareDelete_BtnClick(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            try
            {
                MountableFolder folder = (MountableFolder)MountableFoldersTreeView.SelectedItem;
                if (folder == null) return;
                if (folder.IsMounted)
                {
                    Common.Instance.ShowMessageBox($@"[{folder.DisplayName}]{Application.Current.Resources["unShare msg"] as string}", Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                    return;
                }

                
                // Branch order matters: 65536|1 is tested before 128|16|8|1 and 2097152|1, so a
                // folder carrying several of these combinations gets the first message.
                if ((folder.Obj_type & 65536) == 65536 &&      // 대외공유 root 폴더
                    (folder.Obj_type & 1) == 1)
                {
                    if (!Common.Instance.ShowMessageBox("[" + folder.DisplayName + "]" + Application.Current.Resources["Disable_SharedFolders"], Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OKCANCEL, $"", false)) return;
                }
                else if ((folder.Obj_type & 128) == 128 &&// taskforce root 폴더
                (folder.Obj_type & 16) == 16 &&
                (folder.Obj_type & 8) == 8 &&
                (folder.Obj_type & 1) == 1)
                {
                    if (!Common.Instance.ShowMessageBox("[" + folder.DisplayName + "]" + Application.Current.Resources["Delete_TaskforceFolder"], Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OKCANCEL, $"", false)) return;
                }
                else if ((folder.Obj_type & 2097152) == 2097152 &&
                    (folder.Obj_type & 1) == 1)
                {
                    if (!Common.Instance.ShowMessageBox("[" + folder.DisplayName + "]" + Application.Current.Resources["Delete_SecretFolder"], Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OKCANCEL, $"", false)) return;
                }
                else if ((folder.Obj_type & 1) == 1) // 개인 폴더 & 부서장 권한
                {
                    if (folder.Linkdired)
                    {
                        if (!Common.Instance.ShowMessageBox("[" + folder.DisplayName + "]" + Application.Current.Resources["Disable_SharedFolders"], Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OKCANCEL, $"", false)) return;
                    }
                }
                else
                {
                    return;
                }

                // Node is the URL-encoded Href and NodeType the raw Obj_type; Target is sent
                // empty.
                StringBuilder parameter = new StringBuilder();
                parameter.Append("Action=Delete&");
                parameter.Append("Node=" + WebUtility.UrlEncode(folder.Href) + "&");
                parameter.Append("NodeType=" + folder.Obj_type.ToString() + "&");
                parameter.Append("Target=");
                CyraVan.Info(string.Format("Share folder delete {0}", parameter.ToString()));
                string response = string.Empty;
                if (Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/TaoBroker", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), parameter.ToString(), out response))
                {
                    // "Same Name Folder" found anywhere after the first character of the reply
                    // shows a message and returns, skipping the refresh; a match at index 0 does
                    // not count.
                    if (0 < response.IndexOf("Same Name Folder"))
                    {
                        string msgSNF = "[" + folder.DisplayName + "]" + Application.Current.Resources["unShare same name folder"];
                        Common.Instance.ShowMessageBox(msgSNF, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                        return; // 동일이름의 공유폴더가 존재할 경우에 대한 공유 폴더 삭제요청
                    }
                }
                else
                {
                    Common.Instance.ShowMessageBox(Application.Current.Resources["ShareFolder error"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                }
            }
            catch(Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            // The refresh also runs after a failed request or an exception; only the early returns
            // above skip it.
            Refresh_BtnClick(null, null);
            CyraVan.Trace2("Enter");
        }

        private void Share_BtnClick(object sender, RoutedEventArgs e)
        {
            CallShareWindow(ShareType.Share);
        }

        private void TFCreate_BtnClick(object sender, RoutedEventArgs e)
        {
            CallShareWindow(ShareType.Project);
        }

        private void Secret_BtnClick(object sender, RoutedEventArgs e)
        {
            CallShareWindow(ShareType.Secret);
        }

        /// <summary>
        /// Opens the shared FolderShareWindow for the selected folder. The share type is written
        /// onto the folder before the mounted check, so it is set even when a mounted folder is
        /// refused.
        /// </summary>
        private void CallShareWindow(ShareType type)
        {
            CyraVan.Trace2("Enter");
            try
            {
                MountableFolder folder = (MountableFolder)MountableFoldersTreeView.SelectedItem;
                folder.ShareType = type;
                if (folder.IsMounted)
                {
                    Common.Instance.ShowMessageBox("[" + folder.DisplayName + "]" + Application.Current.Resources["FolderShareMsg"], Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                    return;
                }
                // The same window is reused: its owner is set to the main window, it is refilled
                // from the folder, and it is shown by making it visible rather than through a
                // modal call.
                ShareWin.Owner = Common.Main_Window;
                ShareWin.SetInfo(folder);
                ShareWin.Visibility = Visibility.Visible;
            }
            catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        private void TFDelete_BtnClick(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            // Project deletion takes the same path as share deletion; ShareDelete_BtnClick picks
            // the message from the folder's bits.
            ShareDelete_BtnClick(null, null);
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Mounts a tree folder as a drive letter, or as a named folder when WrapupDrivesMount is
        /// set. Policy and bit checks run first, then the confirmation. Folder info comes from the
        /// server, the mount is registered there and added to cifsInfos, and the bridge controller
        /// performs it. Every exit path clears DontClick and the status bar.
        /// </summary>
        public async void Mount_Folder(MountableFolder folder)
        {
            try
            {
                // A 256|8|1 folder is refused unless UIThema.UnMount_PrivateFolder is set.
                if ((folder.Obj_type & 256) == 256 &&      // 개인폴더 최상위 폴더 마운트 정책 
                    (folder.Obj_type & 8) == 8 &&
                    (folder.Obj_type & 1) == 1)
                {
                    if (!Common.Instance.UIThema.UnMount_PrivateFolder)
                    {
                        Common.Instance.ShowMessageBox(Application.Current.Resources["unable_connect"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                        DontClick = false;
                        return;
                    }
                }

                // A 65536|1 folder directly under a 65536|1 root is refused.
                if ((folder.Obj_type & 65536) == 65536 &&
                     (folder.Obj_type & 1) == 1)
                {
                    // 대외공유 폴더는 마운트에서 제외
                    if (folder.ParentFolder != null && folder.ParentFolder.RootFolder)
                    {
                        if ((folder.ParentFolder.Obj_type & 65536) == 65536 &&
                            (folder.ParentFolder.Obj_type & 1) == 1)
                        {
                            Common.Instance.ShowMessageBox(Application.Current.Resources["unable_connect"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                            DontClick = false;
                            return;
                        }
                    }
                }

                // Refused when any of bits 4, 512, 1073741824, 134217728 or 268435456 is set, or
                // when bit 536870912 is set.
                if (!((folder.Obj_type & 4) != 4 &&
                    (folder.Obj_type & 512) != 512 &&
                    (folder.Obj_type & 1073741824) != 1073741824 &&
                    (folder.Obj_type & 134217728) != 134217728 &&
                    (folder.Obj_type & 268435456) != 268435456) ||
                    (folder.Obj_type & 536870912) == 536870912)
                {
                    Common.Instance.ShowMessageBox(Application.Current.Resources["unable_connect"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                    DontClick = false;

                    return;
                }

                // A folder with bit 128 needs Mount to equal "Y" exactly; "y" or null is refused.
                if ((folder.Obj_type & 128) == 128)
                {
                    if (folder.Mount != "Y")
                    {
                        Common.Instance.ShowMessageBox(Application.Current.Resources["not_granted"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                        DontClick = false;

                        return;
                    }
                }

                string driverLetter = string.Empty;
                if (!Common.Instance.UIThema.WrapupDrivesMount)
                {
                    // Drive-letter mode refuses when 24 or more logical drives exist, or when no
                    // free letter is returned.
                    string[] drivers = Directory.GetLogicalDrives();
                    int sdNum = drivers.Count();
                    driverLetter = Common.Instance.GetAvailableDriver("__");
                    if (24 <= sdNum || string.IsNullOrWhiteSpace(driverLetter))
                    {
                        Common.Instance.ShowMessageBox(Application.Current.Resources["NonAvailableLetter"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                        DontClick = false;

                        return;
                    }
                }

                if (Common.Instance.UIThema.WrapupDrivesMount)
                {
                    // Named-folder mode needs a label that no existing mount uses; the comparison
                    // is case-sensitive.
                    foreach (CIFSInfo cifs in Common.Instance.cifsInfos)
                    {
                        if (cifs.Label.Equals(folder.DisplayName))
                        {
                            string msgdup = $"[{folder.DisplayName}] {Application.Current.Resources["Msg_rename_folder"] as string}";

                            Common.Instance.ShowMessageBox(msgdup, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                            DontClick = false;
                            return;
                        }
                    }
                }

                string msg = "[" + folder.DisplayName + "]" + Application.Current.Resources["connect"];
                // Cancelling clears DontClick and returns before the status bar shows the
                // connecting text.
                if (!Common.Instance.ShowMessageBox(msg, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OKCANCEL, $"", false))
                {
                    DontClick = false;
                    return;
                }

                ((MainWindow)Application.Current.MainWindow).SetStatusBar(Application.Current.Resources["connecting"] as string, true);

                string response = string.Empty;
                await Task.Run(() => { 
                    try
                    {
                        string hrefTemp = string.Empty;
                        // Same Href-before-colon rule as in ReadMountableFolderFiles; the result
                        // is used as pid in the query string.
                        if (!(0 > folder.Href.IndexOf(':'))) hrefTemp = folder.Href.Substring(0, folder.Href.IndexOf(':'));
                        else hrefTemp = folder.Href;

                        bool res = Common.Instance.HttpRequester.HttpRequestFunc(
                            string.Format("{0}{1}/folderInfoForMount.jsp?pid={2}",
                            Common.Instance.WebProtocal,
                            Common.Instance.RegConfig.WebServerIP,
                            hrefTemp),
                        "", out response);
                    }
                    catch (Exception e)
                    {
                        CyraVan.Exception(e.ToString());
                        Common.RunUI(delegate ()
                        {
                            ((MainWindow)Application.Current.MainWindow).StatusChange();
                        });
                    }
                });

                // An empty reply ends the method with no mount and no error box; the status bar is
                // cleared at the end.
                if (!string.IsNullOrEmpty(response))
                {
                    JObject obj = JObject.Parse(response);
                    bool bReadOnly = false;

                    // Read-only when Permission has bit 2 but neither 4 nor 8. Otherwise read-only
                    // is taken from any PRIVATE mount that shares this folder's Parent and has
                    // ReadOnly "Y".
                    if ((folder.Permission & 2) == 2 &&
                        (folder.Permission & 4) != 4 &&
                        (folder.Permission & 8) != 8)
                    {
                        bReadOnly = true;
                    }
                    else
                    {
                        foreach (CIFSInfo cifs in Common.Instance.cifsInfos)
                        {
                            if ((folder.Parent == cifs.Parent) && (cifs.Dirtype.Equals("PRIVATE")))
                            {
                                if (cifs.ReadOnly.Equals("Y")) bReadOnly = true;
                            }
                        }
                    }



                    // Path is stored with forward slashes, while OriginalPath keeps the server
                    // form. Parent is the folder's own Href when Linkdired. In named-folder mode
                    // the letter is empty, so MountPath becomes ":\".
                    CIFSInfo info = new CIFSInfo();
                    info.Path = folder.Original_path;
                    info.OriginalPath = folder.Original_path;
                    info.Path = info.Path.Replace('\\', '/');
                    info.Parent = folder.Linkdired ? folder.Href : folder.Parent;
                    info.MountPath = driverLetter + ":\\";
                    info.Letter = driverLetter;
                    info.Label = folder.DisplayName;
                    // These casts throw if the reply lacks the fields or holds the wrong types,
                    // and the outer catch then shows the mount error box.
                    info.TrashPath = (string)obj["trash_path"];
                    info.TrashID = (string)obj["trash_id"];
                    info.Quota = (ulong)obj["quota"];
                    info.Quota_Path = (string)obj["quota_path"];
                    info.Quota_Path = info.Quota_Path.Replace('\\', '/');
                    info.Dirtype = "";
                    if (bReadOnly) info.ReadOnly = "Y";
                    else info.ReadOnly = "N";


                    // Orgdir is set when Root_Obj_type has bits 128, 8 and 1 but not 16.
                    if ((folder.Root_Obj_type & 128) == 128 &&
                      (folder.Root_Obj_type & 8) == 8 &&
                      (folder.Root_Obj_type & 1) == 1 &&
                      (folder.Root_Obj_type & 16) != 16)
                    {
                        info.Orgdir = true;
                    }

                    bool bFind = false;
                    foreach (CIFSInfo cifs in Common.Instance.cifsInfos)
                    {
                        if (info.Dirtype == "PRIVATE" ||
                            info.Dirtype == "ORG")
                        {
                            if (info.Path.Equals(cifs.Path)) bFind = true;
                        }
                    }

                    bool bRegistered = true;
                    // Registration posts path, letter, label and parent to the server and stores
                    // the returned mountid, orgid and orgpath, keeping missing ids as empty
                    // strings. A false result or a bad reply clears bRegistered, which aborts the
                    // mount with the error box.
                    await Task.Run(() =>
                    {
                        try
                        {
                            if (!bFind)
                            {
                                StringBuilder data = new StringBuilder();
                                data.Append("path=" + WebUtility.UrlEncode(info.OriginalPath) + "&");
                                data.Append("mountpath=" + WebUtility.UrlEncode(info.Letter) + "&");
                                data.Append("label=" + WebUtility.UrlEncode(info.Label) + "&");
                                data.Append("parent=" + WebUtility.UrlEncode(info.Parent));
                                bool res = Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/cifsMount.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), data.ToString(), out response);
                                if (!res) throw new Exception("cifsMount request returned false");
                                JObject mountObj = JObject.Parse(response);
                                info.MountId = (string)mountObj["mountid"];
                                if (string.IsNullOrEmpty((string)mountObj["orgid"])) info.OrgId = "";
                                else info.OrgId = (string)mountObj["orgid"];
                                if (string.IsNullOrEmpty((string)mountObj["orgpath"])) info.OrgPath = "";
                                else info.OrgPath = (string)mountObj["orgpath"];
                            }
                        }
                        catch (Exception e)
                        {
                            bRegistered = false;
                            CyraVan.Exception(e.ToString());
                            Common.RunUI(delegate ()
                            {
                                ((MainWindow)Application.Current.MainWindow).StatusChange();
                            });
                        }
                    });


                    if (!bRegistered) throw new Exception("cifsMount registration not completed");

                    // The new entry goes at the index SortCifsMountData gives for its letter. Zero
                    // or less, including named-folder mode with no letter, appends it.
                    int nPos = 0;
                    if (!string.IsNullOrEmpty(info.Letter))
                    {
                        nPos = Common.SortCifsMountData(info.Letter);
                    }

                    if (nPos <= 0) Common.Instance.cifsInfos.Add(info); else Common.Instance.cifsInfos.Insert(nPos, info);
                    Common.Instance.bIncorrentVer = false;

                    bool bMount = false;
                    // AddNamedFolder runs on the UI thread and the registry is written right away;
                    // drive-letter mounting runs on a worker thread.
                    if (Common.Instance.UIThema.WrapupDrivesMount)
                    {
                        bMount = Common.Instance.BridgeWrapperController.AddNamedFolder(info);

                        // 레지스트리 등록
                        Common.Instance.RegConfig.SetRegistry_MountDriveInfo();
                    }
                    else
                    {
                        await Task.Run(() =>
                        {
                            bMount = Common.Instance.BridgeWrapperController.Mount(info);
                        });
                    }

                    if (bMount)
                    {
                        // Every dictionary entry with the same Original_path is marked mounted,
                        // because one server folder can appear under several keys.
                        foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders.Where(item => item.Value.Original_path == info.OriginalPath).ToList())
                        {
                            Common.Instance.Dictionary_mountableFolders[item.Key].IsMounted = true;
                        }
                        DontClick = false;

                        ((MainWindow)Application.Current.MainWindow).MountFoldersSort();

                        // 레지스트리 등록
                        Common.Instance.RegConfig.SetRegistry_MountDriveInfo();
                    }
                    else
                    {
                        CyraVan.Error($"Fail drive mount [{driverLetter}]");
                        // On failure the entry stays in cifsInfos with an error status.
                        info.Status = CIFSInfo.MountStatus.STATUS_ERROR;
                    }
                }
            }
            catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
                ((MainWindow)Application.Current.MainWindow).StatusChange();
                Common.Instance.ShowMessageBox(Application.Current.Resources["Mount error"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
            }

            DontClick = false;
            ((MainWindow)Application.Current.MainWindow).SetStatusBar("", false);
        }

        /// <summary>
        /// Disconnects the drive or named folder behind a tree folder after confirmation. The local
        /// unmount, the counter decrement and the server request run on a worker thread; list and
        /// registry updates are sent back to the UI thread.
        /// </summary>
        public async void UnMount_Folder(MountableFolder folder)
        {
            try
            {
                // A 256|8|1 folder is left mounted without a message when UnMount_PrivateFolder is
                // not set.
                if ((folder.Obj_type & 256) == 256 &&      // 개인폴더 최상위 폴더 마운트 정책 
                    (folder.Obj_type & 8) == 8 &&
                    (folder.Obj_type & 1) == 1)
                {
                    if (!Common.Instance.UIThema.UnMount_PrivateFolder)
                    {
                        DontClick = false;
                        return;
                    }
                }
                else if ((folder.Obj_type & 128) == 128 &&      // 조직폴더 최상위 폴더 마운트 정책 
                     (folder.Obj_type & 8) == 8 &&
                     (folder.Obj_type & 1) == 1)
                {
                    // A 128|8|1 folder whose Parent_org equals the user's Org also returns without
                    // a message.
                    if (folder.Parent_org.Equals(Common.Instance.WebPolicy.Org))
                    {
                        DontClick = false;
                        return;
                    }
                }

                // The mount record comes from GetMountedDrive. A null result makes the Label
                // access throw, and the outer catch logs it.
                CIFSInfo info = Common.Instance.GetMountedDrive(folder);
                string resDisconnect = Application.Current.Resources["disconnect"] as string;
                string msg = $"[{info.Label}] {resDisconnect}";
                if (!Common.Instance.ShowMessageBox(msg, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OKCANCEL, $"", false))
                {
                    DontClick = false;
                    return;
                }

                ((MainWindow)Application.Current.MainWindow).SetStatusBar(Application.Current.Resources["disconnecting"] as string, true);
                await Task.Run(() =>
                {
                    try
                    {
                        CyraVan.Info($"Disconnect the drive#3. Unmount({info.Letter})");
                        if (Common.Instance.UIThema.WrapupDrivesMount) Common.Instance.BridgeWrapperController.RemoveNamedFolder(info.Label);
                        else Common.Instance.BridgeWrapperController.Unmount(info.Letter);
                        // The login mount count is decremented right after the local unmount call.
                        Common.Instance.nLoginMountCount--;
                        StringBuilder data = new StringBuilder();
                        data.Append("path=" + WebUtility.UrlEncode(info.OriginalPath));
                        string response = string.Empty;
                        bool res = Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/cifsUnmount.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), data.ToString(), out response);

                        // Local state is changed once the local unmount has run, and the drive
                        // letter goes back to the free pool. A failed server request is reported.
                        if (!res) Common.RunUI(delegate () { Common.Instance.ShowMessageBox(Application.Current.Resources["UnMount error"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false); });

                        Common.RunUI(delegate ()
                        {
                            try
                            {
                                info.Status = CIFSInfo.MountStatus.STATUS_UNMOUNTED;
                                // The record is removed from cifsInfos and every dictionary entry
                                // with its OriginalPath is marked unmounted. The letter is handed
                                // back only when one was used.
                                Common.Instance.cifsInfos.Remove(info);
                                foreach (KeyValuePair<string, MountableFolder> item in Common.Instance.Dictionary_mountableFolders.Where(item => item.Value.Original_path == info.OriginalPath).ToList())
                                {
                                    Common.Instance.Dictionary_mountableFolders[item.Key].IsMounted = false;
                                }

                                if (!string.IsNullOrEmpty(info.Letter)) Common.Instance.SetAvailableDriver(info.Letter);

                                DontClick = false;
                                ((MainWindow)Application.Current.MainWindow).MountFoldersSort();

                                // 레지스트리 등록
                                Common.Instance.RegConfig.SetRegistry_MountDriveInfo();
                            }
                            catch (Exception e)
                            {
                                CyraVan.Exception(e.ToString());
                                Common.RunUI(delegate ()
                                {
                                    ((MainWindow)Application.Current.MainWindow).StatusChange();
                                });
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        CyraVan.Exception(e.ToString());
                        Common.RunUI(delegate ()
                        {
                            ((MainWindow)Application.Current.MainWindow).StatusChange();
                        });
                        Common.Instance.ShowMessageBox(Application.Current.Resources["UnMount error"] as string, Application.Current.MainWindow, Message_ViewModel.ButtonType.TYPE_OK, $"", false);
                    }
                });
            }
            catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
                ((MainWindow)Application.Current.MainWindow).StatusChange();
            }
            ((MainWindow)Application.Current.MainWindow).SetStatusBar("", false);
        }

        #region TreeView button click event
        /// <summary>
        /// Handles the mount button in each tree row. An expired session logs the user off before
        /// anything else. Otherwise the folder from the button's Tag is unmounted if it is mounted,
        /// and mounted if not. Both calls are async void, so this returns at once.
        /// </summary>
        private void TreeView_MountBtnClick(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            if (!Common.Instance.IsSessionAlive())
            {
                Common.RunUI(delegate ()
                {
                    ((MainWindow)Application.Current.MainWindow).Logoff_MainWindow(false, true, Application.Current.Resources["session_expired"] as string);
                });
                return;
            }
            if (DontClick) return;
            Button button = (Button)sender;
            MountableFolder folder = (MountableFolder)button.Tag;
            if (folder != null)
            {
                if (folder.IsMounted) UnMount_Folder(folder);
                else Mount_Folder(folder);
            }
            CyraVan.Trace2("Leave");
        }
        #endregion

        /// <summary>
        /// Keeps each row's checkbox in step with list selection, handling only the first added or
        /// removed item. A check is set only for rows whose Parent_type is "13", but any removed
        /// row is unchecked. A row without a generated container has no checkbox and is skipped.
        /// </summary>
        private void FileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            try
            {
                if (e.AddedItems.Count > 0)
                {
                    MountableFolder folder = (MountableFolder)e.AddedItems[0];
                    if (folder.Parent_type.Equals("13"))
                    {
                        ListViewItem myListViewItem = (ListViewItem)FileListView.ItemContainerGenerator.ContainerFromItem(folder);
                        CheckBox myCheckBox = FindVisualChild<CheckBox>(myListViewItem);
                        if (myCheckBox != null) myCheckBox.IsChecked = true;
                    }
                }
                else
                {
                    MountableFolder folder = (MountableFolder)e.RemovedItems[0];
                    ListViewItem myListViewItem = (ListViewItem)FileListView.ItemContainerGenerator.ContainerFromItem(folder);
                    CheckBox myCheckBox = FindVisualChild<CheckBox>(myListViewItem);
                    if (myCheckBox != null) myCheckBox.IsChecked = false;
                }
            } catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested, then searched before its
        /// next sibling, so the first T in that order is returned. Returns null when nothing
        /// matches or depObj is null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childItem = FindVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }

        private void FileListView_HeaderClick(object sender, RoutedEventArgs e)
            {
                #region test
                // Sorts the file list by the clicked header, whose text is compared with localized
                // strings. Name, Kind and both date headers (which sort by Modificationdate) are
                // handled; any other header returns after the direction has already flipped.
                // Clicking Name first sorts it descending, and a following click on Kind sorts
                // Kind ascending.
                bDescending = !bDescending;
                GridViewColumnHeader column = (e.OriginalSource as GridViewColumnHeader);
                try
                {
                    if (column != null && column.Column != null)
                    {
                        List<MountableFolder> SortFolders = new List<MountableFolder>();
                        string columnHeader = column.Column.Header as string;
                        if (string.IsNullOrEmpty(columnHeader)) return;

                        if (columnHeader.Equals(Common.Instance.GetString("Header_Name")))
                        {
                            if (bDescending)
                                SortFolders = Common.Instance.mountableFolderFiles.OrderByDescending(o => o.DisplayName).ToList();
                            else
                                SortFolders = Common.Instance.mountableFolderFiles.OrderBy(o => o.DisplayName).ToList();
                        }
                        else if (columnHeader.Equals(Common.Instance.GetString("Header_Kind")))
                        {
                            if (bDescending)
                                SortFolders = Common.Instance.mountableFolderFiles.OrderByDescending(o => o.Kind).ToList();
                            else
                                SortFolders = Common.Instance.mountableFolderFiles.OrderBy(o => o.Kind).ToList();
                        }
                        else if (columnHeader.Equals(Common.Instance.GetString("Header_DelDate")) || columnHeader.Equals(Common.Instance.GetString("Header_Date")))
                        {
                            if (bDescending)
                                SortFolders = Common.Instance.mountableFolderFiles.OrderByDescending(o => o.Modificationdate).ToList();
                            else
                                SortFolders = Common.Instance.mountableFolderFiles.OrderBy(o => o.Modificationdate).ToList();
                        }
                        else
                        {
                            return;
                        }

                        // Items are re-added one by one into the same bound collection instead of
                        // replacing it, so the ItemsSource binding stays intact.
                        Common.Instance.mountableFolderFiles.Clear();
                        foreach (MountableFolder folder in SortFolders)
                        {
                            Common.Instance.mountableFolderFiles.Add(folder);
                        }

                        Common.RunUI(delegate ()
                        {
                            ICollectionView view = CollectionViewSource.GetDefaultView(FileListView.ItemsSource);
                            view.Refresh();
                        });
                    }
                } catch (Exception err)
                {
                    CyraVan.Exception(err.ToString());
                }
                #endregion
            }
            // 체크박스 상태 변경
            private void FileListSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Header checkbox checked: clears the individual-uncheck flag, then marks every listed
            // item selected and adds it to SelectedItems.
            CyraVan.Trace2("Enter");
            try
            {
                individualChkBxUnCheckedFlag = false;
                foreach (MountableFolder folder in FileListView.ItemsSource)
                {
                    folder.IsSelected = true;
                    FileListView.SelectedItems.Add(folder);
                }
            } catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            CyraVan.Trace2("Leave");
        }

            // 체크박스 상태 변경
            private void FileListSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Header checkbox unchecked: clears every item's selection only when the user
            // unchecked the header itself. When FileListSelect_Unchecked has set
            // individualChkBxUnCheckedFlag, the other rows keep their selection.
            CyraVan.Trace2("Enter");
            try
            {
                if (individualChkBxUnCheckedFlag == false)
                {
                    foreach (MountableFolder folder in FileListView.ItemsSource)
                    {
                        folder.IsSelected = false;

                        FileListView.SelectedItems.Remove(folder);
                    }
                }
            } catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            CyraVan.Trace2("Leave");
        }
        // 체크박스 상태 변경
        private void FileListSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Row checkbox checked: selects the row that contains it. ContainerFromElement finds
            // the ListBoxItem above the checkbox, or null outside a row.
            CyraVan.Trace2("Enter");
            
            try
            {
                ListBoxItem myListBoxItem = FileListView.ContainerFromElement(e.OriginalSource as DependencyObject) as ListBoxItem;

                if (myListBoxItem != null)
                {
                    myListBoxItem.IsSelected = true;
                }
            } catch(Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            CyraVan.Trace2("Leave");
        }

       
        /// <summary>
        /// Static, so it is shared by every instance of this control. A row uncheck sets it, and it
        /// is cleared only when the header checkbox is checked again.
        /// </summary>
        static bool individualChkBxUnCheckedFlag { get; set; }
        // 체크박스 상태 변경
        private void FileListSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            // Row checkbox unchecked: deselects its row, raises the flag, then unchecks the header
            // checkbox, whose Unchecked handler sees the flag and leaves other rows alone. The
            // first column's header must be a CheckBox, or the cast throws and the catch logs it.
            CyraVan.Trace2("Enter");
            try
            {
                ListBoxItem myListBoxItem = FileListView.ContainerFromElement(e.OriginalSource as DependencyObject) as ListBoxItem;
                if (myListBoxItem != null) myListBoxItem.IsSelected = false;

                individualChkBxUnCheckedFlag = true;

                GridViewColumn gvc = ((GridView)FileListView.View).Columns[0];
                CheckBox checkBox = (CheckBox)gvc.Header;
                checkBox.IsChecked = false;
            }
            catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        private void MountableFoldersTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the tree only writes a console line.
            Console.WriteLine("======================= MouseDouble");
        }
    }
}
