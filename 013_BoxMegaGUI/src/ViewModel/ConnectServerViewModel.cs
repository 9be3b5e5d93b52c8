/*
 * Collects a drive letter, a server address and a port for reaching the MEGA server, then moves
 * the main view to the login screen. The constructor fills the drive list with letters that are
 * not in use. The click handler validates the three inputs, probes the server with a short TCP
 * connection, stores the values in Common.Engine.Connect, and installs the client service if it is
 * missing. Address and port start from the engine's cached values.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using GartaNo.Util;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    public class ConnectServerViewModel : ModelBase
    {
        private string _SelectedLetter;
        public string LogoImage { get => Common.LogoImage; }
        public string SelectedLetter
        {
            get => _SelectedLetter;
            set
            {
                _SelectedLetter = value;
                OnPropertyChanged("SelectedLetter");
            }
        }

        private ObservableCollection<string> letter = new ObservableCollection<string>();
        public ObservableCollection<string> Letter { get => letter; set { letter = value; OnPropertyChanged("Letter"); } }

        /// <summary>
        /// These initializers read the cached values once, when the view model is created.
        /// </summary>
        private string _ServerIP = Common.Engine.GetCachedServerIP();
        public string ServerIP { get => _ServerIP; set { _ServerIP = value; OnPropertyChanged("ServerIP"); } }

        private string _ServerPort = Common.Engine.GetCachedServerPort();
        public string ServerPort { get => _ServerPort; set { _ServerPort = value; OnPropertyChanged("ServerPort"); } }

        public ConnectServerViewModel()
        {
            GetUsedDrive();
        }

        public ICommand ClickCommand
        {
            get
            {
                return new CommandBase(BtnClick);
            }
        }

        private void BtnClick(object obj)
        {
            // The first list entry, "Select drive:", has 13 characters, so choosing it fails this
            // check just as choosing nothing does, and the prompt is shown.
            var lenVaild = SelectedLetter == null || SelectedLetter.Length > 4;
            var empIp = string.IsNullOrEmpty(ServerIP);
            var empPort = string.IsNullOrEmpty(ServerPort);

            if (lenVaild)
            {
                MessageBox.Show("Please enter the drive letter.");
                return;
            }
            if (empIp)
            {
                MessageBox.Show("Please enter the server address.");
                return;
            }
            if (empPort)
            {
                MessageBox.Show("Please enter the server port.");
                return;
            }

            try
            {
                // int.Parse throws on a non-numeric port; the catch below then reports a
                // connection failure.
                var is_connet_chk = CheckConnetedServer(ServerIP, int.Parse(ServerPort)); // if not sever no connect
                if (is_connet_chk)
                {
                    // Settings are stored only after the server answered, and before the install
                    // step, which reads the drive and IP back from them.
                    Common.Engine.Connect.Drive = SelectedLetter;
                    Common.Engine.Connect.IP = ServerIP;
                    Common.Engine.Connect.Port = ServerPort;

                    // 클라이언트 서비스 설치여부 확인후 설치
                    var isInstalled = Common.Engine.IsInstallService();
                    if (!isInstalled)
                    {
                        ushort tServerPort = 0;
                        // tServerPort stays 0 when the text is outside the ushort range, for
                        // example "70000", which int.Parse accepted above.
                        var ret = ushort.TryParse(ServerPort, out tServerPort);
                        var ret2 = Common.Engine.RunInstallService(Common.Engine.Connect.Drive, Common.Engine.Connect.IP, tServerPort);
                        if (ret2 == true)
                        {
                            Common.Engine.MainViewState = MainViewStates.Login;
                        }
                        else
                        {
                            MessageBox.Show("Failed to install MEGA service");
                        }
                    }
                    else
                    {
                        // 서비스 설치되어 있으면 login page 로 이동
                        Common.Engine.MainViewState = MainViewStates.Login;
                    }
                }
                else MessageBox.Show("Failed to connect to MEGA");
            }
            catch(Exception ex)
            {
                MessageBox.Show("Failed to connect to MEGA");
                CyraVan.Exception(ex.ToString());
            }
            
        }

        private void GetUsedDrive()
        {
            try
            {
                var data = System.IO.Directory.GetLogicalDrives();
                // Letters are built as 65 + i, so index 2 is 'C': A and B are never offered, and
                // the loop ends at Z with i = 25.
                var intStartSearch = 2;   // starting search from "C:\"
                Letter.Add("Select drive:");

                for (int i = intStartSearch; i < 26; i++)
                {
                    // Cast i from int to char
                    var chrDriveName = string.Format("{0}", (char)(65 + i)).Substring(0, 1);
                    bool isFree = false;

                    // isFree becomes true when a logical drive starts with this letter, and only
                    // letters left false are added; with C:\ and D:\ present the list reads
                    // "Select drive:", E, F … Z.
                    foreach (string drive in data)
                    {
                        // Create an object for each item in the Environment.GetLogicalDrives Method, format -> {d:/} 
                        var strDriveText = drive.Substring(0, 1); // Take first letter of following substring 'chrDriveName'
                        if (chrDriveName.ToUpper().Equals(strDriveText.ToUpper()))
                        {
                            isFree = true;
                            break;
                        }
                    }

                    if (isFree == false)
                    {
                        var str = string.Format("{0}", (char)(65 + i));
                        if (!string.IsNullOrEmpty(str))
                        {
                            Letter.Add(str);
                        }
                    }
                        
                }
            }
            catch(Exception ex)
            {
                // Entries added before a failure stay in the list.
                MessageBox.Show(Application.Current.MainWindow, ex.ToString());
            }
        }

        private bool CheckConnetedServer(string serverip, int serverport)
        {
            bool bContected = false;
            TcpClient tcpc = new TcpClient();


            try
            {
                tcpc = new TcpClient();
                // Waits at most 1000 ms, then reads the outcome from tcpc.Connected; the client is
                // closed afterwards whether or not it connected.
                var result = tcpc.BeginConnect(serverip, serverport, null, null);
                var success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(1000));

                if (tcpc.Connected)
                {
                    bContected = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the probe is logged and the method returns false.
                CyraVan.Exception(ex.ToString());
            }

            tcpc.Close();

            return bContected;
        }
    }
}
