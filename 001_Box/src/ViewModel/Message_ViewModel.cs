/*
 * View model behind the message box. It holds the text, title, emphasis and modal flag, and
 * derives the button captions and cancel-button visibility from the chosen ButtonType. Setting
 * BtnType raises change notices for the three derived properties, so the bound buttons update
 * together. The OK and cancel commands expect the window itself as parameter, set its DialogResult
 * to true or false, and close it.
 */
using Box.Model;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Box.ViewModel
{
    public class Message_ViewModel : ModelBase
    {
        public enum ButtonType
        {
            TYPE_OK,
            TYPE_OKCANCEL,
            TYPE_YESNO,
            TYPE_EXITCANCEL,
            TYPE_EXIT
        }

        public string ProductLogo { get { return Common.TitleImage; } }

        private bool emphasize = false;
        public bool Emphasize { get { return emphasize; } set { emphasize = value; OnPropertyChanged("Emphasize"); } }

        private string msg = string.Empty;
        public string Msg { get { return msg; } set { msg = value; OnPropertyChanged("Msg"); } }

        private string title = string.Empty;
        /// <summary>
        /// A null or empty value is replaced by the localized MainTitle string rather than stored.
        /// </summary>
        public string Title { get { return title; } set { if (string.IsNullOrEmpty(value)) title = Common.Instance.GetString("MainTitle"); else title = value; OnPropertyChanged("Title"); } }

        private bool doModal = false;
        public bool DoModal { get { return doModal; } set { doModal = value; OnPropertyChanged("DoModal"); } }
        /// <summary>
        /// Taken from the web policy once, when the view model is created.
        /// </summary>
        public String privacy_QueryMessage { get; set; } = Common.Instance.WebPolicy.TrustFileExplorerMsg;

        private ButtonType _BtnType = ButtonType.TYPE_OK;

        public ButtonType BtnType
        {
            get { return _BtnType; }
            // BtnType itself is not announced, only the properties derived from it.
            set { _BtnType = value; OnPropertyChanged("OkBtnContent"); OnPropertyChanged("CancelBtnVisibility"); OnPropertyChanged("CancelBtnContent");  }
        }

        public System.Windows.Visibility CancelBtnVisibility
        {
            get
            {
                // Only TYPE_OK and TYPE_EXIT hide the cancel button, and the other three types
                // show it.
                switch (BtnType)
                {
                    case ButtonType.TYPE_OK:
                    case ButtonType.TYPE_EXIT:
                        return System.Windows.Visibility.Collapsed;
                }
                return System.Windows.Visibility.Visible;
            }
        }

        public string OkBtnContent
        {
            get
            {
                // For example, TYPE_OKCANCEL falls to the default and shows the OK string.
                switch (BtnType)
                {
                    case ButtonType.TYPE_YESNO:
                        return Common.Instance.GetString("YES");
                    case ButtonType.TYPE_EXITCANCEL:
                    case ButtonType.TYPE_EXIT:
                        return Common.Instance.GetString("Exit");
                    default:
                        return Common.Instance.GetString("OK");
                }
            }
        }

        public string CancelBtnContent
        {
            get
            {
                // Only TYPE_YESNO changes the caption to No. Every other type returns Cancel,
                // including the types whose cancel button is hidden.
                switch (BtnType)
                {
                    case ButtonType.TYPE_YESNO:
                        return Common.Instance.GetString("No");
                }
                return Common.Instance.GetString("Cancel");
            }
        }

        public System.Windows.Input.ICommand OKBtn_Command
        {
            get { return new Box.Model.CommandBase(OKWindow); }
        }

        public System.Windows.Input.ICommand CancelBtn_Command
        {
            get { return new Box.Model.CommandBase(CloseWindow); }
        }

        private void OKWindow(object obj)
        {
            // A null parameter makes the command do nothing.
            if (obj != null)
            {
                Window nWindow = obj as Window;
                // True tells the code that opened the dialog that the positive button was chosen.
                nWindow.DialogResult = true;
                nWindow.Close();
            }
        }

        private void CloseWindow(object obj)
        {
            if (obj != null)
            {
                Window nWindow = obj as Window;
                nWindow.DialogResult = false;
                nWindow.Close();
            }
        }
    }
}
