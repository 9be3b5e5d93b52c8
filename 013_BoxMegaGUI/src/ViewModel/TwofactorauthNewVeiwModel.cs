/*
 * Runs the one-time-code step for a user who already has a password. The user types a six-digit
 * code, Verify checks it through Common.Engine with the password held in Common.Engine.Connect,
 * and State moves from None through Redy to Success or Fail. Next only proceeds on Success. It
 * then mounts the drive on a background task with the stored password and a "true" argument, and
 * on success shows the completion screen, writes the login keys to the registry and starts the
 * engine's services. The password-rule helpers match those of the new-password screen.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using MegaHelper;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace BoxMegaGUI.ViewModel
{
    public class TwofactorauthNewVeiwModel : ModelBase
    {
        public string LogoImage => Common.LogoImage;

        /// <summary>
        /// Public backing field for State. The constructor replaces its Redy value with None.
        /// </summary>
        public TwoFactState _stat = TwoFactState.Redy;
        public bool _IsAuth = false;
        public TwoFactState State
        {
            get { return _stat; }
            set
            {
                _stat = value;
                // Success latches IsAuth to true, and nothing in this setter resets it.
                if (_stat == TwoFactState.Success) IsAuth = true;
                OnPropertyChanged(nameof(State));
            }
        }
        public bool IsAuth
        {
            get { return _IsAuth; }
            set
            {
                _IsAuth = value;
                OnPropertyChanged(nameof(IsAuth));
            }
        }

        public string _OTP = string.Empty;
        public string TOTP
        {
            get { return _OTP; }
            set
            {
                string cc = value;
                // Any non-digit rejects the whole value, so the old code, State and validation
                // flag remain and no notification is raised.
                Regex regNonNum = new Regex("[^0-9]+");
                if (regNonNum.IsMatch(cc))
                {

                }
                else
                {
                    _OTP = value;
                    OnPropertyChanged(nameof(TOTP));

                    // Exactly six digits give Redy and anything else gives None. So editing the
                    // code after a successful Verify leaves Success, and Next then asks for
                    // verification again.
                    if (!string.IsNullOrWhiteSpace(_OTP) && _OTP.Length == 6)
                    {
                        State = TwoFactState.Redy;
                    }
                    else
                    {
                        State = TwoFactState.None;
                    }

                    // The flag follows emptiness only, so a three-digit code still counts as valid
                    // input here.
                    setValidationInputData();
                }
            }
        }

        /// <summary>
        /// Fetched from the engine on every get.
        /// </summary>
        public BitmapSource QRCodeSource { get { return Common.Engine.QRCodeSource; } }

        private void setValidationInputData()
        {
            bool valid = (!string.IsNullOrEmpty(this.TOTP));
            this.IsValidationInputData = valid;

        }

        private bool _IsValidationInputData = false;
        public bool IsValidationInputData
        {
            get => this._IsValidationInputData;
            set
            {
                this._IsValidationInputData = value;
                OnPropertyChanged(nameof(IsValidationInputData));
            }

        }

        public TwofactorauthNewVeiwModel()
        {
            State = TwoFactState.None;
        }

        /// <summary>
        /// True when at least one of these eight symbols appears. Other punctuation is ignored.
        /// </summary>
        public static bool HasSpecialChar(string input)
        {
            string specialChar = @"$!@%*#?&";

            foreach (var item in specialChar)
            {
                if (input.Contains(item)) return true;
            }

            return false;
        }

        public static bool HasNumericChar(string input)
        {
            string numeric = @"0123456789";

            foreach (var item in numeric)
            {
                if (input.Contains(item)) return true;
            }

            return false;
        }

        public static bool HasSmallChar(string input)
        {
            string chars = "abcdefghijklmnopqrstuvwxyz";

            foreach (var item in chars)
            {
                if (input.Contains(item)) return true;
            }

            return false;
        }

        public static bool HasBigChar(string input)
        {
            string chars = @"ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            foreach (var item in chars)
            {
                if (input.Contains(item)) return true;
            }

            return false;
        }


        /// <summary>
        /// After sorting, equal characters sit together, and two equal neighbour pairs in a row
        /// mean a character occurs at least three times. For example, "b7bxb" sorts to "7bbbx",
        /// which gives true.
        /// </summary>
        protected bool HasSamePattern(string strPass)
        {
            bool result = false;
            char[] sourceCharArray = strPass.ToCharArray();

            Array.Sort(sourceCharArray);

            int iTemp = 0;
            for (int i = 0; i < sourceCharArray.Length - 1; i++)
            {
                if (sourceCharArray[i].Equals(sourceCharArray[i + 1]))
                {
                    iTemp++;
                }
                else
                {
                    iTemp = 0;
                }

                if (iTemp > 1)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Slides a three-character window over the input and reports true if any window appears in
        /// a keyboard row, forward or reversed. For example, "ewq" is found in "|}{POIUYTREWQ" only
        /// when it is upper-case, so lower-case "ewq" matches "][poiuytrewq" instead. Inputs under
        /// three characters give false.
        /// </summary>
        protected bool HasSequencailCharacters(string strPass)
        {
            bool result = false;

            StringBuilder strCompare = new StringBuilder();

            string[] keyboards = new string[]
            {
                "QWERTYUIOP{}|",
                "|}{POIUYTREWQ",
                "ASDFGHJKL:\"",
                "\":LKJHGFDSA",
                "ZXCVBNM<>?",
                "?><MNBVCXZ",
                "qwertyuiop[]",
                "][poiuytrewq",
                "asdfghjkl;'",
                "';lkjhgfdsa",
                "zxcvbnm,./",
                "/.,mnbvcxz",
                "0123456789",
                "9876543210",
            };

            for (int i = 0; i < strPass.Length - 2; i++)
            {
                strCompare.Append(strPass[i].ToString() + strPass[i + 1].ToString() + strPass[i + 2].ToString());

                for (int j = 0; j < keyboards.Length; j++)
                {
                    if (!keyboards[j].IndexOf(strCompare.ToString()).Equals(-1))
                    {
                        result = true;
                    }
                }

                strCompare.Clear();
            }

            return result;
        }

        public ICommand ClickCommand_Pre
        {
            get { return new CommandBase(BtnClick_Pre); }
        }

        /// <summary>
        /// Returns to the login screen; the typed code stays in this instance.
        /// </summary>
        private void BtnClick_Pre(object obj)
        {
            Common.Engine.MainViewState = MainViewStates.Login;
            return;
        }

        public ICommand ClickCommand_Next
        {
            get { return new CommandBase(BtnClick_Nex); }
        }

        private void BtnClick_Nex(object obj)
        {
            // Only a successful Verify allows the mount. Any edit to the code after that resets
            // State and blocks it again.
            if (State == TwoFactState.Success)
            {
                ushort port;
                bool parseResult  = ushort.TryParse(Common.Engine.Connect.Port, out port);
                
                // The mount runs on a thread-pool thread, so the handler returns immediately and
                // results surface through Common.Engine state.
                Task.Run(() => 
                { 
                    // Unlike the new-password screen, this mounts with the already stored password
                    // and passes "true" as the last argument.
                    MegaState state = Common.Engine.Mega2StartAndMount(Common.Engine.Connect.Drive,
                                                           Common.Engine.Connect.IP,
                                                           port,
                                                           Common.Engine.Connect.UserPassword, "true");

                    if (state == MegaState.MOUNT_SUCCESS)
                    {
                        // Connect.UserPassword is left unchanged here because no new password is
                        // entered on this screen.
                        Common.Engine.Connect.State = ConnectStates.STATE_CONNECTED;

                        Common.Engine.Completed.IsShowImage = true;
                        Common.Engine.Completed.Msg = Common.GetResString("Completed_Msg_Mount");
                        Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                        Common.Engine.MainViewState = MainViewStates.Complete;

                        // Saves the user ID and a login flag under the application key in HKLM,
                        // then starts the services.
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "userid", Common.Engine.Connect.UserID, false);
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "login", "true", false);


                        Common.Engine.MegaServiceRun();
                        Common.Engine.PushClientRun();
                    }
                    else
                    {
                        // A failed mount only sets the connection state; no message is raised
                        // here.
                        Common.Engine.Connect.State = ConnectStates.STATE_CONNECT_FAIL;
                    }
                });
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("TOTP_Auth_Reauired"));
            }
        }

        public ICommand ClickCommand_Verify
        {
            get { return new CommandBase(BtnClick_Verify); }
        }
        public void BtnClick_Verify(object obj)
        {
            if (string.IsNullOrWhiteSpace(TOTP)) return;

            // Ing is visible only until the blocking engine call and the message box finish on
            // this thread.
            State = TwoFactState.Ing;

            // The true flag matches the one used by the new-password screen.
            var cc = Common.Engine.Mega2AuthTOTP(TOTP, Common.Engine.Connect.UserPassword, true);

            if (!cc)
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("TOTP_Auth_False"));
            else
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("TOTP_Auth_True"));
                        
            // The final state is applied after the message box closes, and Success also sets
            // IsAuth.
            State = cc ? TwoFactState.Success : TwoFactState.Fail;
        }

    }
}
