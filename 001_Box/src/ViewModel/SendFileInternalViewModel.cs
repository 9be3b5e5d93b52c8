/*
 * Drives a dialog that sends files to another user's private folder. The user picks a search field
 * from ComboData, types a term and runs SearchCommand, which hands both to MData.InputListData.
 * Choosing a FolderShareDataModel row sets SelectedUserItem, which copies its Userid into
 * SelectedUser. SendFileCommand then sends through MData on a background thread and reports the
 * outcome in a message box. The window is only collapsed, so the instance stays alive.
 */
using Box.Model;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Box.ViewModel
{
    public class SendFileInternalViewModel : ModelBase
    {
        private SendFileInternalModel _MData = new SendFileInternalModel();
        private ObservableCollection<string> _ComboData = new ObservableCollection<string>();

        /// <summary>
        /// The default is the first combo entry, so a search works before the user changes the
        /// field. This property raises no change notification.
        /// </summary>
        public string ComboSelectedItem { get; set; } = "아이디";
        private FolderShareDataModel _SelectedUserItem = null;
        private string _SelectedUser = string.Empty;

        public SendFileInternalViewModel()
        {
            ComboData.Add("아이디");
            ComboData.Add("부서");
            ComboData.Add("이름");
        }

        public SendFileInternalModel MData
        {
            get
            {
                return _MData;
            }
            set
            {
                _MData = value;
                OnPropertyChanged("UserData");
            }
        }

        public ObservableCollection<string> ComboData
        {
            get
            {
                return _ComboData;
            }
            set
            {
                _ComboData = value;
                OnPropertyChanged("ComboData");
            }
        }

        public FolderShareDataModel SelectedUserItem
        {
            get
            {
                return _SelectedUserItem;
            }
            set
            {
                // A null item, such as a cleared selection, leaves SelectedUser at its previous
                // value, so a send still targets the last chosen user.
                if (value != null)
                {
                    SelectedUser = value.Userid;
                }
                _SelectedUserItem = value;
                OnPropertyChanged("SelectedUserItem");
            }
        }

        public string SelectedUser
        {
            get
            {
                return _SelectedUser;
            }
            set
            {
                _SelectedUser = value;
                OnPropertyChanged("SelectedUser");
            }
        }

        public ICommand SendFileCommand
        {
            get
            {
                return new CommandBase(SendFile);
            }
        }

        private async void SendFile(object obj)
        {
            Window win = obj as Window;

            // An empty SelectedUser stops here with a prompt, so MData is never asked to send
            // without a recipient.
            if (string.IsNullOrEmpty(SelectedUser))
            {
                Common.Instance.ShowMessageBox("전달 받는 사용자를 선택하여 주시기 바랍니다.", win, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                return;
            }
            try
            {
                // An exception thrown inside the background work comes back through the await and
                // lands in the catch below. There its message is appended to the failure notice,
                // and the window stays visible.
                await Task.Run(() =>
                {
                    MData.SendFiletoPrivateFolder(SelectedUser);
                });
            }
            catch (Exception ex)
            {
                Common.Instance.ShowMessageBox("파일 전송에 실패하였습니다.\n" + ex.Message, win, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                return;
            }

            Common.Instance.ShowMessageBox("파일 전송을 완료하였습니다.", win, Message_ViewModel.ButtonType.TYPE_OK, "", false);

            // This line is reached only after a successful send, once the completion message has
            // been shown.
            win.Visibility = Visibility.Collapsed;
        }

        public ICommand CloseCommand
        {
            get
            {
                return new CommandBase(CloseWindow);
            }
        }

        private void CloseWindow(object obj)
        {
            Window win = obj as Window;

            win.Visibility = Visibility.Collapsed;
        }

        public ICommand SearchCommand
        {
            get
            {
                return new CommandBase(SearchUser);
            }
        }

        private void SearchUser(object obj)
        {
            TextBox txt = obj as TextBox;
            // The search text is read from the TextBox passed as the command parameter, not from a
            // bound property, and is sent along with the currently selected field label.
            MData.InputListData(txt.Text, ComboSelectedItem);
        }
    }
}
