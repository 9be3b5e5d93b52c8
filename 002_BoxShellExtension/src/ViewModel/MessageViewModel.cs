using System.Windows;
using System.Windows.Input;

#if FBTEXT
namespace FBTExt.ViewModel
#else
namespace BoxShellExtension.ViewModel
#endif
{
    public class MessageViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        public virtual void OnPropertyChanged(string propName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }
        #endregion


        private string msg = string.Empty;
        private string title = Common.Instance.MainTitle;
        private bool doModal = false;

        /// <summary>
        /// TYPE_RESETCANCEL is set to 4, so value 3 is unused and TYPE_ACTIVEEXIT is 5. Keep this
        /// if the numbers are stored or passed elsewhere.
        /// </summary>
        public enum ButtonType
        {
            TYPE_OK,
            TYPE_OKCANCEL,
            TYPE_YESNO,
            TYPE_RESETCANCEL = 4,
            TYPE_ACTIVEEXIT
        }

        private ButtonType _BtnType;

        public string Msg
        {
            get { return msg; }
            set
            {
                msg = value;
                OnPropertyChanged("Msg");
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public bool DoModal
        {
            get { return doModal; }
            set
            {
                doModal = value;
                OnPropertyChanged("DoModal");
            }
        }

        /// <summary>
        /// Changing the type raises change notices for both button captions but not
        /// CancelBtnVisibility, so the type should be set before the window binds.
        /// </summary>
        public ButtonType BtnType
        {
            get
            {
                return _BtnType;
            }

            set
            {
                _BtnType = value;
                OnPropertyChanged("OkBtnContent");
                OnPropertyChanged("CancelBtnContent");
            }
        }

        /// <summary>
        /// Only the single OK button type hides the second button; every other type shows it.
        /// </summary>
        public Visibility CancelBtnVisibility
        {
            get
            {
                if (BtnType == ButtonType.TYPE_OK)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public string OkBtnContent
        {
            get
            {
                switch (BtnType)
                {
                    case ButtonType.TYPE_YESNO:
                        return LanguageResource.Yes;
                    // Reset/Cancel has no case in CancelBtnContent, so its second button reads
                    // Cancel by default.
                    case ButtonType.TYPE_RESETCANCEL:
                        return LanguageResource.Reset;
                    case ButtonType.TYPE_ACTIVEEXIT:
                        return LanguageResource.Active;
                    default:
                        return LanguageResource.Ok;
                }
            }
        }
        public string CancelBtnContent
        {
            get
            {
                switch (BtnType)
                {
                    case ButtonType.TYPE_YESNO:
                        return LanguageResource.No;
                    case ButtonType.TYPE_ACTIVEEXIT:
                        return LanguageResource.Exit;
                    default:
                        return LanguageResource.Cancel;
                }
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
        /// <summary>
        /// Setting DialogResult closes a modal window and makes ShowDialog return true. On a window
        /// not shown with ShowDialog this throws.
        /// </summary>
        private void OKWindow(object obj)
        {
            if (obj != null)
            {
                Window w = (Window)obj;
                w.DialogResult = true;
                w.Close();
            }

        }

        private void CloseWindow(object obj)
        {
            if (obj != null)
            {
                Window w = (Window)obj;
                // false makes ShowDialog return false, so Cancel, No and Exit all report as not
                // confirmed.
                w.DialogResult = false;
                w.Close();
            }

        }
    }
}
