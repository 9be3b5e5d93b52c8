// Stand-in for the native drive engine behind GrpClient (its file-system driver and the server link):
// the state it keeps and the paths it maps. A mounted drive or named folder is a local folder under
// the engine root (environment variable GRPENGINE_ROOT, default <temp>/GrpEngine): server path /a/b
// is <root>/server/a/b. The state is one JSON file in the root, shared by every process that loads
// GrpClient, as the agents and the Explorer extensions share the real engine and its server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal class Mount
{
    public string Id = Guid.NewGuid().ToString();
    public string Letter;       // drive letter; null for a named folder
    public string Name;         // named folder name
    public string Label;
    public string ServerPath;   // null for a local secured drive
    public string Dir;          // the local folder; null for the wrap-up drive, which only holds named folders
    public string User;
    public int Type;            // client type: 1 Box, 2 Mini, 3 BoxS
    public int Kind;            // named folder kind: 1 private, 2 organization, 3 project/share
    public bool Org, OrgAdmin, ReadOnly, Wrapup, Offline;
    public string OrgId;
    public long MaxSize;
    public int Pid = Process.GetCurrentProcess().Id;
}

internal class Revision
{
    public long Size;
    public string Time, User, Comment, Copy, Hash;
}

/// <summary>
/// What the engine knows of one file, keyed by its full local path.
/// </summary>
internal class Mark
{
    public string Owner, LockType;
    public bool Access;
    public List<string> Instant = new List<string>();   // processes given instant access
    public string Coauthor;                             // user who opened co-authoring
    public List<string[]> Tags = new List<string[]>();  // tag, user id
    public int SecureLevel;
    public string SecureExtra;
    public bool SecureOpen;
    public List<Revision> Revisions = new List<Revision>();

    public bool IsEmpty()
    {
        return Owner == null && !Access && Instant.Count == 0 && Coauthor == null && Tags.Count == 0 && SecureLevel == 0 && Revisions.Count == 0;
    }
}

internal class Entry
{
    public string File, Path, Relative_path, User_id, Date, Operation, Org_id;
    public bool Org, View;
}

internal class ApplianceUser
{
    public string Name, Password;
}

internal class EngineState
{
    public List<Mount> Mounts = new List<Mount>();
    public Dictionary<string, Mark> Files = new Dictionary<string, Mark>(StringComparer.OrdinalIgnoreCase);
    public List<Entry> History = new List<Entry>();
    public Dictionary<string, ApplianceUser> Users = new Dictionary<string, ApplianceUser>();
    public string Admin;
    public Dictionary<long, string> Reviews = new Dictionary<long, string>();
    public long LastReview;
    public List<JObject> Events = new List<JObject>();
    public List<JObject> Takeouts = new List<JObject>();
    public JObject Update;
    // Server policy and appliance setup: the calls below change some keys, the rest are edited in the file.
    public JObject Policy = JObject.FromObject(new { secure_mode = false, manual_lock_mode = false, manual_access_mode = false, trust_file_explorer = false, folder_naming_rules = false, org_prohibition_use = "N", org_prohibition_depth = 0 });
    public JObject Setup = JObject.FromObject(new { preparing_storage = "false", file_encryption = "false", cloud_type = "", push_enabled = "false", push_server_address = "127.0.0.1", push_server_port = 0, push_domain = "", backup_enabled = false, restore_enabled = false, update_enabled = false, two_factor_authentication = "false", fake_file_mode = "false", expired_key_license = false, unlock_period = 3 });
}

internal partial class Module1
{
    static readonly object Gate = new object();

    static string Root
    {
        get { return Environment.GetEnvironmentVariable("GRPENGINE_ROOT") ?? Path.Combine(Path.GetTempPath(), "GrpEngine"); }
    }

    static string lastError = "";
    static string logPath;

