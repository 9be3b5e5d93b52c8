/*
 * Edits one collector PC entry in a dialog and sends the changes to the server. Initialize makes
 * two copies of the given view model: one is bound to the window for editing, and the other is
 * kept as the baseline. It then loads the organization user list on a worker thread and fills the
 * user combo box on the UI thread, saving the text selected at that point in Select_PCAdmin.
 * ChangeBtn_Click compares the edited copy and the combo text against that baseline. If anything
 * differs, or Status is "2", it posts the changes to updMachineInfo in the background, logs the
 * result code and closes through CancelBtn_Click, which refreshes the collector list; otherwise it
 * simply closes.
 */
using Box.Model;
using Box.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;


namespace Box.PopupWindows
{
    public partial class CollectorListChange_Window : Window
    {

        /// <summary>
        /// Copy that is bound as DataContext, so the form's edits land here; Initialize replaces
        /// this starting instance.
        /// </summary>
        CollectType_ViewModel Selected_ChangeItem = new CollectType_ViewModel();
        /// <summary>
        /// Untouched copy of the entry. ChangeBtn_Click compares the edited copy against it to find
        /// what the user changed, and its Machine_name identifies the PC in the update request.
        /// </summary>
        CollectType_ViewModel Compare_changeItem = new CollectType_ViewModel();
        /// <summary>
        /// Combo text right after the user list is filled. ChangeBtn_Click compares it with the
        /// current text to tell whether the PC admin was changed.
        /// </summary>
        public string Select_PCAdmin = string.Empty;
        Collector_ORGUserList _OrgUserList = new Collector_ORGUserList();
        public CollectorListChange_Window()
        {
            InitializeComponent();

            // Dragging the titleBar element with the left button moves the whole window.
            titleBar.MouseLeftButtonDown += (o, e) => DragMove();
        }


