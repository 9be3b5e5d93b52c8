using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using Box.Ctrl;
using Box.View;
using GartaNo;
using GartaNo.Util;

namespace Box
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        Mutex mutex;

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogUnhandled("CurrentDomain_UnhandledException", (Exception)e.ExceptionObject);
        }

        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogUnhandled("Current_DispatcherUnhandledException", e.Exception);
        }

        private static void LogUnhandled(string source, Exception exp)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(source);
            builder.AppendLine("===================================================");
            builder.AppendLine(exp.Message);
            builder.AppendLine("===================================================");
            builder.AppendLine(exp.StackTrace);
            CyraVan.Exception(builder.ToString());
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            try
            {
                Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                // Common is first touched here, on the UI thread: its status bar is a WPF control.
                string level = Common.Instance.RegConfig.LogLevel;
                Common.Instance.CyraVanInit = CyraVan.Init(Common.CompanyName, Common.Box, "", Common.Instance.LogPath,
                    string.IsNullOrEmpty(level) ? Common.Instance.CyraVanLevel : level, 7);
                CyraVan.Info("***** StartUp the program.*****");

                Common.Instance.bOsCurrentCultureKR = Thread.CurrentThread.CurrentCulture.Name == "ko-KR";
                Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("Resources\\StringDictionary.xaml", UriKind.Relative) });

                Common.Init(act => Dispatcher.Invoke(act));
                GartaNoCommon.Init(act => Dispatcher.Invoke(act));

                Common.Instance.SaveArgs(Environment.GetCommandLineArgs());
                ReadArgs();

                mutex = new Mutex(false, "ELDADEX BOX");
                if (!mutex.WaitOne(0, false))
                {
                    CyraVan.Info("The program is already running");
                    Common.Instance.Shutdown();
                    return;
                }

                new Thread(new InterprocListener().createListener) { IsBackground = true }.Start();

                new LoginWindow().Show();
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                Common.Instance.Shutdown();
            }
        }

        /// <summary>
        /// The arguments Box is started with: "CALNORO_SSO[:id]" and "CALNORO_TEMPORARYUSE[:id]"
        /// from the launcher and the updater, "ExternalExecuteBox:id" from the launcher's sign-in,
        /// "/data:base64" from the ezMaru agent, "/TaskAutoRun" from the scheduled task and "U"
        /// (before the updater's own argument) once the updater has updated Box.
        /// </summary>
        private static void ReadArgs()
        {
            Common box = Common.Instance;
            string value;
            box.SkipUpdate = box.Args.ContainsKey("U");
            if (box.Args.TryGetValue("CALNORO_SSO", out value))
            {
                box.bNCSSOLogin = true;
                box.LoginID = value;
            }
            if (box.Args.TryGetValue("CALNORO_TEMPORARYUSE", out value))
            {
                box.bCALNORO_TemporaryUse = true;
                box.LoginID = value;
            }
            if (box.Args.TryGetValue(Common.ExternalExecuteBox, out value) && !string.IsNullOrEmpty(value))
            {
                box.bCmdLine_SSOLogin = true;
                box.LoginID = value;
            }
            if (box.Args.TryGetValue("/data", out value))
            {
                box.EzmaruLogin = true;
                box.EzmaruArg = "/data:" + value;
            }
            if (box.UIThema.Autologin_LocalIP)
            {
                IPAddress ip = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                box.LocalIP = ip == null ? string.Empty : ip.ToString();
            }
            CyraVan.Info(string.Format("Args [{0}]", string.Join(" ", box.Args.Select(arg => arg.Key))));
        }
    }
}
