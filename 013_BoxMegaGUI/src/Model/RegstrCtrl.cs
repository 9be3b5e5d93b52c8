/*
 * Reads, writes, deletes and renames registry keys and values under HKEY_CURRENT_USER or
 * HKEY_LOCAL_MACHINE. The hive is chosen on each call by Reg_Type, or in one read overload by the
 * prefix of a full path. Each method opens its root key itself, so the class keeps no state and
 * the calls need no set order. Renaming uses the recursive copy helper to duplicate values with
 * their kinds before the old tree is deleted.
 */
using Microsoft.Win32;
using GartaNo.Util;

using System;

namespace BoxMegaGUI.Model
{
    /// <summary>
    /// Wraps registry access under HKCU or HKLM; every method logs failures through CyraVan instead
    /// of throwing, so callers see only false, an empty string or nothing.
    /// </summary>
    public class RegstrCtrl
    {
        /// <summary>
        /// 64비트 시스템 관련     ->   Software\\Wow6432Node\\
        /// 
        /// HKEY_CLASSES_ROOT : HKCR
        /// HKEY_CURRENT_USER : HKCU
        /// HKEY_LOCAL_MACHINE : HKLM
        /// </summary>
        public enum Reg_Type
        {
            /// <summary>
            /// Every method except Reg_DeleteValue tests for HKCU_TYPE and treats any other value,
            /// such as a cast 0, as HKLM. Reg_DeleteValue tests for HKLM_TYPE and defaults to HKCU.
            /// </summary>
            HKCU_TYPE = 1,
            HKLM_TYPE = 2,
        }

