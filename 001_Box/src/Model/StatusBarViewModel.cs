/*
 * Holds status bar state for a WPF view: the current tab status, mount progress visibility, status
 * text and a history check flag. Most button visibilities are computed on each read from Status,
 * and some also from Common.Instance settings. The Status and MountProgress_Visibility setters
 * raise change notifications for the computed properties that depend on them, so bound controls
 * re-read. ChangeLetter is read only inside the Status setter, so setting it changes nothing until
 * Status is next assigned.
 */
using static Box.Common;

namespace Box.Model
{
    // UI와 바인딩 되므로, 다른 종류의 ViewModel을 참조하고 있으면 안된다. 베이스는 있어도..무관
    public class StatusBarViewModel : ModelBase
    {
            /// <summary>
            /// TAB1_CHANGE_LETTER is also produced by the Status setter in place of TAB1_MOUNTLIST
            /// when ChangeLetter is true.
            /// </summary>
            public enum StatusBar
            {
                STATUS_NONE,
                TAB1_MOUNTLIST,
                TAB1_CHANGE_LETTER,             // mountlist 에 있으나 우측표시부분의 표시내역을 변경하기 위해서...
                TAB2_FOLDERLIST,
                TAB3_LOCKFILELIST,
                TAB4_EXPORTLIST,
                TAB5_COLLECTORLIST,
                TAB6_DWONLOADLINKLIST
            }


            private StatusBar _Status = StatusBar.TAB1_MOUNTLIST;
        public StatusBar Status
        {
            get { return _Status; }
            set
            {
                // Example: with ChangeLetter true, assigning TAB1_MOUNTLIST stores
                // TAB1_CHANGE_LETTER, so BtnTab1_MountSetChange_Visibility turns Visible while
                // ChangeWrapupDrive_Visibility and BtnTab1_RefreshHistoryList turn Hidden.
                if (ChangeLetter && (value == StatusBar.TAB1_MOUNTLIST))
                    _Status = StatusBar.TAB1_CHANGE_LETTER;
                else
                {
                    _Status = value;
                }
                // Each listed property derives from Status, so all are re-notified on every
                // assignment, even when the value is unchanged.
                NotifyPropertyChanged("ChangeWrapupDrive_Visibility");
                NotifyPropertyChanged("BtnTab1_MountSetChange_Visibility");
                NotifyPropertyChanged("BtnTab1_RefreshHistoryList");
                NotifyPropertyChanged("BtnTab4_ExportListSet_Visibility");
                NotifyPropertyChanged("BtnTab5_CollectorListSet_Visibility");
                NotifyPropertyChanged("BtnTab6_DownLoadLinkListSet_Visibility");
            }
        }

        private System.Windows.Visibility _MountProgress_Visibility = System.Windows.Visibility.Hidden;
        public System.Windows.Visibility MountProgress_Visibility
        {
            get { return _MountProgress_Visibility; }
            set
            {
                _MountProgress_Visibility = value;

                // The bar is indeterminate only while hidden; Visible and Collapsed both make it
                // determinate.
                if (_MountProgress_Visibility == System.Windows.Visibility.Hidden)
                    _MountProgress_Indeterminate = true;
                else
                    _MountProgress_Indeterminate = false;

                // ChangeWrapupDrive_Visibility also depends on the progress visibility, so it is
                // notified here as well.
                NotifyPropertyChanged("ChangeWrapupDrive_Visibility");
                NotifyPropertyChanged("MountProgress_Visibility");
                NotifyPropertyChanged("MountProgress_Indeterminate");
            }
        }

        /// <summary>
        /// Written by the MountProgress_Visibility setter, which then raises the notification for
        /// the getter-only property below.
        /// </summary>
        public bool _MountProgress_Indeterminate = true;
        public bool MountProgress_Indeterminate
        {
            get { return _MountProgress_Indeterminate; }
        }

        private string _Status_Text = "";
        public string Status_Text
        {
            get
            {
                return _Status_Text;
            }
            set
            {
                _Status_Text = value;
                NotifyPropertyChanged("Status_Text");
            }
        }


        public System.Windows.Visibility ChangeWrapupDrive_Visibility
        {
            get
            {
                // Visible only when wrapup drive mounting is on, the status is exactly
                // TAB1_MOUNTLIST and the mount progress is not Visible.
                if (Common.Instance.UIThema.WrapupDrivesMount && (Status == StatusBar.TAB1_MOUNTLIST))
                {
                    if (MountProgress_Visibility == System.Windows.Visibility.Visible)
                        return System.Windows.Visibility.Hidden;
                    else
                        return System.Windows.Visibility.Visible;
                }
                else
                    return System.Windows.Visibility.Hidden;
            }
        }

        public System.Windows.Visibility BtnTab1_MountSetChange_Visibility
        {
            get
            {
                if (Status == StatusBar.TAB1_CHANGE_LETTER)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Hidden;
            }
            }

        public System.Windows.Visibility BtnTab1_RefreshHistoryList
        {
            get
            {
                // UseRecentFileList is read at get time; a change to it alone raises no
                // notification here, so the button updates on the next Status assignment.
                if (Common.Instance.WebPolicy.UseRecentFileList  && (Status == StatusBar.TAB1_MOUNTLIST))
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Hidden;
            }
        }

        public System.Windows.Visibility BtnTab4_ExportListSet_Visibility
        {
            get
            {
                if (Status == StatusBar.TAB4_EXPORTLIST)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Hidden;
            }
        }

        public System.Windows.Visibility BtnTab5_CollectorListSet_Visibility
        {
            get
            {
                if (Status == StatusBar.TAB5_COLLECTORLIST)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Hidden;
            }
        }

        public System.Windows.Visibility BtnTab6_DownLoadLinkListSet_Visibility
        {
            get
            {
                if (Status == StatusBar.TAB6_DWONLOADLINKLIST)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Has no change notification of its own; it takes effect only when Status is next set.
        /// </summary>
        public bool ChangeLetter
        {
            get;set;
        } = false;

        private bool _IsHisoryCheckBtn = false;
        public bool IsHisoryCheckBtn
        {
            get
            {
                return _IsHisoryCheckBtn;
            }
            set
            {
                _IsHisoryCheckBtn = value;
                NotifyPropertyChanged("IsHisoryCheckBtn");
            }
        }
    }
}
