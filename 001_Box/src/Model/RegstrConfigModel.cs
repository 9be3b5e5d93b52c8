/*
 * Exposes the application's settings, stored as values under one HKCU registry key and read and
 * written through Common.RegCtrl. Most getters read the registry on every access rather than a
 * cached value, so a change made elsewhere is seen on the next read; WebServerIP and UseSSL are
 * read once in the constructor and held in memory. Setters write straight through SetRegstrValue.
 * Flags are stored with bool.ToString() and read back as true only when the stored text,
 * upper-cased, equals "TRUE". SetRegistry_MountDriveInfo rebuilds per-share drive entries under
 * two Mounted keys, one in HKCU and one in HKLM, from Common.Instance.cifsInfos.
 */
using System;
using static Box.Common;
using Box.Ctrl;
using GartaNo.Util;

namespace Box.Model
{
    public class RegstrConfigModel
    {
        private bool _AccessMode = false;
        private string _AppHeight = string.Empty;
        private string _AppWidth = string.Empty;
        private bool _Copy = false;
        private string _LogLevel = string.Empty;
        private bool _ManualLockMode = true;
        private bool _Move = false;
        private string _PointLeft = string.Empty;
        private string _PointTop = string.Empty;
        private bool _SaveID = false;
        private bool _SecureMode = false;
        private bool _SendingFile = false;
        private string _WebServerIP = string.Empty;
        private string _UserID = string.Empty;
        private bool _UseWebLink = false;
        private string _wrapdriveletter = string.Empty;
        private bool _wrapdrivemount = false;

