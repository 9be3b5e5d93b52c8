using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BoxShellExtension;
using BoxShellExtension.Ctrl;
using BoxShellExtension.Model;
using BoxShellExtension.ViewModel;
using GrpClient;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using SharpShell.SharpContextMenu;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Explorer extensions (002 Box, 005 Team) over the GrpEngine stand-in, with the test doing
    /// Explorer's and the agents' parts. Drive X: is a link in the scratch working directory to the
    /// folder the engine mounted, so "X:/a.txt" is a path on the drive for both the code and the engine.
    /// The licence check always refuses: the actions behind it are run from the step after it.
    /// </summary>
    public class ShellExtensionTests : IDisposable
    {
        [DllImport("libc")]
        static extern int symlink(string target, string link);

        [DllImport("libc")]
        static extern int unlink(string path);

        const string BoxKey = @"software\EldaDex\Box", TeamKey = @"software\EldaDex\FilingBox Team";
        readonly string root = Path.Combine(Path.GetTempPath(), "shell-" + Guid.NewGuid().ToString("N"));
        readonly string cwd = Environment.CurrentDirectory;

        public ShellExtensionTests()
        {
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("GRPENGINE_ROOT", Path.Combine(root, "engine"));
            Environment.CurrentDirectory = root;
            foreach (var v in new[] { "UserID=kim", "Manuallockmode=TRUE", "Accessmode=FALSE", "SendingFile=FALSE", "UseWebLink=FALSE", "SendFileMenu=FALSE", "sendfileinternal=TRUE", "copy=False", "move=False" })
                Set(BoxKey, v.Split('=')[0], v.Split('=')[1]);
            Set(TeamKey, "UserID", "kim");
            Set(TeamKey, "Mounted", "T");
            // No log files: under Mono they are named by Windows paths in the working directory.
            Set(BoxKey, "log_level", "CRITICAL");
            Set(TeamKey, "log_level", "CRITICAL");
            Common.Instance.Log.SetLogLevel("CRITICAL");
            Common.Instance.BoxSetInfo.XmlInfo = new XmlInfoConfig { CoAuthorMenu = true, FileHistoryMenu = true, LocalFileUpload = true };
        }

        public void Dispose()
        {
            BridgeWrapper.UnmountAll();
            Environment.SetEnvironmentVariable("GRPENGINE_ROOT", null);
            Environment.CurrentDirectory = cwd;
            foreach (string link in Directory.GetFileSystemEntries(root, "?:"))
                unlink(link);
            Directory.Delete(root, true);
        }

        static void Set(string key, string name, string value)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
                k.SetValue(name, value);
        }

        /// <summary>
        /// The agent's mount (1 Box, 2 Team, 3 BoxS) and the link "X:" to the drive's folder.
        /// </summary>
        void Mount(string letter, int type, string server = null, string org = "")
        {
            string engine = Path.Combine(root, "engine", "server"), dir = Path.Combine(root, letter + "-secure");
            if (type == 1)
                Assert.True(BridgeWrapper.Mount("127.0.0.1", 0, server ?? "/" + letter, "kim", "", "", letter, letter, "", "", "", "", 0, "", "1.0", false, 0, false, org != "", false, org));
            else if (type == 2)
                Assert.Equal(1, BridgeWrapper.BoxApplianceMount("kim", "pw", "", "1.0", 0, letter));
            else
                Assert.True(BridgeWrapper.MountSecuredDriver(dir, "", letter, letter, 0));
            if (type != 3)
                dir = engine + (type == 2 ? "/appliance/kim" : server ?? "/" + letter);
            symlink(dir, letter + ":");
        }

        static string Menu(SharpContextMenu extension, string folder, params string[] items)
        {
            extension.Initialize(folder, items);
            return string.Join(", ", extension.QueryContextMenu().Items.OfType<ToolStripMenuItem>().Select(i => i.Enabled ? i.Text : i.Text + " (off)"));
        }

        static void Click(SharpContextMenu extension, string text)
        {
            extension.QueryContextMenu().Items.OfType<ToolStripMenuItem>().First(i => i.Text == text).PerformClick();
        }

        static bool Overlay(SharpShell.SharpIconOverlayHandler.SharpIconOverlayHandler handler, string path)
        {
            return handler.IsMemberOf(path, (SharpShell.Interop.FILE_ATTRIBUTE)File.GetAttributes(path));
        }

        [Fact]
        public void BoxMenuFollowsDriveKindAndSelection()
        {
            Mount("X", 1);
            Mount("S", 3);
            Mount("T", 2);
            Directory.CreateDirectory("X:/docs");
            Directory.CreateDirectory("L");
            foreach (string f in new[] { "X:/a.txt", "X:/b.txt", "S:/c.txt", "T:/d.txt", "L/e.txt" })
                File.WriteAllText(f, f);
            var box = new BoxShellExtension.BoxShellExtension();

            Assert.Equal("Lock, Open with lock, Start co-authoring, Create revision, Revision history, Send inside, File history, Compress, Copy, Cut, Delete", Menu(box, "X:", "X:/a.txt"));
            Assert.Equal("Add tag, Compress, Copy, Cut, Delete", Menu(box, "X:", "X:/docs"));
            Assert.Equal("Lock, Unlock, Send inside, Compress, Copy, Cut, Delete", Menu(box, "X:", "X:/a.txt", "X:/b.txt"));
            Assert.Equal("Paste", Menu(box, "X:/docs"));
            // BoxS drives get the drive menu with their own entries.
            string secure = Menu(box, "S:", "S:/c.txt");
            Assert.StartsWith("Open, Lock, Open with lock", secure);
            Assert.Contains("File history, Request take-out, Compress", secure);
            Click(box, "Request take-out");
            JToken takeout = JObject.Parse(File.ReadAllText(Path.Combine(root, "engine", "state.json")))["Takeouts"][0];
            Assert.Equal("S:/c.txt secure request_by_shell", $"{takeout["files"]["files"][0]["path"]} {takeout["files"]["files"][0]["location"]} {takeout["command"]["command"]}");
            Assert.Equal("", Menu(box, "T:", "T:/d.txt"));
            // Outside the drives: local copy of files, off while a send runs; nothing on the background.
            Assert.Equal("Copy, Send inside", Menu(box, "L", "L/e.txt"));
            Assert.Equal("", Menu(box, "L"));
            Set(BoxKey, "SendingFile", "TRUE");
            Assert.Equal("Copy (off), Send inside", Menu(box, "L", "L/e.txt"));
        }

        [Fact]
        public void LockIsRefusedByTheLicenceAndShowsOnceTaken()
        {
            Mount("X", 1);
            foreach (string f in new[] { "X:/a.txt", "X:/b.txt", "X:/c.txt" })
                File.WriteAllText(f, f);
            var box = new BoxShellExtension.BoxShellExtension();
            var mine = new FilingCloud_2MineLock();

            Assert.False(GrpClientNetWrapper.GetValidLicenseKey(1, "X:/a.txt"));
            Menu(box, "X:", "X:/a.txt");
            Click(box, "Lock");
            Assert.False(Overlay(mine, "X:/a.txt"));

            // What File_Lock, File_Coauthor and the access request do after the check.
            GrpClientNetWrapper.Lock(1, "X:/a.txt");
            GrpClientNetWrapper.SetCoauthorFile(1, "X:/b.txt");
            GrpClientNetWrapper.SetAccessFile(1, "X:/c.txt");
            Assert.StartsWith("Locked by : kim(kim), Unlock, Create revision", Menu(box, "X:", "X:/a.txt"));
            Assert.StartsWith("Co-authoring by : kim(kim), Stop co-authoring, Create revision", Menu(box, "X:", "X:/b.txt"));
            Assert.True(Overlay(mine, "X:/a.txt"));
            Assert.False(Overlay(new FilingCloud_1Lock(), "X:/a.txt"));
            Assert.True(Overlay(new FilingCloud_4Coahthor(), "X:/b.txt"));
            Assert.True(Overlay(new FilingCloud_3Access(), "X:/c.txt"));
        }

        [Fact]
        public void RevisionsAndHistoryListInTheirWindows()
        {
            Mount("X", 1);
            File.WriteAllText("X:/a.txt", "one");
            // CreateRevisionViewModel's request after its licence check, then a new version.
            Assert.Equal(1, GrpClientNetWrapper.CreateRevision(1, "X:/a.txt", "first"));
            File.WriteAllText("X:/a.txt", "two");

            var revisions = new RevisionViewModel { SelectedFile = "X:/a.txt" };
            Assert.Equal("Revision history", revisions.Title);
            RevisionInfoModel revision = Assert.Single(revisions.RevisionListItems);
            Assert.Equal("1 first kim(kim) 3 Bytes", $"{revision.Ver} {revision.Memo} {revision.User} {revision.Size}");
            // The memo, open and restore buttons (their commands take the WPF window).
            Assert.True(Common.Instance.GrpCtrl.SetRevisionComment("X:/a.txt", 1, "edited"));
            Assert.Equal("edited", new RevisionViewModel { SelectedFile = "X:/a.txt" }.RevisionListItems[0].Memo);
            string copy = Common.Instance.GrpCtrl.getRevision("X:/a.txt", 1, out long review);
            Assert.Equal("one", File.ReadAllText(copy));
            Assert.True(Common.Instance.GrpCtrl.BacktoRevision("X:/a.txt", 1));
            Assert.Equal("one", File.ReadAllText("X:/a.txt"));

            for (int i = 0; i < 50 && string.IsNullOrEmpty(Common.Instance.GrpCtrl.GetFirstFileHistory("X:/a.txt")); i++)
                Thread.Sleep(100);
            var history = new FilehistoryViewModel { SelectedFile = "X:/a.txt" };
            Assert.Contains(history.FileHistoryListInfo, h => h.User_id == "kim" && h.Operation == "Update");
        }

        [Fact]
        public void FolderEntriesFollowTagsAndOrganizationDepth()
        {
            // An organization drive of the user's organization 7, with folder rules from depth 1.
            Mount("O", 1, "/corp/div/.organized/G7", "7");
            string state = Path.Combine(root, "engine", "state.json");
            JObject engine = JObject.Parse(File.ReadAllText(state));
            engine["Policy"]["org_prohibition_use"] = "Y";
            engine["Policy"]["org_prohibition_depth"] = 1;
            engine["Policy"]["folder_naming_rules"] = true;
            File.WriteAllText(state, engine.ToString());
            Directory.CreateDirectory("O:/f1/f2");
            var box = new BoxShellExtension.BoxShellExtension();

            Assert.Equal("Add tag, Compress, Copy, Cut, Delete", Menu(box, "O:", "O:/f1"));
            Assert.Equal("Add tag, Rename folder, Compress, Copy, Cut, Delete", Menu(box, "O:", "O:/f1/f2"));
            Assert.Equal("Paste, New folder", Menu(box, "O:/f1"));
            Assert.Equal("Paste", Menu(box, "O:/f1/f2"));
            Assert.True(Common.Instance.OrgProhibitionNamming);

            // CreateTagViewModel's and DeleteTagUserInfo's requests after their licence checks.
            Assert.True(Common.Instance.GrpCtrl.SetTagUserInfo("O:/f1", "draft"));
            Assert.StartsWith("Tagged by : kim(kim), Delete tag : draft, Compress", Menu(box, "O:", "O:/f1"));
            Assert.True(GrpClientNetWrapper.DeleteTagUserInfo(1, "O:/f1", "draft"));
            Assert.StartsWith("Add tag, Compress", Menu(box, "O:", "O:/f1"));
        }

        [Fact]
        public void ServerSideRequestsRunOnTheDrive()
        {
            Mount("X", 1);
            Directory.CreateDirectory("X:/docs");
            Directory.CreateDirectory("X:/b");
            File.WriteAllText("X:/docs/a.txt", "a");
            var ctrl = Common.Instance.GrpCtrl;
            const GrpClientNetController.GeneralRequestFlag flag = GrpClientNetController.GeneralRequestFlag.ServerToServer;

            // The requests Compress, DeCompress and Delete build for X:\docs\a.txt (and a.zip).
            Assert.True(ctrl.GeneralRequest(@"X:\docs", @"X:\docs", "compress", Guid.NewGuid(), "{\"output\":\"/a.zip\",\"total\":\"1\",\"count\":\"1\",\"path\":\"a.txt\"}", flag));
            Assert.True(ctrl.GeneralRequest(@"X:\docs", @"X:\docs", "decompress", Guid.NewGuid(), "{\"input\":\"/a\",\"output\":\"/a.zip\",\"total\":\"1\",\"count\":\"1\"}", flag));
            Assert.Equal("a", File.ReadAllText("X:/docs/a/a.txt"));
            Assert.True(ctrl.GeneralRequest(@"X:\docs", @"X:\docs", "remove", Guid.NewGuid(), "{\"total\":\"1\",\"count\":\"1\",\"path\":\"/a.txt\"}", flag));
            Assert.False(File.Exists("X:/docs/a.txt"));

            // Copy, then Paste into X:\b on a wrap-up mount: the state, the mount prefix and the request.
            using (RegistryKey status = Registry.LocalMachine.CreateSubKey(@"software\EldaDex\Box\Mounted\Status"))
                status.SetValue("1", "X:|N|N");
            Common.Instance.SSOCtrl.SetStatusPaste(true, false);
            Assert.Equal(ServerSideOperationCtrl.OperationType.TYPE_COPY, Common.Instance.SSOCtrl.GetStatusPaste());
            Assert.True(Common.Instance.RegEditCtrl.Reg_KeyRead_MountInfo(@"X:\docs\a.zip", out bool readOnly, out string prefix));
            Registry.LocalMachine.DeleteSubKeyTree(@"software\EldaDex\Box\Mounted", false);
            Assert.True(ctrl.GeneralRequest(prefix, prefix, "copy", Guid.NewGuid(), "{\"source_path\":\"/docs/a.zip\",\"dest_path\":\"/b/a.zip\",\"total\":\"1\",\"count\":\"1\"}", flag));
            Assert.True(File.Exists("X:/b/a.zip"));
            // Paste finds an existing target folder whose name has a dot.
            Directory.CreateDirectory("X:/b/v1.2");
            Assert.True(Common.Instance.SSOCtrl.CheckFileorFolderExists("X:/b/v1.2"));
        }

        [Fact]
        public async Task SendRequestReachesTheBoxAgentFramed()
        {
            Type helper = typeof(Common).Assembly.GetType("BoxShellExtension.SocketHelper");
            // With no agent listening, no connection is reported.
            Assert.False((bool)helper.GetMethod("connectsoket").Invoke(Activator.CreateInstance(helper, true), null));
            var agent = new TcpListener(IPAddress.Loopback, 10085);
            agent.Start();
            try
            {
                Task<string> received = Task.Run(() =>
                {
                    using (TcpClient client = agent.AcceptTcpClient())
                    {
                        var reader = new BinaryReader(client.GetStream());
                        string length = Encoding.UTF8.GetString(reader.ReadBytes(10));
                        string body = Encoding.UTF8.GetString(reader.ReadBytes(int.Parse(length)));
                        // The reply comes in two pieces.
                        byte[] reply = Encoding.UTF8.GetBytes(string.Format("{0,-10}{1}", 2, "OK"));
                        client.GetStream().Write(reply, 0, 11);
                        Thread.Sleep(100);
                        client.GetStream().Write(reply, 11, 1);
                        return length + body;
                    }
                });
                // The frame SendInfotoBox sends after its licence check, through the extension's SocketHelper.
                string json = new JObject { ["request_type"] = "Send_Files", ["files"] = new JArray(new JObject { ["file"] = @"X:\a.txt" }) }.ToString();
                string frame = string.Format("{0,10}{1}", Encoding.UTF8.GetByteCount(json), json);
                object socket = Activator.CreateInstance(helper, true);
                Assert.True((bool)helper.GetMethod("connectsoket").Invoke(socket, null));
                Assert.Equal("OK", (string)helper.GetMethod("createListener").Invoke(socket, new object[] { frame }));
                helper.GetMethod("DisConnectSocket").Invoke(socket, null);
                Assert.Equal(frame, await received);
            }
            finally
            {
                agent.Stop();
            }
        }

        [Fact]
        public void TeamMenuFollowsSelectionAndCallsTheTeamAgent()
        {
            var requests = new List<string>();
            var agent = new HttpListener();
            agent.Prefixes.Add("http://127.0.0.1:8282/");
            agent.Start();
            Task.Run(() =>
            {
                while (agent.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = agent.GetContext();
                        lock (requests)
                            requests.Add(context.Request.Url.AbsolutePath + " " + context.Request.Headers["Authorization"]);
                        byte[] answer = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/am_i_admin" ? "YES" : "OK");
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
            try
            {
                Mount("T", 2);
                Directory.CreateDirectory("T:/d");
                File.WriteAllText("T:/d/f.txt", "f");
                File.WriteAllText("T:/g.txt", "g");
                // The first extension asks the agent whether the user is its administrator.
                var team = new FBTExt.FBTExt();

                Assert.Equal("Settings, Exit", Menu(team, "T:"));
                Click(team, "Settings");
                Click(team, "Exit");
                lock (requests)
                    Assert.Equal(new[] { "/am_i_admin BASIC YOUR_AUTH_TOKEN", "/show_setup BASIC YOUR_AUTH_TOKEN", "/close_app BASIC YOUR_AUTH_TOKEN" }, requests);
                Assert.Equal("Lock, Unlock", Menu(team, "T:", "T:/d"));
                Assert.Equal("Lock, Unlock, Settings, Exit", Menu(team, "T:", "T:/g.txt", "T:/d/f.txt"));
                Assert.Equal("Lock, Open with lock, Settings, Exit", Menu(team, "T:", "T:/g.txt"));
                Click(team, "Lock");
                Assert.False(Overlay(new FBTExt.FBT_MineLock(), "T:/g.txt"));

                // File_Lock's request after the check.
                GrpClientNetWrapper.Lock(2, "T:/g.txt");
                Assert.Equal("Unlock, Settings, Exit", Menu(team, "T:", "T:/g.txt"));
                Assert.True(Overlay(new FBTExt.FBT_MineLock(), "T:/g.txt"));
                Assert.False(Overlay(new FBTExt.FBT_Lock(), "T:/g.txt"));
                Set(TeamKey, "UserID", "lee");
                Assert.Equal("Locked by : kim(kim), Settings, Exit", Menu(team, "T:", "T:/g.txt"));
                Assert.True(Overlay(new FBTExt.FBT_Lock(), "T:/g.txt"));
                Set(TeamKey, "Mounted", "Z");
                Assert.Equal("", Menu(team, "T:", "T:/g.txt"));
            }
            finally
            {
                agent.Stop();
            }
        }
    }
}
