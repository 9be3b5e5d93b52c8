using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GartaNo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Box.Model
{
    /// <summary>
    /// Files to send to a colleague's private folder, the user list to choose the colleague from
    /// (boxBroker/getUserList, as the share window loads it) and the send through the engine.
    /// </summary>
    public class SendFileInternalModel : ModelBase
    {
        public ICollection<string> SelectedFiles { get; } = new List<string>();

        List<FolderShareDataModel> _Users = new List<FolderShareDataModel>();

        ObservableCollection<FolderShareDataModel> _UserData = new ObservableCollection<FolderShareDataModel>();
        public ObservableCollection<FolderShareDataModel> UserData
        {
            get { return _UserData; }
            set { _UserData = value; OnPropertyChanged("UserData"); }
        }

        public void GetUserData()
        {
            CyraVan.Trace2("Enter");
            try
            {
                string json = string.Empty;
                string address = string.Format("{0}{1}/boxBroker/getUserList", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP);
                if (Common.Instance.HttpRequester.HttpRequestFunc(address, "", out json))
                {
                    var o = JObject.Parse(json);
                    if ((bool)o["result"])
                    {
                        _Users = JsonConvert.DeserializeObject<List<FolderShareDataModel>>(o["user_list"]["data"].ToString());
                        _Users.ForEach(user => user.Obj_Type = FolderShareDataModel.INDIVIDUAL);
                        Common.RunUI(() => UserData = new ObservableCollection<FolderShareDataModel>(_Users));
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
        /// Shows the users whose ID (아이디), department (부서) or name (이름) contains the text.
        /// </summary>
        public void InputListData(string text, string field)
        {
            Func<FolderShareDataModel, string> value = user => field == "부서" ? user.Orgname : field == "이름" ? user.Name : user.Userid;
            UserData = new ObservableCollection<FolderShareDataModel>(_Users.Where(user => (value(user) ?? string.Empty).IndexOf(text) > -1));
        }

        public void SendFiletoPrivateFolder(string userId)
        {
            CyraVan.Trace2("Enter");
            List<string> files = SelectedFiles.ToList();
            for (int i = 0; i < files.Count; ++i)
            {
                string target = Common.Instance.BridgeWrapperController.ConvertToServerPath(files[i]);
                if (!Common.Instance.BridgeWrapperController.SendFileToPrivateFolder(userId, target, i + 1, files.Count))
                    CyraVan.Warrning(string.Format("SendFileToPrivateFolder fail [{0}] -> [{1}]", files[i], userId));
            }
            CyraVan.Trace2("Leave");
        }
    }
}
