/*
 * Handles the first-time administrator account step. The Pwd and Confirm_Pwd setters keep
 * IsValidationInputData true only while the account ID and both passwords are non-empty. The Next
 * command reads the passwords from two PasswordBox controls and checks length, blank and match
 * rules in turn. If they pass, it hands the ID and password to the shared engine's SetupAdmin.
 * Disconnect unmounts on a background task and returns to the connect view, and Skip goes straight
 * to the menu view; the account and all view states come from the engine in Common.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;

using MegaHelper;

using GartaNo.Util;

namespace BoxMegaGUI.ViewModel
{
    public class AccountViewModel : ModelBase
    {
        private AccountModel _accountModel = new AccountModel();
        /// <summary>
        /// Returns the engine's shared account model each time, not the private field above.
        /// </summary>
        public AccountModel Account
        {
            get
            {
                return Common.Engine.Account;
            }
        }

        private string _Pwd = string.Empty;
        public string Pwd
        {
            get
            {
                return _Pwd;
            }
            set
            {
                _Pwd = value;
                setValidationInputData();
            }
        }

        private string _Confirm_Pwd = string.Empty;
        public string Confirm_Pwd
        {
            get
            {
                return _Confirm_Pwd;
            }
            set
            {
                _Confirm_Pwd = value;
                setValidationInputData();
            }
        }

        /// <summary>
        /// Called from both password setters; a change to Account.ID alone does not recompute the
        /// flag from this class.
        /// </summary>
        private void setValidationInputData()
        {
            bool IsValidationID = !string.IsNullOrEmpty(Account.ID);
            bool IsValidationPwd = !string.IsNullOrEmpty(Pwd);
            bool IsValidationPwdConfirm = !string.IsNullOrEmpty(Confirm_Pwd);
          
            IsValidationInputData = IsValidationID && IsValidationPwd && IsValidationPwdConfirm;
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

        public ICommand ClickCommand_Next
        {
            get { return new CommandBase(OnCmd_Next); }
        }

        /// <summary>
        /// The parameter must be an object[] whose first two items are the password and confirm
        /// PasswordBox controls; values come from their Password property, not from the Pwd and
        /// Confirm_Pwd properties.
        /// </summary>
        private void OnCmd_Next(object obj)
        {
            object[] objs = obj as object[];

            PasswordBox Pwd = objs[0] as PasswordBox;
            PasswordBox ConfirmPwd = objs[1] as PasswordBox;

            var TmpID = Account.ID;
            var TmpPWD = Pwd.Password;
            var TmpConfirmPwd = ConfirmPwd.Password;

            // Length rules run first: an ID of 3 characters or a password of 5 is rejected with a
            // message before any other check.
            if (4 > TmpID.Length)
            {
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("Check_Error_Account_Id"));
                return;
            }
            if (6 > TmpPWD.Length)
            {
                MessageBox.Show(Application.Current.MainWindow, Common.GetResString("Check_Error_Account_Pwd"));
                return;
            }

            // A password of six spaces passes the length check but fails here, and the method then
            // ends without showing a message.
            if (IsValidData(TmpID, TmpPWD, TmpConfirmPwd))
            {
                if (IsEqualPwd(TmpPWD, TmpConfirmPwd))
                {
                    string ErrMsg = string.Empty;

                    // On failure the engine's own error text is logged when it is not blank, then
                    // a localized setup-failure message is logged and shown.
                    if (!Common.Engine.SetupAdmin(Account.ID, TmpPWD, out ErrMsg))
                    {
                        if(!string.IsNullOrWhiteSpace(ErrMsg))
                            CyraVan.Warrning(ErrMsg);

                        ErrMsg = Common.GetResString("Check_Error_Setup_Account");
                        CyraVan.Warrning(ErrMsg);
                        MessageBox.Show(Application.Current.MainWindow, ErrMsg);
                        return;
                    }

                    // Success shows and logs the registered message but does not change the main
                    // view.
                    ErrMsg = Common.GetResString("Guide_Registered_Account_ID");
                    MessageBox.Show(Application.Current.MainWindow, ErrMsg);
                    CyraVan.Info(ErrMsg);
                }
                else
                {
                    MessageBox.Show(Application.Current.MainWindow, Common.GetResString("Check_Error_Confirm_Pwd"));
                    return;
                }
            }

            return;
        }

        private bool IsValidData(string ID, string PWD, string ConfirmPwd)
        {
            if (!string.IsNullOrWhiteSpace(ID) && !string.IsNullOrWhiteSpace(PWD) && !string.IsNullOrWhiteSpace(ConfirmPwd))
                return true;

            return false;
        }

        private bool IsEqualPwd(string PWD,string ConfirmPwd)
        {
            if (string.IsNullOrWhiteSpace(PWD) || string.IsNullOrWhiteSpace(ConfirmPwd))
                return false;

            return PWD.Equals(ConfirmPwd);
        }

        public ICommand ClickCommand_DisConnect
        {
            get { return new CommandBase(OnCmd_DisConnect); }
        }

        private void OnCmd_DisConnect(object obj)
        {
            // Unmount runs on a thread pool task; the view switches to Connect only when UnMount
            // returns true, after a 2-second pause.
            System.Threading.Tasks.Task.Run(new System.Action(() =>
            {
                if (Common.Engine.UnMount(false))
                {
                    System.Threading.Thread.Sleep(2000);
                    Common.Engine.MainViewState = MainViewStates.Connect;
                }
            }));
        }

        public ICommand ClickCommand_Skip
        {
            get { return new CommandBase(OnCmd_Skip); }
        }

        private void OnCmd_Skip(object obj)
        {
            Common.Engine.MainViewState = MainViewStates.MenuView;
        }
    }
}
