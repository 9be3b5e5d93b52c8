/*
 * Starts the add and remove flows for allowed apps by preparing the shared
 * Common.Engine.AllwodAppInfo and switching Common.Engine.MainViewState.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using GartaNo.Util;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    /// <summary>
    /// 실행앱 관리
    /// </summary>
    public class AllowAppManagerViewModel : ModelBase
    {
        /// <summary>
        /// 앱 추가 명령
        /// </summary>
        /// <value>앱 추가 명령</value>
        public ICommand ClickCommand_Add_AllowdApp
        {
            get => new CommandBase(BtnClick_Add_AllowdApp);
        }
        private void BtnClick_Add_AllowdApp(object obj)
        {
            // ActionState is assigned after Init, so Add is the mode in effect once the
            // AllowedInfo screen opens.
            Common.Engine.AllwodAppInfo.Init();
            Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.Add;
            Common.Engine.MainViewState = MainViewStates.AllowedInfo;
        }
        /// <summary>
        /// 제거 명령
        /// </summary>
        /// <value>제거 명령</value>
        public ICommand ClickCommand_Remove
        {
            get => new CommandBase(BtnClick_Remove);
        }
        private void BtnClick_Remove(object obj)
        {
            // The parameter is cast to AllowedInfoModel, so any other type throws. A null
            // parameter passes the cast and is ignored.
            var clicedItem = (AllowedInfoModel)obj;
            if(clicedItem is null == false)
            {
                // The clicked row is copied field by field into the shared model, which the
                // verification screens and their cancel logic read later.
                Common.Engine.AllwodAppInfo.ActionState = AlwAppMode.Del;
                Common.Engine.AllwodAppInfo.SelectUuid = clicedItem.Uuid;
                Common.Engine.AllwodAppInfo.FileFullPath = clicedItem.FileFullPath;
                Common.Engine.AllwodAppInfo.Path = clicedItem.Path;
                Common.Engine.AllwodAppInfo.Processname = clicedItem.Processname;
                Common.Engine.AllwodAppInfo.AccessFolder = clicedItem.AccessFolder;
                Common.Engine.AllwodAppInfo.IsReadOnly = clicedItem.IsReadOnly;
                // UseOTP chooses between the password-and-TOTP screen and the password-only
                // screen.
                if (Common.Engine.UseOTP)
                    Common.Engine.MainViewState = MainViewStates.AdminVerify;
                else
                    Common.Engine.MainViewState = MainViewStates.AdminVerifyPassword;
            }
        }

        /// <summary>
        /// 실행 리스트
        /// </summary>
        /// <value>실행 리스트</value>
        public ObservableCollection<AllowedInfoModel> AllowedList = Common.Engine.AlwApps;
        private AllowedInfoModel selected = null;
    }
}
