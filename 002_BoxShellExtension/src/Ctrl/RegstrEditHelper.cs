/*
 * Reads and writes values in the Windows registry under CurrentUser or LocalMachine, and scans a
 * fixed mount-status key. Each method opens its subkey and closes it before returning. Any
 * exception is caught and logged at Exception level through Common.Instance.Log, so callers only
 * see default results. The two mount readers walk values named "1", "2", and so on, until the
 * first missing number. Each of these values holds '|'-separated fields that they match against a
 * path or a letter.
 */
using System;
using Microsoft.Win32;

namespace BoxShellExtension.Ctrl
{
    public class RegstrEditHelper
    {
        /// <summary>
        /// HKCU_TYPE selects CurrentUser; every other value, including ones outside the enum,
        /// selects LocalMachine in the methods below.
        /// </summary>
        public enum Reg_Type
        {
            HKCU_TYPE = 1,
            HKLM_TYPE = 2
        }

        /// <summary>
        /// The value is converted from its string form, so a non-numeric or negative value throws
        /// inside the try. That error is logged and 0 is returned. A missing key or value also
        /// returns 0.
        /// </summary>
        public ulong Reg_KeyReadValueInt64(Reg_Type RegType, string key, string name)
        {
            ulong readData = 0;
            try
            {
                RegistryKey rkRead;

                if (RegType == Reg_Type.HKCU_TYPE)
                    rkRead = Registry.CurrentUser.OpenSubKey(key, false);
                else
                    rkRead = Registry.LocalMachine.OpenSubKey(key, false);

                if (rkRead != null)
                {
                    if (rkRead.GetValue(name) != null)
                        readData = System.Convert.ToUInt64(rkRead.GetValue(name, 0).ToString());

                    rkRead.Close();
                }
            }
            catch (Exception err)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
            }

            return readData;
        }

        /// <summary>
        /// Returns an empty string when the key or the value does not exist, or when reading fails.
        /// </summary>
        public string Reg_KeyReadValue(Reg_Type RegType, string key, string name)
        {
            string readData = string.Empty;
            try
            {
                RegistryKey rkRead;

                if (RegType == Reg_Type.HKCU_TYPE)
                    rkRead = Registry.CurrentUser.OpenSubKey(key, false);
                else
                    rkRead = Registry.LocalMachine.OpenSubKey(key, false);

                if (rkRead != null)
                {
                    if (rkRead.GetValue(name) != null)
                        readData = rkRead.GetValue(name).ToString();
                    rkRead.Close();
                }
            }
            catch (Exception err)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
            }

            return readData;
        }
        public void Reg_KeySetValue(Reg_Type RegType, string key, string name, string value)
        {
            try
            {
                RegistryKey rkWrite;

                // The key is opened writable because SetValue needs write access. The value is
                // always stored as a string.
                if (RegType == Reg_Type.HKCU_TYPE)
                    rkWrite = Registry.CurrentUser.OpenSubKey(key, true);
                else
                    rkWrite = Registry.LocalMachine.OpenSubKey(key, true);

                if (rkWrite == null)
                    rkWrite = Registry.CurrentUser.CreateSubKey(key);

                if (rkWrite != null)
                {
                    rkWrite.SetValue(name, value);
                    rkWrite.Close();
                }
            }
            catch (Exception err)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
            }
        }
        /// <summary>
        /// Despite the name, only a value named "0" is removed from the opened key. The key itself
        /// and its other values are left in place.
        /// </summary>
        public void Reg_DeleteKey(Reg_Type RegType, string key)
        {
            try
            {
                RegistryKey rkDel;

                if (RegType == Reg_Type.HKCU_TYPE)
                    rkDel = Registry.CurrentUser.OpenSubKey(key, true);
                else
                    rkDel = Registry.LocalMachine.OpenSubKey(key, true);

                if (rkDel != null)
                {
                    string iDel = "0";
                    foreach (string subKeyName in rkDel.GetValueNames())
                    {
                        if (subKeyName.CompareTo(iDel) == 0)
                        {
                            rkDel.DeleteValue(iDel);
                        }
                    }
                    rkDel.Close();
                }
            }
            catch (Exception err)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
            }
        }

        /// <summary>
        /// The result is true only when an entry's first field is a prefix of path. That field is
        /// then returned as MountLetter, and a second field of "Y" in any case sets
        /// bReadOnlyFolder. Example: value "1" = "X:|Y" and path "X:\docs" give true, "X:" and
        /// read-only. Numbering must have no gaps, because the scan stops at the first missing
        /// number.
        /// </summary>
        public bool Reg_KeyRead_MountInfo(string path, out bool bReadOnlyFolder, out string MountLetter)
        {
            bool isMounted = false;
            bReadOnlyFolder = false;
            MountLetter = string.Empty;

            try
            {
                RegistryKey rkMountInfo;

                rkMountInfo = Registry.LocalMachine.OpenSubKey("software\\EldaDex\\Box\\Mounted\\Status", false);

                if (rkMountInfo != null)
                {
                    int i = 1;
                    while (true)
                    {
                        if (rkMountInfo.GetValue(i.ToString())!= null)
                        {
                            // An entry with no '|' has only one field, so info[1] throws here. The
                            // exception is caught below, and the method returns false with the
                            // defaults set above.
                            string[] info = rkMountInfo.GetValue(i.ToString()).ToString().Split('|');
                            if (path.StartsWith(info[0]))
                            {
                                if (info[1].ToUpper().Equals("Y"))
                                {

                                    bReadOnlyFolder = true;
                                }
                                MountLetter = info[0];
                                isMounted = true;
                                break;
                            }
                        }
                        else
                        {
                            isMounted = false;
                            break;
                        }

                        i++;

                    }

                    rkMountInfo.Close();
                }
            }
            catch (Exception err)
            {
                ExceptionLog(err);
            }

            return isMounted;
        }

        /// <summary>
        /// The result is true only when an entry whose first field equals letter, ignoring case,
        /// also has at least three fields. A third field of "Y" then sets isOffLineDrive.
        /// </summary>
        public bool Reg_KeyRead_IsOffLineDrive(string letter, out bool isOffLineDrive)
        {
            bool isMounted = false;
            isOffLineDrive = false;

            try
            {
                RegistryKey rkMountInfo;

                rkMountInfo = Registry.LocalMachine.OpenSubKey("software\\EldaDex\\Box\\Mounted\\Status", false);

                if (rkMountInfo != null)
                {
                    int i = 1;
                    while (true)
                    {
                        if (rkMountInfo.GetValue(i.ToString()) != null)
                        {
                            // This is provisional. Reaching the first missing number resets it to
                            // false, so only the break on a full match keeps it true.
                            isMounted = true;
                            string[] info = rkMountInfo.GetValue(i.ToString()).ToString().Split('|');
                            if (info[0].ToUpper().Equals(letter.ToUpper()) && info.Length >= 3)
                            {
                                if (info[2].ToUpper().Equals("Y"))
                                {

                                    isOffLineDrive = true;
                                }
                                break;
                            }
                        }
                        else
                        {
                            isMounted = false;
                            break;
                        }

                        i++;

                    }

                    rkMountInfo.Close();
                }
            }
            catch (Exception err)
            {
                ExceptionLog(err);
            }

            return isMounted;
        }

        /// <summary>
        /// Logs at Exception level, which the LogHelper filter passes unless the minimum is
        /// Critical. That level also keeps the full source path in the line.
        /// </summary>
        public void ExceptionLog(Exception err)
        {
            Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
        }
    }
}
