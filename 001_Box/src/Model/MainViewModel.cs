/*
 * A WPF view model for the main window. Read-only getters turn the shared theme
 * (Common.Instance.UIThema) and web policy settings into colors, sizes, alignments and
 * visibilities. Those getters raise no change notification, so a binding only picks up their
 * values when it evaluates. The settable properties hold the state of six tabs: which list is
 * shown, which tab selector is enabled, and which tab buttons appear. Each Selected_TabN method
 * rewrites all of that tab state at once and then pushes a matching status into the status bar
 * view model.
 */
using System.Windows;

namespace Box.Model
{
    /// <summary>
    /// Each settable property stores its value in a backing field and then calls
    /// ModelBase.NotifyPropertyChanged with its own name as a string literal, so renaming a
    /// property means editing that literal too.
    /// </summary>
    class MainViewModel : ModelBase
    {
        #region Thema Property

        public string MainLogoImage
        {
            // Passes the theme's logo image value through unchanged.
            get { return Common.Instance.UIThema.MainLogoImage; }
        }

        public string TitleBar_Background
        {
            get
            {
                // The white theme gets a "#FFFFFF" title bar, and every other theme color falls
                // back to the dark "#323A45". Colors are returned as hex strings rather than
                // brushes.
                if (Common.Instance.UIThema.Color == UIThemaModel.UI_Thema.THEMA_WHITE)
                    return "#FFFFFF";
                else
                    return "#323A45";
            }
        }

        public string ListView_Background
        {
            // A fixed color that does not depend on the theme.
            get { return "#f2f5fa"; }
        }

        public Visibility MainLogoImage_Visibility
        {
            // Collapsed rather than Hidden, so when the theme turns the logo off, the logo gives
            // up its layout space.
            get { return (Common.Instance.UIThema.MainWindow_ShowLogo ? Visibility.Visible : Visibility.Collapsed); }
        }

        #endregion

        #region Tab_Visibility Property

        /// <summary>
        /// The starting values match the state Selected_Tab1 produces: the drive list is visible
        /// and the other lists are hidden.
        /// </summary>
        private Visibility _Tab1_DriveList_Visibility = Visibility.Visible;
        public Visibility Tab1_DriveList_Visibility
        {
            get { return _Tab1_DriveList_Visibility; }
            set
            {
                _Tab1_DriveList_Visibility = value;
                this.NotifyPropertyChanged("Tab1_DriveList_Visibility");
            }
        }

        private Visibility _Tab2_FolderFileList_Visibility = Visibility.Hidden;
        public Visibility Tab2_FolderFileList_Visibility
        {
            get { return _Tab2_FolderFileList_Visibility; }
            set
            {
                _Tab2_FolderFileList_Visibility = value;
                this.NotifyPropertyChanged("Tab2_FolderFileList_Visibility");
            }
        }

        private Visibility _Tab3_EditLockList_Visibility = Visibility.Hidden;
        public Visibility Tab3_EditLockList_Visibility
        {
            get { return _Tab3_EditLockList_Visibility; }
            set
            {
                _Tab3_EditLockList_Visibility = value;
                this.NotifyPropertyChanged("Tab3_EditLockList_Visibility");
            }
        }

        private Visibility _Tab4_ExportList_Visibility = Visibility.Hidden;
        public Visibility Tab4_ExportList_Visibility
        {
            get { return _Tab4_ExportList_Visibility; }
            set
            {
                _Tab4_ExportList_Visibility = value;
                this.NotifyPropertyChanged("Tab4_ExportList_Visibility");
            }
        }

        /// <summary>
        /// Tabs 5 and 6 start Collapsed, but every Selected_TabN call sets an inactive tab to
        /// Hidden. After the first tab switch they therefore keep their layout space instead of
        /// taking none.
        /// </summary>
        private Visibility _Tab5_CollectorList_Visibility = Visibility.Collapsed;
        public Visibility Tab5_CollectorList_Visibility
        {
            get { return _Tab5_CollectorList_Visibility; }
            set
            {
                _Tab5_CollectorList_Visibility = value;
                this.NotifyPropertyChanged("Tab5_CollectorList_Visibility");
            }
        }

