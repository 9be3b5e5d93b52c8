/*
 * Builds display data for file history entries and for checkable popup items in a WPF UI.
 * ORGHistoryViewModel raises PropertyChanged so bindings refresh, and it derives the file name,
 * the folder and an icon from Path. The icon comes from extension-to-icon entries read from
 * HKEY_CLASSES_ROOT and is cached per extension in a static table shared by all instances.
 * HistoryFileData and HistoryFiles are plain property holders with the same path, user and time
 * fields, and PopupCheckItem<T> pairs any item with a checked flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Box.Model
{
    public class ORGHistoryViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Static cache keyed by lowercase extension such as ".pdf", holding the ImageSource built
        /// for it. FileTypeImage fills it, so each extension's icon is built once per process.
        /// </summary>
        static Hashtable fileTypeImages = new Hashtable();

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public string Path
        {
            get { return _path; }
            // Changing Path notifies FileName and FilePath, because both are computed from it on
            // each read.
            set
            {
                _path = value;
                OnPropertyChanged("FileName");
                OnPropertyChanged("FilePath");

            }
        }

        public string FileName
        {
            get
            {
                // Example: Path "C:\docs\plan.txt" gives FileName "plan.txt" and FilePath
                // "C:\docs".
                return System.IO.Path.GetFileName(Path);
            }
        }

        public string FilePath
        {
            get
            {
                return System.IO.Path.GetDirectoryName(Path);
            }
        }

        public string User_id
        {
            get
            {
                return _user_id;
            }
            set
            {
                _user_id = value;
                OnPropertyChanged("User_id");
            }
        }

        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                OnPropertyChanged("User");
            }
        }

        public string User_name
        {
            get
            {
                return _user_name;
            }
            set
            {
                _user_name = value;
            }
        }

        public string Last_updated_at
        {
            get
            {
                return _last_update_at;
            }
            set
            {
                _last_update_at = value;
            }
        }

        public string Org_id { set; get; }

        // "HKEY_CLASSES_ROOT"下
        // 以'.'开头然后对应FileType和FileTypeIcon的对应关系
        public static Hashtable GetFileTypeAndIcon()
        {
            // Walks every subkey of HKEY_CLASSES_ROOT and keeps those whose name begins with '.'.
            // For each, the key's default value names a type key, and that key's DefaultIcon
            // default value is the icon location; quotes are stripped and the result is stored
            // under the lowercase extension. Example: ".abc" with default "abcfile", and
            // "abcfile\DefaultIcon" set to "\"C:\app\a.exe\",1", yields ".abc" → "C:\app\a.exe,1".
            // Extensions with no type value or no icon entry are left out.
            try
            {
                Microsoft.Win32.RegistryKey hkml = Microsoft.Win32.Registry.ClassesRoot;

                string[] strSubKey = hkml.GetSubKeyNames();
                Hashtable ht = new Hashtable();
                foreach (string s in strSubKey)
                {
                    if (string.IsNullOrEmpty(s))
                    {
                        continue;
                    }

                    // IndexOf returns 0 only when the name starts with '.', so both -1 and a later
                    // dot skip the key.
                    int index = s.IndexOf(".");
                    if (index != 0)
                    {
                        continue;
                    }

                    Microsoft.Win32.RegistryKey fileType = hkml.OpenSubKey(s);
                    if (fileType == null)
                    {
                        continue;
                    }

                    object fileTypeValue = fileType.GetValue("");
                    if (fileTypeValue == null)
                    {
                        continue;
                    }

                    string fileTypeIconStr = fileTypeValue.ToString() + "\\DefaultIcon";

                    Microsoft.Win32.RegistryKey fileTypeIcon = hkml.OpenSubKey(fileTypeIconStr);
                    if (fileTypeIcon != null)
                    {
                        object fileTypeIconValue = fileTypeIcon.GetValue("");
                        if (fileTypeIconValue != null)
                        {
                            string value = fileTypeIconValue.ToString().Replace("\"", "");
                            ht.Add(s.ToLower(), value);
                        }
                        fileTypeIcon.Close();
                    }
                    fileType.Close();
                }
                hkml.Close();

                return ht;
            }
            catch (Exception ex)
            {
                // A registry failure is passed to CyraVan.Exception and then rethrown, so
                // FileTypeImage sees the exception too.
                GartaNo.Util.CyraVan.Exception(ex.ToString());
                throw ex;
            }
        }

        public System.Windows.Media.ImageSource FileTypeImage
        {
            get
            {
                // Starts from the generic application icon, which is what is returned when no
                // extension icon is found or can be extracted.
                System.Drawing.Icon sysicon = System.Drawing.SystemIcons.Application;
                string path = Path;
                // The extension is everything from the last '.' in the full path, lowercased. A
                // path with no dot skips the cache and gets a fresh application-icon image on
                // every read.
                int indx = path.LastIndexOf('.');
                if (indx != -1)
                {
                    string ext = path.Substring(indx).ToLower();

                    System.Windows.Media.ImageSource img = (System.Windows.Media.ImageSource)fileTypeImages[ext];
                    if (img != null)
                        return img;

                    // On a cache miss the whole registry table is rebuilt, and only this
                    // extension's entry is used from it.
                    string fileTypeIconStr = (string)GetFileTypeAndIcon()[ext];
                    // 获得指定文件类型对应的Icon图片
                    if (fileTypeIconStr != null)
                    {
                        // An icon location may end in ",index". The part after the comma is
                        // dropped so that only the file path reaches ExtractAssociatedIcon, for
                        // example "C:\app\a.exe,1" becomes "C:\app\a.exe".
                        int porsion = fileTypeIconStr.IndexOf(',');
                        if (porsion != -1)
                            fileTypeIconStr = fileTypeIconStr.Substring(0, porsion);

                        try
                        {
                            // If extraction throws for any reason, the application icon is used
                            // instead.
                            sysicon = System.Drawing.Icon.ExtractAssociatedIcon(fileTypeIconStr);
                        }
                        catch (Exception)
                        {
                            sysicon = System.Drawing.SystemIcons.Application;
                        }
                    }

                    // Converts the GDI icon handle to a WPF BitmapSource at full size. The result
                    // is cached even when it is the fallback icon, so an extension that failed is
                    // not tried again.
                    img = Imaging.CreateBitmapSourceFromHIcon(sysicon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    fileTypeImages.Add(ext, img);

                    return img;
                }
                else
                    return Imaging.CreateBitmapSourceFromHIcon(sysicon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

            }
        }

        /// <summary>
        /// Fields start as "" rather than null. Before Path is set, FileName therefore returns ""
        /// and FileTypeImage finds no dot and returns the application icon.
        /// </summary>
        private string _path = "";
        private string _user_id = "";
        private string _user = "";
        private string _user_name = "";
        private string _last_update_at = "";
    }

    /// <summary>
    /// Plain holder for a history result: a result value, a message and a file list, with no logic
    /// of its own.
    /// </summary>
    public class HistoryFileData
    {
        public string Result { get; set; }
        public string Message { get; set; }
        public List<HistoryFiles> Files { get; set; }
    }

    /// <summary>
    /// One history file record, whose fields match ORGHistoryViewModel's Path, user, time and
    /// Org_id values.
    /// </summary>
    public class HistoryFiles
    {
        public string Path { get; set; }
        public string User_id { get; set; }
        public string User_name { get; set; }
        public string Last_updated_at { get; set; }
        public string Org_id { get; set; }
    }

    /// <summary>
    /// Pairs an item of any type with a checked flag for list binding. Each setter raises
    /// PropertyChanged naming the changed property, and the parameterless constructor leaves the
    /// item at default(T) and unchecked.
    /// </summary>
    public class PopupCheckItem<T> : INotifyPropertyChanged
    {
        private bool isChecked;
        private T item;

        public event PropertyChangedEventHandler PropertyChanged;

        public PopupCheckItem()
        { }

        /// <summary>
        /// isChecked defaults to false, so new PopupCheckItem&lt;T&gt;(x) starts unchecked.
        /// </summary>
        public PopupCheckItem(T item, bool isChecked = false)
        {
            this.item = item;
            this.isChecked = isChecked;
        }

        public T Item
        {
            get { return item; }
            set
            {
                item = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Item"));
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
    }
}
