/*
 * Modal dialog that asks for an uninstall password and checks it against a server whose base
 * address must be set in Url first. UseDeletePassword asks the server's deleteType.jsp whether a
 * password is needed; once shown, OK or Enter posts the typed password to deleteCheck.jsp, and
 * DialogResult becomes true only when the JSON reply's result field reads true. Both calls parse
 * replies into WebData and treat any failure as false. OnLoaded fills the labels from Korean or
 * English resources.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FBHelper.Model;

namespace FBHelper
{
    /// <summary>
    /// PasswordWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PasswordWindow : Window
    {
        /// <summary>
        /// Base server address; for a Url of X the pages called are X/deleteType.jsp and
        /// X/deleteCheck.jsp.
        /// </summary>
        public string Url { get; set; } = string.Empty;

        public PasswordWindow()
        {
            this.InitializeComponent();
            // Pressing the left button on titleBar starts DragMove, so the window is moved by
            // dragging that element.
            this.titleBar.MouseLeftButtonDown += delegate(object o, MouseButtonEventArgs e) { DragMove(); };
        }

        /// <summary>
        /// 취소 Click 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Cancel_BtnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return false.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 확인 버튼 Click 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OK_BtnClick(object sender, RoutedEventArgs e)
        {
            if (Verify_DeletePW())
            {
                // Setting this closes the dialog with a true result; a wrong password instead
                // keeps it open, shows a warning and clears the box for another try.
                DialogResult = true;
            }
            else
            {
                string txtPwd = string.Empty;
                if (Common.LanguageType())
                {
                    txtPwd = Properties.Resources.Incorrect_DeletePwd;
                }
                else
                {
                    txtPwd = Properties.Resources.Incorrect_DeletePwd_en;
                }
                MessageBox.Show(txtPwd, Properties.Resources.MainTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                this.Password.Password = string.Empty;
            }
        }

        /// <summary>
        /// Enter Key 입력 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordBoxText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The click handler never reads its arguments, so nulls are passed.
                OK_BtnClick(null, null);
            }
        }

        /// <summary>
        /// 삭제 비밀번호 체크
        /// </summary>
        /// <returns>결과-true / 실패-false</returns>
        private bool Verify_DeletePW()
        {
            bool ret = false;
            string result = string.Empty;

            try
            {
                StringBuilder requestBuilder = new StringBuilder();
                // The body is passwd= plus the URL-encoded password, so characters such as & or +
                // and non-ASCII text reach the server intact through the ASCII encoding in
                // HttpRequestFunc.
                requestBuilder.Append(string.Format("passwd={0}", WebUtility.UrlEncode(Password.Password)));

                HttpFuncModel func = new HttpFuncModel();

                if (func.HttpRequestFunc(string.Format("{0}/deleteCheck.jsp", this.Url), requestBuilder.ToString(), out result))
                {
                    JavaScriptSerializer jss = new JavaScriptSerializer();
                    // JavaScriptSerializer fills WebData by property name; a reply such as
                    // {"result":"TRUE"} passes because the comparison ignores case, while a reply
                    // without result keeps the empty default and fails.
                    WebData data = jss.Deserialize<WebData>(result);
                    if (data.result.ToUpper().Equals("TRUE"))
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON, a null result or any other exception ends here and counts as a
                // wrong password.
                Common.Log.Log_Exception(ex.ToString());
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 설정에서 삭제 비밀번호를 사용 여부 체크
        /// </summary>
        /// <returns>결과-true / 실패-false</returns>
        public bool UseDeletePassword()
        {
            string result = string.Empty;
            HttpFuncModel func = new HttpFuncModel();
            // An empty body is posted; a reply other than 200 gives false here without any
            // parsing.
            bool bResult = func.HttpRequestFunc(string.Format("{0}/deleteType.jsp", this.Url), "", out result);
            Common.Log.Log_Info(string.Format("Use delete password : [{0}]", bResult.ToString()));

            if (bResult)
            {
                try
                {
                    JavaScriptSerializer jss = new JavaScriptSerializer();
                    // Only a result of true in any letter case means a password is required; a
                    // reply that cannot be parsed is logged and read as not required.
                    WebData data = jss.Deserialize<WebData>(result);

                    if (data.result.ToUpper().Equals("TRUE"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Common.Log.Log_Exception(ex.ToString());
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The title uses one resource in both languages; the other texts switch on
            // Common.LanguageType.
            this.MainTitle_TextBlock.Text = Properties.Resources.MainTitle;
            if (Common.LanguageType())                                       // Language Setting 
            {
                this.SubMeg1_TextBlock.Text = Properties.Resources.Notice_InputPwd;
                this.SubMeg2_TextBlock.Text = Properties.Resources.Delete_Pwd;
                this.OKBtn.Content = Properties.Resources.OkButton;
                this.CancelBtn.Content = Properties.Resources.CancelButton;
            }
            else
            {
                this.SubMeg1_TextBlock.Text = Properties.Resources.Notice_InputPwd_en;
                this.SubMeg2_TextBlock.Text = Properties.Resources.Delete_Pwd_en;
                this.OKBtn.Content = Properties.Resources.OkButton_en;
                this.CancelBtn.Content = Properties.Resources.CancelButton_en;
            }
        }
    }

    /// <summary>
    /// Server에서 API호출시 return data form
    /// </summary>
    public class WebData
    {
        /// <summary>
        /// API 종료시 return 되는 결과값(Ex. "true", "false")
        /// </summary>
        public string result { get; set; } = string.Empty;

        /// <summary>
        /// API 에러시 return 되는 코드명("OP_INVALID_PARAMS,OP_JSON_PARSE_ERROR,OP_ACCESS_ERROR,OP_UNEXPECTED_ERROR")
        /// </summary>
        public string code { get; set; } = string.Empty;
    }
}
