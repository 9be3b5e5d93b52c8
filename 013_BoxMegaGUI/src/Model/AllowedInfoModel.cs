/*
 * Holds one allowed-application entry for the UI: an executable, the folder it may access and a
 * permission level, with change notifications for bindings. Assigning FileFullPath splits the path
 * into ExcuteFile and Path. Both FileFullPath and AccessFolder rerun setValidationInputData, which
 * sets IsValidationInputData only when neither holds its placeholder text. IsReadOnly drives the
 * derived texts TxtFilePermissions and TxtRevision, whose notifications are raised from the
 * IsReadOnly and IsDelete setters. Init restores both placeholders.
 */
using BoxMegaGUI.Enum;
using MegaHelper;
using GartaNo.Util;
using System;
using System.IO;
using System.Text;
using System.Windows;

namespace BoxMegaGUI.Model
{
    public class AllowedInfoModel : ModelBase
    {
        /// <summary>
        /// Settable without any change notification, unlike most properties here.
        /// </summary>
        public string SelectUuid { get; set; } = string.Empty;


        /// <summary>
        /// Placeholder texts that setValidationInputData compares against, so editing them also
        /// changes what counts as nothing chosen.
        /// </summary>
        readonly string _def_accessFolder = "No folder selected";
        readonly string _def_FileFullPath = "No app selected";

        /// <summary>
        /// Generated once per instance at construction and exposed read-only through Uuid.
        /// </summary>
        private readonly string _uuid = Guid.NewGuid().ToString();

        private AlwAppMode _actionState = AlwAppMode.Add;

        private string _FileFullPath = "No app selected";
        private string _Processname = "No process selected";
        private string _path = string.Empty;
        private string _excuteFile = string.Empty;
        private string _accessFolder = "No folder selected";
        /// <summary>
        /// Permission level read by TxtFilePermissions and TxtRevision; levels 0 to 3 have their
        /// own texts.
        /// </summary>
        private int _isReadOnly = 0;
        private bool _isDelete = false;

        public AllowedInfoModel()
        {
            Init();
        }

        public void Init()
        {
            // Both setters rerun validation, and with both fields on their placeholders the result
            // always ends false.
            FileFullPath = _def_FileFullPath;
            AccessFolder = _def_accessFolder;
        }

        public string Uuid
        {
            get => _uuid;
        }

        public AlwAppMode ActionState
        {
            get { return _actionState; }
            set
            {
                _actionState = value;
                OnPropertyChanged("ActionState");
            }
        }

        public string FileFullPath
        {
            get
            {
                return _FileFullPath;
            }
            set
            {
                _FileFullPath = value;

                // Example: "C:\Apps\tool.exe" gives ExcuteFile "tool.exe" and Path "C:\Apps".
                ExcuteFile = System.IO.Path.GetFileName(_FileFullPath);
                Path = System.IO.Path.GetDirectoryName(_FileFullPath);
                // The field then keeps only the file name, so the getter returns "tool.exe", not
                // the full path.
                _FileFullPath = ExcuteFile;
                // Runs after the field is rewritten because validation reads FileFullPath.
                setValidationInputData();
                OnPropertyChanged("FileFullPath");
            }
        }

        public string Processname
        {
            get
            {
                return _Processname;
            }
            set
            {
                // Unlike the other setters, this raises no change notification.
                _Processname = value;
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                OnPropertyChanged("Path");
            }
        }

        public string ExcuteFile
        {
            get
            {
                return _excuteFile;
            }
            set
            {
                _excuteFile = value;
                OnPropertyChanged("ExcuteFile");
            }
        }

        public string AccessFolder
        {
            get
            {
                return _accessFolder;
            }
            set
            {
                _accessFolder = value;
                setValidationInputData();
                OnPropertyChanged("AccessFolder");
            }
        }

        public int IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                // Both text properties are computed from _isReadOnly, so their notifications are
                // raised here too.
                OnPropertyChanged("IsReadOnly");
                OnPropertyChanged("TxtFilePermissions");
                OnPropertyChanged("TxtRevision");
            }
        }

        public bool IsDelete
        {
            get => _isDelete;
            set
            {
                _isDelete = value;
                OnPropertyChanged("IsDelete");
                OnPropertyChanged("TxtFilePermissions");
                OnPropertyChanged("TxtRevision");
            }
        }

        public string TxtFilePermissions
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Mapping: 0 gives Read/Write, 1 ReadOnly, 2 AddOnly, and any other value,
                // negative ones included, RW/Revision.
                if (_isReadOnly == 0) sb.Append("Read/Write");
                else if (_isReadOnly == 1) sb.Append("ReadOnly");
                else if (_isReadOnly == 2) sb.Append("AddOnly");
                else sb.Append("RW/Revision");
                return sb.ToString();
            }
        }

        public string TxtRevision
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Empty for every level except 3.
                if (_isReadOnly == 3) sb.Append("Revision");
                return sb.ToString();
            }
        }

        public AllowedInfoModel Item 
        {
            // Returns this same instance.
            get => this; 
        }

        /// <summary>
        /// Each check is voided when the other field still holds its placeholder, so the result is
        /// true only if both are non-empty and neither is a placeholder. Example: app "tool.exe"
        /// with folder "No folder selected" makes IsRightApp false, so the result is false.
        /// </summary>
        private void setValidationInputData()
        {
            bool IsRightFolder = !string.IsNullOrEmpty(AccessFolder);
            bool IsRightApp = !string.IsNullOrEmpty(FileFullPath);
            
            if (IsRightFolder && FileFullPath == _def_FileFullPath)
                IsRightFolder = false;
            if (IsRightApp && AccessFolder == _def_accessFolder) 
                IsRightApp = false;

            IsValidationInputData = IsRightFolder & IsRightApp;
        }

        bool _IsValidationInputData = false;
        public bool IsValidationInputData
        {
            get =>_IsValidationInputData;
            set
            {
                _IsValidationInputData = value;
                OnPropertyChanged("IsValidationInputData");
            }
        }
    }
}
