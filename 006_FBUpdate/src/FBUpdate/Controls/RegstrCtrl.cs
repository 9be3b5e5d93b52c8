using GartaNo.Util;
using System;
using Microsoft.Win32;

namespace FBUpdate.Controls
{    
    public class RegstrCtrl
    {
        #region 레지스트리 Type Enum        
        public enum Reg_Type
        {

            HKCU_TYPE = 1,
            HKLM_TYPE
        };
        #endregion
        /// <summary>
        /// 레지스트리 키를 생성하는 메소드입니다.
        /// </summary>
        /// <param name="RegType">레지스트리 type</param>
        /// <param name="key">생성할 키값</param>
        /// <returns></returns>
        public bool Reg_CreateKey(Reg_Type RegType, string key)
        {            
            try
            {                
                if (RegType == Reg_Type.HKCU_TYPE)
                {
                    Registry.CurrentUser.CreateSubKey(key);
                }
                else
                {
                    Registry.LocalMachine.CreateSubKey(key);                    
                }
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());                
                return false;
            }            
            return true;
        }


        /// <summary>
        /// 레지스트리 키를 제거하는 함수
        /// </summary>
        /// <param name="RegType">레지스트리Type</param>
        /// <param name="key">제거할 키값</param>
        /// <returns></returns>
        public bool Reg_DeleteKey(Reg_Type RegType, string key)
        {

            try
            {

                if (RegType == Reg_Type.HKCU_TYPE)
                {
                    Registry.CurrentUser.DeleteSubKey(key, false);
                }
                else
                {
                    Registry.LocalMachine.DeleteSubKey(key, false);
                }
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 레지스트리 키를 제거하는 함수
        /// </summary>
        /// <param name="RegType">레지스트리Type</param>
        /// <param name="key">제거할 키값</param>
        /// <returns></returns>
        public bool Reg_DeleteSubKeyTree(Reg_Type RegType, string key)
        {

            try
            {

                if (RegType == Reg_Type.HKCU_TYPE)
                {
                    Registry.CurrentUser.DeleteSubKeyTree(key, true);
                }
                else
                {
                    Registry.LocalMachine.DeleteSubKeyTree(key, true);
                }
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 레지스트리 값을 읽을 떄 사용합니다.
        /// </summary>
        /// <param name="RegType">레지스트리 타입</param>
        /// <param name="key">키 값</param>
        /// <param name="name">읽고자 하는 값의 이름</param>
        /// <returns></returns>
        public string Reg_KeyReadValue(Reg_Type RegType, string key, string name)
        {
            string returnValue = string.Empty;
            try
            {
                RegistryKey regkey = null;

                if (RegType == Reg_Type.HKCU_TYPE)
                {
                    regkey = Registry.CurrentUser.OpenSubKey(key, false);
                }
                else
                {
                    regkey = Registry.LocalMachine.OpenSubKey(key, false);
                }
                if (regkey != null)
                {
                    if (regkey.GetValue(name) != null)
                    {
                        returnValue = regkey.GetValue(name).ToString();
                    }
                    regkey.Close();
                }

            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
            }
            return returnValue;
        }

        public string Reg_KeyReadValue(string path, string name)
        {
            string returnValue = string.Empty;
            string subKey = string.Empty;

            try
            {
                #region 뒤에서 말하지만 key/sub/value 이걸 이어 붙여 path 를 만들어 처리하기 때문에, 다시 잘라낸다.
                int idx = path.IndexOf('\\');
                subKey = path.Substring(idx + 1, path.Length - idx - 1);
                #endregion
                RegistryKey regkey = null;
                if (path.StartsWith("HKEY_CURRENT_USER"))
                {
                    regkey = Registry.CurrentUser.OpenSubKey(subKey, false);
                }
                else // "HKEY_LOCAL_MACHINE"
                {
                    regkey = Registry.LocalMachine.OpenSubKey(subKey, false);
                }
                if (regkey != null)
                {
                    if (regkey.GetValue(name) != null)
                    {
                        returnValue = regkey.GetValue(name).ToString();
                    }
                    regkey.Close();
                }
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
            }
            return returnValue;
        }
        /// <summary>
        /// 레지스트리값을 삭제
        /// </summary>
        /// <param name="key">경로</param>
        /// <param name="value">값</param>
        public bool Reg_DeleteValue(Reg_Type RegType, string key, string value)
        {
            try
            {
                RegistryKey regkey = null;

                if (RegType == Reg_Type.HKLM_TYPE)
                    regkey = Registry.LocalMachine.OpenSubKey(key, true);
                else
                    regkey = Registry.CurrentUser.OpenSubKey(key, true);

                if (regkey != null)
                {
                    string lastValue = value;
                    foreach (string s in regkey.GetValueNames())
                    {
                        if (s.CompareTo(lastValue) == 0)
                        {
                            regkey.DeleteValue(lastValue);
                        }
                    }
                    regkey.Close();
                }
                return true;
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
                return false;
            }
        }



        #region 레지스트리 Key setter
        /// <summary>
        /// 레지스트리에 값 기록
        /// </summary>
        /// <param name="RegType">Type</param>
        /// <param name="key">키 경로</param>
        /// <param name="name">키 이름</param>
        /// <param name="value">키 값</param>
        public bool Reg_KeySetValue(Reg_Type RegType, string key, string name, string value)
        {
            try
            {
                RegistryKey regkey = null;

                if (RegType == Reg_Type.HKCU_TYPE)
                {
                    regkey = Registry.CurrentUser.CreateSubKey(key);
                }
                else
                {
                    regkey = Registry.LocalMachine.CreateSubKey(key); //HKLM타입은 관리자권한으로 실행 필요
                }
                if (regkey != null)
                {
                   
                    regkey.SetValue(name, value);

                    regkey.Close();
                }
                return true;
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
                return false;
            }
        }
        #endregion

        #region 레지스트리 키 이름 변경
        public void reNameRegKey(Reg_Type RegType, string name, string reName)
        {
            try
            {
                RegistryKey RegKey = null;
                if (RegType == Reg_Type.HKCU_TYPE)
                    RegKey = Registry.CurrentUser.OpenSubKey(name, true);//현재유저 관계 프로그램
                else
                    RegKey = Registry.LocalMachine.OpenSubKey(name, true); // PC에 저장시 필요

                if (RegKey != null)
                {
                    string strValue = "";
                    strValue = RegKey.GetValue(null)?.ToString() ?? ""; //해당키의 defalt invinsibel값(첫번째공백)을 출력
                    CyraVan.Debug(string.Format("value {0}", strValue.ToString()));
                    RegistryKey SetCopyKey = Registry.LocalMachine.CreateSubKey(reName);//regBox.type
                    CyraVan.Debug(string.Format("SetCopyKey {0}", SetCopyKey.ToString()));
                    CopyRegKey(RegKey, SetCopyKey); //all values and subkeys of the key go to SetCopyKey
                    CyraVan.Debug(string.Format("2 SetCopyKey {0}", SetCopyKey.ToString()));
                    Registry.LocalMachine.DeleteSubKeyTree(name); //현재키를 지움
                    CyraVan.Debug("DeleteSubKey");
                    SetCopyKey.Close();
                }
                CyraVan.Debug("레지스트리 키 이름변경 : name - " + name + "/reName - " + reName);
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
            }

        }

        private void CopyRegKey(RegistryKey source, RegistryKey target)
        {
            foreach (string valueName in source.GetValueNames())
                target.SetValue(valueName, source.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames), source.GetValueKind(valueName));

            foreach (string subKeyName in source.GetSubKeyNames())
            {
                using (RegistryKey src = source.OpenSubKey(subKeyName, false))
                using (RegistryKey dst = target.CreateSubKey(subKeyName))
                    CopyRegKey(src, dst);
            }
        }
        #endregion
    }
}
