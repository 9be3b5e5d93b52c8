/*
 * Manages the main window's close button. On exit it checks the mounted drive for files held open
 * and the folder manager for active or failed processing, then asks for confirmation. On Yes it
 * logs out, unmounts, stops the Mega and push services and shuts the application down.
 * IsEnableClose is cleared when an exit attempt starts and set back on every path that cancels it,
 * so the close control stays disabled while a check is in progress. The constructor unmounts any
 * existing mount without reporting.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;

using MegaHelper;

using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace BoxMegaGUI.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        private bool _isEnableClose = true;
        public bool IsEnableClose 
        {
            get
            {
                return _isEnableClose;
            }
            set 
            {
                _isEnableClose = value;
                OnPropertyChanged("IsEnableClose");
            }
        }


        /// <summary>
        /// 메인 생성
        /// </summary>
        public MainViewModel()
        {
            Common.Engine.Mega2UnMountWithNoReport();
        }

        /// <summary>
        /// ButtonClick 시
        /// </summary>
        public ICommand CmdMiniMize
        {
            get { return new CommandBase(OnMiniMize); }
        }

        private void OnMiniMize(object obj)
        {

        }

        /// <summary>
        /// ButtonClick 시
        /// </summary>
        public ICommand CmdExitApp
        {
            get { return new CommandBase(OnExitApp); }
        }

        /// <summary>
        /// A file counts as locked when it cannot be opened for reading with FileShare.None, which
        /// fails while another handle holds it; any IOException, including a missing file, gives
        /// true.
        /// </summary>
        protected bool IsFileLocked(System.IO.FileInfo file)
        {
            try
            {
                using (System.IO.FileStream stream = file.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
                {
                    stream.Close();
                }
            }
            catch (System.IO.IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Walks the directory tree depth first, adding the locked files of each folder and its
        /// subfolders. An exception not handled in IsFileLocked, such as denied access to a folder,
        /// ends the walk for that directory and returns the count gathered so far.
        /// </summary>
        protected int GetNumberOfOpenFiles(string path)
        {
            int nOpenFileCnt = 0;
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(path);
                if (di.Exists)
                {
                    foreach (System.IO.FileInfo file in di.GetFiles())
                    {
                        if (IsFileLocked(file))
                            nOpenFileCnt++;
                    }

                    System.IO.DirectoryInfo[] childDirs = di.GetDirectories();
                    foreach (System.IO.DirectoryInfo childDir in childDirs)
                        nOpenFileCnt += GetNumberOfOpenFiles(childDir.FullName);
                }
            }
            catch
            {
            }

            return nOpenFileCnt;
        }

        private void OnExitApp(object obj)
        {
            IsEnableClose = false;
            // The whole exit check runs through Common.RunUI so its message boxes are shown from
            // that call.
            Common.RunUI(new System.Action(() =>
            {
                int nOpenFileCnt = 0;
                // Drive holds a single letter, so "E" gives "E:" of length 2; an empty drive gives
                // ":" of length 1 and the open-file scan is skipped.
                string DrivePath = Common.Engine.Connect.Drive + ":";
                if (DrivePath.Length > 1 && DrivePath.Length <= 3)
                {
                    if (System.IO.Directory.Exists(DrivePath))
                    {
                        nOpenFileCnt = GetNumberOfOpenFiles(DrivePath);
                        if (nOpenFileCnt > 0)
                        {
                            MessageBox.Show(Common.GetResString("Msg_Warnnig_FileOpened"), Common.GetResString("MainTitle"), MessageBoxButton.OK);
                            IsEnableClose = true;
                            return;
                        }
                    }
                }

                // The condition reduces to IsShowPopup being true and a processing state of Start,
                // Ing or Error; in that case exit is refused.
                if (Engine.IsShowPopup &&
                    (!(Common.Engine.FolderManagerProcessingModel.ProcessingState != FolderManagerProcessingModel.Status.Start &&
                      Common.Engine.FolderManagerProcessingModel.ProcessingState != FolderManagerProcessingModel.Status.Ing) ||
                    Common.Engine.FolderManagerProcessingModel.ProcessingState == FolderManagerProcessingModel.Status.Error))
                {
                    MessageBox.Show(Common.GetResString("Msg_Warnnig_Processing"), Common.GetResString("MainTitle"), MessageBoxButton.OK);
                    IsEnableClose = true;
                    return;
                }

                string Msg = Common.GetResString("Confirm_Quit_MegaController");
                string Title = Common.GetResString("MainTitle");
                MessageBoxResult res = MessageBox.Show(Application.Current.MainWindow, Msg, Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                // Yes runs logout, unmount, then stops the Mega and push services before shutdown;
                // any other answer re-enables the close button.
                if (res == MessageBoxResult.Yes)
                {                    
                    //여기에서 Mega unmount 구현
                    Common.Engine.Mega2Logout();//로그 아웃하고..
                    Common.Engine.Mega2UnMount();

                    Common.Engine.MegaServiceStop();
                    Common.Engine.PushServiceStop();

                    Application.Current.Shutdown();
                }
                else
                {
                    IsEnableClose = true;
                }
            }));
        }
    }
}
