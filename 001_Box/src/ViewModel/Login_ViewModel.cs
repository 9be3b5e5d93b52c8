/*
 * Runs the login window: it loads the login policy, may start a self-update, attempts automatic
 * login, and on success replaces this window with MainWindow. The constructor either opens the
 * settings dialog first (when no server address is stored) or goes straight to LoginView_Init.
 * Button and Enter-key commands go through LoginBtnClick, which stores the ID and password on
 * Common.Instance and then dispatches by Login_Type to DoLogin, OtpDoLogin or OffLineDriveLogin.
 * DoLogin uses the Input_IDPWLogin flag plus theme and policy flags to choose one LoginManagement
 * call, and runs that call on a worker thread. On failure it shows the server's XML reason; on
 * success it saves credentials and opens the main window.
 */
using System;
using System.Threading.Tasks;
using System.Xml;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Text;

using GartaNo.Util;

using Box.View;
using Box.ViewModel;
using Box.Model;
using Box.Ctrl;
using Box.defines;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Box.ViewModel
{
    public class Login_ViewModel : ModelBase
    {
        /// <summary>
        /// Used by DoLogin to turn the UserPW value read from the registry back into a usable
        /// password before the saved-password login. Its output is written into the caller's
        /// StringBuilder.
        /// </summary>
        [DllImport("NsfCrypto.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int NSf_AESDecWithBase64(String key, String data, StringBuilder result);

        /// <summary>
        /// Counterpart of the decode call: after a successful login with Autologin_nSafe on, its
        /// output is written to the UserPW registry value, which is what the decode call in DoLogin
        /// reads back on the next start.
        /// </summary>
        [DllImport("NsfCrypto.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int NSf_ESEncWithBase64(String key, String data, StringBuilder result);


        /// <summary>
        /// Fills the buffer with a user ID. DoLogin passes a capacity of 256 and takes the ID only
        /// when the return value is positive.
        /// </summary>
        [DllImport("AAMLibrary.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AAM_GetUserID(StringBuilder buffer, int b);

        #region 속성
        //LoginCtrl
        LoginManagement _LoginCtrl = new LoginManagement();
        /// <summary>
        /// Every server call made from this view model goes through this one instance: the policy
        /// fetch in LoginView_Init and each login variant in DoLogin.
        /// </summary>
        public LoginManagement LoginCtrl
        {
            get { return _LoginCtrl; }
        }

        //OtpLoginCtrl
        OTPCtrl _OtpLoginCtrl = new OTPCtrl();
        /// <summary>
        /// Holds the OTP session state (Rotp, Type, progress, Data, ErrorCode), which OtpDoLogin
        /// reads after each request or confirmation call.
        /// </summary>
        public OTPCtrl OtpLoginCtrl
        {
            get { return _OtpLoginCtrl; }
        }
        /// <summary>
        /// Selects the branch inside DoLogin. True means log in with the typed ID and
        /// Common.Instance.LoginPassword, which comes from the PasswordBox or from the OTP result.
        /// False means try the automatic methods. DoLogin resets it to false on failure.
        /// </summary>
        public bool Input_IDPWLogin { get; set; } = false;

        private LoginType _Login_type = LoginType.TYPE_NONE;
        public LoginType Login_Type
        {
            get
            {
                // Reading the type has a side effect: while it is TYPE_IDOTP, every read forces
                // the OTP toggle to checked and raises its change notification. Nothing here ever
                // sets the toggle back to false.
                if (_Login_type == LoginType.TYPE_IDOTP)
                    BtnOTP_IsChecked = true;

                return _Login_type;
            }
            set 
            { 
                _Login_type = value;
                // Only Login_Type is notified here. The OTP toggle follows on the next read of the
                // getter.
                OnPropertyChanged("Login_Type");
            }
        }
        //타이틀 이미지
        public string TitleImage
        {
            get
            {
                return Common.Instance.UIThema.MainLogoImage;
            }
        }

        //타이틀 배경 이미지
        public Model.UIThemaModel.UI_Thema BackGroundColor
        {
            get
            {
                // This property and TitleBarBackGroundColor return the same theme colour. None of
                // these theme pass-throughs raise change notifications.
                return Common.Instance.UIThema.Color;
            }
        }
        //타이틀 바 색상
        public Model.UIThemaModel.UI_Thema TitleBarBackGroundColor
        {
            get
            {
                return Common.Instance.UIThema.Color;
            }
        }


        public bool ShowConfigBtn
        {
            get
            {
                // Visibility of the settings button comes from the theme. Whether it is enabled is
                // handled separately by IsEnableConfigBtn, which ShowAniLoading toggles.
                return Common.Instance.UIThema.ShowLoginConfigBtn;
            }
        }

        //BUTTON EDIT 활성화 비활성화
        bool _IsEnableConfigBtn = true;
        public bool IsEnableConfigBtn
        {
            get { return _IsEnableConfigBtn; }
            set { _IsEnableConfigBtn = value; OnPropertyChanged("IsEnableConfigBtn"); }
        }

        bool _TryLogin = false;
        /// <summary>
        /// True while an OTP login is running. It is cleared at the end of OtpDoLogin and by the
        /// cancel command.
        /// </summary>
        public bool TryLogin
        {
            get { return _TryLogin; }
            set { _TryLogin = value; OnPropertyChanged("TryLogin"); }
        }

        //ID
        string _Input_ID = string.Empty;
        public string Input_ID
        {
            get { return _Input_ID; }
            set { _Input_ID = value; OnPropertyChanged("Input_ID"); }
        }

        //비밀번호 체크박스
        bool _BtnPW_IsChecked = false;
        public bool BtnPW_IsChecked
        {
            get { return _BtnPW_IsChecked; }
            set
            {
                _BtnPW_IsChecked = value;
                OnPropertyChanged("BtnPW_IsChecked");
            }
        }

        //OTP 버튼 체크박스
        bool _BtnOTP_IsChecked = false;
        public bool BtnOTP_IsChecked
        {
            get { return _BtnOTP_IsChecked; }
            set
            {
                _BtnOTP_IsChecked = value; OnPropertyChanged("BtnOTP_IsChecked");
            }
        }

        //아이디 저장 체크박스
        bool _SaveID_IsChecked = false;
        public bool SaveID_IsChecked
        {
            get { return _SaveID_IsChecked; }
            set { _SaveID_IsChecked = value; OnPropertyChanged("SaveID_IsChecked"); }
        }

        //카피라이트
        public string CopyRight
        {
            get
            {
                return Common.Instance.UIThema.CopyRight;
            }
        }

        //OTP 번호
        string _OtpNumber = string.Empty;
        public string OtpNumber
        {
            get { return _OtpNumber; }
            set
            {
                // Formats the OTP for display as two groups of three characters. For example,
                // "123456" becomes "123 456", and "12345678" also becomes "123 456" because
                // characters past the sixth are dropped. A value shorter than six characters makes
                // Substring throw; the exception is logged and the raw value is kept, so "12345"
                // stays "12345". Null or empty is stored unchanged.
                string number = value;
                try
                {
                    if(!string.IsNullOrEmpty(number))
                    {
                        string firstLetters = number.Substring(0, 3);
                        string secondLetters = number.Substring(3, 3);
                        number = string.Format("{0} {1}", firstLetters, secondLetters);
                    }
                }
                catch(Exception err)
                {
                    CyraVan.Exception(err.ToString());
                }

                _OtpNumber = number;
                OnPropertyChanged("OtpNumber");
            }
        }

        //OTP 만료시간 프로그래스바
        double _ProgressOtp = 0;
        /// <summary>
        /// Set to 180 when an OTP is issued, then copied from OTPCtrl.progress on every pass of the
        /// confirmation loop, and reset to 0 when the flow ends.
        /// </summary>
        public double ProgressOtp
        {
            get { return _ProgressOtp; }
            set
            {
                _ProgressOtp = value;
                OnPropertyChanged("ProgressOtp");
            }
        }
        #endregion
        
        public ICommand ConfigWinCommand
        {
            // Each command getter builds a new CommandBase on every read. The login-related
            // commands expect the bound PasswordBox as their parameter.
            get { return new CommandBase(CallConfigWindow); }
        }
        public ICommand CloseCommand
        {
            get { return new CommandBase(CloseWindow); }
        }
        public ICommand PWCheckCommand
        {
            get { return new CommandBase(IDPW_LoginTypeSeleted); }
        }
        public ICommand OTPCheckCommand
        {
            get { return new CommandBase(IDOPT_LoginTypeSeleted); }
        }
        public ICommand IDBtnCommand
        {
            get { return new CommandBase(IDBtnEnterKey); }
        }
        public ICommand OKBtnCommand
        {
            get { return new CommandBase(LoginBtnClick); }
        }
        public ICommand CancelBtnCommand
        {
            get { return new CommandBase(LoginCancelBtnClick); }
        }
        public Login_ViewModel()
        {
            // Starts false so that any automatic login fired by LoginView_Init takes the automatic
            // branch of DoLogin.
            Input_IDPWLogin = false;

            //자동로그인 환경설정 확인
            if (string.IsNullOrEmpty(Common.Instance.RegConfig.WebServerIP))
                CallConfigWindow();
            else
            {
                LoginView_Init();
            }
        }
        private void CallConfigWindow(object obj=null)
        {
            InformationView win = new InformationView();
            // A null argument (the constructor's call) centres the dialog on screen. Otherwise obj
            // is used as the owner; an argument that is not a Window gives a null owner.
            if (obj == null)
            {
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                win.Owner = obj as Window;
            }
            win.ShowDialog();

            // Accepting the dialog reruns the whole initialisation (saved ID, policy fetch,
            // auto-login) with the new settings.
            if (win.DialogResult == true)
            {
                LoginView_Init();
            }
        }
        private void CloseWindow(object obj)
        {
            // The Save ID choice is written to the registry before the window closes and the
            // application shuts down.
            SaveUserID();
            Common.Login_Window.Close();
            Common.Instance.Shutdown();
        }

        private void IDPW_LoginTypeSeleted(object obj)
        {
            Login_Type = LoginType.TYPE_IDOTP_PW;
        }

        private void IDOPT_LoginTypeSeleted(object obj)
        {
            Login_Type = LoginType.TYPE_IDOTP;
        }

        private void IDBtnEnterKey(object obj)
        {
            // Handles Enter in the ID field. In OTP-only mode the password box is not looked at.
            // In every other mode obj must be the PasswordBox.
            PasswordBox passwordBox = obj as PasswordBox;

            //OPT만 활성화 되었을 경우 패스워드 체크 안하고 로그인 실행.
            if (Login_Type == LoginType.TYPE_IDOTP)
            {
                LoginBtnClick(obj);
                return;
            }

            // A blank or whitespace-only password moves focus to the password field instead of
            // attempting a login.
            if (string.IsNullOrEmpty(passwordBox.Password)
                || string.IsNullOrWhiteSpace(passwordBox.Password))
            {
                //password포커스
                ((LoginWindow)Common.Login_Window).Passwordbox_Focus();
                return;
            }
            else
            {
                LoginBtnClick(obj);
            }
        }

        private void LoginBtnClick(object obj)
        {
            // IDText_Text runs on the window before Input_ID is validated.
            PasswordBox passwordBox = obj as PasswordBox;
            ((LoginWindow)Common.Login_Window).IDText_Text();

            //입력된 아이디가 빈칸일 경우 리턴
            if (string.IsNullOrWhiteSpace(Input_ID) || string.IsNullOrEmpty(Input_ID))
            {
                //ID를 입력해주세요.
                Common.Instance.ShowMessageBox(Common.Instance.GetString("InputID"), null, Message_ViewModel.ButtonType.TYPE_OK);
                return;
            }

            //입력된 문자열을 인스턴스에 등록.
            Common.Instance.LoginID = Input_ID;

            if (Login_Type == LoginType.TYPE_IDPW
                || Login_Type == LoginType.TYPE_IDOTP_PW
                || Login_Type == LoginType.TYPE_OFFLINEDRIVE)
            {
                // Only emptiness is checked here. A whitespace-only password passes this check,
                // unlike the Enter-key path.
                if (string.IsNullOrEmpty(passwordBox.Password.ToString()))
                {
                    //비밀번호를 입력해주세요.
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("InputPassword"), null, Message_ViewModel.ButtonType.TYPE_OK);
                    return;
                }
                Common.Instance.LoginPassword = passwordBox.Password.ToString();

                // Offline-drive login does not touch Input_IDPWLogin and never reaches DoLogin.
                if (Login_Type == LoginType.TYPE_OFFLINEDRIVE)
                    OffLineDriveLogin();
                else
                {
                    // Input_IDPWLogin must be set before DoLogin so that it calls IDPW_Login with
                    // the password just stored, instead of trying the automatic methods.
                    Input_IDPWLogin = true;
                    DoLogin(obj);
                }
            }

            // A separate if rather than else; because the types are distinct values, at most one
            // of the two branches runs.
            if (Login_Type == LoginType.TYPE_IDOTP)
            {
                OtpDoLogin();
            }
            
        }

        private void LoginCancelBtnClick(object obj)
        {
            //Otp 타이머 스탑
            OtpLoginCtrl.Timer_Stop();
            OtpLoginCtrl.Otp_Cancel();
            OtpNumber = string.Empty;
            ProgressOtp = 0;
            TryLogin = false;
        }
        
        public async void LoginView_Init()
        {
            //아이디 저장을 체크했다면 ID를 입력해준다.
            string userid = Common.Instance.RegConfig.UserID;
            // The saved ID is restored only when the Save ID flag is set and an ID is stored.
            // Clearing the flag leaves the stored ID in place but stops it from being shown.
            if(Common.Instance.RegConfig.SaveID && !string.IsNullOrEmpty(userid))
            {
                Input_ID = userid;
                SaveID_IsChecked = true;
            }

            //로그인 타입 정보 획득하기-------------------------
            ShowAniLoading(true);
            bool connected = false;
            // Both the policy fetch and the update check run off the UI thread while the loading
            // animation is shown. The update check runs only when the policy was fetched and
            // neither SkipUpdate nor IsLogout is set. If an update is accepted, the process shuts
            // down inside FileUpdate.
            await Task.Run(() =>
            {
                connected = LoginCtrl.GetLoginTypeInfo();
                if (connected && !Common.Instance.SkipUpdate && !Common.Instance.IsLogout)
                    FileUpdate();
            });

            ShowAniLoading(false);
            if (connected)
            {
                // The server policy decides the login type, which in turn decides which fields
                // LoginBtnClick requires.
                Login_Type = Common.Instance.WebPolicy.LoginType;
                // After a logout no automatic login is attempted, so the user returns to a plain
                // login form.
                if (!Common.Instance.IsLogout)
                {
                    //자동로그인 조건 있을 시 로그인 함수 실행.------------------
                    if (Common.Instance.UIThema.Autologin_SSO
                        || Common.Instance.UIThema.Autologin_LocalIP
                        || Common.Instance.WebPolicy.SolbeTraLogin
                        || Common.Instance.UIThema.Autologin_nSafe
                        || Common.Instance.UIThema.Autologin_AD
                        || Common.Instance.bCmdLine_SSOLogin
                        || Common.Instance.UIThema.Autologin_AM
                        || Common.Instance.bNCSSOLogin
                        || Common.Instance.EzmaruLogin
                        || Common.Instance.bCALNORO_TemporaryUse)
                    {
                        // Passing null means there is no PasswordBox to clear. Input_IDPWLogin is
                        // still false at this point, so DoLogin picks among the automatic methods.
                        DoLogin(null);
                    }
                }
            }
            else
            {
                //로그인 정책 정보를 획득하지 못했을 시 이벤트
                Login_Type = LoginType.TYPE_NONE;

                //ID/PW 로그인을 할 수 없습니다.<br>ID/PW 정책을 획득하지 못했습니다.
                Common.Instance.ShowMessageBox(Common.Instance.GetString("GetLoginType_Error"), null, Message_ViewModel.ButtonType.TYPE_OK);
            }

            // Focus is moved in both outcomes, including when DoLogin has just been started.
            // DoLogin is not awaited here.
            Common.RunUI(() =>
            {
                //ID Textbox Focus
                ((LoginWindow)Common.Login_Window).IDTextbox_Focus();
            });
        }
        
        private void SaveUserID()
        {
            //아이디 저장을 체크되어있다면 유저 ID 를 레지스트리에 저장해준다.
            if(SaveID_IsChecked && !string.IsNullOrEmpty(Input_ID))
            {
                // Writes go to RegConfig, which DoLogin and LoginView_Init treat as the persisted
                // registry configuration.
                Common.Instance.RegConfig.SaveID = true;
                Common.Instance.RegConfig.UserID = Input_ID;
            }
            else
            {
                // An unchecked box or an empty ID clears only the flag; the previously stored
                // UserID is left as it was.
                Common.Instance.RegConfig.SaveID = false;
            }
        }

        public bool FileUpdate()
        {
            bool ret = false;
            try
            {
                //서버 최신 버전 정보 획득
                UpdateModel updateInfo = new UpdateModel();
                // Only when the server reports a newer file is the user asked. Declining continues
                // into the normal login flow.
                if (updateInfo.HttpUpdateFileCheck())
                {
                    //업데이트 파일을 발견했습니다. 업데이트하시겠습니까?
                    if (Common.Instance.ShowMessageBox(Common.Instance.GetString("CheckUpdateprogram"), Common.Login_Window, Message_ViewModel.ButtonType.TYPE_YESNO) == true)
                    {
                        //업데이트 프로그램을 실행한다.
                        string arg = string.Empty;
                        // Builds the updater's arguments from the server address plus at most one
                        // marker, checked in order: NC SSO, then temporary use, then the Ezmaru
                        // argument. For example, server "srv" with bNCSSOLogin and LoginID "user1"
                        // gives "srv CALNORO_SSO:user1"; with no flag set the argument is just
                        // "srv".
                        if (Common.Instance.bNCSSOLogin)
                            arg = string.Format("{0} CALNORO_SSO:{1}", Common.Instance.RegConfig.WebServerIP, Common.Instance.LoginID);
                        else if (Common.Instance.bCALNORO_TemporaryUse)
                            arg = string.Format("{0} CALNORO_TEMPORARYUSE:{1}", Common.Instance.RegConfig.WebServerIP, Common.Instance.LoginID);
                        else if (Common.Instance.EzmaruLogin)
                            arg = string.Format("{0} {1}", Common.Instance.RegConfig.WebServerIP, Common.Instance.EzmaruArg);
                        else
                            arg = Common.Instance.RegConfig.WebServerIP;

                        System.Diagnostics.Process pro = new System.Diagnostics.Process();
                        pro.StartInfo.FileName = "FBUpdate.exe";
                        pro.StartInfo.Arguments = arg;
                        pro.StartInfo.WorkingDirectory = Common.Instance.StartUpPath;
                        pro.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                        // The updater is started from StartUpPath, and this process then shuts
                        // down so the updater can proceed.
                        pro.Start();

                        CyraVan.Info("Exit the program.");
                        Common.Instance.Shutdown();
                    }
                }
            }
            catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
                ret = false;
            }
            return ret;
        }
        //OTP 로그인
        public async void OtpDoLogin()
        {
            // TryLogin is raised before the worker starts, so the OTP display shows for the whole
            // flow.
            TryLogin = true;
            bool authentication = false;
            await Task.Run(() =>
            {
                // A successful request shows the issued code, sets the progress to 180 and starts
                // the timer. The loop then calls OTP_Confirmation until one of three things
                // happens: Type becomes "OTP" (success), Type becomes "STOP" or "ERROR", or the
                // call returns false. The last two stop the timer and cancel the session.
                if (OtpLoginCtrl.OTP_Request())
                {
                    OtpNumber = OtpLoginCtrl.Rotp;
                    ProgressOtp = 180;
                    OtpLoginCtrl.Timer_Start();
                    while (!authentication)
                    {
                        bool ret = OtpLoginCtrl.OTP_Confirmation();

                        //Otp가 인증되면 서버로부터 Otp 값을 얻어온다.
                        if (OtpLoginCtrl.Type.Equals("OTP"))
                        {
                            authentication = true;
                            break;
                        }
                        
                        //Timer Stop이 되었거나, 에러가 나왔다면 타이머 종료.
                        if (OtpLoginCtrl.Type.Equals("STOP") || OtpLoginCtrl.Type.Equals("ERROR") || !ret)
                        {
                            OtpLoginCtrl.Timer_Stop();
                            OtpLoginCtrl.Otp_Cancel();
                            break;
                        }

                        // Each pass copies the timer's remaining progress, so the bar counts down
                        // from 180.
                        ProgressOtp = OtpLoginCtrl.progress;
                    }
                }
                else
                {
                    //인증대기 중이라면 경고창
                    if (OtpLoginCtrl.ErrorCode.Equals("202.5"))
                        Common.Instance.ShowMessageBox(Common.Instance.GetString("OTP_WaitApprove1"), null, Message_ViewModel.ButtonType.TYPE_OK);
                }
            });

            //authentication - OTP 인증 값
            if (authentication)
            {
                // On success the server-supplied Data becomes the password, and Input_IDPWLogin is
                // set so that DoLogin calls IDPW_Login with the current Login_Type (TYPE_IDOTP).
                Input_IDPWLogin = true;
                Common.Instance.LoginPassword = OtpLoginCtrl.Data;
                //Otp로그인------
                DoLogin(null);
            }
            else
            {
                // Only an ERROR result shows the timeout message. A STOP, as caused by the cancel
                // command, ends silently.
                if(OtpLoginCtrl.Type.Equals("ERROR"))
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("OTP_timeout"), null, Message_ViewModel.ButtonType.TYPE_OK);
            }
            // The reset runs after every outcome, so the OTP display is cleared even on success
            // before DoLogin finishes.
            OtpNumber = string.Empty;
            ProgressOtp = 0;
            TryLogin = false;
        }

        //ID/PW 로그인
        public async void DoLogin(object obj)
        {
            // SaveUserID runs before any attempt, so the Save ID choice is persisted whether or
            // not the login succeeds.
            ShowAniLoading(true);

            //아이디를 저장한다.
            SaveUserID();

            bool SuccessLogin = false;
            string WebResponce = string.Empty;

            //일회성 로그인 일 경우 입력된 아이디를 출력한다.
            if(Common.Instance.bCALNORO_TemporaryUse)
            {
                Input_ID = Common.Instance.LoginID;
                if (Common.Instance.UIThema.HideWindow)
                    Common.Login_Window.Visibility = Visibility.Visible;
                return;
            }

            //ID/PW 입력을 통해 로그인 했다면.-----
            //SSO로그인-------------------------
            //LocalIP로그인---------------------
            //저장 비밀번호, nSafe로그인----------------

            //ezMaruAgent 실행으로 로그인 했다면----------
            await Task.Run(() =>
            {
                // Branch precedence: typed credentials first. Then SSO, local IP, saved password
                // (policy or nSafe), the password-less group (command-line SSO, AM, NC SSO, AD,
                // fingerprint) and finally Ezmaru. Only the first matching branch runs, and if
                // none matches SuccessLogin stays false.
                if (Input_IDPWLogin)
                {
                    CyraVan.Info("ID/PW 로그인");
                    CyraVan.Debug(string.Format("로그인 : ID [{0}] ",
                                                Common.Instance.LoginID));
                    SuccessLogin = LoginCtrl.IDPW_Login(Login_Type, out WebResponce);
                }
                else
                {
                    if (Common.Instance.UIThema.Autologin_SSO)
                    {
                        CyraVan.Info("SSOAgent 로그인");
                        SuccessLogin = LoginCtrl.SSO_Login(out WebResponce);
                    }
                    else if (Common.Instance.UIThema.Autologin_LocalIP)
                    {
                        CyraVan.Info("Local IP 로그인");
                        CyraVan.Debug(string.Format("로그인 : ID [{0}] / IP {1}",
                                                    Common.Instance.LoginID,
                                                    Common.Instance.LocalIP));
                        SuccessLogin = LoginCtrl.OBVIZO_Login(out WebResponce);
                    }
                    else if (Common.Instance.WebPolicy.SolbeTraLogin || Common.Instance.UIThema.Autologin_nSafe)
                    {
                        // The saved-password path ignores the ID on screen: both ID and password
                        // are replaced from the registry, and the ID is shown back in the field.
                        Common.Instance.LoginID = Common.Instance.RegConfig.UserID;
                        Input_ID = Common.Instance.LoginID;
                        Common.Instance.LoginPassword = Common.Instance.RegConfig.SaveLoginPW;

                        if (true == Common.Instance.UIThema.Autologin_nSafe)
                        {
                            // Only a non-empty stored password is decoded, and the decoded text
                            // replaces LoginPassword.
                            if(!string.IsNullOrEmpty(Common.Instance.LoginPassword))
                            {
                                //nsf 암호 해쉬 디코딩
                                StringBuilder buffer = new StringBuilder(256);
                                int success = NSf_AESDecWithBase64("<NSF_AES_KEY>", Common.Instance.LoginPassword, buffer);

                                Common.Instance.LoginPassword = buffer.ToString();
                            }
                        }
                        CyraVan.Info("Save password 로그인");
                        CyraVan.Debug(string.Format("로그인 : ID [{0}]",
                            Common.Instance.LoginID));
                        SuccessLogin = LoginCtrl.SavePWAuto_Login(out WebResponce);
                    }
                    //CmdLine_Login
                    //XMNet
                    //SSO
                    else if (Common.Instance.bCmdLine_SSOLogin || Common.Instance.UIThema.Autologin_AM || Common.Instance.bNCSSOLogin ||
                        Common.Instance.UIThema.Autologin_AD || Common.Instance.UIThema.Autologin_Fingerprint)
                    {
                        //XMNET 아이디 획득로그인
                        if (Common.Instance.UIThema.Autologin_AM)
                        {
                            StringBuilder szLoginID = new StringBuilder(256);
                            int lRet = AAM_GetUserID(szLoginID, 256);
                            // The ID is replaced only on a positive return. Otherwise LoginID
                            // keeps whatever was set earlier, such as the typed or restored ID.
                            if (0 < lRet)
                            {
                                Common.Instance.LoginID = szLoginID.ToString();
                                Input_ID = Common.Instance.LoginID;
                            }
                        }
                        //AD 로그인
                        if (Common.Instance.UIThema.Autologin_AD)
                        {
                            string strComputerDomain = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
                            string strNetwrokDomain = System.Security.Principal.WindowsIdentity.GetCurrent().Name.Split('\\')[0];
                            string strTempLoginId = System.Security.Principal.WindowsIdentity.GetCurrent().Name.Split('\\')[1];
                            CyraVan.Debug(string.Format("도메인 [{0}] / [{1}]",
                                strComputerDomain, strNetwrokDomain));
                            if (strComputerDomain.Split('.')[0].Equals(strNetwrokDomain))
                            {
                                Common.Instance.LoginID = strTempLoginId;
                                Input_ID = Common.Instance.LoginID;
                            }
                        }

                        CyraVan.Info("Except password 로그인");
                        CyraVan.Debug(string.Format("로그인 : ID [{0}]",
                                                Common.Instance.LoginID));
                        SuccessLogin = LoginCtrl.Login_except_password(out WebResponce);
                    }
                    // ------- ezMaruAgent 실행으로 로그인 했다면----------
                    else if (Common.Instance.EzmaruLogin)
                    {
                        string key = string.Empty;
                        string regKey = string.Empty;
                        string tvEtciert = string.Empty;

                        // EzmaruArg is expected to be "/data:" followed by Base64 of UTF-8 JSON
                        // holding "key" and "path". The first six characters are dropped by length
                        // alone, without checking that they are the prefix.
                        string dataPrefix = "/data:";
                        string strArg = Common.Instance.EzmaruArg.Substring(dataPrefix.Length, Common.Instance.EzmaruArg.Length - dataPrefix.Length);
                        byte[] byTemp = System.Convert.FromBase64String(strArg);
                        string byTempString = UTF8Encoding.UTF8.GetString(byTemp);

                        JObject root = JObject.Parse(byTempString.ToString());
                        key = root["key"].ToString();
                        regKey = root["path"].ToString();
                        // The registry value named by "path" is read only when both fields are
                        // non-empty. That value is decrypted with "key" passed as both the second
                        // and third argument, and the "group" field of the resulting JSON becomes
                        // the login ID.
                        if (!string.IsNullOrEmpty(regKey) && !string.IsNullOrEmpty(key))
                            tvEtciert = Common.RegCtrl.Reg_KeyReadValue(regKey, "");

                        //ezMaruAgent 실행 로그인 인자값 처리
                        if (!string.IsNullOrEmpty(tvEtciert))
                        {
                            string strTvEtcCert = GartaNo.Util.AES.AESDecrypt256(tvEtciert, key, key);
                            JObject prase = JObject.Parse(strTvEtcCert);
                            Common.Instance.LoginID = prase["group"].ToString();
                            
                            SuccessLogin = LoginCtrl.Login_except_password(out WebResponce);
                        }
                        else
                        {
                            // Without a registry value the Ezmaru flags are cleared and
                            // SuccessLogin stays false, so the generic failure message follows.
                            Common.Instance.EzmaruLogin = false;
                            Common.Instance.EzmaruArg = string.Empty;
                        }

                        CyraVan.Trace2(string.Format("reg[{0}] Id:[{1}]",
                                regKey, Common.Instance.LoginID));
                    }
                }
            });

            // A hidden login window is made visible after the attempt, whatever its result.
            if (Common.Instance.UIThema.HideWindow)
                Common.Login_Window.Visibility = Visibility.Visible;

            //로그인 실패시
            if (!SuccessLogin)
            {
                // Resetting the flag means the next DoLogin call started from outside
                // LoginBtnClick will use the automatic branches.
                Input_IDPWLogin = false;
                if (string.IsNullOrEmpty(WebResponce))
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("Fail_Login"), Common.Login_Window, Message_ViewModel.ButtonType.TYPE_OK);
                else
                {
                    XmlDocument doc = new XmlDocument();
                    // Setting XmlResolver to null means no external resources are fetched while
                    // the response is parsed. The response must contain an /AUTH element with CODE
                    // and DESC children.
                    doc.XmlResolver = null;
                    doc.Load(new StringReader(WebResponce));
                    XmlNode node = doc.SelectSingleNode("/AUTH");

                    int ErrorCode = int.Parse(node["CODE"].InnerText);
                    string FailMsg = node["DESC"].InnerText;
                    CyraVan.Warrning(string.Format("Login faile code[{0}] - [{1}]", ErrorCode, FailMsg));

                    if (string.IsNullOrEmpty(FailMsg))
                    {
                        Common.Instance.ShowMessageBox(Common.Instance.GetString("Fail_Login"), Common.Login_Window, Message_ViewModel.ButtonType.TYPE_OK);
                    }
                    else
                    {
                        //패스워드 만료
                        if (9 == ErrorCode)
                        {
                            //"비밀번호가 만료되어 로그인할 수 없습니다.<br>(108)비밀번호 변경 안내 화면으로 이동합니다."
                            Common.Instance.ShowMessageBox(Common.Instance.GetString("Password_Expired"), Common.Login_Window, Message_ViewModel.ButtonType.TYPE_OK);
                            //패스워드 변경
                            Common.Instance.WebPolicy.ResetPW = true;
                            InformationView win = new InformationView();
                            win.Owner = Common.Login_Window;
                            win.SelectedTab = 2;

                            win.ShowDialog();
                            if (obj != null)
                            {
                                PasswordBox passwordBox = obj as PasswordBox;
                                passwordBox.Password = "";
                            }
                            Common.Instance.WebPolicy.ResetPW = false;
                            ShowAniLoading(false);
                            return;
                        }
                        
                        // The server sends line breaks as the literal two characters backslash and
                        // n; these are shown as spaces. For example, "Locked\nCall admin" becomes
                        // "Locked Call admin".
                        FailMsg = FailMsg.Replace("\\n", " ");
                        Common.Instance.ShowMessageBox(FailMsg, Common.Login_Window, Message_ViewModel.ButtonType.TYPE_OK);
                    }
                }
            }
            else
            {
                //Tray아이콘 제거
                Common.Instance.RemoveTrayIcon();

                // The ID is written to the registry on every success, even with Save ID unchecked.
                // The SaveID flag alone decides whether LoginView_Init shows it on the next start.
                Common.Instance.RegConfig.UserID = Common.Instance.LoginID;


                //패스워드변경 요청-------------------------------
                if (Common.Instance.WebPolicy.ResetPW && Common.Instance.UIThema.ResetPassword)
                {
                    //메시지: (110)비밀번호 변경을 수행해 주시기 바랍니다. 확인을 클릭하면 비밀번호 변경 화면으로 이동합니다.
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("PW_change_request"), Common.Login_Window, Message_ViewModel.ButtonType.TYPE_OK);
                    InformationView win = new InformationView();
                    win.Owner = Common.Login_Window;
                    win.SelectedTab = 2;

                    win.ShowDialog();
                    if (obj != null)
                    {
                        PasswordBox passwordBox = obj as PasswordBox;
                        passwordBox.Password = "";
                    }
                    Common.Instance.WebPolicy.ResetPW = false;
                    ShowAniLoading(false);
                    return;
                }

                await Task.Run(() =>
                {
                    try
                    {
                        //패스워드 저장
                        if(Common.Instance.WebPolicy.SolbeTraLogin)
                            Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "UserPW", Common.Instance.LoginPassword);

                        if (true == Common.Instance.UIThema.Autologin_nSafe)
                        {
                            //nsf 암호에 넣을 값 AES256 해ASH 인코딩
                            StringBuilder buffer = new StringBuilder(256);
                            int success = NSf_ESEncWithBase64("<NSF_AES_KEY>", Common.Instance.LoginPassword, buffer);


                            Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "UserPW", buffer.ToString());
                        }

                    }
                    catch (Exception err)
                    {
                        CyraVan.Exception(err.ToString());
                    }

                });

                try
                {
                    CyraVan.Trace2("Enter");
                    // The main window takes the login window's top-left position. Width and height
                    // are taken from the registry only when present, and a non-numeric value
                    // throws, leading to the error message and shutdown below.
                    MainWindow mainWindow = new MainWindow();
                    Common.Main_Window = mainWindow;

                    Common.Main_Window.Top = Common.Login_Window.Top;
                    Common.Main_Window.Left = Common.Login_Window.Left;


                    //--메인 프레임 창 설정.
                    string sAppWidth = Common.Instance.RegConfig.AppWidth;
                    string sAppHeight = Common.Instance.RegConfig.AppHeight;

                    //창 설정사이즈로 창 오픈
                    if (!string.IsNullOrEmpty(sAppWidth))
                        (Common.Main_Window as MainWindow).Width = Convert.ToDouble(sAppWidth);
                    if (!string.IsNullOrEmpty(sAppHeight))
                        (Common.Main_Window as MainWindow).Height = Convert.ToDouble(sAppHeight);
                    //--
                    System.Windows.Input.Mouse.OverrideCursor = null;

                    // The main window is shown before the login window closes.
                    Common.Main_Window.Show();
                    Common.Login_Window.Close();
                }
                catch (Exception err)
                {
                    CyraVan.Exception(err.ToString());
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_RunError"), null, Message_ViewModel.ButtonType.TYPE_OK);
                    Common.Instance.Shutdown();
                }
                CyraVan.Trace2("Leave");
            }
            ShowAniLoading(false);
        }
        public async void OffLineDriveLogin()
        {
            // SaveUserID and the offline login both run on the worker thread. Its result is not
            // inspected here.
            ShowAniLoading(true);
            await Task.Run(() =>
            {
                SaveUserID();

                LoginCtrl.OffLineDrive_Login();
            });
            ShowAniLoading(false);
        }

        private void ShowAniLoading(bool Show)
        {
            // The null check lets this run when no login window is set. The settings button is
            // disabled exactly while the animation is shown.
            if (Common.Login_Window != null)
                ((LoginWindow)Common.Login_Window).AniLoading(Show);

            IsEnableConfigBtn = !Show;
        }
    }
}
