/*
 * Handles the two-factor step: the user enters a six-digit TOTP, verifies it with the engine, then
 * sets a new password. The password must pass a chain of strength rules before the drive is
 * mounted with it. The TOTP setter accepts only digits and moves State between None and Redy;
 * Verify moves State through Ing to Success or Failure, and only Success lets Next mount. After a
 * successful mount the new password is stored in the shared connect model. The user ID and a login
 * flag are written to the HKLM registry, the view changes to Complete, and the Mega service and
 * push client are started.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;

using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace BoxMegaGUI.ViewModel
{
    public class TwofactorauthVeiwModel : ModelBase
    {
        public string LogoImage
        {
            get
            {
                return Common.LogoImage;
            }
        }

        /// <summary>
        /// The State setter also sets IsAuth to true on Success; it never clears IsAuth, so a later
        /// Failure leaves it true.
        /// </summary>
        public TwoFactState _stat = TwoFactState.Redy;
        public TwoFactState State
        {
            get
            {
                return _stat;
            }
            set
            {
                _stat = value;
                if (_stat == TwoFactState.Success)
                    IsAuth = true;

                OnPropertyChanged("State");
            }
        }
        public bool _IsAuth = false;
        public bool IsAuth
        {
            get
            {
                return _IsAuth;
            }
            set
            {
                _IsAuth = value;
                OnPropertyChanged("IsAuth");
            }
        }
        public string _OTP = string.Empty;
        public string TOTP
        {
            get
            {
                return _OTP;
            }
            set
            {
                // A value containing any non-digit is dropped and the old TOTP kept: "12a4" is
                // ignored, "1234" is stored.
                string otp = value;
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
                if (regex.IsMatch(otp))
                {
                    //잘못된 값입니다.
                }
                else
                {
                    _OTP = value;
                    OnPropertyChanged("TOTP");

                    // Exactly six digits set Redy; an empty value, "12345" or "1234567" set None.
                    if (!string.IsNullOrWhiteSpace(_OTP) && _OTP.Length == 6)
                    {
                        State = TwoFactState.Redy;
                    }
                    else
                    {
                        State = TwoFactState.None;
                    }
                    setValidationInputData();
                }


            }
        }


        /// <summary>
        /// PWD and PWD2 raise no change notifications and are checked only when Next is pressed.
        /// </summary>
        private string _PWD = string.Empty;
        public string PWD
        {
            get
            {
                return _PWD;
            }
            set
            {
                _PWD = value;
            }
        }

        private string _PWD2 = string.Empty;
        public string PWD2
        {
            get
            {
                return _PWD2;
            }
            set
            {
                _PWD2 = value;
            }
        }

        public BitmapSource QRCodeSource
        {
            get
            {
                return Common.Engine.QRCodeSource;
            }
        }




        /// <summary>
        /// Gives true for any non-empty TOTP, including one shorter than six digits.
        /// </summary>
        private void setValidationInputData()
        {
            bool IsValidationTOTP = !string.IsNullOrEmpty(TOTP);

            IsValidationInputData = IsValidationTOTP;
        }

        private bool _IsValidationInputData = false;
        public bool IsValidationInputData
        {
            get
            {
                return _IsValidationInputData;
            }
            set
            {
                _IsValidationInputData = value;
                OnPropertyChanged("IsValidationInputData");
            }
        }
        public TwofactorauthVeiwModel()
        {
            // Going through the setter here replaces the field's initial value, so the view starts
            // in None.
            State = TwoFactState.None;
        }

        /// <summary>
        /// True if the input holds a backslash or any of # ? ! @ $ % ^ &amp; * -; other symbols
        /// such as _ or . do not count.
        /// </summary>
        public static bool HasSpecialChar(string input)
        {
            string specialChar = @"\\#?!@$%^&*-";

            foreach (var item in specialChar)
            {
                if (input.Contains(item)) return true;
            }
            return false;
        }

        public static bool HasNumericChar(string input)
        {
            string specialChar = @"0123456789";

            foreach (var item in specialChar)
            {
                if (input.Contains(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// Only the ASCII letters a to z count; HasBigChar below applies the same rule to A to Z.
        /// </summary>
        public static bool HasSmallChar(string input)
        {
            string specialChar = @"abcdefghijklmnopqrstuvwxyz";

            foreach (var item in specialChar)
            {
                if (input.Contains(item)) return true;
            }
            return false;
        }

        public static bool HasBigChar(string input)
        {
            string specialChar = @"ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            foreach (var item in specialChar)
            {
                if (input.Contains(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// 동일한 문자로 구성되어 있는지 체크. (aaaa)
        /// </summary>
        /// <param name="strPass"></param>
        /// <returns></returns>
        protected bool HasSamePattern(string strPass)
        {
            // Sorting first groups equal characters, so any character appearing three times
            // anywhere is found, not only in a run: "a1ba2a" sorts to "12aaab", and the second
            // a==a pair makes nCount 2.
            bool bResult = false;
            char[] s = strPass.ToCharArray();
            //문자열을 읽어서 같은 문자가 3개 나오면 리턴.
            System.Array.Sort(s);
            int nCount = 0;

            for (int i = 0; i < s.Length - 1; i++)
            {
                if (s[i].Equals(s[i + 1]))
                {
                    nCount++;
                }
                else
                {
                    nCount = 0;
                }

                // nCount counts equal neighbours in a row, so it exceeds 1 at the third copy of a
                // character.
                if (nCount > 1)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 연속된 문자로 구성되어 있는지 체크. (abc, 123)
        /// </summary>
        /// <param name="strPass"></param>
        /// <returns></returns>
        protected bool HasSequencailCharacters(string strPass)
        {
            // Every three-character window is searched in each keyboard row and digit row, forward
            // and reversed. For example, "Xqwe9" matches "qwe" in "qwertyuiop[]". A string under
            // three characters is never flagged. The scan continues after a hit, and the result
            // only ever moves from false to true.
            bool bResult = false;
            System.Text.StringBuilder objContinueChar = new System.Text.StringBuilder();
            string[] ContinuousEng = { "QWERTYUIOP{}|", "|}{POIUYTREWQ", "ASDFGHJKL:\"", "\":LKJHGFDSA", "ZXCVBNM<>?", "?><MNBVCXZ",
                                       "qwertyuiop[]", "][poiuytrewq", "asdfghjkl;'", "';lkjhgfdsa", "zxcvbnm,./", "/.,mnbvcxz",
                                       "0123456789", "9876543210"  };

            for (int i = 0; i < strPass.Length - 2; i++)
            {
                objContinueChar.Append(strPass[i].ToString() + strPass[i + 1].ToString() + strPass[i + 2].ToString());

                foreach (string item in ContinuousEng)
                {
                    if (!item.IndexOf(objContinueChar.ToString()).Equals(-1))
                    {
                        bResult = true;
                    }
                }
                // Clearing the builder makes each pass search a single three-character window.
                objContinueChar.Clear();
            }

            return bResult;
        }


        public ICommand ClickCommand_Pre
        {
            get { return new CommandBase(BtnClick_Pre); }
        }

        private void BtnClick_Pre(object obj)
        {
            Common.Engine.MainViewState = MainViewStates.Login;
        }

        public ICommand ClickCommand_Next
        {
            get { return new CommandBase(BtnClick_Nex); }
        }

        /// <summary>
        /// Rules run in a fixed order and stop at the first failure, so one message is shown per
        /// press; the TOTP State is checked only after every password rule passes.
        /// </summary>
        private void BtnClick_Nex(object obj)
        {
            if(string.IsNullOrWhiteSpace(PWD) || string.IsNullOrWhiteSpace(PWD2))
            {
                MessageBox.Show(Application.Current.MainWindow, "Password Required!!");
                return;
            }

            if (!PWD.Equals(PWD2))
            {
                MessageBox.Show(Application.Current.MainWindow, "Confirm Password Mismatch!!");
                return;
            }
            // Fewer than 9 characters is refused, so 9 is the minimum length.
            if (PWD.Length < 9)
            {
                MessageBox.Show(Application.Current.MainWindow, "More than 9 characters!!");
                return;
            }

            //특수 문자
            if (!HasSpecialChar(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing special character!!");
                return;
            }

            //숫자
            if (!HasNumericChar(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Numeric character!!");
                return;
            }

            //영문 소문자
            if (!HasSmallChar(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Small  character!!");
                return;
            }

            //영문 대문자
            if (!HasBigChar(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Big character!!");
                return;
            }

            //ID 연동
            if (PWD.Equals(Common.Engine.Connect.UserID))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same with user ID!!");
                return;
            }

            //동일한 문자 패턴
            if (HasSamePattern(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same characters(ex:aaa, 111)!!");
                return;
            }

            //연속된 문자 패턴
            if (HasSequencailCharacters(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Sequencial characters (ex:abc, 123)!!");
                return;
            }

            //기존 패스워드와 패턴 체크
            if (PWD.Equals(Common.Engine.Connect.UserPassword))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same as previous password!!");
                return;
            }

            if (State == TwoFactState.Success)
            {
                ushort port;
                bool IsNumeric = ushort.TryParse(Common.Engine.Connect.Port, out port);

                System.Threading.Tasks.Task.Run(new System.Action(() =>
                {
                    // The mount runs on a thread pool task with PWD and the string "true"; the
                    // outcome is written to the shared connect, completed and menu models from
                    // that task.
                    MegaHelper.MegaState State = Common.Engine.Mega2StartAndMount(Common.Engine.Connect.Drive, Common.Engine.Connect.IP, port, PWD, "true");
                    if (State == MegaHelper.MegaState.Success_Mount)
                    {
                        // UserPassword is replaced only after a successful mount, so a failed
                        // mount keeps the old value for the previous-password check and for
                        // Verify.
                        Common.Engine.Connect.UserPassword = PWD;

                        Common.Engine.Connect.State = ConnectStates.STATE_CONNECTED;
                        Common.Engine.Completed.IsShowImage = true;
                        Common.Engine.Completed.Msg = Common.GetResString("Completed_Msg_Mount");
                        Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                        Common.Engine.MainViewState = MainViewStates.Complete;

                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "userid", Common.Engine.Connect.UserID, false);
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "login", "true", false);


                        //드라이브 연결성공 시 메가 서비스 수행중이지 않으면 다시 시작함
                        Common.Engine.MegaServiceRun();
                        Common.Engine.PushClientRun();
                    }
                    else
                    {
                        Common.Engine.Connect.State = ConnectStates.STATE_CONNECT_FAIL;
                    }
                }));
            }
            else 
            {
                //에러 2FactAuth 인증이 완료되지 않았습니다. 다시 인증해 주세요.
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("TOTP_Auth_Reauired"));
            }
        }


        public ICommand ClickCommand_Verify
        {
            get { return new CommandBase(BtnClick_Verify); }
        }

        /// <summary>
        /// Unlike the mount, verification is called directly rather than on a background task;
        /// State reads Ing until the engine answers, then ends at Success or Failure.
        /// </summary>
        public void BtnClick_Verify(object obj)
        {
            if (string.IsNullOrWhiteSpace(TOTP))
                return;

            State = TwoFactState.Ing;

            //2FA 인증
            //화면에서 사용자가 넣은 TOTP를 Mega Controller로 전송하고 인증 결과를 리턴받아 옴
            bool bResult = Common.Engine.Mega2AuthTOTP(TOTP, Common.Engine.Connect.UserPassword, true);

            if (!bResult)
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("TOTP_Auth_False"));
            else
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("TOTP_Auth_True"));

            State = bResult ? TwoFactState.Success : TwoFactState.Failure;
        }
    }
}
