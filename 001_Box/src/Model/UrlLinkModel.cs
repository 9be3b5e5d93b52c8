/*
 * Keeps the enabled, checked and colour state of a URL link form's controls and raises
 * PropertyChanged on each change so bound WPF controls update. Two text colour properties are
 * derived from boolean flags, and the setters of those flags also announce the derived names.
 * SetPasswordControl_IsEnable toggles the password inputs together with their colour.
 * CompleteWebLink_IsEnable moves the whole form into its finished state.
 */
using System.ComponentModel;
using System.Windows;

namespace Box.Model
{
    class UrlLinkModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name only when a handler is attached. The names
        /// are plain strings, so renaming a property means updating them too.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        private bool _Selected_Foreground = true;
        /// <summary>
        /// Setting this also announces Set_Foreground, which has no setter of its own and would
        /// otherwise keep showing the old colour. Every set raises notifications, even when the
        /// value does not change.
        /// </summary>
        public bool Selected_Foreground
        {
            get
            {
                return _Selected_Foreground;
            }
            set
            {
                _Selected_Foreground = value;
                this.NotifyPropertyChanged("Selected_Foreground");
                this.NotifyPropertyChanged("Set_Foreground");
            }
        }
        /// <summary>
        /// true gives the darker "#666666", and false gives the lighter "#DDDEDF".
        /// </summary>
        public string Set_Foreground
        {
            get
            {
                return this.Selected_Foreground ? "#666666" : "#DDDEDF";
            }
        }

        /// <summary>
        /// Works like Selected_Foreground but drives SetText_Foreground.
        /// </summary>
        private bool _Selected_Text_Foreground = true;
        public bool Selected_Text_Foreground
        {
            get
            {
                return _Selected_Text_Foreground;
            }
            set
            {
                _Selected_Text_Foreground = value;
                this.NotifyPropertyChanged("Selected_Text_Foreground");
                this.NotifyPropertyChanged("SetText_Foreground");
            }
        }
        public string SetText_Foreground
        {
            get
            {
                return this.Selected_Text_Foreground ? "#666666" : "#DDDEDF";
            }
        }

        private bool _PasswdTextbox_IsEnable = false;
        public bool PasswdTextbox_IsEnable
        {
            get
            {
                return _PasswdTextbox_IsEnable;
            }
            set
            {
                _PasswdTextbox_IsEnable = value;
                this.NotifyPropertyChanged("PasswdTextbox_IsEnable");
            }
        }

        private bool _PasswdChackTextbox_IsEnable = false;
        public bool PasswdChackTextbox_IsEnable
        {
            get
            {
                return _PasswdChackTextbox_IsEnable;
            }
            set
            {
                _PasswdChackTextbox_IsEnable = value;
                this.NotifyPropertyChanged("PasswdChackTextbox_IsEnable");
            }
        }

        private bool _Pwd_CheckBox_IsEnable = true;
        public bool Pwd_CheckBox_IsEnable
        {
            get
            {
                return _Pwd_CheckBox_IsEnable;
            }
            set
            {
                _Pwd_CheckBox_IsEnable = value;
                this.NotifyPropertyChanged("Pwd_CheckBox_IsEnable");
            }
        }

        private bool _Pwd_CheckBox_IsChecked = true;
        public bool Pwd_CheckBox_IsChecked
        {
            get
            {
                return _Pwd_CheckBox_IsChecked;
            }
            set
            {
                _Pwd_CheckBox_IsChecked = value;
                this.NotifyPropertyChanged("Pwd_CheckBox_IsChecked");
            }
        }

        private bool _CreateLinkUrlBtn_IsEnable = true;
        public bool CreateLinkUrlBtn_IsEnable
        {
            get
            {
                return _CreateLinkUrlBtn_IsEnable;
            }
            set
            {
                _CreateLinkUrlBtn_IsEnable = value;
                this.NotifyPropertyChanged("CreateLinkUrlBtn_IsEnable");
            }
        }

        private bool _CopyLinkBtn_IsEnable = false;
        public bool CopyLinkBtn_IsEnable
        {
            get
            {
                return _CopyLinkBtn_IsEnable;
            }
            set
            {
                _CopyLinkBtn_IsEnable = value;
                this.NotifyPropertyChanged("CopyLinkBtn_IsEnable");
            }
        }

        private bool _Checkbox_SelectAll_IsChecked = false;
        public bool Checkbox_SelectAll_IsChecked
        {
            get
            {
                return _Checkbox_SelectAll_IsChecked;
            }
            set
            {
                _Checkbox_SelectAll_IsChecked = value;
                this.NotifyPropertyChanged("Checkbox_SelectAll_IsChecked");
            }
        }
        /// <summary>
        /// Read fresh from Common.Instance.GetString on every get. No change notification is ever
        /// raised for it.
        /// </summary>
        public string PwdTooTip
        {
            get
            {
                return Common.Instance.GetString("LinkURL_PwdChange_Notice");
            }
        }

        /// <summary>
        /// Nothing in this class changes it from its starting value, Collapsed.
        /// </summary>
        private Visibility _Show_ReasonUI = Visibility.Collapsed;
        public Visibility Show_ReasonUI
        {
            get
            {
                return _Show_ReasonUI;
            }
            set
            {
                _Show_ReasonUI = value;
                this.NotifyPropertyChanged("Show_ReasonUI");
            }
        }

        private bool _IsEnable_ReasonTextBox = true;
        public bool IsEnable_ReasonTextBox
        {
            get
            {
                return _IsEnable_ReasonTextBox;
            }
            set
            {
                _IsEnable_ReasonTextBox = value;
                this.NotifyPropertyChanged("IsEnable_ReasonTextBox");
            }
        }

        /// <summary>
        /// Sets both password boxes and their colour flag from one value so that the three stay in
        /// step.
        /// </summary>
        public void SetPasswordControl_IsEnable(bool isEnable)
        {
            this.PasswdTextbox_IsEnable = isEnable;
            this.PasswdChackTextbox_IsEnable = isEnable;
            this.Selected_Foreground = isEnable;
        }

        /// <summary>
        /// Puts the form into its final state after a link exists. The password checkbox, password
        /// boxes, create button and reason box are disabled and greyed, the copy button is enabled,
        /// and select-all is checked. Each assignment raises its own notification, and nothing in
        /// this class reverses the change.
        /// </summary>
        public void CompleteWebLink_IsEnable()
        {
            Pwd_CheckBox_IsEnable = false;
            SetPasswordControl_IsEnable(false);
            CreateLinkUrlBtn_IsEnable = false;
            Selected_Text_Foreground = false;
            CopyLinkBtn_IsEnable = true;
            Checkbox_SelectAll_IsChecked = true;
            IsEnable_ReasonTextBox = false;
        }
    }
}
