/*
 * Lets the user pick one partner user and ask a server to transmit a list of local files to that
 * user. Init fills SendFileList from a JSON message, and OnLoad calls HTTP_GetPartnerList. That
 * method calls HTTP_GetPartner_UserList once per company, which builds the tree nodes and the
 * partnerKeyList lookup. A tree click or a search adds the single chosen PartnerUser to
 * SelectedUserIDList, which the list view shows. OKBtn_Click then maps each file to a server
 * directory and path through Common.Instance.cifsInfos, posts one request per file on a background
 * task and closes the window.
 */
using Box.View;
using Box.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using static Box.View.PartnerPopup;


namespace Box
{
    /// <summary>
    /// SendFIle_Window.xaml에 대한 상호 작용 논리
    /// </summary>

    
    public partial class SendFIle_Window : Window
    {
        public SendFIle_Window()
        {
            InitializeComponent();
          
            // Pressing the left button on the titleBar element starts DragMove, so the window can
            // be moved by dragging it.
            this.titleBar.MouseLeftButtonDown += (o, e) => this.DragMove();
            SendFileList.Clear();
            Partner_TreeView.Items.Clear();
            SelectedUserIDList.Clear();
            // Items must be cleared before ItemsSource is assigned, because WPF throws when Items
            // is changed while ItemsSource is set.
            SelectedUserID_ListView.Items.Clear();            
            // Binding to the ObservableCollection makes each Add and Remove on SelectedUserIDList
            // appear in the list view without refreshing it by hand.
            SelectedUserID_ListView.ItemsSource = SelectedUserIDList;
        }

        /// <summary>
        /// Holds local file paths. It is filled only by Init and read by the send task, so Init
        /// must run before OK is pressed or nothing is sent.
        /// </summary>
        public List<String> SendFileList = new List<String>();
        public List<PartnerInfo> partnerListTreeView = new List<PartnerInfo>();
        /// <summary>
        /// Maps each user id to its corpid, and each corpid to itself, so a search for either kind
        /// of key resolves to a company.
        /// </summary>
        private Dictionary<string, string> partnerKeyList = new Dictionary<string, string>();

        public ObservableCollection<PartnerUser> SelectedUserIDList = new ObservableCollection<PartnerUser>();

        /// <summary>
        /// Volatile because the UI thread reads it in OKBtn_Click while the send task writes it in
        /// its catch block.
        /// </summary>
        private volatile bool isSending = false;

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            HTTP_GetPartnerList();
        }

