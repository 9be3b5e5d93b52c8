using System.Collections.ObjectModel;
using Box.defines;
using Newtonsoft.Json;

namespace Box.Model
{
    /// <summary>
    /// One folder or file entry of cifsClientFolderList.jsp (Propfind), also a node of the folder
    /// tree: Key is "Href|Obj_type|Root_Obj_type", Obj_type and Permission are bit masks.
    /// </summary>
    public class MountableFolder : ModelBase
    {
        public int Obj_type { get; set; }
        public int Root_Obj_type { get; set; }
        public int Permission { get; set; }

        public string Key { get; set; } = string.Empty;
        public string Href { get; set; } = string.Empty;
        public string Parent { get; set; } = string.Empty;
        public string Original_path { get; set; } = string.Empty;
        public string Owner { get; set; } = string.Empty;
        public string Userid { get; set; } = string.Empty;
        public string Linkdir_org { get; set; } = string.Empty;
        public string Virtual_path { get; set; } = string.Empty;
        public string Vir_path { get; set; } = string.Empty;
        public string Restore_path { get; set; } = string.Empty;
        public string Parent_type { get; set; } = string.Empty;
        public string Parent_org { get; set; } = string.Empty;
        public string Flag { get; set; } = string.Empty;
        public string Mount { get; set; } = string.Empty;
        public string Sharedate { get; set; } = string.Empty;
        public string Modificationdate { get; set; } = string.Empty;
        public string Kind { get; set; } = string.Empty;
        public bool Linkdired { get; set; }
        public bool Auth { get; set; }
        public int ShareFolderType { get; set; }
        [JsonIgnore]
        public ShareType ShareType { get; set; } = ShareType.None;

        [JsonIgnore]
        public bool RootFolder { get; set; }
        [JsonIgnore]
        public bool IsLoaded { get; set; }
        [JsonIgnore]
        public MountableFolder ParentFolder { get; set; }
        [JsonIgnore]
        public ObservableCollection<MountableFolder> Folders { get; set; } = new ObservableCollection<MountableFolder>();

        string _DisplayName = string.Empty;
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; OnPropertyChanged("DisplayName"); }
        }

        bool _IsMounted = false;
        public bool IsMounted
        {
            get { return _IsMounted; }
            set { _IsMounted = value; OnPropertyChanged("IsMounted"); }
        }

        bool _IsExpanded = false;
        [JsonIgnore]
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set { _IsExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        bool _IsSelected = false;
        [JsonIgnore]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
        }
    }
}
