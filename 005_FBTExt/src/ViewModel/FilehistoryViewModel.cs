/*
 * Fills an observable list with a file's revision history for the history window. Assigning
 * SelectedFile, or assigning true to OnLoadWindow, runs SetFileHistoryListItems. That method asks
 * GrpCtrl for the first history entry, then keeps asking for the next one until it gets an empty
 * string. Each JSON reply becomes a FilehistoryModel and is appended to the list. An exception is
 * logged and stops the load, and entries added before it stay in the list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using FBTExt.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;
using System.Security.Policy;
using FBTExt.Ctrl;

namespace FBTExt.ViewModel
{
    public class FilehistoryViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        public string Title
        {
            get { return LanguageResource.FileHistory; }
        }

        private string _SelectedFile = string.Empty;
        public string SelectedFile
        {
            get { return _SelectedFile; }
            set
            {
                _SelectedFile = value;
                // The load runs before the change notification, so the list is already filled when
                // bindings see the new path. The list is never cleared, so each assignment appends
                // entries after any already there.
                SetFileHistoryListItems();
                OnPropertyChanged("SelectedFile");
            }
        }

        public string BtnClose
        {
            get { return LanguageResource.Close; }
        }

        /// <summary>
        /// Entries are added to this instance rather than replacing it, so the view sees each Add
        /// through the collection's own notifications.
        /// </summary>
        private ObservableCollection<FilehistoryModel> _FileHistoryListInfo = new ObservableCollection<FilehistoryModel>();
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
            get
            {
                return new CommandBase((obj) => CloseWindow(obj));
            }
        }

        private void CloseWindow(Object obj)
        {
            (obj as Window).Close();
        }

        /// <summary>
        /// Write-only trigger: true loads the history and false does nothing. Together with the
        /// SelectedFile setter, this can load the same file twice.
        /// </summary>
        public bool OnLoadWindow { set { if (value) SetFileHistoryListItems(); } }

        /// <summary>
        /// Calls GetFirstFileHistory once, then GetNextFileHistory repeatedly for the same
        /// SelectedFile. A null or empty reply at either step ends the load.
        /// </summary>
        public void SetFileHistoryListItems()
        {
            try
            {
                // 최초 1개 검색
                string jsonstring = Common.Instance.GrpCtrl.GetFirstFileHistory(SelectedFile);
                if (!string.IsNullOrEmpty(jsonstring))
                {
                    // Parsing with JObject first means any reply that is not a JSON object throws,
                    // and the catch below logs it.
                    var info = JsonConvert.DeserializeObject<FilehistoryModel>(JObject.Parse($@"{jsonstring}").ToString());
                    this.FileHistoryListInfo.Add(info);

                    // hasNext is never cleared, so the loop ends only at the break on an empty
                    // reply or on an exception.
                    bool hasNext = true;
                    while (hasNext)
                    {
                        jsonstring = Common.Instance.GrpCtrl.GetNextFileHistory(SelectedFile);
                        if (string.IsNullOrEmpty(jsonstring))
                            break;

                        var info_ = JsonConvert.DeserializeObject<FilehistoryModel>(JObject.Parse($@"{jsonstring}").ToString());
                        this.FileHistoryListInfo.Add(info_);
                    }
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
        }
    }
}
