/*
 * Drives a fingerprint enrollment screen as a small state machine held in EWBMRegStep. OK checks
 * for a device and, if one is found, starts enrollment. Cancel calls into the model and resets the
 * step to Start. Retry starts enrollment again. EWBMFingerprintReg awaits the model's registration
 * for InputID. On success it stores InputID and the model's AuthBase64Data as login credentials
 * and triggers login; on failure it shows an error unless the step was reset to Start in the
 * meantime. Every setter raises a change notification through RunUI.
 */
using System;
using System.Text;
using System.Windows.Input;
using System.ComponentModel;
using Box;
using Box.defines;
using Box.View;

using static Box.Common;

namespace Box.ViewModel
{
    public class EWBMReg_ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event inside RunUI. The null check runs inside the callback, so nothing is
        /// raised when no view is subscribed. The empty default name is the WPF convention for "all
        /// properties changed".
        /// </summary>
        public virtual void OnPropertyChanged(String propName = "")
        {
            RunUI(() => {
                if(PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propName));
            });
        }

        /// <summary>
        /// OK, Cancel and the async enrollment all use this one model instance, so Cancel reaches
        /// the same object whose EWBMRegDevice call EWBMFingerprintReg may still be awaiting.
        /// </summary>
        public Box.Model.EWBMRegModel EWBMReg = new Box.Model.EWBMRegModel();
        private String _InputID = String.Empty;
        public String InputID
        {
            set
            {
                _InputID = value;
                OnPropertyChanged("InputID");
            }
            get
            {
                return _InputID;
            }
        }

        private string _regGuide = Instance.GetString("Msg_fingerprint_Guide1");
        public string RegGuide
        {
            get { return _regGuide; }
            set
            {
                _regGuide = value;
                OnPropertyChanged("RegGuide");
            }
        }

        private string _errorMessage = "Messages display here";
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        private string _ButtonContent = Instance.GetString("Next");
        public string ButtonContent
        {
            get { return _ButtonContent; }
            set
            {
                _ButtonContent = value;
                OnPropertyChanged("ButtonContent");
            }
        }

        /// <summary>
        /// EWBMFingerprintReg reads this after its await to tell whether Cancel reset the flow to
        /// Start.
        /// </summary>
        private EWBMRegSteps _eWBMRegStep = EWBMRegSteps.Start;
        public EWBMRegSteps EWBMRegStep
        {
            get { return _eWBMRegStep; }
            set
            {
                _eWBMRegStep = value;
                OnPropertyChanged("EWBMRegStep");
            }
        }
         
        /// <summary>
        /// Each read builds a new CommandBase around the handler; no command object is cached.
        /// </summary>
        public ICommand OKBtn_Command
        {
            get {
                return new Model.CommandBase((obj) => OKBtnClick(obj));
            }
        }
        public ICommand Cancel_Command
        {
            get {
                return new Model.CommandBase((obj) => CancelBtnClick(obj));
            }
        }
        public ICommand Retry_Command
        {
            get {
                return new Model.CommandBase((obj) => RetryBtnClick(obj));
            }
        }


        /// <summary>
        /// EWBMFingerprintReg is async void and is not awaited, so this handler returns while
        /// enrollment is still running.
        /// </summary>
        private void OKBtnClick(object obj)
        {
            if (!EWBMReg.EWBMFindDevice())
            {
                Instance.ShowMessageBox(Instance.GetString("ErrMsg_fingerprint4"), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                EWBMRegStep = EWBMRegSteps.StartErr;
            }
            else
            {
                EWBMRegStep = EWBMRegSteps.Register;
                RegGuide = Instance.GetString("Msg_fingerprint_Guide2");
                EWBMFingerprintReg();
            }
        }
        /// <summary>
        /// The step becomes Start here, so an enrollment still pending that later fails ends
        /// without an error message.
        /// </summary>
        private void CancelBtnClick(object obj)
        {
            EWBMReg.EWBMRegCancel();
            EWBMRegStep = EWBMRegSteps.Start;
            RegGuide = Instance.GetString("Msg_fingerprint_Guide1");
        }

        /// <summary>
        /// RegGuide is left as it is, unlike OK, which sets the second guide text.
        /// </summary>
        private void RetryBtnClick(object obj)
        {
            EWBMRegStep = EWBMRegSteps.Register;
            EWBMFingerprintReg();
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it or observe its result; all
        /// outcomes are handled here.
        /// </summary>
        public async void  EWBMFingerprintReg()
        {
            int result = await EWBMReg.EWBMRegDevice(InputID);
            // Zero is the success code. InputID and AuthBase64Data become the login ID and
            // password before DoLogin runs on the login window.
            if (result == 0)
            {
                EWBMRegStep = EWBMRegSteps.Complete;
                RegGuide = Instance.GetString("Msg_fingerprint_Guide3");

                Instance.LoginID = InputID;
                Instance.LoginPassword = EWBMReg.AuthBase64Data;
                ((LoginWindow)Login_Window).DoLogin();

            }
            else
            {
                // Example: the user presses Cancel during registration, the step becomes Start,
                // the await returns a nonzero result, and this check skips the error state and the
                // message.
                if (EWBMRegStep != EWBMRegSteps.Start)
                {
                    EWBMRegStep = EWBMRegSteps.RegisterErr;
                    // -2 selects ErrMsg_fingerprint1; any other nonzero result selects
                    // ErrMsg_fingerprint2.
                    if (result == -2)
                        Instance.ShowMessageBox(Instance.GetString("ErrMsg_fingerprint1"), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    else
                        Instance.ShowMessageBox(Instance.GetString("ErrMsg_fingerprint2"), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                }
            }
        }

        
    }

}
