/*
 * Backs a file-browser view of a mounted drive. LoadRoot or LoadFolder lists one folder into
 * ListItem, a FileSystemWatcher on that folder keeps the list in step with later creates, deletes
 * and renames, and the other methods copy, move, delete, rename, upload and download paths through
 * NMFile. ListItem and CheckedItems are UI-bound, so changes to them go through the WPF
 * dispatcher, while the lower-case keyed dictionaries _dicListItem and _checkItem mirror them for
 * lookup under _syncLock. Each load clears the list and checked set, fills them, records the
 * current path, then restarts the watcher on the new folder.
 */
using BoxMegaGUI.Enum;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BoxMegaGUI.Model
{
    public class MegaExplorerModel : ModelBase
    {
        /// <summary>
        /// Set by LoadFolder while one load runs and read without a lock by RefreshCurrentFolder; a
        /// load that finds it set returns at once instead of waiting.
        /// </summary>
        public bool IsLoadding
        {
            get => _isLoadding;
            set => _isLoadding = value;
        }

        public WorkData WorkFiles
        {
            get => _workData;
            private set => _workData = value;
        }

        public bool IsInitLoad { get; private set; } = false;
        public EngineModel Engine => Common.Engine;
        public string VolLabel { get; private set; }

        public string RootLabel { get; private set; }

        public MegaExplorerLockMonitorModel LockMonitor { get; set; } = new MegaExplorerLockMonitorModel();

        /// <summary>
        /// Serializes LoadFolder so only one enumeration fills the list at a time.
        /// </summary>
        private object _folderLoadLock = new object();
        /// <summary>
        /// Guards _dicListItem and _checkItem, which the loader thread and the watcher callbacks
        /// both touch.
        /// </summary>
        private object _syncLock = new object();
        private bool _isLoadding = false;
        private WorkData _workData = new WorkData();
        CurrentPathModel _curentFolder = new CurrentPathModel();
        /// <summary>
        /// This initial watcher never has events enabled, so the first Stop_FileSystemWatcher call
        /// returns before touching it; Start_FileSystemWatcher replaces it.
        /// </summary>
        private FileSystemWatcher _FileSystemWatcher = new FileSystemWatcher();

        public CurrentPathModel CurrentFolder
        {
            get => _curentFolder;
            set
            {
                _curentFolder = value;
                OnPropertyChanged("CurrentFolder");
            }
        }

        /// <summary>
        /// Maps a lower-case path to its list item, so lookups from watcher events ignore case; the
        /// parent-folder entry is added to ListItem only and has no key here.
        /// </summary>
        public Dictionary<string, ListItemModel> _dicListItem = new Dictionary<string, ListItemModel>();
        public ObservableCollection<ListItemModel> ListItem { get; private set; } = new ObservableCollection<ListItemModel>();
        ListItemModel _SelectedListItem = new ListItemModel();

        public ListItemModel SelectedListItem
        {
            get => _SelectedListItem;
            set => _SelectedListItem = value;
        }

        ObservableCollection<string> _CheckedItems = new ObservableCollection<string>();
        /// <summary>
        /// Maps a lower-case path key to the path as it was last checked; its values are what
        /// CheckedItems shows.
        /// </summary>
        Dictionary<string, string> _checkItem = new Dictionary<string, string>();

        public ObservableCollection<string> CheckedItems
        {
            get => _CheckedItems;
            // Assigning raises the change notice and sets SelItemCount to the new collection's
            // count, so SelItemCount follows assignments, not later Add or Remove calls on the
            // same collection.
            set
            {
                _CheckedItems = value;
                OnPropertyChanged("CheckedItems");
                SelItemCount = _CheckedItems.Count;
            }
        }

        /// <summary>
        /// Adds or removes one path in the checked set and rebuilds CheckedItems from it. Keys are
        /// lower-case, so checking 'C:\A.txt' then 'c:\a.txt' leaves one entry holding 'c:\a.txt'.
        /// Blank paths are ignored; unchecking a path that isn't checked changes nothing in the set
        /// but still rebuilds the list.
        /// </summary>
        public void SetCheck(string path, bool isCheck)
        {
            if (string.IsNullOrWhiteSpace(path)) return;
            CyraVan.Debug($"## Check=[{isCheck}], Path=[{path}]");
            var key = path.ToLower();
            if (isCheck)
            {
                if (!_checkItem.ContainsKey(key))
                    _checkItem.Add(key, path);
                else
                    _checkItem[key] = path;
            }
            else
            {
                if (_checkItem.ContainsKey(key))
                {
                    _checkItem[key] = string.Empty;
                    _checkItem.Remove(key);
                }
            }
            // The old collection is emptied and an empty one assigned first, then the filled one
            // is assigned again; that second assignment raises the change notice and sets
            // SelItemCount to the final count, e.g. 3 after checking a third path.
            CheckedItems.Clear();
            ObservableCollection<string> newCheckedItems = new ObservableCollection<string>();
            CheckedItems = newCheckedItems;
            _checkItem.Values.ToList().ForEach(p =>
            {
                newCheckedItems.Add(p);
            });
            CheckedItems = newCheckedItems;
            CyraVan.Debug($"## CheckedItems Count=[{newCheckedItems.Count}]");
        }
        int _selectedItemCount = 0;
        /// <summary>
        /// Bound count of checked paths, set by the CheckedItems setter and again after DelListItem
        /// unchecks a deleted path.
        /// </summary>
        public int SelItemCount
        {
            get => _selectedItemCount;
            set
            {
                _selectedItemCount = value;
                OnPropertyChanged("SelItemCount");

            }
        }

        /// <summary>
        /// Opens the selected entry only if it is a directory, loading it on a background task
        /// through Engine.MegaExplorer; files and entries without a path are ignored.
        /// </summary>
        public void ShowSelectedFolder()
        {
            if (SelectedListItem.PathItem == null) return;
            var path = SelectedListItem.PathItem.Path;
            if (string.IsNullOrWhiteSpace(path)) return;
            if (NMFile.IsDirectory(path))
            {
                Task.Run(() =>
                {
                    Engine.MegaExplorer.LoadFolder(path);
                });
            }
        }



        public MegaExplorerModel()
        {
        }

        ~MegaExplorerModel()
        {

        }


        /// <summary>
        /// Asks the engine helper for the mounted drive and loads it in the background only when
        /// the query succeeds, reports the drive as mounted and names it; otherwise nothing loads
        /// and errors are only logged.
        /// </summary>
        public void LoadRoot()
        {
            try
            {
                var megaDrive = string.Empty;
                bool mount_state = false;
                var rootName = string.Empty;
                if (Common.Engine.Helper.getMountState(out megaDrive, out mount_state))
                {
                    if (mount_state && !string.IsNullOrWhiteSpace(megaDrive))
                    {
                        Task.Run(() =>
                        {
                            LoadFolder(megaDrive);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
            finally
            {
            }
        }


        /// <summary>
        /// Replaces the list with the contents of full_path: a parent-folder entry unless the path
        /// is a root, then folders, then files, each in enumeration order. Callers start it on a
        /// background task, and each list update is sent to the UI thread with Dispatcher.Invoke,
        /// which blocks until the update is done.
        /// </summary>
        public void LoadFolder(string full_path)
        {
            CyraVan.Info($"Load Start. Path=[{full_path}]");
            // Records whether this call set IsLoadding, so the finally block clears the flag only
            // for the load that owns it and not for a call rejected as already loading.
            bool IsLoading = false;
            try
            {
                lock (_folderLoadLock)
                {
                    // A caller that was blocked on the lock can still find the flag set, because
                    // it is cleared in finally after the lock is released, and then returns
                    // without loading.
                    if (this.IsLoadding)
                    {
                        CyraVan.Warrning($"Load Stop<Already Load>. Path=[{full_path}]");
                        return;
                    }

                    IsLoading = true;
                    IsLoadding = true;

                    if (string.IsNullOrWhiteSpace(full_path))
                    {
                        IsLoadding = false;
                        CyraVan.Warrning($"Load Stop<Path is IsNullOrWhiteSpace>. Path=[{full_path}]");
                        return;
                    }

                    if (!NMFile.Exist(full_path))
                    {
                        IsLoadding = false;
                        CyraVan.Warrning($"Load Stop<Not Exist>. Path=[{full_path}]");
                        return;
                    }
                    // Clearing also drops all checked items, so a checked selection does not
                    // survive a folder change or refresh.
                    ClearListItem();
                    var isTriger = true;
                    // Any exception while listing ends the load through the catch; items already
                    // added stay in the list.
                    var dirs = Directory.EnumerateDirectories(full_path, "*");
                    var files = Directory.EnumerateFiles(full_path, "*");

                    var isRootDir = NMFile.IsRootPath(full_path);
                    if (!isRootDir)
                    {
                        // The parent entry goes straight into ListItem without AddListItem, so it
                        // has no dictionary key and watcher events do not remove or rename it.
                        var dir = Directory.GetParent(full_path);
                        var goParent = new PathModel(PathType.Dir, isTriger, false, true);
                        goParent.Path = dir.FullName;
                        goParent.Name = Common.GetResString("Goto_parent_folder");
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ListItem.Add(new ListItemModel(goParent));
                        });

                    }
                    int cnt = 0;
                    foreach (var dir in dirs)
                    {
                        cnt++;
                        var pathModel = new PathModel(PathType.Dir, isTriger, false, false);
                        pathModel.ParentPath = full_path;
                        pathModel.Path = dir;
                        AddListItem(new ListItemModel(pathModel));
                        CyraVan.Debug($"[{cnt}] Dir: {dir}");
                    }
                    int cnt1 = 0;
                    foreach (var file in files)
                    {
                        cnt1++;
                        var pathModel = new PathModel(PathType.File, isTriger, false, false);
                        pathModel.ParentPath = full_path;
                        pathModel.Path = file;
                        AddListItem(new ListItemModel(pathModel));
                        CyraVan.Debug($"[{cnt1}] File: {file}");
                    }
                    // The current path is recorded on a separate task that is not awaited, so it
                    // may be updated after LoadFolder has returned.
                    Task.Run(() =>
                    {
                        CurrentFolder.SetCurrentPath(full_path);
                    });
                    // The watcher starts only after the list is filled; changes made during
                    // enumeration are not reported, and a Created event for an item already listed
                    // is dropped by AddListItem's key check.
                    Start_FileSystemWatcher(full_path);
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
            finally
            {
                if (IsLoading)
                    IsLoadding = false;
                CyraVan.Info($"Load End. Path=[{full_path}]");
            }
        }

        /// <summary>
        /// Empties the UI collections through the dispatcher and the lookup dictionaries, all
        /// inside _syncLock so a watcher callback cannot add an item while the clear is half done.
        /// </summary>
        private void ClearListItem()
        {
            lock (_syncLock)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ListItem.Clear();
                    CheckedItems = new ObservableCollection<string>();
                });
                _dicListItem.Clear();
                _checkItem.Clear();
            };
        }

        /// <summary>
        /// Adds an item only if no item with the same lower-case path is listed; the first one wins
        /// and later duplicates are dropped. The dictionary is updated before the UI collection,
        /// both inside the lock.
        /// </summary>
        private void AddListItem(ListItemModel item)
        {
            if (item == null) return;
            lock (_syncLock)
            {
                var key = item.PathItem.Path.ToLower();
                if (!_dicListItem.ContainsKey(key))
                {
                    _dicListItem.Add(key, item);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ListItem.Add(item);
                    });
                }
            }
        }
        /// <summary>
        /// Removes the item for a path from the list and, if it was checked, from the checked set
        /// too, recounting SelItemCount on the UI thread. Paths not in the list are ignored.
        /// </summary>
        private void DelListItem(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return;
            var key = path.ToLower();
            lock (_syncLock)
            {
                if (_dicListItem.ContainsKey(key))
                {
                    var item = _dicListItem[key];
                    _dicListItem[key] = null;
                    if (item != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ListItem.Remove(item);
                        });
                    }
                    _dicListItem.Remove(key);

                    // The checked set uses the same lower-case key, so a deleted path is unchecked
                    // as well.
                    if (_checkItem.ContainsKey(key))
                    {
                        var strValue = _checkItem[key];
                        _checkItem[key] = null;
                        _checkItem.Remove(key);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CheckedItems.Remove(strValue);
                            SelItemCount = CheckedItems.Count;
                        });
                    }

                }
            }
        }


        /// <summary>
        /// Re-keys an entry after a rename and updates its path in place; the same ListItemModel
        /// object stays in ListItem, so the row is not replaced. Paths not in the list are ignored.
        /// </summary>
        private void RenameListItem(string old_path, string news_path)
        {
            if (string.IsNullOrWhiteSpace(old_path) || string.IsNullOrWhiteSpace(news_path)) return;
            var key = old_path.ToLower();
            var newKey = news_path.ToLower();
            lock (_syncLock)
            {
                if (_dicListItem.ContainsKey(key))
                {
                    var item = _dicListItem[key];
                    _dicListItem[key] = null;
                    _dicListItem.Remove(key);
                    _dicListItem.Add(newKey, item);
                    item.PathItem.Path = news_path;
                }
            }
        }


        /// <summary>
        /// Applies one watcher event to the list. Create re-checks the path because it may be gone
        /// by the time the event is handled, then builds a directory or file entry under its actual
        /// parent; Delete and Rename act only on paths already keyed. Other ActType values do
        /// nothing.
        /// </summary>
        private void Change(ActType type, string srcPath, string dstPath = "")
        {
            if (type == ActType.Delete)
            {
                DelListItem(srcPath);
            }
            else if (type == ActType.Create)
            {
                if (!NMFile.Exist(srcPath)) return;
                var isDir = NMFile.IsDirectory(srcPath);
                var isTrigger = false;
                var dir = Directory.GetParent(srcPath);
                var addItem = new PathModel(isDir ? PathType.Dir : PathType.File, isTrigger, false, false);
                addItem.ParentPath = dir.FullName;
                addItem.Path = srcPath;
                AddListItem(new ListItemModel(addItem));
                return;
            }
            else if (type == ActType.Rename)
            {
                if (string.IsNullOrWhiteSpace(srcPath) || string.IsNullOrWhiteSpace(dstPath)) return;
                RenameListItem(srcPath, dstPath);
            }
            else
            {

            }

        }

        /// <summary>
        /// Replaces any running watcher with one on path that reports file and folder name changes
        /// directly inside it, not in subfolders. Errors are only logged.
        /// </summary>
        public void Start_FileSystemWatcher(string path)
        {
            try
            {
                Stop_FileSystemWatcher();
                FileSystemWatcher _fsWatcher = new FileSystemWatcher();
                _fsWatcher.Path = path;
                _fsWatcher.Filter = "*.*";
                _fsWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
                _fsWatcher.Created += new FileSystemEventHandler(Watcher_Created);
                _fsWatcher.Deleted += new FileSystemEventHandler(Watcher_Deleted);
                _fsWatcher.Renamed += new RenamedEventHandler(Watcher_Renamed);
                _fsWatcher.Changed += new FileSystemEventHandler(Watcher_Changed);
                _fsWatcher.IncludeSubdirectories = false;
                _fsWatcher.EnableRaisingEvents = true;
                this._FileSystemWatcher = _fsWatcher;
                CyraVan.Info($"FileSystemWatcher Start Target=[{path}]");
            }
            catch (Exception ex)
            {
                CyraVan.Error($"FileSystemWatcher Start Target=[{path}]");
                CyraVan.Exception(ex.Message);
            }
            finally { }
        }

        /// <summary>
        /// Disables the current watcher and detaches its handlers. Removing with newly created
        /// delegates works because delegates compare equal when they wrap the same method on the
        /// same object. A watcher that is null or already disabled is left alone.
        /// </summary>
        public void Stop_FileSystemWatcher()
        {
            CyraVan.Trace("Enter");
            string old_path = "";
            try
            {
                if (_FileSystemWatcher == null) return;
                if (!_FileSystemWatcher.EnableRaisingEvents) return;
                old_path = _FileSystemWatcher.Path;
                var _fsWatcher = _FileSystemWatcher;
                _fsWatcher.EnableRaisingEvents = false;
                _FileSystemWatcher = null;
                _fsWatcher.Created -= new FileSystemEventHandler(Watcher_Created);
                _fsWatcher.Deleted -= new FileSystemEventHandler(Watcher_Deleted);
                _fsWatcher.Renamed -= new RenamedEventHandler(Watcher_Renamed);
                _fsWatcher.Changed -= new FileSystemEventHandler(Watcher_Changed);
                _fsWatcher.IncludeSubdirectories = false;
                CyraVan.Info($"FileSystemWatcher Stop Target=[{old_path}]");
                _fsWatcher = null;
            }
            catch (Exception ex)
            {
                CyraVan.Error($"FileSystemWatcher Stop Target=[{old_path}]");
                CyraVan.Exception(ex.Message);
            }
            finally { }
            CyraVan.Trace("Leave");
        }

        private void Watcher_Disposed(object sender, EventArgs e)
        {
            CyraVan.Error($"@@@ Watcher_Disposed. sender=[{sender}], EventArgs: {e}");
        }

        /// <summary>
        /// Logs the error's exception with its stack trace when one is provided.
        /// </summary>
        private void Watcher_Error(object sender, ErrorEventArgs e)
        {
            var ex = e.GetException();
            if (ex != null)
            {
                var stackTrace = ex.StackTrace;
                CyraVan.Error($"@@@ Watcher_Error. Message=[{ex.Message}], StackTrace: {stackTrace}");
            }
            else
            {
                CyraVan.Error($"@@@ Watcher_Error. {e.GetException()} ");
            }
        }

        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {

            }
        }

        /// <summary>
        /// A rename arrives with both full paths, and the list entry is re-keyed from the old one
        /// to the new one.
        /// </summary>
        private void Watcher_Renamed(object sender, RenamedEventArgs e)
        {
            CyraVan.Trace($"### Watcher_Renamed  Path=[{e.OldFullPath}], Name=[{e.FullPath}]");
            Change(ActType.Rename, e.OldFullPath, e.FullPath);
        }

        private void Watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            CyraVan.Trace($"### Watcher_Deleted  Path=[{e.FullPath}], Name=[{e.Name}]");
            // Events with an empty path are dropped before reaching Change.
            if (string.IsNullOrEmpty(e.FullPath)) return;
            Change(ActType.Delete, e.FullPath, "");
        }

        private void Watcher_Created(object sender, FileSystemEventArgs e)
        {
            CyraVan.Trace($"### Watcher_Created  Path=[{e.FullPath}], Name=[{e.Name}]");
            // Events with an empty path are dropped before reaching Change.
            if (string.IsNullOrEmpty(e.FullPath)) return;
            Change(ActType.Create, e.FullPath, "");
        }



        /// <summary>
        /// Reloads the engine's current folder on a background task. The IsLoadding check here is a
        /// quick skip without the lock; LoadFolder checks again under it.
        /// </summary>
        public void RefreshCurrentFolder()
        {
            try
            {
                var path = Common.Engine.MegaExplorer.CurrentFolder.CurrentFolderPath;
                CyraVan.Info($"Refresh Start. Path=[{path}]");
                if (IsLoadding)
                {
                    CyraVan.Info($"Refresh Stop<Already Loadding Foder>. Path=[{path}]");
                    return;
                }
                Task.Run(() =>
                {
                    Common.Engine.MegaExplorer.LoadFolder(path);
                    CyraVan.Info($"Refresh End. Path=[{path}]");
                });
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
            finally { }
        }


        /// <summary>
        /// Counts only the immediate subfolders of path; files and deeper levels are not counted,
        /// so a folder with 3 subfolders and 5 files gives 3. A blank path or any error, such as a
        /// missing folder, gives -1.
        /// </summary>
        public int GetChildItemCount(string path)
        {
            int count = -1;
            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    var dirs = Directory.GetDirectories(path, "*");
                    if (dirs != null) count = dirs.Length;
                }
                catch (Exception ex)
                {
                    CyraVan.Exception(ex.Message);
                }

            }
            return count;
        }

        /// <summary>
        /// Passes straight to NMFile.CreateFolder, which fills outMsg.
        /// </summary>
        public bool CreateFolder(string parentPath, string folderName, ref string outMsg)
        {
            bool result = NMFile.CreateFolder(parentPath, folderName, ref outMsg);
            return result;

        }


        /// <summary>
        /// Deletes each path in turn with NMFile.Delete(src, true). The return value is the result
        /// of the last path only, and tot counts successes for the log, e.g. '[2/3].  Success'. An
        /// exception is logged and rethrown as a new Exception carrying only the message, which
        /// skips the remaining paths. An empty array returns false.
        /// </summary>
        public bool Delete(string[] srcArray)
        {
            bool result = false;
            if (srcArray == null)
            {
                CyraVan.Warrning("src is null. %s");
                return result;
            }
            int tot = 0;
            foreach (var src in srcArray)
            {
                try
                {
                    result = NMFile.Delete(src, true);
                    if (result) tot++;
                    CyraVan.Info($"[{tot}/{srcArray.Length}].  {(result ? "Success" : "Failed")} : {src}");
                }
                catch (Exception ex)
                {
                    result = false;
                    CyraVan.Exception(ex.Message);
                    throw new Exception(ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Renames within the same folder: for src 'D:\x\a.txt' and newName 'b.txt' the target is
        /// 'D:\x\b.txt', which goes to NMFile.RenameOrMove.
        /// </summary>
        public bool Rename(string src, string newName, ref string outMsg)
        {
            string newpath = string.Empty;
            try
            {
                var parent = System.IO.Path.GetDirectoryName(src);
                newpath = System.IO.Path.Combine(parent, newName);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
                CyraVan.Exception(ex.ToString());
            }
            finally { }
            bool result = NMFile.RenameOrMove(src, newpath, ref outMsg);
            return result;
        }

        /// <summary>
        /// Moves each path into newPath only after a full pre-check: if any file would land on an
        /// existing path, nothing is moved and resultMsg gets a heading with the count of such
        /// targets followed by each target path on its own line.
        /// </summary>
        public bool Move(string[] srcArray, string newPath, ref string resultMsg)
        {
            bool result = false;
            if (srcArray == null)
            {
                CyraVan.Warrning("src is null. %s");
                return result;
            }
            Dictionary<string, string> NotCopyList = new Dictionary<string, string>();
            foreach (var name in srcArray)
            {
                var fileName = System.IO.Path.GetFileName(name);
                // parentPath keeps its trailing separator, so the relative part below includes the
                // top folder's own name: for name 'D:\src\dir' and file 'D:\src\dir\sub\f.txt',
                // childIdx is 'dir\sub\f.txt' and the checked target is newPath\dir\sub\f.txt.
                var parentPath = name.Substring(0, name.Length - fileName.Length);
                if (NMFile.IsDirectory(name))
                {
                    // Only files are compared; a folder that already exists at the target but
                    // holds no clashing files does not block the move.
                    var dirs = Directory.GetFiles(name, "*", System.IO.SearchOption.AllDirectories);
                    foreach (var src in dirs)
                    {
                        var childIdx = src.Substring(parentPath.Length);
                        var newfullPath = System.IO.Path.Combine(newPath, childIdx);
                        var fileNmae = System.IO.Path.GetFileName(src);
                        if (NMFile.Exist(newfullPath))
                        {
                            NotCopyList.Add(newfullPath, fileNmae);
                        }
                    }
                }
                else
                {
                    var name_From_Full = System.IO.Path.GetFileName(name);
                    var newfullPath = System.IO.Path.Combine(newPath, name_From_Full);
                    if (NMFile.Exist(newfullPath))
                    {
                        NotCopyList.Add(newfullPath, name_From_Full);
                    }
                }
            }
            if (NotCopyList.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine($"이동대상 위치에 이름이 같은 파일이 {NotCopyList.Count}개 있습니다.");
                sb.AppendLine();
                foreach (var name in NotCopyList.Keys)
                {
                    sb.AppendLine(name);
                }
                resultMsg = sb.ToString();
                return false;
            }


            // Each top-level item is moved whole to newPath\name; result holds the last item's
            // outcome, and an exception is rethrown and ends the loop.
            foreach (var src in srcArray)
            {
                try
                {
                    var name = System.IO.Path.GetFileName(src);
                    var dstName = System.IO.Path.Combine(newPath, name);
                    result = NMFile.RenameOrMove(src, dstName, ref resultMsg);
                    CyraVan.Info($"{(result ? "Success" : "Failed")} : {src} ==>> {dstName}  Msg: {resultMsg}");
                }
                catch (Exception ex)
                {
                    result = false;
                    CyraVan.Exception(ex.Message);
                    throw new Exception(ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Copies each path into dstPath, stopping at the first failure. The first pass only counts
        /// items for the log: a folder with 2 subfolders and 4 files adds 3 folders, itself
        /// included, and 4 files. Errors while counting are logged at debug level and do not stop
        /// the copy.
        /// </summary>
        public bool Copy(string[] srcArray, string dstPath, ref string resultMsg)
        {
            bool rst = true;
            if (srcArray == null)
            {
                CyraVan.Warrning("src is null. %s");
                return false;
            }
            int totFileCount = 0;
            int totDirCount = 0;
            try
            {
                foreach (var src in srcArray)
                {
                    if (NMFile.IsDirectory(src))
                    {
                        var dirs = Directory.GetDirectories(src, "*", SearchOption.AllDirectories);
                        totDirCount += dirs.Length + 1;
                        var files = Directory.GetFiles(src, "*", SearchOption.AllDirectories);
                        totFileCount += files.Length;
                    }
                    else
                    {
                        totFileCount++;
                    }
                }
                CyraVan.Info($"복사를 진행합니다.  폴더 {totDirCount}개, 파일 {totFileCount}개를 {dstPath}에 복사합니다. ");
            }
            catch (Exception ex)
            {
                CyraVan.Debug(ex.Message);
            }
            int copyCount = 0;
            foreach (var src in srcArray)
            {
                var name = System.IO.Path.GetFileName(src);
                string target = System.IO.Path.Combine(dstPath, name);
                // For a folder, NMFile.Copy gets dstPath itself as destination; for a file it gets
                // the full target path dstPath\name.
                string dstDir = dstPath;
                if (!NMFile.IsDirectory(src))
                {
                    dstDir = target;
                }
                try
                {
                    rst = NMFile.Copy(src, dstDir, ref resultMsg);
                    CyraVan.Info($"{(rst ? "Success" : "Failed")} : {src} ==>> {dstPath}");
                    if (!rst)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    rst = false;
                    CyraVan.Exception($"{ex.Message} Src={src}, Target={target}");
                    throw new Exception(ex.Message);
                }
            }
            // An empty array returns true, since no copy ran to change rst.
            return rst;
        }

        /// <summary>
        /// Copies each path into dstPath in order, halting at the first source or destination that
        /// doesn't exist or at the first failed copy; cnt counts completed items for the summary
        /// log, which prints the total and then that count. The return value is that of the last
        /// copy that ran, or false if none did.
        /// </summary>
        public bool Upload(string[] srcArray, string dstPath, ref string resultMsg)
        {
            CyraVan.Info($"{srcArray.Length} 개의 대상을 {dstPath}에 업로드 요청 받음");
            bool rst = false;
            int cnt = 0;
            foreach (var src in srcArray)
            {
                CyraVan.Info($"[{cnt + 1}] {src} ==>> {dstPath}");
                if (!NMFile.Exist(src))
                {
                    CyraVan.Warrning("src is null. %s", src);
                    break;
                }

                if (!NMFile.Exist(dstPath))
                {
                    CyraVan.Warrning("dst is null. %s", dstPath);
                    break;
                }
                var name = System.IO.Path.GetFileName(src);
                var dstName = dstPath;
                // A folder gets dstPath\name created and NMFile.FireProcessing called for it
                // before NMFile.Copy runs with dstPath as destination; a file is copied to
                // dstPath\name.
                if (NMFile.IsDirectory(src))
                {
                    var newDir = System.IO.Path.Combine(dstPath, name);
                    NMFile.CreateDirectory(newDir, true);
                    NMFile.FireProcessing(PathType.Folder, "copy", true, src, newDir, "");
                }
                else
                {
                    dstName = System.IO.Path.Combine(dstPath, name);
                }
                rst = false;
                rst = NMFile.Copy(src, dstName, ref resultMsg);
                CyraVan.Info($"{(rst ? "Success" : "Failed")} : {src} ==>> {dstName}");
                if (!rst)
                {
                    break;
                }
                cnt++;

            }
            CyraVan.Info($"업로드 수행결과 : {srcArray.Length}/{cnt},  업로드 위치= [{dstPath}]");
            return rst;
        }

        /// <summary>
        /// Runs the same clash test as the first pass of Move, without moving anything: fills
        /// dicExistFiles with target path to file name for every source file that would land on an
        /// existing path, and returns true if there is at least one. A null array returns false
        /// with an empty dictionary.
        /// </summary>
        public bool Check_IsExist(string[] srcArray, string dstPath, out Dictionary<string, string> dicExistFiles)
        {
            dicExistFiles = new Dictionary<string, string>();
            dicExistFiles.Clear();
            CyraVan.Trace("Enter");
            if (srcArray == null)
            {
                CyraVan.Warrning("src is null. %s");
                return false;
            }
            dicExistFiles = new Dictionary<string, string>();
            foreach (var src in srcArray)
            {
                var name = System.IO.Path.GetFileName(src);
                var parentPath = src.Substring(0, src.Length - name.Length);
                if (NMFile.IsDirectory(src))
                {
                    var dirs = Directory.GetFiles(src, "*", System.IO.SearchOption.AllDirectories);
                    foreach (var file in dirs)
                    {
                        var childIdx = file.Substring(parentPath.Length);
                        var newfullPath = System.IO.Path.Combine(dstPath, childIdx);
                        var fileNmae = System.IO.Path.GetFileName(file);
                        if (NMFile.Exist(newfullPath))
                        {
                            dicExistFiles.Add(newfullPath, fileNmae);
                        }
                    }
                }
                else
                {
                    var name_From_Full = System.IO.Path.GetFileName(src);
                    var newfullPath = System.IO.Path.Combine(dstPath, name_From_Full);
                    if (NMFile.Exist(newfullPath))
                    {
                        dicExistFiles.Add(newfullPath, name_From_Full);
                    }
                }
            }
            if (dicExistFiles.Count > 0)
            {
                CyraVan.Trace("Leave");
                return true;
            }
            else
            {
                CyraVan.Trace("Leave");
                return false;
            }
        }

        /// <summary>
        /// Copies each path into dstPath. A folder first gets dstPath\name created if missing, then
        /// NMFile.Copy runs with dstPath as destination, as in Copy; a file goes to dstPath\name.
        /// It does not stop on a failed item, so the return value is only the last item's result.
        /// Exceptions are logged and rethrown with the message only.
        /// </summary>
        public bool Download(string[] srcArray, string dstPath, ref string resultMsg)
        {
            bool rst = false;
            CyraVan.Trace("Enter");
            if (srcArray == null)
            {
                CyraVan.Warrning("src is null. %s");
                return false;
            }
            try
            {
                foreach (var src in srcArray)
                {
                    var name = System.IO.Path.GetFileName(src);
                    string target = System.IO.Path.Combine(dstPath, name);
                    if (NMFile.IsDirectory(src))
                    {
                        if (!NMFile.Exist(target))
                            NMFile.CreateDirectory(target, true);
                    }
                    if (NMFile.IsDirectory(src))
                        rst = NMFile.Copy(src, dstPath, ref resultMsg);
                    else
                        rst = NMFile.Copy(src, target, ref resultMsg);

                    CyraVan.Info($"{(rst ? "Success" : "Failed")} : {src} ==>> {target}");
                }
            }
            catch (Exception ex)
            {
                rst = false;
                CyraVan.Exception(ex.Message);
                throw new Exception(ex.Message);
            }
            CyraVan.Trace("Leave");
            return rst;
        }
    }
}
