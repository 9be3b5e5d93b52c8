// Stand-in for fbmegas.exe, the MEGA agent's command-line engine (service FBMEGAS, MEGA server link),
// which MegaHelper (014) runs hidden and reads line by line. It answers the verbs MegaHelper sends from
// its arguments and its own state file (fbmegas.state.xml beside it): the installed service and its
// registry key, the account, session and device id, the mounted drive (a local folder named like the
// drive root), allowed apps, revisions, Mega Explorer apps and reported events. It talks to no server.
// One run at a time holds the state. Output: the first line is the answer ("error: ..." on failure,
// exit code 1); no blank lines, since MegaHelper stops reading at one.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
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

    // A kept content of a file: its drive path, when it was kept, its MD5 and the copy that holds it.
    public class Rev
    {
        public string Path, Time, Hash, Copy;
    }

    public class State
    {
        // Otp: the one-time code is set up (confirmed). OtpOff and NewPw are the account's settings on
        // the server (no verb sets them): it signs in without one-time codes; it must set a new password.
        public bool Installed, Mounted, Otp, OtpOff, NewPw;
        public string Letter, Server, Drive, Id, Pw, Setup, SessionId, DeviceId, OtpSecret;
        public int Port;
        public List<App> Apps = new List<App>();
        public List<Rev> Revisions = new List<Rev>();
        public List<string> Explorer = new List<string>();
        public List<string> Events = new List<string>();
    }

    public static class Program
    {
        const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\FBMEGAS";
        static readonly string StateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fbmegas.state.xml");
        static readonly string RevisionDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fbmegas.revisions");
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
        // A drive path (M:\a\b) as this system names it: the drive root is a folder named "M:".
        static string Local(string path) => path.Replace('\\', Path.DirectorySeparatorChar);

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
            if (s.Mounted) KeepRevisions();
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
                if (!string.IsNullOrEmpty(Arg("npw")))
                {
                    s.NewPw &= Arg("npw") == s.Pw;
                    s.Pw = Arg("npw");
                }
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
            if (Has("makezip")) return MakeZip();
            if (Has("explorer")) return Explorer();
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

        // The one-time code's set-up image at the path asked for. It carries the otpauth URI of the
        // account's secret, each bit a black or white square, 8 bytes a row (not a QR code).
        static void QRCode(string file)
        {
            if (string.IsNullOrEmpty(file)) return;
            if (s.OtpSecret == null)
            {
                var b = new byte[10];
                using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(b);
                const string base32 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
                s.OtpSecret = new string(Enumerable.Range(0, 16).Select(c => base32[Enumerable.Range(c * 5, 5)
                    .Aggregate(0, (v, i) => (v << 1) | ((b[i / 8] >> (7 - i % 8)) & 1))]).ToArray());
            }
            byte[] uri = Encoding.ASCII.GetBytes("otpauth://totp/" + Uri.EscapeDataString(s.Id ?? "") + "?secret=" + s.OtpSecret);
            const int m = 4;
            using (var bmp = new Bitmap(64 * m, (uri.Length + 7) / 8 * m))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                for (int i = 0; i < uri.Length * 8; i++)
                    if (((uri[i / 8] >> (7 - i % 8)) & 1) == 1)
                        g.FillRectangle(Brushes.Black, i % 64 * m, i / 64 * m, m, m);
                bmp.Save(file, ImageFormat.Png);
            }
        }

        // The program's package: its .exe and .dll files (the files the controller's own package copy
        // takes), zipped beside it.
        static int MakeZip()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory, zip = Path.Combine(dir, "fbmegas.zip");
            string[] files = Directory.GetFiles(dir, "*.exe").Concat(Directory.GetFiles(dir, "*.dll")).ToArray();
            File.Delete(zip);
            using (ZipArchive z = ZipFile.Open(zip, ZipArchiveMode.Create))
                foreach (string f in files)
                    z.CreateEntryFromFile(f, Path.GetFileName(f));
            return Ok("makezip: " + zip + " (" + files.Length + " files)");
        }

        // Mega Explorer is switched on (with a one-time code) and off for each app.
        static int Explorer()
        {
            if (s.Pw == null || s.Pw != Pw) return Fail("invalid password");
            string app = Arg("p");
            bool on = s.Explorer.Contains(app, StringComparer.OrdinalIgnoreCase);
            if (Arg("explorer") == "enable")
            {
                if (!SixDigits(Arg("otp"))) return Fail("invalid otp");
                if (on) return Fail("explorer is already enabled for " + app);
                s.Explorer.Add(app);
            }
            else if (Arg("explorer") == "disable")
            {
                if (!on) return Fail("explorer is not enabled for " + app);
                s.Explorer.RemoveAll(a => a.Equals(app, StringComparison.OrdinalIgnoreCase));
            }
            else
                return Fail("unknown explorer action " + Arg("explorer"));
            return Ok("explorer " + Arg("explorer") + "d for " + app);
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

        static string Hash(string file)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(file)));
        }

        // The engine keeps revisions of the files in the folders of apps allowed in the "rwv" (read,
        // write, version) mode. With no file-system driver to see a write, the stand-in looks at those
        // folders on each run and keeps the content of each file that changed since its last revision.
        static void KeepRevisions()
        {
            var files = s.Apps.Where(a => a.Mode == "rwv" && Directory.Exists(Local(a.Folder)))
                .SelectMany(a => Directory.GetFiles(Local(a.Folder), "*", SearchOption.AllDirectories))
                .Select(f => f.Replace(Path.DirectorySeparatorChar, '\\')).Distinct(StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                string hash = Hash(Local(file));
                if (s.Revisions.LastOrDefault(r => r.Path.Equals(file, StringComparison.OrdinalIgnoreCase))?.Hash == hash) continue;
                Directory.CreateDirectory(RevisionDir);
                string copy = Path.Combine(RevisionDir, Guid.NewGuid().ToString("N"));
                File.Copy(Local(file), copy);
                s.Revisions.Add(new Rev { Path = file, Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Hash = hash, Copy = copy });
            }
        }

        // rls lists the revisions of a file or of the files under a folder (or of paths starting with
        // what comes before a "*"), rrm removes them, rrs puts each file back to its newest revision
        // that differs from it. The controller shows "login fail" and "Invalid a passcode" as such.
        static int Revision(string verb)
        {
            if (!Known(Arg("id"), Pw)) return Fail("login fail");
            string path = Arg("path");
            if (!OnDrive(path)) return Fail("path is not on the mounted drive");
            if (verb == "rrm" && !SixDigits(Arg("otp"))) return Fail("Invalid a passcode");
            string under = path.EndsWith("*") ? path.TrimEnd('*') : path.TrimEnd('\\') + "\\";
            var revs = s.Revisions.Where(r => r.Path.Equals(path, StringComparison.OrdinalIgnoreCase)
                || r.Path.StartsWith(under, StringComparison.OrdinalIgnoreCase)).ToList();
            if (revs.Count == 0) return Fail("no revisions are kept on " + path);
            if (verb == "rls")
                return Ok(path + ": " + revs.Count + " revisions$" + string.Join("$", revs.Select(r => r.Time + " " + r.Path)));
            if (verb == "rrm")
            {
                foreach (Rev r in revs)
                {
                    File.Delete(r.Copy);
                    s.Revisions.Remove(r);
                }
                return Ok(path + ": " + revs.Count + " revisions removed");
            }
            int restored = 0;
            foreach (var file in revs.GroupBy(r => r.Path, StringComparer.OrdinalIgnoreCase))
            {
                string local = Local(file.Key), hash = File.Exists(local) ? Hash(local) : null;
                Rev back = file.LastOrDefault(r => r.Hash != hash);
                if (back == null) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                File.Copy(back.Copy, local, true);
                restored++;
            }
            return restored == 0 ? Fail(path + " is as its revisions") : Ok(path + ": " + restored + " files restored");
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
            if (Has("account") && Has("two"))
            {
                // While the one-time code is to be set up, its set-up image. The answer: "useotp=1"
                // alone when the account signs in with its code; else result=1 (password kept), 2 (new
                // password) or 3 (new password, code not set up), with useotp=1 if it uses codes.
                if (!s.OtpOff && !s.Otp) QRCode(Arg("q"));
                if (!s.OtpOff && s.Otp && !s.NewPw) return Ok("useotp=1");
                return Ok("result=" + (!s.NewPw ? 1 : s.Otp ? 2 : 3) + " useotp=" + (s.OtpOff ? 0 : 1));
            }
            if (Has("account")) return Ok("account: success");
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
                if (Arg("setupconfirm") != "1" && !s.Otp) return Fail("the one-time code is not set up");
                if (Arg("setupconfirm") == "1" && s.OtpSecret == null) return Fail("no one-time code set-up was given");
                s.Otp = true;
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
