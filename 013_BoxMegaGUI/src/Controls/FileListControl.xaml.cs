/*
 * A WPF user control that lists the subfolders and files of one folder. It also offers drive
 * selection, check-box multi-selection and a breadcrumb bar. Loading runs on thread-pool tasks,
 * one at a time under _loadLock: Load enumerates the folder, rebuilds ListItem through the
 * dispatcher, then updates CurPathModel's breadcrumb and restarts a FileSystemWatcher on that
 * folder. Watcher callbacks go through Change, which adds, removes or re-keys entries in a
 * lower-cased path index that mirrors the visible list under _syncLock. Navigation reaches Load
 * from drive selection, from double-clicking a folder, or from a breadcrumb node whose OnGoTo
 * event CurPathModel relays to the control.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BoxMegaGUI.Controls
{
    /// <summary>
    /// FileListControl.xaml 的互動邏輯
    /// </summary>
    public partial class FileListControl : UserControl, INotifyPropertyChanged
    {
        #region [Property]
        /// <summary>
        /// Guards _dicListItem together with the matching ListItem edits, so Load's rebuild and
        /// watcher callbacks, which run on different threads, don't interleave.
        /// </summary>
        private object _syncLock = new object();
        /// <summary>
        /// Held for the whole of Load and around the restore step in the Loaded handler, so only
        /// one folder load or restore runs at a time; a second navigation waits instead of mixing
        /// entries of two folders.
        /// </summary>
        private object _loadLock = new object();
        /// <summary>
        /// The watcher for the folder currently shown, or null when none runs;
        /// Start_FileSystemWatcher stops the previous one first, so at most one is kept here.
        /// </summary>
        private FileSystemWatcher _FileSystemWatcher = null;
        private Dictionary<string, bool> _dicExceptDrive = new Dictionary<string, bool>();
        private string _driveLetter = string.Empty;
        private ObservableCollection<string> _driveList = new ObservableCollection<string>();

        /// <summary>
        /// Breadcrumb model for the shown folder; its OnGoTo event is how breadcrumb clicks make
        /// this control load a folder.
        /// </summary>
        public CurPathModel CurrentPath { get; set; } = new CurPathModel();

        private string _curDirectoryPath = string.Empty;
        /// <summary>
        /// Index of the ListItem entries keyed by lower-cased full path, so watcher events find an
        /// entry regardless of case and duplicates are skipped; the parent-folder entry is never in
        /// it.
        /// </summary>
        private Dictionary<string, ListItemModel> _dicListItem = new Dictionary<string, ListItemModel>();
        private ObservableCollection<ListItemModel> _fileListItem = new ObservableCollection<ListItemModel>();
        private ListItemModel _SelectedListItem = new ListItemModel(new PathModel());
        private DriveInfoModel _SelectedDrive = new DriveInfoModel();
        /// <summary>
        /// Checked paths keyed by lower-cased path, with the path as first given as value; the
        /// values become SelectItems.
        /// </summary>
        private Dictionary<string, string> _checkItem = new Dictionary<string, string>();
        /// <summary>
        /// True while Load runs; every exit of Load resets it through the finally block.
        /// </summary>
        private bool _isLoadding = false;
        #endregion
        #region [PropChanged]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged through Application.Current.Dispatcher.Invoke, so setters called
        /// from thread-pool tasks still notify bindings on the UI thread; called from the UI thread
        /// it runs inline. Exceptions are logged, not rethrown.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                });
            }
            catch (Exception x)
            {
                CyraVan.Exception(x.Message);
            }
        }
        #endregion
        #region [Event]

        /// 載入 UserControl 事件
        public static readonly RoutedEvent LoadedUserControl_RoutedEvent = EventManager.RegisterRoutedEvent(
      "LoadedUserControlEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FileListControl));
        // 將路由事件封裝起來
        public event RoutedEventHandler LoadedUserControlEvent
        {
            add { this.AddHandler(LoadedUserControl_RoutedEvent, value); }
            remove { this.RemoveHandler(LoadedUserControl_RoutedEvent, value); }
        }
        #endregion
        #region [DependencyProperty]
        // 選擇磁區碟列表
        public ObservableCollection<DriveInfoModel> DriveItems
        {
            get
            {
                ObservableCollection<DriveInfoModel> Value = (ObservableCollection<DriveInfoModel>)GetValue(FileListControl.Property_DriveItems);
                return Value;
            }
            set
            {
                SetValue(FileListControl.Property_DriveItems, value);
                this.OnPropertyChanged("DriveItems");
            }
        }
        /// <summary>
        /// Binds two-way by default, so a binding on DriveItems writes back to its source; the
        /// default collection in the metadata is a single instance shared by every control that
        /// never sets DriveItems.
        /// </summary>
        public static readonly DependencyProperty Property_DriveItems = DependencyProperty.Register(
      "DriveItems"
      , typeof(ObservableCollection<DriveInfoModel>)
      , typeof(FileListControl)
      , new FrameworkPropertyMetadata(new ObservableCollection<DriveInfoModel>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
      );

        
        //---------------
        /// 按下 Item Select 事件
        public static readonly RoutedEvent RoutedEvent_OnSelectedChanged = EventManager.RegisterRoutedEvent(
      name: "OnSelectedChanged"
      , routingStrategy: RoutingStrategy.Bubble
      , handlerType: typeof(RoutedEventHandler)
      , ownerType: typeof(FileListControl)
      );
        // 將路由事件封裝起來
        public event RoutedEventHandler OnSelectedChanged
        {
            add { this.AddHandler(RoutedEvent_OnSelectedChanged, value); }
            remove { this.RemoveHandler(RoutedEvent_OnSelectedChanged, value); }
        }
        public ICommand CommandSelectedChanged
        {
            get { return (ICommand)GetValue(commandProperty_SelectedChanged); }
            set { SetValue(commandProperty_SelectedChanged, value); }
        }
        /// <summary>
        /// Executed with a null parameter after each change of the checked set, from SetCheck and
        /// from ClearListItem when it drops existing checks.
        /// </summary>
        public static readonly DependencyProperty commandProperty_SelectedChanged = DependencyProperty.Register(
        "CommandSelectedChanged"
        , typeof(ICommand)
        , typeof(FileListControl)
        , new PropertyMetadata()
        );

        public ObservableCollection<string> SelectItems
        {
            get
            {
                ObservableCollection<string> Value = (ObservableCollection<string>)GetValue(FileListControl.Property_SelectItems);
                return Value;
            }
            set
            {
                SetValue(FileListControl.Property_SelectItems, value);
                this.OnPropertyChanged("SelectItems");
            }
        }
        /// <summary>
        /// Paths currently checked; SetCheck and ClearListItem assign a new collection each time
        /// rather than editing the bound one in place.
        /// </summary>
        public static readonly DependencyProperty Property_SelectItems = DependencyProperty.Register(
      "SelectItems"
      , typeof(ObservableCollection<string>)
      , typeof(FileListControl)
      , new UIPropertyMetadata( new ObservableCollection<string>())
      );
        #endregion
        #region [MethodEvent]
        /// <summary>
        /// Removing the handler before adding it keeps CurrentPath_OnGoTo from being attached twice
        /// when Loaded subscribes again.
        /// </summary>
        public FileListControl()
        {
            InitializeComponent();
            CurrentPath.OnGoTo -= CurrentPath_OnGoTo; 
            CurrentPath.OnGoTo += CurrentPath_OnGoTo;
        }
        /// <summary>
        /// Stops the watcher and unhooks and empties the breadcrumb; it runs on Unloaded, which is
        /// why the Loaded handler subscribes again.
        /// </summary>
        private void Release()
        {
            Stop_FileSystemWatcher();
            
            CurrentPath.OnGoTo -= CurrentPath_OnGoTo;
            CurrentPath.Release();
        }
        /// <summary>
        /// DepthNodeModel sends its Path as Data, so the cast yields the folder path; Load runs on
        /// the thread pool so directory enumeration doesn't block the UI thread.
        /// </summary>
        private void CurrentPath_OnGoTo(object sender, NMEventArgs e)
        {
            string path = e.Data as string;
            System.Threading.Tasks.Task.Run(() =>
            {
                Load(path);
            });
        }
        /// <summary>
        /// WPF can raise Loaded again after Unloaded, so this restores what Release tore down. It
        /// re-adds the OnGoTo subscription and, when a folder was shown before, rebuilds its
        /// breadcrumb and watcher. Release emptied the breadcrumb collections, so SetCurrentPath's
        /// same-path shortcut, which needs existing items, does not apply.
        /// </summary>
        private void MyFileListControl_Loaded(object sender, RoutedEventArgs e)
        {
            CurrentPath.OnGoTo -= CurrentPath_OnGoTo;
            CurrentPath.OnGoTo += CurrentPath_OnGoTo;
            string curPath = CurrentPath.CurrentFolderPath;
            if (!string.IsNullOrWhiteSpace(curPath))
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    // Taken so this restore can't overlap a Load of another folder; it restores
                    // breadcrumb and watcher only, not the file list.
                    lock (_loadLock)
                    {
                        CurrentPath.SetCurrentPath(curPath);
                        Start_FileSystemWatcher(curPath);
                    }
                });
            }
            // The delayed part runs on the dispatcher. Picking the first drive goes through
            // SelectedDrive's setter and so starts a Load of that drive root, unless that drive
            // name is already selected. Afterwards LoadedUserControlEvent is raised.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await Task.Delay(50);
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DriveItems != null && DriveItems.Count > 0)
                    {
                        SelectedDrive = DriveItems.ElementAt(0);
                    }
                    // This is the same instance SetCurrentPath clears and refills, so the menu
                    // follows later navigation without being reassigned.
                    btnHideMenu.ContextMenu.ItemsSource = CurrentPath.HideParentFolder_DeptItems;

                    RoutedEventArgs routedEventArgs = new RoutedEventArgs(LoadedUserControl_RoutedEvent);
                    this.RaiseEvent(routedEventArgs);
                }));
            });
        }
        private void MyFileListControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Release();
        }
        

        #endregion
        #region [FileSystemWatcher]
        /// <summary>
        /// Replaces any running watcher with one on path that reports only direct children,
        /// matching the one-level list Load builds. If path is not a valid directory, setting up
        /// the watcher throws and the error is logged; Stop already ran, so no watcher is left.
        /// </summary>
        public void Start_FileSystemWatcher(string path)
        {
            try
            {
                Stop_FileSystemWatcher();
                FileSystemWatcher T = new FileSystemWatcher
                {
                    Path = path,
                    Filter = "*.*",
                    NotifyFilter = NotifyFilters.FileName
                    | NotifyFilters.DirectoryName
                };

                T.Created += new FileSystemEventHandler(Watcher_Created);
                T.Deleted += new FileSystemEventHandler(Watcher_Deleted);
                T.Renamed += new RenamedEventHandler(Watcher_Renamed);
                T.Changed += new FileSystemEventHandler(Watcher_Changed);
                T.IncludeSubdirectories = false;
                // Events are enabled only after every handler is attached.
                T.EnableRaisingEvents = true;
                _FileSystemWatcher = T;
                CyraVan.Info($"FileSystemWatcher Start Target=[{path}]");
            }
            catch (Exception x)
            {
                CyraVan.Error($"FileSystemWatcher Start Target=[{path}]");
                CyraVan.Exception(x.Message);
            }

        }
        /// <summary>
        /// Does nothing when there is no watcher or its events are already off. The field is
        /// cleared right after events are disabled. Removing handlers with new delegate instances
        /// works because delegates compare equal by target and method.
        /// </summary>
        public void Stop_FileSystemWatcher()
        {
            CyraVan.Trace("Enter");
            string target = "";
            try
            {
                if (_FileSystemWatcher == null) return;
                if (_FileSystemWatcher.EnableRaisingEvents == false) return;
                target = _FileSystemWatcher.Path;
                var T = _FileSystemWatcher;
                T.EnableRaisingEvents = false;
                _FileSystemWatcher = null;

                T.Created -= new FileSystemEventHandler(Watcher_Created);
                T.Deleted -= new FileSystemEventHandler(Watcher_Deleted);
                T.Renamed -= new RenamedEventHandler(Watcher_Renamed);
                T.Changed -= new FileSystemEventHandler(Watcher_Changed);
                T.IncludeSubdirectories = false;
                CyraVan.Info($"FileSystemWatcher Stop Target=[{target}]");
                T = null;
            }
            catch (Exception x)
            {
                CyraVan.Error($"FileSystemWatcher Stop Target=[{target}]");
                CyraVan.Exception(x.Message);
            }
            CyraVan.Trace("Leave");
        }

        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
            }
            catch (Exception x)
            {
                CyraVan.Exception(x.Message);
            }
        }
        /// <summary>
        /// Watcher callbacks arrive on thread-pool threads; the rename re-keys the matching entry
        /// through Change and RenameListItem.
        /// </summary>
        private void Watcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                string old_path = e.OldFullPath;
                string news_path = e.FullPath;
                Change(ActType.Rename, old_path, news_path);
            }
            catch (Exception x)
            {
                CyraVan.Exception(x.Message);
            }
        }

        /// <summary>
        /// The deleted item's full path is removed from the index and list by its lower-cased key.
        /// </summary>
        private void Watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                string path = e.FullPath;
                string paPath = Path.GetDirectoryName(path);
                Change(ActType.Delete, path);
            }
            catch (Exception x)
            {
                CyraVan.Exception(x.Message);
            }

        }

        /// <summary>
        /// Only the full path is passed on; Change itself checks that the item still exists and
        /// whether it is a directory.
        /// </summary>
        private void Watcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                string path = e.FullPath;
                string name = e.Name;
                Change(ActType.Create, path);
            }
            catch (Exception x)
            {
                CyraVan.Exception(x.Message);
            }
        }
        #endregion
        #region [Load2]
        public ObservableCollection<string> DriveList
        {
            get { return _driveList; }
            set { _driveList = value; }
        }
        /// <summary>
        /// Bound list of rows; Load and the list helpers change it only on the dispatcher thread.
        /// </summary>
        public ObservableCollection<ListItemModel> ListItem
        {
            get { return _fileListItem; }
            set { _fileListItem = value; }
        }


        public ListItemModel SelectedListItem
        {
            get
            {
                return _SelectedListItem;
            }
            // A null value is ignored, so the selection can't be cleared here, and nothing changes
            // if the current item has no PathItem; otherwise IsSelect moves from the previous item
            // to the new one.
            set
            {
                if (value == null) return;
                if (SelectedListItem == null) return;
                if (_SelectedListItem.PathItem == null) return;
                if (_SelectedListItem != null) _SelectedListItem.IsSelect = false;
                _SelectedListItem = value;
                _SelectedListItem.IsSelect = true;
            }
        }


        public DriveInfoModel SelectedDrive
        {
            get
            {
                return _SelectedDrive;
            }
            // Selecting a drive whose Name matches the current one ignoring case does nothing,
            // e.g. "d:\" after "D:\". Any other value notifies and, if not null, starts loading
            // that drive root through SetDrive; null clears the selection without loading.
            set
            {
                if ((value != null) && (_SelectedDrive != null) && (_SelectedDrive.Name.Equals(value.Name, StringComparison.OrdinalIgnoreCase)))
                    return;

                _SelectedDrive = value;
                OnPropertyChanged();
                if (_SelectedDrive != null) SetDrive(_SelectedDrive.Name);
            }
        }
        /// <summary>
        /// Adds or overwrites the path under its lower-cased key when checked and removes it when
        /// unchecked, so "C:\A" and "c:\a" count as one check. Blank paths are ignored and publish
        /// nothing.
        /// </summary>
        private void SetCheck(string path, bool isCheck)
        {
            if (string.IsNullOrWhiteSpace(path)) return;
            string key = path.ToLower();
            if (isCheck)
            {
                if (_checkItem.ContainsKey(key) == false) _checkItem.Add(key, path);
                else _checkItem[key] = path;
            }
            else
            {
                if (_checkItem.ContainsKey(key))
                {
                    _checkItem[key] = string.Empty;
                    _checkItem.Remove(key);
                }
            }
            // The old instance is emptied for anyone still holding it. A new collection is
            // assigned and filled from the dictionary values, then both the command and the routed
            // event report the change.
            SelectItems.Clear();
            ObservableCollection<string> obs = new ObservableCollection<string>();
            SelectItems = obs;
            _checkItem.Values.ToList().ForEach(p => { obs.Add(p); });
            SelectItems = obs;
            CommandSelectedChanged?.Execute(null); //wpf 綁定

            RoutedEventArgs routedEventArgs = new RoutedEventArgs(RoutedEvent_OnSelectedChanged);
            this.RaiseEvent(routedEventArgs);
        }
        /// <summary>
        /// Records the drive and queues Load on the thread pool without waiting, so the result is
        /// false on every path and says nothing about the load.
        /// </summary>
        public bool SetDrive(string driveLetter)
        {
            bool bRet = false;
            if (string.IsNullOrWhiteSpace(driveLetter)) return bRet;

            _driveLetter = driveLetter;

            Task.Run(() => Load(driveLetter));
            return bRet;
        }
        public bool IsLoadding
        {
            get
            {
                return _isLoadding;
            }
            set
            {
                _isLoadding = value;


            }
        }
        /// <summary>
        /// Runs on worker threads and holds _loadLock throughout. Directories and files are
        /// enumerated before the list is cleared. If enumeration throws, for example on access
        /// denied, the error is logged and the previous folder's entries stay shown.
        /// </summary>
        private void Load(string path)
        {
            System.Threading.Monitor.Enter(_loadLock);
            try
            {
                IsLoadding = true;
                if (string.IsNullOrWhiteSpace(path))
                {
                    IsLoadding = false;
                    return;
                }
                // A path that does not exist leaves the list, breadcrumb and watcher unchanged.
                if (NMFile.Exist(path) == false)
                {
                    IsLoadding = false;
                    return;
                }
                var directories = Directory.EnumerateDirectories(path, "*").ToList();
                var files = Directory.EnumerateFiles(path, "*").ToList();
                ClearListItem();
                bool isCheck = false;
                bool isRootPath = NMFile.IsRootPath(path);
                // When NMFile.IsRootPath says path is not a root, a leading "go to parent" row
                // points at the parent's full path. It is added to ListItem directly, not through
                // AddListItem, so watcher events never remove or rename it. Double-clicking it
                // loads the parent because that path is a directory.
                if (!isRootPath)
                {
                    DirectoryInfo dir = Directory.GetParent(path);
                    var gotoParent = new PathModel(PathType.Dir, isCheck, false, true);
                    gotoParent.Path = dir.FullName;
                    gotoParent.Name = Common.GetResString("Goto_parent_folder");
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ListItem.Add(new ListItemModel(gotoParent));
                    });
                    
                }
                int i = 0;
                // All directories are added before files, each in enumeration order; AddListItem
                // skips any path already indexed.
                foreach (var item in directories)
                {
                    var T = new PathModel(PathType.Dir, isCheck, false);
                    T.ParentPath = path;
                    T.Path = item;
                    AddListItem(new ListItemModel(T));
                    CyraVan.Debug($"[{i}] Dir: {item}");
                    i++;
                }
                i = 0;
                foreach (var item in files)
                {
                    var T = new PathModel(PathType.File, isCheck, false);
                    T.ParentPath = path;
                    T.Path = item;
                    AddListItem(new ListItemModel(T));
                    CyraVan.Debug($"[{i}] File: {item}");
                    i++;
                }

                // Breadcrumb and watcher move only after the list for path is filled; an exception
                // earlier skips both.
                CurrentPath.SetCurrentPath(path);
                Start_FileSystemWatcher(path);
            }
            catch (Exception x)
            {
                CyraVan.Exception(x.Message);
            }
            finally
            {
                // Runs on every exit, including the early returns, so the flag is reset and the
                // lock is always released.
                IsLoadding = false;
                System.Threading.Monitor.Exit(_loadLock);
            }
        }

        /// <summary>
        /// Empties the visible list and its index and drops all checks. A selection change is
        /// published only when something was checked, so navigating with nothing checked raises no
        /// OnSelectedChanged.
        /// </summary>
        private void ClearListItem()
        {
            lock (_syncLock)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ListItem.Clear();
                });
                _dicListItem.Clear();
                bool hadCheck = _checkItem.Count > 0;
                _checkItem.Clear();
                if (hadCheck)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SelectItems = new ObservableCollection<string>();
                        CommandSelectedChanged?.Execute(null);
                        this.RaiseEvent(new RoutedEventArgs(RoutedEvent_OnSelectedChanged));
                    });
                }
            }
        }
   
        /// <summary>
        /// A path already present under its lower-cased key is ignored, so a Created event for a
        /// row Load just added does not duplicate it. The UI collection is changed inside the lock
        /// so index and list stay in step.
        /// </summary>
        private void AddListItem(ListItemModel item)
        {
            if (item == null) return;
            lock (_syncLock)
            {
                string key = item.PathItem.Path.ToLower();
                if (_dicListItem.ContainsKey(key) == false)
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
        /// Paths not in the index are ignored, such as the parent-folder row or something never
        /// listed; otherwise the row leaves ListItem on the dispatcher and the key is dropped.
        /// </summary>
        private void DelListItem(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return;
            string key = path.ToLower();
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
                }
            }
        }
        /// <summary>
        /// Moves the entry to the new lower-cased key and writes the new path into the same
        /// PathModel. The ListItemModel stays where it is in ListItem. An old path that is not
        /// indexed is ignored.
        /// </summary>
        private void RenameListItem(string old_path, string news_path)
        {
            if (string.IsNullOrWhiteSpace(old_path) || string.IsNullOrWhiteSpace(news_path)) return;
            string old_key = old_path.ToLower();
            string news_key = news_path.ToLower();
            lock (_syncLock)
            {
                if (_dicListItem.ContainsKey(old_key))
                {
                    var item = _dicListItem[old_key];
                    _dicListItem[old_key] = null;
                    _dicListItem.Remove(old_key);
                    _dicListItem.Add(news_key, item);
                    item.PathItem.Path = news_path;
                }
            }
        }

        /// <summary>
        /// change目錄(file、folder)
        /// </summary>
        private void Change(ActType type, string srcPath, string dstPath = "")
        {
            if (type == ActType.Delete)
            {
                DelListItem(srcPath);
            }
            else if (type == ActType.Create)
            {
                if (NMFile.Exist(srcPath) == false) return;
                bool isDir = NMFile.IsDirectory(srcPath);
                bool isCheck = false;
                DirectoryInfo dir = Directory.GetParent(srcPath);
                var T = new PathModel(isDir ? PathType.Dir : PathType.File, isCheck, false);
                T.ParentPath = dir.FullName;
                T.Path = srcPath;

                AddListItem(new ListItemModel(T));

            }
            else if (type == ActType.Rename)
            {
                if (string.IsNullOrWhiteSpace(srcPath) || string.IsNullOrWhiteSpace(dstPath)) return;

                RenameListItem(srcPath, dstPath);
            }
            else // moveout
            {

            }
        }
        #endregion
        #region [list view item button click]
        /// <summary>
        /// The check box's Tag holds the row's PathModel; its path and new checked state go to
        /// SetCheck, and a Tag of another type is ignored.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox item && item.Tag != null)
            {
                PathModel FolderItem = item.Tag as PathModel;
                if (FolderItem == null) return;
                bool isCheck = item.IsChecked.Value;
                SetCheck(FolderItem.Path, isCheck);
            }
        }
        /// <summary>
        /// Reads SelectedListItem on the thread pool and loads only when its path is an existing
        /// directory, so double-clicking a file does nothing.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Task.Run(() =>
            {
                if (SelectedListItem == null) return;
                if (SelectedListItem.PathItem == null) return;
                if (NMFile.IsDirectory(SelectedListItem.PathItem.Path))
                {
                    Load(SelectedListItem.PathItem.Path);
                }
            });
        }
        #endregion
        #region [Depth Viwe]
        /// <summary>
        /// One breadcrumb segment. Its command raises OnGoTo with Path; CurPathModel relays that to
        /// the control, which loads the folder.
        /// </summary>
        public class DepthNodeModel : ModelBase
        {
            public int Older { get; set; } = 0;

            public string Name { get; set; } = "ItemName";
            public string Path { get; set; }
            private bool _isCurrentPath = false;
            /// <summary>
            /// The setter also notifies SubDirCount because that getter reports 0 while this node
            /// is the current folder.
            /// </summary>
            public bool IsCurrentPath
            {
                get
                {
                    return _isCurrentPath;
                }
                set
                {
                    _isCurrentPath = value;
                    OnPropertyChanged();
                    OnPropertyChanged("SubDirCount");
                }
            }

            private int _subDirCount = 0;
            public int SubDirCount
            {
                get
                {
                    if (IsCurrentPath) return 0;
                    else return _subDirCount;
                }
                set
                {
                    _subDirCount = value;
                    OnPropertyChanged();
                }
            }
            /// <summary>
            /// A new CommandBase is created on each read; each one calls OnCmd_GoTo_Path on this
            /// node.
            /// </summary>
            public ICommand Cmd_GoTo_Path
            {
                get
                {
                    return new CommandBase(OnCmd_GoTo_Path);
                }
            }
            private void OnCmd_GoTo_Path(object obj)
            {

                OnGoTo?.Invoke(this, new NMEventArgs() { Data = Path.Clone() });
            }
            public event EventHandler<NMEventArgs> OnGoTo = null;
        }

        /// <summary>
        /// Builds the breadcrumb for the current folder. Every segment goes into
        /// CurrentFolder_DeptItems. The deepest ones also go into ShowParentFolder_DeptItems and
        /// the earlier ones into HideParentFolder_DeptItems, which backs a drop-down menu. Each
        /// segment's OnGoTo is re-raised from this model's OnGoTo.
        /// </summary>
        public class CurPathModel: ModelBase
        {

            public event EventHandler<NMEventArgs> OnGoTo = null;

            /// <summary>
            /// When the backslash split of a path has more than _defShowFolder parts, empty parts
            /// included, only the last _showFolderForOver segments are shown and the rest are
            /// hidden; otherwise all are shown.
            /// </summary>
            private int _defShowFolder = 3;
            private int _showFolderForOver = 2;

            private ObservableCollection<DepthNodeModel> _HideParentFolder_DeptItems = new ObservableCollection<DepthNodeModel>();
            public ObservableCollection<DepthNodeModel> ShowParentFolder_DeptItems { get; private set; } = new ObservableCollection<DepthNodeModel>();
            public ObservableCollection<DepthNodeModel> HideParentFolder_DeptItems
            {
                get { return _HideParentFolder_DeptItems; }
                set
                {
                    _HideParentFolder_DeptItems = value;
                    OnPropertyChanged();
                }
            }
            public ObservableCollection<DepthNodeModel> CurrentFolder_DeptItems { get; private set; } = new ObservableCollection<DepthNodeModel>();

            private string _rootPath = string.Empty;
            private string _rootLabel = string.Empty;
            private string _driveName = string.Empty;
            private string _volLabel = string.Empty;
            private string _CurrentFolderPath = string.Empty;

            public string CurrentFolderPath
            {
                get
                {
                    return _CurrentFolderPath;
                }
                private set
                {
                    _CurrentFolderPath = value;
                    OnPropertyChanged();
                }
            }
            /// <summary>
            /// False as soon as at least one segment is hidden, true when none is.
            /// </summary>
            private bool _isHideDepthMenu = true;
            public bool IsHideDepthMenu
            {
                get { return _isHideDepthMenu; }
                set
                {
                    _isHideDepthMenu = value;
                    OnPropertyChanged();
                }
            }

            public CurPathModel()
            {
            }

            ~CurPathModel()
            {

            }
            /// <summary>
            /// Unhooks every node before clearing, so removed nodes no longer call back here, then
            /// empties all three collections on the dispatcher. CurrentFolderPath is kept; the
            /// control's Loaded handler reads it to rebuild the view.
            /// </summary>
            public void Release()
            {
                CurrentFolder_DeptItems.ToList().ForEach(p => { p.OnGoTo -= Event_OnGoTo; });
                this.Dispatcher.Invoke(() =>
                {
                    CurrentFolder_DeptItems.Clear();
                    ShowParentFolder_DeptItems.Clear();
                    HideParentFolder_DeptItems.Clear();

                    CyraVan.Debug($"### Clear all  CurrentFolder_DeptItems");
                    CyraVan.Debug($"### Clear all  ShowParentFolder_DeptItems");
                    CyraVan.Debug($"### Clear all  HideParentFolder_DeptItems");
                });
                OnPropertyChanged("HideParentFolder_DeptItems");

            }
            private void Event_OnGoTo(object sender, NMEventArgs e)
            {
                OnGoTo?.Invoke(this, e);

            }

            public void SetCurrentPath(string currectDirectoryPath)
            {
                CyraVan.Trace("Enter");
                // Skips the rebuild when the same folder, compared ignoring case and before
                // trailing-backslash trimming, is already shown and has segments.
                if (!string.IsNullOrWhiteSpace(CurrentFolderPath) && CurrentFolderPath.Equals(currectDirectoryPath, StringComparison.OrdinalIgnoreCase) && CurrentFolder_DeptItems.Count > 0)
                {
                    CyraVan.Trace("Leave");
                    return;
                }
                string rPath = Path.GetPathRoot(currectDirectoryPath);
                // A trailing backslash is trimmed except on a root, so "C:\A\" becomes "C:\A"
                // while "C:\" keeps it.
                if (rPath.Equals(currectDirectoryPath, StringComparison.OrdinalIgnoreCase) == false)
                {
                    if (currectDirectoryPath.EndsWith(@"\"))
                        currectDirectoryPath = currectDirectoryPath.Substring(0, currectDirectoryPath.Length - 1); // remove
                }
                CurrentFolderPath = currectDirectoryPath;

                //Check root path
                if
                (
                    string.IsNullOrWhiteSpace(_rootPath)
                    || (!string.IsNullOrWhiteSpace(_rootPath) && !_rootPath.Equals(rPath, StringComparison.OrdinalIgnoreCase))
                )
                {
                    // Drive name and volume label are read only when the root changes, e.g. from
                    // C: to D:; moving within one drive reuses _rootLabel, which is the volume
                    // name followed by the drive name in parentheses.
                    _rootPath = rPath;
                    // get drive rootLabel; example: BOX(C:)
                    DriveInfo dmi = new DriveInfo(_rootPath);
                    if (dmi != null)
                    {
                        _driveName = dmi.Name;
                        DriveInfoModel dim = new DriveInfoModel();
                        dim.SetType(dmi);
                        _volLabel = dim.VolName;
                        _rootLabel = $"{_volLabel}({_driveName})";
                    }
                }

                //clear
                CurrentFolder_DeptItems.ToList().ForEach(p => { p.OnGoTo -= Event_OnGoTo; });
                // Old nodes were unhooked just above; all three collections are emptied on the
                // dispatcher before refilling.
                this.Dispatcher.Invoke(() =>
                {
                    CurrentFolder_DeptItems.Clear();
                    ShowParentFolder_DeptItems.Clear();
                    HideParentFolder_DeptItems.Clear();

                    CyraVan.Debug($"### Clear all  CurrentFolder_DeptItems");
                    CyraVan.Debug($"### Clear all  ShowParentFolder_DeptItems");
                    CyraVan.Debug($"### Clear all  HideParentFolder_DeptItems");
                });

                //chang split
                string[] spaths = currectDirectoryPath.Split('\\');
                Dictionary<int, DepthNodeModel> _DepthNodes = new Dictionary<int, DepthNodeModel>();
                int dirLength = spaths.Length;
                int nShowStartIndex = 0;
                // With "C:\A\B\C\D" the split has 5 parts, more than 3, so nShowStartIndex is 5 -
                // 2 = 3; "C:\A\B" has 3 parts and shows every segment.
                if (dirLength > _defShowFolder)
                {
                    nShowStartIndex = dirLength - _showFolderForOver;
                }
                int i = 0;
                StringBuilder path_bd = new StringBuilder();
                foreach (var p in spaths)
                {
                    // Empty parts are skipped, such as the one after "C:\" splits into "C:" and
                    // "", while path_bd accumulates the segments seen so far.
                    if (string.IsNullOrWhiteSpace(p))
                    {
                        continue;
                    }
                    path_bd.Append(p);
                    path_bd.Append("\\");
                    string path_X = path_bd.ToString();
                    DepthNodeModel Dep = new DepthNodeModel();
                    // Path.IsPathRooted("C:") is true, so the drive segment shows _rootLabel and
                    // keeps its trailing backslash ("C:\"), while deeper segments drop it
                    // ("C:\A").
                    if (Path.IsPathRooted(p)) // C:
                    {
                        Dep.Name = _rootLabel;
                    }
                    else
                    {
                        Dep.Name = p;
                        if (path_X.EndsWith(@"\")) path_X = path_X.Substring(0, path_X.Length - 1); // remove
                    }

                    Dep.OnGoTo -= Event_OnGoTo;
                    Dep.OnGoTo += Event_OnGoTo;
                    Dep.Path = path_X;
                    // For a root path the split ends in an empty part, so its only segment gets 4
                    // here; IsCurrentPath, set below, still makes the getter report 0.
                    if (i == spaths.Length - 1) Dep.SubDirCount = 0;
                    else Dep.SubDirCount = 4;

                    _DepthNodes.Add(i, Dep);
                    i++;
                    // i has already been incremented, so it is the 1-based position; Invoke is
                    // synchronous, so the lambda reads i before the next iteration changes it.
                    this.Dispatcher.Invoke(() =>
                    {
                        CurrentFolder_DeptItems.Add(Dep);
                        // For "C:\A\B\C\D" with start index 3, positions 1 to 3 (drive label, A,
                        // B) are hidden and positions 4 and 5 (C, D) are shown.
                        if (i > nShowStartIndex)
                        {
                            ShowParentFolder_DeptItems.Add(Dep);
                        }
                        else
                        {
                            HideParentFolder_DeptItems.Add(Dep);
                        }
                    });

                }

                //最後一筆設定高亮
                int nLightIndex = i - 1;
                // The deepest segment, at index i - 1, is flagged as the current folder; with no
                // segments i is 0 and nothing is flagged.
                if (nLightIndex >= 0 && _DepthNodes.Count > nLightIndex && _DepthNodes.ContainsKey(nLightIndex))
                {
                    _DepthNodes[nLightIndex].IsCurrentPath = true;
                }

                int nHideCount = HideParentFolder_DeptItems.Count;
                if (nHideCount > 0) IsHideDepthMenu = false;
                else IsHideDepthMenu = true;

                // The collection instance is unchanged, so this only re-notifies the property; the
                // bound menu already saw the individual adds.
                OnPropertyChanged("HideParentFolder_DeptItems");
                CyraVan.Trace("Leave");
            }
        }
        #endregion

    }
}
