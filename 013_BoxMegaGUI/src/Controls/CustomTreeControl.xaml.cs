/*
 * Shows the drives in DriveItems as a folder tree and keeps that tree in step with the file
 * system. On Loaded the tree is cleared and TreeLoadEvent is raised. If IsUsingTree is true, one
 * root PathModel per drive is then added on a background task, and the AddPathModel/AddSubModel
 * recursion scans a few folder levels below it; expanding a node scans further. Each node is
 * registered in a path-keyed dictionary, which the FileSystemWatcher handlers use to find the node
 * that a created, deleted or renamed folder belongs to. Nodes are attached to TreeItems or to
 * their parent's Items through Common.RunUI. Watchers, one per drive root, are dropped before each
 * load and on unload, then rebuilt after the drive loop.
 */
using GartaNo.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BoxMegaGUI.Model;


namespace BoxMegaGUI.Controls
{
    /// <summary>
    /// CustomTreeControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomTreeControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name, which defaults to the caller's member name.
        /// The CLR setters below call it after SetValue, so listeners hear only about changes made
        /// through those setters, not about ones made by a binding or by SetValue directly.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged is not null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gives derived classes the live path-to-node dictionary, not a copy. Its values are the
        /// same PathModel objects shown in the tree, keyed by their exact path string.
        /// </summary>
        protected Dictionary<string, PathModel> TreeDB { get => _treeDB_ByPath; }
        #region Property_IsUsingTree
        /// <summary>
        /// Gates whether Loaded and a DriveItems assignment build the tree. Its change callback
        /// only logs, so turning it on later does not load anything by itself.
        /// </summary>
        public static readonly DependencyProperty Property_IsUsingTree =
                        DependencyProperty.Register("IsUsingTree", typeof(bool), typeof(CustomTreeControl),
                            new FrameworkPropertyMetadata(
                                false,
                                new PropertyChangedCallback(OnIsUsingTreeChaneged)
                                )
                            );

