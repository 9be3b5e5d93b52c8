/*
 * Describes an entry of one of two kinds, told apart by Obj_Type: the ORGANIZATION value selects
 * the organization icon, Orgid as Href and the bare Name as SelectedName, while any other value
 * selects the user icon, Userid as Href and a composite label. ExpandData holds nested entries of
 * the same type, with IsExpanded and IsLoaded kept beside it. Setters that call OnPropertyChanged
 * from ModelBase let bound views refresh when those values change.
 */
using Box.Ctrl;
using Box.defines;
using System.Collections.ObjectModel;

namespace Box.Model
{
    public class FolderShareDataModel : ModelBase
    {
        /// <summary>
        /// Of these codes, only ORGANIZATION is read inside this class; the rest are exposed for
        /// other code to compare against.
        /// </summary>
        public const int INDIVIDUAL = 256;
        public const int ORGANIZATION = 128;
        public const int PERMISSION_READONLY = 3;
        public const int PERMISSION_RWD = 15;
        public const int PASSWD = 2097152;
        public const int PERMISSION = 32768;

        private ObservableCollection<FolderShareDataModel> _ExpandData = new ObservableCollection<FolderShareDataModel>();
        public ObservableCollection<FolderShareDataModel> ExpandData
        {
            get { return _ExpandData; }
            set { _ExpandData = value; OnPropertyChanged("ExpandData"); }
        }

        private string _Dutyname = string.Empty;

        private bool _IsExpanded = false;
        /// <summary>
        /// Defaults to ORGANIZATION, so a new entry uses the Orgid and Name paths until Obj_Type is
        /// set; any value other than ORGANIZATION, not only INDIVIDUAL, takes the user branch.
        /// </summary>
        private int obj_Type = ORGANIZATION;
        public string DataTypeImage
        {
            get
            {
                if (Obj_Type == ORGANIZATION)
                    return @"..\ImageAll\Common\box_obj_27.png";
                else
                    return @"..\ImageAll\ShareFolder\user_icon.png";
            }
        }
        public string Name { get; set; } = string.Empty;
        public string Dutyname
        {
            get { return _Dutyname; }
            set
            {
                // The texts "0" and "-" are stored as empty text, so they drop out of SelectedName
                // and UserInfo.
                if (value.Equals("0") || value.Equals("-"))
                    _Dutyname = string.Empty;
                else
                    _Dutyname = value;
                OnPropertyChanged("Dutyname");
            }
        }
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set { _IsExpanded = value; OnPropertyChanged("IsExpanded"); }
        }
        public bool IsLoaded { get; set; } = false;

        public int Obj_Type
        {
            get { return obj_Type; }
            // Announces DataTypeImage, whose icon choice is derived from this value.
            set { obj_Type = value; OnPropertyChanged("DataTypeImage"); }
        }

        private bool _IsReadOnly = false;
        private string _Parentid = string.Empty;
        private string _Orgid = string.Empty;
        private string _Userid = string.Empty;
        private ShareType _type = ShareType.None;

        public string Href
        {
            get
            {
                if (Obj_Type == ORGANIZATION)
                    return Orgid;
                else
                    return Userid;
            }
        }
        public string SelectedName
        {
            get
            {
                if (Obj_Type == ORGANIZATION)
                    return Name;
                else
                    return string.Format("{0}({1}) {2}", Name, Userid, Dutyname);
            }
        }
        public string Orgname { get; set; } = string.Empty;
        public string UserInfo
        {
            get
            {
                // Joins all four fields even when some are empty: Userid "u01", Orgname "Sales",
                // Name "A" and an empty Dutyname give "u01 - Sales A ".
                return string.Format("{0} - {1} {2} {3}", Userid, Orgname, Name, Dutyname);
            }
        }

        public string DeleteImage
        {
            get
            {
                return @"..\ImageAll\ShareFolder\close.png";
            }
        }

        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
            set { _IsReadOnly = value; OnPropertyChanged("IsReadOnly"); }
        }

        public string Parentid
        {
            get { return _Parentid; }
            set { _Parentid = value; }
        }
        public string Orgid
        {
            get { return _Orgid; }
            set { _Orgid = value; }
        }
        public string Userid
        {
            get { return _Userid; }
            // Raises its change notice under the property name Name.
            set { _Userid = value; OnPropertyChanged("Name"); }
        }
        public ShareType Type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged("Type"); }
        }
    }
}
