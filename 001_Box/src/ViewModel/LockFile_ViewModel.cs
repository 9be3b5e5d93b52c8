/*
 * Serves as the view model for a locked-files dialog around one LockFileModel. AllUnLock unlocks
 * the files through the model and closes with a false dialog result. Close closes with true, so
 * the caller can tell from the result which action ended the dialog.
 */
using System.Windows;
using System.Windows.Input;
using Box.Model;
using FilingGartaNo;
using GartaNo;
using static Box.Common;


namespace Box.ViewModel
{
    public class LockFile_ViewModel : ModelBase
    {
        private LockFileModel _LockInfo = new LockFileModel();
        public LockFileModel LockInfo
        {
            set
            {
                _LockInfo = value;
                this.OnPropertyChanged("LockInfo");
            }
            get
            {
                return _LockInfo;
            }
        }

        public LockFile_ViewModel()
        {

        }

        public ICommand AllUnLockCommand
        {
            get
            {
                return new CommandBase((obj) => UnLockFiles(obj));
            }
        }

        /// <summary>
        /// The files are unlocked before the window closes. The parameter must be a window opened
        /// with ShowDialog.
        /// </summary>
        private void UnLockFiles(object obj)
        {
            LockInfo.UnLockFiles();
            Window win = obj as Window;
            win.DialogResult = false;
            win.Close();
        }

        public ICommand CloseCommand
        {
            get
            {
                return new CommandBase((obj) => CloseWindow(obj));
            }
        }

        private void CloseWindow(object obj)
        {
            Window win = obj as Window;
            win.DialogResult = true;
            win.Close();
        }
        
    }
}
