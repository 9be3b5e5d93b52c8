/*
 * Loads the organizations and users that a folder can be shared with, and builds the share request
 * from the targets the user picks. The constructor starts a background task that fills OrgUserList
 * from two server lists, organizations first and then users. Assigning Folder clears the bound
 * collections and schedules the tree build for after that load. For folders with Auth set, it also
 * reads the folder's current permissions into ListViewData. The tree, the exact-match add and the
 * substring search all read from OrgUserList, and CreateShareFolder turns ListViewData into an ACL
 * XML payload and posts it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Box.defines;
using Box.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Box.Model
{
    public class FolderShareModel : ModelBase
    {
        /// <summary>
        /// Tags stored in Obj_Type to tell organizations from users. GetPermissionList compares the
        /// server's obj_type against UserObjectType, and CreateShareFolder sends Obj_Type back as
        /// each target.
        /// </summary>
        private const int OrgObjectType = 128;
        private const int UserObjectType = 256;
        /// <summary>
        /// Secret_Auth folders send SharedObjectType as the Object or Type parameter, and all other
        /// share types send SharedFolderType instead.
        /// </summary>
        private const int SharedObjectType = 2097152;
        private const int SharedFolderType = 32768;
        /// <summary>
        /// Only a permission equal to FullPermission is read as writable, and any other value marks
        /// the entry read-only. CreateShareFolder sends ReadOnlyPermission for read-only entries.
        /// </summary>
        private const int FullPermission = 15;
        private const int ReadOnlyPermission = 3;

        /// <summary>
        /// Holds the tree roots. Each run of SetTreeviewData adds one root here.
        /// </summary>
        private ObservableCollection<FolderShareDataModel> _TreeViewData = new ObservableCollection<FolderShareDataModel>();

        public ObservableCollection<FolderShareDataModel> TreeViewData
        {
            get
            {
                return _TreeViewData;
            }
            set
            {
                _TreeViewData = value;
                this.OnPropertyChanged("TreeViewData");
            }
        }

        /// <summary>
        /// The chosen share targets. AddListViewItem keeps SelectedName unique in this list, and
        /// CreateShareFolder writes one ACL entry per item.
        /// </summary>
        private ObservableCollection<FolderShareDataModel> _ListViewData = new ObservableCollection<FolderShareDataModel>();

        public ObservableCollection<FolderShareDataModel> ListViewData
        {
            get
            {
                return _ListViewData;
            }
            set
            {
                _ListViewData = value;
                this.OnPropertyChanged("ListViewData");
            }
        }

        private ObservableCollection<FolderShareDataModel> _SearchData = new ObservableCollection<FolderShareDataModel>();

        public ObservableCollection<FolderShareDataModel> SearchData
        {
            get
            {
                return _SearchData;
            }
            set
            {
                _SearchData = value;
                this.OnPropertyChanged("SearchData");
            }
        }

        /// <summary>
        /// Flat lookup of every loaded organization and user. Organizations are keyed by Href and
        /// users by Userid. A user whose id is already a key is stored as "USER|" plus the id
        /// instead. A second clash still makes Dictionary.Add throw, and GetList's catch then ends
        /// that list's loop.
        /// </summary>
        public Dictionary<string, FolderShareDataModel> OrgUserList = new Dictionary<string, FolderShareDataModel>();
        
        private MountableFolder folder = new MountableFolder();
        /// <summary>
        /// Assigned in the constructor. The Folder setter chains onto it, so it must exist before
        /// Folder is set.
        /// </summary>
        private Task loadTask;
        public MountableFolder Folder
        {
            get
            {
                return folder;
            }

            set
            {
                folder = value;

                // Clearing first keeps data from a previously assigned folder out of the tree, the
                // list and the search results.
                TreeViewData.Clear();
                ListViewData.Clear();
                SearchData.Clear();

                // The tree is built on the UI thread once the lists have loaded; waiting here would
                // block the message boxes that the loading thread shows on the UI thread.
                loadTask.ContinueWith(t => SetTreeviewData(), TaskScheduler.FromCurrentSynchronizationContext());

                // Runs synchronously on the setter's thread, so ListViewData is filled before the
                // setter returns.
                if (Folder.Auth)    GetPermissionList();

                // Keeps only the text before the first space. For example, "abc def" becomes
                // "abc".
                if (!String.IsNullOrEmpty(Folder.Sharedate))
                {
                    var splittstrings = Folder.Sharedate.Split(' ');
                    SeletedDate = splittstrings[0];
                }
                
                OnPropertyChanged("Folder");
            }
        }

        private string _SeletedDate = string.Empty;

        public string SeletedDate
        {
            get
            {
                return _SeletedDate;
            }

            set
            {
                _SeletedDate = value;
                OnPropertyChanged("SeletedDate");
            }
        }

        /// <summary>
        /// The two loads run in sequence on one task, organizations before users. That order lets
        /// the user load see organization keys when it checks for clashes.
        /// </summary>
        public FolderShareModel()
        {
            loadTask = Task.Run(() =>
            {
                GetList(true);
                GetList(false);
            });
        }

        /// <summary>
        /// Fetches one list, organizations when Org is true and users otherwise, and merges it into
        /// OrgUserList. It returns false if the request fails, the server reports result false, or
        /// parsing or adding throws.
        /// </summary>
        private bool GetList(bool Org)
        {
            GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Enter.ToString(), GartaNo.DefineUtil.MethodInOutString.GetList.ToString(), 101);
            bool bResult = true;
            try
            {
                string json = string.Empty;
                string address = string.Empty;

                if (Org)    address = string.Format("{0}{1}/boxBroker/getOrgList", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP);
                else        address = string.Format("{0}{1}/boxBroker/getUserList", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP);

                if (Common.Instance.HttpRequester.HttpRequestFunc(address, "", out json))
                {
                    var o = JObject.Parse(json);

                    // The response carries a boolean "result" and the entries under org_list.data
                    // or user_list.data, depending on which list was asked for.
                    if ((bool)o["result"])
                    {
                        List<FolderShareDataModel> resultJson = null;
                        
                        if (Org)
                        {
                            resultJson = JsonConvert.DeserializeObject<List<FolderShareDataModel>>(o["org_list"]["data"].ToString());
                        }
                        else
                        {
                            resultJson = JsonConvert.DeserializeObject<List<FolderShareDataModel>>(o["user_list"]["data"].ToString());
                        }

                        foreach (var item in resultJson)
                        {
                            // For Secret and Secret_Auth folders, only entries whose Orgid matches
                            // the policy's organization are kept. This is the same test as
                            // IsOutsideSecretOrg, applied while loading.
                            if (Folder.ShareType == ShareType.Secret_Auth || Folder.ShareType == ShareType.Secret)
                            {
                                if(item.Orgid != Common.Instance.WebPolicy.Org)
                                {
                                    continue;
                                }
                            }

                            if (Org)
                            {
                                item.Obj_Type = OrgObjectType;
                                OrgUserList.Add(item.Href, item);
                            }
                            else
                            {
                                item.Obj_Type = UserObjectType;
                                // Users go in after all organizations, so only a user id that
                                // collides with an organization href, or with an earlier user,
                                // gets the "USER|" prefix.
                                if (OrgUserList.ContainsKey(item.Userid))    OrgUserList.Add(string.Format("USER|{0}", item.Userid), item);
                                else OrgUserList.Add(item.Userid, item);
                            }
                        }
                    }
                    else
                    {
                        bResult = false;
                        GartaNo.Util.CyraVan.Warrning(string.Format("Failed to get the list [result : false] [Org : {0}]", Org.ToString()), "GetList", 155);
                        Common.Instance.ShowMessageBox(Common.Instance.GetString("ShareFolderErr"), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    }
                }
                else
                {
                    bResult = false;
                    GartaNo.Util.CyraVan.Warrning(string.Format("Failed to get the list [result : false] [Org : {0}]", Org.ToString()), "GetList", 162);
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("ShareFolderErr"), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, while the two failure branches above also show a
                // message box.
                bResult = false;
                GartaNo.Util.CyraVan.Exception(e.ToString(), "GetList", 169);
            }

            GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Leave.ToString(), GartaNo.DefineUtil.MethodInOutString.GetList.ToString(), 172);
            return bResult;
        }

        /// <summary>
        /// Builds a single root node with its direct children and adds it to TreeViewData. For
        /// secret folders the root comes from the web policy, and otherwise it is looked up from
        /// the server's root organization id.
        /// </summary>
        private void SetTreeviewData()
        {
            GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Enter.ToString(), GartaNo.DefineUtil.MethodInOutString.SetTreeviewData.ToString(), 178);
            try
            {
                FolderShareDataModel root = new FolderShareDataModel();
                //SECRET 폴더일 경우
                if (Folder.ShareType == ShareType.Secret || Folder.ShareType == ShareType.Secret_Auth)
                {
                    // The secret root is built from the policy's organization and group. It is not
                    // taken from OrgUserList, because that list may hold no entry for the policy's
                    // organization.
                    root.Orgid = Common.Instance.WebPolicy.Org;
                    root.Name = Common.Instance.WebPolicy.Group;
                    root.Obj_Type = OrgObjectType;
                    // Marked as loaded so that ExpandTreeview returns at once for this root.
                    root.IsLoaded = true;
                }
                else
                {
                    string json = string.Empty;
                    if (Common.Instance.HttpRequester.HttpRequestFunc(String.Format("{0}{1}/rootOrgInfo.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), "", out json))
                    {
                        dynamic o = JObject.Parse(json);

                        // Throws KeyNotFoundException if the root organization is not in
                        // OrgUserList. The catch below then shows the RootOrg error. If the
                        // request itself fails, root stays as the empty model created above.
                        root = OrgUserList[o.rootOrgid.ToString()];
                    }
                    else
                    {
                        Common.Instance.ShowMessageBox(Common.Instance.GetString("RootOrg error"), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    }
                }
                // The root may be a shared object from OrgUserList, so its children are cleared
                // before being re-added. Without this, running the method again would duplicate
                // them.
                root.ExpandData.Clear();
                // Direct children are the organizations whose Parentid is the root's Orgid, plus
                // the users whose Orgid is the root's Orgid. Entries outside the secret
                // organization are dropped.
                foreach (var item in OrgUserList.Where(subItem => (subItem.Value.Parentid == root.Orgid && subItem.Value.Obj_Type == OrgObjectType || (subItem.Value.Orgid == root.Orgid && subItem.Value.Obj_Type == UserObjectType)) && !IsOutsideSecretOrg(subItem.Value)).ToList())
                {
                    root.ExpandData.Add(item.Value);
                }
                TreeViewData.Add(root);
            }
            catch(Exception e)
            {
                GartaNo.Util.CyraVan.Exception(e.ToString(), "SetTreeviewData", 217);
                Common.Instance.ShowMessageBox(Common.Instance.GetString("RootOrg error"), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
            }

            GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Leave.ToString(), GartaNo.DefineUtil.MethodInOutString.SetTreeviewData.ToString(), 221);
        }

        /// <summary>
        /// Loads one level ahead. For each organization child of item, it fills that child's
        /// ExpandData with its sub-organizations and users, so the nodes about to be shown already
        /// know their own children. User children are skipped. IsLoaded stops a second expansion
        /// from adding the same entries again.
        /// </summary>
        public void ExpandTreeview(FolderShareDataModel item)
        {
            try
            {
                if (item.IsLoaded) return;

                foreach (var child in item.ExpandData)
                {
                    if (child.Obj_Type == OrgObjectType)
                    {
                        foreach (var subItem in OrgUserList.Where(subItem => (subItem.Value.Parentid == child.Orgid && subItem.Value.Obj_Type == OrgObjectType || (subItem.Value.Orgid == child.Orgid && subItem.Value.Obj_Type == UserObjectType))).ToList())
                        {
                            child.ExpandData.Add(subItem.Value);
                        }
                    }
                }
                item.IsLoaded = true;
            }
            catch (Exception e)
            {
                GartaNo.Util.CyraVan.Exception(e.ToString(), "ExpandTreeview", 247);
            }
        }

        /// <summary>
        /// Removes the first ListViewData entry whose SelectedName matches. The item must be in the
        /// list: if nothing matches, counter ends at Count and RemoveAt throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void DeleteListViewItem(FolderShareDataModel item)
        {
            int counter = 0;
            foreach (var data in ListViewData)
            {
                if (data.SelectedName == item.SelectedName)
                {
                    break;
                }
                counter++;
            }
            ListViewData.RemoveAt(counter);
        }

        /// <summary>
        /// Reads the folder's current access entries with a depth-1 Propfind on Folder.Href, with
        /// no limit. Each returned entry becomes a list item. The response is a JSON array of
        /// objects with href, name, duty, obj_type and permission.
        /// </summary>
        private void GetPermissionList()
        {
            GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Enter.ToString(), GartaNo.DefineUtil.MethodInOutString.GetPermissionList.ToString(), 267);

            try
            {
                StringBuilder textParams = new StringBuilder();
                textParams.Append("Action=Propfind&");
                if(Folder.ShareType == ShareType.Secret_Auth)   textParams.Append(String.Format("Object={0}&", SharedObjectType.ToString()));
                else textParams.Append(String.Format("Object={0}&", SharedFolderType.ToString()));
                textParams.Append("Parent=&");
                textParams.Append("Target=" + WebUtility.UrlEncode(Folder.Href) + "&");
                textParams.Append("Depth=1&");
                textParams.Append("Start=0&");
                textParams.Append("Type=&");
                textParams.Append("Limit=-1");

                string json = string.Empty;
                if (Common.Instance.HttpRequester.HttpRequestFunc(String.Format("{0}{1}/TaoBroker", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), textParams.ToString(), out json))
                {
                    dynamic o = JArray.Parse(json);

                    foreach (var sub in o)
                    {
                        FolderShareDataModel userch = new FolderShareDataModel();

                        // For users, href is the user id. For anything else, href is the
                        // organization id and only the last path segment of name is shown, so
                        // "A/B/C" is displayed as "C".
                        if (sub["obj_type"] == UserObjectType)
                        {
                            userch.Userid = sub["href"];
                            userch.Name = sub["name"];
                        }
                        else
                        {
                            userch.Orgid = sub["href"];
                            string[] names = sub["name"].ToString().Split('/');
                            userch.Name = names[names.Length - 1];
                        }

                        userch.Dutyname = sub["duty"];
                        userch.Obj_Type = sub["obj_type"];
                        userch.IsReadOnly = (int)sub["permission"] == FullPermission ? false : true;
                         
                        // Goes through AddListViewItem, so duplicate SelectedName entries are
                        // dropped and Type is set from the folder.
                        AddListViewItem(userch);
                        
                    }
                }
                else
                {
                    // This error text comes from the application resources, while GetList uses
                    // Common.Instance.GetString.
                    Common.Instance.ShowMessageBox((Application.Current.Resources["PermissionErr"] as string), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                }
            }
            catch(Exception e)
            {
                GartaNo.Util.CyraVan.Exception(e.ToString(), "GetPermissionList", 321);
            }

            GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Leave.ToString(), GartaNo.DefineUtil.MethodInOutString.GetPermissionList.ToString(), 324);
        }

        /// <summary>
        /// Ignores an item whose SelectedName is already listed. Otherwise it stamps the item with
        /// the folder's ShareType before adding it.
        /// </summary>
        public void AddListViewItem(FolderShareDataModel item)
        {
            foreach(var data in ListViewData)
            {
                if (item.SelectedName == data.SelectedName) return;
            }
            item.Type = Folder.ShareType;
            ListViewData.Add(item);
        }

        /// <summary>
        /// Exact-match add. Organizations match on Name, and users match on Name or Userid. Only
        /// the first match in dictionary order is added, because of the break.
        /// </summary>
        public void AddListViewItem(string Search)
        {
            foreach(var item in OrgUserList.Where(item => ((item.Value.Name == Search && item.Value.Obj_Type == OrgObjectType ) || ((item.Value.Name == Search || item.Value.Userid == Search) && item.Value.Obj_Type == UserObjectType)) && !IsOutsideSecretOrg(item.Value)).ToList())
            {
                AddListViewItem(item.Value);
                break;
            }
        }

        /// <summary>
        /// Replaces SearchData with every entry whose Name, or for users whose Name or Userid,
        /// contains search. IndexOf is case-sensitive, and an empty search matches every entry that
        /// is not filtered out.
        /// </summary>
        public void AddSearchData(string search)
        {
            SearchData.Clear();
            foreach (var item in OrgUserList.Where(item => ((item.Value.Name.IndexOf(search) > -1 && item.Value.Obj_Type == OrgObjectType) || ((item.Value.Name.IndexOf(search) > -1 || item.Value.Userid.IndexOf(search) > -1) && item.Value.Obj_Type == UserObjectType)) && !IsOutsideSecretOrg(item.Value)).ToList())
            {
                SearchData.Add(item.Value);
            }
        }

        /// <summary>
        /// True only for Secret and Secret_Auth folders, and only when the entry's Orgid differs
        /// from the policy's organization. For other share types nothing is filtered.
        /// </summary>
        private bool IsOutsideSecretOrg(FolderShareDataModel item)
        {
            return (Folder.ShareType == ShareType.Secret_Auth || Folder.ShareType == ShareType.Secret) && item.Orgid != Common.Instance.WebPolicy.Org;
        }

        /// <summary>
        /// Posts the share or grant request for Folder with the targets in ListViewData. It returns
        /// true only when the request succeeds. On a failed request or an exception it returns
        /// false, and message boxes for a failed request are shown on win.
        /// </summary>
        public bool CreateShareFolder(string FolderName, string Date, Window win)
        {
            GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Enter.ToString(), GartaNo.DefineUtil.MethodInOutString.CreateShareFolder.ToString(), 361);
            try
            {
                // Only the Secret share type gets the "SECRET_" prefix on its display name.
                if (Folder.ShareType == ShareType.Secret)   FolderName = String.Format("SECRET_{0}", FolderName);
                
                string UseDate = "";
                // Keeps the text before the first space of Date. For example, "abc def" sends
                // "abc" as ShareDate.
                string strToday = Date.ToString();
                var split = strToday.Split(' ');
                UseDate = split[0];

                // Built by string concatenation, with one ace per list item carrying its Href, its
                // Obj_Type and FullPermission or ReadOnlyPermission. An empty list sends
                // "<acl></acl>".
                string resultList = "<acl>";
                foreach (var subItem in ListViewData)
                {
                    string permission = FullPermission.ToString();
                    if (subItem.IsReadOnly) permission = ReadOnlyPermission.ToString();
                    
                    resultList += string.Format("<ace><targetid>{0}</targetid><target>{1}</target><permission>{2}</permission></ace>", subItem.Href, subItem.Obj_Type.ToString(), permission);
                }
                resultList += "</acl>";

                StringBuilder textParams = new StringBuilder();
                // Auth folders use Grant and URL-encode their values, with the display name
                // encoded twice. Other folders use Share and send the display name and target as
                // hex via ToHexString.
                if (Folder.Auth)    textParams.Append("Action=Grant&");
                else textParams.Append("Action=Share&");
                textParams.Append("Passwd=&");
                textParams.Append("KeepTerm=0&");
                textParams.Append("ShareDate=" + UseDate + "&");
                if (Folder.Auth)
                {
                    textParams.Append("Display=" + WebUtility.UrlEncode(WebUtility.UrlEncode(FolderName)) + "&");
                    textParams.Append("Target=" + WebUtility.UrlEncode(Folder.Href) + "&");
                }
                else
                {
                    textParams.Append("Display=" + Common.Instance.ToHexString(FolderName) + "&");
                    textParams.Append("Target=" + Common.Instance.ToHexString(Folder.Href) + "&");
                }
                // Secret_Auth sends SharedObjectType, and every other share type sends the
                // folder's own ShareFolderType.
                if (Folder.ShareType == ShareType.Secret_Auth)  textParams.Append(String.Format("Type={0}&", SharedObjectType.ToString()));
                else textParams.Append(String.Format("Type={0}&", Folder.ShareFolderType));
                textParams.Append("xmlData=" + resultList);

                GartaNo.Util.CyraVan.Info(String.Format("Share data : {0}", textParams.ToString()), "CreateShareFolder", 415);
                string resMessage = string.Empty;
                
                if (!Common.Instance.HttpRequester.HttpRequestFunc(String.Format("{0}{1}/TaoBroker", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), textParams.ToString(), out resMessage))
                {
                    // When the request fails, resMessage is compared with the name of
                    // HttpStatusCode.Conflict. A match shows the same-folder-name message, and
                    // anything else shows the general share error.
                    if (resMessage.Equals(HttpStatusCode.Conflict.ToString())) Common.Instance.ShowMessageBox((Application.Current.Resources["Share_SamFolderName"] as string), win, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    else Common.Instance.ShowMessageBox((Application.Current.Resources["RequestShare error"] as string), win, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Leave.ToString(), GartaNo.DefineUtil.MethodInOutString.CreateShareFolder.ToString(), 425);
                    return false;
                }

                GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Leave.ToString(), GartaNo.DefineUtil.MethodInOutString.CreateShareFolder.ToString(), 429);
                return true;
            }
            catch(Exception e)
            {
                GartaNo.Util.CyraVan.Exception(e.ToString(), "CreateShareFolder", 434);
                GartaNo.Util.CyraVan.Trace2(GartaNo.DefineUtil.MethodInOut.Leave.ToString(), GartaNo.DefineUtil.MethodInOutString.CreateShareFolder.ToString(), 436);
                return false;
            }
        }
    }
}