        public bool Reg_CreateKey(Reg_Type RegType, string key)
        {
            try
            {
                // CreateSubKey opens the key if it already exists, so repeated calls still return
                // true; the returned handle is discarded.
                if (RegType == Reg_Type.HKCU_TYPE)
                    Registry.CurrentUser.CreateSubKey(key);
                else
                    Registry.LocalMachine.CreateSubKey(key);
                return true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }

        public bool Reg_DeleteKey(Reg_Type RegType, string key)
        {
            try
            {
                // Passing false makes a missing key count as success. DeleteSubKey still throws if
                // the key has subkeys, which leads to the catch and a false result.
                if (RegType == Reg_Type.HKCU_TYPE)
                    Registry.CurrentUser.DeleteSubKey(key, false);
                else
                    Registry.LocalMachine.DeleteSubKey(key, false);
                return true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }

        public bool Reg_DeleteSubKeyTree(Reg_Type RegType, string key)
        {
            try
            {
                // Removes the key with all its subkeys. Passing true makes a missing key throw
                // ArgumentException, so the method returns false in that case.
                if (RegType == Reg_Type.HKCU_TYPE)
                    Registry.CurrentUser.DeleteSubKeyTree(key, true);
                else
                    Registry.LocalMachine.DeleteSubKeyTree(key, true);
                return true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string when the key or value is missing and also on error, so an empty
        /// value cannot be told apart from an absent one. Non-string values come back through
        /// ToString, so a DWORD 1 reads as "1".
        /// </summary>
        public string Reg_KeyReadValue(Reg_Type RegType, string key, string name)
        {
            string value = string.Empty;

            try
            {
                RegistryKey regKey = null;

                if (RegType == Reg_Type.HKCU_TYPE)
                    regKey = Registry.CurrentUser.OpenSubKey(key, false);
                else
                    regKey = Registry.LocalMachine.OpenSubKey(key, false);

                if (regKey != null)
                {
                    if (regKey.GetValue(name) != null)
                        value = regKey.GetValue(name).ToString();

                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            return value;
        }

        /// <summary>
        /// Takes a full path and uses everything after the first backslash as the subkey. Any
        /// prefix other than HKEY_CURRENT_USER, including a short form like HKCU, reads from
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        public string Reg_KeyReadValue(string path, string name)
        {
            string value = string.Empty;
            string subKey = string.Empty;

            try
            {
                string valueName = name;

                // CURRENT_USER | LOCAL_MACHINE
                int index = path.IndexOf('\\');
                // Example: "HKEY_LOCAL_MACHINE\Software\App" gives index 18 and subKey
                // "Software\App". A path with no backslash gives index -1, and the whole path
                // becomes the subkey.
                subKey = path.Substring(index + 1, path.Length - index - 1);

                RegistryKey regKey = null;

                if (path.StartsWith("HKEY_CURRENT_USER"))
                    regKey = Registry.CurrentUser.OpenSubKey(subKey, false);
                else
                    regKey = Registry.LocalMachine.OpenSubKey(subKey, false);

                if (regKey != null)
                {
                    if (regKey.GetValue(valueName) != null)
                        value = regKey.GetValue(valueName).ToString();

                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            return value;
        }

        public bool Reg_DeleteValue(Reg_Type RegType, string key, string value)
        {
            try
            {
                RegistryKey deleteKey = null;

                // The key is opened writable because DeleteValue needs write access.
                if (RegType == Reg_Type.HKLM_TYPE)
                    deleteKey = Registry.LocalMachine.OpenSubKey(key, true);
                else
                    deleteKey = Registry.CurrentUser.OpenSubKey(key, true);

                if (deleteKey != null)
                {
                    string keyValue = value;
                    string[] valueNames = deleteKey.GetValueNames();
                
                    // A value is deleted only when its listed name compares equal to the given
                    // name through string.CompareTo. A missing key or an unmatched name still
                    // returns true.
                    foreach (string valueName in valueNames)
                    {
                        if (valueName.CompareTo(keyValue) == 0)
                            deleteKey.DeleteValue(keyValue);
                    }
                
                    deleteKey.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates the key if needed, then writes a string value, or with DWord true a REG_DWORD
        /// parsed by Convert.ToInt32. Example: "10" stores 10, while "abc" throws FormatException
        /// and the method returns false.
        /// </summary>
        public bool Reg_KeySetValue(Reg_Type RegType, string key, string name, string value, bool DWord = false)
        {
            try
            {
                RegistryKey regKey = null;

                if (RegType == Reg_Type.HKCU_TYPE)
                    regKey = Registry.CurrentUser.CreateSubKey(key);
                else
                    regKey = Registry.LocalMachine.CreateSubKey(key);

                if (regKey != null)
                {
                    if (!DWord)
                    {
                        regKey.SetValue(name, value);
                    }
                    else
                    {
                        regKey.SetValue(name, Convert.ToInt32(value), RegistryValueKind.DWord);
                    }
                    regKey.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 레지스트리 키 이름 변경
        /// </summary>
        /// <param name="name">이전키 이름</param>
        /// <param name="reName">신규키 이름</param>
        public void reNameRegKey(Reg_Type RegType, string name, string reName)
        {
            // Renaming is done by copying all values and subkeys into a new key and deleting
            // the old key tree.
            try
            {
                RegistryKey rkey = null;

                if (RegType == Reg_Type.HKCU_TYPE)
                    rkey = Registry.CurrentUser.OpenSubKey(name, true);
                else
                    rkey = Registry.LocalMachine.OpenSubKey(name, true);

                // If the source key is missing, nothing is copied or deleted, but the closing
                // debug line is still written.
                if (rkey != null)
                {
                    string value = "";

                    // 기존 레지스트리 값 가져오기
                    value = rkey.GetValue(null)?.ToString() ?? "";

                    // The default value is read only for this log line; it is also among the names
                    // that CopyRegKey copies.
                    CyraVan.Debug($"value {value.ToString()}");

                    RegistryKey rootKey = RegType == Reg_Type.HKCU_TYPE ? Registry.CurrentUser : Registry.LocalMachine;

                    // 신규 서브키 생성.
                    RegistryKey copyKey = rootKey.CreateSubKey(reName);
                    CyraVan.Debug($"SetCopyKey {copyKey.ToString()}");

                    CopyRegKey(rkey, copyKey);
                    CyraVan.Debug($"2 SetCopyKey {copyKey.ToString()}");

                    // The old tree is removed only after the full copy succeeds, so an exception
                    // during the copy leaves the original key in place.
                    rootKey.DeleteSubKeyTree(name);
                    CyraVan.Debug($"DeleteSubKey");

                    copyKey.Close();
                }

                CyraVan.Debug("레지스트리 키 이름변경 : name - " + name + "/reName - " + reName);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Copies every value with its original kind, then each subkey depth-first.
        /// DoNotExpandEnvironmentNames keeps REG_EXPAND_SZ text such as %TEMP% unexpanded, so the
        /// copy stores the same raw data.
        /// </summary>
        private void CopyRegKey(RegistryKey source, RegistryKey target)
        {
            foreach (string valueName in source.GetValueNames())
                target.SetValue(valueName, source.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames), source.GetValueKind(valueName));

            foreach (string subKeyName in source.GetSubKeyNames())
            {
                // The using blocks release each child handle once its subtree is copied, so the
                // number of open handles grows only with depth.
                using (RegistryKey src = source.OpenSubKey(subKeyName, false))
                using (RegistryKey dst = target.CreateSubKey(subKeyName))
                    CopyRegKey(src, dst);
            }
        }
    }
}
