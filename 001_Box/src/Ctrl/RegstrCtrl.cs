/*
 * Wraps read, write and delete operations on the Windows registry under HKEY_CURRENT_USER or
 * HKEY_LOCAL_MACHINE. Every method catches exceptions, logs them through CyraVan, and reports
 * failure as false or an empty string instead of throwing. Because of this, a read cannot tell a
 * missing value from an access error.
 */
using Microsoft.Win32;
using GartaNo.Util;

namespace Box.Ctrl
{
    public class RegstrCtrl
    {

        /// <summary>
        /// HKCU_TYPE is 1 and HKLM_TYPE is 2. Most methods test for HKCU_TYPE and send any other
        /// value to HKEY_LOCAL_MACHINE, while Reg_DeleteValue tests for HKLM_TYPE and sends any
        /// other value to HKEY_CURRENT_USER.
        /// </summary>
        public enum Reg_Type { HKCU_TYPE = 1, HKLM_TYPE };

        public bool Reg_CreateKey(Reg_Type RegType, string key)
        {
            try
            {
                if (RegType == Reg_Type.HKCU_TYPE)
                    Registry.CurrentUser.CreateSubKey(key);
                else
                    Registry.LocalMachine.CreateSubKey(key);

                return true;
            }
            catch (System.Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
        }

        public bool Reg_DeleteKey(Reg_Type RegType, string key)
        {
            try
            {
                // With throwOnMissingSubKey set to false, deleting a key that does not exist
                // succeeds and returns true. A key that still has subkeys throws, which yields
                // false.
                if (RegType == Reg_Type.HKCU_TYPE)
                    Registry.CurrentUser.DeleteSubKey(key, false);
                else
                    Registry.LocalMachine.DeleteSubKey(key, false);
                return true;
            }
            catch (System.Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
        }

        public bool Reg_DeleteSubKeyTree(Reg_Type RegType, string key)
        {
            try
            {
                // Removes the key with all its subkeys. Passing true makes an absent key throw, so
                // that case returns false.
                if (RegType == Reg_Type.HKCU_TYPE)
                    Registry.CurrentUser.DeleteSubKeyTree(key, true);
                else
                    Registry.LocalMachine.DeleteSubKeyTree(key, true);
                return true;
            }
            catch (System.Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
        }

        public string Reg_KeyReadValue(Reg_Type RegType, string key, string name)
        {
            string value = string.Empty;
            try
            {
                RegistryKey myregKey = null;

                if (RegType == Reg_Type.HKCU_TYPE)
                    myregKey = Registry.CurrentUser.OpenSubKey(key, false);
                else
                    myregKey = Registry.LocalMachine.OpenSubKey(key, false);

                // Returns empty when the key or the value is missing. Any stored type is turned
                // into text by ToString, e.g. a DWORD 5 reads as "5".
                if (myregKey != null)
                {
                    if (myregKey.GetValue(name) != null)
                        value = myregKey.GetValue(name).ToString();
                    myregKey.Close();
                }
            }
            catch (System.Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
            return value;
        }

        public string Reg_KeyReadValue(string path, string name)
        {
            string value = string.Empty;
            string key = string.Empty;
            try
            {
                // Everything before the first backslash selects the hive:
                // "HKEY_CURRENT_USER\Software\X" opens Software\X under HKCU, and any other prefix
                // goes to HKLM. With no backslash, findindex is -1 and the whole path becomes the
                // subkey name.
                int findindex = path.IndexOf('\\');
                key = path.Substring(findindex + 1, path.Length - findindex - 1);

                RegistryKey myregKey = null;

                if (path.StartsWith("HKEY_CURRENT_USER"))
                    myregKey = Registry.CurrentUser.OpenSubKey(key, false);
                else
                    myregKey = Registry.LocalMachine.OpenSubKey(key, false);

                if (myregKey != null)
                {
                    if (myregKey.GetValue(name) != null)
                        value = myregKey.GetValue(name).ToString();

                    myregKey.Close();
                }
            }
            catch (System.Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
            return value;
        }

        public bool Reg_DeleteValue(Reg_Type RegType, string key, string value)
        {
            try
            {
                RegistryKey myregKey = null;
                // The key is opened writable so DeleteValue can work; a key that does not exist
                // still returns true.
                if (RegType == Reg_Type.HKLM_TYPE)
                    myregKey = Registry.LocalMachine.OpenSubKey(key, true);
                else
                    myregKey = Registry.CurrentUser.OpenSubKey(key, true);

                if (myregKey != null)
                {
                    // Only the value with the given name is deleted, and only when it is present.
                    string tempvalue = value;
                    string[] EnableVal = myregKey.GetValueNames();
                    foreach (string item in EnableVal)
                    {
                        if (item.Equals(tempvalue))
                            myregKey.DeleteValue(tempvalue);
                    }
                    myregKey.Close();
                }
                return true;
            }
            catch (System.Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
        }

        public bool Reg_KeySetValue(Reg_Type RegType, string key, string name, string value)
        {
            try
            {
                RegistryKey myregKey = null;

                // CreateSubKey opens the key for writing, first creating it and any missing parent
                // keys; the value is stored as a string.
                if (RegType == Reg_Type.HKCU_TYPE)
                    myregKey = Registry.CurrentUser.CreateSubKey(key);
                else
                    myregKey = Registry.LocalMachine.CreateSubKey(key);

                if (myregKey != null)
                {
                    myregKey.SetValue(name, value);
                    myregKey.Close();
                }
                return true;
            }
            catch (System.Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
        }


    }
}
