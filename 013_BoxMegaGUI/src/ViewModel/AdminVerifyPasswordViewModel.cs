/*
 * Verifies the administrator password, with no OTP, for a pending allowed-app action and then
 * moves the UI on. The constructor builds a shortened label from the shared
 * Common.Engine.AllwodAppInfo.FileFullPath and takes its heading from
 * Common.Engine.AppVerificationText, so both must be set before this view model is created. Verify
 * reads the password from a PasswordBox passed as the command parameter and calls
 * Common.Engine.AlwApp. It then either shows a failure MessageBox or fills Common.Engine.Completed
 * and switches MainViewState to Complete. Every branch, cancel included, is chosen by
 * AllwodAppInfo.ActionState.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using MegaHelper.Model;
using GartaNo.Util;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    public class AdminVerifyPasswordViewModel : ModelBase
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
        private string _PWD = string.Empty;
        public string PWD
        {
            get { return _PWD; }
            set
            {
                _PWD = value;
                OnPropertyChanged("PWD");
                // Every edit of PWD re-evaluates IsValidationInputData, so the flag changes with
                // the text.
                setValidationInputData();
            }
        }
        private void setValidationInputData()
        {
            // Only emptiness is checked, so a single space counts as valid here, while
            // BtnClick_Verify rejects whitespace-only input.
            bool isOk1 = !string.IsNullOrEmpty(PWD);

            IsValidationInputData = isOk1;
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

        public AdminVerifyPasswordViewModel()
        {
            // A null FileFullPath makes Path.GetFileName return null, and fileName.Length would
            // then throw, so the path must be set before construction.
            var path = Common.Engine.AllwodAppInfo.FileFullPath;
            var fileName = Path.GetFileName(path);
            var fileNameThreshold20 = fileName;
            // A name over 16 characters keeps only its last 16 behind an ellipsis, which also
            // keeps the extension: "VeryLongApplicationName.exe" (27 chars) becomes
            // "...licationName.exe".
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
            // The parameter must be an object array with the PasswordBox at index 0. A null
            // parameter does nothing, and a non-array parameter throws at the cast.
            if (obj == null) return;
            var passwordGroup = (object[])obj;
            var passwordBox = passwordGroup[0] as PasswordBox;

            //1. 패스워드 체크
            var password = passwordBox.Password;
            // The password comes from the PasswordBox, not from PWD, and blank or whitespace input
            // stops here before any engine call.
            if (string.IsNullOrWhiteSpace(password))
            {
                MessageBox.Show("Password is empty!");
                return;
            }

            //1.2 App Allow On
            var rspModel = Common.Engine.AlwApp(password, "");
            // The empty string is passed to AlwApp as the OTP argument. The call counts as a
            // failure only when Result is false and Msg contains neither "Success" nor "success",
            // so a response with Result false and Msg "Success" takes the success path.
            if (rspModel.Result == false && rspModel.Msg.Contains("Success") == false && rspModel.Msg.Contains("success") == false)
            {
                //실패 안내
                string valueComment = "";
                // Only Add, Del and Mod get a localized prefix. The MegaExplorer modes and any
                // other state leave it empty.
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
                if (string.IsNullOrWhiteSpace(valueComment) == false)
                {
                    // The separator is added only when there is a prefix, giving for example
                    // "<Allowed_False_Add text>. no response.".
                    valueComment += ". ";
                }
                // The checks run in order and the first match wins, so a Msg containing both
                // "null" and "Invalid request" shows "no response.". Any text that matches none of
                // them is reported as a password or OTP mismatch.
                if (rspModel.Msg.Contains("null") || rspModel.Msg.Length <= 0)
                {
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}{"no response."}");
                }
                else if (rspModel.Msg.Contains("Invalid request"))
                {
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}{"Already registered app."}");
                }
                else if (rspModel.Msg.Contains("not allowed device"))
                {
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}{"not allowed device."}");
                }
                else if (rspModel.Msg.Contains("Already configured"))
                {
                    // In this case only the prefix is shown.
                    _ = MessageBox.Show(Application.Current.MainWindow, $"{valueComment}");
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
                // The success text is picked from resource keys by mode. MegaExplorer_Off and
                // unlisted modes leave Completed.Msg empty.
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
                // Both MegaExplorer modes install an OK action that returns to MenuView and opens
                // AllowAppManager unless the state is MegaExplorer_On. The action clears
                // Completed.OKAction after it runs, so it fires only once.
                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On || Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_Off)
                {
                    Common.Engine.Completed.OKAction = new Action(() =>
                    {
                        CyraVan.Debug($"MegaExplorer Completed Start");
                        Common.Engine.MainViewState = MainViewStates.MenuView;
                        {
                            // ActionState is read when the OK action runs, not when the action is
                            // created.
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
                    // The OK action is already stored when MainViewState switches to Complete.
                    Common.Engine.MainViewState = MainViewStates.Complete;
                }
                else
                {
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
        /// Cancel routes by mode. MegaExplorer_On resets to GetList and selects the first tab.
        /// MegaExplorer_Off opens FolderManager on the second tab. Del resets to GetList in
        /// MenuView. Add, Mod and any other mode return to AllowedInfo, where AllwodAppInfo still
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
