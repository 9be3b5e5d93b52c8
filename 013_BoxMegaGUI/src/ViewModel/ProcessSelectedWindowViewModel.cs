/*
 * Lets the user choose an application, either by picking a row from the process list kept by
 * Engine.ProcessWatcher or by browsing for a file, and exposes its path and file hash. Setting
 * SelectedApp, directly or through SelectedProcessInfo, computes the hash and turns the OK button
 * on or off. Start subscribes to the watcher's events and starts watching on a background task,
 * and Stop or close stops it again. SetFilterView must be given the list's view before
 * FilterCondition changes, because that setter refreshes the view. OK enforces length limits on
 * the path and on the file name, then closes the window.
 */
using BoxMegaGUI.Model;
using Microsoft.Win32;
using GartaNo.Util;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using static BoxMegaGUI.Model.ProcessInfoModel;

namespace BoxMegaGUI.ViewModel
{
    /// <summary>
    /// ProcessSelectedWindow에 대한 viewmodel 클래스
    /// </summary>
    public class ProcessSelectedWindowViewModel : ViewModelBase
    {
        #region field
        private string _selectedApp = null;
        public string SelectedApp
        {
            get { return _selectedApp; }
            set
            {
                _selectedApp = value;
                // OK is enabled only for a non-blank path; null, empty or whitespace disables it
                // and clears the hash.
                IsEnableOK = string.IsNullOrWhiteSpace(_selectedApp) ? false : true;
                if (IsEnableOK == true)
                {
                    string hash = string.Empty;
                    // When hashing fails, the earlier SelectedApp_Hash is kept, so the hash can
                    // belong to a previous selection.
                    if(GartaNo.Security.NMCrypto.HashFromFile(_selectedApp,ref hash)==true)
                    {
                        SelectedApp_Hash = hash;
                    }
                }
                else
                {
                    SelectedApp_Hash = string.Empty;
                }
                OnPropertyChanged("SelectedApp");  
            }
        }

        private string _selectedApp_Hash = null;
        public string SelectedApp_Hash
        {
            get { return _selectedApp_Hash; }
            set { _selectedApp_Hash = value; OnPropertyChanged("SelectedApp_Hash"); }
        }


        private ProcessInfoModel _selectedProcessInfoModel = null;
        public ProcessInfoModel SelectedProcessInfo
        {
            get { return _selectedProcessInfoModel; }
            set
            {
                _selectedProcessInfoModel = value;
                // A null selection from the list leaves SelectedApp unchanged.
                if (_selectedProcessInfoModel != null)
                {
                    SelectedApp = _selectedProcessInfoModel.FullPath;
                }

                OnPropertyChanged("SelectedProcessInfo");
            }
        }

        public ObservableCollection<ProcessInfoModel> ProcessListItems
        {
            // Returns the watcher's own collection, so rows appear and disappear as the watcher
            // updates it.
            get { return Engine.ProcessWatcher.ProcessItems; }
        }
        public CollectionView FilterView { get; private set; } = null;
        #endregion

        #region property
        private bool _isEnableClose = true;
        public bool IsEnableClose
        {
            get { return _isEnableClose; }
            set
            {
                _isEnableClose = value;
                OnPropertyChanged(nameof(IsEnableClose));
            }
        }

        private bool _isEnableOK = false;
        public bool IsEnableOK
        {
            get { return _isEnableOK; }
            set
            {
                _isEnableOK = value;
                OnPropertyChanged(nameof(IsEnableOK));
            }
        }

        private string _DisplayProcessCount = string.Empty;
        public string DisplayProcessCount
        {
            get { return _DisplayProcessCount; }
            set
            {
                _DisplayProcessCount = value;
                OnPropertyChanged(nameof(DisplayProcessCount));
            }
        }

        private string _FilterCondition = string.Empty;
        public string FilterCondition
        {
            get { return _FilterCondition; }
            set
            {
                _FilterCondition = value;
                OnPropertyChanged(nameof(FilterCondition));
                
                // FilterView stays null until SetFilterView receives a view, and this line then
                // throws NullReferenceException; Refresh re-runs the filter predicate over every
                // item.
                FilterView.Refresh();
            }
        }

       

        #endregion

        #region 생성자
        public ProcessSelectedWindowViewModel()
        {
        }
        public bool IsDisplayData(string data)
        {
            bool result = false;
            // Blank data is never shown. The filter text is lowercased here and the caller passes
            // lowercased data, so matching is a case-insensitive substring test: the filter "Note"
            // shows "notepad.exe".
            if (string.IsNullOrWhiteSpace(data)) return result;

            // Any exception, such as one raised by a null FilterCondition, is swallowed and the
            // item is hidden.
            try 
            {
                string find = FilterCondition.ToLower();
                result = data.Contains(find);
            }
            catch (Exception) 
            {
            }
            return result;
        }
        public void SetFilterView(CollectionView filterView)
        {
            FilterView = filterView;
            if (FilterView == null) return;
            // An empty filter shows every row; once a filter is set, items that are not
            // ProcessInfoModel or have a blank AppFileName are hidden.
            FilterView.Filter = item =>
            {
                if (string.IsNullOrWhiteSpace(FilterCondition))
                    return true;

                bool result = false;

                ProcessInfoModel processInfoModel = item as ProcessInfoModel;
                if (processInfoModel == null) return result;

                if (string.IsNullOrWhiteSpace(processInfoModel.AppFileName)) return result;
                   
                result = IsDisplayData(processInfoModel.AppFileName.ToLower());
      
                return result;
            };
        }
        public void Start()
        {
            // Removing each handler before adding it keeps a single subscription even if Start is
            // called more than once.
            Engine.ProcessWatcher.OnDetect -= ProcessWatcher_OnDetect;
            Engine.ProcessWatcher.OnDetect += ProcessWatcher_OnDetect;

            Engine.ProcessWatcher.OnChangeList -= ProcessWatcher_OnChangeList;
            Engine.ProcessWatcher.OnChangeList += ProcessWatcher_OnChangeList;

            // The watcher is started on a thread-pool thread, so Start returns at once.
            System.Threading.Tasks.Task.Run(() =>
            {
                Engine.ProcessWatcher.StartWatcer_ProcessExcute();
            });
        }