        public bool IsUsingTree
        {
            get
            {
                var retValue = (bool)GetValue(Property_IsUsingTree);
                return retValue;
            }
            set
            {
                bool dataValue = value;
                SetValue(Property_IsUsingTree, dataValue);
                this.OnPropertyChanged(nameof(IsUsingTree));
                CyraVan.Debug($"IsUsingTree set value=[{dataValue}]");
            }
        }
        private static void OnIsUsingTreeChaneged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomTreeControl tvc = (CustomTreeControl)d;
            bool newValue = (bool)e.NewValue;
            bool oldValue = (bool)e.OldValue;
            CyraVan.Debug($"OnIsUsingTreeChaneged {oldValue} ==> {newValue}");
        }
        #endregion
        #region Property_DriveItems
        /// <summary>
        /// The default is one collection created at registration, so every control that never
        /// assigns DriveItems reads that same instance.
        /// </summary>
        public static readonly DependencyProperty Property_DriveItems =
                        DependencyProperty.Register("DriveItems", typeof(ObservableCollection<DriveInfoModel>), typeof(CustomTreeControl),
                            new FrameworkPropertyMetadata(
                                new ObservableCollection<DriveInfoModel>(),
                                new PropertyChangedCallback(OnDriveItemsChaneged)
                                )
                            );

        public ObservableCollection<DriveInfoModel> DriveItems
        {
            get
            {
                var retValue = (ObservableCollection<DriveInfoModel>)GetValue(Property_DriveItems);
                return retValue;
            }
            set
            {
                SetValue(Property_DriveItems, value);
                OnPropertyChanged(nameof(DriveItems));
                CyraVan.Debug($"DriveItems set Count=[{value.Count}]");
                // A rebuild drops the watchers and re-adds every drive. Roots already in the
                // dictionary are skipped by AddPathModel, so repeating a load with the same drives
                // adds only drives that are new.
                if (IsUsingTree) LoadTreeItems();

            }
        }
        /// <summary>
        /// Changes that bypass the CLR setter, such as a binding update, arrive only here.
        /// </summary>
        private static void OnDriveItemsChaneged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomTreeControl tvc = (CustomTreeControl)d;
            var newValue = (ObservableCollection<DriveInfoModel>)e.NewValue;
            var oldValue = (ObservableCollection<DriveInfoModel>)e.OldValue;
            var cnt = tvc.DriveItems?.Count ?? 0;
            // Reassigning through the setter reruns its side effects (PropertyChanged, log and
            // tree load) when the count differs from the old collection's. Example: old null and
            // new with 3 drives gives 3 != null, so it reloads; old and new both holding 3 drives
            // do not. Setting the same reference again does not re-enter this callback.
            if (newValue is not null && newValue.Count != oldValue?.Count)
            {
                tvc.DriveItems = tvc.DriveItems;
            }
            CyraVan.Debug($"OnDriveItemsChaneged DriveItems.Count=[{cnt}]");
        }
        /// <summary>
        /// Returns the value unchanged after logging the count of the collection currently held.
        /// </summary>
        private static object CoerceDriveItems(DependencyObject d, object value)
        {
            CustomTreeControl tvc = (CustomTreeControl)d;
            var cnt = tvc.DriveItems.Count;
            CyraVan.Debug($"CoerceDriveItems DriveItems.Count=[{cnt}]");
            return value;
        }
        #endregion

        #region Property_TreeLoadEvent
        /// <summary>
        /// Raised from Loaded after the tree and dictionary are cleared and before any drive is
        /// added. Handlers run synchronously, so they can still set DriveItems or IsUsingTree for
        /// the coming load.
        /// </summary>
        public event RoutedEventHandler TreeLoadEvent
        {
            add { this.AddHandler(TreeLoadEventRoutedEvent, value); }
            remove { this.RemoveHandler(TreeLoadEventRoutedEvent, value); }
        }

        public static readonly RoutedEvent TreeLoadEventRoutedEvent =
            EventManager.RegisterRoutedEvent(
                "TreeLoadEvent",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(CustomTreeControl)
            );
        #endregion

        #region Property_TreeMouseDoubleClick
        /// <summary>
        /// Raised on every double-click in the tree view. The arguments carry no item, so handlers
        /// read SelectedItem.
        /// </summary>
        public event RoutedEventHandler TreeMouseDoubleClick
        {
            add { this.AddHandler(TreeMouseDoubleClickRoutedEvent, value); }
            remove { this.RemoveHandler(TreeMouseDoubleClickRoutedEvent, value); }
        }

        public static readonly RoutedEvent TreeMouseDoubleClickRoutedEvent =
            EventManager.RegisterRoutedEvent(
                "TreeMouseDoubleClick",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(CustomTreeControl)
            );
        #endregion

        #region Property_TreeItems
        /// <summary>
        /// Each instance assigns its own collection in the constructor. Loaded clears whatever
        /// collection is current.
        /// </summary>
        public static readonly DependencyProperty Property_TreeItems =
                    DependencyProperty.Register("TreeItems", typeof(ObservableCollection<PathModel>), typeof(CustomTreeControl), new UIPropertyMetadata(new ObservableCollection<PathModel>()));

        /// <summary>
        /// Holds only the root nodes, one per drive; deeper nodes live in each parent's Items
        /// collection.
        /// </summary>
        public ObservableCollection<PathModel> TreeItems
        {
            get
            {
                var retValue = (ObservableCollection<PathModel>)GetValue(Property_TreeItems);
                return retValue;
            }
            set
            {
                SetValue(Property_TreeItems, value);
                OnPropertyChanged(nameof(TreeItems));
            }
        }
        #endregion

        #region Property_SelectedItem
        public static readonly DependencyProperty Property_SelectedItem =
                    DependencyProperty.Register("SelectedItem", typeof(PathModel), typeof(CustomTreeControl));

        public PathModel SelectedItem
        {
            get => (PathModel)GetValue(Property_SelectedItem);
            set
            {
                SetValue(Property_SelectedItem, value);
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        #endregion

        #region Property_SelectItems
        /// <summary>
        /// Replaced by a new collection on every selection change. It holds the selected path, or
        /// nothing when the selection is not a PathModel.
        /// </summary>
        public static readonly DependencyProperty Property_SelectItems =
            DependencyProperty.Register("SelectItems", typeof(ObservableCollection<string>), typeof(CustomTreeControl), new UIPropertyMetadata(new ObservableCollection<string>()));

        public ObservableCollection<string> SelectItems
        {
            get
            {
                var retValue = (ObservableCollection<string>)GetValue(Property_SelectItems);
                return retValue;
            }
            set
            {
                SetValue(Property_SelectItems, value);
                OnPropertyChanged(nameof(SelectItems));
            }
        }
        #endregion 
        #endregion

        /// <summary>
        /// Held across the drive loops of LoadTree_FromDriveItems and Setup_FileSystemWatcher. The
        /// path dictionary is guarded separately, by locking on the dictionary itself.
        /// </summary>
        object _lockTree = new object();
        /// <summary>
        /// One watcher per drive root directory, keyed by the result of Directory.GetDirectoryRoot,
        /// so drives that share a root get a single watcher.
        /// </summary>
        private Dictionary<string, FileSystemWatcher> _dicFileSystemWatcher = new Dictionary<string, FileSystemWatcher>();

        /// <summary>
        /// Path storage object.
        /// </summary>
        private Dictionary<string, PathModel> _treeDB_ByPath = new Dictionary<string, PathModel>();

        public CustomTreeControl()
        {
            InitializeComponent();
            // Gives each instance its own root collection instead of the one shared metadata
            // default.
            TreeItems = new ObservableCollection<PathModel>();
        }
        ~CustomTreeControl()
        {
        }

        private void LoadTreeItems()
        {
            LoadTree_FromDriveItems();
        }

        private void MyTreeControl_Loaded(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace($"Enter");

            if (TreeItems == null)
                TreeItems = new ObservableCollection<PathModel>();
            // Clearing both the roots and the dictionary lets the load start fresh. Otherwise
            // AddPathModel would skip every path registered before.
            TreeItems.Clear();
            lock (_treeDB_ByPath)
                _treeDB_ByPath.Clear();

            //TreeLoadEvent 이벤트 발생
            var args = new RoutedEventArgs(CustomTreeControl.TreeLoadEventRoutedEvent);
            this.RaiseEvent(args);

            // If a TreeLoadEvent handler already triggered a load through the DriveItems setter,
            // this second pass finds those roots registered and adds nothing for them.
            if (IsUsingTree) LoadTreeItems();

            CyraVan.Trace($"Leave");
        }

        private void MyTreeControl_Unloaded(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace($"Enter");
            // Leaving the visual tree switches off and drops every watcher. Nodes and dictionary
            // entries stay until the next Loaded clears them.
            Init_FileSystemWatcher();
            CyraVan.Trace($"Leave");

        }
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selection that is not a PathModel gives null, so SelectedItem is cleared and
            // SelectItems becomes empty.
            var model = e.NewValue as PathModel;

            SelectedItem = model;
            var items = new ObservableCollection<string>();
            if (model is not null)
            {
                items.Add(model.Path.Clone() as string);
            }
            // Assigning through the setter raises PropertyChanged, which Clear/Add on the existing
            // collection would not.
            SelectItems = items;
        }
        private void treeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //TreeMouseDoubleClick 이벤트 발생
            var args = new RoutedEventArgs(CustomTreeControl.TreeMouseDoubleClickRoutedEvent);
            this.RaiseEvent(args);
        }

        #region for Dynamic Event from PathModel
        /// <summary>
        /// PathModel.EvtExpanded event handler function 
        /// When expodcolapsed signal is posted, PathModel fires Evetnt with itself as sender parameter.
        /// </summary>
        /// <param name="sender">PathModel instance</param>
        /// <param name="e">NMEventArgs.Data property is property of treeviewitem.</param>
        private void Event_EvtExpanded(object sender, NMEventArgs e)
        {
            CyraVan.Trace($"Enter");
            // Runs on every signal the model posts, because the flag in e.Data is not checked. Its
            // children that were already scanned are skipped, so repeated signals add nothing new.
            var model = sender as PathModel;
            var isExpanded = (bool)e.Data;
            CyraVan.Debug($"Event_EvtExpanded {model.Path}");

            //Expanded 이벤트 발생 디렉토리에대한 타뷰 확장하기 위해 해당 AddCldItem처리
            LoadPathModel(model, true);
            CyraVan.Trace($"Leaver");

        }
        #endregion

        #region for FileSystem watcher function
        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
            finally
            {

            }
        }
        private void Watcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                var old_fullpath = e.OldFullPath;
                var new_fullpath = e.FullPath;

                // Watcher events arrive off the UI thread. Only renames of registered paths are
                // applied, and the rekeying is queued through Common.RunUI.
                if (_treeDB_ByPath.ContainsKey(old_fullpath))
                {

                    Common.RunUI(() =>
                     {
                         try
                         {
                             ChangePathModel(old_fullpath, new_fullpath);
                         }
                         catch (Exception ex)
                         {
                             CyraVan.Exception($"Watcher_Renamed.  {ex.Message}");
                         }
                     });

                }

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
        }
        private void Watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                var fullpath = e.FullPath;
                var parents = Path.GetDirectoryName(fullpath);
                // Both the parent folder and the deleted path must already be registered; any path
                // not in the dictionary is ignored.
                if (_treeDB_ByPath.ContainsKey(parents) && _treeDB_ByPath.ContainsKey(fullpath))
                {
                    Common.RunUI(() =>
                    {
                        try
                        {
                            RemovePathModel(fullpath);
                        }
                        catch (Exception ex)
                        {
                            CyraVan.Exception($"Watcher_Deleted.  {ex.Message}");
                        }
                    });

                }

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }
        }
        private void Watcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                var fullpath = e.FullPath;
                var name = e.Name;

                // A path that is gone again by the time the event is handled is ignored.
                if (!NMFile.Exist(fullpath)) return;

                var parent = Path.GetDirectoryName(fullpath);
                // Only folders whose parent is registered are added, so creations under parts of
                // the tree not yet scanned wait for that parent's own scan.
                if (_treeDB_ByPath.ContainsKey(parent))
                {//상위 path가 있고

                    // The seed is always built with PathType.Dir, so the check below comes down to
                    // Directory.Exists. That check is what keeps files out.
                    var seed = new PathModel(PathType.Dir, true, false, false) { Name = name, Path = fullpath };

                    if (seed.Type == PathType.Dir && Directory.Exists(fullpath))
                    {//Dir 인 경우

                        Common.RunUI(() =>
                        {
                            try
                            {
                                AddCreateFolder(seed);
                            }
                            catch (Exception ex)
                            {
                                CyraVan.Exception($"Watcher_Created.  {ex.Message}");
                            }
                        });

                    }
                    else
                    {//File 인 경우 해당 파일은 상위 폴더 expande시 수집하니 무시
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
            }

        }

        public void Init_FileSystemWatcher()
        {
            CyraVan.Trace($"Enter");
            int addCnt = 0;
            //FileSystemWatcher remove
            var keys = _dicFileSystemWatcher.Keys.ToArray();
            // The keys are copied first because entries are removed inside the loop. Each watcher
            // is switched off before its handlers are detached, so no further events reach this
            // control through it.
            foreach (var k in keys)
            {
                addCnt++;
                CyraVan.Debug($"FileSystemWatcher 제거 [{addCnt}] Start. {k}");
                if (_dicFileSystemWatcher.ContainsKey(k))
                {
                    var cp = _dicFileSystemWatcher[k];
                    _dicFileSystemWatcher[k] = null;
                    _dicFileSystemWatcher.Remove(k);
                    if (cp is not null)
                    {
                        cp.EnableRaisingEvents = false;

                        cp.Created -= Watcher_Created;
                        cp.Deleted -= Watcher_Deleted;
                        cp.Renamed -= Watcher_Renamed;
                        cp.Changed -= Watcher_Changed;
                    }
                }
                CyraVan.Debug($"FileSystemWatcher 제거 [{addCnt}] End.  {k}");
            }

            CyraVan.Trace($"Leave");
        }
        public void Setup_FileSystemWatcher()
        {
            CyraVan.Trace($"Enter");
            lock (_lockTree)
            {
                int addCnt = 0;
                int cnt = DriveItems.Count;
                int foreCnt = 0;
                //FileSystemWatcher create
                foreach (var drive in DriveItems)
                {
                    foreCnt++;
                    var path = drive.Name;
                    var volnum = drive.VolName;

                    // A drive whose root already has a watcher is skipped. A failure on one drive
                    // is logged, and the loop goes on with the others.
                    var dirPath = Directory.GetDirectoryRoot(path);
                    try
                    {
                        if (!_dicFileSystemWatcher.ContainsKey(dirPath))
                        {
                            addCnt++;
                            CyraVan.Info($"FileSystemWatcher Add [{addCnt}] Start.  {dirPath}");
                            var fileSystemWatcher = new FileSystemWatcher();
                            fileSystemWatcher.Path = dirPath;
                            fileSystemWatcher.Filter = "*.*";
                            // Only file-name and directory-name changes are reported, across the
                            // whole drive, since subdirectories are included.
                            fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;

                            fileSystemWatcher.Created += Watcher_Created;
                            fileSystemWatcher.Deleted += Watcher_Deleted;
                            fileSystemWatcher.Renamed += Watcher_Renamed;
                            fileSystemWatcher.Changed += Watcher_Changed;

                            fileSystemWatcher.IncludeSubdirectories = true;

                            _dicFileSystemWatcher.Add(dirPath, fileSystemWatcher);
                            CyraVan.Info($"FileSystemWatcher Add [{addCnt}] End.  {dirPath}");
                        }
                    }
                    catch (Exception ex)
                    {
                        CyraVan.Exception($"Foreach Loop <Exception> [{foreCnt}/{cnt}] Drive=[{dirPath}].");
                        CyraVan.Exception(ex.Message);
                        CyraVan.Exception(ex.ToString());
                    }
                    finally
                    {
                        CyraVan.Debug($"Foreach Loop <finally> [{foreCnt}/{cnt}] Drive=[{dirPath}].");
                    }
                }

                //FileSystemWatcher 이벤트 활성화
                Task.Run(() =>
                   {
                       // Enabling runs on a background task after the loop, so this method returns
                       // before watching starts. The task reads whatever watchers the dictionary
                       // holds when it runs.
                       var watchers = _dicFileSystemWatcher.Values.ToList();
                       foreach (var w in watchers)
                       {
                           CyraVan.Debug($"[Setup_FileSystemWatcher] FileSystemWatcher EnableRaisingEvents Start.  {w.Path}");
                           w.EnableRaisingEvents = true;
                           CyraVan.Debug($"[Setup_FileSystemWatcher] FileSystemWatcher EnableRaisingEvents End.  {w.Path}");

                       }
                   });


            }
            CyraVan.Trace($"Leave");
        }
        private bool GetDriveVolumeLabel(DriveInfo drive, ref string volumeLabel)
        {
            CyraVan.Trace($"Enter");
            // A blank or whitespace label falls back to the Def_Local_Volume_Label resource
            // string. An exception leaves volumeLabel empty and returns false.
            volumeLabel = string.Empty;
            bool retValue = true;
            try
            {
                var Def_Local_Volume_Label = Common.GetResString("Def_Local_Volume_Label");

                volumeLabel = string.IsNullOrWhiteSpace(drive.VolumeLabel) ? Def_Local_Volume_Label.Clone() as string : drive.VolumeLabel.Clone() as string;
                retValue = true;

            }
            catch (Exception ex)
            {
                retValue = false;
                CyraVan.Exception(ex.Message);
                CyraVan.Exception(ex.ToString());
            }
            finally
            {

            }
            CyraVan.Trace($"Leave");
            return retValue;
        }


        public void LoadTree_FromDriveItems()
        {
            CyraVan.Trace($"Enter");
            CyraVan.Debug($"Call Init_FileSystemWatcher Start.");
            // Existing watchers are dropped first so none fire while roots are being added; new
            // ones are created after the loop.
            Init_FileSystemWatcher();
            CyraVan.Debug($"Call Init_FileSystemWatcher End.");


            lock (_lockTree)
            {
                var Def_Local_Volume_Label = Common.GetResString("Def_Local_Volume_Label");

                int cnt = DriveItems.Count;
                int foreCnt = 0;
                int addCnt = 0;
                string path = string.Empty;
                CyraVan.Debug($"Foreach Loop Start. Total={cnt}");

                foreach (var drive in DriveItems)
                {
                    try
                    {
                        foreCnt++;
                        path = drive.Name.Clone() as string;
                        CyraVan.Debug($"Start Foreach [{foreCnt}/{cnt}] Drive=[{path}] ");

                        addCnt++;
                        CyraVan.Debug($"## [{addCnt}] Adds a drive to the tree list. [{foreCnt}/{cnt}] [Drive={path} Volnum={drive.VolName}] ");

                        CyraVan.Debug($"Call LoadTree::AddPathModel Start [{addCnt}/{foreCnt}] [Drive={drive.VolName} Volnum={path}] >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
                        // Each drive becomes a root node whose display name is its VolName and
                        // whose dictionary key is its Name.
                        var addModel = new PathModel(PathType.Dir, false, true, false);
                        addModel.Name = drive.VolName;
                        addModel.Path = path;
                        // AddPathModel runs off the calling thread and scans the drive three
                        // folder levels down from there. Its tree changes reach the view through
                        // Common.RunUI.
                        Task.Run(() =>
                        {
                            try
                            {
                                AddPathModel(addModel);
                            }
                            catch (Exception ex)
                            {
                                CyraVan.Exception($"LoadTree::AddPathModel {ex.Message}");
                                CyraVan.Exception($"{ex.ToString()}");
                            }
                        });
                        // The calling thread waits 200 ms per drive while still holding _lockTree,
                        // which spaces out the drive scans. With four drives the loop blocks for
                        // at least 800 ms, and scans may still be running when it ends.
                        Task.Delay(200).Wait();
                        CyraVan.Debug($"Call LoadTree::AddPathModel AddPathModel End [{addCnt}/{foreCnt}] [Drive={drive.VolName} Volnum={path}] <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");

                    }
                    catch (Exception ex)
                    {
                        CyraVan.Exception($"Foreach Loop <Exception> [{foreCnt}/{cnt}] Drive=[{path}].");
                        CyraVan.Exception(ex.Message);
                        CyraVan.Exception(ex.ToString());
                    }
                    finally
                    {
                        CyraVan.Debug($"Foreach Loop <finally> [{foreCnt}/{cnt}] Drive=[{path}].");
                    }
                }
                CyraVan.Debug($"Foreach Loop End. Total={cnt}, AddCnt={addCnt}");

            }

            CyraVan.Debug("Call Setup_FileSystemWatcher");
            // Watchers are created once the roots are queued, not once their scans have finished.
            Setup_FileSystemWatcher();
            CyraVan.Debug("Call Setup_FileSystemWatcher");
            CyraVan.Trace($"Leave");
        }
        #endregion

        #region for Load Tree funciton
        protected bool IsExist_PathModel(string path)
        {
            // False for a null, empty or whitespace path, as well as for one that is not
            // registered.
            if (!string.IsNullOrWhiteSpace(path) && _treeDB_ByPath.ContainsKey(path))
            {
                //PathModel with the path exists.
                return true;
            }
            else return false;
        }
        private void LoadPathModel(PathModel model, bool isTree)
        {
            if (model is null) return;

            //Validation
            if (string.IsNullOrWhiteSpace(model.Path)) return;
            // Only models that are registered in the dictionary are loaded.
            if (!_treeDB_ByPath.ContainsKey(model.Path)) return;

            // With isTree false, the model's own subfolders are scanned. With isTree true, each
            // child folder not yet scanned is scanned instead.
            if (!isTree)
            {
                AddSubModel(model);
            }
            else
            {
                foreach (var item in model.Items)
                {
                    if (item.Type != PathType.Dir)
                    {

                    }
                    else
                    {
                        // AddSubModel sets IsLoadSub before it lists anything, so each child is
                        // scanned at most once, even when its listing failed.
                        if (item.IsLoadSub) continue;

                        AddSubModel(item);
                    }
                }

            }

        }
        protected void AddCreateFolder(PathModel model)
        {
            try
            {
                // dept 100 is above the depth limit of 2, so the new folder is registered and
                // attached without scanning its contents; they are left to a later expand of its
                // parent.
                AddPathModel(model, dept: 100);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.Message);
                CyraVan.Exception(ex.ToString());
            }
        }
        protected void AddPathModel(PathModel model, int dept = 0)
        {
            CyraVan.Trace($"Enter");
            // A blank path, or one that NMFile.Exist rejects, returns without any change.
            if (!string.IsNullOrWhiteSpace(model.Path))
            {
                if (NMFile.Exist(model.Path))
                {
                    try
                    {//시스템 + 숨김 폴더 체크
                        // Folders that are not roots and carry both System and Hidden are skipped,
                        // together with their whole subtree. Roots are never skipped because of
                        // attributes.
                        var fileAttributes = System.IO.File.GetAttributes(model.Path);
                        FileAttributes dirAttributes = fileAttributes & FileAttributes.Directory;
                        FileAttributes sysAttributes = fileAttributes & FileAttributes.System;
                        FileAttributes hidAttributes = fileAttributes & FileAttributes.Hidden;
                        FileAttributes temAttributes = fileAttributes & FileAttributes.Temporary;
                        FileAttributes sprAttributes = fileAttributes & FileAttributes.SparseFile;
                        FileAttributes devAttributes = fileAttributes & FileAttributes.Device;

                        if (!model.IsRootPath
                            && dirAttributes == FileAttributes.Directory
                            && sysAttributes == FileAttributes.System
                            && hidAttributes == FileAttributes.Hidden
                            )
                        {
                            CyraVan.Trace($"Leave {model.Path}");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A path whose attributes cannot be read is skipped in the same way.
                        CyraVan.Debug(ex.Message);
                        CyraVan.Trace($"Leave {model.Path}");
                        return;
                    }
                    finally
                    {

                    }

                    // Paths are matched by exact string with the default ordinal comparer, so a
                    // path differing only in letter case counts as a separate entry. A path
                    // already present is ignored, together with the rest of its subtree scan.
                    // Several drives load at once, so the check and the add are one step under
                    // the dictionary's lock, as are its other changes.
                    bool isNew;
                    lock (_treeDB_ByPath)
                    {
                        isNew = _treeDB_ByPath.ContainsKey(model.Path) == false;
                        if (isNew)
                            _treeDB_ByPath.Add(model.Path, model);
                    }
                    if (isNew)
                    {
                        // The handler is attached only for a newly registered model, so each node
                        // has one subscription; RemovePathModel detaches it.
                        model.EvtExpanded += Event_EvtExpanded;

                        if (model.IsRootPath)
                        {
                            // Roots are added through Common.RunUI because this method is also
                            // called from the Task.Run in LoadTree_FromDriveItems.
                            Common.RunUI(() =>
                            {
                                try
                                {
                                    bool isFirst = (TreeItems.Count == 0);


                                    CyraVan.Debug($"AddRoot TreeItems.Add {model.Path}");
                                    TreeItems.Add(model);
                                }
                                catch (Exception ex)
                                {
                                    CyraVan.Exception(ex.Message);
                                    CyraVan.Exception(ex.ToString());
                                }
                            });

                        }
                        else
                        {
                            var parentKey = model.ParentPath;
                            Common.RunUI(() =>
                            {
                                //상위 PathModel에 추가
                                if (string.IsNullOrWhiteSpace(parentKey)) return;
                                // The parent is looked up when the queued action runs. If it is
                                // not registered by then, the node stays in the dictionary but is
                                // attached to no parent.
                                if (_treeDB_ByPath.ContainsKey(parentKey))
                                {
                                    // Only adds log output for one fixed path prefix.
                                    if (model.Path.StartsWith(@"C:\Users\Administrator\Documents", StringComparison.OrdinalIgnoreCase))
                                    {
                                        CyraVan.Debug($"AddSubRoot TreeItems Add {model.Path}");
                                    }
                                    _treeDB_ByPath[parentKey].Items.Add(model);
                                }
                            });

                        }
                        if (model.Path.StartsWith(@"C:\Users\Administrator\Documents", StringComparison.OrdinalIgnoreCase))
                        {
                            CyraVan.Debug($"Find AddSubModel {model.Path}, dept={dept}");
                        }
                        // dept counts recursion levels, and a model that arrives with dept 3 is
                        // not scanned. Example from a drive load: root 0, children 1,
                        // grandchildren 2, great-grandchildren 3, so the root plus three levels
                        // are registered. A scan started by AddSubModel with dept 0 reaches one
                        // level further.
                        if (dept <= 2)
                        {
                            dept++;
                            AddSubModel(model, dept);
                        }
                    }
                }
            }
            CyraVan.Trace($"Leave");
        }

        /// <summary>
        /// Recursion .
        /// </summary>
        /// <param name="model"></param>
        protected void AddSubModel(PathModel model, int dept = 0)
        {
            CyraVan.Trace($"Enter");
            // Null models, models flagged IsGotoParentFolder and non-folders are left alone.
            if (model is not null && !model.IsGotoParentFolder && model.Type == PathType.Dir)
            {
                model.IsLoadSub = true;// 한번만 로드
                try
                {
                    // GetDirectories returns only folders, so no file becomes a node here. A
                    // listing failure is logged and leaves this folder without children, even
                    // though it is already marked as loaded.
                    var dirs = Directory.GetDirectories(model.Path);
                    foreach (var dir in dirs)
                    {
                        try
                        {


                            // Folders registered earlier, by another scan or by a watcher event,
                            // are not scanned again from here.
                            if (IsExist_PathModel(dir))
                            {//PathModel with the path exists.

                            }
                            else
                            {
                                var seed = new PathModel(PathType.Dir, false, false, false) { Path = dir };
                                // Each child inherits the caller's dept, so AddPathModel's depth
                                // check bounds the recursion. A failure on one child is logged and
                                // the remaining children continue.
                                AddPathModel(seed, dept);
                            }
                        }
                        catch (Exception ex)
                        {
                            CyraVan.Exception(ex.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    CyraVan.Exception($"{ex.Message} Path={model.Path}");
                    CyraVan.Exception(ex.ToString());
                }
            }
            CyraVan.Trace($"Leave");
        }

        /// <summary>
        /// Removes PathModel from tree structure using .
        /// </summary>
        /// <param name="path"></param>
        protected void RemovePathModel(string path)
        {
            // Looks up the stored model for the path. A null entry is logged and then ignored by
            // the model overload.
            if (_treeDB_ByPath.ContainsKey(path))
            {
                var removeModel = _treeDB_ByPath[path];
                if (removeModel is null)
                {
                    CyraVan.Warrning($"model is null. Path=[{path}]");
                }
                RemovePathModel(removeModel);
            }
        }
        protected void RemovePathModel(PathModel model)
        {
            try
            {
                if (model is null)
                {
                    return;
                }
                // The stored instance is re-read under the lock, so the object removed from the
                // parent's Items is the one that was attached.
                lock (_treeDB_ByPath)
                if (!string.IsNullOrWhiteSpace(model.Path) && _treeDB_ByPath.ContainsKey(model.Path))
                {
                    model = _treeDB_ByPath[model.Path];
                    _treeDB_ByPath[model.Path] = null;
                    _treeDB_ByPath.Remove(model.Path);
                    if (_treeDB_ByPath.ContainsKey(model.UUid))
                    {
                        _treeDB_ByPath.Remove(model.Path);
                    }
                    // The parent's Items is changed within this call, which Watcher_Deleted queues
                    // through Common.RunUI.
                    if (_treeDB_ByPath.ContainsKey(model.ParentPath) && _treeDB_ByPath[model.ParentPath] is not null)
                        _treeDB_ByPath[model.ParentPath].Items.Remove(model);
                    // Detaching the handler stops expand signals from the removed node reaching
                    // this control.
                    model.EvtExpanded -= Event_EvtExpanded;

                    model = null;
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
        private void ChangePathModel(string srcPath, string dstPath)
        {
            // Rekeys the renamed folder and every registered path below it, and updates each
            // model's Path to match its new key.
            lock (_treeDB_ByPath)
            if (_treeDB_ByPath.ContainsKey(srcPath))
            {
                var model = _treeDB_ByPath[srcPath];
                _treeDB_ByPath.Remove(srcPath);
                model.Path = dstPath;
                // Appending the separator keeps siblings that share a prefix out of the match.
                // Renaming D:\a to D:\b moves D:\a\x\y to D:\b\x\y but leaves D:\ab alone.
                // Matching is ordinal and case-sensitive, like the dictionary.
                foreach (var key in _treeDB_ByPath.Keys.Where(k => k.StartsWith(srcPath + Path.DirectorySeparatorChar, StringComparison.Ordinal)).ToList())
                {
                    var child = _treeDB_ByPath[key];
                    _treeDB_ByPath.Remove(key);
                    if (child is null) continue;
                    child.Path = dstPath + key.Substring(srcPath.Length);
                    // If the new path is already registered, the existing entry is kept and the
                    // moved child stays out of the dictionary.
                    if (!_treeDB_ByPath.ContainsKey(child.Path))
                    {
                        _treeDB_ByPath.Add(child.Path, child);
                    }
                }
                // The same rule applies to the renamed folder itself: an existing entry at dstPath
                // is kept.
                if (!_treeDB_ByPath.ContainsKey(dstPath))
                {
                    _treeDB_ByPath.Add(model.Path, model);
                }
            }
        }
        #endregion

        private void treeView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }



    }
}
