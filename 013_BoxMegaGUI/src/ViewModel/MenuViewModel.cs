/*
 * Runs the menu shown after login: the allowed-app list, the open-drive and disconnect buttons,
 * and tab switching between the folder view and the allowed-app view. The constructor registers
 * this instance on Common.Engine.MenuView and starts InitializeViewModel on a background task.
 * That task builds the drive label, reads the MAC address and hooks the engine's
 * TabMenu.OnSelected event, which the finalizer later unhooks through Dispose. Tab and button
 * handlers do not act directly. They fill the shared Common.Engine.AllwodAppInfo and change
 * MenuViewState or MainViewState, so the screen that opens next reads the prepared data from the
 * engine. A running folder-manager job blocks tab switching, and when a popup is showing it also
 * blocks disconnect.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using MegaHelper.Model;
using GartaNo.Util;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    public class MenuViewModel : ViewModelBase
    {
        // alw app UI용
        public ObservableCollection<AllowedInfoModel> AllowedList = Common.Engine.AlwApps;

        private string myContents = "222";

        private string _openDriveLabel = string.Empty;
        public string OpenDriveLabel
        {
            get { return _openDriveLabel; }
            set
            {
                _openDriveLabel = value;
                OnPropertyChanged("OpenDriveLabel");
            }

        }

        private string _macAddress = string.Empty;
        public string MacAddress
        {
            get { return _macAddress; }
            set
            {
                _macAddress = value;
                OnPropertyChanged("MacAddress");
            }

        }

        /// <summary>
        /// Setting Common.Engine.MenuView before the background task starts means the engine can
        /// reach this instance as soon as the constructor returns.
        /// </summary>
        public MenuViewModel()
        {
            CyraVan.Trace("[MenuViewModel] Enter");

            Common.Engine.MenuView = this;

            Task.Run(new Action(() => { InitializeViewModel(); }));

            CyraVan.Trace("[MenuViewModel] Leave");
        }

        ~MenuViewModel()
        {
            CyraVan.Trace("[~MenuViewModel] Enter");

            // Unhooks the tab handler at finalization, so the engine's TabMenu does not keep
            // calling into this instance.
            Dispose();

            CyraVan.Trace("[~MenuViewModel] Leave");
        }

        public void Dispose()
        {
            CyraVan.Trace("[~MenuViewModel] Enter");

            if (Common.Engine.TabMenu != null)
            {
                CyraVan.Trace("Common.Engine.TabMenu.OnSelected -= TabMenu_OnSelected;");
                Common.Engine.TabMenu.OnSelected -= TabMenu_OnSelected;
            }

            CyraVan.Trace("[~MenuViewModel] Leave");
        }

        public void InitializeViewModel()
        {
            string temp = Common.GetResString("Button_OpenMegaDrive");
            // Adds the drive in parentheses after the resource text. For example, text "Open" and
            // drive "Z:" give "Open(Z:)".
            OpenDriveLabel = string.Format("{0}({1})", temp, Common.Engine.Connect.Drive);

            MacAddress = Common.Engine.GetMacAddress();

            // Removing the handler before adding it keeps exactly one subscription from this
            // instance, even if initialization runs more than once.
            Common.Engine.TabMenu.OnSelected -= TabMenu_OnSelected;
            Common.Engine.TabMenu.OnSelected += TabMenu_OnSelected;
            CyraVan.Trace("Common.Engine.TabMenu.OnSelected += TabMenu_OnSelected;");

            bool bRet = Common.Engine.GetAlwApp();
        }

        /// <summary>
        /// Returns its outcome through e.Data instead of a return value. A sender that is not a
        /// MenuItemModel gives false.
        /// </summary>
        private void TabMenu_OnSelected(object sender, NMEventArgs e)
        {
            CyraVan.Trace("Enter");

            bool bRet = false;
            MenuItemModel selectItem = sender as MenuItemModel;
            if(selectItem == null)
            {
                e.Data= bRet;
                return;
            }

            // The AllowdedApps view type goes to the allowed-app screen. Every other view type
            // goes to the folder flow.
            CyraVan.Debug(string.Format("### TabMenu_OnSelected {0}", selectItem.ViewType));

            // JoinView / AllowedAppView 및 MegaExplorer 실행..
            if(selectItem.ViewType == MenuViewType.AllowdedApps)
                bRet = Set_Menu_Allowd();
            else
                bRet = Set_Menu_Folder();

            e.Data = bRet;

            CyraVan.Trace("Leave");

            return;
        }

        //instead of using navigation service, use this to navigate
        private bool Set_Menu_Allowd()
        {
            CyraVan.Trace("Enter");

            // allowed app인 경우는 Box/MEGA Explorer가 실행중인 경우는 동작하지 않도록. 
            // MEGA Explorer를 실행한 일반 사용자만 있는 Folder 화면에 있는 경우에도 정상적으로 해제할 수 있도록 처리.
            if (Common.Engine.MenuViewState == MenuViewStates.FolderManager)
            {
                // Only in the folder view, a folder-manager job in the Start, Ing or Error state
                // blocks the switch. The warning is queued on another task, so this method returns
                // false without waiting for the dialog.
                if(Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Start
                    || Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Ing
                    || Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Error)
                {
                    Task.Run(new Action(() => 
                    {
                        Common.RunUI(() => // 쓰레드가 다르기 때문에, UI 쓰레드와 연결 필요..
                        {
                            MessageBox.Show(Common.GetResString("Msg_Warnnig_Processing"),
                                Common.GetResString("MainTitle"), MessageBoxButton.OK);
                        });
                    }));
                    return false;
                }

                // 1. 실행중인 기존 BOX/MEGA Explorer가 있다면 종료.
                string outMountPoint = string.Empty;
                bool retstate = false;
                // The current executable and the mount point are recorded only while a mount
                // exists. Otherwise AllwodAppInfo keeps whatever values it already had.
                Common.Engine.Helper.getMountState(out outMountPoint, out retstate);
                if (retstate == true && !string.IsNullOrWhiteSpace(outMountPoint))
                {
                    Process currentP = Process.GetCurrentProcess();
                    if (currentP != null)
                    {
                        Common.Engine.AllwodAppInfo.FileFullPath = currentP.MainModule.FileName;
                    }

                    Common.Engine.AllwodAppInfo.AccessFolder = outMountPoint;
                    Common.Engine.AllwodAppInfo.IsReadOnly = 0;     // 값은 의미없음.
                    Common.Engine.AllwodAppInfo.IsDelete = false;   // false로 처리해야 realpath만 삭제함.
                }
                // If the engine cannot switch the explorer off, the view stays unchanged and the
                // tab handler reports false.
                var dr = Common.Engine.DisabledMegaExplorer();
                if (dr.Result == false)
                {
                    CyraVan.Warrning(string.Format("### Set_Menu_Allowd. DisabledMegaExplorer is false.", new object[] {}));
                    return false;
                }

                // The MegaExplorer_Off action is recorded before the view changes to the
                // allowed-app manager.
                Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.MegaExplorer_Off;
                Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                CyraVan.Trace("Leave");

                return true;
            }
            else
            {
                // Outside the folder view, the state is assigned only when it differs, and the
                // switch always reports true.
                if (Common.Engine.MenuViewState != MenuViewStates.AllowAppManager)
                    Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                CyraVan.Trace("Leave");
            }

            return true;
        }

        //instead of using navigation service, use this to navigate
        private bool Set_Menu_Folder()
        {
            CyraVan.Trace("Enter");

            // Unlike the allowed-app switch, this one blocks only on Start and Ing, not Error.
            if (Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Start
                || Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Ing)
            {
                Task.Run(new Action(() =>
                {
                    Common.RunUI(() => // 쓰레드가 다르기 때문에, UI 쓰레드와 연결 필요..
                    {
                        MessageBox.Show(Common.GetResString("Msg_Warnnig_Processing"),
                            Common.GetResString("MainTitle"), MessageBoxButton.OK);
                    });
                }));
                return false;
            }

            // BOX Explorer v2로 실행 : 기존에 계속 object로 보내면서 불필요 처리를 수행함. 1회성 실행이므로, 여기서 Allow에 넣고 처리.
            Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.MegaExplorer_On;

            string outMountPoint = string.Empty;
            bool retstate = false;
            Common.Engine.Helper.getMountState(out outMountPoint, out retstate);
            // Only a mounted drive with a non-blank mount point continues to the admin
            // verification screen with true. Every other case returns false.
            if (retstate == true && !string.IsNullOrWhiteSpace(outMountPoint))
            {
                Common.Engine.AllwodAppInfo.IsDelete = false;   // false로 처리해야 realpath만 삭제함.
                Common.Engine.AllwodAppInfo.IsReadOnly = 0;
                Common.Engine.AllwodAppInfo.AccessFolder = outMountPoint;

                Process currentP = Process.GetCurrentProcess();
                if (currentP != null)
                {
                    Common.Engine.AllwodAppInfo.FileFullPath = currentP.MainModule.FileName;

                    Common.Engine.MainViewState = MainViewStates.AdminVerifyFolder; // 관리자 인증 화면 => 연결처리 계속 이어짐.
                    return true;
                }

            }
            CyraVan.Trace("Leave");

            return false;
        }

        // 연결 Click - Menu
        private void BtnClick_OpenMegaDrive(object obj)
        {
            Common.Engine.OpenMegaDrive();
        }

        private bool _isEnableDisconnect = true;
        public bool IsEnableDisconnect
        {
            get { return _isEnableDisconnect; }
            set
            {
                _isEnableDisconnect = value;
                OnPropertyChanged("IsEnableDisconnect");
            }
        }
        // 연결끊기 Click - Menu
        private void BtnClick_Disconnect(object obj)
        {
            // The button is disabled at once, and both paths below enable it again: the warning
            // path after the dialog, the other after teardown.
            IsEnableDisconnect = false;

            // 팝업 출력중이면서, Folder Manager를 수행중
            if (Engine.IsShowPopup &&
                (Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Start
                || Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Ing
                || Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Error))
            {
                Common.RunUI(() => // 쓰레드가 다르기 때문에, UI 쓰레드와 연결 필요..
                {
                    MessageBox.Show(Common.GetResString("Msg_Warnnig_Processing"),
                        Common.GetResString("MainTitle"), MessageBoxButton.OK);
                    IsEnableDisconnect = true;
                });
                return;
            }
            else
            {
                // Teardown runs on a thread-pool task in a fixed order: logout, unmount, a 200 ms
                // pause, service removal, stop, kill, push stop, and then the views reset to
                // Start.
                Task.Run(new Action(() =>
                {
                    Common.Engine.Mega2Logout();
                    Common.Engine.Mega2UnMount();

                    System.Threading.Thread.Sleep(200);

                    // Standard 모드도 동일하게 로그인부터 해야 drive 문제 개선.
                    Common.Engine.Mega2RemoveService();
                    Common.Engine.MegaServiceStop();
                    Common.Engine.MegaServiceKill();
                    Common.Engine.PushServiceStop();

                    Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                    Common.Engine.MainViewState = MainViewStates.Start;
                    IsEnableDisconnect = true;
                }));
            }
        }

        // 삭제 Click - AllowedAPP
        private void BtnClick_Remove(object obj)
        {
            // A direct cast, so a wrong argument type throws. A null argument passes the cast and
            // is then skipped.
            AllowedInfoModel sel = (AllowedInfoModel)obj;
            if (sel != null)
            {
                // The selected entry is copied into the shared AllwodAppInfo together with the Del
                // action, for the verification screen chosen below.
                Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.Del;
                Common.Engine.AllwodAppInfo.SelectUuid = sel.Uuid;
                Common.Engine.AllwodAppInfo.FileFullPath = sel.FileFullPath;
                Common.Engine.AllwodAppInfo.AccessFolder = sel.AccessFolder;
                Common.Engine.AllwodAppInfo.IsReadOnly = sel.IsReadOnly;

                // UseOTP was set during login. It decides whether removal is confirmed by OTP or
                // by password.
                if (Common.Engine.UseOTP)
                    Common.Engine.MainViewState = MainViewStates.AdminVerify;       // otp authentication
                else
                    Common.Engine.MainViewState = MainViewStates.AdminVerifyPassword; // password authentication
            }
        }

        public ICommand ClickCommand_OpenMegaDrivet
        {
            get
            {
                // Each read of a command property returns a new CommandBase wrapping the handler.
                return new CommandBase(new Action<object>(BtnClick_OpenMegaDrive));
            }
        }

        public ICommand ClickCommand_Disconnect
        {
            get
            {
                return new CommandBase(new Action<object>(BtnClick_Disconnect));
            }
        }

        public ICommand ClickCommand_Remove
        {
            get
            {
                return new CommandBase(new Action<object>(BtnClick_Remove));
            }
        }
    }
}
