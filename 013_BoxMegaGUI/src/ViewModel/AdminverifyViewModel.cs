/*
 * Verifies the administrator password plus a TOTP code for a pending allowed-app or MegaExplorer
 * action, then reports the failure or moves the UI to the completion screen. The constructor reads
 * the shared Common.Engine.AllwodAppInfo.FileFullPath and AppVerificationText, so the caller sets
 * both before this view model is created. On verify, both secrets come from two PasswordBox
 * controls passed as an object array. MegaExplorer_On calls Common.Engine.ActiveMegaExplorer and
 * every other mode calls Common.Engine.AlwApp. The returned Result and Msg choose the failure text
 * or fill Common.Engine.Completed, and cancel uses ActionState to decide where to return.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using MegaHelper.Model;
using GartaNo.Util;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    public class AdminverifyViewModel : ModelBase
    {
        private string _adminVerifyAppTitle = string.Empty;
        public string AdminVerifyAppTitle
        {
            get { return _adminVerifyAppTitle; }
            set
            {
                _adminVerifyAppTitle = value;
                OnPropertyChanged("AdminVerifyAppTitle");
            }
        }
        private string _selectedAppPath = string.Empty;
        public string SelectedAppPath
        {
            get { return _selectedAppPath; }
            set
            {
                _selectedAppPath = value;
                OnPropertyChanged("SelectedAppPath");
            }
        }
        private string _OTP = string.Empty;
        public string OTP
        {
            get { return _OTP; }
            set
            {
                var tempValue = value;
                // Any run of non-digits rejects the whole value and keeps the previous OTP. "0123"
                // is stored and "12a4" is dropped. "" is stored because the pattern needs at least
                // one character to match.
                var regex = new Regex("[^0-9]+"); //regex that matches disallowed text
                if (regex.IsMatch(tempValue))
                {
                    return;
                }
                else
                {
                    _OTP = value;
                    OnPropertyChanged("TOTP");
                    setValidationInputData();
                }
            }
        }
        private string _PWD = string.Empty;
        public string PWD
        {
            get { return _PWD; }
            set
            {
                _PWD = value;
                OnPropertyChanged("PWD");
                setValidationInputData();
            }
        }
        private void setValidationInputData()
        {
            // Both fields must be non-empty. Whitespace alone passes here, but BtnClick_Verify
            // rejects it.
            bool isOk1 = !string.IsNullOrEmpty(OTP);
            bool isOk2 = !string.IsNullOrEmpty(PWD);

            IsValidationInputData = isOk1 && isOk2;
        }

        private bool _IsValidationInputData = false;
        public bool IsValidationInputData
        {
            get { return _IsValidationInputData; }
            set
            {
                _IsValidationInputData = value;
                OnPropertyChanged("IsValidationInputData");
            }
        }
        private string _selectedApp = string.Empty;
        public string SelectedApp
        {
            get { return _selectedApp; }
            set
            {
                _selectedApp = value;
                OnPropertyChanged("SelectedApp");
            }
        }

        public AdminverifyViewModel()
        {
            var path = Common.Engine.AllwodAppInfo.FileFullPath;
            var fileName = Path.GetFileName(path);
            var fileNameThreshold20 = fileName;
            // A long name is cut to its last 16 characters behind an ellipsis:
            // "SetupInstaller_x64.exe" (22 chars) becomes "...nstaller_x64.exe".
            if (fileName.Length > 16)
                fileNameThreshold20 = "..." + fileName.Substring(fileName.Length - 16);

            SelectedAppPath = $"{"Selected App is "}({fileNameThreshold20})";
            AdminVerifyAppTitle = Common.Engine.AppVerificationText;
        }

        public ICommand ClickCommand_Verify
        {
            get => new CommandBase(BtnClick_Verify);
        }
        private void BtnClick_Verify(object obj)
        {
            // The parameter must be an object array with the password PasswordBox at index 0 and
            // the TOTP PasswordBox at index 1. A null parameter does nothing.
            if (obj == null) return;
            var passwordGroup = (object[])obj;
            var passwordBox = passwordGroup[0] as PasswordBox;
            var TOTPBox = passwordGroup[1] as PasswordBox;

            //1. OTP와 패스워드 체크
            var password = passwordBox.Password;
            var TOTP = TOTPBox.Password;
            // The password is checked before the TOTP, so when both are blank only the password
            // message appears. No engine call is made until both are non-blank.
            if (string.IsNullOrWhiteSpace(password))
            {
                MessageBox.Show("Password is empty!");
                return;
            }
            if (string.IsNullOrWhiteSpace(TOTP))
            {
                MessageBox.Show("TOTP is empty!");
                return;
            }
            //1.1 Active Explorer
            ResponseModel returnValue;
            // Only MegaExplorer_On uses ActiveMegaExplorer. MegaExplorer_Off, Add, Del and Mod all
            // go through AlwApp with the same password and TOTP.
            if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
            {
                returnValue = Common.Engine.ActiveMegaExplorer(password, TOTP);
            }
            else
            {
                //1.2 App Allow On
                returnValue = Common.Engine.AlwApp(password, TOTP);
            }

            // Result false alone is not a failure: if Msg contains "Success" or "success", the
            // success path runs.
            if (returnValue.Result == false && returnValue.Msg.Contains("Success") == false && returnValue.Msg.Contains("success") == false)
            {
                //실패 안내
                string valueComment = "";
                // A localized prefix exists only for Add, Del and Mod, so MegaExplorer failures
                // show just the reason.
                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
                {

                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_Off) 
                {

                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Add)
                {
                    valueComment = Common.GetResString("Allowed_False_Add");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Del)
                {
                    valueComment = Common.GetResString("Allowed_False_Del");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Mod)
                {
                    valueComment = Common.GetResString("Allowed_False_Mod");
                }
                else
                {
                    //no action
                }
                if(string.IsNullOrWhiteSpace(valueComment) == false)
                {
                    valueComment += ". ";
                }

                // The checks are ordered and the first match decides: "null" or an empty Msg, then
                // "Invalid request", "connection", "not allowed device" and "Already configured".
                // A Msg holding both "connection" and "not allowed device" therefore shows
                // "Connection fail.". Unmatched text is reported as a password or OTP mismatch.
                if (returnValue.Msg.Contains("null") || returnValue.Msg.Length <= 0)
                {
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}{"no response."}");
                }
                else if (returnValue.Msg.Contains("Invalid request"))
                {
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}{"Already registered app."}");
                }
                else if(returnValue.Msg.Contains("connection"))
                {
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}{"Connection fail."}");
                }
                else if (returnValue.Msg.Contains("not allowed device"))
                {
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}{"not allowed device."}");
                }
                else if (returnValue.Msg.Contains("Already configured"))
                {
                    // Unlike the other cases, the engine's own Msg is shown on a new line after
                    // the prefix.
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}\r\n{returnValue.Msg}");
                }
                else
                {
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}{"password or OTP mismatch."}");
                }
            }
            else
            {
                //성공 안내
                Common.Engine.Completed.IsShowImage = false;
                // The success text comes from resource keys by mode. MegaExplorer_Off has no key
                // and leaves Completed.Msg empty.
                var valueComment = "";
                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
                {
                    valueComment = Common.GetResString("MegaExplorer_Allowed");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Add)
                {
                    valueComment = Common.GetResString("Allowed_True_Add");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Del)
                {
                    valueComment = Common.GetResString("Allowed_True_Del");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Mod)
                {
                    valueComment = Common.GetResString("Allowed_True_Mod");
                }
                else
                {
                    //no action
                }
                Common.Engine.Completed.Msg = valueComment;
                // For both MegaExplorer modes the OK action returns to MenuView and opens
                // AllowAppManager unless the mode is MegaExplorer_On at the moment the action
                // runs. It then clears Completed.OKAction.
                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On || Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_Off)
                {
                    Common.Engine.Completed.OKAction = new Action(() =>
                        {
                            CyraVan.Debug($"MegaExplorer Completed Start");
                            Common.Engine.MainViewState = MainViewStates.MenuView;
                            {
                                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
                                {

                                }
                                else
                                {
                                    Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                                }
                            }
                            CyraVan.Debug($"MegaExplorer Completed End");
                            Common.Engine.Completed.OKAction = null;
                        });
                    // MainViewState switches to Complete only after the OK action is in place.
                    Common.Engine.MainViewState = MainViewStates.Complete;
                }
                else
                {
                    // Add, Del and Mod only return to MenuView when OK is pressed.
                    Common.Engine.Completed.OKAction = new Action(() => Common.Engine.MainViewState = MainViewStates.MenuView);
                    Common.Engine.MainViewState = MainViewStates.Complete;
                }
            }
        }

        public ICommand ClickCommand_Cancel
        {
            get => new CommandBase(BtnClick_Cancel);
        }
        /// <summary>
        /// Cancel sends the user back by mode. MegaExplorer_On resets ActionState to GetList and
        /// selects TabItems[0]. MegaExplorer_Off opens FolderManager and selects TabItems[1]. Del
        /// resets to GetList. Add, Mod and others return to AllowedInfo, where AllwodAppInfo still
        /// holds the entered data.
        /// </summary>
        private void BtnClick_Cancel(object obj)
        {
            if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
            {
                Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.GetList;
                Common.Engine.MainViewState = MainViewStates.MenuView;
                {
                    Common.Engine.TabMenu.SelectedTab = Common.Engine.TabMenu.TabItems[0];
                }
            }
            else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_Off)
            {
                Common.Engine.MenuViewState = MenuViewStates.FolderManager;
                Common.Engine.MainViewState = MainViewStates.MenuView;
                {
                    Common.Engine.TabMenu.SelectedTab = Common.Engine.TabMenu.TabItems[1];
                }
            }
            else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Del)
            {
                Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.GetList;
                Common.Engine.MainViewState = MainViewStates.MenuView;
            }
            else
            {
                Common.Engine.MainViewState = MainViewStates.AllowedInfo;
            }
        }
    }
}
