using System;
using System.Windows;
using GrpClient;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace BoxMini
{
    /// <summary>
    /// The hidden base window: it starts the engine and opens the next window of the start flow.
    /// It stays until the login closes it.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Common.BaseWindow = this;

            // The server chosen last time (Common.Init may have written it from Info.xml).
            cutie.RegDB reg = new cutie.RegDB(Registry.CurrentUser, Common.RegKey);
            if (Common.Instance.DeviceIP.IsEmpty())
            {
                Common.Instance.DeviceIP = reg.Get("DeviceIP");
                int.TryParse(Convert.ToString(reg["ServicePort"]), out Common.Instance.ServicePort);
            }
            reg.Close();

            BridgeWrapper.Init(AppDomain.CurrentDomain.BaseDirectory, false, Common.Instance.DeviceIP, (ushort)Common.Instance.ServicePort, Common.Instance.ReportControl.Report);

            UserInteraction();
        }

        /// <summary>
        /// Runs the start flow from the server choice on; the search, preparing storage and
        /// no-server windows call it again when they are done.
        /// </summary>
        public void UserInteraction()
        {
            if (!FindServer())
            {
                new SeekErrorWindow().Show();
                return;
            }

            if (!Common.Instance.DeviceIP.IsEmpty())
            {
                Common.GetGlobalSetup();
                if (Common.Instance.PreparingStorage)
                {
                    new PreparingStorageWindow().Show();
                    return;
                }

                Common.VerificationProductKey();
                Common.LiveUpdateDownloadFileInfo();
            }

            // With no server chosen the login window offers the device search.
            new LoginWindow().Show();
        }

        /// <summary>
        /// Keeps the saved server when it answers, else searches the network. With AutoServerFind
        /// on, the first server found is taken; otherwise the user chooses one. False when no
        /// server is found.
        /// </summary>
        private bool FindServer()
        {
            Common common = Common.Instance;
            if (!common.DeviceIP.IsEmpty() && common.ServicePort != 0)
            {
                dynamic result = JObject.Parse(BridgeWrapper.BoxApplianceTestConnection(common.DeviceIP, (uint)common.ServicePort));
                if (result.result == "true")
                {
                    common.DeviceName = (string)result.server_name;
                    return true;
                }
            }

            string json = BridgeWrapper.BoxApplianceFoundServers();
            dynamic found = StringExt.IsEmpty(json) ? null : JObject.Parse(json);
            if (found == null || found.servers.Count == 0)
            {
                return false;
            }

            common.DeviceIP = string.Empty;
            if (Common.RegReadValue(Common.RegKey, "AutoServerFind") == "TRUE")
            {
                common.DeviceIP = (string)found.servers[0].address;
                common.ServicePort = (int)found.servers[0].port;
                common.DeviceName = (string)found.servers[0].name;

                cutie.RegDB reg = new cutie.RegDB(Registry.CurrentUser, Common.RegKey, true);
                reg["DeviceIP"] = common.DeviceIP;
                reg["ServicePort"] = common.ServicePort;
                reg.Close();
            }
            return true;
        }
    }
}
