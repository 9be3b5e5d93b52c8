using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MegaHelper;
using MegaHelper.Model;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    [CollectionDefinition("fbmegas", DisableParallelization = true)]
    public class FbmegasCollection { }

    /// <summary>
    /// MegaHelper and MegaService over the fbmegas stand-in. They run alone, in a scratch working
    /// directory: under Mono the drive root and the files named by Windows paths land there.
    /// </summary>
    [Collection("fbmegas")]
    public class MegaTests : IDisposable
    {
        const string InstallKey = @"Software\Eldadex\FilingBox MEGA2 v2";
        const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\FBMEGAS";
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        readonly string dir = Path.Combine(Path.GetTempPath(), "mega-" + Guid.NewGuid().ToString("N"));
        readonly string cwd = Environment.CurrentDirectory;
        readonly BoxMegaHelper helper;

        public MegaTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            // The Windows folders the code writes into, where MONO_IOMAP maps them.
            foreach (string d in new[] { "C:/Windows/Temp", "C:/ProgramData/Eldadex/FilingBox Mega/Logs", "M:", "%PROGRAMDATA%/Namusoft/FilingBox Mega" })
                Directory.CreateDirectory(d);
            File.Delete(Path.Combine(Bin, "fbmegas.state.xml"));
            using (var rk = Registry.LocalMachine.CreateSubKey(InstallKey))
                rk.SetValue("fbmega", Path.Combine(Bin, "fbmegas.exe"));
            helper = new BoxMegaHelper();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            Registry.LocalMachine.DeleteSubKeyTree(InstallKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(ServiceKey, false);
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        /// <summary>The controller's login: install, account, session, mount. Returns the session reply.</summary>
        string SignIn()
        {
            Assert.True(helper.installService("M", "127.0.0.1", 9000, "M").Result);
            Assert.True(helper.Mega2UserAccountVerification("127.0.0.1", "9000", "admin", "secret", "M").Result);
            ResponseModel session = helper.Mega2SetRegisterSession("127.0.0.1", 9000, "admin", "secret", false, "", "M");
            Assert.True(helper.startService("127.0.0.1", 9000, "admin", "secret", "secret", "false", "M").Result);
            helper.Init();
            return session.Msg;
        }

        [Fact]
        public void SignInOpensASessionAndMountsTheDrive()
        {
            Assert.Matches("^sessionid:[0-9a-f]+,deviceid:[0-9A-F]+$", SignIn());
            Assert.True(helper.getMountState(out string letter, out bool mounted));
            Assert.Equal((@"M:\", true), (letter, mounted));

            Assert.False(helper.Mega2UserAccountVerification("127.0.0.1", "9000", "admin", "wrong", "M").Result);
            // A password with a space reaches fbmegas whole, not cut at the space.
            Assert.False(helper.Mega2UserAccountVerification("127.0.0.1", "9000", "admin", "secret x", "M").Result);
            ResponseModel refused = helper.stopService("127.0.0.1", 9000, "admin", "wrong", "M");
            Assert.Equal((false, 1, "error: invalid id or password"), (refused.Result, refused.ExitCode, refused.Msg));

            Assert.True(helper.stopService("127.0.0.1", 9000, "admin", "secret", "M").Result);
            helper.getMountState(out letter, out mounted);
            Assert.False(mounted);
        }

        [Fact]
        public void AllowedAppsAreAddedModifiedListedAndRemoved()
        {
            SignIn();
            const string app = @"C:\Program Files\Editor\edit.exe";
            Assert.True(helper.add_AlwApp(app, @"M:\docs\", 1, true, "127.0.0.1", 9000, "admin", "secret", "", "M").Result);
            helper.Mega2GetList_AlwApp(out List<AlwAppModel> list, "127.0.0.1", 9000, "admin", "secret", "M");
            AlwAppModel item = Assert.Single(list);
            Assert.Equal((app, @"M:\docs", 1, true, ""), (item.App, item.Folder, item.IsReadOnly, item.Active, item.Revision));

            Assert.True(helper.mod_AlwApp(app, @"M:\docs", 3, false, "127.0.0.1", 9000, "admin", "secret", "", "M").Result);
            helper.Mega2GetList_AlwApp(out list, "127.0.0.1", 9000, "admin", "secret", "M");
            item = Assert.Single(list);
            Assert.Equal((3, false, "History"), (item.IsReadOnly, item.Active, item.Revision));

            Assert.True(helper.del_AlwApp(app, @"M:\docs", "127.0.0.1", 9000, "admin", "secret", "", "M").Result);
            Assert.True(helper.Mega2GetList_AlwApp(out list, "127.0.0.1", 9000, "admin", "secret", "M").Result);
            Assert.Empty(list);
            ResponseModel again = helper.del_AlwApp(app, @"M:\docs", "127.0.0.1", 9000, "admin", "secret", "", "M");
            Assert.Equal((false, "error: app is not allowed on the folder"), (again.Result, again.Msg));
        }

        [Fact]
        public void RevisionsOfAFileAreListedRestoredAndRemoved()
        {
            SignIn();
            Assert.True(helper.add_AlwApp(@"C:\Program Files\Cad\cad.exe", @"M:\work\", 3, true, "127.0.0.1", 9000, "admin", "secret", "", "M").Result);
            Directory.CreateDirectory("M:/work");
            File.WriteAllText("M:/work/my plan.dwg", "first");
            // The controller passes the text after the command, its leading space included.
            const string file = @" M:\work\my plan.dwg";
            Assert.StartsWith(@"M:\work\my plan.dwg: 1 revisions", helper.revision_Command("rls", file, "127.0.0.1", 9000, "admin", "secret", "123456", "M").Msg);

            File.WriteAllText("M:/work/my plan.dwg", "damaged");
            Assert.Equal(@"M:\work\my plan.dwg: 1 files restored", helper.revision_Command("rrs", file, "127.0.0.1", 9000, "admin", "secret", "123456", "M").Msg);
            Assert.Equal("first", File.ReadAllText("M:/work/my plan.dwg"));

            Assert.Equal("error: Invalid a passcode", helper.revision_Command("rrm", file, "127.0.0.1", 9000, "admin", "secret", "12345x", "M").Msg);
            Assert.Equal(@"M:\work\my plan.dwg: 3 revisions removed", helper.revision_Command("rrm", file, "127.0.0.1", 9000, "admin", "secret", "654321", "M").Msg);
        }

        [Fact]
        public void AnEngineRunThatEndsWellWithoutOutputIsASuccess()
        {
            using (var rk = Registry.LocalMachine.CreateSubKey(InstallKey))
                rk.SetValue("fbmega", "/bin/true");
            var silent = new BoxMegaHelper();
            Assert.True(silent.del_AlwApp(@"C:\Program Files\Editor\edit.exe", @"M:\docs", "127.0.0.1", 9000, "admin", "secret", "", "M").Result);
            ResponseModel listed = silent.revision_Command("rls", @" M:\a.txt", "127.0.0.1", 9000, "admin", "secret", "", "M");
            Assert.Equal((true, ""), (listed.Result, listed.Msg));
        }

        [Fact]
        public void ExecReturnsWhenAChildWritesMuchAfterABlankLine()
        {
            bool ok = false;
            var run = new Thread(() => ok = new ConsoleExcute().Exec("/bin/sh", "-c \"echo; seq 100000\"", out var lines, out int code) && code == 0) { IsBackground = true };
            run.Start();
            Assert.True(run.Join(30000), "Exec hangs");
            Assert.True(ok);
        }

        static Process MegaService(string args)
        {
            var p = new Process();
            p.StartInfo.FileName = Path.Combine(Bin, "MegaService.exe");
            p.StartInfo.Arguments = args;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            return p;
        }

        [Fact]
        public void MegaServiceChecksItsArgumentsAndReportsAHealthyPass()
        {
            string device = SignIn().Split(',')[1].Split(':')[1];
            using (Process wrongKey = MegaService($"13459704 127.0.0.1 9000 admin secret {device} M"))
            {
                Assert.True(wrongKey.WaitForExit(30000));
                Assert.Equal(1, wrongKey.ExitCode);
            }

            const string heartbeat = "C:/Windows/Temp/heartbeat.txt"; // C:\Windows\Temp\heartbeat.txt under MONO_IOMAP
            using (Process service = MegaService($"13459705 127.0.0.1 9000 admin secret {device} M"))
            {
                for (int i = 0; i < 300 && !(File.Exists(heartbeat) && File.ReadAllText(heartbeat) != ""); i++)
                    Thread.Sleep(100);
                service.Kill();
                service.WaitForExit();
            }
            Assert.Equal("0", File.ReadAllText(heartbeat));
            Assert.True(File.Exists("M:/__heartbeat_check__.dat"));
        }

        [Fact]
        public void MegaServiceCountsARefusedProbeAsAFailedPassNotAFullDisk()
        {
            string device = SignIn().Split(',')[1].Split(':')[1];
            Directory.CreateDirectory("M:/__heartbeat_check__.dat"); // a folder in the probe's place: the write is refused
            const string heartbeat = "C:/Windows/Temp/heartbeat.txt";
            using (Process service = MegaService($"13459705 127.0.0.1 9000 admin secret {device} M"))
            {
                for (int i = 0; i < 300 && !(File.Exists(heartbeat) && File.ReadAllText(heartbeat) != ""); i++)
                    Thread.Sleep(100);
                Assert.False(service.HasExited);
                service.Kill();
                service.WaitForExit();
            }
            Assert.Equal("1", File.ReadAllText(heartbeat));
            Assert.False(File.Exists("C:/Windows/Temp/mega_wfail.txt"));
        }

        [Fact]
        public void MegaServiceTellsTheControllerToStopWhenFbmegasCannotStart()
        {
            Registry.LocalMachine.DeleteSubKeyTree(InstallKey); // no fbmegas.exe in the working directory either
            using (Process service = MegaService("13459705 127.0.0.1 9000 admin secret 0A1B2C M"))
            {
                Assert.True(service.WaitForExit(30000));
                Assert.Equal(2, service.ExitCode);
            }
            string fail = File.ReadAllText("C:/Windows/Temp/megaservicefail.txt");
            Assert.StartsWith("Failed to exec.", fail);
            Assert.DoesNotContain("secret", fail);
            foreach (string log in Directory.GetFiles("%PROGRAMDATA%/Namusoft/FilingBox Mega"))
                Assert.DoesNotContain("secret", File.ReadAllText(log));
        }
    }
}
