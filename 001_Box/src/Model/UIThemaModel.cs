using Box.ViewModel;
using GartaNo.Util;
using System;
using System.IO;
using System.Xml;

namespace Box.Model
{
    public class UIThemaModel : ModelBase
    {
        #region UIThemaModel Property 설정

        /// <summary>
        /// The numbering matches the thema_color values read from Info.xml. "0", "1" and "2" select
        /// these members, and any other text falls back to THEMA_NAVY.
        /// </summary>
        public enum UI_Thema
        {
            THEMA_NAVY = 0,
            THEMA_GRAY = 1,
            THEMA_WHITE = 2,
        }

        //메인 타이틀 좌측 상단 텍스트 옆 아이콘
        public string MainTitleIcon { get; set; } = "..\\ImageAll\\Common\\BoxIcon_Image.png";

        //메인 화면 상단 특정로고
        public string MainLogoImage { get; set; } = "..\\ImageAll\\Common\\Box_Logo_Main.png";

        //메인 화면 하단 좌측 로고
        public string SubLogoImage { get; set; } = "..\\ImageAll\\Common\\Box_Logo.png";

        //현재 사용중인 사용색
        public UI_Thema Color { get; set; } = UI_Thema.THEMA_NAVY;

        public string CopyRight { get; set; } = "Copyright ⓒ eldadex Co.,Ltd. All rights reserved.";

        //로그인 창에서 "접속설정"버튼 표시 여부
        public bool ShowLoginConfigBtn { get; set; } = true;

        //LocalIP 자동로그인
        public bool Autologin_LocalIP { get; set; } = false;

        //nSafe 자동로그인
        public bool Autologin_nSafe { get; set; } = false;

        //Fingerprint 자동로그인
        public bool Autologin_Fingerprint { get; set; } = false;

        //AM 자동로그인
        public bool Autologin_AM { get; set; } = false;

        //SSO 자동로그인
        public bool Autologin_SSO { get; set; } = false;

        //AD 자동로그인
        public bool Autologin_AD { get; set; } = false;

        //로그아웃
        public bool Menu_ShowLogout { get; set; } = true;

        //우측상단 계급,소속 표시여부
        public bool Show_Rank { get; set; } = true;

        //게시판
        public bool Menu_ShowBulletinboard { get; set; } = false;

        //파일브라우저 검색영역
        public bool Menu_ShowSearch { get; set; } = true;

        //프로그램설정
        public bool Menu_ShowMainConfigBtn { get; set; } = true;

        //우측상단 "FILINGBOX" 로고
        public bool MainWindow_ShowLogo { get; set; } = true;

        //파일삭제이력
        public bool Tab_EditFileList { get; set; } = false;

        //수집기
        public bool Tab_CollectorList { get; set; } = false;

        /// <summary>
        /// Selected by type_machinename in the box section. Only the number 1 gives PC_NAME; every
        /// other integer gives WEB.
        /// </summary>
        public enum MachineNameType
        {
            WEB = 0,
            PC_NAME = 1,
        }

        public MachineNameType MNType { get; set; } = MachineNameType.WEB;

        //로그인창 하단에 공지문
        public string MainTitleComment { get; set; } = string.Empty;

        //보호공유폴더조회
        public bool Menu_SecretFolder { get; set; } = false;

        //프로젝트 폴더 조회
        public bool Menu_ProjectFolder { get; set; } = false;

        //PC종료 시 저장공간 미 마운트
        public bool UnMount_PrivateFolder { get; set; } = false;

        //PC종료 시 저장공간 내 열린 문서 존재 시 확인메시지 출력
        public bool CheckOpenDocuments { get; set; } = true;

        //파빙박스 오픈시 드라이브 통합 마운트 사용
        public bool WrapupDrivesMount { get; set; } = false;

        // 드라이브 통합 마운트 시 레이블에 출력될 이름 
        public string WrapupDrivesLabel { get; set; } = "FilingBox";

        //메인 화면 최소화 - 트레이에만 표시
        public bool HideWindow { get; set; } = false;

        //비밀번호 변경 기능
        public bool ResetPassword { get; set; } = false;

