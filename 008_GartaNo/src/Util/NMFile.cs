/*
 * Reads and writes a whole text file given a folder and a file name, either as plain text or
 * encrypted with Util.AES. The encryption key is the string returned by NMSecurity.MakePCID, so an
 * encrypted file reads back only with that same key value. Each method joins folder and name with
 * a backslash unless the folder already ends in one. It returns true on success and reports
 * exceptions through GartaNoCommon.Fire_LogEvent instead of throwing. Writes use UTF-8 without a
 * byte order mark and first delete any existing file.
 */
using System;
using System.Text;

namespace GartaNo.Util
{
    public partial class NMFile
    {
        /// <summary>
        /// A missing file returns false, leaves data null and writes no log entry. A null path
        /// throws from EndsWith, because the join sits outside the try block.
        /// </summary>
        public static bool Read(string path, string name, out string data)
        {
            bool fRet = false;
            data = null;

            string strFullName = string.Empty;
            if (path.EndsWith("\\"))
            {
                strFullName = string.Format("{0}{1}", path, name);
            }
            else
            {
                strFullName = string.Format(@"{0}\{1}", path, name);
            }

            try
            {
                if (System.IO.File.Exists(strFullName))
                {
                    // This encoding writes no BOM, but the StreamReader constructor still detects
                    // one in the file, so files with or without a BOM decode.
                    Encoding encodingUTF8WithBOM = new UTF8Encoding(false);
                    System.IO.StreamReader streamReader = new System.IO.StreamReader(strFullName, encodingUTF8WithBOM);
                    data = streamReader.ReadToEnd();
                    streamReader.Close();
                    streamReader.Dispose();
                    streamReader = null;
                    fRet = true;
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            return fRet;
        }

        public static bool Save(string path, string name, string data)
        {
            bool fRet = false;

            string strFullName = string.Empty;
            if (path.EndsWith("\\"))
            {
                strFullName = string.Format("{0}{1}", path, name);
            }
            else
            {
                strFullName = string.Format(@"{0}\{1}", path, name);
            }

            try
            {
                if (System.IO.File.Exists(strFullName))
                {
                    // A failed delete is logged but does not stop the save. The writer below opens
                    // with append set to false and overwrites the file anyway.
                    System.IO.File.Delete(strFullName);
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            try
            {
                Encoding utf8 = new UTF8Encoding(false);
                System.IO.StreamWriter sw = new System.IO.StreamWriter(strFullName, false, utf8);
                // WriteLine adds Environment.NewLine, so saving "abc" and reading it back with
                // Read returns "abc" followed by a line break.
                sw.WriteLine(data);
                sw.Close();
                sw.Dispose();
                fRet = true;
            }
            catch (Exception ex)
            {
                fRet = false;
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            return fRet;
        }

        public static bool ReadByAES128(string path, string name, out string data)
        {
            bool fRet = false;
            string strPCID = string.Empty;
            data = null;

            try
            {
                // The key is fetched before the path is touched. If MakePCID throws, the method
                // returns false without reading the file.
                strPCID = NMSecurity.MakePCID();
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
                return fRet;
            }

            string strFullName = string.Empty;
            if (path.EndsWith("\\"))
            {
                strFullName = string.Format("{0}{1}", path, name);
            }
            else
            {
                strFullName = string.Format(@"{0}\{1}", path, name);
            }

            try
            {
                if (System.IO.File.Exists(strFullName))
                {
                    Encoding encodingUTF8WithBOM = new UTF8Encoding(false);
                    System.IO.StreamReader streamReader = new System.IO.StreamReader(strFullName, encodingUTF8WithBOM);
                    string strEncData = streamReader.ReadToEnd();
                    streamReader.Close();
                    streamReader.Dispose();

                    // The text goes to AESDecrypt128 exactly as read, including the line break
                    // that SaveByAES128 writes after it. If decryption throws, data stays null and
                    // false is returned.
                    data = Util.AES.AESDecrypt128(strEncData, strPCID);
                    fRet = true;
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            return fRet;
        }

        public static bool SaveByAES128(string path, string name, string data)
        {
            bool fRet = false;
            string strPCID = string.Empty;
            string strEncData = string.Empty;

            try
            {
                strPCID = NMSecurity.MakePCID();
                strEncData = Util.AES.AESEncrypt128(data, strPCID);

                //로직체크
                string strTemp = Util.AES.AESDecrypt128(strEncData, strPCID);
                // Ciphertext that does not decrypt back to the input is rejected before the disk
                // is touched. The method returns false with no log entry and leaves any existing
                // file in place.
                if (data != strTemp)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
                return fRet;
            }


            string strFullName = string.Empty;
            if (path.EndsWith("\\"))
            {
                strFullName = string.Format("{0}{1}", path, name);
            }
            else
            {
                strFullName = string.Format(@"{0}\{1}", path, name);
            }

            try
            {
                if (System.IO.File.Exists(strFullName))
                {
                    System.IO.File.Delete(strFullName);
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            try
            {
                Encoding utf8 = new UTF8Encoding(false);
                System.IO.StreamWriter sw = new System.IO.StreamWriter(strFullName, false, utf8);
                // Only the ciphertext is written, followed by a line break.
                sw.WriteLine(strEncData);
                sw.Close();
                sw.Dispose();
                fRet = true;
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            return fRet;
        }
    }
}
