/*
 * View model for a confirmation step that asks for a password and a one-time code before the
 * engine carries out the action named by Common.Engine.AllwodAppInfo.ActionState (Add, Del, Mod,
 * MegaExplorer_On or MegaExplorer_Off). Verify reads both secrets from the PasswordBoxes passed as
 * the command parameter and calls the engine. On success it sets a completion message and an OK
 * callback, then switches the main view to Complete; on failure it shows a message box. Cancel
 * returns to a view chosen by the same mode. The OTP and PWD properties only drive
 * IsValidationInputData, which reports whether both fields are filled.
 */
using System;
using System.Windows.Input;
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using MegaHelper.Model;
using GartaNo.Util;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;

namespace BoxMegaGUI.ViewModel
{
    public class AdminverifyFolderViewModel : ModelBase
    {
        #region PROPERTIES

        private string _openDriveLabel = string.Empty;
        public string OpenDriveLabel
        {
            get => _openDriveLabel;
            set
            {
                _openDriveLabel = value;
                OnPropertyChanged(nameof(OpenDriveLabel));
            }
        }

        private string _OTP = string.Empty;
        /// <summary>
        /// Only digit strings are stored. The pattern matches any non-digit run, so "0421" is kept,
        /// while "04a1" is dropped and the previous value stays. An empty string has no match and
        /// is accepted, which lets the field be cleared.
        /// </summary>
        public string OTP
        {
            get => _OTP;
            set
            {
                string input = value;
                Regex rx = new Regex(@"[^0-9]+");
                if (rx.IsMatch(input))
                {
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
            get => _PWD;
            set
            {
                _PWD = value;
                OnPropertyChanged(nameof(PWD));
                setValidationInputData();
            }
        }

        /// <summary>
        /// Recomputed after each accepted change to OTP or PWD. A whitespace-only password still
        /// counts as filled, because only null or empty is tested.
        /// </summary>
        void setValidationInputData()
        {
            bool b1 = !string.IsNullOrEmpty(OTP);
            bool b2 = !string.IsNullOrEmpty(PWD);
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

        public AdminverifyFolderViewModel()
        {
            // Example: if Drive is "D:", the label reads "Target dirve is (D:)".
            OpenDriveLabel = String.Format("{0}({1})", "Target dirve is ", Common.Engine.Connect.Drive);
        }

        #region ADD CommandBase

        /// <summary>
        /// Verify를 실행하는 ICommand 멤버
        /// </summary>
        public ICommand ClickCommand_Verify
        {
            // Each read of this property creates a new CommandBase.
            get { return new CommandBase(BtnClick_Verify); }
        }
        /// <summary>
        /// Verify 실행되면 호출되는 함수
        /// </summary>
        private void BtnClick_Verify(object obj)
        {
            // obj is expected to be an object array holding the password box at index 0 and the
            // code box at index 1, both PasswordBoxes.
            if (obj == null) return;
            // The secrets come from the boxes, not from the OTP and PWD properties, so the engine
            // gets whatever the boxes hold at click time.
            var storageObj = obj as object[];
            PasswordBox passwordBox = storageObj[0] as PasswordBox;
            PasswordBox otpBox = storageObj[1] as PasswordBox;
            string value;
            string totp;
            value = passwordBox.Password;
            totp = otpBox.Password;

            // A blank or whitespace-only password or code ends the call silently, with no engine
            // request and no message.
            if (string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(totp))
            {
                return;
            }

            ResponseModel res;
            // MegaExplorer_On uses its own engine call. Every other mode, including
            // MegaExplorer_Off, goes through AlwApp with the same two secrets.
            if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
            {
                res = Common.Engine.ActiveMegaExplorer(value, totp);
            }
            else
            {
                res = Common.Engine.AlwApp(value, totp);
            }
            // Success is either the Result flag or a reply message containing "Success" or
            // "success", so the message text alone can make the call count as successful.
            if (res.Result == true || res.Msg.Contains("Success") == true || res.Msg.Contains("success") == true)
            {
                Common.Engine.Completed.IsShowImage = false;
                string strError = "";
                // MegaExplorer_Off and any unlisted mode leave the completion message empty.
                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
                {
                    strError = Common.GetResString("MegaExplorer_Allowed");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Add)
                {
                    strError = Common.GetResString("Allowed_True_Add");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Del)
                {
                    strError = Common.GetResString("Allowed_True_Del");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Mod)
                {
                    strError = Common.GetResString("Allowed_True_Mod");
                }
                else
                {
                    // none
                }
                Common.Engine.Completed.Msg = strError;
                // OKAction is assigned before MainViewState switches to Complete, so the callback
                // is already in place when that state takes effect.
                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On || Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_Off)
                {
                    // ActionState is read when the callback runs, not when verification finished.
                    // The callback clears OKAction itself once it has navigated.
                    Common.Engine.Completed.OKAction = () =>
                    {
                        CyraVan.Debug($"MegaExplorer Completed Start", "BtnClick_Verify", 145, "C:\\Eldadex\\fbmega2_windows_client\\BoxMegaGUI\\ViewModel\\AdminverifyFolderViewModel.cs");
                       
                        Common.Engine.MainViewState = MainViewStates.MenuView;
                        // After turning the explorer on, the menu opens the folder manager on its
                        // tab. Any other state here lands on the allowed-app manager.
                        if (Common.Engine.AllwodAppInfo.ActionState != AlwAppMode.MegaExplorer_On)
                        {
                            Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                        }
                        else
                        {
                            Common.Engine.MenuViewState = MenuViewStates.FolderManager;
                            Common.Engine.TabMenu.SelectedTab = Common.Engine.TabMenu.TabItems[1];
                        }
                        CyraVan.Debug($"MegaExplorer Completed End", "BtnClick_Verify", 153, "C:\\Eldadex\\fbmega2_windows_client\\BoxMegaGUI\\ViewModel\\AdminverifyFolderViewModel.cs");
                        Common.Engine.Completed.OKAction = null;
                    };
                    Common.Engine.MainViewState = MainViewStates.Complete;
                }
                else
                {
                    // For Add, Del and Mod, OK only returns to the menu view.
                    Common.Engine.Completed.OKAction = () => Common.Engine.MainViewState = MainViewStates.MenuView;
                    Common.Engine.MainViewState = MainViewStates.Complete;
                }
            }
            else 
            {
                string strError = "";
                // The explorer modes add no prefix. Add, Del and Mod prefix the engine message
                // with a failure text from the resources.
                if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
                {
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_Off)
                {
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Add)
                {
                    strError = Common.GetResString("Allowed_False_Add");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Del)
                {
                    strError = Common.GetResString("Allowed_False_Del");
                }
                else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.Mod)
                {
                    strError = Common.GetResString("Allowed_False_Mod");
                }
                else
                {
                    // none
                }
                // Example: Del failing with message "denied" shows the Allowed_False_Del text,
                // then ". denied". With an empty prefix, only the engine message is shown.
                if (!string.IsNullOrWhiteSpace(strError))
                {
                    strError += ". ";
                }
                // A reply containing "null" anywhere, or an empty reply, is shown as "no
                // response".
                if (res.Msg.Contains("null") || res.Msg.Length <= 0) res.Msg = "no response";
                System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow, String.Format("{0}{1}", strError, res.Msg));
            }
        }
        #endregion      

        #region Cancel CommandBase

        /// <summary>
        /// Cancel을 실행하는 ICommand 멤버
        /// </summary>
        public ICommand ClickCommand_Cancel
        {
            get { return new CommandBase(BtnClick_Cancel); }
        }

        /// <summary>
        /// Where Cancel goes depends on the mode. MegaExplorer_On resets to GetList and selects the
        /// first tab. MegaExplorer_Off returns to the folder manager on the second tab and leaves
        /// the mode unchanged. Del resets to GetList. Add, Mod and any other mode go to the
        /// AllowedInfo view.
        /// </summary>
        private void BtnClick_Cancel(object obj)
        {
            if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_On)
            {
                Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.GetList;
                Common.Engine.MainViewState = MainViewStates.MenuView;
                Common.Engine.TabMenu.SelectedTab = Common.Engine.TabMenu.TabItems[0];
            }
            else if (Common.Engine.AllwodAppInfo.ActionState == AlwAppMode.MegaExplorer_Off)
            {
                Common.Engine.MenuViewState = MenuViewStates.FolderManager;
                Common.Engine.MainViewState = MainViewStates.MenuView;
                Common.Engine.TabMenu.SelectedTab = Common.Engine.TabMenu.TabItems[1];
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
        #endregion
    }
}