        //DRM제한정책
        /// <summary>
        /// false : 마운트 시 드라이브에 DRM제한정책 사용
        /// true : 마운트 시 드라이브에 DRM제한정책 사용 안함
        /// </summary>
        public bool Perceive_message { get; set; } = false;

        /// <summary>
        /// Stays 0 when timer_passnicslogin is absent or empty. Otherwise it is the element's text
        /// parsed with int.Parse, so "30" gives 30.
        /// </summary>
        public int Timer_PassNICSLogin { get; set; } = 0;

        //드라이브 마운트 방식
        public BridgeWrapperController.MEDIA_TYPE MountType { get; set; } = BridgeWrapperController.MEDIA_TYPE.TYPE_DISK;

        //예규파일 권한없는경로 오픈 알림창
        public bool LimitedSystemAreaNotice { get; set; } = false;

        /// <summary>
        /// Set from grpcollector under /info/service. It defaults to true, and a present element
        /// holding anything other than a case-insensitive "true" turns it off.
        /// </summary>
        public bool UseCollector { get; set; } = true;

        /// <summary>
        /// Follows the same rule as UseCollector, read from the ssoagent element.
        /// </summary>
        public bool UseSSOAgent { get; set; } = true;

        #endregion

        #region 생성자
        /// <summary>
        /// Loads the file settings during construction, so a new instance already reflects Info.xml
        /// and the skin folder without a separate load call.
        /// </summary>
        public UIThemaModel()
        {
            // A failure at any point stops loading but not construction. Properties set before the
            // failing element keep their file values and the rest keep their defaults. The skin
            // image checks at the end of GetConfigFileInfo are skipped as well.
            try
            {
                GetConfigFileInfo();
            }
            catch (Exception ex)
            {
                CyraVan.Info(@"info.xml 정책 설정 오류");
                CyraVan.Exception(ex.ToString());
            }
        }
        #endregion

