/*
 * Drives a popup that asks for a folder name or a destination before a folder operation (create,
 * rename, delete, copy, move, upload, file upload, download). The popup type and input paths are
 * read from the shared FolderManagerPopupModel on the engine. InitializeViewModel fills the labels
 * and input text, then builds either a drive tree (InitializePopupTree) or a list of shortcuts and
 * drives (InitializePopupList). The OK command checks the chosen target or typed name and writes
 * the result back into that model's TargetData or InputDataArray. The OK and Cancel commands then
 * move the engine's popup view state to Explorer_Status or None.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace BoxMegaGUI.ViewModel
{
    public class FolderManagerPopupViewModel : Model.ViewModelBase
    {
        #region 참조 변수

        /// <summary>
        /// The nine characters a new folder name may not contain; the create and rename checks in
        /// OnCmd_PopUp_OK reject the name if any one of them occurs anywhere in it.
        /// </summary>
        private List<string> _disallowedTextList = new List<string>() { "*", "\\", "/", "<", ">", "?", ":", "\"", "|" };

        #region 트리뷰용

        public ObservableCollection<DriveInfoModel> PopupTreeDriveItems
        {
            get => _PopupTreeDriveItems;
            set
            {
                _PopupTreeDriveItems = value;
                OnPropertyChanged(nameof(PopupTreeDriveItems));
            }
        }

        /// <summary>
        /// Set false when the popup initializes and recomputed only when PopupSelectedItems is
        /// assigned, as true if the new collection has any entries.
        /// </summary>
        public bool IsReadyAction
        {
            get => _isReadyAction;
            set
            {
                _isReadyAction = value;
                OnPropertyChanged(nameof(IsReadyAction));
            }
        }

        private ObservableCollection<DriveInfoModel> _PopupTreeDriveItems = new ObservableCollection<DriveInfoModel>();
        private bool _isReadyAction = false;
        #endregion

        #region 리스트뷰용

        private ObservableCollection<DriveInfoModel> _popupDriveItems = new ObservableCollection<DriveInfoModel>();
        private ObservableCollection<string> _popupSelectedItems = new ObservableCollection<string>();
        #endregion

        /// <summary>
        /// The tree node chosen as the destination; Download, Copy and Move refuse to finish while
        /// it is null.
        /// </summary>
        PathModel _SelectedFolderItem = null;

        /// <summary>
        /// Default button captions loaded once from resources; InitializeViewModel replaces the OK
        /// caption per popup type.
        /// </summary>
        private string _BtnLabel_OK = Common.GetResString("Button_OK");
        private string _BtnLabel_CANCEL = Common.GetResString("Button_Cancel");

        #endregion

        #region 공통 프로퍼티

        string _guideMessage = string.Empty;

        public FolderManagerPopupViewModel()
        {
            // Initialization is queued on the UI dispatcher instead of run inline, so it happens
            // after construction finishes and on the UI thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                InitializeViewModel();
            }));
        }

        /// <summary>
        /// Chooses labels, guide text and initial input from PopupModel.PopupType, and starts the
        /// tree or list build for the types that pick a location. Any exception is logged and
        /// leaves the remaining properties as they were.
        /// </summary>
        public void InitializeViewModel()
        {
            try
            {
                IsReadyAction = false;

                POPUP_TYPE popupType = PopupModel.PopupType;
                string[] InputDataArray = Common.Engine.FolderManagerPopupModel.InputDataArray;
                // The input box starts read-only; only CreateFolder and Rename unlock it below, so
                // every other type shows its text as fixed.
                InputData_ReadOnly = true;

                if (popupType == POPUP_TYPE.CreateFolder)
                {
                    BtnLabel_OK = Common.GetResString("Label_Create_Folder");
                    GuideMessage = Common.GetResString("Query_Create_Folder");
                    // The default name is produced on a worker thread, and the box stays read-only
                    // until that name is in place, so the user cannot type before it arrives.
                    Task.Run(() =>
                    {
                        InputData = PopupModel.MakeNewFodlerName();
                        InputData_ReadOnly = false;
                    });
                }
                else if (popupType == POPUP_TYPE.Rename)
                {
                    BtnLabel_OK = Common.GetResString("Label_Rename");
                    GuideMessage = Common.GetResString("Query_Change_Name");
                    // Rename starts from the last path segment of the first input path, e.g.
                    // "M:\docs\old" gives "old".
                    var dirName = Path.GetFileName(InputDataArray[0]);
                    InputData = dirName;
                    InputData_ReadOnly = false;
                }
                else if (popupType == POPUP_TYPE.Delete)
                {
                    BtnLabel_OK = Common.GetResString("Label_Delete");


                    GuideMessage = Common.GetResString("Query_Delete_Folder");

                    // With no input paths, or an empty array, InputData keeps its current value.
                    if (InputDataArray != null)
                    {
                        if (InputDataArray.Length == 1)
                            InputData = Path.GetFileName(InputDataArray[0]);
                        else if (InputDataArray.Length > 1)
                        {
                            // Several items are summed up as the first name plus how many others
                            // follow, e.g. three paths starting with "M:\a\x" give "x외 2개".
                            InputData = string.Format("{0}외 {1}개", Path.GetFileName(InputDataArray[0]), InputDataArray.Length - 1);
                        }
                        else
                        { }
                    }
                }
                else if (popupType == POPUP_TYPE.Copy)
                {
                    BtnLabel_OK = Common.GetResString("Label_Copy");
                    GuideMessage = Common.GetResString("Query_Copy_Path");
                    InitializePopupTree();
                }
                else if (popupType == POPUP_TYPE.Move)
                {
                    BtnLabel_OK = Common.GetResString("Label_Move");
                    GuideMessage = Common.GetResString("Query_Move_Path");
                    InitializePopupTree();
                }
                else if (popupType == POPUP_TYPE.Upload)
                {
                    BtnLabel_OK = Common.GetResString("Label_Upload");
                    GuideMessage = Common.GetResString("Query_Upload_Path");
                    // Folder upload shows the model's current TargetData in the input text and
                    // also builds the drive tree.
                    InputData = Common.Engine.FolderManagerPopupModel.TargetData;
                    InitializePopupTree();
                }
                else if (popupType == POPUP_TYPE.Upload_File)
                {
                    BtnLabel_OK = Common.GetResString("Label_Upload_File");
                    GuideMessage = Common.GetResString("Query_Upload_Path");
                    InputData = Common.Engine.FolderManagerPopupModel.TargetData;
                    // File upload uses the list view instead of the tree, filled by
                    // InitializePopupList.
                    InitializePopupList();
                }
                else if (popupType == POPUP_TYPE.Download)
                {
                    BtnLabel_OK = Common.GetResString("Label_Download");
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(Common.GetResString("Query_Download_Path"));
                    GuideMessage = stringBuilder.ToString();
                    InitializePopupTree();
                }
                else
                {
                    // An unhandled type resets both captions to the plain OK and Cancel resources
                    // and clears the guide text.
                    BtnLabel_OK = Common.GetResString("Button_OK");
                    BtnLabel_CANCEL = Common.GetResString("Button_Cancel");
                    GuideMessage = string.Empty;
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
        }

        #region 팝업 트리 초기화
        /// <summary>
        /// 팝업 트리 초기화
        /// </summary>
        public async void InitializePopupTree()
        {
            // Builds PopupDriveItems for Copy, Move, Download and Upload only; any other type, or
            // a failed or unmounted mount check, returns with the collection left as it was.
            CyraVan.Trace("Enter");
            await Task.Run(() => { });

            if ( PopupType != POPUP_TYPE.Copy && PopupType != POPUP_TYPE.Move && PopupType != POPUP_TYPE.Download && PopupType != POPUP_TYPE.Upload)
            {
                CyraVan.Trace("Leave");
                return;
            }

            // getMountState supplies the mounted root path; it is compared later with each
            // DriveInfo.Name, so it has the same form as those names, e.g. "M:\".
            string m_rootPath = string.Empty;
            bool isMountState = false;
            //마운트 된 위치 확인
            if (false == Common.Engine.Helper.getMountState(out m_rootPath, out isMountState) || false == isMountState)
            {
                CyraVan.Trace("Leave");
                return;
            }

            if (string.IsNullOrWhiteSpace(m_rootPath))
            {
                CyraVan.Trace("Leave");
                return;
            }

            // Each drive is handled in its own try block, so one drive that throws is logged and
            // skipped while the loop goes on with the rest.
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            int nTotal = allDrives.Length;
            int nNow = 0;


            CyraVan.Debug($"Start Foreach Loop. Total {nTotal}");
            ObservableCollection<DriveInfoModel> temp = new ObservableCollection<DriveInfoModel>();

            // Download and folder upload get the desktop, documents and downloads shortcuts first,
            // in that order, ahead of any drive.
            if (PopupType == POPUP_TYPE.Download || PopupType == POPUP_TYPE.Upload)
            {
                DriveInfoModel desktopModel = new DriveInfoModel();
                desktopModel.SetShourtCut(DriveInfoModel.Type.Shortcut_Desktop);

                DriveInfoModel downloadModel = new DriveInfoModel();
                downloadModel.SetShourtCut(DriveInfoModel.Type.Shortcut_Download);


                DriveInfoModel myDocumentModel = new DriveInfoModel();
                myDocumentModel.SetShourtCut(DriveInfoModel.Type.Shortcut_MyDocument);

                temp.Add(desktopModel);
                temp.Add(myDocumentModel);
                temp.Add(downloadModel);

                desktopModel = null;
                downloadModel = null;
                myDocumentModel = null;
            }

            foreach (DriveInfo drive in allDrives)
            {
                nNow++;
                try
                {
                    if (PopupType == POPUP_TYPE.Copy || PopupType == POPUP_TYPE.Move)
                    {
                        // Copy and Move stay inside the mounted drive: only the drive whose name
                        // equals the root path, ignoring case, is added, e.g. root "m:\" matches
                        // drive "M:\".
                        if (false == drive.Name.Equals(m_rootPath, StringComparison.OrdinalIgnoreCase))
                            continue;

                        DriveInfoModel model = new DriveInfoModel();
                        model.SetType(drive, false);
                        temp.Add(model);
                        model = null;
                    }
                    else if (PopupType == POPUP_TYPE.Download || PopupType == POPUP_TYPE.Upload)
                    {
                        // Download targets and upload sources are local, so the mounted drive
                        // itself is left out and every other drive is listed.
                        if (drive.Name.Equals(m_rootPath, StringComparison.OrdinalIgnoreCase))
                            continue;

                        DriveInfoModel model = new DriveInfoModel();
                        model.SetType(drive, false);
                        temp.Add(model);
                        model = null;
                    }
                    else
                    { }
                }
                catch (Exception e)
                {
                    CyraVan.Exception(e.Message);
                    CyraVan.Exception(e.ToString());
                }
                finally
                {
                    CyraVan.Debug($"Foreach Loop {nNow} / {nTotal}");
                }
            }

            // Only the four types that passed the entry check publish the list, and they do it in
            // one assignment, so the view sees a single property change instead of one per added
            // item.
            if (PopupType == POPUP_TYPE.Copy || PopupType == POPUP_TYPE.Move || PopupType == POPUP_TYPE.Download || PopupType == POPUP_TYPE.Upload)
            {
                PopupDriveItems = temp;
            }

            CyraVan.Debug("Leave");
        }
        #endregion

        #region 팝업 리스트 초기화 (리스트뷰)
        /// <summary>
        /// 팝업 리스트 초기화 (리스트뷰)
        /// </summary>
        public void InitializePopupList()
        {
            // Builds the file-upload list: the desktop, documents and downloads shortcuts in that
            // order, then every drive except the mounted one. If the mount check fails the method
            // returns before assigning, so the prepared shortcuts are dropped too.
            CyraVan.Trace("Enter");

            ObservableCollection<DriveInfoModel> temp = new ObservableCollection<DriveInfoModel>();

            DriveInfoModel desktopModel = new DriveInfoModel();
            desktopModel.SetShourtCut(DriveInfoModel.Type.Shortcut_Desktop);

            DriveInfoModel downloadModel = new DriveInfoModel();
            downloadModel.SetShourtCut(DriveInfoModel.Type.Shortcut_Download);

            DriveInfoModel myDocumentModel = new DriveInfoModel();
            myDocumentModel.SetShourtCut(DriveInfoModel.Type.Shortcut_MyDocument);

            temp.Add(desktopModel);
            temp.Add(myDocumentModel);
            temp.Add(downloadModel);

            ///로컬 드라이브도 모두 표기
            string m_rootPath = string.Empty;
            bool mountState = false;
            //마운트 된 위치 확인
            if (false == Common.Engine.Helper.getMountState(out m_rootPath, out mountState) || false == mountState)
            {
                CyraVan.Trace("Leave");
                return;
            }

            if (string.IsNullOrWhiteSpace(m_rootPath))
            {
                CyraVan.Trace("Leave");
                return;
            }

            DriveInfo[] allDrives = DriveInfo.GetDrives();

            int nTotal = allDrives.Length;
            int nNow = 0;

            CyraVan.Debug($"Start Foreach Loop. Total {nTotal}");
            foreach (DriveInfo drive in allDrives)
            {
                nNow++;
                try
                {
                    // Only Upload_File adds drives; for any other type the list would hold just
                    // the three shortcuts.
                    if (PopupType == POPUP_TYPE.Upload_File)
                    {
                        if (drive.Name.Equals(m_rootPath, StringComparison.OrdinalIgnoreCase))
                            continue;

                        DriveInfoModel model = new DriveInfoModel();
                        model.SetType(drive, false);
                        temp.Add(model);
                    }
                    else
                    { }
                }
                catch (Exception e1)
                {
                    CyraVan.Exception(e1.Message);
                    CyraVan.Exception(e1.ToString());
                }
                finally
                {
                    CyraVan.Debug($"Foreach Loop {nNow} / {nTotal}");
                }
            }

            // The whole collection is swapped in at once, replacing whatever the list showed
            // before.
            PopupDriveItems = temp;
            CyraVan.Debug("Leave");
        }
        #endregion

        /// <summary>
        /// Every popup setting is read through this engine-held model, so the view model keeps no
        /// copy of the type, title or input paths.
        /// </summary>
        public FolderManagerPopupModel PopupModel
        {
            get
            {
                return Engine.FolderManagerPopupModel;
            }
        }

        public ObservableCollection<DriveInfoModel> PopupDriveItems
        {
            get => _popupDriveItems;
            set
            {
                _popupDriveItems = value;
                OnPropertyChanged(nameof(PopupDriveItems));
            }
        }

        public ObservableCollection<string> PopupSelectedItems
        {
            get => _popupSelectedItems;
            set
            {
                _popupSelectedItems = value;
                // IsReadyAction follows the count only at assignment time; adding to or removing
                // from the current collection leaves it unchanged.
                IsReadyAction = _popupSelectedItems.Count > 0;
                OnPropertyChanged(nameof(PopupSelectedItems));
            }
        }

        public PathModel SelectedFolderItem
        {
            get => _SelectedFolderItem;
            set
            {
                _SelectedFolderItem = value;
                OnPropertyChanged(nameof(SelectedFolderItem));
            }
        }

        /// <summary>
        /// Each read builds a new CommandBase around the handler; the command getters below work
        /// the same way.
        /// </summary>
        public ICommand Cmd_SelectedChanged
        {
            get
            {
                return new CommandBase(OnCmd_SelectedChanged);
            }
        }

        private void OnCmd_SelectedChanged(object obj)
        {
        }

        #region Cmd_PopUp_OK
        public ICommand Cmd_PopUp_OK
        {
            get
            {
                return new CommandBase(OnCmd_PopUp_OK);
            }
        }

        private void OnCmd_PopUp_OK(object obj)
        {
            try
            {
                // The typed text is stored as the target first; the Download, Move and Copy
                // branches overwrite it with the selected folder path.
                Common.Engine.FolderManagerPopupModel.TargetData = InputData;

                POPUP_TYPE popupType = Common.Engine.FolderManagerPopupModel.PopupType;

                if (popupType == POPUP_TYPE.Download || popupType == POPUP_TYPE.Move || popupType == POPUP_TYPE.Copy)
                {
                    // Without a selected destination a warning is shown and the popup stays open
                    // with its state unchanged.
                    if (SelectedFolderItem == null)
                    {
                        Common.RunUI(new System.Action(() =>
                        {
                            MessageBox.Show(Common.GetResString("Msg_Warnnig_NoTargetDirectory"));
                        }));
                        return;
                    }

                    if (popupType == POPUP_TYPE.Move)
                    {
                        Common.Engine.FolderManagerPopupModel.TargetData = SelectedFolderItem.Path.Clone() as string;

                        // A move is refused when the destination equals the first source path,
                        // e.g. moving "M:\a" into "M:\a".
                        if (Engine.FolderManagerPopupModel.InputDataArray[0] == Engine.FolderManagerPopupModel.TargetData)
                        {
                            Common.RunUI(new System.Action(() =>
                            {
                                MessageBox.Show(Common.GetResString("Msg_Warnnig_MoveToSameDirectory"));
                            }));
                            return;
                        }
                    }
                    else
                    {
                        Common.Engine.FolderManagerPopupModel.TargetData = SelectedFolderItem.Path.Clone() as string;
                    }
                }
                else if (popupType == POPUP_TYPE.Upload_File || popupType == POPUP_TYPE.Upload)
                {
                    // An empty selection leaves InputDataArray holding whatever it held before.
                    if (PopupSelectedItems.Count > 0)
                    {
                        Common.Engine.FolderManagerPopupModel.InputDataArray = PopupSelectedItems.ToArray();
                    }
                }
                else if (popupType == POPUP_TYPE.CreateFolder)
                {
                    // For CreateFolder the first input path is the parent folder and TargetData is
                    // the new name taken from the input box.
                    var path = Common.Engine.FolderManagerPopupModel.InputDataArray[0];
                    var value = Common.Engine.FolderManagerPopupModel.TargetData;

                    // A name ending in a space is trimmed back into InputData and the handler
                    // returns without closing, so the user sees the corrected name and must press
                    // OK again.
                    if (value.EndsWith(" "))
                    {
                        InputData = value.Trim();
                        return;
                    }

                    // The loop stops at the first forbidden character found, e.g. "a?b" stops at
                    // "?"; the warning then lists all nine characters.
                    bool isDisallow = false;
                    foreach (var item in _disallowedTextList)
                    {
                        isDisallow = value.Contains(item);
                        if (isDisallow)
                            break;
                    }

                    if (isDisallow)
                    {
                        Common.RunUI(new System.Action(() =>
                        {
                            var msg = Common.GetResString("Msg_Warnning_DisAllowed_Text_FileName");
                            var subMsg = "\\ / : * ? \" < > |";
                            StringBuilder builder = new StringBuilder();
                            builder.AppendLine(msg);
                            builder.Append(subMsg);

                            MessageBox.Show(builder.ToString());
                        }));
                        return;
                    }

                    // The new name is joined to the parent path and checked for an existing entry,
                    // e.g. "M:\docs" and "new" give "M:\docs\new".
                    string fullPath = Path.Combine(path, value);
                    if (NMFile.Exist(fullPath))
                    {
                        Common.RunUI(new System.Action(() =>
                        {
                            MessageBox.Show(Common.GetResString("Msg_Warnning_Already_ExistFolder"));
                        }));
                        return;
                    }
                }
                else if (popupType == POPUP_TYPE.Rename)
                {
                    var path = Common.Engine.FolderManagerPopupModel.InputDataArray[0];
                    var value = Common.Engine.FolderManagerPopupModel.TargetData;

                    // Rename applies the same trailing-space, forbidden-character and
                    // existing-name checks as CreateFolder, except that the first input path is
                    // the item itself and not its parent.
                    if (value.EndsWith(" "))
                    {
                        InputData = value.Trim();
                        return;
                    }

                    bool isDisallow = false;
                    foreach (var item in _disallowedTextList)
                    {
                        isDisallow = value.Contains(item);
                        if (isDisallow)
                            break;
                    }

                    if (isDisallow)
                    {
                        Common.RunUI(new System.Action(() =>
                        {
                            var msg = Common.GetResString("Msg_Warnning_DisAllowed_Text_FileName");
                            var subMsg = "\\ / : * ? \" < > |";
                            StringBuilder builder = new StringBuilder();
                            builder.AppendLine(msg);
                            builder.Append(subMsg);

                            MessageBox.Show(builder.ToString());
                        }));
                        return;
                    }

                    // The new name is joined to the parent of InputDataArray[0], the folder being
                    // renamed, where the rename puts it, and checked for an existing entry there.
                    string fullPath = Path.Combine(Path.GetDirectoryName(path), value);
                    if (NMFile.Exist(fullPath))
                    {
                        Common.RunUI(new System.Action(() =>
                        {
                            MessageBox.Show(Common.GetResString("Msg_Warnning_Already_ExistFolder"));
                        }));
                        return;
                    }
                }

                // Reached only when every check passed: the drive list is cleared and the view
                // state set to Explorer_Status. Each failed check returns before this, so the
                // popup stays as it is.
                PopupDriveItems = new ObservableCollection<DriveInfoModel>();
                Common.Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Status;
            }
            catch (Exception e)
            {
                // An exception thrown by any check is shown to the user in a message box on the UI
                // thread, and the view state is not changed.
                Common.RunUI(new System.Action(() =>
                {
                    MessageBox.Show(e.Message);
                }));
            }
            finally
            {

            }
        }
        #endregion

        #region Cmd_PopUp_Cancel
        public ICommand Cmd_PopUp_Cancel
        {
            get
            {
                return new CommandBase(OnCmd_PopUp_Cancel);
            }
        }

        private void OnCmd_PopUp_Cancel(object obj)
        {
            // Cancel resets the view state to None, empties the drive list and clears IsShowPopup;
            // the OK path clears the list but does not touch IsShowPopup.
            Common.Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.None;
            PopupDriveItems = new ObservableCollection<DriveInfoModel>();
            Common.Engine.IsShowPopup = false;
        }
        #endregion

        public string BtnLabel_OK
        {
            get => _BtnLabel_OK;
            set
            {
                _BtnLabel_OK = value;
                OnPropertyChanged(nameof(BtnLabel_OK));
            }
        }

        public string BtnLabel_CANCEL
        {
            get => _BtnLabel_CANCEL;
            set
            {
                _BtnLabel_CANCEL = value;
                OnPropertyChanged(nameof(BtnLabel_CANCEL));
            }
        }

        public bool IsShowTreeView
        {
            // Folder upload picks its source folder in the tree of local drives.
            get
            {
                // The tree is shown for exactly the types that InitializePopupTree fills; these
                // visibility getters raise no change notice of their own and read the current type
                // on every call.
                if (PopupModel.PopupType == POPUP_TYPE.Upload ||
                    PopupModel.PopupType == POPUP_TYPE.Download ||
                    PopupModel.PopupType == POPUP_TYPE.Copy ||
                    PopupModel.PopupType == POPUP_TYPE.Move)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsListView
        {
            get
            {
                // Only file upload uses the list view, matching the one type InitializePopupList
                // fills drives for.
                if (PopupModel.PopupType == POPUP_TYPE.Upload_File)
                {
                    return true;
                }

                return false;
            }
        }

        public POPUP_TYPE PopupType
        {
            get
            {
                return PopupModel.PopupType;
            }
        }

        public string PopupTitile
        {
            get
            {
                return PopupModel.PopupTitle;
            }
        }

        public string GuideMessage
        {
            get => _guideMessage;
            set
            {
                _guideMessage = value;
                OnPropertyChanged(nameof(GuideMessage));
            }
        }

        private string _InputData = string.Empty;
        private bool _InputData_ReadOnly = true;

        public string InputData
        {
            get => _InputData;
            set
            {
                _InputData = value;

                // Leading whitespace is always removed; text made only of whitespace becomes
                // empty, e.g. "  ab " becomes "ab " and "   " becomes "".
                if (_InputData.Length > 0)
                {
                    if (string.IsNullOrWhiteSpace(_InputData))
                        _InputData = _InputData.Trim();
                    else
                        _InputData = _InputData.TrimStart();
                }

                OnPropertyChanged(nameof(InputData));
            }
        }

        public bool InputData_ReadOnly
        {
            get => _InputData_ReadOnly;
            set
            {
                // Besides the setup in InitializeViewModel, the CreateFolder worker thread also
                // sets this flag, after the default name is ready.
                _InputData_ReadOnly = value;
                OnPropertyChanged(nameof(InputData_ReadOnly));
            }
        }

        public bool IsShow_INPUT
        {
            get
            {
                // The text input shows for the name-based types; Delete shows it too, but
                // read-only, to display what will be removed.
                if (PopupModel.PopupType == POPUP_TYPE.CreateFolder ||
                    PopupModel.PopupType == POPUP_TYPE.Rename ||
                    PopupModel.PopupType == POPUP_TYPE.Delete)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion
    }
}
