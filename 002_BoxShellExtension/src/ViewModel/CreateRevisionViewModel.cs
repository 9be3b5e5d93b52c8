/*
 * Backs the revision-creation dialog. Captions are read from LanguageResource on every get, and
 * SelectedFile holds the target path. The OK command reads the memo, asks Common.Instance.GrpCtrl
 * to create a revision, reports any error and closes the window. Both commands do nothing when
 * their parameter is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BoxShellExtension.ViewModel
{
    public class CreateRevisionViewModel : System.ComponentModel.INotifyPropertyChanged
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
        public string Title { get { return LanguageResource.Revision_Create; } }
        public string Menu_File { get { return $"{LanguageResource.File} : "; } }
        public string Menu_Memo { get { return $"{LanguageResource.Memo} : "; } }
        public string Btn_Create { get { return LanguageResource.Create; } }
        public string Btn_Cancel { get { return LanguageResource.Cancel; } }

        /// <summary>
        /// Path handed to CreateRevision; it starts empty and raises a SelectedFile change notice
        /// when set.
        /// </summary>
        private string _SelectedFile = string.Empty;
        public string SelectedFile
        {
            get { return _SelectedFile; }
            set
            {
                _SelectedFile = value;
                OnPropertyChanged("SelectedFile");
            }
        }

        public ICommand OKBtn_Command
        {
            // A new CommandBase is built on each read, and it passes the command parameter
            // unchanged to OKWindow.
            get { return new Model.CommandBase((obj) => OKWindow(obj)); }
        }
        public ICommand CancelBtn_Command
        {
            get { return new Model.CommandBase((obj) => CloseWindow(obj)); }
        }
        private void OKWindow(object obj)
        {
            if (obj != null)
            {
                
                // The parameter must be a two-element array with the memo TextBox first and the
                // owning Window second; any other shape fails at the cast or the index.
                object[] arr = obj as object[];
                TextBox textbox  = arr[0] as TextBox;
                Window win = (Window)arr[1];
                string sMemo = textbox.Text.Trim();
                // A blank memo trims to empty, so the user sees a message and the window stays
                // open for another try.
                if (string.IsNullOrEmpty(sMemo))
                {
                    Common.Instance.ShowMessageBox(win, Title, "메모를 입력해 주시기 바랍니다.", MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }

                // An empty return means success; any other text is shown to the user, and the
                // window closes in either case.
                string sErrorMessage = Common.Instance.GrpCtrl.CreateRevision(SelectedFile, sMemo);
                if (sErrorMessage != "")
                {
                    Common.Instance.ShowMessageBox(win, Title, sErrorMessage, MessageViewModel.ButtonType.TYPE_OK);
                }

                win.Close();
            }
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
