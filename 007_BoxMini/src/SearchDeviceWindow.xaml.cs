/*
 * Lets the user pick the server the client connects to and records that choice. The servers come
 * from a background search and from the saved cloud server list. Loading the window restores the
 * auto-find checkbox from the registry and starts a search on a worker thread. The bSearching flag
 * makes the refresh handler ignore clicks until the first search's UI-thread callback clears it.
 * Devices is the ItemsSource of DeviceList, so code that changes it calls RefreshListView
 * afterwards. Adding or deleting a row rewrites the saved list through SaveXML, and confirming
 * copies the selected row into Common.Instance and the registry before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using cutie;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BoxMini.View;
using BoxMini.ViewModel;
using BoxMini.Model;
using GrpClient;

namespace BoxMini
{
    public partial class SearchDeviceWindow : Window
    {
        /// <summary>
        /// One row of the device list. Name starts as the localized default, and Type starts as
        /// LocalSever (0), so a row is CloudServer only where code sets it.
        /// </summary>
        public class DeviceInfo
        {
            public enum ServerType
            {
                LocalSever = 0,
                CloudServer = 1,
            }
            public string Address { get; set; }
            public string Name { get; set; } = Common.GetString("MiniCloudServer");
            public int Port { get; set; }
            public ServerType Type { get; set; }

            /// <summary>
            /// Visible for the row whose address and port both equal the current connection in
            /// Common.Instance, and for any CloudServer row. Hidden otherwise, which keeps the
            /// column's space in the layout.
            /// </summary>
            public Visibility StatusImage_Visibility
            {
                get
                {
                    if (Address.Equals(Common.Instance.DeviceIP))
                    {
                        if (Port.Equals(Common.Instance.ServicePort))
                            return Visibility.Visible;
                    }
                    if(Type == ServerType.CloudServer)
                        return Visibility.Visible;
                    return Visibility.Hidden;
                }
            }
            public string StatusImage
            {
                get
                {
                    if (Address.Equals(Common.Instance.DeviceIP))
                    {
                        if (Port.Equals(Common.Instance.ServicePort))
                            return @"Resources\Image\icon-use.png";
                    }
                    if (Type == ServerType.CloudServer)
                        return @"Resources\Image\icon-remove.png";
                    return string.Empty;
                }

            }

            /// <summary>
            /// Returns the instance itself, giving bindings a path to the whole row;
            /// DeleteUser_Click expects the clicked Image's Tag to hold such a DeviceInfo.
            /// </summary>
            public DeviceInfo Item { get { return this; } }
        }

        /// <summary>
        /// A plain List raises no change notifications, so the list view only shows edits after
        /// RefreshListView.
        /// </summary>
        public List<DeviceInfo> Devices = new List<DeviceInfo>();

        /// <summary>
        /// Set before a search starts and cleared only at the end of the UI-thread callback in
        /// SearchDevices; it is read and written on the UI thread.
        /// </summary>
        bool bSearching = false;
        public SearchDeviceWindow()
        {            
            InitializeComponent();
            // Lets the window be dragged by its custom title bar.
            titleBar.MouseLeftButtonDown += (o, e) => DragMove(); 
            DeviceList.ItemsSource = Devices;

            //D 클라우드 서버 관련
            AddServerInfoCtrl.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Keeps the checkbox and the stored AutoServerFind value in step; the value is stored as
        /// the text TRUE, which OnLoad reads back.
        /// </summary>
        private void onAutoServerChecked(object sender, RoutedEventArgs e)
        {
            checkAutoServerConnect.IsChecked = true;
            RegDB db = new RegDB(Registry.CurrentUser, "Software\\EldaDex\\FilingBox Team", true);
            db["AutoServerFind"] = "TRUE";
        }
        /// <summary>
        /// Stores FALSE, which OnLoad treats the same as a missing value.
        /// </summary>
        private void onAutoServerUnchecked(object sender, RoutedEventArgs e)
        {
            checkAutoServerConnect.IsChecked = false;
            RegDB db = new RegDB(Registry.CurrentUser, "Software\\EldaDex\\FilingBox Team", true);
            db["AutoServerFind"] = "FALSE";
        }
        private void SearchDevices()
        {
            // Gathered into a separate list on a worker thread; the bound list is cleared and
            // refilled on the UI thread once the worker finishes, and the view refreshed then.
            // Found servers are gathered first and saved servers second, so when both share an
            // address the found entry wins and stays LocalSever.
            new System.Threading.Thread(()=> {
                // Rows collected here stay private to the worker until they are handed to the UI
                // thread, so this thread does not touch Devices.
                List<DeviceInfo> found = new List<DeviceInfo>();
                //////////////////////////////////////////////////////////////////////
                //E Local 서버
                string json = BridgeWrapper.BoxApplianceFoundServers();
                // An empty reply means nothing was found, and the local section adds no rows.
                if (!StringExt.IsEmpty(json))
                {
                    dynamic servers = JObject.Parse(json);
                    for (int i=0; i<(int)servers["servers"].Count; ++i)
                    {
                        bool bDuplicated = false;
                        foreach(var device in found)
                        {
                            if (device.Address.Equals((string)servers["servers"][i]["address"]))
                            {
                                bDuplicated = true;
                                break;
                            }
                        }
                        if(!bDuplicated)
                        {
                            DeviceInfo device = new DeviceInfo();
                            device.Address = servers["servers"][i]["address"];
                            device.Port = servers["servers"][i]["port"];
                            // A server that reports an empty name gets the localized default name.
                            device.Name = string.IsNullOrEmpty(servers["servers"][i]["name"].ToString()) ? Common.GetString("MiniCloudServer") : servers["servers"][i]["name"];
                            found.Add(device);
                        }
                    }
                }

                //////////////////////////////////////////////////////////////////////
                //D 클라우드 서버
                Common.Instance.CloudServerManager.LoadXml();
                // The saved list is reloaded just before this read, so entries saved earlier in
                // this window are included.
                var server_list = Common.Instance.CloudServerManager.GetServerList();
                if(server_list != null)
                {
                    foreach(var server in server_list)
                    {
                        DeviceInfo device = new DeviceInfo();
                        device.Address = server.Address;
                        device.Port = server.Port;
                        // Saved rows are marked CloudServer, which is what SaveXML writes back and
                        // what gives them the remove icon.
                        device.Type = DeviceInfo.ServerType.CloudServer;

                        bool bDuplicated = false;
                        foreach (var d in found)
                        {
                            if (d.Address.Equals(device.Address))
                            {
                                bDuplicated = true;
                                break;
                            }
                        }

                        if(!bDuplicated)
                        {
                            // Each saved server not already found is probed one at a time on this
                            // worker thread, so slow servers lengthen the search. The name is
                            // taken from the probe only when result is the string true.
                            dynamic check_json = JObject.Parse(BridgeWrapper.BoxApplianceTestConnection(device.Address, (uint)device.Port));
                            string server_name = string.Empty;
                            if (check_json["result"] == "true")
                            {
                                server_name = check_json["server_name"];
                            }
                            // A blank or missing name falls back to the localized default.
                            device.Name = string.IsNullOrWhiteSpace(server_name) ? Common.GetString("MiniCloudServer") : server_name;
                            found.Add(device);
                        }
                    }
                }

                // Replaces the whole list at once and hides the spinner, and only then clears
                // bSearching, so refresh clicks during the search are ignored.
                Common.RunUI(() => {
                    Devices.Clear();
                    Devices.AddRange(found);
                    LoadingControl.Visibility = Visibility.Collapsed;
                    RefreshListView();
                    bSearching = false;
                });
            }).Start();            
        }

        /// <summary>
        /// Fetches the addresses from BoxApplianceGetLocalAddresses on a worker thread and shows
        /// them as one line. Every entry but the last gets a trailing comma and space, so A and B
        /// become "A, B". An empty reply leaves the label as it was.
        /// </summary>
        public void GetLocalAddress()
        {
            new System.Threading.Thread(() =>
            {
                string json = BridgeWrapper.BoxApplianceGetLocalAddresses();
                string temp = "";
                if (!StringExt.IsEmpty(json))
                {
                    dynamic addresses = JObject.Parse(json);
                    for (int i = 0; i < (int)addresses["addresses"].Count; ++i)
                    {
                        if (i == (int)addresses["addresses"].Count-1)
                        {
                            temp += addresses["addresses"][i]["address"];
                        }
                        else
                        {
                            temp += string.Format("{0}, ", addresses["addresses"][i]["address"]);
                        }
                    }

                    // The label is updated only on the UI thread, and only when the reply was not
                    // empty.
                    Common.RunUI(() =>
                    {
                        Console.WriteLine($"###### {temp}");
                        LocalIP_Label.Text = temp;
                        LocalIP_Label.Visibility = Visibility.Visible;
                    });
                }
            }).Start();
        }

        /// <summary>
        /// Goes through Common.RunUI so it can be called from either thread; it makes the default
        /// view re-read Devices.
        /// </summary>
        private void RefreshListView()
        {
            Common.RunUI(() => { CollectionViewSource.GetDefaultView(DeviceList.ItemsSource).Refresh(); });
        }

        /// <summary>
        /// Ignores clicks while a search is running. The flag is set before the spinner is shown
        /// and the worker started.
        /// </summary>
        private void OnRefresh(object sender, MouseButtonEventArgs e)
        {
            if (bSearching)
                return;
            bSearching = true;
            Common.RunUI(() => { LoadingControl.Visibility = Visibility.Visible; } );           
            SearchDevices();
        }

        /// <summary>
        /// With no selection, shows a prompt and keeps the window open. Otherwise copies the
        /// selected row into Common.Instance, stores its address and port in the registry, and
        /// mirrors them into SelectServer before closing.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            int n = DeviceList.SelectedIndex;
            if(n == -1)
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("SelectDevice"), MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            Common.Instance.DeviceIP = Devices[n].Address;
            Common.Instance.ServicePort = Devices[n].Port;
            // The name is kept only in memory; the registry gets just the address and port.
            Common.Instance.DeviceName = Devices[n].Name;

            RegDB DBControl = new RegDB(Registry.CurrentUser, "Software\\EldaDex\\FilingBox Team", true);

            DBControl["DeviceIP"] = Common.Instance.DeviceIP;
            DBControl["ServicePort"] = Common.Instance.ServicePort;

            DBControl.Close();

            Common.Instance.CloudServerManager.SelectServer.Address = Common.Instance.DeviceIP;
            Common.Instance.CloudServerManager.SelectServer.Port = Common.Instance.ServicePort;

            Close();

        }

        private void OnMinimize(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void OnTitlebarClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Hides the local address label and grid and restores the checkbox from the registry. It
        /// then starts the first search with bSearching already set.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            LocalIP_Label.Visibility = Visibility.Collapsed;
            LocalIPGrid.Visibility = Visibility.Collapsed;

            RegDB DBControl = new RegDB(Registry.CurrentUser, "Software\\EldaDex\\FilingBox Team", true);
            string s_auto = DBControl.Get("AutoServerFind");
            // Only a missing value or exactly FALSE unchecks the box; any other stored text counts
            // as checked.
            if (s_auto == null || s_auto == "FALSE")
            {
                checkAutoServerConnect.IsChecked = false;
            }
            else
            {
                checkAutoServerConnect.IsChecked = true;
            }

            bSearching = true;
            SearchDevices();
        }

        /// <summary>
        /// When LoginFlag is set at close, BaseWindow.UserInteraction is called and the flag is
        /// reset.
        /// </summary>
        private void OnClose(object sender, EventArgs e)
        {
            if (Common.Instance.LoginFlag)
            {
                Common.BaseWindow.UserInteraction();
                Common.Instance.LoginFlag = false;
            }
        }

        /// <summary>
        /// Hides this window while the input dialog is open and shows it again on both the normal
        /// and the exception path.
        /// </summary>
        private void ADDServerIP_BTNClick(object sender, RoutedEventArgs e)
        {
            ServerInfoInputWindow window = new ServerInfoInputWindow();
            window.Owner = this;
            this.Visibility = Visibility.Hidden;
            try
            {
                if (window.ShowDialog() == true)
                {
                    bool bDuplicated = false;
                    string ip = window.Input_IP;
                    string port = window.Input_Port;
                    // An address already in the list, matched by address alone, is only marked
                    // CloudServer. Its listed port stays as it was, and this path does not call
                    // SaveXML.
                    for (int i = 0; i < Devices.Count; i++)
                    {
                        if (Devices[i].Address.Equals(ip))
                        {
                            bDuplicated = true;
                            Devices[i].Type = DeviceInfo.ServerType.CloudServer;
                            break;
                        }
                    }
                    if (!bDuplicated)
                    {
                        DeviceInfo device = new DeviceInfo();
                        device.Address = ip;
                        // Int32.Parse throws on a non-numeric port, which lands in the catch
                        // below.
                        device.Port = Int32.Parse(port);

                        // Probes the new server synchronously on the UI thread before adding it.
                        // The name is taken from the probe only when result is true.
                        dynamic json = JObject.Parse(BridgeWrapper.BoxApplianceTestConnection(device.Address, (uint)device.Port));
                        string server_name = string.Empty;
                        if (json["result"] == "true")
                        {
                            server_name = json["server_name"];
                        }
                        device.Name = string.IsNullOrWhiteSpace(server_name) ? Common.GetString("MiniCloudServer") : server_name;
                        device.Type = DeviceInfo.ServerType.CloudServer;
                        Devices.Add(device);

                        SaveXML();
                    }
                    RefreshListView();
                }
                this.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
                window.Close();
                this.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Removes the clicked row. If that row is the current connection, the user must confirm
        /// first, and DeviceIP and ServicePort are then cleared in memory and in the registry.
        /// </summary>
        private void DeleteUser_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DeviceInfo info = (DeviceInfo)((Image)sender).Tag;

                if (info.Address.Equals(Common.Instance.DeviceIP))
                {
                    if (info.Port.Equals(Common.Instance.ServicePort))
                    {
                        string msg = string.Empty;
                        if (string.IsNullOrEmpty(info.Name))
                        {
                            msg = string.Format("[{0}]", info.Address);
                        }
                        else
                        {
                            msg = string.Format("[{0}] ([{1}])", info.Address, info.Name);
                        }
                        // Cancelling leaves the list and the stored connection untouched.
                        if (!Common.Instance.ShowMessageBox(this, Common.GetString("ForgetDevice"), string.Format(Common.GetString("Msg_DeleteDevice"), msg), MessageViewModel.ButtonType.TYPE_FORGETCANCEL))
                        {
                            return;
                        }
                        Common.Instance.DeviceIP = string.Empty;
                        Common.Instance.Reg_DeleteValue(Common.Reg_Type.HKCU_TYPE, "Software\\EldaDex\\FilingBox Team", "DeviceIP");
                        Common.Instance.ServicePort = 0;
                        Common.Instance.Reg_DeleteValue(Common.Reg_Type.HKCU_TYPE, "Software\\EldaDex\\FilingBox Team", "ServicePort");
                    }
                }
                // Other rows are removed without asking. Removal is by reference, using the same
                // object taken from the Tag.
                Devices.Remove(info);

                //D 공유기 제거 할때 UI도 그것이 제거 되고, 서버도 반영이 되어서 다음 검색할때 더이상 뜨지 않게 한다.
                RefreshListView();
                SaveXML();
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Rewrites the saved server list from only the CloudServer rows in Devices, as address and
        /// port pairs, leaving found-only rows out. Any exception is logged and not rethrown.
        /// </summary>
        public void SaveXML()
        {
            try
            {
                List<CloudServerManagerModel.Server> server_list = new List<CloudServerManagerModel.Server>();

                var item = Devices.ToList().Where(info => info.Type == DeviceInfo.ServerType.CloudServer);
                foreach (var device in item)
                {
                    var server = new CloudServerManagerModel.Server();
                    server.Address = device.Address;
                    server.Port = device.Port;
                    server_list.Add(server);
                }
                Common.Instance.CloudServerManager.SaveXml(server_list);
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Enables Connect only for a selected row that still exists in Devices by address and port
        /// and is not the current connection. No selection disables it.
        /// </summary>
        private void DeviceList_SeletedItem(object sender, MouseButtonEventArgs e)
        {
            object item = (sender as ListView).SelectedItem;
            if (item != null)
            {
                DeviceInfo DI = (DeviceInfo)item;
                if (!Devices.Exists(x => ((x.Address == DI.Address) && (x.Port == DI.Port))))
                {
                    ConnectBtn.IsEnabled = false;
                    return;
                }

                if (DI.Address.Equals(Common.Instance.DeviceIP))
                {
                    if (DI.Port.Equals(Common.Instance.ServicePort))
                    {
                        ConnectBtn.IsEnabled = false;
                        return;
                    }
                }
                ConnectBtn.IsEnabled = true;
            }
            else
            {
                ConnectBtn.IsEnabled = false;
            }
        }
    }
}
