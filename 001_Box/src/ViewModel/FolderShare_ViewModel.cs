/*
 * Serves as the view model for a share-folder creation dialog. It holds a FolderShareModel, a
 * folder name and a date that starts as tomorrow. Search adds a TextBox's text to the model's
 * search data. SelectedTarget adds chosen items to ListViewData. Create checks the name and the
 * selected targets, asks the model to create the folder, hides the window and refreshes the main
 * window's folder list. Close only collapses the window, so the same window and view model can be
 * shown again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Box.Model;
using Box.defines;
using GartaNo.Util;


namespace Box.ViewModel
{
    public class FolderShare_ViewModel : ModelBase
    {
        private FolderShareModel _ShareData;
        public FolderShareModel ShareData
        {
            set
            {
                _ShareData = value;
                OnPropertyChanged("ShareData");
            }
            get
            {
                return _ShareData;
            }
        }

        private string _FolderName;
        public string FolderName
        {
            get { return _FolderName; }
            set
            {
                _FolderName = value;
                OnPropertyChanged("FolderName");
            }
        }

        private DateTime _DisplayDate;
        public DateTime DisplayDate
        {
            get { return _DisplayDate; }
            set
            {
                _DisplayDate = value;
                OnPropertyChanged("DisplayDate");
            }
        }


         /// <summary>
         /// The backing fields are set directly, so the constructor raises no notifications.
         /// DisplayDate is today's date at midnight plus one day; for example, 15:30 today becomes
         /// 00:00 tomorrow.
         /// </summary>
         public FolderShare_ViewModel()
        {
            _ShareData = new FolderShareModel();
            _FolderName = String.Empty;
            DateTime now = DateTime.Now;
            now = now.Date;
            _DisplayDate = now.AddDays(1).Date;
        }
        
        public ICommand CloseCommand
        {
            get
            {
                return new Model.CommandBase((obj) => CloseWindow(obj));
            }
        }
        /// <summary>
        /// Hides the window rather than closing it, so its state remains for the next display.
        /// </summary>
        private void CloseWindow(object obj)
        {
            Window win = obj as Window;
            win.Visibility = Visibility.Collapsed;
        }

        public ICommand SearchTargetCommand
        {
            get
            {
                return new Model.CommandBase((obj) => SearchTarget(obj));
            }
        }
        /// <summary>
        /// The parameter must be the TextBox; its current text is passed to the model.
        /// </summary>
        private void SearchTarget(object obj)
        {
            TextBox txt = obj as TextBox;
            ShareData.AddSearchData(txt.Text);
        }
         
        public ICommand CreateFolderCommand
        {
            get
            {
                return new Model.CommandBase((obj) => CreateShareFolder(obj));
            }
        }

        /// <summary>
        /// The parameter must be an object array ordered TextBox, DatePicker, Window. The as-casts
        /// yield null for any element of another type.
        /// </summary>
        private void CreateShareFolder(object obj)
        {  
            Object[] param = obj as Object[];
            TextBox txt = param[0] as TextBox;
            DatePicker datePicker = param[1] as DatePicker;
            Window win = param[2] as Window;
            try
            {
                // A blank name is rejected only for the Project share type; other share types go
                // on with a blank name.
                if (String.IsNullOrWhiteSpace(txt.Text) && ShareData.Folder.ShareType == ShareType.Project)
                {
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("FolderNameMsg"), win, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    return;
                }

                // With no target selected, the user gets a Yes/No prompt, and creation stops only
                // when the answer is No.
                if (ShareData.ListViewData.Count < 1)
                {
                    if (!Common.Instance.ShowMessageBox(Common.Instance.GetString("WithoutSelect_ShareUser"), win, Message_ViewModel.ButtonType.TYPE_YESNO, "", false))
                        return;
                }
                // The date stays empty when no picker is passed. A null SelectedDate also converts
                // to an empty string. A set date is formatted by ToString in the current culture.
                String date = String.Empty;
                if (datePicker != null) date = datePicker.SelectedDate.ToString();

                ShareData.CreateShareFolder(txt.Text, date, win);

                // The window is hidden only after CreateShareFolder returns, and the folder list
                // is refreshed after that.
                win.Visibility = Visibility.Collapsed;

                ((MainWindow)Application.Current.MainWindow)._FolderListWindow.Refresh_BtnClick(null, null);


            }
            catch (Exception e) {
                // Any exception thrown during creation or refresh is logged with
                // CyraVan.Exception, and the dialog is hidden.
                CyraVan.Exception(e.ToString());
                win.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Adds the item to ListViewData, whose count CreateShareFolder checks before creating.
        /// </summary>
        public void SelectedTarget(FolderShareDataModel item)
        {
            ShareData.AddListViewItem(item);
        }
    }
}