        private void ProcessWatcher_OnChangeList(object sender, NMEventArgs e)
        {
            // The resource string supplies the format, and the current item count is inserted as
            // {0}.
            DisplayProcessCount = string.Format(Common.GetResString("Label_Display_Process_Count"), ProcessListItems.Count);
        }

        private void ProcessWatcher_OnDetect(object sender, NMEventArgs e)
        {
        }

        /// <summary>
        /// Watcher 종료
        /// </summary>
        public void Stop()
        {
            // The handlers are removed before the watcher stops, so neither of them runs after
            // Stop.
            Engine.ProcessWatcher.OnDetect -= ProcessWatcher_OnDetect;
            Engine.ProcessWatcher.OnChangeList -= ProcessWatcher_OnChangeList;
            Engine.ProcessWatcher.StopWatcer_ProcessExcute();
        }
        #endregion

        #region 이벤트 핸들러
        private void ProcessCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
           
        }
        #endregion

        #region 소멸자
        ~ProcessSelectedWindowViewModel()
        {
        }
        #endregion

        #region Command 바인딩

        private void close(Window win)
        {
            try
            {
                // The watcher is stopped only when a window is passed in; setting win to null
                // changes only this local parameter.
                if (win != null) Engine.ProcessWatcher.StopWatcer_ProcessExcute();
                win?.Close();
                win = null;
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
                
            }
            finally
            {
            }
        }

        public ICommand CmdCloseWindows
        {
            get
            {
                return new CommandBase(new Action<object>(OnCloseWindows));
            }
        }

        private void OnCloseWindows(object obj)
        {
            // Closing through the window button clears the selection, which also clears the hash
            // and disables OK.
            SelectedApp = null;
            try
            {
                
                // Invoke runs the close on the UI thread and waits for it; a parameter that is not
                // a Window throws InvalidCastException inside the lambda, and that exception is
                // caught and logged below.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    close((Window)obj);
                }));
            }

            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());

            }
            finally
            {
            }           
        }

        public ICommand Cmd_DirectSelectByUser
        {
            get
            {
                return new CommandBase(new Action<object>(OnDirectSelectByUser));
            }
        }
        private void OnDirectSelectByUser(object obj)
        {
            try
            {
                // The dialog starts in Program Files and is disposed by the using block; on
                // Cancel, SelectedApp keeps its earlier value.
                using (System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog())
                {
                    ofd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
                    System.Windows.Forms.DialogResult result = ofd.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        // Assigning through the setter computes the hash and enables OK.
                        SelectedApp = ofd.FileName;
                    }
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());

            }
            finally
            {
            }
           

        }
        public ICommand Cmd_OK
        {
            get
            {
                return new CommandBase(new Action<object>(OnOK));
            }
        }
        private void OnOK(object obj)
        {
            // A path longer than 256 characters is rejected and cleared, which also disables OK.
            if (SelectedApp.Length > 256)
            {
                System.Windows.Forms.MessageBox.Show("SelectedApp(Full Path) : Less than 256 charaters!");
                SelectedApp = string.Empty;
                return;
            }
            // app name 체크
            int idx = SelectedApp.LastIndexOf("\\", SelectedApp.Length - 1);
            // idx is the position of the last backslash and len is the length of the file name
            // after it. For "C:\Apps\tool.exe" (16 characters) idx is 7 and len is 16 - 7 - 1 = 8;
            // with no backslash idx is -1 and len is the whole length.
            int len = SelectedApp.Length - idx - 1;
            if (len > 64)
            {
                System.Windows.Forms.MessageBox.Show("SelectedApp(App name) : under 64 charaters!");
                SelectedApp = string.Empty;
                return;
            }
            try
            {

                // On success the window closes with SelectedApp and SelectedApp_Hash still set.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    close((Window)obj);
                }));
            }

            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());

            }
            finally
            {
            }
        }
        public ICommand Cmd_Cancel
        {
            get
            {
                return new CommandBase(new Action<object>(OnCancel));
            }
        }
        private void OnCancel(object obj)
        {
            // Leaving without OK keeps the app chosen before the dialog opened.
            SelectedApp = null;
            // By this point the SelectedApp setter has already cleared SelectedApp_Hash and
            // disabled OK.
            try
            {

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    close((Window)obj);
                }));
            }

            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());

            }
            finally
            {
            }
        }

        #endregion
    }
}