    static void Fail(string message)
    {
        lastError = message;
        if (logPath != null)
            File.AppendAllText(logPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
    }

    /// <summary>
    /// Runs op on the state, loaded and saved under a byte-range lock on the state lock file, which
    /// other processes wait for (under Mono a share mode excludes only within its own process).
    /// </summary>
    static T Use<T>(Func<EngineState, T> op)
    {
        lock (Gate)
        {
            Directory.CreateDirectory(Root);
            using (FileStream guard = new FileStream(Path.Combine(Root, "state.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                while (true)
                {
                    try { guard.Lock(0, 1); break; }
                    catch (IOException) { Thread.Sleep(10); }
                }
                string file = Path.Combine(Root, "state.json");
                EngineState st = File.Exists(file) ? JsonConvert.DeserializeObject<EngineState>(File.ReadAllText(file)) : new EngineState();
                // Drives of agents that have ended went with them.
                st.Mounts.RemoveAll(m => !Alive(m.Pid));
                T result = op(st);
                File.WriteAllText(file, JsonConvert.SerializeObject(st, Formatting.Indented));
                return result;
            }
        }
    }

    static void Use(Action<EngineState> op)
    {
        Use(st => { op(st); return 0; });
    }

    static bool Alive(int pid)
    {
        try { return !Process.GetProcessById(pid).HasExited; }
        catch (ArgumentException) { return false; }
    }

    static string ServerDir(string serverPath)
    {
        return Path.GetFullPath(Path.Combine(Root, "server", serverPath.Trim('/').Replace('/', Path.DirectorySeparatorChar)));
    }

    static bool Under(string path, string prefix)
    {
        prefix = prefix.TrimEnd('/');
        return path.Equals(prefix, StringComparison.OrdinalIgnoreCase) || path.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Finds the mount that holds a path given as a drive path (Z:\a), a named folder under the
    /// wrap-up drive (W:\Name\a) or on a share (\\host\Name\a), a local path, or a server path
    /// (/a); rel gets the rest of the path, '/'-separated.
    /// </summary>
    static Mount Find(EngineState st, string path, out string rel)
    {
        rel = "";
        if (string.IsNullOrEmpty(path))
            return null;
        string p = path.Replace('\\', '/');
        Mount m = null;
        if (p.Length > 1 && p[1] == ':')
        {
            m = st.Mounts.Find(x => x.Letter == p.Substring(0, 1).ToUpper());
            p = p.Substring(2);
            if (m != null && m.Wrapup)
                m = Named(st, ref p);
        }
        else if (p.StartsWith("//"))
        {
            int share = p.IndexOf('/', 2);
            p = share < 0 ? "" : p.Substring(share);
            m = Named(st, ref p);
        }
        else
        {
            string full = Path.GetFullPath(path).Replace('\\', '/');
            m = st.Mounts.Find(x => x.Dir != null && Under(full, x.Dir.Replace('\\', '/')));
            if (m != null)
                p = full.Substring(m.Dir.TrimEnd('/', '\\').Length);
            else
            {
                foreach (Mount x in st.Mounts)
                    if (x.ServerPath != null && Under(p, x.ServerPath) && (m == null || x.ServerPath.Length > m.ServerPath.Length))
                        m = x;
                if (m != null)
                    p = p.Substring(m.ServerPath.TrimEnd('/').Length);
            }
        }
        rel = p.Trim('/');
        return m;
    }

    static Mount Named(EngineState st, ref string p)
    {
        string[] parts = p.Trim('/').Split(new[] { '/' }, 2);
        p = parts.Length > 1 ? parts[1] : "";
        string name = parts[0];
        return st.Mounts.Find(x => x.Name != null && x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    static string Real(Mount m, string rel)
    {
        return Path.GetFullPath(rel.Length == 0 ? m.Dir : Path.Combine(m.Dir, rel.Replace('/', Path.DirectorySeparatorChar)));
    }

    static string Server(Mount m, string rel)
    {
        if (m.ServerPath == null)
            return "";
        return rel.Length == 0 ? m.ServerPath : m.ServerPath.TrimEnd('/') + "/" + rel;
    }

    static string Local(EngineState st, Mount m, string rel)
    {
        string tail = rel.Length == 0 ? "" : "\\" + rel.Replace('/', '\\');
        if (m.Letter != null)
            return m.Letter + ":" + (tail.Length == 0 ? "\\" : tail);
        Mount wrapup = st.Mounts.Find(x => x.Wrapup);
        return (wrapup != null ? wrapup.Letter + ":\\" : "\\\\localhost\\") + m.Name + tail;
    }

    /// <summary>
    /// Runs op on the mark of a file on a mounted drive, with the user who mounted that drive;
    /// a path on no drive gives fallback.
    /// </summary>
    static T OnFile<T>(string path, T fallback, Func<EngineState, Mount, string, Mark, T> op)
    {
        return Use(st =>
        {
            Mount m = Find(st, path, out string rel);
            if (m == null || m.Dir == null)
            {
                Fail($"{path} is on no mounted drive");
                return fallback;
            }
            string key = Real(m, rel);
            if (!st.Files.TryGetValue(key, out Mark k))
                k = new Mark();
            T result = op(st, m, rel, k);
            if (k.IsEmpty())
                st.Files.Remove(key);
            else
                st.Files[key] = k;
            return result;
        });
    }

    static string NameOf(EngineState st, string user)
    {
        return st.Users.TryGetValue(user, out ApplianceUser u) ? u.Name : user;
    }

    // "Name(ID)", the form the callers take the user id out of.
    static string Who(EngineState st, string user)
    {
        return $"{NameOf(st, user)}({user})";
    }

    static string Now()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    static void Record(EngineState st, Mount m, string rel, string operation, bool view)
    {
        st.History.Add(new Entry { File = Real(m, rel), Path = Server(m, rel), Relative_path = "/" + rel, User_id = m.User, Date = Now(), Operation = operation, Org = m.Org || m.Kind == 2, Org_id = m.OrgId, View = view });
    }

    static string Hash(byte[] data)
    {
        using (SHA256 sha = SHA256.Create())
            return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", "");
    }

    static string Hash(string text)
    {
        return text == null ? null : Hash(Encoding.UTF8.GetBytes(text));
    }

    static string Json(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    static string TrueFalse(bool value)
    {
        return value ? "true" : "false";
    }

    static long Used(string dir)
    {
        if (dir == null || !Directory.Exists(dir))
            return 0;
        long size = 0;
        foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            size += new FileInfo(f).Length;
        return size;
    }
}
