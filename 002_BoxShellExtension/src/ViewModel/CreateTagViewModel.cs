/*
 * Backs the dialog that adds a tag to a folder. The OK command trims the typed tag and rejects it
 * when it is empty or equal to the current Tags value. Otherwise it asks
 * Common.Instance.GrpCtrl.SetTagUserInfo to store the tag, shows a success or failure message and
 * closes the window. SelectedFile and Tags should be set before OK is pressed, since both feed the
 * checks and the call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BoxShellExtension.ViewModel
{
    public class CreateTagViewModel : System.ComponentModel.INotifyPropertyChanged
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
        public string Title { get { return LanguageResource.Tag_Add; } }
        public string Menu_Folder { get { return $"{LanguageResource.Folder} : "; } }
        public string Menu_Tag { get { return $"{LanguageResource.Tag} : "; } }
        public string Btn_Create { get { return LanguageResource.Create; } }
        public string Btn_Cancel { get { return LanguageResource.Cancel; } }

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

        /// <summary>
        /// Tag text already on the folder; it is compared with the new input to block a submission
        /// that changes nothing.
        /// </summary>
        private string _Tags = string.Empty;
        public string Tags
        {
            get { return _Tags; }
            set
            {
                _Tags = value;
                OnPropertyChanged("Tags");
            }
        }

        public ICommand OKBtn_Command
        {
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

                // Expects an array holding the tag TextBox at index 0 and the Window at index 1;
                // the Window is the owner of every message box shown here.
                object[] arr = obj as object[];
                TextBox textbox = arr[0] as TextBox;
                Window win = (Window)arr[1];
                string sTag = textbox.Text.Trim();
                if (string.IsNullOrEmpty(sTag))
                {
                    Common.Instance.ShowMessageBox(win, Title, $"{LanguageResource.Tag_Input_Error}", MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }

                // Equals is ordinal and case-sensitive. Typing ' tag ' when Tags is 'tag' counts
                // as the same after trimming, but 'Tag' against 'tag' does not.
                if (Tags.Equals(sTag))
                {
                    Common.Instance.ShowMessageBox(win, Title, $"{LanguageResource.Tag_Same_Error}", MessageViewModel.ButtonType.TYPE_OK);
                    return;
                }

                // The bool result only picks which message to show. The window closes after both
                // outcomes, while the two checks above return with it still open.
                if (Common.Instance.GrpCtrl.SetTagUserInfo(SelectedFile, sTag))
                {
                    Common.Instance.ShowMessageBox(win, Title, $"{LanguageResource.Tag_Add_Success}", MessageViewModel.ButtonType.TYPE_OK);
                }
                else
                {
                    Common.Instance.ShowMessageBox(win, Title, $"{LanguageResource.Tag_Add_Error}", MessageViewModel.ButtonType.TYPE_OK);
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
