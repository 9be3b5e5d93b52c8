/*
 * Holds session, server and user settings together with feature switches. Three of the switches
 * write their new value through Common.RegCtrl to a per-user registry key on every set, stored as
 * the text "True" or "False". The other properties keep their value only in memory. Setting
 * CollectorFolderPath creates each listed folder that does not yet exist.
 */
using Box.defines;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Box.Model
{
    public class WebPolicyModel
    {
        public int SessionTerm { get; set; } = 0;
        public LoginType LoginType { get; set; } = LoginType.TYPE_IDPW;

        public string PushServerDomain { get; set; } = string.Empty;
        public string GrpServerIP { get; set; } = string.Empty;
        public string PushServerIp { get; set; } = string.Empty;
        /// <summary>
        /// These defaults apply until other values are assigned; GrpServerPort is a ushort, which
        /// holds 0 to 65535, while PushServerPort is a plain int.
        /// </summary>
        public ushort GrpServerPort { get; set; } = 10080;
        public int PushServerPort { get; set; } = 10098;

        //UseSendFiletoPrivateFolder
        private bool _UseSendFiletoPrivateFolder = false;
        public bool UseSendFiletoPrivateFolder
        {
            get => _UseSendFiletoPrivateFolder;
            set
            {
                _UseSendFiletoPrivateFolder = value;
                // Written on every set, even when the value is unchanged; the getter reads only
                // the field, not the registry.
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "sendfileinternal", _UseSendFiletoPrivateFolder.ToString());
            }
        }
        private bool _UseSendFileMenu = false;
        public bool UseSendFileMenu
        {
            get => _UseSendFileMenu;
            set { 
                _UseSendFileMenu = value;
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "SendFileMenu", _UseSendFileMenu.ToString());
            }
        }
        private bool _UseWebLink = false;
        public bool UseWebLink
        {
            get => _UseWebLink;
            set
            {
                _UseWebLink = value;
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "UseWebLink", _UseWebLink.ToString());
            }
        }
        public bool SolbeTraLogin { get; set; } = false;

        //사용자 정보
        public string Group { get; set; } = string.Empty;
        public string Org { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Duty { get; set; } = string.Empty;
        public string MD5Password { get; set; } = string.Empty;
        public string SecurityKey { get; set; } = string.Empty;
        public string CorporationID { get; set; } = string.Empty;
        public string Rank { get; set; } = string.Empty;
        public string Beginletter { get; set; } = string.Empty;

        public bool CollectedLog { get; set; } = false;
        public bool RequestApprove { get; set; } = false;
        public bool ResetPW { get; set; } = false;
        public User_Auth Approve { get; set; } = User_Auth.general_user;

        private List<string> _CollectorFolderPath = null;
        public List<string> CollectorFolderPath
        {
            get => _CollectorFolderPath;
            set
            {
                _CollectorFolderPath = value;
                // Each folder is handled on its own: a failure is reported through
                // CyraVan.Warrning and the loop moves on to the next path, and the list stays as
                // assigned whether or not every folder exists.
                foreach (var folder in _CollectorFolderPath)
                {
                    try
                    {
                        var info = new DirectoryInfo(folder);
                        if (!info.Exists)
                        {
                            // CreateDirectory also creates any missing parent folders, so a path
                            // two levels below an existing folder is built in one call.
                            var dir = Directory.CreateDirectory(folder);
                            CyraVan.Info(@"수집 폴더 생성 완료");
                        }
                    }
                    catch (Exception)
                    {
                        CyraVan.Warrning(string.Format("{0} 폴더 생성 실패", folder));
                    }
                }
            }
        }

        public bool UseShareFolder { get; set; } = false;
        public bool UseRecentFileList { get; set; } = false;
        public bool UseDownloadLinklist { get; set; } = false;
        public bool UseCollectorlist { get; set; } = false;
        public bool UseChangePassword { get; set; } = false;
        public string TrustFileExplorerMsg { get; set; } = string.Empty;

        public bool UseFolderNameRules { get; set; } = false;
    }
}
