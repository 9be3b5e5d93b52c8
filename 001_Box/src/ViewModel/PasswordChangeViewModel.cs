/*
 * Runs a password-change dialog. The change command takes three PasswordBoxes and checks them in
 * order: the current password against the stored login password, the new one against the shared
 * validation rules, then the confirmation against the new one. The first failed check shows a
 * message and stops. If all pass, the code posts a URL-encoded form to the server, shows a result
 * message and sets DialogResult on the shared InformationWindow so the caller learns the outcome.
 * Both commands are built anew on each property read.
 */
using System;
using System.Text;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Box.Model;
using static Box.ViewModel.Message_ViewModel;
using GartaNo.Util;
using System.Net;

namespace Box.ViewModel
{
    public class PasswordChangeViewModel
    {
        #region Command
        /// <summary>
        /// 비밀번호 변경하기
        /// </summary>
        public ICommand PWChangeCommand
        {
            get
            {
                return new CommandBase(this.PasswordChange);
            }
        }
        /// <summary>
        /// 비밀번호 변경하기
        /// </summary>
        /// <param name="obj"></param>
        private void PasswordChange(object obj)
        {
            // Expects an array of at least three PasswordBoxes in the order current, new,
            // confirmation.
            object[] pwInfo = obj as object[];
            var pwBox0 = pwInfo[0] as PasswordBox;
            var pwBox1 = pwInfo[1] as PasswordBox;
            var pwBox2 = pwInfo[2] as PasswordBox;

            // This is a case-sensitive ordinal match against the password held in memory since
            // login.
            if(!pwBox0.Password.Equals(Common.Instance.LoginPassword))
            {
                Common.Instance.ShowMessageBox(Common.Instance.GetString("Incorrect_UserPwd"), Common.Instance.InformationWindow, ButtonType.TYPE_OK, "", false);
                return;
            }
            
            string msg = string.Empty;
            // ValidatePassword supplies the text shown to the user when the new password is
            // rejected.
            if (!Common.Instance.ValidatePassword(pwBox1.Password, out msg))
            {
                Common.Instance.ShowMessageBox(msg, Common.Instance.InformationWindow, ButtonType.TYPE_OK, "", false);
                return;
            }
            // The match is checked only after validation, so a mismatch is reported only for a new
            // password that would otherwise be accepted.
            if (!pwBox1.Password.Equals(pwBox2.Password))
            {
                Common.Instance.ShowMessageBox(Common.Instance.GetString("Incorrect_ConfirmPwd"), Common.Instance.InformationWindow, ButtonType.TYPE_OK, "", false);
                return;
            }
                        
            try
            {
                string strRetMsg = string.Empty;

                StringBuilder sb = new StringBuilder();
                // UrlEncode escapes reserved characters and turns spaces into '+', so "a b" is
                // sent as "a+b".
                sb.Append("userid=" + WebUtility.UrlEncode(Common.Instance.LoginID) + "&");
                // Sends the stored password, which the first check has already shown equals what
                // the user typed.
                sb.Append("pw=" + WebUtility.UrlEncode(Common.Instance.LoginPassword) + "&");
                // The confirmation box is used here; by this point it equals the new password.
                sb.Append("npw=" + WebUtility.UrlEncode(pwBox2.Password));

                // The protocol string is placed directly before the server address with no
                // separator added.
                Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/grpPassChange.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP)
                    , sb.ToString(), out strRetMsg);

                // Any non-empty reply counts as success; its content is not inspected.
                if (!string.IsNullOrEmpty(strRetMsg))
                {
                    Common.Instance.ShowMessageBox(Application.Current.Resources["PwdChange_Complate"] as string, Common.Instance.InformationWindow, ButtonType.TYPE_OK, "", false);
                    Common.Instance.InformationWindow.DialogResult = true;
                }
                else
                {
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("PwdChange_Error"), Common.Instance.InformationWindow, ButtonType.TYPE_OK, "", false);
                    Common.Instance.InformationWindow.DialogResult = false;
                }
                
                Common.Instance.InformationWindow.Close();
            }
            catch (Exception ex)
            {
                Common.Instance.ShowMessageBox(Common.Instance.GetString("PwdChange_Error"), Common.Instance.InformationWindow, ButtonType.TYPE_OK, "", false);
                // The full exception text, stack trace included, goes to the log.
                CyraVan.Exception(ex.ToString());
                Common.Instance.InformationWindow.DialogResult = false;
            }
        }
        /// <summary>
        /// 윈도우 닫기
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new CommandBase(this.CloseWindow);
            }
        }
        /// <summary>
        /// 윈도우 닫기
        /// </summary>
        /// <param name="obj"></param>
        private void CloseWindow(object obj)
        {
            // False tells the code that opened the dialog that nothing was changed.
            Common.Instance.InformationWindow.DialogResult = false;
            Common.Instance.InformationWindow.Close();
        }

        #endregion
    }
}
