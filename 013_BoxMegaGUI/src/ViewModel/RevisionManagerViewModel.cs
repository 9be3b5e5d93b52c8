/*
 * View model for a console-like screen that sends a typed command string to
 * Common.Engine.RevisionCommand and shows the reply in RevisionResultText. A command containing
 * "rrm" must carry a password and a one-time code, taken from RevisionPWD and RevisionOTP. Any
 * other command is sent with empty credentials. IsValidationInputData tracks whether both
 * credential fields are filled, Clean resets every field, and Close goes back to the menu view.
 */
using System;
using System.Windows.Input;
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using MegaHelper.Model;
using GartaNo.Util;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;

namespace BoxMegaGUI.ViewModel
{
    public class RevisionManagerViewModel : ModelBase
    {
        #region Property

        private string _revisionInpuntText = string.Empty;
        private string _revisionResultText = string.Empty;
        public string RevisionInpuntText
        {
            get { return _revisionInpuntText; }
            set
            {
                _revisionInpuntText = value;
                OnPropertyChanged("RevisionInpuntText");
            }
        }
        public string RevisionResultText
        {
            get { return _revisionResultText; }
            set
            {
                _revisionResultText = value;
                OnPropertyChanged("RevisionResultText");
            }
        }

        private string _RevisionOTP = string.Empty;
        /// <summary>
        /// Same digit-only filter as the other code fields: "0421" is stored, "04a1" is ignored,
        /// and an empty string is accepted.
        /// </summary>
        public string RevisionOTP
        {
            get => _RevisionOTP;
            set
            {
                string input = value;
                Regex rx = new Regex(@"[^0-9]+");
                if (rx.IsMatch(input))
                {
                }
                else
                {
                    _RevisionOTP = value;
                    OnPropertyChanged("RevisionOTP");
                    setValidationInputData();
                }
            }
        }

        private string _RevisionPWD = string.Empty;
        public string RevisionPWD
        {
            get => _RevisionPWD;
            set
            {
                _RevisionPWD = value;
                OnPropertyChanged("RevisionPWD");
                setValidationInputData();
            }
        }

        /// <summary>
        /// Runs after each accepted change to RevisionOTP or RevisionPWD, so the flag turns true
        /// only when both hold at least one character.
        /// </summary>
        void setValidationInputData()
        {
            bool b1 = !string.IsNullOrEmpty(RevisionOTP);
            bool b2 = !string.IsNullOrEmpty(RevisionPWD);
            IsValidationInputData = b1 && b2;
        }

        private bool _IsValidationInputData = false;
        public bool IsValidationInputData
        {
            get => _IsValidationInputData;
            set
            {
                _IsValidationInputData = value;
                OnPropertyChanged(nameof(IsValidationInputData));
            }
        }
        #endregion

        #region ClickCommand_Close

        /// <summary>
        /// Close 실행하는 ICommand 멤버
        /// </summary>
        public ICommand ClickCommand_Close
        {
            get { return new CommandBase(BtnClick_Close); }
        }
        /// <summary>
        /// Close 실행되면 호출되는 함수
        /// </summary>
        private void BtnClick_Close(object obj)
        {
            // Leaving the screen resets the mode to GetList before the menu view is shown.
            Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.GetList;
            Common.Engine.MainViewState = MainViewStates.MenuView;
        }
        #endregion

        #region ClickCommand_Input
        public ICommand ClickCommand_Input => new CommandBase(BtnClick_Input);

        public void BtnClick_Input(object obj)
        {
            ResponseModel res;
            string authPassword;
            string authTOTP;
            // This is a substring test, so "rrm" anywhere in the text, for example "rrm 3" or
            // "xrrmx", demands credentials.
            if (RevisionInpuntText.Contains("rrm") == true)
            {
                // The password is checked before the code, so with both empty only the password
                // message appears.
                if (string.IsNullOrWhiteSpace(RevisionPWD))
                {
                    RevisionResultText = "password is empty!";
                    OnPropertyChanged("RevisionResultText");
                    return;
                }
                if (string.IsNullOrWhiteSpace(RevisionOTP))
                {
                    RevisionResultText = "TOTP is empty!";
                    OnPropertyChanged("RevisionResultText");
                    return;
                }
                authPassword = RevisionPWD;
                authTOTP = RevisionOTP;
            }
            else
            {
                // Example: "list" is sent with two empty strings as password and code.
                authPassword = "";
                authTOTP = "";
            }
            res = Common.Engine.RevisionCommand(RevisionInpuntText, authPassword, authTOTP);
            // Two known failure texts are replaced with short messages. Any other reply, success
            // or error, is shown as returned.
            if (res.Msg.Contains("login fail") == true)
            {
                RevisionResultText = "Invalid password!";
            }
            else if (res.Msg.Contains("Invalid a passcode") == true)
            {
                RevisionResultText = "Invalid OTP!";
            }
            else
            {
                RevisionResultText = res.Msg;
            }
        }
        #endregion

        #region ClickCommand_Cleant
        public ICommand ClickCommand_Cleant => new CommandBase(BtnClick_Clean);

        public void BtnClick_Clean(object obj)
        {
            RevisionInpuntText = "";
            RevisionResultText = "";
            OnPropertyChanged("RevisionInpuntText");
            OnPropertyChanged("RevisionResultText");
            // Clearing RevisionOTP through its setter works because the empty string passes the
            // digit filter. Clearing both credentials also sets IsValidationInputData to false.
            RevisionPWD = "";
            RevisionOTP = "";
            OnPropertyChanged("RevisionPWD");
            OnPropertyChanged("RevisionOTP");
        }
        #endregion
    }
}
