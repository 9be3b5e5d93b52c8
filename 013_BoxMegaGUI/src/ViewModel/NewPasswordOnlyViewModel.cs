/*
 * Checks a new password typed twice and, when it passes every rule, mounts the drive with it on a
 * background task. PWD and PWD2 hold the two entries. The Next command tests them in a fixed order
 * and stops at the first failed rule with a message box, so a later rule is only reported once the
 * earlier ones pass. The static character-class helpers and the two pattern checks supply those
 * tests. A successful mount stores the password, moves the menu and main views forward, writes two
 * registry values and calls the engine's MegaServiceRun and PushClientRun; a failed mount only
 * marks the connection as failed, and Previous just returns to the login view.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace BoxMegaGUI.ViewModel
{
    // NewPassword 창의 view model 클래스
    public class NewPasswordOnlyViewModel : ModelBase
    {
        #region 속성

        public string LogoImage
        {
            get => Common.LogoImage;
        }
                
        // 현재 사용자가 선택한 비밀번호
        private string _PWD = string.Empty;

        // 변경할 비밀번호
        public string PWD
        {
            get
            {
                return _PWD;
            }

            // The setter stores the value without raising a change notification; BtnClick_Nex
            // reads the stored values directly when Next is pressed.
            set
            {
                _PWD = value;
            }
        }

        private string _PWD2 = string.Empty;

        // 변경할 비밀번호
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

        // QRCode Image
        public BitmapSource QRCodeSource
        {
            get
            {
                return Common.Engine.QRCodeSource;
            }
        }

        /// <summary>
        /// 패스워드에 특수문자 체크
        /// </summary>
        public static bool HasSpecialChar(string input)
        {
            // Every character of this literal counts as special, so a backslash or '-' passes this
            // check; the first hit returns true, and an empty input returns false.
            string specialChar = @"\\#?!@$%^&*-";
            foreach (var item in specialChar)
            {
                if (input.Contains(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// 패스워드에 숫자 포함 체크
        /// </summary>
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
        /// 패스워드에 소문자 포함 체크
        /// </summary>
        public static bool HasSmallChar(string input)
        {
            // Only the ASCII letters listed here count, so a password whose only lowercase letters
            // are accented, such as 'é', fails this check; the uppercase list below works the same
            // way.
            string specialChar = @"abcdefghijklmnopqrstuvwxyz";
            foreach (var item in specialChar)
            {
                if (input.Contains(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// 패스워드에 대문자 포함 체크
        /// </summary>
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
        /// Returns true when any one character occurs three or more times anywhere in the password,
        /// not only when the repeats stand side by side.
        /// </summary>
        protected bool HasSamePattern(string strPass)
        {
            bool bResult = false;

            char[] itemCharOfStrPass = strPass.ToCharArray();
            // Sorting puts equal characters next to each other, so counting equal neighbours finds
            // repeats wherever they are: "a1b1c1" sorts to "111abc" and is rejected.
            Array.Sort(itemCharOfStrPass);

            int matchCount = 0;

            for (int i = 0; i < itemCharOfStrPass.Length - 1; i++)
            {
                if (itemCharOfStrPass[i].Equals(itemCharOfStrPass[i + 1]))
                {
                    matchCount += 1;
                }
                else
                {
                    matchCount = 0;
                }

                // matchCount is the current run length minus one, so 2 means three equal
                // characters; strings shorter than three never reach this branch and return false.
                if (matchCount > 1)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Flags any three consecutive characters that appear, in the same order, inside one of the
        /// keyboard rows or digit runs below, forward or reversed.
        /// </summary>
        protected bool HasSequencailCharacters(string strPass)
        {
            bool bResult = false;

            System.Text.StringBuilder sbTemp = new System.Text.StringBuilder();
            // Rows are matched with their exact case, so "Qwe" matches nothing while "qwe" and
            // "QWE" do; letters count as sequential only in keyboard order, so "abc" is in no row.
            string[] strDefaults = new string[]{"QWERTYUIOP{}|"   ,"|}{POIUYTREWQ"
            ,"ASDFGHJKL:\""   ,"\":LKJHGFDSA"
            ,"ZXCVBNM<>?"     ,"?><MNBVCXZ"
            ,"qwertyuiop[]"   ,"][poiuytrewq"
            ,"asdfghjkl;'"    ,"';lkjhgfdsa"
            ,"zxcvbnm,./"     ,"/.,mnbvcxz"
            ,"0123456789"     ,"9876543210"
            };

            // Slides a three-character window over the password, and inputs shorter than three
            // characters skip the loop and return false. Trace "Pass123!": "Pas", "ass", "ss1" and
            // "s12" match nothing, then "123" is found in "0123456789" and the result becomes
            // true.
            for (int i = 0; i < strPass.Length - 2; i++)
            {
                sbTemp.Append(strPass[i].ToString() +
                             strPass[i + 1].ToString() +
                             strPass[i + 2].ToString());


                for (int j = 0; j < strDefaults.Length; j++)
                {
                    if (!strDefaults[j].IndexOf(sbTemp.ToString()).Equals(-1))
                    {
                        bResult = true;
                    }
                }
                // The builder is appended to for each window, so without clearing it the second
                // window would be searched as a six-character string.
                sbTemp.Clear();
            }

            return bResult;
        }

        #endregion

        #region Command 바인딩 속성

        // 이전 버튼 클릭시 호출되는 Command
        public ICommand ClickCommand_Pre
        {
            get
            {
                // A new command object is created on every read of the property.
                return new CommandBase(new Action<object>(BtnClick_Pre));
            }
        }

        // 이전 버튼 클릭
        private void BtnClick_Pre(object obj)
        {
            Common.Engine.MainViewState = MainViewStates.Login;
        }

        // 다음 버튼 클릭시 호출되는 Command
        public ICommand ClickCommand_Next
        {
            get
            {
                return new CommandBase(new Action<object>(BtnClick_Nex));
            }
        }

        // 다음 버튼 클릭
        private void BtnClick_Nex(object obj)
        {
            bool done = false;
            ushort port = 0;

            // Whitespace-only entries count as empty here.
            if (string.IsNullOrWhiteSpace(PWD) || string.IsNullOrWhiteSpace(PWD2))
            {
                MessageBox.Show(Application.Current.MainWindow, "Password Required!!");
                return;
            }

            if (!PWD.Equals(PWD2))
            {
                MessageBox.Show(Application.Current.MainWindow, "Confirm Password Mismatch!!");
                return;
            }

            // Together with the next check this keeps the length between 9 and 20 characters
            // inclusive, counted in UTF-16 code units.
            if (PWD.Length<9)
            {
                MessageBox.Show(Application.Current.MainWindow, "More than 9 characters!!");
                return;
            }

            if (PWD.Length > 20)
            {
                MessageBox.Show(Application.Current.MainWindow, "Less than 21 characters!!");
                return;
            }

            // The comparison is ordinal and case-sensitive, so a password that differs from the
            // user ID only in case passes.
            if (PWD.Equals(Common.Engine.Connect.UserID))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same  as user ID!!");
                return;
            }

            if (!NewPasswordOnlyViewModel.HasSpecialChar(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing special character!!");
                return;
            }

            if (!NewPasswordOnlyViewModel.HasNumericChar(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Numeric character!!");
                return;
            }

            if (!NewPasswordOnlyViewModel.HasSmallChar(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Small  character!!");
                return;
            }

            if (!NewPasswordOnlyViewModel.HasBigChar(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Big character!!");
                return;
            }

            if (HasSamePattern(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same characters(ex:aaa, 111)!!");
                return;
            }

            if (HasSequencailCharacters(PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Sequencial characters (ex:abc, 123)!!");
                return;
            }

            // The same-as-previous check runs only after all format rules have passed.
            if (PWD.Equals(Common.Engine.Connect.UserPassword))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same as previous password!!");
                return;
            }

            // If Port does not parse as a ushort, port keeps 0 and the mount is attempted with
            // port 0.
            done = ushort.TryParse(Common.Engine.Connect.Port, out port);
            // The mount runs on a thread-pool thread, so the command returns before the result is
            // known and the state changes below are made from that thread.
            Task.Run(() =>
            {
                // PWD is read inside the task, so the mount uses whatever value the property holds
                // when the task runs.
                MegaHelper.MegaState result = Common.Engine.Mega2StartAndMount(Common.Engine.Connect.Drive, Common.Engine.Connect.IP, port, PWD, "false");
                if (result == MegaHelper.MegaState.STATE_CONNECTED)
                {
                    // UserPassword is replaced only after a confirmed connection, so after a
                    // failed mount the next attempt is still compared with the earlier password.
                    Common.Engine.Connect.UserPassword = PWD;
                    Common.Engine.Connect.State = ConnectStates.STATE_CONNECTED;
                    Common.Engine.Completed.IsShowImage = true;
                    Common.Engine.Completed.Msg = Common.GetResString("Completed_Msg_Mount");
                    Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                    Common.Engine.MainViewState = MainViewStates.Complete;
                    // Both values go under HKLM through the registry helper, after the views have
                    // already switched to Complete.
                    Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "userid", Common.Engine.Connect.UserID, false);
                    Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE,Common.RegKey, "login", "true", false);
                    // The services start last, after the connection state, the views and the
                    // registry have been updated.
                    Common.Engine.MegaServiceRun();
                    Common.Engine.PushClientRun();
                }
                else
                {
                    // On failure only the state changes; no message is shown here, and PWD and
                    // PWD2 keep their values.
                    Common.Engine.Connect.State = ConnectStates.STATE_CONNECT_FAIL;
               }
            });
        }
        #endregion
    }
}
