/*
 * Backs the screen where an allowed app is set up before admin verification. It edits the shared
 * Common.Engine.AllwodAppInfo directly, covering the executable, the access-type code and the
 * access folder on the mounted Mega drive. AllowedViewMode switches between the main form and a
 * folder picker that lists the single drive reported by Helper.getMountState. Next requires the
 * model's own validation and a folder on the Mega drive, then moves to AdminVerify or
 * AdminVerifyPassword depending on UseOTP.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using BoxMegaGUI.Windows;
using GartaNo.Util;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    /// <summary>
    /// 실행앱 정보
    /// </summary>
    public class AllowedInfoViewModel : ModelBase
    {
        /// <summary>
        /// 실행앱 정보 모델
        /// </summary>
        /// <value></value>
        public AllowedInfoModel AllowedApp
        {
            get
            {
                // This returns the engine's shared instance, so edits made here are what the
                // verify and manager view models read later.
                return Common.Engine.AllwodAppInfo;
            }
        }
        /// <summary>
        /// 앱정보 보기 모드
        /// </summary>
        private AllowViewMode _AllowedViewMode;
        /// <summary>
        /// 앱정보 보기 모드
        /// </summary>
        /// <value></value>
        public AllowViewMode AllowedViewMode
        {
            get { return _AllowedViewMode; }
            set
            {
                _AllowedViewMode = value;
                OnPropertyChanged("AllowedViewMode");
            }
        }
        private bool _IsNextEnable;
        public bool IsNextEnable
        {
            get { return _IsNextEnable; }
            set
            {
                _IsNextEnable = value;
                OnPropertyChanged("IsNextEnable");
            }
        }
        private string _Type;
        public string Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                // Every Type change resets IsDelete to false, including "ReadWrite, Delete".
                Common.Engine.AllwodAppInfo.IsDelete = false;
                // The text maps to a code: "ReadWrite" or "ReadWrite, Delete" gives 0, "ReadOnly"
                // gives 1, "AddOnly" gives 2, and any other string gives 3. A null value would
                // throw at Equals.
                if (Type.Equals("ReadWrite") || Type.Equals("ReadWrite, Delete"))
                {
                    Common.Engine.AllwodAppInfo.IsReadOnly = 0;
                }
                else if (Type.Equals("ReadOnly"))
                {
                    Common.Engine.AllwodAppInfo.IsReadOnly = 1;
                }
                else if (Type.Equals("AddOnly"))
                {
                    Common.Engine.AllwodAppInfo.IsReadOnly = 2;
                }
                else
                {
                    Common.Engine.AllwodAppInfo.IsReadOnly = 3;
                }
                OnPropertyChanged("Type");
            }
        }
        #region SettingAccessFolder

        /// <summary>
        /// 선택된 폴더 경로
        /// </summary>
        private PathModel _SelectedFolderItem;
        /// <summary>
        /// 선택된 폴더 경로
        /// </summary>
        /// <value></value>
        public PathModel SelectedFolderItem
        {
            get { return _SelectedFolderItem; }
            set
            {
                _SelectedFolderItem = value;
                OnPropertyChanged("SelectedFolderItem");
            }
        }
        /// <summary>
        /// Volume경로 정보 목록
        /// </summary>
        private ObservableCollection<DriveInfoModel> _PopupMegaDriveItems;
        /// <summary>
        /// Volume경로 정보 목록
        /// </summary>
        /// <value></value>
        public ObservableCollection<DriveInfoModel> PopupMegaDriveItems
        {
            get { return _PopupMegaDriveItems; }
            set
            {
                _PopupMegaDriveItems = value;
                OnPropertyChanged("PopupMegaDriveItems");
            }
        }

        #endregion
        /// <summary>
        /// 생성자
        /// </summary>
        public AllowedInfoViewModel()
        {
            // The backing fields are set directly so the defaults raise no notifications.
            // AllowedViewMode is then set again through the property, which raises one.
            _AllowedViewMode = AllowViewMode.AllowViewMain;
            _IsNextEnable = false;
            _SelectedFolderItem = null;
            _PopupMegaDriveItems = new ObservableCollection<DriveInfoModel>();

            try
            {
                AllowedViewMode = AllowViewMode.AllowViewMain;
                var strDrive = string.Empty;
                var bValue = false;
                // A drive list is built only when getMountState returns true, reports mounted and
                // gives a non-blank drive. Otherwise PopupMegaDriveItems stays the empty
                // collection.
                if (Common.Engine.Helper.getMountState(out strDrive, out bValue)
                    && bValue
                    && !string.IsNullOrWhiteSpace(strDrive))
                {
                    var driveList = new ObservableCollection<DriveInfoModel>();

                    // If DriveInfo or SetType throws, the catch leaves PopupMegaDriveItems as the
                    // empty collection.
                    DriveInfo driveInfo = new DriveInfo(strDrive);
                    var item = new DriveInfoModel();
                    item.SetType(driveInfo, false);
                    driveList.Add(item);

                    PopupMegaDriveItems = driveList;
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
        }

        /// <summary>
        /// 다음 동작 명령
        /// </summary>
        /// <value>다음 동작 명령</value>
        public ICommand ClickCommand_Next
        {
            get => new CommandBase(BtnClick_Next);
        }
        private void BtnClick_Next(object obj)
        {
            // Nothing happens unless the model reports valid input. An access folder outside the
            // Mega drive gets a message and leaves the view unchanged.
            if (AllowedApp.IsValidationInputData)
            {
                if (!Common.Engine.IsMegaDrive(AllowedApp.AccessFolder))
                {
                    MessageBox.Show(Application.Current.MainWindow, Common.GetResString("Check_Error_MegaDrive"));
                    return;
                }
                if (Common.Engine.UseOTP)
                    Common.Engine.MainViewState = MainViewStates.AdminVerify;
                else
                    Common.Engine.MainViewState = MainViewStates.AdminVerifyPassword;
                // This sets the heading that the verification view models read in their
                // constructors.
                Common.Engine.AppVerificationText = "Allowed app addition";
            }
        }

        /// <summary>
        /// 취소 명령
        /// </summary>
        /// <value>취소 명령</value>
        public ICommand ClickCommand_Cancel
        {
            get => new CommandBase(BtnClick_Cancel);
        }
        private void BtnClick_Cancel(object obj)
        {
            // Cancel leaves AllwodAppInfo as edited and changes only the view state.
            Common.Engine.MainViewState = MainViewStates.MenuView;
        }
        /// <summary>
        /// 프로세스 선택 명령
        /// </summary>
        /// <value>프로세스 선택 명령</value>
        public ICommand ClickCommand_SelectAllowApp
        {
            get => new CommandBase(OnSelectAllowApp);
        }
        private void OnSelectAllowApp(object obj)
        {
            ProcessSelectedWindow window = null;
            try
            {
                window = new ProcessSelectedWindow();
                // ShowDialog blocks until the process window closes. SelectedApp is then read from
                // its DataContext and kept only if it is non-blank and NMFile.Exist accepts it;
                // otherwise FileFullPath is unchanged.
                window.ShowDialog();
                var model = (ProcessSelectedWindowViewModel)window.DataContext;
                var tempPath = model.SelectedApp;
                if (!string.IsNullOrWhiteSpace(tempPath) && NMFile.Exist(tempPath))
                {
                    Common.Engine.AllwodAppInfo.FileFullPath = tempPath;
                }
                window.Close();
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
            finally
            {
                window = null;
            }
        }
        /// <summary>
        /// 경로 선택 버튼 클릭 이벤트
        /// </summary>
        /// <value></value>
        public ICommand ClickCommand_SelectFolderPath
        {
            get => new CommandBase(BtnClick_SelectFolderPath);
        }
        private void BtnClick_SelectFolderPath(object obj)
        {
            var strDrive = string.Empty;
            var bValue = false;
            var strPath = string.Empty;
            if (Common.Engine.Helper.getMountState(out strDrive, out bValue)
                    && bValue
                    && !string.IsNullOrWhiteSpace(strDrive))
            {
                // The view switches to the folder picker before the list is built, so a DriveInfo
                // failure still shows the picker, with an empty list.
                AllowedViewMode = AllowViewMode.SettingAccessFolder;

                var driveList = new ObservableCollection<DriveInfoModel>();
                try
                {
                    DriveInfo driveInfo = new DriveInfo(strDrive);
                    DriveInfoModel item = new DriveInfoModel();
                    item.SetType(driveInfo, false);
                    driveList.Add(item);
                }
                catch (Exception ex)
                {
                    CyraVan.Exception(ex.Message);
                }
                // A new collection is assigned each time, replacing any earlier list.
                PopupMegaDriveItems = driveList;
            }
            else
            {
                CyraVan.Error("Mega 드라이브가 연결(마운트)된 상태가 아닙니다.");
            }
        }
        /// <summary>
        /// 폴더 경로 선택 ok 버튼 클릭 이벤트
        /// </summary>
        /// <value></value>
        public ICommand CMD_OK_SettingAccessFolder
        {
            get => new CommandBase(On_OK_SettingAccessFolder);
        }
        private void On_OK_SettingAccessFolder(object obj)
        {
            // With no selection a message is shown and the picker stays open. Otherwise the chosen
            // Path becomes AccessFolder and the main form returns.
            if (SelectedFolderItem is null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Path is not selected");
            }
            else
            {
                Common.Engine.AllwodAppInfo.AccessFolder = SelectedFolderItem.Path;
                AllowedViewMode = AllowViewMode.AllowViewMain;
            }
        }
        /// <summary>
        /// 폴더 경로 선택 cancel 버튼 클릭 이벤트
        /// </summary>
        /// <value></value>
        public ICommand CMD_Cancel_SettingAccessFolder
        {
            get => new CommandBase(On_Cancel_SettingAccessFolder);
        }
        private void On_Cancel_SettingAccessFolder(object obj)
        {
            // Cancelling clears the drive list and returns to the main form without touching
            // AccessFolder.
            var Temp = new ObservableCollection<DriveInfoModel>();
            PopupMegaDriveItems = Temp;
            AllowedViewMode = AllowViewMode.AllowViewMain;
        }
    }
}
