using System.Collections.Generic;
using System.IO;
using BoxMini.Model;
using GartaNo.Util;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The appliance agent's plain logic. Its web server's routes (Common.GET: /am_i_admin, /close_app,
    /// /show_setup, and the 404 of any other path) have no test here: Common.GET is a member of Common,
    /// whose WPF-typed fields (AdminSetupWindow, the message windows) do not load under Mono, so the
    /// route list cannot even be had.
    /// </summary>
    public class BoxMiniTests
    {
        [Fact]
        public void SavedServersComeBackOnceEachFromMiniXml()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(CloudServerManagerModel).Assembly.Location), "Mini.xml");
            try
            {
                var saved = new CloudServerManagerModel();
                var a = new CloudServerManagerModel.Server { Address = "10.0.0.1", Port = 10080 };
                var b = new CloudServerManagerModel.Server { Address = "10.0.0.1", Port = 10081 };
                Assert.True(saved.SaveXml(new List<CloudServerManagerModel.Server> { a, b, a }));

                var loaded = new CloudServerManagerModel();
                Assert.True(loaded.LoadXml());
                var list = loaded.GetServerList();
                Assert.Equal(2, list.Count);
                Assert.Equal(10081, list[1].Port);

                loaded.SelectServer.Address = "10.0.0.1";
                loaded.SelectServer.Port = 10081;
                Assert.True(loaded.IsSelectCloudServer);
                loaded.SelectServer.Port = 10082;
                Assert.False(loaded.IsSelectCloudServer);

                File.WriteAllText(file, "<configuration><serverlist>");
                Assert.False(loaded.LoadXml());
                Assert.Empty(loaded.GetServerList());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void InfoXmlGivesTheApplianceServerAndDefaults()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<info><appliance_server ip=\"127.0.0.1\" port=\"10080\"/><client ver=\"2.0.1\"/><type_auto_search_server>true</type_auto_search_server></info>");
                var info = NMXmlHelper.DeserializeFromFile<InfoXmlModel>(file);
                Assert.Equal("127.0.0.1", info.ApplianceSvr.ServerIP);
                Assert.Equal(10080, info.ApplianceSvr.ServerPort);
                Assert.Equal("2.0.1", info.CInfo.Version);
                Assert.True(info.IsAutoSearchServer);

                File.WriteAllText(file, "<info><appliance_server ip=\"127.0.0.1\"/></info>");
                info = NMXmlHelper.DeserializeFromFile<InfoXmlModel>(file);
                Assert.Equal(0, info.ApplianceSvr.ServerPort);
                Assert.Equal("1.7.4", info.CInfo.Version);
                Assert.False(info.IsAutoSearchServer);

                File.WriteAllText(file, "<info><appliance_server");
                Assert.Null(NMXmlHelper.DeserializeFromFile<InfoXmlModel>(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