        /// <summary>
        /// Call this before the user edits anything. If info is null, the clone call throws, the
        /// exception is logged, and the default empty view models stay in place.
        /// </summary>
        public void Initialize(CollectType_ViewModel info)
        {
            CyraVan.Trace2("Enter");

            try
            {
                // Two separate copies, so edits to the bound one touch neither the baseline nor
                // the caller's object.
                Selected_ChangeItem = Clone_CollectTypeData(info);
                Compare_changeItem = Clone_CollectTypeData(info);

                this.DataContext = Selected_ChangeItem;

                // async void call that is not awaited: it returns at its first await, so
                // Initialize finishes before the combo is filled.
                GetOrgUserList();
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave");
        }

        private async void GetOrgUserList()
        {
            CyraVan.Trace2("Enter");

            await Task.Run(() =>
            {
                try
                {
                    string ResultValue = string.Empty;

                    // The request is sent with an empty parameter string. If the response is
                    // empty, the combo is left unfilled and no message is shown.
                    Common.Instance.HttpRequester.HttpRequestFunc(
                                    string.Format("{0}{1}/boxBroker/getOrgUserList",
                                                          Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP),
                                                          string.Empty,
                                                          out ResultValue
                                                          );

                    if (string.IsNullOrEmpty(ResultValue) == false)
                    {
                        // Malformed JSON throws here and falls to the outer catch, which logs it
                        // and shows the error message.
                        JObject jsonResult = JObject.Parse(ResultValue);

                        _OrgUserList = JsonConvert.DeserializeObject<Collector_ORGUserList>(jsonResult.ToString());

                        // The combo box is a UI control, so it is filled on the UI thread.
                        Common.RunUI(() =>
                        {
                            try
                            {
                                int Selected_Index = 0;
                                // The first entry is always the logged-in account, written as
                                // "name/id", for example "A/a01". It is also the fallback
                                // selection at index 0.
                                UserList_Combo.Items.Add(string.Format("{0}/{1}", Common.Instance.WebPolicy.Name, Common.Instance.LoginID));

                                // If Data or User_list is missing, this throws into the inner
                                // catch, leaving only the entries already added.
                                for (int i = 0; i < _OrgUserList.Data.User_list.Count; i++)
                                {
                                    UserList_Combo.Items.Add(string.Format("{0}/{1}", _OrgUserList.Data.User_list[i].Name,
                                                                                      _OrgUserList.Data.User_list[i].Userid));
                                }

                                // Keeps the last item equal to UserInfo. Items are "name/id"
                                // strings, so only an exact match counts; with no match, index 0
                                // is selected.
                                for (int i = 0; i < UserList_Combo.Items.Count; i++)
                                {
                                    if (UserList_Combo.Items[i].Equals(Selected_ChangeItem.UserInfo))
                                        Selected_Index = i;
                                }

                                UserList_Combo.SelectedIndex = Selected_Index;
                                // Read after SelectedIndex is set, so it holds the selected item's
                                // text and serves as the admin baseline.
                                Select_PCAdmin = UserList_Combo.Text;
                            }
                            catch (Exception ex)
                            {
                                CyraVan.Exception(ex.ToString());
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the request or parsing is logged and reported with
                    // MsgErr_ChangePCGetUserInfo.
                    CyraVan.Exception(ex.ToString());
                    // 데이터 받아오기 실패!!! 
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("MsgErr_ChangePCGetUserInfo"), this, Message_ViewModel.ButtonType.TYPE_OK);
                    return;
                }
            });

            CyraVan.Trace2("Leave");
        }

        private void ChangeBtn_Click(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");

            bool CodeComparison = false;

            // Status "2" forces an update even when nothing was edited. Otherwise any difference
            // in name, admin text, size, either radio button or the read-only checkbox counts as a
            // change.
            if ((Selected_ChangeItem.Status == "2" ||
                (!Selected_ChangeItem.Machine_name.Equals(Compare_changeItem.Machine_name) ||
                !Select_PCAdmin.Equals(UserList_Combo.Text) ||
                !Selected_ChangeItem.Change_Size.Equals(Compare_changeItem.Change_Size) ||
                 Selected_ChangeItem.RadioBtn_Checked_PC != Compare_changeItem.RadioBtn_Checked_PC ||
                 Selected_ChangeItem.RadioBtn_Checked_PcAdmin != Compare_changeItem.RadioBtn_Checked_PcAdmin)) ||
                 Selected_ChangeItem.SetReadOnly_IsChecked != Compare_changeItem.SetReadOnly_IsChecked)
            {
                CodeComparison = true;
            }

            if (CodeComparison)
            {
                string MName = string.Empty;
                // new_name is sent only on a rename; otherwise it goes as an empty value.
                if (!Selected_ChangeItem.Machine_name.Equals(Compare_changeItem.Machine_name))
                    MName = Selected_ChangeItem.Machine_name;

                // The flags below are sent as "1" when checked and "0" otherwise.
                string Enable = "0";
                if (Selected_ChangeItem.RadioBtn_Checked_PC)
                    Enable = "1";

                string Status = "0";
                if (Selected_ChangeItem.RadioBtn_Checked_PcAdmin)
                    Status = "1";

                string Write_enable = "0";
                if (Selected_ChangeItem.SetReadOnly_IsChecked)
                    Write_enable = "1";

                string userID = string.Empty;
                // userid is sent only when the admin selection changed. The text after the first
                // '/' is taken, so "A/a01" gives "a01".
                if (!Select_PCAdmin.Equals(UserList_Combo.Text))
                {
                    string[] Temp = UserList_Combo.Text.Split('/');
                    userID = Temp[1];
                }

                // Not awaited, so the handler logs Leave and returns while the request is still
                // running.
                Task.Run(() =>
                {
                    try
                    {
                        string ResultValue = string.Empty;
                        var Param = new StringBuilder();
                        // The PC is identified by its name before the edit; a rename travels
                        // separately in new_name.
                        Param.Append(string.Format("machine_name={0}&", WebUtility.UrlEncode(Compare_changeItem.Machine_name)));
                        Param.Append(string.Format("userid={0}&", WebUtility.UrlEncode(userID)));
                        Param.Append(string.Format("size={0}&", WebUtility.UrlEncode(Selected_ChangeItem.Change_Size)));
                        Param.Append(string.Format("new_name={0}&", WebUtility.UrlEncode(MName)));
                        Param.Append(string.Format("enable={0}&", WebUtility.UrlEncode(Enable)));
                        Param.Append(string.Format("status={0}&", WebUtility.UrlEncode(Status)));
                        // The last pair has no trailing '&', so the string stays a well-formed
                        // key=value list.
                        Param.Append(string.Format("write_enable={0}", WebUtility.UrlEncode(Write_enable)));

                        Common.Instance.HttpRequester.HttpRequestFunc(
                                        string.Format("{0}{1}/boxBroker/updMachineInfo",
                                                              Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP),
                                              Param.ToString(),
                                              out ResultValue
                                              );

                        if (string.IsNullOrEmpty(ResultValue) == false)
                        {
                            JObject jsonResult = JObject.Parse(ResultValue);
                            WebResponseData res = JsonConvert.DeserializeObject<WebResponseData>(jsonResult.ToString());

                            // Result codes are only logged: "000" at debug level, and the codes
                            // listed here as warnings. Unlisted codes are ignored, and the user
                            // sees no message for any of them.
                            if (res.Code.Equals("000"))
                                CyraVan.Debug(string.Format("PC관리 변경 : code({0}) - 성공", res.Code));
                            else if (res.Code.Equals("206"))
                                CyraVan.Warrning(string.Format("PC관리 변경 : code({0}) - session 정보에 대상 machine_name이 없음(Box가 실행 되어 있지 않음)", res.Code));
                            else if (res.Code.Equals("305"))
                                CyraVan.Warrning(string.Format("PC관리 변경 : code({0}) - 변경 하려는 machine_name 이미 존재", res.Code));
                            else if (res.Code.Equals("505"))
                                CyraVan.Warrning(string.Format("PC관리 변경 : code({0}) - push 전송 실패", res.Code));
                            else if (res.Code.Equals("103"))
                                CyraVan.Warrning(string.Format("PC관리 변경 : code({0}) - 파라미터 부족", res.Code));
                            else if (res.Code.Equals("202"))
                                CyraVan.Warrning(string.Format("PC관리 변경 : code({0}) - 대상 machine_name이 DB에 없음", res.Code));
                            else if (res.Code.Equals("500"))
                                CyraVan.Warrning(string.Format("PC관리 변경 : code({0}) - 서버에러", res.Code));
                            else if (res.Code.Equals("504"))
                                CyraVan.Warrning(string.Format("PC관리 변경 : code({0}) - 사용자 인증 실패", res.Code));

                        }
                    }
                    catch (Exception ex)
                    {
                        // Request or parse failures are logged and reported with the
                        // MsgErr_ChangePCinfo resource string.
                        CyraVan.Exception(ex.ToString());
                        // PC 정보 변경 실패!
                        Common.Instance.ShowMessageBox(Application.Current.Resources["MsgErr_ChangePCinfo"] as string,
                                                                                                          this, Message_ViewModel.ButtonType.TYPE_OK);
                    }


                    // Runs whether or not the update succeeded, and closes through CancelBtn_Click
                    // so the collector list is refreshed.
                    Common.RunUI(() =>
                    {
                        CancelBtn_Click(null, null);
                    });
                });
            }
            else
            {
                // Nothing changed, so the window closes without sending a request or refreshing
                // the list.
                Close();
            }

            CyraVan.Trace2("Leave");
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");
            // Refreshes before closing so the list shows any change just sent.
            Common.Instance.Refresh_CollectorList();
            Close();
            CyraVan.Trace2("Leave");
        }
        /// <summary>
        /// Copies only the properties listed below. Any other property on the clone keeps the value
        /// a new CollectType_ViewModel starts with.
        /// </summary>
        public CollectType_ViewModel Clone_CollectTypeData(CollectType_ViewModel data)
        {
            CollectType_ViewModel Clone_DataItem = new CollectType_ViewModel();

            Clone_DataItem.Enabled = data.Enabled;
            Clone_DataItem.Machine_name = data.Machine_name;
            Clone_DataItem.Used_size = data.Used_size;
            Clone_DataItem.Status = data.Status;
            Clone_DataItem.UserName = data.UserName;
            Clone_DataItem.Created_at = data.Created_at;
            Clone_DataItem.Active = data.Active;
            Clone_DataItem.Mac = data.Mac;
            Clone_DataItem.User_id = data.User_id;
            Clone_DataItem.Write_enable = data.Write_enable;
            Clone_DataItem.OrgName = data.OrgName;
            Clone_DataItem.Modified_at = data.Modified_at;
            Clone_DataItem.Size = data.Size;
            Clone_DataItem.RadioBtn_Checked_PC = data.RadioBtn_Checked_PC;
            Clone_DataItem.Change_Size = data.Change_Size;
            Clone_DataItem.RadioBtn_Checked_User = data.RadioBtn_Checked_User;
            Clone_DataItem.TitleBar_Text = data.TitleBar_Text;
            Clone_DataItem.RadioBtn_Checked_PcAdmin = data.RadioBtn_Checked_PcAdmin;
            Clone_DataItem.RadioBtn_Checked_AllUser = data.RadioBtn_Checked_AllUser;
            Clone_DataItem.SetReadOnly_IsChecked = data.SetReadOnly_IsChecked;

            return Clone_DataItem;
        }
    }
}
