/*
 * Builds the breadcrumb for the folder being shown. SetCurrentPath splits the path into one
 * DepthNode per segment and fills three bound collections. CurrentFolder_DeptItems receives every
 * node. For deep paths only the last few go to ShowParentFolder_DeptItems and the rest to
 * HideParentFolder_DeptItems, whose count sets IsHideDepthMenu. The root label is cached and
 * rebuilt only when the drive changes, and collection updates run through Dispatcher.Invoke.
 */
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.TextFormatting;

namespace BoxMegaGUI.Model
{
    public class CurrentPathModel : ModelBase
    {

        #region 변수

        #region 기본 Depth 메뉴 (다시 넘어오면, 이행된 값 유지)

        /// <summary>
        /// When a path splits into more than _defShowFolder parts, only the last _showFolderForOver
        /// of them stay visible.
        /// </summary>
        int _defShowFolder = 3;
        int _showFolderForOver = 2;

        /// <summary>
        /// Cached root and its label; they persist across calls and are rebuilt only when a path on
        /// another root arrives.
        /// </summary>
        private string _rootPath = string.Empty;
        private string _rootLabel = string.Empty;
        private string _driveName = string.Empty;
        private string _volLabel = string.Empty;

        #endregion

        #region 및 반환 값

        string _CurrentFolderPath = string.Empty;
        public string CurrentFolderPath 
        { 
            get => _CurrentFolderPath; 
            private set
            {
                _CurrentFolderPath = value;
                OnPropertyChanged("CurrentFolderPath");
            }
        }

        #endregion

        #region 현재 폴더 Depth 메뉴 (폴더 변경시마다 초기화)