        private Visibility _Tab6_DwonloadLinkList_Visibility = Visibility.Collapsed;
        public Visibility Tab6_DwonloadLinkList_Visibility
        {
            get { return _Tab6_DwonloadLinkList_Visibility; }
            set
            {
                _Tab6_DwonloadLinkList_Visibility = value;
                this.NotifyPropertyChanged("Tab6_DwonloadLinkList_Visibility");
            }
        }

        #endregion

        #region Search Thema Setting

        public Visibility ShowBulletinboard_Visibility
        {
            // Shown only when the theme enables the bulletin board menu.
            get { return (Common.Instance.UIThema.Menu_ShowBulletinboard ? Visibility.Visible : Visibility.Collapsed); }
        }

        /// <summary>
        /// 검색 컨트롤 숨기기
        /// </summary>
        public Visibility SearchContorl_Visibility
        {
            // Collapsed when the theme turns the search menu off.
            get { return (Common.Instance.UIThema.Menu_ShowSearch ? Visibility.Visible : Visibility.Collapsed); }
        }

        /// <summary>
        /// This getter and the three after it all depend on MainWindow_ShowLogo, giving two search
        /// layouts. With the logo, search is centered vertically and placed on the right. Without
        /// it, search sits at the top left.
        /// </summary>
        public VerticalAlignment SearchControl_VerticalAlignment
        {
            get
            {
                if (Common.Instance.UIThema.MainWindow_ShowLogo)
                    return VerticalAlignment.Center;
                else
                    return VerticalAlignment.Top;
            }
        }

        public HorizontalAlignment SearchControl_HorizontalAlignment
        {
            get
            {
                if (Common.Instance.UIThema.MainWindow_ShowLogo)
                    return HorizontalAlignment.Right;
                else
                    return HorizontalAlignment.Left;
            }
        }

        public Thickness SearchControl_Margin
        {
            get
            {
                // Thickness is (left, top, right, bottom). With the logo there is a 10 gap on the
                // right only. Without the logo the box is inset 5 from the left and 10 from the
                // top.
                if (Common.Instance.UIThema.MainWindow_ShowLogo)
                    return new Thickness(0, 0, 10, 0);
                else
                    return new Thickness(5, 10, 0, 0);
            }
        }

        public double SearchBorder_Width
        {
            get
            {
                // The search box is narrow at 150 when it shares the title bar with the logo, and
                // widens to 425 when no logo is shown.
                if (Common.Instance.UIThema.MainWindow_ShowLogo)
                    return 150;
                else
                    return 425;
            }
        }
        public string SearchBorder_BorderBrush
        {
            get
            {
                // The white theme gets a light gray border. Every other theme gets a white border
                // against the dark title bar.
                if (Common.Instance.UIThema.Color == UIThemaModel.UI_Thema.THEMA_WHITE)
                    return "#cdcdcd";
                else
                    return "#ffffff";
            }
        }

        #endregion

        #region Main Title Height Setting

        public GridLength TitleGrid_Height
        {
            get
            {
                // The title is 55 high with the logo and 30 without. MainTitleHeight below returns
                // the same numbers as strings, so a change to one needs the same change in the
                // other.
                if (Common.Instance.UIThema.MainWindow_ShowLogo)
                    return new GridLength(55);
                else
                    return new GridLength(30);
            }
        }
        public string MainTitleHeight
        {
            get
            {
                if (Common.Instance.UIThema.MainWindow_ShowLogo)
                    return "55";
                else
                    return "30";
            }
        }