        private string _SaveLoginPW = string.Empty;
        /// <summary>
        /// Assigning WebServerIP goes through its setter, so the value just read is written back
        /// under ServerIP; UseSSL is only read, not written back.
        /// </summary>
        public RegstrConfigModel()
        {
            // SSL 이 아닌 웹서버인경우 PC 에서 강제로 서버 아이피 지정....
            WebServerIP = Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "ServerIP");
            // Any stored text other than a case-insensitive "true", including an empty value,
            // gives false.
            UseSSL = Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "UseSSL").ToUpper().Equals("TRUE");
        }

        public bool UseSSL
        {
            get;set;
        }

        public bool AccessMode
        {
            // Stored under the value name Accessmode. Writing true stores "True", which
            // upper-cases to "TRUE" and reads back as true.
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "Accessmode").ToUpper().Equals("TRUE") ? true : false; }
            set 
            {
                _AccessMode = value;  
                SetRegstrValue("Accessmode", _AccessMode.ToString());
            }
        }

        public string AppHeight
        {
            // Height and width are kept as raw strings; no number check is done here.
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "AppHeight"); }
            set 
            { 
                _AppHeight = value;
                SetRegstrValue("AppHeight", _AppHeight);
            }
        }

        public string AppWidth
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "AppWidth"); }
            set 
            { 
                _AppWidth = value;
                SetRegstrValue("AppWidth", _AppWidth);
            }
        }

        public bool Copy
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "copy").ToUpper().Equals("TRUE") ? true : false; }
            set 
            {
                _Copy = value;
                SetRegstrValue("copy", _Copy.ToString());
            }
        }

        public string LogLevel
        {
            // Stored under log_level rather than LogLevel.
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "log_level"); }
            set 
            { 
                _LogLevel = value;
                SetRegstrValue("log_level", _LogLevel);
            }
        }

        public bool ManualLockMode
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "Manuallockmode").ToUpper().Equals("TRUE") ? true : false; }
            set
            {
                _ManualLockMode = value;
                SetRegstrValue("Manuallockmode", _ManualLockMode.ToString());
            }
        }

        public bool Move
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "move").ToUpper().Equals("TRUE") ? true : false; }
            set 
            { 
                _Move = value;
                SetRegstrValue("move", _Move.ToString());
            }
        }

        public string PointLeft
        {
            // Stored under Point_Left and Point_Top, both as raw strings.
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "Point_Left"); }
            set 
            { 
                _PointLeft = value;
                SetRegstrValue("Point_Left", _PointLeft);
            }
        }

        public string PointTop
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "Point_Top"); }
            set 
            { 
                _PointTop = value;
                SetRegstrValue("Point_Top", _PointTop);
            }
        }

        public bool SaveID
        {
            // Stored under SaveLoginID rather than SaveID.
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "SaveLoginID").ToUpper().Equals("TRUE") ? true : false; }
            set 
            {
                _SaveID = value;
                SetRegstrValue("SaveLoginID", _SaveID.ToString());
            }
        }

        public bool SecureMode
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "SecureMode").ToUpper().Equals("TRUE") ? true : false; }
            set 
            { 
                _SecureMode = value;
                SetRegstrValue("SecureMode", _SecureMode.ToString());
            }
        }

        public bool SendingFile
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "SendingFile").ToUpper().Equals("TRUE") ? true : false; }
            set 
            { 
                _SendingFile = value;
                SetRegstrValue("SendingFile", _SendingFile.ToString());
            }
        }

        public string WebServerIP
        {
            // Unlike the other properties, the getter returns the field loaded in the constructor,
            // so a ServerIP change made outside this instance is not seen until a new instance is
            // created.
            get { return _WebServerIP; }
            set 
            { 
                _WebServerIP = value;
                SetRegstrValue("ServerIP", _WebServerIP);
            }
        }

        public string UserID
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "UserID"); }
            set 
            {
                _UserID = value;
                SetRegstrValue("UserID", _UserID);
            }
        }

        public bool UseWebLink
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "UseWebLink").ToUpper().Equals("TRUE") ? true : false; }
            set 
            { 
                _UseWebLink = value;
                SetRegstrValue("UseWebLink", _UseWebLink.ToString());
            }
        }

        public string wrapdriveletter
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "wrapdriveletter"); }
            set 
            {
                _wrapdriveletter = value;
                SetRegstrValue("wrapdriveletter", _wrapdriveletter);
            }
        }

        public bool wrapdrivemount
        {
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "wrapdrivemount").ToUpper().Equals("TRUE") ? true : false; }
            set 
            { 
                _wrapdrivemount = value;
                SetRegstrValue("wrapdrivemount", _wrapdrivemount.ToString());
            }
        }

        public string SaveLoginPW
        {
            // Stored under UserPW as the given string.
            get { return Common.RegCtrl.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "UserPW"); }
            set
            {
                _SaveLoginPW = value;
                SetRegstrValue("UserPW", _SaveLoginPW);
            }
        }

        /// <summary>
        /// Writes one named value under the application key; every setter in this class goes
        /// through here.
        /// </summary>
        public void SetRegstrValue(string name, string value)
        {
            Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", name, value);
        }

        public void SetRegistry_MountDriveInfo()
        {
            try
            {
                // Both keys are deleted first so entries left from an earlier, longer share list
                // do not remain; indexes then restart at 1.
                DeleteRegistry_MountDriveInfo();
                Common.RegCtrl.Reg_CreateKey(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box\\Mounted");
                Common.RegCtrl.Reg_CreateKey(RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box\\Mounted\\Status");
                int index = 1;
                foreach (CIFSInfo info in Common.Instance.cifsInfos)
                {
                    // In wrapup mode all shares sit under one drive letter. HKCU gets only entry
                    // 1, holding that letter, and each share's HKLM Status entry is
                    // letter:\label|ReadOnly|N. Example with wrapup letter W and labels A and B:
                    // HKCU 1=W; HKLM 1=W:\A|ReadOnly|N and 2=W:\B|ReadOnly|N.
                    if (Common.Instance.UIThema.WrapupDrivesMount)
                    {
                        if (index == 1)
                        {
                            Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box\\Mounted", "1", Common.Instance.WrapupDriveMount_Letter);
                        }
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box\\Mounted\\Status", index.ToString(), $"{Common.Instance.WrapupDriveMount_Letter}:\\{info.Label}|{info.ReadOnly}|N");
                    }
                    else
                    {
                        // Otherwise each share gets its own index: HKCU maps index to letter, and
                        // HKLM maps index to letter|ReadOnly|OffLineDrive. With letters M and N
                        // this gives HKCU 1=M and 2=N.
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box\\Mounted", index.ToString(), info.Letter);
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box\\Mounted\\Status", index.ToString(), $"{info.Letter}|{info.ReadOnly}|{info.OffLineDrive}");
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so entries written before it remain
                // and the caller is not told.
                CyraVan.Exception(ex.ToString());
            }
            finally
            {
            }
        }

        public void DeleteRegistry_MountDriveInfo()
        {
            try
            {
                 // Both deletes share one try block, so if the HKCU delete throws, the HKLM key is
                 // left in place.
                 Common.RegCtrl.Reg_DeleteKey(RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box\\Mounted");
                 Common.RegCtrl.Reg_DeleteKey(RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box\\Mounted\\Status");
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2("Leave");
        }
        public void ServerSideOperationInit()
        {
            // Clears the three server-side operation flags in the registry, each written as
            // "False".
            SendingFile = false;
            Copy = false;
            Move = false;
        }
    }
}
