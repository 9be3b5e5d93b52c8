/*
 * Loads the version history of one file into an observable list for the history window. Entries
 * come from Common.Instance.GrpCtrl as JSON strings. One call fetches the first entry, and
 * repeated calls fetch the following ones until an empty string comes back. Each string is parsed,
 * deserialized into a FilehistoryModel and appended to the list. Loading runs whenever
 * SelectedFile is assigned and again when OnLoadWindow is set to true, and each run appends to the
 * existing list.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using BoxShellExtension.Ctrl;
using BoxShellExtension.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BoxShellExtension.ViewModel
{
    public class FilehistoryViewModel : System.ComponentModel.INotifyPropertyChanged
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

        private string _SelectedFile = string.Empty;
        private ObservableCollection<FilehistoryModel> _FileHistoryListInfo = new ObservableCollection<FilehistoryModel>();

        public string Title { get { return LanguageResource.FileHistory; } }

        public string SelectedFile
        {
            get { return _SelectedFile; }
            set
            {
                // The path is stored before loading, because SetFileHistoryListItems reads
                // SelectedFile for both of its GrpCtrl calls.
                _SelectedFile = value;
                // [ 파일 이력 정보 ]
                SetFileHistoryListItems();
                OnPropertyChanged("SelectedFile");
            }
        }

        // [ 닫기 ]
        public string BtnClose { get { return LanguageResource.Close; } }

        public ObservableCollection<FilehistoryModel> FileHistoryListInfo
        {
            get { return _FileHistoryListInfo; }

            set
            {
                _FileHistoryListInfo = value;
                OnPropertyChanged("FileHistoryListInfo");
            }
        }

        public ICommand CloseWindowCommand
        {
            get { return new Model.CommandBase((obj) => CloseWindow(obj)); }
        }
        
        private void CloseWindow(object obj)
        {
            Window win = (Window)obj;

            win.Close();
        }

        /// <summary>
        /// Write-only trigger: assigning true loads the history, and assigning false does nothing.
        /// </summary>
        public bool OnLoadWindow
        {
            set
            {
                if (value)
                {
                    SetFileHistoryListItems();
                }
            }
        }

        public void SetFileHistoryListItems()
        {
            try
            {
                // [ 첫 파일 정보 얻기 ]
                string _FirstFileHistory = Common.Instance.GrpCtrl.GetFirstFileHistory(SelectedFile);

                // A null or empty first entry means there is no history, and the list is left as
                // it was.
                if (!string.IsNullOrEmpty(_FirstFileHistory))
                {
                    // JObject.Parse throws unless the text is a JSON object, so a malformed entry
                    // jumps to the catch, which only logs it; entries already added stay in the
                    // list.
                    JObject history = JObject.Parse(_FirstFileHistory);
                    FilehistoryModel model = JsonConvert.DeserializeObject<FilehistoryModel>(history.ToString());
                    FileHistoryListInfo.Add(model);

                    bool isContinue = true;
                    int index = 1;
                    // The loop stops only when GetNextFileHistory returns null or empty, so it
                    // depends on that call eventually signalling the end for this path.
                    while (isContinue)
                    {
                        string _NextFileHistory = Common.Instance.GrpCtrl.GetNextFileHistory(SelectedFile);
                        if (string.IsNullOrEmpty(_NextFileHistory))
                        {
                            break;
                        }
                        JObject historyNext = JObject.Parse(_NextFileHistory);
                        FilehistoryModel modelNext = JsonConvert.DeserializeObject<FilehistoryModel>(historyNext.ToString());

                        FileHistoryListInfo.Add(modelNext);

                        index++;
                    }

                }

            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, $"{ex.ToString()}");
            }
        }
    }
}
