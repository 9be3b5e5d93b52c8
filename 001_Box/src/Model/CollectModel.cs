/*
 * Models a collector server's machine list response for WPF binding. CollectTypeData is the
 * envelope with result, code and message, and its Data carries Machine_list, where each
 * CollectType_ViewModel entry holds one machine's fields as strings. Setting a coded field also
 * sets the bound flags derived from it. Computed properties turn the stored strings into display
 * text, colors and visibility, and some of them depend on the shared Common.Instance.UIThema
 * machine-name setting. The setters with bodies raise PropertyChanged for their own name and, in
 * several cases, for dependent computed properties as well.
 */
using Box.Ctrl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Box.Model
{
    public class CollectTypeData
    {
        public string Result { get; set; }
        public CollectType_Machine_list Data { get; set; }
        public string Code { get; set; }
        public string Msg { get; set; }
    }

    public class CollectType_Machine_list
    {
        public List<CollectType_ViewModel> Machine_list { get; set; }
    }

    public class CollectType_ViewModel : INotifyPropertyChanged, ICloneable
    {
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Raises PropertyChanged with the given name; nothing happens when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));

            }
        }

        /// <summary>
        /// Makes a shallow copy. String and bool fields are copied, and so is the PropertyChanged
        /// delegate field, so handlers attached to the original also receive the clone's
        /// notifications.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Backing fields start as empty strings, except Active ("false") and Write_enable ("0").
        /// The radio and check flags start false and only match the codes once a coded setter runs.
        /// </summary>
        private string _Enabled = "";
        private string _Machine_name = "";
        private string _used_size = "";
        private string _Status = "";
        private string _username = "";
        private string _Created_at = "";
        private string _Active = "false";
        private string _Mac = "";
        private string _user_id = "";
        private string _Write_enable = "0";
        private string _OrgName = "";
        private string _Modified_at = "";
        private string _size = "";
        private bool _radioBtn_Checked_PC = false; // 사용 상태(사용함 : Pc, 사용안함 : User)
        private bool _radioBtn_Checked_User = false;

        public string Enabled
        {
            get
            {
                return _Enabled;
            }

            set
            {
                _Enabled = value;
                // Only the exact text "0" selects the User radio button. Any other value,
                // including an empty string, selects PC, so exactly one of the two is checked
                // after each set.
                if (_Enabled == "0")
                {
                    RadioBtn_Checked_PC = false;
                    RadioBtn_Checked_User = true;
                }
                else
                {
                    RadioBtn_Checked_PC = true;
                    RadioBtn_Checked_User = false;
                }
                OnPropertyChanged("Enabled");
            }
        }

        public string Machine_name
        {
            get { return _Machine_name; }
            set { _Machine_name = value; OnPropertyChanged("Machine_name"); }
        }

        public string Used_size
        {
            get { return _used_size; }
            set { _used_size = value; OnPropertyChanged("Used_size"); OnPropertyChanged("SizeInfo"); }
        }

        public string Status
        {
            get { return _Status; }
            set
            {
                _Status = value;

                // Status "1" checks the PcAdmin option; any other text checks AllUser.
                if (_Status == "1")
                {
                    RadioBtn_Checked_PcAdmin = true;
                    RadioBtn_Checked_AllUser = false;
                }
                else
                {
                    RadioBtn_Checked_PcAdmin = false;
                    RadioBtn_Checked_AllUser = true;
                }

                OnPropertyChanged("Status");
                OnPropertyChanged("RadioBtn_Checked_PcAdmin");
                OnPropertyChanged("RadioBtn_Checked_AllUser");
            }
        }

        public string UserName
        {
            get { return _username; }
            set { _username = value; OnPropertyChanged("UserName"); OnPropertyChanged("UserInfo"); }
        }

        public string Created_at
        {
            get { return _Created_at; }
            set
            {
                _Created_at = value;
                OnPropertyChanged("Created_at");
            }
        }

        public string Active
        {
            get { return _Active; }
            set { _Active = value; OnPropertyChanged("Active"); OnPropertyChanged("ActiveColor"); }
        }

        public string Mac
        {
            get { return _Mac; }
            set { _Mac = value; OnPropertyChanged("Mac"); }
        }

        public string User_id
        {
            get { return _user_id; }
            set { _user_id = value; OnPropertyChanged("User_id"); OnPropertyChanged("UserInfo"); }
        }

        public string Write_enable
        {
            get { return _Write_enable; }
            set
            {
                _Write_enable = value;

                // Only "0" leaves the read-only box unchecked; any other text, such as "1", checks
                // it.
                if (_Write_enable == "0") SetReadOnly_IsChecked = false;
                else SetReadOnly_IsChecked = true;
                OnPropertyChanged("Write_enable");
                OnPropertyChanged("SetReadOnly_IsChecked");
            }
        }

        public string OrgName
        {
            get
            {
                return _OrgName;
            }

            set
            {
                _OrgName = value;
                OnPropertyChanged("OrgName");
            }
        }

        public string Modified_at
        {
            get
            {
                return _Modified_at;
            }

            set
            {
                _Modified_at = value;
                OnPropertyChanged("Modified_at");
            }
        }

        public string Size
        {
            get { return _size; }
            set
            {
                _size = value;
                Change_Size = Common.Instance.GetFileSizetoGB(Convert.ToDouble(Size));
                OnPropertyChanged("Size");
                OnPropertyChanged("SizeInfo");
            }
        }

        /// <summary>
        /// The value is compared after ToUpper, so "true", "True" and "TRUE" all give the highlight
        /// color; anything else gives grey.
        /// </summary>
        public string ActiveColor { get { if (Active.ToUpper().Equals("TRUE")) return "#FCB612"; else return "#cccccc"; } }

        public string ChangeForeground
        {
            get
            {
                // Only Status "2" turns the text red.
                if (Status == "2") return "Red";
                else return "#444444";
            }
        }
        /// <summary>
        /// Joins name and id with a slash; for example, UserName "u1" and User_id "id1" give
        /// "u1/id1".
        /// </summary>
        public string UserInfo { get { return string.Format("{0}/{1}", UserName, User_id); } }
        public string SizeInfo { get { return string.Format("{0}/{1} GB", Common.Instance.GetFileSize(Convert.ToDouble(Used_size)), Common.Instance.GetFileSizetoGB(Convert.ToDouble(Size))); } }

        public bool RadioBtn_Checked_PC
        {
            get { return _radioBtn_Checked_PC; }
            set
            {
                _radioBtn_Checked_PC = value;
                OnPropertyChanged("RadioBtn_Checked_PC");
            }
        }
        public bool RadioBtn_Checked_User
        {
            get { return _radioBtn_Checked_User; }
            set
            {
                _radioBtn_Checked_User = value;
                OnPropertyChanged("RadioBtn_Checked_User");
            }
        }

        	
        public bool IsEnable_PCName
        {
            get
            {
                // True only for an active machine while the theme's machine-name type is not
                // PC_NAME.
                if (Active.ToUpper().Equals("TRUE") &&
                  !(Common.Instance.UIThema.MNType == UIThemaModel.MachineNameType.PC_NAME))
                    return true;
                else return false;
            }
        }
        public Visibility Explain_PCNameSetting
        {
            get
            {
                // Visible only for an inactive machine when the machine-name type is not PC_NAME;
                // an active machine or the PC_NAME type hides it.
                if (Active.ToUpper().Equals("TRUE"))
                    return Visibility.Collapsed;
                else
                {
                    if (Common.Instance.UIThema.MNType == UIThemaModel.MachineNameType.PC_NAME)
                        return Visibility.Collapsed;
                    else
                        return Visibility.Visible;
                }
            }
        }
        
        private string _Change_Size = "";
        public string Change_Size
        {
            get { return _Change_Size; }
            set { _Change_Size = value; OnPropertyChanged("Change_Size"); }
        }

        private bool _RadioBtn_Checked_PcAdmin = false;
        public bool RadioBtn_Checked_PcAdmin
        {
            get { return _RadioBtn_Checked_PcAdmin; }
            set
            {
                _RadioBtn_Checked_PcAdmin = value;
                OnPropertyChanged("RadioBtn_Checked_PcAdmin");
            }
        }

        private bool _RadioBtn_Checked_AllUser = false;
        public bool RadioBtn_Checked_AllUser
        {
            get { return _RadioBtn_Checked_AllUser; }
            set
            {
                _RadioBtn_Checked_AllUser = value;
                OnPropertyChanged("RadioBtn_Checked_AllUser");
            }
        }

        private bool _setReadOnly_IsChecked = false;
        public bool SetReadOnly_IsChecked
        {
            get { return _setReadOnly_IsChecked; }
            set
            {
                _setReadOnly_IsChecked = value;
                OnPropertyChanged("SetReadOnly_IsChecked");
            }
        }        

        /// <summary>
        /// Read from Application.Current.Resources once, when the instance is created. A running
        /// WPF Application must therefore exist at that point, and later resource changes do not
        /// reach this value.
        /// </summary>
        public string TitleBar_Text { get; set; } = Application.Current.Resources["Title_Change"] as string;
    }
}