        /// <summary>
        /// Expects JSON shaped like {"files":[{"file":"C:\\a.txt"},{"file":""}]}; here only
        /// "C:\\a.txt" is kept, because empty or missing paths are skipped.
        /// </summary>
        public void Init(string msg)
        {
            CyraVan.Trace2(CyraVan.TraceLevel.Enter);

            try
            {
                JObject files = JObject.Parse(msg);
                // If "files" is missing, list is null and the foreach throws. The catch logs it,
                // and any paths added before the failure stay in SendFileList.
                JArray list = (JArray)files["files"];

                foreach (JObject item in list)
                {
                    string path = (string)item["file"];
                    if (!String.IsNullOrEmpty(path))
                        SendFileList.Add(path);
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2(CyraVan.TraceLevel.Leave);
        }
        public void HTTP_GetPartnerList()
        {
            CyraVan.Trace2(CyraVan.TraceLevel.Enter);

            try
            {
                string response = String.Empty;
              
                // The request carries an empty body, and the lines below run only when
                // HttpRequestFunc returns true.
                if (Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/boxBroker/partnerList", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), "", out response))
                {
                    dynamic patnerList = JObject.Parse(response);

                    CyraVan.Debug(string.Format("patnerList [{0}]", response));

                    // Partners are read only when the reply's result field equals the string
                    // "true"; any other reply leaves the tree empty.
                    if (patnerList != null && patnerList.result == "true")
                    { 
                        foreach (var item in JArray.Parse(patnerList.data.partner_list.ToString()))
                        {
                            // Each company's users are fetched one after another, in the order the
                            // server lists them, and each call appends one node to
                            // partnerListTreeView.
                            HTTP_GetPartner_UserList(item.corpid.ToString());
                        }
                    }

                    // ItemsSource is set once, after every partner request has returned, so the
                    // tree shows the finished list.
                    Partner_TreeView.ItemsSource = partnerListTreeView;
                }

            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
            CyraVan.Trace2(CyraVan.TraceLevel.Leave);
        }
        public void HTTP_GetPartner_UserList(String corpid)
        {
            CyraVan.Trace2(CyraVan.TraceLevel.Enter);

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("corpid={0}", WebUtility.UrlEncode(corpid)));
                // The root node is named by the raw corpid, and its Partners collection collects
                // that company's users.
                PartnerInfo partnerRoot = new PartnerInfo() { OrgName = corpid.ToString()};

                // Registers the company id as its own key, so typing a corpid into the search box
                // also resolves.
                partnerKeyList[corpid.ToString()] = corpid.ToString();

                string response = String.Empty;
                if (Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/boxBroker/partnerUserList", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), sb.ToString(), out response))
                {
                   dynamic userList = JObject.Parse(response);

                    CyraVan.Debug(string.Format("patner [{0}] user [{1}]", corpid, response));

                   if (userList != null && userList.result == "true")
                    {  
                        foreach (var item in JArray.Parse(userList.data.guest_list.ToString()))
                        {
                            partnerRoot.Partners.Add(new PartnerUser() { UserName = item.userid.ToString(), corpid = item.corpid.ToString()});
                            // A user id that matches a company id or a user from another partner
                            // replaces the earlier entry, so the partner is still added to the tree.
                            partnerKeyList[item.userid.ToString()] = item.corpid.ToString();
                        }
                    }
                }

                // The node is added even when the request fails or result is not "true", giving a
                // company with no users. An exception before this line drops the node.
                partnerListTreeView.Add(partnerRoot);
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
            CyraVan.Trace2(CyraVan.TraceLevel.Leave);
        }
        /// <summary>
        /// Enter in the search box runs the same logic as the search button, with null sender and
        /// args.
        /// </summary>
        private void SearchText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SearchBtn_MouseLeftButtonUp(null, null);
                return;
            }
        }
        private void SearchBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            CyraVan.Trace2(CyraVan.TraceLevel.Enter);
            try
            {
                // Only one recipient is allowed, so any search while a user is already selected
                // just shows a message.
                if (SelectedUserIDList.Count > 0)
                {
                    
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_OnlyOneSelect"), this, Message_ViewModel.ButtonType.TYPE_OK);
                    return;

                }

                string searchUser = SearchTextBox.Text;
              

                // The lookup is exact and case-sensitive. Text with no match does nothing and
                // stays in the box.
                if (partnerKeyList.ContainsKey(searchUser))                   
                {
                    string corpid = partnerKeyList[searchUser];
                                
                    if (corpid != null)
                    {
                        bool check = false;

                        foreach (PartnerUser item in SelectedUserIDList)
                        {
                            if (item.UserName.ToString().Equals(searchUser) && item.corpid.ToString().Equals(corpid.ToString()))
                            {
                               check = true;
                                break;
                            }
                        }

                        if (!check)
                        {
                            PartnerUser user = new PartnerUser();
                            user.UserName = searchUser;
                            user.corpid = corpid.ToString();
                            SelectedUserIDList.Add(user);
                            // The box is cleared only after a successful add.
                            SearchTextBox.Text = "";
                        }
                        
                    }
                }                          
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2(CyraVan.TraceLevel.Leave);
        }

        private void DeleteImageClick(object sender, MouseButtonEventArgs e)
        {
            CyraVan.Trace2(CyraVan.TraceLevel.Enter);
            try
            {
                // The sender is the delete image inside a list view row, and its DataContext is
                // that row's PartnerUser.
                var image = (Image)sender;
                
                PartnerUser selectItem = (PartnerUser)image.DataContext;
                 
                SelectedUserIDList.Remove(selectItem);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2(CyraVan.TraceLevel.Leave);
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2(CyraVan.TraceLevel.Enter);
            
            PartnerUser user = new PartnerUser();

            if (SelectedUserIDList.Count > 0)
            {
                // Only the first selected user receives the files.
                user = SelectedUserIDList[0];
            }
            else
            {
                Common.Instance.ShowMessageBox(Common.Instance.GetString("NoneSelectedUser"), this, Message_ViewModel.ButtonType.TYPE_OK);
                return;
            }

            // The comment is read here on the UI thread, because WPF controls cannot be read from
            // inside the background task.
            string comment = Comment_TextBox.Text;


            // The transfer runs off the UI thread. Pressing OK again while it runs is ignored.
            if (isSending)
                return;
            isSending = true;

            Task.Run(() =>
            {
                try
                {
                    foreach (String item in SendFileList)
                    {
                        string destServerDir = string.Empty;
                        string destFilePath = string.Empty;
                        StringBuilder sb = new StringBuilder();

                        string source = item.ToString();
                        // Url 조합 Json 호출 
                        // source 파일이랑 => destServerDir , destFilePath

                        if (Common.Instance.UIThema.WrapupDrivesMount)
                        {
                            // With mounted drives, the path converted by GetConvertToServerPath is
                            // matched by prefix against each cifsInfos OriginalPath. The first
                            // match supplies the parent directory, and the converted path is used
                            // unchanged.
                            var netSource = Common.Instance.BridgeWrapperController.GetConvertToServerPath(source);

                            foreach (var _item in Common.Instance.cifsInfos)
                            {
                                if (netSource.StartsWith(_item.OriginalPath))
                                {
                                    destServerDir = _item.Parent;
                                    destFilePath = netSource;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Example: "d:\docs\a.txt" splits into "d" and "\docs\a.txt". A
                            // cifsInfos entry with Letter "d" and OriginalPath "/share" gives
                            // destFilePath "/share/docs/a.txt".
                            var firstSplit = source.Split(':');

                            // A path without exactly one colon, such as a UNC path, keeps
                            // destServerDir and destFilePath empty, and those empty values are
                            // still sent.
                            if (firstSplit.Length == 2)
                            {
                                string destDrive = firstSplit[0].ToUpper();
                                string destPath = firstSplit[1];

                                foreach (var _item in Common.Instance.cifsInfos)
                                {
                                    if (_item.Letter.ToUpper().Equals(destDrive))
                                    {
                                        destServerDir = _item.Parent;
                                        destFilePath = _item.OriginalPath + destPath;
                                        destFilePath = destFilePath.Replace('\\', '/');
                                        break;
                                    }
                                }
                            }
                        }
                                               
                        // Example body for user "kim" of company "acme":
                        // corpid=acme&destid=kim&parent=...&target=...&comment=... Every value is
                        // URL-encoded.
                        sb.Append(string.Format("corpid={0}", WebUtility.UrlEncode(user.corpid)));
                        sb.Append(string.Format("&destid={0}", WebUtility.UrlEncode(user.UserName)));
                        sb.Append(string.Format("&parent={0}", WebUtility.UrlEncode(destServerDir)));
                        sb.Append(string.Format("&target={0}", WebUtility.UrlEncode(destFilePath)));
                        sb.Append(string.Format("&comment={0}", WebUtility.UrlEncode(comment)));

                        if (sb.Length > 0)
                        {
                            string response = String.Empty;

                            bool sent = Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/boxBroker/requestFileTransmit", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP), sb.ToString(), out response);

                            if (sent && !String.IsNullOrEmpty(response))
                            {
                                dynamic reply = JObject.Parse(response);
                                // A file counts as sent only when the request succeeds, the reply
                                // is not empty and its result field equals "true".
                                sent = reply != null && reply.result == "true";
                            }
                            else
                            {
                                sent = false;
                            }

                            // The message box appears once for each file, following the reply's result.
                            if (sent)
                            {
                                Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_SendFileSuccess"), null, Message_ViewModel.ButtonType.TYPE_OK);
                            }
                            else
                            {
                                Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_SendFileError"), null, Message_ViewModel.ButtonType.TYPE_OK);
                            }
                        }
                    }
                    // Closing must run on the UI thread, so CancelBtn_Click is dispatched through
                    // Common.RunUI once every file has been attempted.
                    Common.RunUI(()=> { CancelBtn_Click(null, null); });
                }
                catch (Exception ex)
                {
                    // Resetting the flag lets the user press OK again. Files handled before the
                    // exception have already been requested, and later files are not attempted.
                    isSending = false;
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_SendFileError"), null, Message_ViewModel.ButtonType.TYPE_OK);

                    CyraVan.Exception(ex.ToString());
                }

                CyraVan.Trace2(CyraVan.TraceLevel.Leave);
            });
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window. This is also how the window ends after a completed send.
            this.Close();
        }

        private void PartnerUserSelected(object sender, MouseButtonEventArgs e)
        {
            CyraVan.Trace2(CyraVan.TraceLevel.Enter);
            try
            {
                // As with search, a second recipient is refused while one is already selected.
                if (SelectedUserIDList.Count > 0)
                {
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_OnlyOneSelect"), this, Message_ViewModel.ButtonType.TYPE_OK);
                    return;
                }

                string comment = string.Empty;
                // SelectedItem is read as dynamic because it can be either a company node or a
                // user node.
                dynamic selectedNode = Partner_TreeView.SelectedItem;

                // Only a node with a non-null UserName is added. If the node has no such member,
                // or nothing is selected, the dynamic access throws and the catch logs it.
                if (selectedNode.UserName != null)
                {
                    bool check = false;

                    foreach (PartnerUser item in SelectedUserIDList)
                    {
                        if (item.UserName.ToString().Equals(selectedNode.UserName) && item.corpid.ToString().Equals(selectedNode.corpid))
                        {
                            check = true;
                            break;
                        }
                    }

                    if (!check)
                    {
                        PartnerUser user = new PartnerUser();
                        user.UserName = selectedNode.UserName;
                        // The corpid is copied from the clicked node, so the send request targets
                        // that user's own company.
                        user.corpid = selectedNode.corpid;
                        SelectedUserIDList.Add(user);
                    }
                }                                    
               
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2(CyraVan.TraceLevel.Leave);
        }
    }
}
