/*
 * Starts the WPF app: it routes Common's deferred actions onto the UI dispatcher, settles the log
 * level from the registry, initializes logging, merges a string dictionary chosen by UI culture
 * and loads the cloud server XML. A named mutex then tells whether another copy is running. A
 * second copy exits if it was launched silently with "/S" or the user declines. Otherwise it kills
 * the other copy and goes on. It then starts an HTTP server on port 8282 on a background thread,
 * unless Common already holds one.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using GartaNo.Util;

using SimpleHttpServer;
using BoxMini.ViewModel;

namespace BoxMini
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        Mutex mutex = null;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Each action Common hands over is queued with BeginInvoke, so it runs later on the UI
            // thread rather than on the calling thread.
            Common.Init(act =>
            {
                this.Dispatcher.BeginInvoke(act);
            });

            // With %PROGRAMDATA% set to C:\ProgramData this gives C:\ProgramData\Eldadex\Logs.
            string timeStr = Environment.ExpandEnvironmentVariables("%PROGRAMDATA%") + "\\Eldadex\\Logs";
            bool silent_execute = false;

            // 레지스트리 키 읽어서 로그 레벨 가져옴
            string regLogLevel = Common.RegReadValue("Software\\EldaDex\\FilingBox Team", "log_level");
            // The level has to be settled here, before CyraVan.Init below receives it.
            if (regLogLevel == "")
            {
                // 값이 없으면 레지스트리에 현재 로그 레벨을 입력해줌
                Common.RegSetValue("Software\\EldaDex\\FilingBox Team", "log_level", Common.Instance.CyraVanLevel);
            }
            else
            {
                // 값이 있으면 Common.Instance.CyraVanLevel에 할당해줌
                Common.Instance.CyraVanLevel = regLogLevel;
            }
            // 로그 초기화
            CyraVan.Init("Eldadex", "FilingBox Team", "", timeStr, Common.Instance.CyraVanLevel, 7);

            // This same name is used system-wide as the mutex name, so every copy of the app
            // checks against one shared mutex.
            string multiAppGuid = "ELDADEX FilingBox Team SETUP";
            Application.Current.Resources["MainTitle"] = "FilingBox Team";
            Application.Current.Resources["TitleBarLabel"] = (Application.Current.Resources["MainTitle"] as string);

            System.Windows.ResourceDictionary langDic = new System.Windows.ResourceDictionary();
            string curCulture = Thread.CurrentThread.CurrentUICulture.ToString();
            // Only "ko-KR" selects the Korean dictionary. Any other culture, such as "ja-JP", gets
            // the English one, like "en-US".
            switch (curCulture)
            {
                case "ko-KR":
                    langDic.Source = new Uri("Resources\\StringResources.xaml", UriKind.Relative);
                    Common.Instance.Language = (int)Common.ELng.KOREAN;
                    break;
                case "en-US":
                    langDic.Source = new Uri("Resources\\StringResources.en-US.xaml", UriKind.Relative);
                    Common.Instance.Language = (int)Common.ELng.ENGLISH;
                    break;
                default:
                    langDic.Source = new Uri("Resources\\StringResources.en-US.xaml", UriKind.Relative);
                    Common.Instance.Language = (int)Common.ELng.ENGLISH;
                    break;
            }
            Resources.MergedDictionaries.Add(langDic);

            Common.Instance.CloudServerManager.LoadXml();

            #region "지속 개발해야할 필요 없는 기능"
            if (e.Args.Length > 0)
            {
                String arg1 = e.Args[0];       // 혹시 모르니 보류..
                CyraVan.Debug(string.Format("#### 명령 인수 : {0}", arg1));
                Console.WriteLine(string.Format("#### 명령 인수 : {0}", arg1));

                // Equals here is ordinal and case-sensitive, so "/s" does not count as a silent
                // launch.
                if (arg1.Equals("/S"))
                {
                    silent_execute = true;
                }
            }
            #endregion

            bool createdNew = false;
            try
            {
                // createdNew comes back false when another process already has a mutex of this
                // name open.
                mutex = new Mutex(true, multiAppGuid, out createdNew);
            }
            catch (Exception ea)
            {
                // Shutdown only queues the exit, so execution continues. createdNew is still
                // false, so the code below handles this copy as an already-running duplicate.
                CyraVan.Exception(ea.ToString());
                CyraVan.Info("Exit the program.");

                Application.Current.Shutdown();
            }

            base.OnStartup(e);

            if (createdNew)
            {
                // Ownership is released right away, but the Mutex stays referenced in the field,
                // so its handle stays open. A later copy therefore still sees createdNew as false.
                mutex.ReleaseMutex();
            }
            else
            {
                CyraVan.Info("The program is already running.");
                CyraVan.Info("Exit the program.");
                // A silent launch writes the log lines and exits with no prompt.
                if (!silent_execute)
                {
                    // 박스 싱크 프로그램이 이미 실행중입니다.<br/>다른 박스 싱크를 종료할까요?
                    if (Common.Instance.ShowMessageBox(null, "", Common.GetString("ProgramAlreadyRunning"), MessageViewModel.ButtonType.TYPE_OKCANCEL))
                    {
                        // After the other copy is killed, this one goes on and starts the web
                        // server below.
                        Common.Instance.KillBoxMini();
                    }
                    else
                    {
                        // Ends here: a queued Shutdown would still let StartupUri open MainWindow and its start flow.
                        Environment.Exit(0);
                        return;
                    }
                }
                else
                {
                    Environment.Exit(0);
                    return;
                }
            }

            // 웹서버 시작: the first copy, or this one once the other copy is killed.
            if (Common.Instance.webthread == null)
            {
                // The port is fixed. If it is already taken, nothing here checks it before the
                // server starts listening.
                const int port = 8282;

                // Common.GET is handed to the server as its GET request handler.
                var server = new HttpServer(port, Common.GET);
                Common.Instance.webthread = new Thread(new ThreadStart(server.Listen));
                // The apartment state has to be set before Start, because it cannot be changed
                // once the thread is running.
                Common.Instance.webthread.SetApartmentState(ApartmentState.STA);

                // A background thread, so the process ends with the application.
                Common.Instance.webthread.IsBackground = true;
                Common.Instance.webthread.Start();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The shutdown is logged before base.OnExit runs the rest of the exit handling.
            CyraVan.Info("Application Shutdown");
            base.OnExit(e);
        }

        /// <summary>
        /// Returns false when any active TCP connection's local port or any TCP listener's port
        /// equals tcpPort. For example, 8282 gives false while the server above is listening. It
        /// only inspects and never binds the port.
        /// </summary>
        public static bool IsTcpPortAvailable(int tcpPort)
        {
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();

            foreach (TcpConnectionInformation tcpInformation in properties.GetActiveTcpConnections())
            {
                if (tcpInformation.LocalEndPoint.Port == tcpPort)
                    return false;
            }

            foreach (IPEndPoint endPoint in properties.GetActiveTcpListeners())
            {
                if (endPoint.Port == tcpPort)
                    return false;
            }
            return true;
        }
    }
}