        #region Xml 컨피그
        /// <summary>
        /// Writes what it reads into this model's properties and into
        /// Application.Current.Resources. It throws on malformed XML or unparsable numbers and
        /// leaves catching to its caller. Calling it again re-reads the file, because every present
        /// element overwrites its property.
        /// </summary>
        public void GetConfigFileInfo()
        {
            // AppDomain.CurrentDomain.BaseDirectory normally ends with a separator, so
            // "{0}Resources" names a Resources folder beside the executable. Info.xml and the skin
            // folder are both looked up inside it.
            string CurrentAppPath = string.Format(@"{0}Resources", AppDomain.CurrentDomain.BaseDirectory);
            string infoXmlPath = string.Format(@"{0}\Info.xml", CurrentAppPath);
            string skinFilePath = string.Format(@"{0}\skin", CurrentAppPath);
            FileInfo InfoFile = new FileInfo(infoXmlPath);
            // When Info.xml is absent, the whole XML part is skipped and only the skin image
            // checks below run, so every other setting keeps its default.
            if (InfoFile.Exists)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(infoXmlPath);
                // Each lookup below first tests the child with SelectSingleNode and then reads it
                // through the element indexer. Both return the first child element of that name,
                // so the value read is the one that was tested.
                XmlNode common = doc.SelectSingleNode(@"/info/common");

                {
                    //텍스트타이틀
                    XmlNode title = common.SelectSingleNode("title");
                    if (title != null)
                    {
                        // The title is stored under the resource key MainTitle rather than in a
                        // property, so views that look up that key show the configured text.
                        System.Windows.Application.Current.Resources["MainTitle"] = common["title"].InnerText;
                    }

                    //사용 색상
                    XmlNode thema_color = common.SelectSingleNode("thema_color");
                    if (thema_color != null)
                    {
                        string color = common["thema_color"].InnerText;
                        // The comparison is exact and untrimmed. "2" gives THEMA_WHITE, while " 2"
                        // or "white" falls through to THEMA_NAVY.
                        Color = (color.Equals("0") ? UI_Thema.THEMA_NAVY :
                            (color.Equals("1") ? UI_Thema.THEMA_GRAY :
                            (color.Equals("2") ? UI_Thema.THEMA_WHITE :
                            UI_Thema.THEMA_NAVY)));
                    }

                    //카피라이트
                    XmlNode copyright = common.SelectSingleNode("copyright");
                    if (copyright != null)
                    {
                        CopyRight = common["copyright"].InnerText;
                    }
                }


                // Holds the login, menu, tab, mount and window options. Each option is applied
                // only when its element exists.
                XmlNode box_config = doc.SelectSingleNode(@"/info/box");
                //페이지
                {
                    //LocalIP 자동로그인, default = 사용안함
                    XmlNode autoLogin_LocalIP = box_config.SelectSingleNode("autologin_localip");
                    if (autoLogin_LocalIP != null)
                    {
                        // Every flag in this section uses one rule: the upper-cased element text
                        // must equal "TRUE". So "true" and "True" enable the flag, while "1",
                        // "yes", " true" or an empty element disable it.
                        Autologin_LocalIP = (box_config["autologin_localip"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //nSafe 자동로그인, default = 사용안함
                    XmlNode autoLogin_nSafe = box_config.SelectSingleNode("autologin_nsafe");
                    if (autoLogin_nSafe != null)
                    {
                        Autologin_nSafe = (box_config["autologin_nsafe"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //Fingerprint 자동로그인, default = 사용안함
                    XmlNode autoLogin_Fingerprint = box_config.SelectSingleNode("fingerprint_authentication");
                    if (autoLogin_Fingerprint != null)
                    {
                        Autologin_Fingerprint = (box_config["fingerprint_authentication"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //AM 자동로그인, default = 사용안함
                    XmlNode autoLogin_AM = box_config.SelectSingleNode("autologin_am");
                    if (autoLogin_AM != null)
                    {
                        Autologin_AM = (box_config["autologin_am"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //SSO 자동로그인, default = 사용안함
                    XmlNode autoLogin_SSO = box_config.SelectSingleNode("autologin_sso");
                    if (autoLogin_SSO != null)
                    {
                        Autologin_SSO = (box_config["autologin_sso"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //AD 자동로그인, default = 사용안함
                    XmlNode autoLogin_AD = box_config.SelectSingleNode("autologin_ad");
                    if (autoLogin_AD != null)
                    {
                        Autologin_AD = (box_config["autologin_ad"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //로그인창 "접속설정"버튼 표시, default = 체크함
                    XmlNode login_configbtn = box_config.SelectSingleNode("menu_login_configbtn");
                    if (login_configbtn != null)
                    {
                        // A present element always overwrites the value, so an empty
                        // menu_login_configbtn hides the button even though the default is true.
                        ShowLoginConfigBtn = (box_config["menu_login_configbtn"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //메인화면 우측상단 FilingBox 이미지, default = 표시함
                    XmlNode MainLogo = box_config.SelectSingleNode("mainlogo_show");
                    if (MainLogo != null)
                    {
                        MainWindow_ShowLogo = (box_config["mainlogo_show"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //우-상단 로그아웃 표시, default = 표시함
                    XmlNode MainMenu_Notice = box_config.SelectSingleNode("menu_logout");
                    if (MainMenu_Notice != null)
                    {
                        Menu_ShowLogout = (box_config["menu_logout"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //우-상단 계급 표시, default = 표시함
                    XmlNode ShowRank = box_config.SelectSingleNode("show_rank");
                    if (ShowRank != null)
                    {
                        Show_Rank = (box_config["show_rank"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //우-상단 게시판 이미지 표시, default = 표시 안함
                    XmlNode MainMenu_Bulletinboard = box_config.SelectSingleNode("menu_bulletinboard");
                    if (MainMenu_Bulletinboard != null)
                    {
                        Menu_ShowBulletinboard = (box_config["menu_bulletinboard"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //파일브라우저 검색영역 표시, default = 표시함
                    XmlNode MainMenu_Search = box_config.SelectSingleNode("menu_search");
                    if (MainMenu_Search != null)
                    {
                        Menu_ShowSearch = (box_config["menu_search"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //우-상단 톱니바퀴버튼 표시, default = 표시함
                    XmlNode MainMenu_ConfigBtn = box_config.SelectSingleNode("menu_main_configbtn");
                    if (MainMenu_ConfigBtn != null)
                    {
                        Menu_ShowMainConfigBtn = (box_config["menu_main_configbtn"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //파일 삭제 이력, default = 표시하지 않음
                    XmlNode editfilelist = box_config.SelectSingleNode("tab_editfilelist");
                    if (editfilelist != null)
                    {
                        Tab_EditFileList = (box_config["tab_editfilelist"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //수집기, default = 표시하지 않음
                    XmlNode collectorlist= box_config.SelectSingleNode("tab_collectorlist");
                    if (collectorlist != null)
                    {
                        Tab_CollectorList = (box_config["tab_collectorlist"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //WEB의 머신 이름
                    XmlNode type_machine = box_config.SelectSingleNode("type_machinename");
                    if (type_machine != null)
                    {
                        // int.Parse throws on empty or non-numeric text, which ends loading
                        // through the constructor's catch. "1" gives PC_NAME, and "0" or "2" give
                        // WEB.
                        MNType = (int.Parse(box_config["type_machinename"].InnerText) == 1) ? MachineNameType.PC_NAME : MachineNameType.WEB;
                    }

                    //로그인창 하단 추가 메세지 설정
                    XmlNode message_comment = box_config.SelectSingleNode("menu_title_comment");
                    // The text is taken verbatim, including surrounding whitespace and an empty
                    // value.
                    if (message_comment != null)
                        MainTitleComment = box_config["menu_title_comment"].InnerText;

                    //보호 공유 폴더 조회, default=false
                    XmlNode secretfolder = box_config.SelectSingleNode("menu_secret_folder");
                    if (secretfolder != null)
                    {
                        Menu_SecretFolder = (box_config["menu_secret_folder"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //프로젝트 폴더 조회, default=false
                    XmlNode projectfolder = box_config.SelectSingleNode("menu_project_folder");
                    if (projectfolder != null)
                    {
                        Menu_ProjectFolder = (box_config["menu_project_folder"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //PC종료 시 저장공간 미 마운트, default=false
                    XmlNode unmountsecretfolder = box_config.SelectSingleNode("unmount_private_folder");
                    if (unmountsecretfolder != null)
                    {
                        UnMount_PrivateFolder = (box_config["unmount_private_folder"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //PC종료 시 열린 문서 조사, default=true
                    XmlNode checkopenfile = box_config.SelectSingleNode("check_opened_documents");
                    if (checkopenfile != null)
                    {
                        // The default is true, so only a present element whose text is not "true"
                        // turns this check off.
                        CheckOpenDocuments = (box_config["check_opened_documents"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //기본폴더 드라이브 통합 마운트 사용
                    XmlNode WMount = box_config.SelectSingleNode("wrapup_drives_mount");
                    if (WMount != null)
                    {
                        WrapupDrivesMount = (box_config["wrapup_drives_mount"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //통합 마운트 드라이브에 출력될 레이블 명
                    XmlNode WMountLabel = box_config.SelectSingleNode("wrapup_mount_label");
                    if (WMountLabel != null)
                    {
                        string _WMountLabel = box_config["wrapup_mount_label"].InnerText;
                        // An empty wrapup_mount_label keeps the built-in label instead of clearing
                        // it. Any other text, even spaces only, is used as it is.
                        WrapupDrivesLabel = string.IsNullOrEmpty(_WMountLabel) ? "FilingBox" : _WMountLabel;
                    }

                    //메인화면 창 최소화 옵션
                    XmlNode HideWin = box_config.SelectSingleNode("hide_window");
                    if (HideWin != null)
                    {
                        HideWindow = (box_config["hide_window"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //비밀번호 변경 기능
                    XmlNode ResetPwd = box_config.SelectSingleNode("reset_password");
                    if (ResetPwd != null)
                    {
                        ResetPassword = (box_config["reset_password"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    XmlNode timer_passilegallogin = box_config.SelectSingleNode("timer_passnicslogin");
                    if (timer_passilegallogin != null)
                    {
                        string _timerloging = box_config["timer_passnicslogin"].InnerText;
                        // Empty text gives 0 instead of reaching int.Parse. Whitespace-only text
                        // is not empty, so it is passed to int.Parse and throws.
                        Timer_PassNICSLogin = string.IsNullOrEmpty(_timerloging) ? 0 : int.Parse(box_config["timer_passnicslogin"].InnerText);
                    }

                    XmlNode MountType_ = box_config.SelectSingleNode("mount_mediatype");
                    if (MountType_ != null)
                    {
                        string _MountType = box_config["mount_mediatype"].InnerText;
                        // Maps "1" to "4" onto the four media types in that order. Any other
                        // string, including an empty one, sets MountType to TYPE_DISK, the same as
                        // the default.
                        switch (_MountType)
                        {
                            case "1":
                                MountType = BridgeWrapperController.MEDIA_TYPE.TYPE_DISK;
                                break;
                            case "2":
                                MountType = BridgeWrapperController.MEDIA_TYPE.TYPE_DISKPNP;
                                break;
                            case "3":
                                MountType = BridgeWrapperController.MEDIA_TYPE.TYPE_CDROM;
                                break;
                            case "4":
                                MountType = BridgeWrapperController.MEDIA_TYPE.TYPE_VIRTUALDISK;
                                break;
                            default:
                                MountType = BridgeWrapperController.MEDIA_TYPE.TYPE_DISK;
                                break;
                        }
                    }

                    //DRM 제한정책
                    XmlNode box_perceive = box_config.SelectSingleNode("perceive_message");
                    if (box_perceive != null)
                    {
                        Perceive_message = (box_config["perceive_message"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //예규파일 알림창, default = 표시안함
                    XmlNode limitedSystemAreaNotice = box_config.SelectSingleNode("limitedsystemarea_notice");
                    if (limitedSystemAreaNotice != null)
                    {
                        LimitedSystemAreaNotice = (box_config["limitedsystemarea_notice"].InnerText.ToUpper().Equals("TRUE"));
                    }
                }

                //서비스 등록 컨트롤
                XmlNode service_config = doc.SelectSingleNode(@"/info/service");
                {
                    //GRP 수집기, default = 사용함
                    XmlNode grp_collector = service_config.SelectSingleNode("grpcollector");
                    // Applies the same flag rule as the box section to the grpcollector element.
                    if (grp_collector != null)
                    {
                        UseCollector = (service_config["grpcollector"].InnerText.ToUpper().Equals("TRUE"));
                    }

                    //SSO Agent, default = 사용함
                    XmlNode sso_agent = service_config.SelectSingleNode("ssoagent");
                    if (sso_agent != null)
                    {
                        UseSSOAgent = (service_config["ssoagent"].InnerText.ToUpper().Equals("TRUE"));
                    }
                }

                //스트링 리소스 컨트롤
                XmlNode sringresources = doc.SelectSingleNode(@"/info/stringresources");
                // This section is optional. When it is absent, the department and department_head
                // resource keys are left as they are.
                if (sringresources != null)
                {
                    XmlNode department = sringresources.SelectSingleNode("department");
                    if (department != null)
                    {
                        // Written into the application resources so that text bound to these keys
                        // shows the configured wording.
                        System.Windows.Application.Current.Resources["department"] = sringresources["department"].InnerText.ToString();
                    }

                    XmlNode department_head = sringresources.SelectSingleNode("department_head");
                    if (department_head != null)
                    {
                        System.Windows.Application.Current.Resources["department_head"] = sringresources["department_head"].InnerText.ToString();
                    }
                }
            }


            //메인-타이틀 우측 아이콘
            string main1png = string.Format(@"{0}\main1.png", skinFilePath);
            string main2png = string.Format(@"{0}\main2.png", skinFilePath);
            string main3png = string.Format(@"{0}\main3.png", skinFilePath);

            // Skin images are checked whether or not Info.xml exists. main1.png becomes the title
            // icon, main2.png the main logo and main3.png the sub logo. Each file that exists
            // replaces the relative default with its full path, and a missing one keeps the
            // default.
            FileInfo main1file = new FileInfo(main1png);
            if (main1file.Exists)
            {
                MainTitleIcon = main1png;
            }

            FileInfo main2file = new FileInfo(main2png);
            if (main2file.Exists)
            {
                MainLogoImage = main2png;
            }

            FileInfo main3file = new FileInfo(main3png);
            if (main3file.Exists)
            {
                SubLogoImage = main3png;
            }

        }
        #endregion
    }
}
