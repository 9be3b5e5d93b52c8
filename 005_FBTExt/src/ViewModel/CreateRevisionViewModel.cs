/*
 * Supplies the localized labels and the two commands of the create-revision dialog. The OK command
 * trims the typed memo and shows a prompt if the memo is empty. Otherwise it passes SelectedFile
 * and the memo to GrpCtrl.CreateRevision, shows the returned text in a message box, and closes the
 * window. Cancel only closes the window.
 */
using FBTExt.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FBTExt.ViewModel
{
    public class CreateRevisionViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        public string Title
        {
            get { return LanguageResource.Revision_Create; }
        }

        public string Menu_File
        {
            get { return $@"{LanguageResource.File} : "; }
        }

        public string Menu_Memo
        {
            get { return $@"{LanguageResource.Memo} : "; }
        }

        public string Btn_Create
        {
            get { return LanguageResource.Create; }
        }

        public string Btn_Cancel
        {
            get { return LanguageResource.Cancel; }
        }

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
        /// Each read builds a new CommandBase, and the command parameter is passed unchanged to
        /// OKWindow.
        /// </summary>
        public ICommand OKBtn_Command
        {
            get
            {
                return new CommandBase((obj) => OKWindow(obj));
            }
        }

        public ICommand CancelBtn_Command
        {
            get
            {
                return new CommandBase((obj) => CloseWindow(obj));
            }
        }

        /// <summary>
        /// The parameter must be an object array holding the memo TextBox first and the owning
        /// Window second. A null parameter does nothing.
        /// </summary>
        private void OKWindow(Object obj)
        {
            if (obj != null)
            {
                var items = obj as object[];
                TextBox inputText = items[0] as TextBox;
                Window w = items[1] as Window;

                // Trimming makes a memo of only spaces count as empty, so "   " brings up the
                // prompt and keeps the dialog open.
                var memo = inputText.Text.Trim();
                if (string.IsNullOrEmpty(memo) == true)
                {
                    // The window stays open after this prompt, so the user can type a memo and
                    // press OK again.
                    Common.Instance.ShowMessageBox(w, Title, "메모를 입력해 주시기 바랍니다.", MessageViewModel.ButtonType.TYPE_OK);
                }
                else
                {
                    var msg = Common.Instance.GrpCtrl.CreateRevision(this.SelectedFile, memo);

                    // Whatever text CreateRevision returns is shown as it is, and the dialog then
                    // closes whatever that text says.
                    Common.Instance.ShowMessageBox(w, Title, msg, MessageViewModel.ButtonType.TYPE_OK);

                    w.Close();
                }
            }
        }

        /// <summary>
        /// Closes the Window passed as the command parameter, and ignores a null parameter.
        /// </summary>
        private void CloseWindow(Object obj)
        {
            if (obj != null)
                (obj as Window).Close();
        }
    }
}
