/*
 * Runs a two-step "set a new password" screen. First the user types a one-time code, and Verify
 * checks it through Common.Engine against the password already held in Common.Engine.Connect. Then
 * the user enters and confirms a new password that must pass a chain of rules. State starts at
 * None, becomes Redy once six digits are typed, and ends as Success or Fail after Verify. Next
 * only proceeds on Success. It then mounts the drive with the new password on a background task,
 * and on success stores the password, writes the login keys to the registry and starts the
 * engine's services.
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
    public class NewPasswordViewModel : ModelBase
    {
        public string LogoImage => Common.LogoImage;

        /// <summary>
        /// Public backing field for State. Its Redy initial value is overwritten with None by the
        /// constructor before any binding reads it.
        /// </summary>
        public TwoFactState _stat = TwoFactState.Redy;
        public bool _IsAuth = false;
        public TwoFactState State
        {
            get { return _stat; }
            set
            {
                _stat = value;
                // Success latches IsAuth to true. This setter never clears it, so a later Fail or
                // a re-typed code leaves IsAuth true.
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
                // A value holding any non-digit is rejected as a whole. The field, State and
                // validation flag keep their old values and no change is raised, so typing "12a4"
                // leaves the previous code showing.
                string cc = value;
                Regex regNonNum = new Regex("[^0-9]+");
                if (regNonNum.IsMatch(cc))
                {

                }
                else
                {
                    _OTP = value;
                    OnPropertyChanged(nameof(TOTP));

                    // Only exactly six digits give Redy, while "12345" or an empty string give
                    // None. Because every accepted edit sets one of these, editing the code after
                    // a successful Verify drops State out of Success and Next refuses until Verify
                    // is run again.
                    if (!string.IsNullOrWhiteSpace(_OTP) && _OTP.Length == 6)
                    {
                        State = TwoFactState.Redy;
                    }
                    else
                    {
                        State = TwoFactState.None;
                    }

                    // The flag is true for any non-empty accepted code, even one shorter than six
                    // digits.
                    setValidationInputData();
                }
            }
        }

        private string _PWD = String.Empty;
        private string _PWD2 = String.Empty;
        /// <summary>
        /// Neither password property raises a change notification, so the view only pushes values
        /// in and never gets them back.
        /// </summary>
        public string PWD
        {
            get { return _PWD; }
            set { this._PWD = value; }
        }

        public string PWD2
        {
            get { return _PWD2; }
            set { this._PWD2 = value; }
        }

        /// <summary>
        /// Read from the engine on each get; this view model holds no copy.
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

        public NewPasswordViewModel()
        {
            State = TwoFactState.None;
        }

        /// <summary>
        /// True when the input contains at least one of these eight symbols. Other punctuation,
        /// such as '-' or '_', does not count.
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

        /// <summary>
        /// Only ASCII digits count; other Unicode digits are not matched.
        /// </summary>
        public static bool HasNumericChar(string input)
        {
            string numeric = @"0123456789";

            foreach (var item in numeric)
            {
                if (input.Contains(item)) return true;
            }

            return false;
        }

        /// <summary>
        /// Only ASCII a to z count, so accented lower-case letters do not satisfy the rule.
        /// </summary>
        public static bool HasSmallChar(string input)
        {
            string chars = "abcdefghijklmnopqrstuvwxyz";

            foreach (var item in chars)
            {
                if (input.Contains(item)) return true;
            }

            return false;
        }

        /// <summary>
        /// Only ASCII A to Z count.
        /// </summary>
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
        /// Sorting places equal characters side by side, and iTemp counts how many neighbouring
        /// pairs in a row are equal. A value above 1 means one character occurs three or more times
        /// anywhere in the password, not just in a run. For example, "a1ba2a" sorts to "12aaab" and
        /// gives two equal pairs, so the result is true, while "aabb" only reaches 1 and gives
        /// false. Inputs shorter than three characters are always false.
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
        /// Each window of three consecutive characters is searched for in every row, forward and
        /// reversed. For example, "Xy123z" has the window "123", which is found in "0123456789", so
        /// the result is true. The match is case-sensitive, so "QWe" matches nothing, and the rows
        /// hold no alphabetical runs, so "abc" is not caught. Inputs shorter than three characters
        /// skip the loop and give false.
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
                // The builder holds only the current three-character window and is cleared after
                // each pass.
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

        /// <summary>
        /// Each read of the property builds a new CommandBase around the handler.
        /// </summary>
        public ICommand ClickCommand_Pre
        {
            get { return new CommandBase(BtnClick_Pre); }
        }

        private void BtnClick_Pre(object obj)
        {
            // Returns to the login screen without touching the entered code or passwords.
            Common.Engine.MainViewState = MainViewStates.Login;
            return;
        }

        public ICommand ClickCommand_Next
        {
            get { return new CommandBase(BtnClick_Nex); }
        }

        private void BtnClick_Nex(object obj)
        {

            // The checks run in a fixed order, and the first one that fails shows its message and
            // returns, so the user sees one problem at a time.
            if (string.IsNullOrWhiteSpace(this.PWD) || string.IsNullOrWhiteSpace(this.PWD2))
            {
                MessageBox.Show(Application.Current.MainWindow, "Password Required!!"); return;
            }

            if (!this.PWD.Equals(this.PWD2))
            {
                MessageBox.Show(Application.Current.MainWindow, "Confirm Password Mismatch!!"); return;
            }

            // Together with the next check, this accepts lengths 9 to 20 inclusive. A 9-character
            // password passes and a 21-character one is refused.
            if (this.PWD.Length < 9)
            {
                MessageBox.Show(Application.Current.MainWindow, "More than 9 characters!!"); return;
            }

            if (this.PWD.Length > 20)
            {
                MessageBox.Show(Application.Current.MainWindow, "Less than 21 characters!!"); return;
            }

            if (this.PWD.Equals(Common.Engine.Connect.UserID))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same  as user ID!!"); return;
            }

            if (!HasSpecialChar(this.PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing special character!!"); return;
            }

            if (!HasNumericChar(this.PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Numeric character!!"); return;
            }

            if (!HasSmallChar(this.PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Small  character!!"); return;
            }

            if (!HasBigChar(this.PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Missing Big character!!"); return;
            }

            if (this.PWD.Equals(Common.Engine.Connect.UserID))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same with user ID!!"); return;
            }

            if (HasSamePattern(this.PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same characters(ex:aaa, 111)!!"); return;
            }

            if (HasSequencailCharacters(this.PWD))
            {
                MessageBox.Show(Application.Current.MainWindow, "Sequencial characters (ex:abc, 123)!!"); return;
            }

            // Connect.UserPassword is the same password Verify sends with the one-time code, so
            // the new one must differ from it.
            if (this.PWD.Equals(Common.Engine.Connect.UserPassword))
            {
                MessageBox.Show(Application.Current.MainWindow, "Same as previous password!!"); return;
            }

            // The password rules run before this check, so an unverified code is reported only
            // after the password itself passes.
            if (State == TwoFactState.Success)
            {
                var parseResult = ushort.TryParse(Common.Engine.Connect.Port, out ushort port);

                // The mount runs on a thread-pool thread. The click handler returns at once and
                // all results arrive through Common.Engine state changes.
                Task.Run(() =>
                {
                    // The new password and the "false" argument are passed to the engine's mount
                    // call.
                    MegaState state = Common.Engine.Mega2StartAndMount(Common.Engine.Connect.Drive,
                                                           Common.Engine.Connect.IP,
                                                           port,
                                                           this.PWD, "false");

                    if (state == MegaState.MOUNT_SUCCESS)
                    {
                        // The new password is stored only after a successful mount, so a failed
                        // mount keeps the old password for a later Verify.
                        Common.Engine.Connect.UserPassword = this.PWD;

                        Common.Engine.Connect.State = ConnectStates.STATE_CONNECTED;

                        Common.Engine.Completed.IsShowImage = true;
                        Common.Engine.Completed.Msg = Common.GetResString("Completed_Msg_Mount");
                        Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                        Common.Engine.MainViewState = MainViewStates.Complete;

                        // Records the user ID and a login flag under the application's key in HKLM
                        // before the services are started.
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "userid", Common.Engine.Connect.UserID, false);
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "login", "true", false);


                        Common.Engine.MegaServiceRun();
                        Common.Engine.PushClientRun();
                    }
                    else
                    {
                        // On failure only the connection state changes; no message is shown from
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

            // Ing is set before the engine call, and that call and both message boxes run on the
            // calling thread before the final state is set.
            State = TwoFactState.Ing;

            // Verifies the code against the password currently held in Connect, which is the old
            // one on this screen, with a true flag.
            var cc = Common.Engine.Mega2AuthTOTP(TOTP, Common.Engine.Connect.UserPassword, true);

            if (!cc)
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("TOTP_Auth_False"));
            else
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("TOTP_Auth_True"));

            // Set only after the user closes the message box. Success also latches IsAuth.
            State = cc ? TwoFactState.Success : TwoFactState.Fail;
        }

    }
}
