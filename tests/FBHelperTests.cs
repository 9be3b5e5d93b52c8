using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using FBHelper;
using Xunit;

namespace Tests
{
    public class FBHelperTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "fbhelper-" + Guid.NewGuid().ToString("N"));
        readonly HttpListener http = new HttpListener();
        readonly string url;
        /// <summary>Each request as "METHOD path body".</summary>
        readonly BlockingCollection<string> requests = new BlockingCollection<string>();

        public FBHelperTests()
        {
            Environment.SetEnvironmentVariable("PROGRAMDATA", dir);   // the helper's log folder
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            http.Prefixes.Add(url + "/");
            http.Start();
            Task.Run(() =>
            {
                while (http.IsListening)
                {
                    var context = http.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    requests.Add(context.Request.HttpMethod + " " + path + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
                    context.Response.StatusCode = path.StartsWith("/missing") ? 404 : 200;
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                        writer.Write("reply for " + path);
                }
            });
        }

        public void Dispose()
        {
            http.Close();
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        [Fact]
        public void DownloadFileSavesTheBodyIntoANewFolder()
        {
            var helper = new FBHelperClass();
            string file = Path.Combine(dir, "setup", "Box.msi");

            Assert.True(helper.DownloadFile(url + "/Box.msi", file));
            Assert.Equal("POST /Box.msi ", requests.Take());
            Assert.Equal("reply for /Box.msi", File.ReadAllText(file));

            Assert.False(helper.DownloadFile(url + "/missing.msi", Path.Combine(dir, "other.msi")));
            Assert.False(File.Exists(Path.Combine(dir, "other.msi")));
        }

        [Fact]
        public void SetupStatusIsPostedWithThisMachinesAddress()
        {
            var helper = new FBHelperClass();

            Assert.True(helper.SendFBSetupStatusLog(url + "/status.jsp", "FailInstall"));
            Assert.Matches(@"^POST /status.jsp action=FailInstall&ip=[0-9.]*&mac=\w*$", requests.Take());

            Assert.False(helper.SendFBSetupStatusLog(url + "/missing.jsp", "CompleteInstalled"));
            Assert.False(helper.SendFBSetupStatusLog("", "CompleteInstalled"));
        }
    }
}
