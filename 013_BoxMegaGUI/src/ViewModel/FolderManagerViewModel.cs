/*
 * Binds the explorer screen to the shared Engine: folder path, breadcrumb collections, list items
 * and selection are all read straight from Engine.MegaExplorer and are not cached here. Every
 * command first resets the explorer's LockMonitor. Each file operation then checks the current
 * folder or the checked items and fills the shared FolderManagerPopupModel with type, title and
 * data. It switches the popup view state to Explorer_Operation, re-subscribes the processing-model
 * handlers and sets Engine.IsShowPopup. The handlers unsubscribe themselves when they fire, so
 * each subscription covers one operation and the next command wires them again.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using GartaNo.Util;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Cursor = System.Windows.Input.Cursor;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
namespace BoxMegaGUI.ViewModel{
    public class FolderManagerViewModel : ViewModelBase{
        /// <summary>
        /// Re-read from the explorer's current folder on every access; the commands below use it as
        /// the folder to check and as the destination, so its value at click time is what they
        /// send.
        /// </summary>
        public string CurrentFolderPath{
            get{
                return Engine.MegaExplorer.CurrentFolder.CurrentFolderPath;
            }
        }

        /// <summary>
        /// Both breadcrumb collections belong to the current folder object, so after navigation a
        /// binding must re-read these properties to get the new instances; this class raises no
        /// change notification for them itself.
        /// </summary>
        public ObservableCollection<DepthNode> HideParentFolder_DeptItems{
            get{
                return Engine.MegaExplorer.CurrentFolder.HideParentFolder_DeptItems;
            }
        }
        public ObservableCollection<DepthNode> ShowParentFolder_DeptItems{
            get{
                return Engine.MegaExplorer.CurrentFolder.ShowParentFolder_DeptItems;
            }
        }

        /// <summary>
        /// Returns the explorer's live collection, so items added or removed by the explorer show
        /// up in the bound list without any notification from here.
        /// </summary>
        public ObservableCollection<ListItemModel> ListItem{
            get{
                return Engine.MegaExplorer.ListItem;
            }
        }

        public ListItemModel SelectedListItem{
            get{
                return Engine.MegaExplorer.SelectedListItem;
            }
            set{
                // The lock monitor is reset on every set attempt, even when the value below is
                // rejected.
                Engine.MegaExplorer.LockMonitor.Reset();
                // Null, an item without PathItem, or an item whose path is blank or whitespace is
                // ignored, so the explorer keeps its previous selection; for example, a list
                // control clearing its selection to null does not clear SelectedListItem.
                if(value!=null && value.PathItem!=null && string.IsNullOrWhiteSpace(value.PathItem.Path)==false)
                    Engine.MegaExplorer.SelectedListItem = value;
            }
        }

        public FolderManagerViewModel():base(){
            CyraVan.Trace("Enter");
            // Loading the root runs on a thread-pool task, so the constructor returns at once and
            // bindings may read the collections before LoadRoot has filled them.
            Task.Run(()=> { Engine.MegaExplorer.LoadRoot(); });
            CyraVan.Trace("Leave");
        }

        ~FolderManagerViewModel(){
        }

        #region 버튼 커맨드 정의------------------------------------------------------------------priority
        /// <summary>
        /// Only detaches itself; if an error fires, the completed handler stays attached until the
        /// next command rewires it.
        /// </summary>
        private void FolderManagerProcessingModel_OnProcessingError(object sender, NMEventArgs e){
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
        }

        /// <summary>
        /// Logs the completion and detaches, so one operation produces one log line even when the
        /// popup is reused.
        /// </summary>
        private void FolderManagerProcessingModel_OnProcessingCompleted(object sender, NMEventArgs e){
            CyraVan.Debug("FolderManagerProcessingModel_OnProcessingCompleted");
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
        }

        /// <summary>
        /// Each read of a command property builds a new CommandBase around the button method.
        /// </summary>
        public ICommand Cmd_Refresh{get{return new CommandBase(Btn_Refresh);}}
        private void Btn_Refresh(object obj){
            // Reset before refreshing, as in every command here.
            Engine.MegaExplorer.LockMonitor.Reset();
            Engine.MegaExplorer.RefreshCurrentFolder();
        }

        public ICommand Cmd_New_Folder{get{return new CommandBase(Btn_New_Folder);}}
        /// <summary>
        /// Opens the popup in CreateFolder mode with the current folder as its single input item.
        /// </summary>
        private void Btn_New_Folder(object obj){
            CyraVan.Trace("Entger");
            Engine.MegaExplorer.LockMonitor.Reset();
            // Only the existence check guards this command; when it fails, the popup model is left
            // untouched and no popup is shown.
            if (NMFile.Exist(CurrentFolderPath) == false){
                CyraVan.Warrning("CurrentFolderPath is null");
                CyraVan.Trace("Leave");
                return;
            }
            Engine.FolderManagerPopupModel.PopupType = POPUP_TYPE.CreateFolder;
            Engine.FolderManagerPopupModel.PopupTitle  = Common.GetResString("Label_Create_Folder");
            Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Operation;
            // The path is fixed at click time, so navigating while the popup is open does not
            // change its input; string.Clone returns the same immutable instance.
            Engine.FolderManagerPopupModel.InputDataArray = new string[1] {Engine.MegaExplorer.CurrentFolder.CurrentFolderPath.Clone() as string };
            // Removing before adding keeps each handler attached once even when a command runs
            // twice before the previous operation completes; the same three pairs repeat in every
            // popup command.
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted += FolderManagerProcessingModel_OnConfirmCompleted;
            // Set last, after type, title, view state and data are in place, so whatever reacts to
            // it reads a fully prepared popup model.
            Engine.IsShowPopup = true;
            CyraVan.Trace("Leave");
        }
        /// <summary>
        /// Logs which popup type was confirmed, read from the shared popup model at that moment,
        /// and detaches.
        /// </summary>
        private void FolderManagerProcessingModel_OnConfirmCompleted(object sender, NMEventArgs e){
            CyraVan.Info($"Confirm ProcessingCompleted {Engine.FolderManagerPopupModel.PopupType}");
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
        }

        public ICommand Cmd_Delete { get { return new CommandBase(Btn_Delete); } }
        /// <summary>
        /// Deletes the checked explorer items through the popup; with nothing checked it returns
        /// before touching any shared state.
        /// </summary>
        private void Btn_Delete(object obj) {
            CyraVan.Trace("Enter");
            Engine.MegaExplorer.LockMonitor.Reset();
            // CheckedItems is copied into an array, so later check or uncheck actions in the list
            // do not change the popup's input.
            string[] selected_items = Engine.MegaExplorer.CheckedItems.ToArray();
            if (selected_items.Length == 0){
                CyraVan.Trace("Leave");
                return;
            }
            Engine.FolderManagerPopupModel.InputDataArray = selected_items;
            Engine.FolderManagerPopupModel.PopupType = POPUP_TYPE.Delete;
            Engine.FolderManagerPopupModel.PopupTitle = Common.GetResString("Label_Delete");
            Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Operation;
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted += FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.IsShowPopup = true;
            CyraVan.Trace("Leave");
        }

        public ICommand Cmd_Rename { get { return new CommandBase(Btn_Rename); } }
        /// <summary>
        /// Rename works on exactly one checked item: zero, two or more, or a single blank entry
        /// returns without showing the popup.
        /// </summary>
        private void Btn_Rename(object obj) {
            CyraVan.Trace("Enter");
            Engine.MegaExplorer.LockMonitor.Reset();
            string[] selected_items = Engine.MegaExplorer.CheckedItems.ToArray();
            // The length test comes first, so selected_items[0] is only read when the array has
            // exactly one element; with two checked items the second test ends the method.
            if (selected_items.Length == 0 || selected_items.Length > 1 || string.IsNullOrWhiteSpace(selected_items[0]))
            {
                CyraVan.Trace("Leave");
                return;
            }
            Engine.FolderManagerPopupModel.PopupType = POPUP_TYPE.Rename;
            Engine.FolderManagerPopupModel.PopupTitle = Common.GetResString("Label_Rename");
            Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Operation;
            Engine.FolderManagerPopupModel.InputDataArray = selected_items;
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted += FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.IsShowPopup = true;
            CyraVan.Trace("Leave");
        }
        
        public ICommand Cmd_Move { get { return new CommandBase(Btn_Move); } }
        /// <summary>
        /// Same flow as delete, in Move mode; the destination is not chosen here, so the popup only
        /// receives the checked items as its input.
        /// </summary>
        private void Btn_Move(object obj) {
            CyraVan.Trace("Enter");
            Engine.MegaExplorer.LockMonitor.Reset();
            string[] selected_items = Engine.MegaExplorer.CheckedItems.ToArray();
            if (selected_items.Length == 0){
                CyraVan.Trace("Leave");
                return;
            }
            Engine.FolderManagerPopupModel.PopupType = POPUP_TYPE.Move;
            Engine.FolderManagerPopupModel.PopupTitle = Common.GetResString("Label_Move");
            Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Operation;
            Engine.FolderManagerPopupModel.InputDataArray = selected_items;
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted += FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.IsShowPopup = true;
            CyraVan.Trace("Leave");
        }

        public ICommand Cmd_Copy { get { return new CommandBase(Btn_Copy); } }
        /// <summary>
        /// Same flow as move, in Copy mode, again passing only the checked items.
        /// </summary>
        private void Btn_Copy(object obj) {
            CyraVan.Trace("Enter");
            Engine.MegaExplorer.LockMonitor.Reset();
            string[] selected_items = Engine.MegaExplorer.CheckedItems.ToArray();
            if (selected_items.Length == 0){
                CyraVan.Trace("Leave");
                return;
            }
            Engine.FolderManagerPopupModel.PopupType = POPUP_TYPE.Copy;
            Engine.FolderManagerPopupModel.PopupTitle = Common.GetResString("Label_Copy");
            Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Operation;
            Engine.FolderManagerPopupModel.InputDataArray = selected_items;
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted += FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.IsShowPopup = true;
            CyraVan.Trace("Leave");
        }
        
        public ICommand Cmd_Upload_File { get { return new CommandBase(Btn_Upload_File); } }
        /// <summary>
        /// Uploads files into the current folder; it needs a non-blank current path that
        /// NMFile.Exist reports as present, and checks the checked items not at all.
        /// </summary>
        private void Btn_Upload_File(object obj){
            CyraVan.Trace("Enter");
            Engine.MegaExplorer.LockMonitor.Reset();
            string dstPath = CurrentFolderPath;
            // The blank check runs before the existence check, so NMFile.Exist is never called
            // with an empty or whitespace path here.
            if (string.IsNullOrWhiteSpace(dstPath)){
                CyraVan.Warrning("dst is null");
                CyraVan.Trace("Leave");
                return;
            }
            if (NMFile.Exist(dstPath) == false){
                CyraVan.Warrning($"존재하지 않는 경로입니다. {dstPath}");
                CyraVan.Trace("Leave");
                return;
            }
            Engine.FolderManagerPopupModel.PopupType = POPUP_TYPE.Upload_File;
            Engine.FolderManagerPopupModel.PopupTitle = Common.GetResString("Label_Upload_File");
            Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Operation;
            // The destination goes in as TargetData, which the popup reads for both upload types.
            Engine.FolderManagerPopupModel.TargetData = dstPath.Clone() as string;
            // InputDataArray is not set by this command, so the popup model still holds whatever
            // array the previous command put there.
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted += FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.IsShowPopup = true;
            CyraVan.Trace("Leave");
        }

        public ICommand Cmd_Upload { get { return new CommandBase(Btn_Upload); } }
        /// <summary>
        /// Folder upload has the same path checks as file upload but clears InputDataArray, so no
        /// earlier command's items reach this popup.
        /// </summary>
        private void Btn_Upload(object obj){
            CyraVan.Trace("Enter");
            Engine.MegaExplorer.LockMonitor.Reset();
            string dstPath = CurrentFolderPath;
            if (string.IsNullOrWhiteSpace(dstPath)){
                CyraVan.Warrning("dst is null");
                CyraVan.Trace("Leave");
                return;
            }
            if (NMFile.Exist(dstPath) == false){
                CyraVan.Warrning($"존재하지 않는 경로입니다. {dstPath}");
                CyraVan.Trace("Leave");
                return;
            }
            Engine.FolderManagerPopupModel.PopupType = POPUP_TYPE.Upload;
            Engine.FolderManagerPopupModel.PopupTitle = Common.GetResString("Label_Upload_Folder");
            Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Operation;
            // As for file upload, the destination is TargetData, which the popup reads; the
            // folder to upload is picked in the popup's tree, so no source is set yet.
            Engine.FolderManagerPopupModel.InputDataArray = new string[0];
            // A snapshot of the destination, fixed at click time as in file upload.
            Engine.FolderManagerPopupModel.TargetData = dstPath.Clone() as string;
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted += FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.IsShowPopup = true;
            CyraVan.Trace("Leave");
        }

        public ICommand Cmd_Download { get { return new CommandBase(Btn_Download); } }
        /// <summary>
        /// Downloads the checked items; the current folder must be non-blank and exist before the
        /// popup opens.
        /// </summary>
        private void Btn_Download(object obj){
            CyraVan.Trace("Enter");
            Engine.MegaExplorer.LockMonitor.Reset();
            string dstPath = CurrentFolderPath;
            if (string.IsNullOrWhiteSpace(dstPath))
            {
                CyraVan.Warrning("dst is null");
                CyraVan.Trace("Leave");
                return;
            }
            // This re-reads CurrentFolderPath instead of using dstPath, so both checks go through
            // the explorer's current folder.
            if (NMFile.Exist(CurrentFolderPath) == false)
            {
                CyraVan.Warrning($"존재하지 않는 경로입니다. {CurrentFolderPath}");
                CyraVan.Trace("Leave");
                return;
            }
            Engine.FolderManagerPopupModel.PopupType = POPUP_TYPE.Download;
            Engine.FolderManagerPopupModel.PopupTitle = Common.GetResString("Label_Download");
            Engine.FolderManagerPopupViewState = FolderManagerPopupViewStates.Explorer_Operation;
            // Unlike delete, move and copy, an empty selection is not rejected: with nothing
            // checked, an empty array is passed and the popup still opens.
            string[] selected_items = Engine.MegaExplorer.CheckedItems.ToArray();
            Engine.FolderManagerPopupModel.InputDataArray = selected_items;
            Engine.FolderManagerProcessingModel.OnProcessingError -= FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingError += FolderManagerProcessingModel_OnProcessingError;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted -= FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnProcessingCompleted += FolderManagerProcessingModel_OnProcessingCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted -= FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.FolderManagerProcessingModel.OnConfirmCompleted += FolderManagerProcessingModel_OnConfirmCompleted;
            Engine.IsShowPopup = true;
            CyraVan.Trace("Leave");
        }
        #endregion
    }
}
