// Stand-in for fbmegas.exe, the MEGA agent's command-line engine (service FBMEGAS, MEGA server link),
// which MegaHelper (014) runs hidden and reads line by line. It answers the verbs MegaHelper sends from
// its arguments and its own state file (fbmegas.state.xml beside it): the installed service and its
// registry key, the account, session and device id, the mounted drive (a local folder named like the
// drive root), allowed apps and reported events. It talks to no server. Output: the first line is the
// answer ("error: ..." on failure, exit code 1); no blank lines, since MegaHelper stops reading at one.
// One run at a time holds the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace Fbmegas
{
    public class App
    {
        public string Ip, Mode, Path, Folder;
        public bool Active;
    }

    public class State
    {
        public bool Installed, Mounted, Otp;
        public string Letter, Server, Drive, Id, Pw, Setup, SessionId, DeviceId;
        public int Port;
        public List<App> Apps = new List<App>();
        public List<string> Events = new List<string>();
    }

    public static class Program
    {
        const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\FBMEGAS";
        static readonly string StateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fbmegas.state.xml");
        static readonly Dictionary<string, string> opts = new Dictionary<string, string>();
        static State s;

        public static int Main(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith("-")) continue;
                bool hasValue = i + 1 < args.Length && !args[i + 1].StartsWith("-");
                opts[args[i].Substring(1)] = hasValue ? args[++i] : "";
            }
            var xs = new XmlSerializer(typeof(State));
            // The run holds the state from read to write: a byte-range lock on a file beside it, which
            // the system drops when the process ends. A run that finds it taken waits its turn.
            using (var held = new FileStream(StateFile + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                while (true)
                    try { held.Lock(0, 1); break; }
                    catch (IOException) { Thread.Sleep(20); }
                if (File.Exists(StateFile))
                    using (var f = File.OpenRead(StateFile)) s = (State)xs.Deserialize(f);
                else
                    s = new State();

                int exit = Run();
                // Written whole beside it, then put in its place.
                string tmp = StateFile + ".tmp";
                using (var f = File.Create(tmp)) xs.Serialize(f, s);
                if (File.Exists(StateFile)) File.Replace(tmp, StateFile, null);
                else File.Move(tmp, StateFile);
                return exit;
            }
        }

        static string Arg(string key) => opts.TryGetValue(key, out string v) ? v : null;
        static bool Has(string key) => opts.ContainsKey(key);
        static string Pw => Arg("pw") ?? Arg("pwd");
        static bool Known(string id, string pw) => s.Id != null && s.Id == id && s.Pw == pw;
        static bool SixDigits(string otp) => otp != null && otp.Length == 6 && otp.All(char.IsDigit);
        static bool OnDrive(string path) => s.Mounted && path != null && path.StartsWith(s.Letter + ":", StringComparison.OrdinalIgnoreCase);

        static int Ok(string line)
        {
            Console.WriteLine(line);
            return 0;
        }

        static int Fail(string why)
        {
            Console.WriteLine("error: " + why);
            return 1;
        }

        static int Run()
        {
            if (Has("mega2")) return Mega2();
            if (Has("alwapp")) return AlwApp();
            if (Has("verify"))
            {
                if (!Known(Arg("id"), Pw)) return Fail("invalid id or password");
                if (!Has("otp")) return Ok("verify: success");
                if (!SixDigits(Arg("otp"))) return Fail("invalid otp");
                if (Has("setup")) s.Otp = true;
                return Ok("verify otp: success");
            }
            if (Has("setup")) return Setup();
            if (Has("install"))
            {
                if (s.Installed) return Fail("service FBMEGAS is already installed");
                s.Installed = true;
                s.Letter = Arg("install");
                s.Server = Arg("addr");
                s.Port = int.Parse(Arg("port"));
                s.Drive = Arg("drive");
                Mount(false);
                return Ok("install: success");
            }
            if (Has("remove"))
            {
                if (!s.Installed) return Fail("service FBMEGAS is not installed");
                s.Installed = s.Mounted = false;
                Registry.LocalMachine.DeleteSubKeyTree(ServiceKey, false);
                return Ok("remove: success");
            }
            if (Has("start"))
            {
                if (!s.Installed) return Fail("service FBMEGAS is not installed");
                if (!Known(Arg("id"), Pw)) return Fail("invalid id or password");
                if (!string.IsNullOrEmpty(Arg("npw"))) s.Pw = Arg("npw");
                if (Arg("notp") == "true") s.Otp = true;
                Directory.CreateDirectory(s.Letter + @":\");
                Mount(true);
                return Ok("start: " + s.Letter + ": mounted");
            }
            if (Has("stop"))
            {
                if (!s.Mounted) return Fail("no drive is mounted");
                if (!Known(Arg("id"), Pw)) return Fail("invalid id or password");
                Mount(false);
                return Ok("stop: " + s.Letter + ": unmounted");
            }
            if (Has("makezip")) return Ok("makezip: success");
            if (Has("explorer"))
            {
                if (s.Pw == null || s.Pw != Pw) return Fail("invalid password");
                return Ok("explorer " + Arg("explorer") + "d for " + Arg("p"));
            }
            string verb = new[] { "rls", "rrm", "rrs" }.FirstOrDefault(Has);
            if (verb != null) return Revision(verb);
            return Fail("unknown command");
        }

        // The service's registry key, as the service keeps it: drive letter, server, port and mount state.
        static void Mount(bool mounted)
        {
            s.Mounted = mounted;
            using (var rk = Registry.LocalMachine.CreateSubKey(ServiceKey))
            {
                rk.SetValue("Drive", s.Letter);
                rk.SetValue("Server", s.Server);
                rk.SetValue("Port", s.Port, RegistryValueKind.DWord);
                rk.SetValue("Message", mounted ? "mounted" : "unmounted");
            }
        }

        static int Setup()
        {
            if (Has("check"))
                return s.Setup == "Finish" && s.Pw == Pw ? Ok("setup: finished") : Fail("admin setup is not finished");
            if (Has("finish"))
            {
                if (s.Setup != "Register" || s.Pw != Pw) return Fail("admin setup is not registered");
                s.Setup = "Finish";
                return Ok("setup: finished");
            }
            s.Id = Arg("t");
            s.Pw = Pw;
            s.Setup = "Register";
            QRCode(Arg("q"));
            return Ok("setup: registered " + s.Id);
        }

        // A blank placeholder image where the real engine draws the OTP QR code.
        static void QRCode(string file)
        {
            if (string.IsNullOrEmpty(file)) return;
            using (var bmp = new System.Drawing.Bitmap(21, 21))
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
        }

        static int AlwApp()
        {
            if (!Known(Arg("id"), Pw)) return Fail("invalid id or password");
            if (Has("list"))
            {
                Console.WriteLine("count=" + s.Apps.Count);
                foreach (var a in s.Apps)
                    Console.WriteLine(string.Join("\t", a.Ip, a.Mode, a.Path, a.Active, a.Folder.Substring(2).Replace('\\', '/')));
                return 0;
            }
            string folder = Arg("d");
            if (!OnDrive(folder)) return Fail("folder is not on the mounted drive");
            if (s.Otp && !SixDigits(Arg("otp"))) return Fail("invalid otp");
            // The helper sends rw, r, ao or rwv; the list names read-only "ro".
            if (!Has("rm") && !new[] { "rw", "r", "ao", "rwv" }.Contains(Arg("o"))) return Fail("unknown mode " + Arg("o"));
            App app = s.Apps.FirstOrDefault(a => a.Path.Equals(Arg("p"), StringComparison.OrdinalIgnoreCase)
                && a.Folder.Equals(folder, StringComparison.OrdinalIgnoreCase));
            if (Has("add"))
            {
                if (app != null) return Fail("app is already allowed on the folder");
                app = new App { Path = Arg("p"), Folder = folder, Ip = LocalIp() };
                s.Apps.Add(app);
            }
            else if (app == null)
                return Fail("app is not allowed on the folder");
            else if (Has("rm"))
            {
                s.Apps.Remove(app);
                return Ok("alwapp rm: success");
            }
            app.Mode = Arg("o") == "r" ? "ro" : Arg("o");
            app.Active = Arg("active") == "true";
            return Ok("alwapp: success");
        }

        static string LocalIp() => Dns.GetHostAddresses(Dns.GetHostName())
            .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? IPAddress.Loopback.ToString();

        // Revisions are kept under allowed apps in the "rwv" (read, write, version) mode.
        static int Revision(string verb)
        {
            if (!Known(Arg("id"), Pw)) return Fail("invalid id or password");
            string path = Arg("path");
            if (!OnDrive(path)) return Fail("path is not on the mounted drive");
            if (verb == "rrm" && !SixDigits(Arg("otp"))) return Fail("invalid otp");
            var apps = s.Apps.Where(a => a.Mode == "rwv" && path.StartsWith(a.Folder, StringComparison.OrdinalIgnoreCase)).ToList();
            if (apps.Count == 0) return Fail("no revisions are kept on " + path);
            if (verb == "rls") return Ok(path + ": revisions kept for$" + string.Join("$", apps.Select(a => a.Path)));
            return Ok(path + (verb == "rrm" ? ": revisions removed" : ": revisions restored"));
        }

        static int Mega2()
        {
            if (Has("copy")) return Fail("no downloaded package to copy");
            string id = Arg("id") ?? Arg("t");
            if (Has("account") && !Has("two") && s.Id == null)
            {
                s.Id = id;
                s.Pw = Pw;
            }
            if (!Known(id, Pw)) return Fail("invalid id or password");
            if (Has("account"))
                return Has("two") ? Ok(s.Otp ? "useotp=1" : "result=1 useotp=0") : Ok("account: success");
            if (Has("session"))
            {
                if (!Has("release"))
                {
                    s.SessionId = Guid.NewGuid().ToString("N");
                    using (var md5 = MD5.Create())
                        s.DeviceId = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + id))).Replace("-", "").Substring(0, 12);
                    return Ok("sessionid:" + s.SessionId + ",deviceid:" + s.DeviceId);
                }
                if (s.SessionId == null || s.SessionId != Arg("sessionid")) return Fail("no such session");
                s.SessionId = null;
                return Ok("session released");
            }
            if (Has("totp"))
            {
                if (!SixDigits(Arg("otp"))) return Fail("invalid otp");
                if (Arg("setupconfirm") == "1") s.Otp = true;
                return Ok("totp: success");
            }
            if (s.SessionId == null) return Fail("not logged in");
            if (Has("logout"))
            {
                s.SessionId = null;
                return Ok("logout: success");
            }
            if (Has("getpackage") || Has("update"))
                return s.SessionId != Arg("sessionid") ? Fail("no such session") : Fail("no new package");
            if (Arg("device") != s.DeviceId) return Fail("device " + Arg("device") + " is not logged in");
            if (Has("heartbeat")) return Ok("heartbeat: alive");
            if (Has("addevent"))
            {
                s.Events.Add(string.Join(" ", Arg("type"), Arg("ip"), Arg("key"), Arg("value")));
                return Ok("addevent: success");
            }
            return Fail("unknown command");
        }
    }
}
