/*
 * Lets the user pick a free drive letter plus a host and port, then mounts the remote storage
 * through the shared engine. The constructor fills Letter once with a localized placeholder
 * followed by each letter from C to Z that no logical drive already uses. The click command
 * ignores the placeholder and marks the shared ConnectModel as connecting. It then runs
 * StartAndMount on a background task. Success moves the engine to the Complete view with the app
 * manager menu allowed, and any other result sets the connect-fail state.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;


namespace BoxMegaGUI.ViewModel
{
    public class ConnectViewModel : ViewModelBase
    {
        private ObservableCollection<string> letter = new ObservableCollection<string>();        

        public ConnectModel Connect
        {
            get
            {
                return Common.Engine.Connect;
            }
        }

        /// <summary>
        /// To get the letter and display it
        /// </summary>
        public ObservableCollection<string> Letter
        {
            get
            {
                return letter;
            }
            set
            {
                letter = value;
                OnPropertyChanged("Letter");
            }
        }

        public ConnectViewModel()
        {
            GetUsedDrive();
        }

        /// <summary>
        /// Index i starts at 2, so A and B are never offered; 65 + i is the ASCII code, e.g. i = 4
        /// gives 'E'. With drives C:\ and D:\ present, the list becomes the placeholder, then E
        /// through Z.
        /// </summary>
        private void GetUsedDrive()
        {
            try
            {
                // To know drives used
                string[] allDrives = Directory.GetLogicalDrives();
               
                // Create drives with unused alphabets
                int sizeOfAlphabet = 2;                
                Letter.Add((string)Application.Current.Resources["Combo_Selectdrive"]);
                for (int i = sizeOfAlphabet; i < 26; i++) 
                {
                    string alphabet = string.Format("{0}", (char)(65 + i)).Substring(0, 1);
                    bool isUsed = false;
                    foreach (string drive in allDrives)
                    {
                        // The first character of each root such as "C:\" is compared
                        // case-insensitively with the candidate letter.
                        string tmpDrive = drive.Substring(0, 1);
                        if (alphabet.ToUpper().Equals(tmpDrive.ToUpper()))
                        {
                            isUsed = true;
                            break;
                        }
                    }
                    if (!isUsed)
                    {
                        var character = string.Format("{0}", (char)(65 + i));
                        if (!String.IsNullOrEmpty(character))
                        {
                            Letter.Add(character);
                        }                        
                    }
                }
                               
            }
            catch (Exception ex)
            {
                // Any failure while listing drives is logged and keeps whatever entries were
                // already added.
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
        }
        
        
        /// <summary>
        /// Event called when Input Button is pressed
        /// </summary>
        public ICommand ClickCommand
        {
            get => new CommandBase(BtnClick);
        }

        /// <summary>
        /// Reads the address and port and mounts the selected drive
        /// </summary>
        /// <param name="obj"></param>
        private void BtnClick(object obj)
        {
            // The placeholder is the first combo entry; while it is selected no mount is
            // attempted.
            string Select = (string)Application.Current.Resources["Combo_Selectdrive"];
            if (Select.Equals(Connect.Drive))
                return;

            Connect.State = ConnectStates.STATE_CONNECTING;
            ushort port;

            port = 0;
            // Only port text that parses as a ushort, 0 to 65535, starts the mount: "8080" does,
            // "70000" or "abc" do not.
            bool IsNumeric = ushort.TryParse(Connect.Port, out port);
            if (IsNumeric)
            {
                // The mount runs off the UI thread, and its outcome is written to the shared
                // engine models from that task.
                System.Threading.Tasks.Task.Run(new System.Action(() =>
                {
                    MegaHelper.MegaState State = Common.Engine.StartAndMount(Connect.Drive, Connect.IP, port);
                    if (State == MegaHelper.MegaState.Success_Mount)
                    {
                        Connect.State = ConnectStates.STATE_CONNECTED;
                        Common.Engine.Completed.IsShowImage = true;
                        Common.Engine.Completed.Msg = Common.GetResString("Completed_Msg_Mount");
                        Common.Engine.MenuViewState = MenuViewStates.AllowAppManager;
                        Common.Engine.MainViewState = MainViewStates.Complete;                        
                    }
                    else
                    {
                        Connect.State = ConnectStates.STATE_CONNECT_FAIL;
                    }
                }));
            }
        }
    }
}
