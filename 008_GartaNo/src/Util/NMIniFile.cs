/*
 * Reads and writes keys in one INI file through the Win32 profile-string functions, using the file
 * path given to the constructor. Every operation first checks that the file exists, so the class
 * never creates it. For a missing file, Read returns an empty string and Write returns false.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GartaNo.Util
{
    public class NMIniFile
    {
        public string FileName
        {
            get { return _FileName; }
            private set { _FileName = value; }
        }
        public string FilePath
        {
            get { return _FilePath; }
            private set { _FilePath = value; }
        }
        public string IniFile
        {
            get { return _iniFile; }
            private set { _iniFile = value; }
        }

        string _FileName = string.Empty;
        string _FilePath = string.Empty;
        string _iniFile = string.Empty;

        public NMIniFile(string file)
        {
            this.IniFile = file;
        }

        public bool IsExist()
        {
            return System.IO.File.Exists(IniFile);
        }

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(String Section, String Key, String Value, String FilePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(String Section, String Key,
                                                          String Default, StringBuilder RetVal, int Size, String FilePath);
        /// <summary>
        /// Values are limited by the 255-character buffer, so at most 254 characters come back.
        /// Section defaults to null, which GetPrivateProfileString treats as a request for section
        /// names instead of a key lookup.
        /// </summary>
        public string Read(string Key, string Section = null)
        {
            if (!IsExist())
            {
                return string.Empty;
            }

            StringBuilder output = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", output, 255, IniFile);
            return output.ToString();
        }

        public bool Write(string Key, string Value, string Section = null)
        {
            if (!IsExist())
            {
                return false;
            }

            // The Win32 result is discarded, so true means only that the file existed.
            WritePrivateProfileString(Section, Key, Value, IniFile);
            return true;
        }

        public bool DeleteKey(string Key, string Section = null)
        {
            // A null value makes WritePrivateProfileString remove the key. DeleteSection's null
            // key removes the whole section.
            return Write(Key, null, Section);
        }

        public bool DeleteSection(string Section = null)
        {
            return Write(null, null, Section);
        }

        public bool KeyExists(string Key, string Section = null)
        {
            // A key whose value is empty is reported as absent, the same as a missing key or a
            // missing file.
            return Read(Key, Section).Length > 0;
        }
    }
}
