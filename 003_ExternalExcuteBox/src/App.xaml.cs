/*
 * Sets up the WPF application at startup: hooks both unhandled-exception events, reads the log
 * level from the current user's RegKey_Box key (writing the default "info" back when the value is
 * empty), starts CyraVan, merges a culture-specific string dictionary and fills Common.Instance
 * with the server address and scheme. A system-wide named mutex then lets only the first process
 * go on to load Info.xml through Common.GetInfoXml, note the "/L" argument and call
 * base.OnStartup, while any later process shuts down. Both exception handlers build a report of
 * heading, message and stack trace between separator lines and pass it to CyraVan.Exception.
 */
using Microsoft.Win32;
using System;
using System.Text;
using System.Threading;
using System.Windows;
using GartaNo.Util;

namespace ExternalExcuteBox
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a field so the mutex taken in OnStartup stays referenced while the application
        /// runs.
        /// </summary>
        Mutex mutex;

        /// <summary>
        /// Runs for exceptions not caught on any thread; ExceptionObject is cast to Exception, and
        /// the report is headed with this handler's name.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exp = (Exception)e.ExceptionObject;
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("CurrentDomain_UnhandledException");
            builder.AppendLine("===================================================");
            builder.AppendLine(exp.Message);
            builder.AppendLine("===================================================");
            builder.AppendLine(exp.StackTrace);

            CyraVan.Exception(builder.ToString());
        }

        /// <summary>
        /// Runs for exceptions left unhandled on the UI dispatcher; e.Handled is not set here, so
        /// WPF's default handling still follows the report.
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Exception exp = e.Exception;
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("Current_DispatcherUnhandledException");
            builder.AppendLine("===================================================");
            builder.AppendLine(exp.Message);
            builder.AppendLine("===================================================");
            builder.AppendLine(exp.StackTrace);

            CyraVan.Exception(builder.ToString());
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // Both handlers are attached first so exceptions escaping later UI or thread code
                // reach them; exceptions thrown inside this try go to the catch at the end of this
                // method instead.
                Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                // Opened only to test whether the key exists; the read and write below open the
                // key again on their own.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(Common.Instance.RegKey_Box, true);

                string log_path = System.Environment.ExpandEnvironmentVariables("%PROGRAMDATA%") + "\\Eldadex\\Logs";
                string log_level = "info";

                // When the key is missing, "info" is used and nothing is written, so the key is
                // not created here.
                if (key != null)
                {
                    // An empty result means either a missing value or a failed read, and both
                    // write "info" back; a stored "debug" would become log_level.
                    string getvalue = Common.Instance.Reg_KeyReadValue(Common.Reg_Type.HKCU_TYPE, Common.Instance.RegKey_Box, "log_level");
                    if (getvalue == string.Empty)
                         Common.Instance.Reg_KeySetValue(Common.Instance.RegKey_Box, "log_level", log_level);
                    else
                        log_level = getvalue;
                }

                // Logging is set up before anything else logs; calls to CyraVan above this point run
                // before Init.
                CyraVan.Init("Eldadex", Common.ExternalExecuteBox, "", log_path, log_level, 7);

                CyraVan.Trace2();
                CyraVan.Info("***** StartUp the program.*****");

                ResourceDictionary dictionary = new ResourceDictionary();
                // The culture name is matched exactly, so only en-US gets the English dictionary;
                // ko-KR, en-GB or any other culture falls back to the base one.
                switch (System.Threading.Thread.CurrentThread.CurrentCulture.ToString())
                {
                    case "ko-KR":
                        dictionary.Source = new Uri("Resources\\StringDictionary.xaml", UriKind.Relative);
                        break;

                    case "en-US":
                        dictionary.Source = new Uri("Resources\\StringDictionary.en-US.xaml", UriKind.Relative);
                        break;

                    default:
                        dictionary.Source = new Uri("Resources\\StringDictionary.xaml", UriKind.Relative);
                        break;
                }
                // Merged into application resources, so all windows see these keys; GetInfoXml
                // later sets MainTitle directly on Resources, which takes precedence over merged
                // dictionaries.
                Application.Current.Resources.MergedDictionaries.Add(dictionary);

                //-------- 공통 정보 추가
                Common.Instance.ServerIP = Common.Instance.Reg_KeyReadValue(Common.Reg_Type.HKCU_TYPE, Common.Instance.RegKey_Box, "serverIP");
                // ToUpper makes the test case-insensitive, so "true" or "True" selects https,
                // while a missing value reads as empty and selects http.
                if (Common.Instance.Reg_KeyReadValue(Common.Reg_Type.HKCU_TYPE, Common.Instance.RegKey_Box, "UseSSL").ToUpper().Equals("TRUE"))
                {
                    Common.Instance.HTTP_Type = "https://";
                    Common.Instance.UseSSL = true;
                }
                else
                {
                    Common.Instance.HTTP_Type = "http://";
                    Common.Instance.UseSSL = false;
                }
                CyraVan.Info(string.Format("Init server - {0} / http - {1}", Common.Instance.ServerIP, Common.Instance.HTTP_Type));
                
                //---------- Mutex 생성 : 단일 프로세스로 실행되기 위해서
                string mutstr = "ELDADEX EXTERNALEXECUTEBOX SETUP";
                try
                {
                    // initiallyOwned is false, so creating the mutex takes no ownership; the
                    // zero-timeout WaitOne decides which process continues.
                    mutex = new System.Threading.Mutex(false, mutstr);
                }
                catch (Exception ef)
                {
                    CyraVan.Exception(ef.ToString());
                    CyraVan.Info("Exit the program");
                    Application.Current.Shutdown();
                }
                //mutex 상태 체크                
                if (mutex.WaitOne(0, false))
                {
                    // Reached only when the wait got the mutex at once; a second process fails the
                    // wait without blocking and takes the else branch.
                    Common.Instance.GetInfoXml();

                    // Only the first argument is examined, and "/L" must match exactly, so "/l"
                    // leaves Check_PassNICSLogin false.
                    if (e.Args.Length > 0)
                    {
                        string arg = e.Args[0];
                        CyraVan.Info(string.Format("#### Arg : [{0}]", arg));

                        if (arg.Equals("/L"))
                        {
                            Common.Instance.Check_PassNICSLogin = true;
                        }
                    }
                    // base.OnStartup runs only on this path, so the Startup event fires only in
                    // the process holding the mutex.
                    base.OnStartup(e);
                }
                else
                {
                    CyraVan.Info("The program is already running");
                    CyraVan.Info("Exit the program");
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ef)
            {
                // A startup failure is only reported here; the method returns normally and every
                // step after the failing one is skipped.
                CyraVan.Exception(ef.ToString());
            }
    
        }

        /// <summary>
        /// Reports only the message text, without the heading or stack trace that
        /// Current_DispatcherUnhandledException adds.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            CyraVan.Exception(e.Exception.Message.ToString());
        }
    }
}
