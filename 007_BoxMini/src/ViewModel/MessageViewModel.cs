/*
 * Drives the application's message box dialog. Msg and Title hold the text, and BtnType picks the
 * captions of the two buttons and whether the second button is shown. The OK and Cancel commands
 * close the window passed as their parameter, with DialogResult true or false. Property change
 * notifications go through Common.RunUI.
 */
using BoxMini.Model;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace BoxMini.ViewModel
{
    public class MessageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The numeric values skip 3.
        /// </summary>
        public enum ButtonType
        {
            TYPE_OK = 0,
            TYPE_OKCANCEL = 1,
            TYPE_YESNO = 2,
            TYPE_RESETCANCEL = 4,
            TYPE_ACTIVEEXIT = 5,
            TYPE_FORGETCANCEL = 6,
            TYPE_EXITCANCEL = 7,
            TYPE_APPLYLOGOUTCANCEL = 8,
            TYPE_EXIT = 9
        }

        string msg = string.Empty;
        /// <summary>
        /// Read from the application resources when the instance is created, so construction needs
        /// Application.Current to exist.
        /// </summary>
        string title = Application.Current.Resources["MainTitle"] as string;
        private bool doModal = false;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is raised inside Common.RunUI, the helper the other models use to update
        /// window controls from worker tasks. Nothing is raised when there are no subscribers. An
        /// empty name means all properties changed.
        /// </summary>
        public virtual void OnPropertyChanged(string propName = "")
        {
            Common.RunUI(()=> {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            });
        }

        public string Msg
        {
            get => this.msg;
            set { this.msg = value; OnPropertyChanged(nameof(Msg)); }
            
        }

        public string Title
        {
            get => this.title;
            set { this.title = value; OnPropertyChanged(nameof(Title)); }

        }

        public bool DoModal
        {
            get => this.doModal;
            set { this.doModal = value; OnPropertyChanged(nameof(DoModal)); }

        }

        private ButtonType _BtnType = ButtonType.TYPE_OK;
        /// <summary>
        /// Setting the type raises notifications for the two caption properties derived from it,
        /// not for BtnType itself.
        /// </summary>
        public ButtonType BtnType
        {
            get => this._BtnType;
            set
            {
                this._BtnType = value;
                OnPropertyChanged(nameof(OkBtnContent));
                OnPropertyChanged(nameof(CancelBtnContent));
            }

        }


        /// <summary>
        /// Only TYPE_OK and TYPE_EXIT show a single button; every other type shows both.
        /// </summary>
        public Visibility CancelBtnVisibility
        {
            get
            {
                switch (this.BtnType)
                {
                    case ButtonType.TYPE_OK:
                        return Visibility.Collapsed;
                    case ButtonType.TYPE_EXIT:
                        return Visibility.Collapsed;
                    default:
                        return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// TYPE_OK and TYPE_OKCANCEL fall through to the default "OK" caption. TYPE_EXITCANCEL and
        /// TYPE_EXIT share "Exit".
        /// </summary>
        public string OkBtnContent
        {
            get
            {
                switch (this.BtnType)
                {
                    case ButtonType.TYPE_YESNO:
                        return Common.GetString("YES");
                    case ButtonType.TYPE_RESETCANCEL:
                        return Common.GetString("Reset");
                    case ButtonType.TYPE_ACTIVEEXIT:
                        return Common.GetString("Active");
                    case ButtonType.TYPE_FORGETCANCEL:
                        return Common.GetString("DisconnectForget");
                    case ButtonType.TYPE_EXITCANCEL:
                        return Common.GetString("Exit");
                    case ButtonType.TYPE_EXIT:
                        return Common.GetString("Exit");
                    case ButtonType.TYPE_APPLYLOGOUTCANCEL:
                        return Common.GetString("ApplyLogout");
                    default:
                        return Common.GetString("OK");
                }

            }
        }
        /// <summary>
        /// Only TYPE_YESNO and TYPE_ACTIVEEXIT change the second caption. For example,
        /// TYPE_ACTIVEEXIT shows "Active" and "Exit", while TYPE_RESETCANCEL shows "Reset" and
        /// "Cancel".
        /// </summary>
        public string CancelBtnContent
        {
            get
            {
                switch (this.BtnType)
                {
                    case ButtonType.TYPE_YESNO:
                        return Common.GetString("No");
                    case ButtonType.TYPE_ACTIVEEXIT:
                        return Common.GetString("Exit");
                    default:
                        return Common.GetString("Cancel");
                }
            }
        }

        #region Command
        /// <summary>
        /// A new command is created on every read, and neither command has a CanExecute predicate.
        /// </summary>
        public ICommand OKBtn_Command
        {
            get { return new CommandBase(new Action<object>(OKWindow)); }
        }
        public ICommand CancelBtn_Command
        {
            get { return new CommandBase(new Action<object>(CloseWindow)); }
        }

        private void OKWindow(object obj)
        {
            // A null parameter leaves the window open and DialogResult unset.
            if (obj != null)
            {
                ((Window)obj).DialogResult = true;
                ((Window)obj).Close();
            }
        }

        private void CloseWindow(object obj)
        {
            if (obj != null)
            {
                ((Window)obj).DialogResult = false;
                ((Window)obj).Close();
            }
        }


        #endregion

        public MessageViewModel()
        {
        }


    }
}
