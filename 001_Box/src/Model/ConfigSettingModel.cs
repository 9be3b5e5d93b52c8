/*
 * Tracks server endpoints before and after a requested change and applies that change to local
 * services. The constructor fills OldServer with every non-None kind at its default port, and
 * load() then overwrites the ControlWeb and GrpServer entries from registry values.
 * SetControlServer builds NewServer entries from a host[:port] string plus the current GrpServer
 * entry, and stores the serialized list in the Requested_ChangeServer registry value.
 * RequestChangeServer later reads that value, starts background checks that restart the collector
 * and SSO services when their settings differ, and clears the request. load() should run before
 * SetControlServer, because NewServer copies the GrpServer address from OldServer.
 */
using GartaNo.Projects.Member;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Box.Model
{
    public class ConfigSettingModel : ModelBase
    {
        /// <summary>
        /// 변경 예정인 서버 주소 리스트
        /// </summary>
        public Dictionary<ServerAddress.ServerType, ServerAddress> NewServer { get; private set; } = new Dictionary<ServerAddress.ServerType, ServerAddress>();

        /// <summary>
        /// 변경전 서버 리스트
        /// 
        /// from Registry 레지스트리 주소 기대값
        /// 64bit : HKLM\\Software\\EldaDex\\Box
        /// 32bit : HKLM\\Software\\Wow6432Node\\EldaDex\\Box
        /// </summary>
        public Dictionary<ServerAddress.ServerType, ServerAddress> OldServer { get; private set; } = new Dictionary<ServerAddress.ServerType, ServerAddress>();

        public ConfigSettingModel()
        {
            // Each kind is added once to a fresh dictionary, so Add cannot hit a duplicate key
            // here. Any exception is passed as text to CyraVan.Exception, and the constructor
            // still completes.
            try
            {
                OldServer.Add(ServerAddress.ServerType.ControlWeb, new ServerAddress(ServerAddress.ServerType.ControlWeb));
                OldServer.Add(ServerAddress.ServerType.GrpServer, new ServerAddress(ServerAddress.ServerType.GrpServer));
                OldServer.Add(ServerAddress.ServerType.Push, new ServerAddress(ServerAddress.ServerType.Push));
                OldServer.Add(ServerAddress.ServerType.SSO, new ServerAddress(ServerAddress.ServerType.SSO));
                OldServer.Add(ServerAddress.ServerType.SSO_Web, new ServerAddress(ServerAddress.ServerType.SSO_Web));
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 변경전 Server 정보 갱신
        /// </summary>
        public void load()
        {
            int port = 0;
            string sPort = string.Empty;

            //Control WEB
            sPort = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\EldaDex\\Box", "serverIP");
            // Splits a stored "host:port" value. For example, "srv:8080" gives IP "srv" and port
            // 8080, while "srv" or "srv:" keeps port 0, which falls back to 80 below. A value with
            // more than one colon, such as "a:b:c", keeps only "a" and also falls back to 80.
            if (sPort.Contains(":"))
            {
                string[] sp = sPort.Split(':');

                if (sp.Length == 2)
                {
                    //포트정보가 있을때
                    if (!string.IsNullOrWhiteSpace(sp[1]))
                    {
                        Int32.TryParse(sp[1], out port);
                    }
                }

                sPort = sp[0];
            }


            OldServer[ServerAddress.ServerType.ControlWeb].IP = sPort;
            OldServer[ServerAddress.ServerType.ControlWeb].Port = (port > 0) ? port : 80;

            //GRP SERVER
            sPort = string.Empty;
            // port and sPort are reused for the second server, so both are reset. Without this, a
            // missing ServerPort value would skip TryParse and leave the ControlWeb port in port.
            port = 0;

            OldServer[ServerAddress.ServerType.GrpServer].IP = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box", "ServerAddress");
            sPort = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box", "ServerPort");
            if (!string.IsNullOrWhiteSpace(sPort))
            {
                Int32.TryParse(sPort, out port);
            }
            // Unlike ControlWeb, no default is applied here: a missing, blank or non-numeric
            // ServerPort value stores 0.
            OldServer[ServerAddress.ServerType.GrpServer].Port = port;
        }

        /// <summary>
        /// Control WEB 서버 주소 변경 되었을 경우에 대한 업데이트
        /// </summary>
        /// <param name="server_uri"></param>
        public void SetControlServer(string server_uri)
        {
            int port = 0;
            string sPort = server_uri;
            string address = string.Empty;
            int tPort = 0;

            // Parses host[:port] the same way load() does. For example, "srv:8443" gives port
            // 8443, and input without a port gets 80.
            if (sPort.Contains(":"))
            {
                string[] sp = sPort.Split(':');

                if (sp.Length == 2)
                {
                    //포트정보가 있을때
                    if (!string.IsNullOrWhiteSpace(sp[1]))
                    {
                        Int32.TryParse(sp[1], out port);
                    }
                }

                sPort = sp[0];
            }

            // Address is the input without any port text, so a host:port input keeps only the
            // host as the IP.
            address = sPort;
            tPort = (port > 0) ? port : 80;
            // Entries are only added when absent. Once NewServer holds a ControlWeb entry, later
            // calls keep that first address and port, but they still write the stored list again.
            if (!NewServer.ContainsKey(ServerAddress.ServerType.ControlWeb))
                NewServer.Add(ServerAddress.ServerType.ControlWeb, new ServerAddress(ServerAddress.ServerType.ControlWeb) { IP = address, Port = tPort });


            // The GrpServer entry copies OldServer's values; if load() has not run, these are the
            // constructor defaults of an empty IP and port 10080.
            if (!NewServer.ContainsKey(ServerAddress.ServerType.GrpServer))
                NewServer.Add(ServerAddress.ServerType.GrpServer, new ServerAddress(ServerAddress.ServerType.GrpServer) { IP = OldServer[ServerAddress.ServerType.GrpServer].IP, Port = OldServer[ServerAddress.ServerType.GrpServer].Port });


            Request_Change_Server(NewServer.Values.ToList());
        }

        /// <summary>
        /// 서버변경 요청
        /// </summary>
        /// <param name="server_list"></param>
        /// <returns></returns>
        bool Request_Change_Server(List<ServerAddress> server_list)
        {
            // Returns false and writes nothing when serialization throws. Otherwise the converted
            // ServerItems text is stored in the Requested_ChangeServer value under HKLM and true
            // is returned.
            bool resval = true;
            string encrytValue = string.Empty;
            ServerItems si = new ServerItems();
            si.Servers = server_list;

            try
            {
                encrytValue = GartaNo.Util.NMJsonPaser.ConvertToJsonString<ServerItems>(si);
            }
            catch (Exception) { resval = false; }

            if (resval)
            {
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box", "Requested_ChangeServer", encrytValue);
            }

            return resval;
        }

        /// <summary>
        /// 서버 변경 요청 확인
        /// </summary>
        public void RequestChangeServer()
        {
            string iniValues = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box", "Requested_ChangeServer");

            // A missing or blank request means nothing was requested, so no service is touched and
            // the value is left as it is.
            if (!string.IsNullOrWhiteSpace(iniValues))
            {
                ServerItems serverItems = GartaNo.Util.NMJsonPaser.ConvertJsonToObject<ServerItems>(iniValues);
                ServerAddress grp = null;

                // Takes the first GrpServer entry. If none is present, grp stays null and
                // Change_CollectorServer restarts nothing unless forced.
                foreach (var iServer in serverItems.Servers)
                {
                    if (iServer.Type == ServerAddress.ServerType.GrpServer)
                    {
                        grp = iServer;
                        break;
                    }
                }

                // Both checks run on thread-pool tasks that are not awaited, so this method
                // returns and clears the request value before they finish. The tasks do not read
                // the request value, so clearing it does not affect them.
                System.Threading.Tasks.Task.Run(() => { Change_CollectorServer(grp); });
                System.Threading.Tasks.Task.Run(() => { Change_SSOServer(); });

                //요청 값 초기화
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box", "Requested_ChangeServer", string.Empty);
            }
        }

        /// <summary>
        /// GrpCollector 서버 종류 변경
        /// </summary>
        void Change_CollectorServer(ServerAddress grpServer, bool forceRestart = false)
        {
            bool isChanged = false;
            string iniServer = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box", "ServerAddress");
            string sPort = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Box", "ServerPort");
            int iniSerPort = 0;
            if (!string.IsNullOrWhiteSpace(sPort))
            {
                int.TryParse(sPort, out iniSerPort);
            }

            // A change is counted when the requested IP differs from the registry ServerAddress
            // (ignoring case), or when the port differs from ServerPort. A missing or non-numeric
            // ServerPort counts as 0.
            if (grpServer != null)
            {
                if ((!grpServer.IP.Equals(iniServer, StringComparison.OrdinalIgnoreCase)) || (grpServer.Port != iniSerPort))
                    isChanged = true;
            }

            if (isChanged || forceRestart)
            {
                GartaNo.Util.NMServiceAPI.StopServiceApi("GrpCollector", false);
                GartaNo.Util.NMServiceAPI.StartServiceApi("GrpCollector", false);
            }
        }

        /// <summary>
        /// Sso Agent IP 변경
        /// </summary>
        void Change_SSOServer(bool forceRestart = false)
        {
            bool isChanged = false;

            // Keys are read from and written to the "ssoServer" section of SSOAgent.conf in the
            // startup folder.
            string iniFilePath = Path.Combine(Common.Instance.StartUpPath, "SSOAgent.conf");
            GartaNo.Util.NMIniFile ini = new GartaNo.Util.NMIniFile(iniFilePath);

            string iniSsoServer = ini.Read("ssoServerAddress", "ssoServer");
            string iniPort = ini.Read("ssoServerPushPort", "ssoServer");
            string iniSsoWeb = ini.Read("ssoServerUrl", "ssoServer");

            string newServer = Common.Instance.WebPolicy.GrpServerIP;

            // The SSO address follows WebPolicy.GrpServerIP. When the two differ (ignoring case),
            // the address is replaced and the web URL is rebuilt for that host on port 18810, the
            // same port ServerAddress gives SSO_Web. A blank policy IP writes an empty URL.
            if (!iniSsoServer.Equals(newServer, StringComparison.OrdinalIgnoreCase))
            {
                ini.Write("ssoServerAddress", newServer, "ssoServer");

                string ssoWeb = string.Empty;

                //Web Browser
                if (!string.IsNullOrWhiteSpace(newServer)) ssoWeb = string.Format("http://{0}:18810", newServer);

                ini.Write("ssoServerUrl", ssoWeb, "ssoServer");

                isChanged = true;
            }

            if (isChanged || forceRestart)
            {
                GartaNo.Util.NMServiceAPI.StopServiceApi("FilingSSOAgent", false);
                GartaNo.Util.NMServiceAPI.StartServiceApi("FilingSSOAgent", false);
            }
        }

        /// <summary>
        /// 다운로드 링크 발송 거점 설정 및 URL 전송
        /// </summary>
        /// <param name="forceRestart"></param>
        void Change_GrpIOServer(bool forceRestart = false)
        {
            bool isChanged = false;

            string iniServer = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\Eldadex\\FilingBox S", "ServerAddress");
            string sPort = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, "software\\Eldadex\\FilingBox S", "ServerPort");
            int iniSerPort = 0;
            // A missing or non-numeric port parses to 0, so any nonzero policy port counts as a
            // change.
            int.TryParse(sPort, out iniSerPort);

            string nServer = Common.Instance.WebPolicy.GrpServerIP;
            int nSerPort = Common.Instance.WebPolicy.GrpServerPort;

            if (!iniServer.Equals(nServer, StringComparison.OrdinalIgnoreCase))
            {
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\Eldadex\\FilingBox S", "ServerAddress", nServer);
                isChanged = true;
            }

            if (nSerPort != iniSerPort)
            {
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\Eldadex\\FilingBox S", "ServerPort", nSerPort.ToString());
                isChanged = true;
            }


            //GRP_IO, GRP_PROCESS 강제 재시작
            if (isChanged || forceRestart)
            {
                // Services are stopped in one order and started in the reverse order.
                GartaNo.Util.NMServiceAPI.StopServiceApi("GrpProcess", false);
                GartaNo.Util.NMServiceAPI.StopServiceApi("GrpIO", false);
                GartaNo.Util.NMServiceAPI.StartServiceApi("GrpIO", false);
                GartaNo.Util.NMServiceAPI.StartServiceApi("GrpProcess", false);
            }
        }
    }
}
