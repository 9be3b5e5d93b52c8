/*
 * One segment of the breadcrumb built by CurrentPathModel: a display name, a path, a child count
 * and a command that loads that folder on a background task. A node marked as the current path
 * reports no children, and its command loads nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using static System.Net.Mime.MediaTypeNames;

namespace BoxMegaGUI.Model
{
    public class DepthNode : ModelBase
    {
        public string Path { get; set; }

        public bool IsCurrentPath
        {
            get => _isCurrentPath;
            set
            {
                _isCurrentPath = value;
                OnPropertyChanged("IsCurrentPath");
                // SubDirCount depends on IsCurrentPath, so its notification is raised here as
                // well.
                OnPropertyChanged("SubDirCount");
            }
        }

        public int SubDirCount
        {
            get
            {
                if (IsCurrentPath)
                    return 0; 
                else
                    return _subDirCount;
            }
            set
            {
                _subDirCount = value;
                OnPropertyChanged("SubDirCount");
            }
        }

        public ICommand Cmd_GoTo_Path
        {
            get
            {
                // Each read creates a new command object.
                return new CommandBase(new Action<object>(OnCmd_GoTo_Path));
            }
        }

        private void OnCmd_GoTo_Path(object obj)
        {
            // Reset runs before the current-path check, so it happens even when no load follows.
            Common.Engine.MegaExplorer.LockMonitor.Reset();

            if (IsCurrentPath)
               return;

            // LoadFolder runs on a thread-pool task, and the handler returns without waiting for
            // it.
            System.Threading.Tasks.Task.Run(
                new Action(
                    () =>
                    {
                        Common.Engine.MegaExplorer.LoadFolder(Path);
                    }
                )
            );
        }

        public int Older { get; set; } = 0;
        public string Name { get; set; } = "ItemName";

        private bool _isCurrentPath = false;
        private int _subDirCount = 0;
        public ObservableCollection<DepthNode> Items { get; set; } = new ObservableCollection<DepthNode>();

        public DepthNode() 
        {
           
        }
    }
}
