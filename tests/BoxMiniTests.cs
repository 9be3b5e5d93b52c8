using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BoxMini.Model;
using GartaNo.Util;
using SimpleHttpServer;
using SimpleHttpServer.Models;
using Xunit;

namespace Tests
{
    public class BoxMiniTests
    {
        static string Get(string url, out HttpStatusCode status)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (var response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        status = response.StatusCode;
                        return reader.ReadToEnd();
                    }
                }
                catch (WebException e) when (e.Response != null)
                {
                    status = ((HttpWebResponse)e.Response).StatusCode;
                    return "";
                }
                catch (WebException) when (attempt < 20)
                {
                    Thread.Sleep(100);   // the listener is still starting
                }
            }
        }

        [Fact]
        public void HttpServerAnswersWithTheRouteThatMatches()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            var routes = new List<Route>
            {
                new Route { UrlRegex = @"^\/am_i_admin", Method = "GET", Callable = request => new HttpResponse { ContentAsUTF8 = "YES", ReasonPhrase = "YES", StatusCode = "200" } },
                new Route { UrlRegex = @"^\/show_setup", Method = "GET", Callable = request => new HttpResponse { ContentAsUTF8 = request.Url, ReasonPhrase = "OK", StatusCode = "200" } },
            };
            new Thread(new HttpServer(port, routes).Listen) { IsBackground = true }.Start();

            string root = "http://127.0.0.1:" + port;
            Assert.Equal("YES", Get(root + "/am_i_admin", out HttpStatusCode status));
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal("/show_setup?x=1", Get(root + "/show_setup?x=1", out status));
            Get(root + "/close_app", out status);
            Assert.Equal(HttpStatusCode.NotFound, status);
        }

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
