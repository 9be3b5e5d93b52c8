/*
 * Backs the change-user-name dialog, which passes its own window as the command parameter. Run
 * checks the entered name and sends it with UserId to the appliance through
 * BridgeWrapper.BoxApplianceSetUserInfo. It then closes the window with a DialogResult that tells
 * the caller whether the change succeeded.
 */
using BoxMini.Model;
using GrpClient;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace BoxMini.ViewModel
{
    public class ChangeUserNameViewModel
    {
        public string UserId { get; set; } = string.Empty;
        public string InpuTextName { get; set; } = string.Empty;

        public ChangeUserNameViewModel()
        {

        }

        /// <summary>
        /// Each get returns a new CommandBase with no CanExecute predicate, so the command is
        /// always enabled.
        /// </summary>
        public ICommand Minimize_Command
        {
            get
            {
                return new CommandBase(new Action<object>(MinimizeWindow));
            }
        }

        public ICommand Close_Command
        {
            get
            {
                return new CommandBase(new Action<object>(CloseWindow));
            }
        }

        public ICommand Run_Command
        {
            get
            {
                return new CommandBase(new Action<object>(Run));
            }
        }

        #region Command
        public void MinimizeWindow(object obj)
        {
            ((Window)obj).WindowState = WindowState.Minimized;
        }

        public void CloseWindow(object obj)
        {
            ((Window)obj).DialogResult = false;
            ((Window)obj).Close();
        }

        // Names containing special characters are rejected.
        public void Run(object obj)
        {

            Window win = obj as Window;

            // An empty name is reported and the window stays open for another try.
            if (String.IsNullOrEmpty(InpuTextName) == true)
            {
                Common.Instance.ShowMessageBox(win, "", Common.GetString("InputName"), MessageViewModel.ButtonType.TYPE_OK);
                return;
            }
            // Removes every character that is not an ASCII letter, digit or Hangul syllable, then
            // compares the result with the input. For example "Kim 1" becomes "Kim1", which
            // differs, so spaces fail as well as punctuation.
            string result = Regex.Replace(InpuTextName, @"[^a-zA-Z0-9가-힣]", "", RegexOptions.Singleline);
            if (InpuTextName.Equals(result) == false)
            {
                Common.Instance.ShowMessageBox(win, "", Common.GetString("InputUserNameError"), MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            // The third argument is passed as null. A return of 0 is success; any other code is
            // shown through Common.DisplayError with the name-change message.
            int ret = BridgeWrapper.BoxApplianceSetUserInfo(UserId, InpuTextName, null);
            if (ret != 0)
            {
                Common.DisplayError(win, ret, (int)Common.ErrMsgType.DEFAULT, Common.GetString("ChangeNameError"));
                win.DialogResult = false;
            }
            else
            {
                win.DialogResult = true;
            }

            win.Close();
        }
        #endregion
    }
}
