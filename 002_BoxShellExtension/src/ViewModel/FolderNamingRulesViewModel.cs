/*
 * Drives the dialog that creates a folder or renames one under naming rules. Type selects the mode
 * and sets the title and button caption. The OK command builds the final name and refuses it if a
 * directory already exists at the target. Otherwise it sends a JSON request through SocketHelper
 * on a background task and closes the window. The code here only checks the disk; the change
 * itself is requested over the socket.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BoxShellExtension.Ctrl;
using BoxShellExtension.Model;
using BoxShellExtension.View;

namespace BoxShellExtension.ViewModel
{
    public class FolderNamingRulesViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }
        #endregion

        private Common.FolderCtrlType _Type;
        public Common.FolderCtrlType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                // Title and BtnText are assigned through their setters, so change notices reach
                // the bound window; their field defaults match Create mode.
                _Type = value;

                Title = _Type == Common.FolderCtrlType.Create ? LanguageResource.CreateFolder : LanguageResource.RenameFolder;
                BtnText = _Type == Common.FolderCtrlType.Create ? "만들기" : "변경";
            }
        }
        /// <summary>
        /// In Create mode this is the parent directory; in Rename mode it is the folder being
        /// renamed, whose trailing backslash lets its parent be found.
        /// </summary>
        public string FolderPath { get; set; } = string.Empty;

        private string _Title = LanguageResource.CreateFolder;
        public string Title
        {
            get
            {
                return _Title;
            }

            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _BtnText = "만들기";
        public string BtnText
        {
            get
            {
                return _BtnText;
            }

            set
            {
                _BtnText = value;
                OnPropertyChanged("BtnText");
            }
        }

        public string BtnCancel
        {
            get { return LanguageResource.Cancel; }
        }

        public ICommand OKBtn_Command
        {
            get { return new Model.CommandBase((obj) => OKBtn(obj)); }
        }

        private async void OKBtn(object obj)
        {
            object[] arr = obj as object[];
            TextBox textbox = arr[0] as TextBox;
            Window win = arr[1] as Window;
            try
            {
                if (obj != null)
                {
                    string sfolderName = textbox.Text.Trim();
                    if (string.IsNullOrEmpty(sfolderName))
                    {
                        Common.Instance.ShowMessageBox(win, Title, "폴더명을 입력해 주시기 바랍니다.", MessageViewModel.ButtonType.TYPE_OK);
                        return;
                    }

                    string _date = DateTime.Now.ToString("yyyyMMdd");
                    string _newFolderName = sfolderName;
                    // Under the organization rule the name becomes the yyyyMMdd date, an
                    // underscore, the typed name, an underscore and the user ID, so 'Plan' turns
                    // into the date followed by '_Plan_' and the ID.
                    if (Common.Instance.OrgProhibitionNamming)
                    {
                        _newFolderName = $"{_date}_{sfolderName}_{Common.Instance.BoxSetInfo.UserID}";
                    }

                    bool Create = Type == Common.FolderCtrlType.Create ? true : false;
                    string Folder = string.Empty;
                    string RenameFolderPath = string.Empty;
                    string _Parent = string.Empty;
                    string _FolderPathTarget = string.Empty;
                    if (Create)
                    {
                        Folder = Path.Combine(FolderPath, _newFolderName);
                        _FolderPathTarget = Folder;
                    }
                    else
                    {
                        Folder = FolderPath;
                        // TrimEnd drops every trailing backslash and GetDirectoryName takes the
                        // parent, so 'C:\Box\Old\' becomes 'C:\Box\Old' and then 'C:\Box'. Without
                        // a trailing backslash the parent stays empty.
                        if (FolderPath.EndsWith("\\"))
                        {
                            _Parent = FolderPath.TrimEnd(FolderPath[FolderPath.Length - 1]);
                            _Parent = Path.GetDirectoryName(_Parent);
                        }
                        RenameFolderPath = Path.Combine(_Parent, _newFolderName);
                        _FolderPathTarget = RenameFolderPath;
                    }

                    DirectoryInfo dir = new DirectoryInfo(_FolderPathTarget);
                    // A directory already at the target path shows a message and keeps the window
                    // open.
                    if (dir.Exists)
                    {
                        Common.Instance.ShowMessageBox(win, Title, $"'{_newFolderName}' 폴더가 있습니다.", MessageViewModel.ButtonType.TYPE_OK);
                        return;
                    }

                    // Socket work runs off the UI thread, and the await resumes on the UI thread
                    // before win.Close. Errors inside are only logged, so the window still closes.
                    await Task.Run(() =>
                    {
                        try
                        {
                            Newtonsoft.Json.Linq.JObject _Object = new Newtonsoft.Json.Linq.JObject();
                            _Object["request_type"] = "createnamingrulesfolder";
                            // In Create mode 'folder' is the full new path and 'rename' is empty;
                            // in Rename mode 'folder' is the old path and 'rename' the new one.
                            _Object["type"] = Create ? "create" : "rename";
                            _Object["folder"] = Folder;
                            _Object["rename"] = RenameFolderPath;

                            SocketHelper socket = new SocketHelper();
                            if (socket.connectsoket())
                            {
                                string _creatstring = _Object.ToString();
                                // The body is prefixed by its UTF-8 byte count, right-aligned in
                                // ten characters, so a 57-byte body is preceded by eight spaces
                                // and '57'.
                                string _leadstring = string.Format("{0,10}{1}", System.Text.Encoding.UTF8.GetByteCount(_creatstring), _creatstring);
                                socket.createListener(_leadstring);
                                socket.DisConnectSocket();
                            }
                        }
                        catch (Exception ex)
                        {
                            Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, $"{ex.ToString()}");
                        }
                    });

                    win.Close();
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the background task, such as a bad path in
                // Path.Combine or DirectoryInfo; the window stays open.
                Common.Instance.ShowMessageBox(win, Title, "폴더 만들기(변경)에 실패하였습니다.", MessageViewModel.ButtonType.TYPE_OK);
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, $"{ex.ToString()}");
            }
        }

        public ICommand CancelBtn_Command
        {
            get { return new Model.CommandBase((obj) => CloseWindow(obj)); }
        }

        private void CloseWindow(object obj)
        {
            if (obj != null)
            {
                Window win = (Window)obj;
                win.Close();
            }
        }
    }
}