        public Visibility Revision_guide_Visiblity
        {
            get
            {
                // The revision guide is the inverse of the logo: it is visible only when the logo
                // is hidden, so it fills the title space the logo would use.
                if (Common.Instance.UIThema.MainWindow_ShowLogo)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        public string Revision_guide_Text
        {
            // Text comes straight from the theme's MainTitleComment.
            get { return Common.Instance.UIThema.MainTitleComment; }
        }
        #endregion

        #region Select Tab Property

        /// <summary>
        /// Tab enable flags. Exactly one flag is false, the one for the current tab. The initial
        /// values (Tab1 false, the rest true) match the drive list being visible at start.
        /// </summary>
        private bool _Tab1_IsEnable = false;
        public bool Tab1_IsEnable
        {
            get { return _Tab1_IsEnable; }
            set
            {
                _Tab1_IsEnable = value;
                this.NotifyPropertyChanged("Tab1_IsEnable");
            }
        }

        private bool _Tab2_IsEnable = true;
        public bool Tab2_IsEnable
        {
            get { return _Tab2_IsEnable; }
            set
            {
                _Tab2_IsEnable = value;
                this.NotifyPropertyChanged("Tab2_IsEnable");
            }
        }

        private bool _Tab3_IsEnable = true;
        public bool Tab3_IsEnable
        {
            get { return _Tab3_IsEnable; }
            set
            {
                _Tab3_IsEnable = value;
                this.NotifyPropertyChanged("Tab3_IsEnable");
            }
        }

        private bool _Tab4_IsEnable = true;
        public bool Tab4_IsEnable
        {
            get { return _Tab4_IsEnable; }
            set
            {
                _Tab4_IsEnable = value;
                this.NotifyPropertyChanged("Tab4_IsEnable");
            }
        }

        private bool _Tab5_IsEnable = true;
        public bool Tab5_IsEnable
        {
            get { return _Tab5_IsEnable; }
            set
            {
                _Tab5_IsEnable = value;
                this.NotifyPropertyChanged("Tab5_IsEnable");
            }
        }

        private bool _Tab6_IsEnable = true;
        public bool Tab6_IsEnable
        {
            get { return _Tab6_IsEnable; }
            set
            {
                _Tab6_IsEnable = value;
                this.NotifyPropertyChanged("Tab6_IsEnable");
            }
        }

        #endregion

        #region Tab Enable Setting
        // 파일수정 잠금 해제     
        public Visibility Tab3_BtnEditFile_Visibility
        {
            // Unlike the other Tab button visibilities, this one is computed from the theme
            // setting and cannot be assigned.
            get { return (Common.Instance.UIThema.Tab_EditFileList ? Visibility.Visible : Visibility.Collapsed); }
        }

        /// <summary>
        /// These tab buttons start Collapsed. They change only through their setters, which nothing
        /// in this class calls.
        /// </summary>
        private Visibility _Tab4_BtnExport_Visibility = Visibility.Collapsed;
        public Visibility Tab4_BtnExport_Visibility
        {
            get { return _Tab4_BtnExport_Visibility; }
            set
            {
                _Tab4_BtnExport_Visibility = value;
                this.NotifyPropertyChanged("Tab4_BtnExport_Visibility");
            }
        }

        private Visibility _Tab5_BtnCollector_Visibility = Visibility.Collapsed;
        public Visibility Tab5_BtnCollector_Visibility
        {
            get { return _Tab5_BtnCollector_Visibility; }
            set
            {
                _Tab5_BtnCollector_Visibility = value;
                this.NotifyPropertyChanged("Tab5_BtnCollector_Visibility");
            }
        }

        private Visibility _Tab6_BtnDwonloadLink_Visibility = Visibility.Collapsed;
        public Visibility Tab6_BtnDwonloadLink_Visibility
        {
            get { return _Tab6_BtnDwonloadLink_Visibility; }
            set
            {
                _Tab6_BtnDwonloadLink_Visibility = value;
                this.NotifyPropertyChanged("Tab6_BtnDwonloadLink_Visibility");
            }
        }

        #endregion

        # region PopulMenu 관련
        /// <summary>
        /// 메인 윈도우 설정 버튼 숨기기
        /// </summary>
        public Visibility ShowConfigWindow_Visibility
        {
            get
            {
                // Collapsed when the theme hides the main configuration button.
                return (Common.Instance.UIThema.Menu_ShowMainConfigBtn ? Visibility.Visible : Visibility.Collapsed);
            }
        }


        /// <summary>
        /// The off-line drive menu entry starts Collapsed and changes only through its setter.
        /// </summary>
        private Visibility _ShowOffLineDriv_Visibility = Visibility.Collapsed;
        public Visibility ShowOffLineDriv_Visibility
        {
            get { return _ShowOffLineDriv_Visibility; }
            set
            {
                _ShowOffLineDriv_Visibility = value;
                this.NotifyPropertyChanged("ShowOffLineDriv_Visibility");
            }
        }

        /// <summary>
        /// The collected log menu entry starts Visible, unlike the other settable menu flags.
        /// </summary>
        private Visibility _ShowCollectedLogMenu_Visibility = Visibility.Visible;
        public Visibility ShowCollectedLogMenu_Visibility
        {
            get { return _ShowCollectedLogMenu_Visibility; }
            set
            {
                _ShowCollectedLogMenu_Visibility = value;
                this.NotifyPropertyChanged("ShowCollectedLogMenu_Visibility");
            }
        }

        /// <summary>
        /// Follows the theme's Menu_ShowLogout flag and cannot be set.
        /// </summary>
        public Visibility ShowLogoutMenu_Visibility { get { return (Common.Instance.UIThema.Menu_ShowLogout ? Visibility.Visible : Visibility.Collapsed); } }

        /// <summary>
        /// 히스토리 리스트 숨기기 
        /// </summary>
        public int MountListRowSpan
        {
            get
            {
                // Row span depends on the web policy's UseRecentFileList. With the recent-file
                // list on it returns 0, and with it off it returns 3.
                // ShowFileHistoryList_Visibility reads the same flag, so the span and the history
                // list switch together.
                if (Common.Instance.WebPolicy.UseRecentFileList)
                    return (0);
                else
                    return (3);
            }
        }

        /// <summary>
        /// 예전 다운로드 아이템 리스트 숨기기
        /// </summary>
        public Visibility ShowFileHistoryList_Visibility
        {
            get
            {
                // The history list shows only when the policy enables the recent-file list.
                // Otherwise it is Collapsed.
                if (Common.Instance.WebPolicy.UseRecentFileList)
                    return (Visibility.Visible);
                else
                    return (Visibility.Collapsed);
            }
        }


        #endregion

        #region Select Tab Button

        /// <summary>
        /// Each Selected_TabN method follows the same three steps: set all six enable flags, set
        /// all six list visibilities, then set the status bar. Setters do not compare old and new
        /// values, so every call raises twelve property notifications even if that tab was already
        /// active.
        /// </summary>
        public void Selected_Tab1()
        {
            // Disables the selector of the tab being shown and re-enables the other five, keeping
            // exactly one flag false.
            Tab1_IsEnable = false;
            Tab2_IsEnable = true;
            Tab3_IsEnable = true;
            Tab4_IsEnable = true;
            Tab5_IsEnable = true;
            Tab6_IsEnable = true;

            // Inactive lists are set to Hidden, not Collapsed, so they keep their layout space.
            Tab1_DriveList_Visibility = Visibility.Visible;
            Tab2_FolderFileList_Visibility = Visibility.Hidden;
            Tab3_EditLockList_Visibility = Visibility.Hidden;
            Tab4_ExportList_Visibility = Visibility.Hidden;
            Tab5_CollectorList_Visibility = Visibility.Hidden;
            Tab6_DwonloadLinkList_Visibility = Visibility.Hidden;

            // Common.Instance.StatusBarWindow must already exist when a tab is selected, or this
            // line throws a NullReferenceException.
            Common.Instance.StatusBarWindow._StatusViewModel.Status = StatusBarViewModel.StatusBar.TAB1_MOUNTLIST;
        }

        /// <summary>
        /// Shows the folder and file list and reports TAB2_FOLDERLIST to the status bar.
        /// </summary>
        public void Selected_Tab2()
        {
            Tab1_IsEnable = true;
            Tab2_IsEnable = false;
            Tab3_IsEnable = true;
            Tab4_IsEnable = true;
            Tab5_IsEnable = true;
            Tab6_IsEnable = true;

            Tab1_DriveList_Visibility = Visibility.Hidden;
            Tab2_FolderFileList_Visibility = Visibility.Visible;
            Tab3_EditLockList_Visibility = Visibility.Hidden;
            Tab4_ExportList_Visibility = Visibility.Hidden;
            Tab5_CollectorList_Visibility = Visibility.Hidden;
            Tab6_DwonloadLinkList_Visibility = Visibility.Hidden;

            Common.Instance.StatusBarWindow._StatusViewModel.Status = StatusBarViewModel.StatusBar.TAB2_FOLDERLIST;
        }

        /// <summary>
        /// Shows the edit lock list and reports TAB3_LOCKFILELIST.
        /// </summary>
        public void Selected_Tab3()
        {
            Tab1_IsEnable = true;
            Tab2_IsEnable = true;
            Tab3_IsEnable = false;
            Tab4_IsEnable = true;
            Tab5_IsEnable = true;
            Tab6_IsEnable = true;

            Tab1_DriveList_Visibility = Visibility.Hidden;
            Tab2_FolderFileList_Visibility = Visibility.Hidden;
            Tab3_EditLockList_Visibility = Visibility.Visible;
            Tab4_ExportList_Visibility = Visibility.Hidden;
            Tab5_CollectorList_Visibility = Visibility.Hidden;
            Tab6_DwonloadLinkList_Visibility = Visibility.Hidden;

            Common.Instance.StatusBarWindow._StatusViewModel.Status = StatusBarViewModel.StatusBar.TAB3_LOCKFILELIST;
        }

        /// <summary>
        /// Shows the export list and reports TAB4_EXPORTLIST.
        /// </summary>
        public void Selected_Tab4()
        {
            Tab1_IsEnable = true;
            Tab2_IsEnable = true;
            Tab3_IsEnable = true;
            Tab4_IsEnable = false;
            Tab5_IsEnable = true;
            Tab6_IsEnable = true;

            Tab1_DriveList_Visibility = Visibility.Hidden;
            Tab2_FolderFileList_Visibility = Visibility.Hidden;
            Tab3_EditLockList_Visibility = Visibility.Hidden;
            Tab4_ExportList_Visibility = Visibility.Visible;
            Tab5_CollectorList_Visibility = Visibility.Hidden;
            Tab6_DwonloadLinkList_Visibility = Visibility.Hidden;

            Common.Instance.StatusBarWindow._StatusViewModel.Status = StatusBarViewModel.StatusBar.TAB4_EXPORTLIST;
        }

        /// <summary>
        /// Shows the collector list and reports TAB5_COLLECTORLIST. From here on tab 6 is Hidden
        /// rather than its initial Collapsed.
        /// </summary>
        public void Selected_Tab5()
        {
            Tab1_IsEnable = true;
            Tab2_IsEnable = true;
            Tab3_IsEnable = true;
            Tab4_IsEnable = true;
            Tab5_IsEnable = false;
            Tab6_IsEnable = true;

            Tab1_DriveList_Visibility = Visibility.Hidden;
            Tab2_FolderFileList_Visibility = Visibility.Hidden;
            Tab3_EditLockList_Visibility = Visibility.Hidden;
            Tab4_ExportList_Visibility = Visibility.Hidden;
            Tab5_CollectorList_Visibility = Visibility.Visible;
            Tab6_DwonloadLinkList_Visibility = Visibility.Hidden;

            Common.Instance.StatusBarWindow._StatusViewModel.Status = StatusBarViewModel.StatusBar.TAB5_COLLECTORLIST;
        }

        /// <summary>
        /// Shows the download link list and reports TAB6_DWONLOADLINKLIST. Tab 5 becomes Hidden
        /// rather than its initial Collapsed.
        /// </summary>
        public void Selected_Tab6()
        {
            Tab1_IsEnable = true;
            Tab2_IsEnable = true;
            Tab3_IsEnable = true;
            Tab4_IsEnable = true;
            Tab5_IsEnable = true;
            Tab6_IsEnable = false;

            Tab1_DriveList_Visibility = Visibility.Hidden;
            Tab2_FolderFileList_Visibility = Visibility.Hidden;
            Tab3_EditLockList_Visibility = Visibility.Hidden;
            Tab4_ExportList_Visibility = Visibility.Hidden;
            Tab5_CollectorList_Visibility = Visibility.Hidden;
            Tab6_DwonloadLinkList_Visibility = Visibility.Visible;

            Common.Instance.StatusBarWindow._StatusViewModel.Status = StatusBarViewModel.StatusBar.TAB6_DWONLOADLINKLIST;
        }

        #endregion

    }
}
