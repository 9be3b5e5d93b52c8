/*
 * Holds process-wide settings in one shared instance reached through Instance: the server address
 * and scheme set by App.OnStartup, values loaded from Resources\Info.xml, and flags used by the
 * windows. Registry helpers read a named value from a current-user or local-machine key and write
 * one under the current user, creating the key when needed; both report and swallow failures. Two
 * launch methods start BoxExe from the application's base directory and differ only in the
 * argument they pass. GetInfoXml writes the MainTitle application resource, so it needs
 * Application.Current to exist.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.IO;
using System.Windows;
using GartaNo.Util;
using System.Diagnostics;
using System.Xml;

namespace ExternalExcuteBox
{
    class Common
    {
        //-------- 공통 정보
        public string ServerIP { get; set; }
        /// <summary>
        /// Stays plain http until App.OnStartup reads UseSSL; the value includes "://", so it can
        /// be joined directly in front of ServerIP.
        /// </summary>
        public string HTTP_Type { get; set; } = "http://";
        public bool UseSSL { get; set; }

        public string NCClientLoginID { get; set; }
        public string PassNi_UserID { get; set; }
        public string LicenseCode { get; set; }
        /// <summary>
        /// The default of 10 is kept unless Info.xml has a request_count element.
        /// </summary>
        public int RequestCount { get; set; } = 10; 
        public bool RequestShutdown { get; set; }
        /// <summary>
        /// Set true by App.OnStartup when the first command-line argument is exactly "/L".
        /// </summary>
        public bool Check_PassNICSLogin { get; set; }
        public bool Restart_PassNICSLogin { get; set; }

        public enum Reg_Type
        {
            /// <summary>
            /// HKCU_TYPE starts at 1, so HKLM_TYPE is 2; Reg_KeyReadValue tests only for HKCU_TYPE,
            /// so any other value, including 0, reads from the local-machine hive.
            /// </summary>
            HKCU_TYPE = 1,
            HKLM_TYPE
        }

        /// <summary>
        /// Relative path under the current-user hive; App.OnStartup reads log_level, serverIP and
        /// UseSSL from it.
        /// </summary>
        public string RegKey_Box = @"software\EldaDex\Box";
        /// <summary>
        /// Returns the one object created by the static field initializer, so every caller shares
        /// the same settings.
        /// </summary>
        public static Common Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 레지스트리 value 값을 읽어 온다.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string Reg_KeyReadValue(Reg_Type type, string key, string name)
        {
            // Returns the value converted with ToString, or an empty string when the key or value
            // is missing or the read throws, so callers cannot tell these cases apart; a DWORD 1,
            // for example, comes back as "1".
            CyraVan.Trace2();
            string getvalue = "";
            RegistryKey registrykey;

            try
            {
                registrykey = null;
                if (type == Reg_Type.HKCU_TYPE)
                {
                    registrykey = Registry.CurrentUser.OpenSubKey(key, false);
                }
                else
                {
                    registrykey = Registry.LocalMachine.OpenSubKey(key, false);
                }
                
                if (registrykey != null)
                {
                    // A value that exists but holds an empty string also yields empty, matching
                    // the missing case.
                    if (registrykey.GetValue(name) != null)
                    {
                        getvalue = registrykey.GetValue(name).ToString();
                    }

                    registrykey.Close();
                    registrykey = null;
                }

            }
            catch (Exception ef)
            {
                CyraVan.Exception(ef.ToString());
            }

            CyraVan.Trace2("Leave");
            return getvalue;
        }
        /// <summary>
        /// 입력한 registry key 의 name 을 확인하여 value를 저장한다.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void Reg_KeySetValue(string key, string name, string value)
        {
            // Opens the key for writing and creates it when absent, so the first write also
            // creates the key path; a string passed to SetValue is stored as REG_SZ.
            CyraVan.Trace2();
            try
            {
                RegistryKey registrykey = Registry.CurrentUser.OpenSubKey(key, true);

                if (registrykey == null)
                {
                    registrykey = Registry.CurrentUser.CreateSubKey(key);
                }

                registrykey.SetValue(name, value);
                registrykey.Close();
            }
            catch(Exception ef)
            {
                CyraVan.Exception(ef.ToString());
            }

            CyraVan.Trace2("Leave");           
        }

        public void StartBox(bool bNCClientLogin)
        {
            // Picks one of two fixed arguments by bNCClientLogin and starts the program without
            // waiting for it; a start failure, such as a missing file, is reported and swallowed.
            CyraVan.Trace2();
            try
            {                    
                string tempArg = string.Empty;
                if (bNCClientLogin)
                {
                    // The interpolated string has no placeholders, so string.Format returns the
                    // literal text unchanged.
                    tempArg = string.Format($"CALNORO_SSO");
                }
                else
                {
                    tempArg = string.Format($"CALNORO_TEMPORARYUSE");
                }

                CyraVan.Debug($"Box 실행인자 : {tempArg}");

                Process _p = new Process();
                _p.StartInfo.FileName = $@"Box.exe";
                _p.StartInfo.Arguments = tempArg;
                // The working directory is the application's base directory rather than the
                // caller's current directory.
                _p.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                _p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                
                _p.Start();
            }
            catch (Exception ef)
            {
                CyraVan.Exception(ef.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// ExternalExecuteBox is also the name App.OnStartup passes to CyraVan.Init and the prefix
        /// of SELMENO_StartBox's argument.
        /// </summary>
        public static string ExternalExecuteBox = "ExternalExecuteBox";
        public static string ExternalExecuteBoxExe = "ExternalExecuteBox.exe";
        public static string BoxExe = "Box.exe";
        public static string BoxName = "Box";

        public void SELMENO_StartBox()
        {
            CyraVan.Trace2();
            try
            {
                string tempArg = string.Empty;
                // The prefix and user ID are joined by a colon, for example
                // ExternalExecuteBox:user1; a null ID interpolates as empty, giving
                // "ExternalExecuteBox:".
                tempArg = string.Format($"{ExternalExecuteBox}:{Instance.PassNi_UserID}");

                CyraVan.Debug($"Box 실행인자 : {tempArg}");

                Process _p = new Process();
                _p.StartInfo.FileName = BoxExe;
                _p.StartInfo.Arguments = tempArg;
                _p.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                _p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

                _p.Start();
            }
            catch (Exception ef)
            {
                CyraVan.Exception(ef.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// A missing Info.xml leaves every default unchanged; each child element is applied only
        /// when present, but if /info/common, /info/externalexecutebox or a parse fails, the
        /// exception is caught, an error is logged and the settings after that point are not
        /// applied.
        /// </summary>
        public void GetInfoXml()
        {
            try
            {
                string XmlPath = (AppDomain.CurrentDomain.BaseDirectory + @"Resources\Info.xml");

                FileInfo FileExtBox = new FileInfo(XmlPath);
                if (FileExtBox.Exists)
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(XmlPath);
                    
                    XmlNode common;
                    common = xDoc.SelectSingleNode("/info/common");
                    // The test uses an XPath child query and the read uses the indexer, which
                    // returns the first child element named title.
                    if (common.SelectSingleNode("title") != null)
                    {
                        Application.Current.Resources["MainTitle"] = common["title"].InnerText;
                    }

                    XmlNode extbox;
                    extbox = xDoc.SelectSingleNode("/info/externalexecutebox");
                    if (extbox.SelectSingleNode("request_count") != null)
                    {
                        // int.Parse throws on text such as "ten" or an empty element, so the catch
                        // skips every later setting.
                        Common.Instance.RequestCount = int.Parse(extbox["request_count"].InnerText);
                    }
                    if (extbox.SelectSingleNode("request_count_shutdown") != null)
                    {
                        // Only TRUE in any letter case enables it; any other text, "yes" included,
                        // sets false.
                        Common.Instance.RequestShutdown = extbox["request_count_shutdown"].InnerText.ToUpper().Equals("TRUE") ? true : false;
                    }
                    if (extbox.SelectSingleNode("code") != null)
                    {
                        Common.Instance.LicenseCode = extbox["code"].InnerText;
                    }                    
                    if (extbox.SelectSingleNode("restart_passnicslogin") != null)
                    {
                        Common.Instance.Restart_PassNICSLogin = extbox["restart_passnicslogin"].InnerText.ToUpper().Equals("TRUE") ? true : false;
                    }
                }
            }
            catch (Exception ef)
            {
                CyraVan.Error("Info.xml 정책 설정 오류");
                CyraVan.Exception(ef.ToString());
            }
        }

        public void FindProcess(string Processname)
        {
            var count = Process.GetProcesses().Count(p => p.ProcessName == Processname); //Box실행상태 확인
        }


        #region public 부분 구현
        /// <summary>
        /// Static field initializers run once per type, so Instance always returns this same
        /// object.
        /// </summary>
        private static Common instance = new Common();
        #endregion
    }
}
