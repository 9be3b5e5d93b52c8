/*
 * Backs a settings dialog that edits the web server address and whether the client starts
 * automatically at sign-in. The constructor queries the Windows Task Scheduler for the current
 * startup state and keeps it in TempStartUpWindow as a baseline; StartUpWindow is the editable
 * copy bound to the dialog. OK, or Enter in the address box, checks the server on a background
 * thread and saves the address to RegConfig on success. It registers or removes the scheduled task
 * only when the checkbox differs from the baseline. When already logged in, OK just closes without
 * saving anything.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using System.Windows.Input;
using System.Diagnostics;
using System.IO;

using GartaNo.Util;
using Box.Model;
using InstallHelper.Model.SchTaskModel;

namespace Box.ViewModel
{
    public class Config_ViewModel : ModelBase
    {
        /// <summary>
        /// This value is captured once when the view model is built, so later changes to
        /// Common.Instance.bLoginState are not reflected here; OKWindow reads bLoginState directly
        /// instead.
        /// </summary>
        public Boolean UserLoginStatus { get; set; } = Common.Instance.bLoginState;
        private String _IP = string.Empty;

        //로고 이미지
        public String ProductLogo
        {
            get
            {
                return Common.TitleImage;
            }
        }

        public String IP
        {
            get
            {
                return _IP;
            }
            set
            {
                _IP = value;
                OnPropertyChanged("IP");
            }
        }


        public Boolean TempStartUpWindow{get;set;}

        private Boolean _StartUpWindow = false;
        public Boolean StartUpWindow
        {
            get
            {
                return _StartUpWindow;
            }
            set
            {
                _StartUpWindow = value;
                OnPropertyChanged("StartUpWindow");
            }
        }

        private Boolean _Loading = false;
        public Boolean Loading
        {
            get
            {
                return _Loading;
            }
            set
            {
                _Loading = value;
                OnPropertyChanged("Loading");
            }
        }



        public Config_ViewModel()
        {
            TempStartUpWindow=CheckStartUp();  //레지스터 정보 값
            StartUpWindow = TempStartUpWindow;  //다이얼로그 창 정보 값
            IP = Common.Instance.RegConfig.WebServerIP;
        }

      
        // Ok버튼 커맨드
        public ICommand OKBtn_Command
        {
            get
            {
                return new CommandBase(OKWindow);
            }
        }
        //취소버튼 커맨드
        public ICommand CancelBtn_Command
        {
            get
            {
                return new CommandBase(CloseWindow);
            }
        }

        public ICommand TextBoxKeyDown_Command
        {
            get
            {
                return new CommandBase(TextBoxKeyDown);
            }
        }

        private void TextBoxKeyDown(object obj)
        {
            //OK버튼 누른 것과 같음
            System.Windows.Controls.TextBox tb = obj as System.Windows.Controls.TextBox;
            // The box's text is copied into IP before calling OKWindow, so the check uses exactly
            // what was typed when the key fired, whenever the binding itself updates.
            IP = tb.Text.ToString();
            OKWindow(null);
        }

        private async void OKWindow(object obj)
        {
            // When not logged in, the address and startup settings are applied. When logged in,
            // the dialog closes with no changes saved and no DialogResult set.
            if (Common.Instance.bLoginState == false)
            {
                bool Connect = true;
                // Loading is raised on the UI thread before the background work and cleared after
                // it, so the view can show progress while the connection check blocks.
                this.Loading = true;
                await Task.Run(() =>
                {
                    string sIP, sPort;
                    // The address is split into host and port; a port part that is not numeric
                    // counts as a failed connection.
                    Common.Instance.InputIPParsing(Convert.ToString(this.IP), out sIP, out sPort);

                    int nPort;
                    // The && short-circuits, so CheckconnecttoServer is called only when the port
                    // part parses as an integer; otherwise Connect is false and the error message
                    // is shown.
                    Connect = Int32.TryParse(sPort, out nPort) && Common.Instance.CheckconnecttoServer(sIP, nPort);
                    if(!Connect)
                        Common.Instance.ShowMessageBox(Common.Instance.GetString("Error_ServerIp"), Common.Instance.InformationWindow, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    else
                        Common.Instance.RegConfig.WebServerIP = this.IP;

                    // The startup task is changed whether or not the connection succeeded, but
                    // only when the checkbox differs from the state read at construction.
                    if (this.TempStartUpWindow != this.StartUpWindow)
                        SetStartUp(this.StartUpWindow);
                });
                this.Loading = false;
                // After a failed check the dialog stays open, so the address can be corrected
                // after the error message.
                if (Connect)
                {
                    Common.Instance.InformationWindow.DialogResult = true;
                    Common.Instance.InformationWindow.Close();
                }
            }
            else
            {
                Common.Instance.InformationWindow.Close();
            }
        }
        

        private void CloseWindow(object obj)
        {
            // A false result tells the ShowDialog caller that the settings were cancelled.
            Common.Instance.InformationWindow.DialogResult = false;
            Common.Instance.InformationWindow.Close();
        }




        //시작프로그램 체크 함수
        public Boolean CheckStartUp()
        {
            try
            {
                String taskName = Application.Current.Resources["MainTitle"] as string;
                String exe = string.Format("{0}{1}", Common.Instance.StartUpPath, "Box.exe");
                exe = "\"" + exe + "\"";
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = "schtasks.exe";
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                processStartInfo.Arguments = "/query /TN " + taskName;
                processStartInfo.RedirectStandardOutput = true;

                using (Process process = Process.Start(processStartInfo))
                {
                    using (StreamReader reader = process.StandardOutput)
                    {
                        // The method returns true only when the query's standard output contains
                        // the MainTitle text, so a missing task or any failure to run the query
                        // yields false.
                        string result = reader.ReadToEnd();
                        if (result.Contains(taskName))
                            return true;
                        else
                            return false;
                    }
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
          }


     
        //시작프로그램 설정 함수
        public void SetStartUp(Boolean bRegister)
        {
           
            // The work runs on its own task and is not awaited, so OKWindow may close the dialog
            // before the task has been registered or removed; errors are only logged.
            Task.Run(() =>
            {
                try
                {
                    string exe = string.Format("{0}{1}", Common.Instance.StartUpPath, "Box.exe");
                    String Title = Application.Current.Resources["MainTitle"] as string;
                    SchTaskApi tapi = new SchTaskApi();

                    if (bRegister)
                    {
                        string Path = string.Empty;
                        CyraVan.Info(String.Format("작업 스케줄러 등록 : {0} 등록", Title));
                        // Registers the task from the given XML template so the client starts at
                        // sign-in, with the argument that lets the SSO login wait for its agent.
                        tapi.RegisterTask(Title, exe, "/TaskAutoRun", "StartUp_schtasks.xml", 25);
                    }
                    else
                    {
                        CyraVan.Info(String.Format("작업 스케줄러 등록 취소 : {0} 삭제", Title));
                        tapi.UnRegisterTask(Title);
                    }
                }
                catch (Exception e)
                {
                    CyraVan.Exception(e.ToString());
                }
            });
        }
    }
}