        private bool _isHideDepthMenu = true;
        public bool IsHideDepthMenu
        {
            get => _isHideDepthMenu;
            set 
            { 
                _isHideDepthMenu = value;
                OnPropertyChanged("IsHideDepthMenu");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<DepthNode> HideParentFolder_DeptItems
        {
            get;
            set;
        } = new System.Collections.ObjectModel.ObservableCollection<DepthNode>();

        public System.Collections.ObjectModel.ObservableCollection<DepthNode> ShowParentFolder_DeptItems
        {
            get;
            private set;
        } = new System.Collections.ObjectModel.ObservableCollection<DepthNode>();

        public System.Collections.ObjectModel.ObservableCollection<DepthNode> CurrentFolder_DeptItems
        {
            get;
            private set;
        } = new System.Collections.ObjectModel.ObservableCollection<DepthNode>();

        #endregion
        #endregion
        public CurrentPathModel() 
        {
        }

        ~CurrentPathModel()
        {

        }

        public void SetCurrentPath(string currectDirectoryPath)
        {
            CyraVan.Trace("Enter");

            // The same path again, compared without case, returns at once and leaves the
            // collections as they are.
            if (
                  !string.IsNullOrWhiteSpace(CurrentFolderPath) &&
                   CurrentFolderPath.Equals(currectDirectoryPath, StringComparison.OrdinalIgnoreCase)
            )
            {
                CyraVan.Trace("Leave");
                return;
            }

            string rootPath = System.IO.Path.GetPathRoot(currectDirectoryPath);

            // A trailing backslash is trimmed unless the path is the root itself, so "C:\Data\"
            // becomes "C:\Data" while "C:\" stays as it is.
            if(!rootPath.Equals(currectDirectoryPath, StringComparison.OrdinalIgnoreCase))
            {
                if (currectDirectoryPath.EndsWith("\\")) 
                    currectDirectoryPath = currectDirectoryPath.Substring(0, currectDirectoryPath.Length - 1);
            }

            CurrentFolderPath = currectDirectoryPath;

            if (      
                 string.IsNullOrWhiteSpace(_rootPath) || 
                 (
                   !string.IsNullOrWhiteSpace(_rootPath) &&
                   _rootPath.Equals(rootPath, StringComparison.OrdinalIgnoreCase) == false
                 )
             )
            {
                _rootPath = rootPath;

                System.IO.DriveInfo di = new System.IO.DriveInfo(_rootPath);

                if (di != null)
                {
                    _driveName = di.Name;
                    _volLabel = di.VolumeLabel;
                    // Label of the form volume(drive), e.g. "Data(D:\)".
                    _rootLabel = string.Format("{0}({1})", _volLabel, _driveName);
                }
            }

            // All three lists are cleared before any node is added, so nothing from the previous
            // path remains.
            Dispatcher.Invoke(
                new Action(
                    () => 
                    {
                        CurrentFolder_DeptItems.Clear();
                        ShowParentFolder_DeptItems.Clear(); 
                        HideParentFolder_DeptItems.Clear();

                        CyraVan.Debug($"### Clear all  {nameof(CurrentFolder_DeptItems)}");
                        CyraVan.Debug($"### Clear all  {nameof(ShowParentFolder_DeptItems)}");
                        CyraVan.Debug($"### Clear all  {nameof(HideParentFolder_DeptItems)}");
                    }
                )
            );
            
            // Example: "C:\Users\Me\Docs\Work" splits into 5 parts, more than 3, so
            // nShowStartIndex is 5 - 2 = 3. Nodes 1 to 3 (drive, Users, Me) go to the hidden list,
            // and nodes 4 and 5 (Docs, Work) are shown.
            var parts = currectDirectoryPath.Split('\\');
            var tmp1 = new Dictionary<int, DepthNode>();

            int depth = parts.Length;
            int nShowStartIndex = 0;

            if(depth > _defShowFolder)
            {
                nShowStartIndex = depth - _showFolderForOver;
            }

            int i = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (var part in parts) 
            {
                // Empty parts, such as the one after "C:\", add no node but still count in depth.
                if(string.IsNullOrWhiteSpace(part))
                {
                    continue;
                }
                sb.Append(part );
                // sb accumulates the path up to this part, ending in a backslash.
                sb.Append("\\");

                string path = sb.ToString();

                DepthNode node1 = new DepthNode();

                // The drive part "C:" counts as rooted, so it takes the cached label and keeps its
                // backslash as "C:\". Other nodes drop the backslash, e.g. "C:\Users".
                if (System.IO.Path.IsPathRooted(part))
                {
                    node1.Name = _rootLabel;
                }
                else
                {
                    node1.Name = part;
                    if (path.EndsWith("\\"))
                        path = path.Substring(0, path.Length - 1);
                }

                node1.Path = path;
                // The child count is read now for every node; DepthNode reports 0 for the one
                // later marked current.
                node1.SubDirCount = Common.Engine.MegaExplorer.GetChildItemCount(path);
                tmp1.Add(i, node1);
                // i is raised before the dispatcher call, so inside the delegate it is node1's
                // 1-based position, and i > nShowStartIndex selects the visible tail.
                i++;

                


                Dispatcher.Invoke(
                    new Action(
                        () =>
                        { 
                            CurrentFolder_DeptItems.Add(node1);
                            CyraVan.Debug($"Add Current Folder Item.  Name=[{node1.Name}], Path=[{node1.Path}]");

                            if (i > nShowStartIndex) 
                            {
                                CyraVan.Info($"Add ShowFolder Item.  Name=[{node1.Name}], Path=[{node1.Path}]");
                                ShowParentFolder_DeptItems.Add(node1); 
                            }
                            else
                            {
                                CyraVan.Info($"Add ContextMenu Item.  Name=[{node1.Name}], Path=[{node1.Path}]");
                                HideParentFolder_DeptItems.Add(node1);  
                                
                            }                            
                        }
                    )
                );                
            }

            //마지막 폴더 노드를 현재 경로로 지정
            int lastIx = i - 1;
            // The last node added is the folder itself. Marking it current makes its SubDirCount
            // read 0 and its go-to command skip loading. The same object sits in the bound lists,
            // so they show the change.
            if(lastIx >= 0 && tmp1.Count > lastIx &&  tmp1.ContainsKey(lastIx))
            {
                tmp1[lastIx].IsCurrentPath = true;
            }

            int bbCount = HideParentFolder_DeptItems.Count;

            CyraVan.Debug($"### Set ContextMenu Item.  Menu count=[{HideParentFolder_DeptItems.Count}], Path=[{currectDirectoryPath}]");

            // The hidden-parents menu is shown only when at least one ancestor was placed in it.
            if (bbCount > 0)
                IsHideDepthMenu = false;
            else
                IsHideDepthMenu= true;

            CyraVan.Trace("Leave");
        }
    }
}
