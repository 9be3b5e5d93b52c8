/*
 * Shows the product logo and decides which login, settings and password menus are visible, all
 * read from the shared Common.Instance state (login flag, web policy and UI theme). Each getter
 * reads that state again on every access and caches nothing. A single close command is created on
 * first use and closes whatever Window the view passes as its parameter.
 */
using System.Windows;
using System.Windows.Input;
using Box.Model;
using GartaNo.Util;

namespace Box.ViewModel
{
    /// <summary>
    /// 프로그램 정보
    /// </summary>
    public class InformationViewModel : ModelBase
    {
        #region Variants

        /// <summary>
        /// Backing field for CloseCommand; it stays null until the property is first read and is
        /// then reused.
        /// </summary>
        private CommandBase closeCommand;

        #endregion

        #region Property

        /// <summary>
        /// 타이틀 로고 경로
        /// </summary>
        public string ProductLogo
        {
            get { return Common.TitleImage; }
        }

        /// <summary>
        /// 로그인 관련
        /// </summary>
        public Visibility IsLoginVisibility
        {
            get { return Common.Instance.bLoginState ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility ConfigMenuVisibility
        {
            get
            {
                // Before login the settings button is hidden while the reset-password policy is
                // on. After login the theme setting alone decides.
                if (!Common.Instance.bLoginState)
                {
                    return Common.Instance.WebPolicy.ResetPW ? Visibility.Collapsed : Visibility.Visible;
                }
                else
                {
                    return Common.Instance.UIThema.Menu_ShowMainConfigBtn ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 비밀번호 변경 메뉴 표시 여부
        /// </summary>
        public Visibility ChangePasswordVisibility
        {
            get
            {
                if (Common.Instance.bLoginState)
                {
                    return Common.Instance.WebPolicy.UseChangePassword ? Visibility.Visible : Visibility.Collapsed;
                }
                else //case of reset password
                {
                    // Before login this menu serves password reset, so it appears only when both
                    // the policy and the theme enable it.
                    return Common.Instance.WebPolicy.ResetPW && Common.Instance.UIThema.ResetPassword ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }


        #endregion

        #region Command

        /// <summary>
        /// 화면 닫기
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (closeCommand == null)
                {
                    closeCommand = new CommandBase(Close);
                }

                return closeCommand;
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// 화면 닫기
        /// </summary>
        /// <param name="commandParameter">닫을 화면</param>
        private void Close(object commandParameter)
        {
            // The binding must pass the Window itself. Any other parameter makes this cast yield
            // null.
            Window window = commandParameter as Window;
            window.Close();
        }
        #endregion
    }
}
