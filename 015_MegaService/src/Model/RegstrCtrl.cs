/*
 * Wraps Microsoft.Win32 registry calls to create, delete, read and write keys and values in the
 * current-user or local-machine hive. Each method picks the hive from Reg_Type, or in the
 * full-path read from the path prefix. It then performs one operation, closes any key it opened,
 * and prints any exception to the console. The bool methods return false only when an exception
 * occurs, and reads return an empty string when nothing is found.
 */
namespace MegaService.Model
{
    using System;
    using Microsoft.Win32;

    public class RegstrCtrl
    {
        /// <summary>
        /// Most methods test only HKCU_TYPE, so HKLM_TYPE and any other value go to LocalMachine.
        /// Reg_DeleteValue tests HKLM_TYPE instead, so there any other value goes to CurrentUser.
        /// </summary>
        public enum Reg_Type
        {
            HKCU_TYPE = 1,
            HKLM_TYPE = 2
        }

        // 레지스트리 생성
        public bool Reg_CreateKey(RegstrCtrl.Reg_Type RegType, string key)
        {
            try
            {
                if (RegType == RegstrCtrl.Reg_Type.HKCU_TYPE)
                {
                    // CreateSubKey opens the key if it already exists, so repeating the call still
                    // returns true.
                    Registry.CurrentUser.CreateSubKey(key);
                }
                else
                {
                    Registry.LocalMachine.CreateSubKey(key);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        // 레지스트리 삭제
        public bool Reg_DeleteKey(RegstrCtrl.Reg_Type RegType, string key)
        {
            try
            {
                if (RegType == RegstrCtrl.Reg_Type.HKCU_TYPE)
                {
                    // With false, a missing key is not an error. A key that still has subkeys
                    // throws, and the method returns false.
                    Registry.CurrentUser.DeleteSubKey(key, false);
                }
                else
                {
                    Registry.LocalMachine.DeleteSubKey(key, false);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        // 레지스트리 하부 폴더 포함 삭제
        public bool Reg_DeleteSubKeyTree(RegstrCtrl.Reg_Type RegType, string key)
        {
            try
            {
                if (RegType == RegstrCtrl.Reg_Type.HKCU_TYPE)
                {
                    // With true, a missing key throws, so deleting an absent tree returns false.
                    Registry.CurrentUser.DeleteSubKeyTree(key, true);
                }
                else
                {
                    Registry.LocalMachine.DeleteSubKeyTree(key, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        // 키값 읽기
        public string Reg_KeyReadValue(RegstrCtrl.Reg_Type RegType, string key, string name)
        {
            string result = string.Empty;
            try
            {
                RegistryKey rKey = null;

                if (RegType == RegstrCtrl.Reg_Type.HKCU_TYPE)
                {
                    // The key is opened read-only. A missing key yields null, and the result stays
                    // empty.
                    rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, false);
                }
                else
                {
                    rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false);
                }

                if (rKey != null)
                {
                    if(rKey.GetValue(name) != null)
                    {
                        // The value is converted with ToString, so a numeric value comes back as
                        // its decimal text.
                        result = rKey.GetValue(name).ToString();
                    }

                    rKey.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return result;
        }
        
        // Full Path 키값 읽기
        public string Reg_KeyReadValue(string path, string name)
        {
            string result = string.Empty;
            string key= string.Empty;
            
            try
            {
                // The hive is everything before the first backslash. For
                // HKEY_CURRENT_USER\Software\App, pos is 17 and key becomes Software\App. A path
                // without a backslash gives pos -1, so the whole path is used as the key.
                int pos = path.IndexOf('\\');
                key = path.Substring(pos + 1, path.Length - pos - 1);
                
                RegistryKey rKey = null;

                // Only a HKEY_CURRENT_USER prefix selects the current user. Any other prefix,
                // HKEY_USERS included, reads from LocalMachine.
                if (path.StartsWith("HKEY_CURRENT_USER") == true)
                {
                    rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, false);
                }
                else
                {
                    rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false);
                }

                if (rKey != null)
                {
                    if(rKey.GetValue(name) != null)
                    {
                        result = rKey.GetValue(name).ToString();
                    }

                    rKey.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return result;
        }

        // 레지스트리 값 지우기
        public bool Reg_DeleteValue(RegstrCtrl.Reg_Type RegType, string key, string value)
        {
            try
            {
                RegistryKey rKey = null;

                if (RegType == RegstrCtrl.Reg_Type.HKLM_TYPE)
                {
                    // The key is opened writable because DeleteValue needs write access. A missing
                    // key skips deletion and still returns true.
                    rKey = Registry.LocalMachine.OpenSubKey(key, true);
                }
                else
                {
                    rKey = Registry.CurrentUser.OpenSubKey(key, true);
                }

                if (rKey != null)
                {
                    // Only the value with the given name is removed, and only when it is present, so
                    // DeleteValue never throws for a missing name here.
                    string defalutValue = value;
                    string[] valueNames = rKey.GetValueNames();
                    foreach (string name in valueNames)
                    {
                        if (name.Equals(defalutValue))
                        {
                            rKey.DeleteValue(defalutValue);
                        }
                    } 
                    rKey.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }


        // 레지스트리 값 저장
        public bool Reg_KeySetValue(RegstrCtrl.Reg_Type RegType, string key, string name, string value)
        {
            try
            {
                RegistryKey rKey = null;

                if (RegType == RegstrCtrl.Reg_Type.HKCU_TYPE)
                {
                    // CreateSubKey creates the key when needed and returns it writable. SetValue
                    // with a string stores a string value, replacing any value of that name.
                    rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key);
                }
                else
                {
                    rKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key);
                }

                if (rKey != null)
                {
                    rKey.SetValue(name, value);
                    rKey.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
    }
}
