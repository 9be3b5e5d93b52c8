using FBUpdate.Model;
using GartaNo;
using GartaNo.Util;
using System;
using System.Windows;
using static FBUpdate.Controls.RegstrCtrl;

namespace FBUpdate
{
    /// <summary>
    /// FBUpdate.exe &lt;server&gt;[ &lt;arg&gt;] from Box (arg is handed back to Box as "U &lt;arg&gt;");
    /// without arguments it was started by the "BoxUpdate" task after a reboot and finishes that update.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // A scheduled task starts in System32; RegAsm is run on the relative BoxShellExtension.dll.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            CyraVan.Init("Eldadex", "FBUpdate", "", Environment.ExpandEnvironmentVariables("%PROGRAMDATA%") + "\\Eldadex\\Logs", "info", 7);
            GartaNoCommon.Init(act => Dispatcher.Invoke(act));

            Props props = Common.Instance.Props;
            if (e.Args.Length > 0)
            {
                props.ServerIP = e.Args[0];
                props.Arg = string.Join(" ", e.Args, 1, e.Args.Length - 1);
            }
            else
            {
                props.reUpdate = true;
                props.ServerIP = Common.RegCtrl.Reg_KeyReadValue(Reg_Type.HKCU_TYPE, props.RegKey_Box, "ServerIP");
            }
            if (Common.RegCtrl.Reg_KeyReadValue(Reg_Type.HKCU_TYPE, props.RegKey_Box, "UseSSL").ToUpper().Equals("TRUE"))
                props.HttpProtocol = "https://";
            CyraVan.Info(string.Format("FBUpdate start - server {0}{1} / reUpdate {2}", props.HttpProtocol, props.ServerIP, props.reUpdate));

            UpdateModel model = new UpdateModel();
            MainWindow window = new MainWindow();
            window.DataContext = model;
            window.Loaded += (s, a) => model.RunUpdate();
            window.Show();
        }
    }
}
