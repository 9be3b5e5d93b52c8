/*
 * Reads and writes values in the Windows registry under HKCU or HKLM, and scans a numbered list of
 * mount records to find out whether a path or drive letter belongs to a mounted folder. Each
 * method opens its key, does its work and closes it, and any exception is logged through
 * Common.Instance.Log at Exception level rather than thrown. Failures therefore come back as the
 * method's default result: 0, an empty string, or false. The two mount readers walk values named
 * "1", "2", "3" and so on under one HKLM key until the first missing number, splitting each value
 * on '|'.
 */
using System;
using Microsoft.Win32;
using System.Windows;

namespace FBTExt.Ctrl
{
    /// <summary>
    /// Has no fields, so calls never affect one another except through the registry itself.
    /// </summary>
    public class RegstrEditHelper
    {
        /// <summary>
        /// 레지스트리 유형(HKEY_CURRENT_USER / HKEY_LOCAL_MACHINE
        /// </summary>
        public enum Reg_Type { HKCU_TYPE = 1, HKLM_TYPE = 2 };

        /// <summary>
        /// 레지스트리 값 읽기(UInt64)
        /// </summary>
        /// <param name="RegType">레지스트리 경로</param>
        /// <param name="key">레지스트리 키 값</param>
        /// <param name="name">입력한 레지스트리 키 값에 대한 구분값</param>
        /// <returns>읽은 값(없으면 0)</returns>
        public UInt64 Reg_KeyReadValueInt64(RegstrEditHelper.Reg_Type RegType, string key, string name)
        {
            // Starts at 0, so a missing key, a missing value and a value that fails to convert all
            // return 0, and the caller cannot tell these apart from a stored 0.
            UInt64 strRet = 0;
            try
            {
                RegistryKey registryKey = null;

                // 레지스트리 경로 확인
                if (RegType == RegstrEditHelper.Reg_Type.HKCU_TYPE)
                    registryKey = Registry.CurrentUser.OpenSubKey(key, false);
                else
                    registryKey = Registry.LocalMachine.OpenSubKey(key, false);

                // OpenSubKey gives null when the subkey does not exist, and then nothing is read.
                // The value goes through ToString before Convert.ToUInt64, so a DWORD 5 and a
                // string "5" both give 5. A negative or non-numeric string throws, and the
                // exception is caught below with the result left at 0.
                if (registryKey != null)  //레지스트리가 있으면
                {
                    // 해당 키에 대한 값 확인
                    if (registryKey.GetValue(name) != null)
                        strRet = Convert.ToUInt64(registryKey.GetValue(name, 0).ToString());

                    registryKey.Close();
                }
            }
            catch (Exception e)
            {
                // Logged and swallowed; the method still returns strRet.
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
            return strRet;
        }

        /// <summary>
        /// 레지스트리 값 읽기(문자열)
        /// </summary>
        /// <param name="RegType">레지스트리 경로</param>
        /// <param name="key">레지스트리 키 값</param>
        /// <param name="name">입력한 레지스트리 키 값에 대한 구분값</param>
        /// <returns>읽은 값(없으면 빈 문자열)</returns>
        public string Reg_KeyReadValue(RegstrEditHelper.Reg_Type RegType, string key, string name)
        {
            // Starts empty, so a missing key or value reads as "" and a blank stored value looks
            // the same as an absent one.
            string strRet = string.Empty;
            try
            {
                RegistryKey registryKey = null;

                // 레지스트리 경로 확인
                if (RegType == RegstrEditHelper.Reg_Type.HKCU_TYPE)
                    registryKey = Registry.CurrentUser.OpenSubKey(key, false);
                else
                    registryKey = Registry.LocalMachine.OpenSubKey(key, false);

                // A non-string value is turned into text with ToString, so a DWORD comes back as
                // decimal digits.
                if (registryKey != null)  //레지스트리가 있으면
                {
                    // 해당 키에 대한 값 확인
                    if (registryKey.GetValue(name) != null)
                        strRet = registryKey.GetValue(name).ToString();

                    registryKey.Close();
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
            return strRet;
        }

        /// <summary>
        /// 레지스트리 값 쓰기(키가 없으면 HKEY_CURRENT_USER에 생성)
        /// </summary>
        /// <param name="RegType">레지스트리 경로</param>
        /// <param name="key">레지스트리 키 값</param>
        /// <param name="name">입력한 레지스트리 키 값에 대한 구분값</param>
        /// <param name="value">저장할 값</param>
        public void Reg_KeySetValue(RegstrEditHelper.Reg_Type RegType, string key, string name, string value)
        {
            try
            {
                // Opened writable (true), because SetValue on a read-only key throws.
                RegistryKey registryKey = null;

                //레지스트리 경로 생성
                if (RegType == RegstrEditHelper.Reg_Type.HKCU_TYPE)
                    registryKey = Registry.CurrentUser.OpenSubKey(key, true);
                else
                    registryKey = Registry.LocalMachine.OpenSubKey(key, true);

                // A key that cannot be opened under the chosen hive is created under HKCU even
                // when RegType is HKLM_TYPE, so a later read with HKLM_TYPE will not see the value
                // written here.
                if (registryKey == null)
                    registryKey = Registry.CurrentUser.CreateSubKey(key);

                if (registryKey != null)  //레지스트리가 있으면
                {
                    // 해당 키 생성
                    registryKey.SetValue(name, value);
                    // The value is a .NET string, so it is stored as a string value; numbers and
                    // booleans passed in as text stay text.
                    registryKey.Close();
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
        }

        /// <summary>
        /// 레지스트리 키의 "0" 값 삭제
        /// </summary>
        /// <param name="RegType">레지스트리 경로</param>
        /// <param name="key">레지스트리 키 값</param>
        public void Reg_DeleteKey(RegstrEditHelper.Reg_Type RegType, string key)
        {
            try
            {
                RegistryKey registryKey = null;

                //레지스트리 경로 확인
                if (RegType == RegstrEditHelper.Reg_Type.HKCU_TYPE)
                    registryKey = Registry.CurrentUser.OpenSubKey(key, true);
                else
                    registryKey = Registry.LocalMachine.OpenSubKey(key, true);

                if (registryKey != null)  //레지스트리가 있으면
                {
                    // Only the value named "0" is removed, which is where SetFilePath stores the
                    // clipboard path list; the key and its other values stay.
                    string delKey = "0";
                    string[] valueList = registryKey.GetValueNames();
                    foreach (string v in valueList)
                    {
                        // Registry value names are unique within a key, so DeleteValue runs at
                        // most once.
                        if (v.CompareTo(delKey) == 0)
                        {
                            registryKey.DeleteValue(delKey);
                        }
                    }
                    registryKey.Close();
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
        }

        /// <summary>
        /// 마운트된 디렉토리 정보 체크
        /// </summary>
        /// <param name="path">경로</param>
        /// <param name="bReadOnlyFolder">읽기전용 마운트 폴더 확인</param>
        /// <param name="MountLetter">마운트 레터(Drive)</param>
        /// <returns>마운트된 경로 여부</returns>
        public bool Reg_KeyRead_MountInfo(string path, out bool bReadOnlyFolder, out string MountLetter)
        {
            // The out values are set before the try, so they are defined even when the registry
            // read fails.
            bool ret = false;
            bReadOnlyFolder = false;
            MountLetter = string.Empty;
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"" + "software" + "\\EldaDex\\Box\\Mounted\\Status", false);
                if (registryKey != null)
                {
                    // Records are numbered from 1 with no gaps allowed: the scan stops at the
                    // first missing number, so a record after a gap is never read.
                    int index = 1;
                    while (true)
                    {
                        // 해당 키에 대한 값 확인
                        if (registryKey.GetValue(index.ToString()) != null)
                        {
                            // Record layout used here: field 0 is the mount prefix and field 1 is
                            // "Y" when the mount is read-only. For example, "Z:\Box|Y" with path
                            // "Z:\Box\a.txt" gives true, read-only, and MountLetter "Z:\Box". A
                            // record with only one field throws on args[1], and the method then
                            // returns false.
                            string[] args = registryKey.GetValue(index.ToString()).ToString().Split('|');
                            // The first matching record wins. StartsWith compares
                            // case-sensitively, so "z:\box\a.txt" does not match a record for
                            // "Z:\Box".
                            if (path.StartsWith(args[0]))
                            {
                                if (args[1].ToUpper().Equals("Y"))
                                {
                                    bReadOnlyFolder = true;
                                }
                                else
                                {
                                    bReadOnlyFolder = false;
                                }
                                // This holds the whole prefix field, not just a drive letter.
                                // Paste uses its Length to strip that prefix from paths.
                                MountLetter = args[0];
                                ret = true;
                                break;
                            }
                        }
                        else
                        {
                            // Reaching a missing number means no record matched the path.
                            ret = false;
                            break;
                        }
                        index++;
                    }
                    registryKey.Close();
                }
            }
            catch (Exception e)
            {
                this.ExceptionLog(e);
            }
            return ret;
        }

        /// <summary>
        /// 오프라인드라이브 정보 체크
        /// </summary>
        /// <param name="letter">드라이브 문자</param>
        /// <param name="isOffLineDrive">오프라인 여부</param>
        /// <returns>마운트 정보 존재 여부</returns>
        public bool Reg_KeyRead_IsOffLineDrive(string letter, out bool isOffLineDrive)
        {
            bool ret = false;
            isOffLineDrive = false;
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"" + "software" + "\\EldaDex\\Box\\Mounted\\Status", false);
                if (registryKey != null)
                {
                    int index = 1;
                    while (true)
                    {
                        // 해당 키에 대한 값 확인
                        if (registryKey.GetValue(index.ToString()) != null)
                        {
                            // Set for every record that exists, but reset to false when the scan
                            // runs past the last record. So the method returns true only when it
                            // breaks on a record whose first field equals the letter, ignoring
                            // case, and which has at least three fields.
                            ret = true;
                            string[] args = registryKey.GetValue(index.ToString()).ToString().Split('|');
                            if (args[0].ToUpper().Equals(letter.ToUpper()) && args.Length >= 3)
                            {
                                // Field 2 equal to "Y", ignoring case, marks the drive as offline;
                                // any other value leaves isOffLineDrive false.
                                if (args[2].ToUpper().Equals("Y"))
                                {
                                    isOffLineDrive = true;
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            ret = false;
                            break;
                        }
                        index++;
                    }
                    registryKey.Close();
                }
            }
            catch (Exception e)
            {
                // Logs through ExceptionLog; ret keeps whatever value it had when the exception
                // was thrown.
                this.ExceptionLog(e);
            }
            return ret;
        }

        /// <summary>
        /// Exception 로그 기록
        /// </summary>
        /// <param name="err">Exception Message</param>
        public void ExceptionLog(Exception err)
        {
            // Exception level bypasses no filter of its own: LogWrite still drops it when
            // UsingLogLevel is Critical.
            Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
        }
    }
}
