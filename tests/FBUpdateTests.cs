using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using FBUpdate;
using FBUpdate.Controls;
using FBUpdate.Model;
using InstallHelper.Model.SchTaskModel;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class FBUpdateTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "fbupdate-" + Guid.NewGuid().ToString("N"));
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, byte[]> replies = new Dictionary<string, byte[]>();
        readonly BlockingCollection<string> requests = new BlockingCollection<string>();
        readonly Props props = Common.Instance.Props;

        public FBUpdateTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "pf", "App"));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            props.ServerIP = "127.0.0.1:" + port;
            props.BaseDirectory = dir + "/";
            props.ProgramFilesDir = Path.Combine(dir, "pf");
            props.RegKey_Box = @"software\EldaDex\BoxTest" + Guid.NewGuid().ToString("N");
        }

        public void Dispose()
        {
            listener.Close();
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        /// <summary>Records "path body" of each POST and answers with the reply set for its path.</summary>
        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                requests.Add(ctx.Request.RawUrl + " " + body);
                byte[] reply;
                if (!replies.TryGetValue(ctx.Request.RawUrl, out reply))
                    reply = new byte[0];
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        }

        string NextRequest()
        {
            Assert.True(requests.TryTake(out string request, 10000), "no request");
            return request;
        }

        static string Md5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
        }

        static string Entry(string no, string name, string md5, string os = "", string etc = "")
        {
            return string.Format("<FILE><FILE_NO>{0}</FILE_NO><VER>1</VER><MD5>{2}</MD5><COMMENT/><NAME>{1}</NAME><OS>{3}</OS><ETC>{4}</ETC><PATH>App</PATH><BYTE>3</BYTE></FILE>", no, name, md5, os, etc);
        }

        [Fact]
        public void UpdateListKeepsChangedMissingAndDeletedFilesOfThisOs()
        {
            File.WriteAllText(Path.Combine(dir, "pf", "App", "same.dll"), "same");
            File.WriteAllText(Path.Combine(dir, "pf", "App", "changed.dll"), "old");
            File.WriteAllText(Path.Combine(dir, "pf", "App", "gone.dll"), "gone");
            string otherOs = Environment.Is64BitOperatingSystem ? "x32" : "x64";
            replies["/admin/jsp/smartupdate/currentFiles.jsp"] = Encoding.UTF8.GetBytes("<FILELIST VER=\"3.6.1.100\">"
                + Entry("1", "same.dll", Md5("same")) + Entry("2", "changed.dll", Md5("new")) + Entry("3", "new.dll", Md5("x"))
                + Entry("4", "gone.dll", Md5("gone"), "", "5") + Entry("5", "other.dll", Md5("x"), otherOs)
                + Entry("6", "FBUpdate.exe", Md5("x")) + "</FILELIST>");

            var model = new UpdateModel();
            model.UpdateFileCheck();

            Assert.Equal("/admin/jsp/smartupdate/currentFiles.jsp product_nm=box", NextRequest());
            Assert.Equal("3.6.1.100", model.UpdateVersion);
            Assert.Equal(new[] { "changed.dll CHANGE", "new.dll ADD", "gone.dll CHANGE" },
                model.FilesInfo.Select(f => f.FileName + " " + f.Status.ToString().Substring(7)));
        }

        [Fact]
        public void DownloadSavesEachListedFileUnderUpdate()
        {
            replies["/admin/jsp/smartupdate/download.jsp?no=9"] = Encoding.UTF8.GetBytes("new");
            var model = new UpdateModel();
            model.FilesInfo.Add(new UpdateFileModel { FileNo = "9", FileName = "a.dll", Byte = "3" });
            model.UpdateFileDownload();

            Assert.Equal("/admin/jsp/smartupdate/download.jsp?no=9 ", NextRequest());
            Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "UPDATE", "a.dll")));
            Assert.Equal(100, model.FilesInfo[0].Progress);
        }

        [Fact]
        public void DownloadDropsAFileWhoseMd5IsNotTheListedOne()
        {
            replies["/admin/jsp/smartupdate/download.jsp?no=8"] = Encoding.UTF8.GetBytes("new");
            replies["/admin/jsp/smartupdate/download.jsp?no=9"] = Encoding.UTF8.GetBytes("new");
            var model = new UpdateModel();
            model.FilesInfo.Add(new UpdateFileModel { FileNo = "8", FileName = "a.dll", Byte = "3", Md5 = Md5("new") });
            model.FilesInfo.Add(new UpdateFileModel { FileNo = "9", FileName = "b.dll", Byte = "3", Md5 = Md5("old") });
            model.UpdateFileDownload();

            Assert.True(File.Exists(Path.Combine(dir, "UPDATE", "a.dll")));
            Assert.False(File.Exists(Path.Combine(dir, "UPDATE", "b.dll")));
        }

        [Fact]
        public void AfterARebootTheSavedListIsReadBackAndThenDeleted()
        {
            props.RegKey = props.RegKey_Box;
            var reg = Common.RegCtrl;
            reg.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, props.RegKey, "reupdate", "a.dll^App^2,MegaService|b.exe^Tools^|");
            var model = new UpdateModel();
            model.ReUpdateFileCkeck();

            Assert.Equal(new[] { "a.dll App CMD_REBOOT_SERVICE MegaService", "b.exe Tools CMD_NONE " },
                model.FilesInfo.Select(f => string.Join(" ", f.FileName, f.Path, f.Command, string.Join(",", f.Option))));
            Assert.True(reg.Reg_DeleteValue(RegstrCtrl.Reg_Type.HKCU_TYPE, props.RegKey, "reupdate"));
            Assert.Equal("", reg.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, props.RegKey, "reupdate"));
            reg.Reg_DeleteKey(RegstrCtrl.Reg_Type.HKCU_TYPE, props.RegKey);
        }

        [Fact]
        public void ARebootKillFileIsLeftForTheRunAfterTheReboot()
        {
            var model = new UpdateModel();
            model.FilesInfo.Add(new UpdateFileModel { FileName = "a.exe", Path = "App", Etc = "7,NoSuchProcess" });
            model.UpdateFileApply();

            Assert.False(model.FilesInfo[0].UpdateSuccess);
            Assert.True(props.reboot);
        }

        [Fact]
        public void RenamingAKeyCarriesItsValuesAndSubkeys()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\FBUpdateTests\Old"))
            {
                key.SetValue("userid", "admin");
                key.CreateSubKey("Drive").SetValue("Letter", "M");
            }
            new RegstrCtrl().reNameRegKey(RegstrCtrl.Reg_Type.HKLM_TYPE, @"Software\FBUpdateTests\Old", @"Software\FBUpdateTests\New");

            Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\FBUpdateTests\Old"));
            using (var key = Registry.LocalMachine.OpenSubKey(@"Software\FBUpdateTests\New"))
            {
                Assert.Equal("admin", key.GetValue("userid"));
                Assert.Equal("M", key.OpenSubKey("Drive").GetValue("Letter"));
            }
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\FBUpdateTests");
        }

        [Fact]
        public void LogonTaskXmlComesFromTheTemplate()
        {
            string file = Path.Combine(dir, "task.xml");
            new SchTaskApi().WriteTaskXml(file, "BoxUpdate", "FBUpdate.exe", "-a", "BoxUpdate_reg_schtask.xml", 45);

            XNamespace ns = "http://schemas.microsoft.com/windows/2004/02/mit/task";
            var root = XDocument.Load(file).Root;
            Assert.Equal(@"\BoxUpdate", (string)root.Element(ns + "RegistrationInfo").Element(ns + "URI"));
            Assert.Equal("PT45S", (string)root.Element(ns + "Triggers").Element(ns + "LogonTrigger").Element(ns + "Delay"));
            Assert.Equal("true", (string)root.Element(ns + "Settings").Element(ns + "Enabled"));
            var exec = root.Element(ns + "Actions").Element(ns + "Exec");
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FBUpdate.exe"), (string)exec.Element(ns + "Command"));
            Assert.Equal("-a", (string)exec.Element(ns + "Arguments"));
        }
    }
}
