// Stand-in for the native drive engine behind GrpClient (its file-system driver and the server link):
// the Module1 entry points that BridgeWrapper and GrpClientNetWrapper call, under the names they call.
// The engine's server is this machine; drives are local folders (see EngineState.cs). It raises the
// report callback for mount (1), unmount (100), folder refresh (1017) and live update (920-934) from its
// own thread, in order, after the call that caused the report.
// Its licence and product-key answers always refuse.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using GrpClient;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

public struct HWND__
{
}

/// <summary>
/// One caller of the engine: the bridge (xak) or an agent's client type (asu), with the cursors
/// its GetFirst/GetNext calls walk.
/// </summary>
internal class Client
{
    public Queue<string> Locks = new Queue<string>();
    public Queue<string> History = new Queue<string>();
    public List<string> Opened = new List<string>();
}

internal unsafe partial class Module1
{
    const string DrivesKey = @"software\EldaDex\Box\Drives";
    static readonly int Pid = System.Diagnostics.Process.GetCurrentProcess().Id;
    static readonly Client bridge = new Client();
    static readonly Dictionary<int, Client> agents = new Dictionary<int, Client>();
    static readonly Dictionary<string, FileSystemWatcher> watchers = new Dictionary<string, FileSystemWatcher>();
    static string socialToken;

    #region Plumbing

    internal static Client xak() { return bridge; }

    internal static Client OpenedDocuments() { return bridge; }

    internal static Client Logger() { return bridge; }

    /// <summary>
    /// The agent of a client type, while a drive of that type is mounted.
    /// </summary>
    internal static Client asu(int clientType)
    {
        if (!Use(st => st.Mounts.Exists(m => m.Type == clientType)))
            return null;
        lock (agents)
        {
            if (!agents.TryGetValue(clientType, out Client c))
                agents[clientType] = c = new Client();
            return c;
        }
    }

    internal static string bee(string value) { return value; }

    internal static string bef(string value) { return value; }

    // UTF-8 copies handed to and from the engine live until the next call on the same thread has
    // read its arguments.
    [ThreadStatic] static List<IntPtr> temporaries;
    [ThreadStatic] static bool consumed;

    static sbyte* Temp(string value)
    {
        if (temporaries == null)
            temporaries = new List<IntPtr>();
        if (consumed)
        {
            temporaries.ForEach(Marshal.FreeHGlobal);
            temporaries.Clear();
            consumed = false;
        }
        if (value == null)
            return null;
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        IntPtr p = Marshal.AllocHGlobal(bytes.Length + 1);
        Marshal.Copy(bytes, 0, p, bytes.Length);
        Marshal.WriteByte(p, bytes.Length, 0);
        temporaries.Add(p);
        return (sbyte*)p;
    }

    internal static sbyte* rza(string value) { return Temp(value); }

    internal static string Utf8ToString(sbyte* value)
    {
        if (value == null)
            return null;
        int length = 0;
        while (value[length] != 0)
            length++;
        return new string(value, 0, length, Encoding.UTF8);
    }

    static string S(sbyte* value)
    {
        consumed = true;
        return Utf8ToString(value);
    }

    static string DriveLetter(sbyte letter)
    {
        consumed = true;
        return ((char)(byte)letter).ToString().ToUpper();
    }

    static sbyte* R(string value) { return Temp(value); }

    static readonly BlockingCollection<Tuple<uint, string>> reports = new BlockingCollection<Tuple<uint, string>>();
    static Thread reporter;

    /// <summary>
    /// Queues a report; the engine's own thread raises the reports in order, after the call returns.
    /// </summary>
    static void Report(uint code, string param1)
    {
        lock (reports)
        {
            if (reporter == null)
            {
                reporter = new Thread(() =>
                {
                    foreach (Tuple<uint, string> r in reports.GetConsumingEnumerable())
                        if (BridgeWrapper.reportCallbackFunc != null)
                            BridgeWrapper.CallReport(r.Item1, r.Item2, "");
                }) { IsBackground = true };
                reporter.Start();
            }
            reports.Add(Tuple.Create(code, param1));
        }
    }

    #endregion

    #region Engine life

    internal static bool Init(Client h, sbyte* startupPath, bool secureMode, sbyte* serverIP, ushort serverPort)
    {
        Use(st => { st.Policy["secure_mode"] = secureMode; });
        return true;
    }

    internal static void SetLogPath(Client h, sbyte* path) { logPath = S(path); }

    internal static sbyte* GetLastError(Client h) { return R(lastError); }

    internal static void Release(Client h)
    {
        lock (watchers)
        {
            foreach (FileSystemWatcher w in watchers.Values)
                w.Dispose();
            watchers.Clear();
        }
    }

    internal static void Shutdown(Client h) { UnmountAll(h); }

    // Nothing runs in the background to put to sleep.
    internal static void StartSleepMode(Client h) { }

    internal static void ReleaseErrorReport(Client h, sbyte* fileName) { File.WriteAllText(S(fileName), lastError); }

    #endregion

    #region Server link

    static List<string> LocalAddresses()
    {
        return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up)
            .SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address)
            .Where(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)).Select(a => a.ToString()).ToList();
    }

    /// <summary>
    /// The engine's server is this machine, under any of its names or addresses.
    /// </summary>
    static bool Reachable(string address)
    {
        if (address == "localhost" || string.Equals(address, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
            || (IPAddress.TryParse(address, out IPAddress a) && (IPAddress.IsLoopback(a) || LocalAddresses().Contains(a.ToString()))))
            return true;
        Fail($"cannot connect to the server {address}");
        return false;
    }

    internal static sbyte* GetServerConfiguration(Client h, sbyte letter)
    {
        string l = DriveLetter(letter);
        return R(Use(st => st.Mounts.Exists(m => m.Letter == l) ? st.Policy.ToString() : null));
    }

    internal static sbyte* GetServerConfigurationEx(Client h, sbyte* serverAddress, uint port)
    {
        return R(Reachable(S(serverAddress)) ? Use(st => st.Policy.ToString()) : null);
    }

    internal static bool CheckConnectable(Client h, sbyte* serverAddress, uint port) { return Reachable(S(serverAddress)); }

    internal static sbyte* GetMacAddress(Client h)
    {
        NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up
            && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
        return R(nic == null ? "" : string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))));
    }

    internal static bool SetSocialLogin(Client h, sbyte* accessToken)
    {
        socialToken = S(accessToken);
        return !string.IsNullOrEmpty(socialToken);
    }

    internal static void ResetSocialLogin(Client h) { socialToken = null; }

    internal static bool RegisterSession(Client h) { return Use(st => st.Mounts.Exists(m => m.Pid == Pid)); }

    // The session ends with the mounts; nothing else holds it.
    internal static void UnregisterSession(Client h) { }

    #endregion

    #region Mounts

    static bool AddMount(Mount m)
    {
        bool added = Use(st =>
        {
            if (st.Mounts.Exists(x => m.Letter != null ? x.Letter == m.Letter : x.Name == m.Name))
            {
                Fail($"{m.Letter ?? m.Name} is already mounted");
                return false;
            }
            if (m.Dir != null)
                Directory.CreateDirectory(m.Dir);
            st.Mounts.Add(m);
            return true;
        });
        if (!added)
            return false;
        if (m.Dir != null)
            Watch(m);
        if (m.Letter != null)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(DrivesKey))
                key.SetValue(m.Letter, m.Type.ToString());
            Report(1, m.Letter);
        }
        return true;
    }

    static bool RemoveMounts(Predicate<Mount> which)
    {
        List<Mount> gone = Use(st =>
        {
            List<Mount> found = st.Mounts.FindAll(which);
            st.Mounts.RemoveAll(which);
            return found;
        });
        foreach (Mount m in gone)
        {
            lock (watchers)
            {
                if (watchers.TryGetValue(m.Id, out FileSystemWatcher w))
                    w.Dispose();
                watchers.Remove(m.Id);
            }
            if (m.Letter != null)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(DrivesKey))
                    key.DeleteValue(m.Letter, false);
                Report(100, m.Letter);
            }
        }
        return gone.Count > 0;
    }

    /// <summary>
    /// What the driver sees of writes to the drive becomes its file history.
    /// </summary>
    static void Watch(Mount m)
    {
        FileSystemWatcher w = new FileSystemWatcher(m.Dir) { IncludeSubdirectories = true };
        FileSystemEventHandler changed = (s, e) => Changed(m.Id, e.FullPath, e.ChangeType == WatcherChangeTypes.Created ? "CREATE" : e.ChangeType == WatcherChangeTypes.Deleted ? "DELETE" : "UPDATE");
        w.Created += changed;
        w.Changed += changed;
        w.Deleted += changed;
        w.Renamed += (s, e) => Changed(m.Id, e.FullPath, "MOVE");
        w.EnableRaisingEvents = true;
        lock (watchers)
            watchers[m.Id] = w;
    }

    static void Changed(string mountId, string path, string operation)
    {
        if (operation == "UPDATE" && Directory.Exists(path))
            return;
        Use(st =>
        {
            Mount m = st.Mounts.Find(x => x.Id == mountId);
            if (m == null)
                return;
            string rel = path.Substring(m.Dir.Length).Replace('\\', '/').Trim('/');
            Entry last = st.History.LastOrDefault(e => e.File == Real(m, rel));
            // One save raises several change events.
            if (last == null || last.Operation != operation || last.Date != Now())
                Record(st, m, rel, operation, false);
        });
    }

    internal static bool MountDriver(Client h, sbyte* serverIP, uint serverPort, sbyte* path, sbyte* userID, sbyte* password, sbyte letter, sbyte* label, sbyte* trashFolder, sbyte* folderId, sbyte* trashId, sbyte* corporationId, long maxSize, sbyte* maxSizeBasePath, sbyte* clientVersion, bool @readonly, int mediaType, bool manualLockMode, bool isOrganizationDrive, bool isAdministratorOfOrganization, sbyte* organizationId)
    {
        string server = S(path);
        Mount m = new Mount { Letter = DriveLetter(letter), Label = S(label), ServerPath = server, Dir = ServerDir(server), User = S(userID), Type = 1, MaxSize = maxSize, ReadOnly = @readonly, Org = isOrganizationDrive, OrgAdmin = isAdministratorOfOrganization, OrgId = S(organizationId) };
        return Reachable(S(serverIP)) && AddMount(m);
    }

    internal static bool MountVaultDriver(Client h, sbyte* serverIP, uint serverPort, sbyte* userID, sbyte* password, sbyte* securityKey, sbyte letter, sbyte* label, sbyte* clientVersion)
    {
        string user = S(userID), server = "/vault/" + user;
        return Reachable(S(serverIP)) && AddMount(new Mount { Letter = DriveLetter(letter), Label = S(label), ServerPath = server, Dir = ServerDir(server), User = user, Type = 1 });
    }

    internal static bool WrapupDrivesMount(Client h, sbyte letter, sbyte* label, int mediaType)
    {
        return AddMount(new Mount { Letter = DriveLetter(letter), Label = S(label), Type = 1, Wrapup = true });
    }

    internal static bool AddNamedFolder(Client h, sbyte* serverIP, uint serverPort, sbyte* path, sbyte* name, sbyte* userID, sbyte* password, sbyte* trashFolder, sbyte* folderId, sbyte* trashId, sbyte* corporationId, long maxSize, sbyte* maxSizeBasePath, sbyte* clientVersion, bool @readonly, bool manualLockMode, bool isOrganizationFolder, bool isAdministratorOfOrganization, sbyte* organizationId, uint folderKind)
    {
        string server = S(path);
        Mount m = new Mount { Name = S(name), Label = S(name), ServerPath = server, Dir = ServerDir(server), User = S(userID), Type = 1, Kind = (int)folderKind, MaxSize = maxSize, ReadOnly = @readonly, Org = isOrganizationFolder, OrgAdmin = isAdministratorOfOrganization, OrgId = S(organizationId) };
        return Reachable(S(serverIP)) && AddMount(m);
    }

    internal static bool RemoveNamedFolder(Client h, sbyte* name)
    {
        string n = S(name);
        return RemoveMounts(m => n.Equals(m.Name, StringComparison.OrdinalIgnoreCase));
    }

    internal static bool MountSecuredDriver(Client h, sbyte* mountPath, sbyte* securityKey, sbyte letter, sbyte* label, long maxSize)
    {
        return AddMount(new Mount { Letter = DriveLetter(letter), Label = S(label), Dir = Path.GetFullPath(S(mountPath)), Type = 3, MaxSize = maxSize, Offline = true, User = Environment.UserName });
    }

    // The stand-in's server keeps no cloud drives.
    internal static int MountFilingDiskCloudDrives(Client h, sbyte* userId, sbyte* password, sbyte* clientVersion)
    {
        return 0;
    }

    internal static bool Unmount(Client h, sbyte letter)
    {
        string l = DriveLetter(letter);
        return RemoveMounts(m => m.Letter == l);
    }

    internal static void UnmountAll(Client h) { RemoveMounts(m => m.Pid == Pid); }

    static Mount Drive(EngineState st, sbyte letter)
    {
        string l = DriveLetter(letter);
        return st.Mounts.Find(m => m.Letter == l);
    }

    internal static bool IsOffLineLocalDriver(Client h, sbyte letter) { return Use(st => Drive(st, letter)?.Offline ?? false); }

    internal static sbyte* GetDeviceID(Client h, sbyte letter, bool unused) { return R(Use(st => Drive(st, letter)?.Id)); }

    internal static sbyte* GetClientAddress(Client h, sbyte letter)
    {
        return R(Use(st => Drive(st, letter) == null ? "" : LocalAddresses().FirstOrDefault() ?? "127.0.0.1"));
    }

    internal static long GetVolumeSize(Client h, sbyte letter)
    {
        Mount m = Use(st => Drive(st, letter));
        if (m == null)
            return 0;
        return m.MaxSize > 0 ? m.MaxSize : new DriveInfo(Path.GetPathRoot(m.Dir ?? Path.GetFullPath(Root))).TotalSize;
    }

    internal static long GetVolumeFreeSize(Client h, sbyte letter)
    {
        Mount m = Use(st => Drive(st, letter));
        if (m == null)
            return 0;
        return m.MaxSize > 0 ? m.MaxSize - Used(m.Dir) : new DriveInfo(Path.GetPathRoot(m.Dir ?? Path.GetFullPath(Root))).AvailableFreeSpace;
    }

    internal static sbyte* GetNamedFolderSizeInfo(Client h, sbyte* name)
    {
        string n = S(name);
        Mount m = Use(st => st.Mounts.Find(x => n.Equals(x.Name, StringComparison.OrdinalIgnoreCase)));
        return R(m == null ? Json(new { result = "false" }) : Json(new { result = "true", used_size = Used(m.Dir), max_size = m.MaxSize }));
    }

    internal static sbyte* ConvertToServerPath(Client h, sbyte* localPath)
    {
        string path = S(localPath);
        return R(Use(st => { Mount m = Find(st, path, out string rel); return m == null ? "" : Server(m, rel); }));
    }

    static string ToLocal(string serverPath)
    {
        return Use(st => { Mount m = Find(st, serverPath, out string rel); return m == null ? "" : Local(st, m, rel); });
    }

    internal static sbyte* ConvertToLocalPath(Client h, sbyte* serverPath) { return R(ToLocal(S(serverPath))); }

    // getConvertServerToPath: the server path of a drive path, keeping a trailing separator
    // ("X:\a\" gives "/srv/a/"), as the Box extension measures folder depths on it.
    internal static string ConvertToServerPath(Client h, string path)
    {
        string server = Use(st => { Mount m = Find(st, path, out string rel); return m == null ? "" : Server(m, rel); });
        return server.Length > 0 && (path.EndsWith("\\") || path.EndsWith("/")) ? server.TrimEnd('/') + "/" : server;
    }

    #endregion

    #region Locks, access, secure documents, co-authoring

    static string Locked(EngineState st, Mount m, string rel, Mark k, bool result)
    {
        return Json(new
        {
            result = TrueFalse(result),
            locked = TrueFalse(k.Owner != null),
            type = k.LockType ?? "",
            owner = k.Owner == null ? "" : Who(st, k.Owner),
            unlockable = TrueFalse(k.Owner != null && k.Owner == m.User),
            local_path = Local(st, m, rel),
            access_file = TrueFalse(k.Access || k.Instant.Count > 0),
            coauthor_file = TrueFalse(k.Coauthor != null),
            secure_doc = TrueFalse(k.SecureLevel != 0),
            secure_doc_accessible = TrueFalse(k.SecureLevel == 0 || k.SecureOpen),
            secure_doc_access_mode = TrueFalse(k.SecureOpen),
        });
    }

    static readonly string NotOnDrive = Json(new { result = "false", locked = "false" });

    /// <summary>
    /// Locks the file for the user of its drive, unless another user holds it; an open also
    /// records a view of the file.
    /// </summary>
    static string Lock(string file, string type, bool open)
    {
        return OnFile(file, NotOnDrive, (st, m, rel, k) =>
        {
            bool free = k.Owner == null || k.Owner == m.User;
            if (free)
            {
                k.Owner = m.User;
                k.LockType = type;
                if (open)
                    Record(st, m, rel, "VIEW", true);
            }
            else
                Fail($"{file} is locked by {k.Owner}");
            return Locked(st, m, rel, k, free);
        });
    }

    static string IsLocked(string file) { return OnFile(file, NotOnDrive, (st, m, rel, k) => Locked(st, m, rel, k, true)); }

    static bool Unlock(string file, bool forced)
    {
        return OnFile(file, false, (st, m, rel, k) =>
        {
            bool may = k.Owner != null && (k.Owner == m.User || forced);
            if (may)
                k.Owner = k.LockType = null;
            return may;
        });
    }

    internal static sbyte* Lock(Client h, sbyte* file) { return R(Lock(S(file), "lock", false)); }
    internal static sbyte* OpenWithLock(Client h, sbyte* file) { return R(Lock(S(file), "lock", true)); }
    internal static sbyte* OpenWithRentalLock(Client h, sbyte* file) { return R(Lock(S(file), "rental", true)); }
    internal static bool Unlock(Client h, sbyte* file, bool forced) { return Unlock(S(file), forced); }
    internal static sbyte* IsLocked(Client h, sbyte* file) { return R(IsLocked(S(file))); }
    internal static string Lock(Client c, string file) { return Lock(file, "lock", false); }
    internal static string OpenWithLock(Client c, string file) { return Lock(file, "lock", true); }
    internal static string OpenWithRentalLock(Client c, string file) { return Lock(file, "rental", true); }
    internal static string IsLocked(Client c, string file) { return IsLocked(file); }
    internal static bool Unlock(Client c, string file, bool forced) { return Unlock(file, forced); }

    internal static bool UnlockAllFiles(Client h)
    {
        return Use(st =>
        {
            HashSet<string> users = new HashSet<string>(st.Mounts.Where(m => m.Pid == Pid).Select(m => m.User));
            foreach (Mark k in st.Files.Values.Where(k => k.Owner != null && users.Contains(k.Owner)))
                k.Owner = k.LockType = null;
            return true;
        });
    }

    /// <summary>
    /// Local paths of the files under path that are locked (and with instant access, when asked).
    /// </summary>
    internal static sbyte* GetFirstLockFile(Client h, sbyte* path, bool includeInstantLock)
    {
        string root = S(path);
        List<string> found = Use(st =>
        {
            Mount top = Find(st, root, out string topRel);
            string under = top?.Dir == null ? null : Real(top, topRel);
            List<string> list = new List<string>();
            foreach (KeyValuePair<string, Mark> f in st.Files)
            {
                if (under == null || !Under(f.Key.Replace('\\', '/'), under.Replace('\\', '/')) || (f.Value.Owner == null && !(includeInstantLock && f.Value.Instant.Count > 0)))
                    continue;
                Mount m = Find(st, f.Key, out string rel);
                list.Add(Local(st, m, rel));
            }
            return list;
        });
        lock (h)
        {
            h.Locks = new Queue<string>(found);
            return R(h.Locks.Count > 0 ? h.Locks.Dequeue() : null);
        }
    }

    internal static sbyte* GetNextLockFile(Client h)
    {
        lock (h)
            return R(h.Locks.Count > 0 ? h.Locks.Dequeue() : null);
    }

    static readonly string Refused = Json(new { result = "false" });

    static string SetAccess(string file)
    {
        return OnFile(file, Refused, (st, m, rel, k) => { k.Access = true; return Json(new { result = "true", processed = "true" }); });
    }

    static bool ResetAccess(string file) { return OnFile(file, false, (st, m, rel, k) => { k.Access = false; return true; }); }

    static string IsAccess(string file)
    {
        return OnFile(file, Refused, (st, m, rel, k) => Json(new { result = "true", access_file = TrueFalse(k.Access || k.Instant.Count > 0) }));
    }

    // Instant access is held per process until reset.
    static bool SetInstant(string process, string file)
    {
        return OnFile(file, false, (st, m, rel, k) => { k.Instant.Add(process ?? ""); return true; });
    }

    static bool ResetInstant(string process, string file) { return OnFile(file, false, (st, m, rel, k) => k.Instant.Remove(process ?? "")); }

    internal static sbyte* SetAccessFile(Client h, sbyte* file) { return R(SetAccess(S(file))); }
    internal static bool ResetAccessFile(Client h, sbyte* file) { return ResetAccess(S(file)); }
    internal static sbyte* IsAccessFile(Client h, sbyte* file) { return R(IsAccess(S(file))); }
    internal static bool SetInstantAccessFile(Client h, sbyte* process, sbyte* file, bool autoRelease, bool unused) { return SetInstant(S(process), S(file)); }
    internal static bool ResetInstantAccessFile(Client h, sbyte* process, sbyte* file) { return ResetInstant(S(process), S(file)); }
    internal static string IsAccessFile(Client c, string file) { return IsAccess(file); }
    internal static string SetAccessFile(Client c, string file) { return SetAccess(file); }
    internal static bool ResetAccessFile(Client c, string file) { return ResetAccess(file); }
    internal static bool SetInstantAccessFile(Client c, string process, string file, bool autoRelease) { return SetInstant(process, file); }
    internal static bool ResetInstantAccessFile(Client c, string process, string file) { return ResetInstant(process, file); }

    internal static bool SetSecureDoc(Client h, sbyte* file, int level, sbyte* extra)
    {
        string x = S(extra);
        return OnFile(S(file), false, (st, m, rel, k) => { k.SecureLevel = level; k.SecureExtra = x; return true; });
    }

    internal static bool UpdateSecureDoc(Client h, sbyte* file, int level, sbyte* extra)
    {
        string x = S(extra);
        return OnFile(S(file), false, (st, m, rel, k) =>
        {
            if (k.SecureLevel == 0)
                return false;
            k.SecureLevel = level;
            k.SecureExtra = x;
            return true;
        });
    }

    internal static bool ReleaseSecureDoc(Client h, sbyte* file)
    {
        return OnFile(S(file), false, (st, m, rel, k) => { bool was = k.SecureLevel != 0; k.SecureLevel = 0; k.SecureExtra = null; k.SecureOpen = false; return was; });
    }

    internal static sbyte* GetSecureDocInfo(Client h, sbyte* file)
    {
        return R(OnFile(S(file), Refused, (st, m, rel, k) => Json(new { result = "true", secure_doc = TrueFalse(k.SecureLevel != 0), secure_level = k.SecureLevel, extra = k.SecureExtra ?? "" })));
    }

    internal static bool StartSecureDocAccessMode(Client h, sbyte* file, sbyte* password)
    {
        // The stand-in keeps no document passwords: any secure document opens.
        return OnFile(S(file), false, (st, m, rel, k) => k.SecureOpen = k.SecureLevel != 0);
    }

    internal static bool FinishSecureDocAccessMode(Client h, sbyte* file)
    {
        return OnFile(S(file), false, (st, m, rel, k) => { bool was = k.SecureOpen; k.SecureOpen = false; return was; });
    }

    static string Coauthor(EngineState st, Mark k)
    {
        return Json(new { Result = "true", Coauthor_file = TrueFalse(k.Coauthor != null), Owner = k.Coauthor == null ? "" : Who(st, k.Coauthor) });
    }

    static string SetCoauthor(string file)
    {
        return OnFile(file, Refused, (st, m, rel, k) => { k.Coauthor = k.Coauthor ?? m.User; return Coauthor(st, k); });
    }

    static bool ReleaseCoauthor(string file)
    {
        return OnFile(file, false, (st, m, rel, k) =>
        {
            bool owner = k.Coauthor == m.User;
            if (owner)
                k.Coauthor = null;
            return owner;
        });
    }

    static string IsCoauthor(string file) { return OnFile(file, Refused, (st, m, rel, k) => Coauthor(st, k)); }

    internal static sbyte* SetCoauthorFile(Client h, sbyte* file) { return R(SetCoauthor(S(file))); }
    internal static bool ReleaseCoauthorFile(Client h, sbyte* file) { return ReleaseCoauthor(S(file)); }
    internal static sbyte* IsCoauthorFile(Client h, sbyte* file) { return R(IsCoauthor(S(file))); }
    internal static string SetCoauthorFile(Client c, string file) { return SetCoauthor(file); }
    internal static bool ReleaseCoauthorFile(Client c, string file) { return ReleaseCoauthor(file); }
    internal static string IsCoauthorFile(Client c, string file) { return IsCoauthor(file); }

    #endregion

    #region Revisions and reviews

    static Revision Rev(Mark k, int seq)
    {
        return seq >= 1 && seq <= k.Revisions.Count ? k.Revisions[seq - 1] : null;
    }

    /// <summary>
    /// Returns the new revision's number, -1 when the file is the same as its last revision, or 0
    /// on failure.
    /// </summary>
    static int CreateRevision(string file, string comment)
    {
        return OnFile(file, 0, (st, m, rel, k) =>
        {
            string real = Real(m, rel);
            if (!File.Exists(real))
            {
                Fail($"{file} does not exist");
                return 0;
            }
            byte[] data = File.ReadAllBytes(real);
            string hash = Hash(data);
            if (k.Revisions.Count > 0 && k.Revisions[k.Revisions.Count - 1].Hash == hash)
                return -1;
            string copy = Path.Combine(Root, "revisions", Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.WriteAllBytes(copy, data);
            k.Revisions.Add(new Revision { Size = data.Length, Time = Now(), User = m.User, Comment = comment ?? "", Copy = copy, Hash = hash });
            return k.Revisions.Count;
        });
    }

    static T OnRevision<T>(string file, int seq, T fallback, Func<EngineState, Mount, string, Mark, Revision, T> op)
    {
        return OnFile(file, fallback, (st, m, rel, k) => Rev(k, seq) == null ? fallback : op(st, m, rel, k, Rev(k, seq)));
    }

    static int RevisionCount(string file) { return OnFile(file, 0, (st, m, rel, k) => k.Revisions.Count); }
    static long RevisionSize(string file, int seq) { return OnRevision(file, seq, 0L, (st, m, rel, k, r) => r.Size); }
    static string RevisionTime(string file, int seq) { return OnRevision(file, seq, null, (st, m, rel, k, r) => r.Time); }
    static string RevisionUser(string file, int seq) { return OnRevision(file, seq, null, (st, m, rel, k, r) => r.User); }
    static string RevisionUserName(string file, int seq) { return OnRevision(file, seq, null, (st, m, rel, k, r) => NameOf(st, r.User)); }
    static string RevisionComment(string file, int seq) { return OnRevision(file, seq, null, (st, m, rel, k, r) => r.Comment); }

    static bool SetRevisionComment(string file, int seq, string comment)
    {
        return OnRevision(file, seq, false, (st, m, rel, k, r) => { r.Comment = comment ?? ""; return true; });
    }

    static bool BackToRevision(string file, int seq)
    {
        return OnRevision(file, seq, false, (st, m, rel, k, r) => { File.Copy(r.Copy, Real(m, rel), true); return true; });
    }

    /// <summary>
    /// Copies a revision out under a new review id for reading, and returns the copy's path.
    /// </summary>
    static string GetRevision(string file, int seq, long* reviewid)
    {
        string[] review = OnRevision(file, seq, null, (st, m, rel, k, r) =>
        {
            long id = ++st.LastReview;
            string copy = Path.Combine(Root, "review", id.ToString(), Path.GetFileName(Real(m, rel)));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(r.Copy, copy, true);
            st.Reviews[id] = copy;
            return new[] { id.ToString(), copy };
        });
        if (review == null)
            return null;
        *reviewid = long.Parse(review[0]);
        return review[1];
    }

    internal static int CreateRevision(Client h, sbyte* file, sbyte* comment) { string c = S(comment); return CreateRevision(S(file), c); }
    internal static int GetRevisionCount(Client h, sbyte* file) { return RevisionCount(S(file)); }
    internal static long GetRevisionSize(Client h, sbyte* file, int seq) { return RevisionSize(S(file), seq); }
    internal static sbyte* GetRevisionCreateTime(Client h, sbyte* file, int seq) { return R(RevisionTime(S(file), seq)); }
    internal static sbyte* GetRevisionUserId(Client h, sbyte* file, int seq) { return R(RevisionUser(S(file), seq)); }
    internal static sbyte* GetRevisionUserName(Client h, sbyte* file, int seq) { return R(RevisionUserName(S(file), seq)); }
    internal static sbyte* GetRevisionComment(Client h, sbyte* file, int seq) { return R(RevisionComment(S(file), seq)); }
    internal static bool SetRevisionComment(Client h, sbyte* file, int seq, sbyte* comment) { string c = S(comment); return SetRevisionComment(S(file), seq, c); }
    internal static bool BackToRevision(Client h, sbyte* file, int seq) { return BackToRevision(S(file), seq); }
    internal static sbyte* GetRevision(Client h, sbyte* file, int seq, long* reviewid) { return R(GetRevision(S(file), seq, reviewid)); }

    internal static bool CleansingRevision(Client h, sbyte* file, int seq)
    {
        return OnRevision(S(file), seq, false, (st, m, rel, k, r) => { File.Delete(r.Copy); k.Revisions.Remove(r); return true; });
    }

    internal static int CreateRevision(Client c, string file, string comment) { return CreateRevision(file, comment); }
    internal static int GetRevisionCount(Client c, string file) { return RevisionCount(file); }
    internal static long GetRevisionSize(Client c, string file, int seq) { return RevisionSize(file, seq); }
    internal static string GetRevisionCreateTime(Client c, string file, int seq) { return RevisionTime(file, seq); }
    internal static string GetRevisionUserId(Client c, string file, int seq) { return RevisionUser(file, seq); }
    internal static string GetRevisionUserName(Client c, string file, int seq) { return RevisionUserName(file, seq); }
    internal static string GetRevisionComment(Client c, string file, int seq) { return RevisionComment(file, seq); }
    internal static bool SetRevisionComment(Client c, string file, int seq, string comment) { return SetRevisionComment(file, seq, comment); }
    internal static string GetRevision(Client c, string file, int seq, long* reviewid) { return GetRevision(file, seq, reviewid); }
    internal static bool BackToRevision(Client c, string file, int seq) { return BackToRevision(file, seq); }

    /// <summary>
    /// A review id given out by GetRevision is registered for the file under review.
    /// </summary>
    static string RegisterReview(long id, string file)
    {
        return Use(st =>
        {
            bool known = st.Reviews.ContainsKey(id);
            if (known)
                st.Reviews[id] = file;
            return Json(new { result = TrueFalse(known), review_id = id });
        });
    }

    static bool ReleaseReviews(Func<KeyValuePair<long, string>, bool> which)
    {
        return Use(st =>
        {
            List<long> ids = st.Reviews.Where(which).Select(r => r.Key).ToList();
            foreach (long id in ids)
            {
                string dir = Path.Combine(Root, "review", id.ToString());
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
                st.Reviews.Remove(id);
            }
            return ids.Count > 0;
        });
    }

    internal static sbyte* RegisterReviewDocument(Client h, long reviewID, sbyte* file) { return R(RegisterReview(reviewID, S(file))); }
    internal static bool ReleaseReview(Client h, sbyte* file) { string f = S(file); return ReleaseReviews(r => string.Equals(r.Value, f, StringComparison.OrdinalIgnoreCase)); }
    internal static bool EndReview(Client h, long reviewID) { return ReleaseReviews(r => r.Key == reviewID); }
    internal static string RegisterReview(Client c, string file, long reviewid) { return RegisterReview(reviewid, file); }
    internal static string ReleaseReview(Client c, string file, long reviewid) { return Json(new { result = TrueFalse(ReleaseReviews(r => r.Key == reviewid)) }); }

    #endregion

    #region History, tags, opened documents

    static string StartHistory(Client c, string file, bool view)
    {
        List<string> entries = OnFile(file, new List<string>(), (st, m, rel, k) => st.History
            .Where(e => e.View == view && string.Equals(e.File, Real(m, rel), StringComparison.OrdinalIgnoreCase)).Reverse()
            .Select(e => Json(new { e.User_id, User_name = NameOf(st, e.User_id), e.Relative_path, e.Date, e.Operation })).ToList());
        lock (c)
        {
            c.History = new Queue<string>(entries);
            return c.History.Count > 0 ? c.History.Dequeue() : null;
        }
    }

    static string NextHistory(Client c)
    {
        lock (c)
            return c.History.Count > 0 ? c.History.Dequeue() : null;
    }

    internal static sbyte* GetFirstFileHistory(Client h, sbyte* file) { return R(StartHistory(h, S(file), false)); }
    internal static sbyte* GetNextFileHistory(Client h) { return R(NextHistory(h)); }
    internal static sbyte* GetFirstFileViewHistory(Client h, sbyte* file) { return R(StartHistory(h, S(file), true)); }
    internal static sbyte* GetNextFileViewHistory(Client h) { return R(NextHistory(h)); }
    internal static string GetFirstFileHistory(Client c, string file) { return StartHistory(c, file, false); }
    internal static string GetFirstFileViewHistory(Client c, string file) { return StartHistory(c, file, true); }
    internal static string GetNextHistory(Client c) { return NextHistory(c); }

    /// <summary>
    /// The latest change of each file in organization folders or in the others, newest first.
    /// </summary>
    static string ActivityHistory(bool org)
    {
        return Use(st => Json(new
        {
            Result = "true",
            Message = "",
            Files = st.History.Where(e => !e.View && e.Org == org).GroupBy(e => e.Path).Select(g => g.Last()).Reverse()
                .Select(e => new { e.Path, e.User_id, User_name = NameOf(st, e.User_id), Last_updated_at = e.Date, e.Org_id }),
        }));
    }

    internal static sbyte* GetPersonalActivityHistory(Client h) { return R(ActivityHistory(false)); }

    internal static sbyte* GetOrganizeActivityHistory(Client h) { return R(ActivityHistory(true)); }

    static string TagUserInfo(string file)
    {
        return OnFile(file, Refused, (st, m, rel, k) => Json(new
        {
            result = "true",
            tags = string.Join(",", k.Tags.Select(t => t[0])),
            tagusers = string.Join(",", k.Tags.Select(t => Who(st, t[1]))),
        }));
    }

    static bool AddTag(string file, string tag)
    {
        return OnFile(file, false, (st, m, rel, k) =>
        {
            if (!k.Tags.Exists(t => t[0] == tag && t[1] == m.User))
                k.Tags.Add(new[] { tag, m.User });
            return true;
        });
    }

    static bool DeleteTag(string file, string tag) { return OnFile(file, false, (st, m, rel, k) => k.Tags.RemoveAll(t => t[0] == tag && t[1] == m.User) > 0); }

    static string GetTags(string file) { return OnFile(file, null, (st, m, rel, k) => string.Join(",", k.Tags.Select(t => t[0]))); }

    static bool SetTags(string file, string tags)
    {
        return OnFile(file, false, (st, m, rel, k) =>
        {
            k.Tags = (tags ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => new[] { t, m.User }).ToList();
            return true;
        });
    }

    internal static string GetTagUserInfo(Client c, string file) { return TagUserInfo(file); }
    internal static bool SetTagUserInfo(Client c, string file, string tag) { return AddTag(file, tag); }
    internal static bool DeleteTagUserInfo(Client c, string file, string tag) { return DeleteTag(file, tag); }
    internal static sbyte* GetTags(Client h, sbyte* file) { return R(GetTags(S(file))); }
    internal static bool SetTags(Client h, sbyte* file, sbyte* tags) { string t = S(tags); return SetTags(S(file), t); }
    internal static string GetTags(Client c, string file) { return GetTags(file); }
    internal static bool SetTags(Client c, string file, string tags) { return SetTags(file, tags); }

    internal static bool CreateLink(Client h, sbyte* sourcePath, sbyte* destPath)
    {
        string source = S(sourcePath), dest = S(destPath);
        return Use(st =>
        {
            Mount from = Find(st, source, out string fromRel), to = Find(st, dest, out string toRel);
            if (from?.Dir == null || to?.Dir == null || !File.Exists(Real(from, fromRel)))
                return false;
            File.Copy(Real(from, fromRel), Real(to, toRel), true);
            return true;
        });
    }

    // The driver has no cache to drop; Explorer is asked to show the folder again.
    internal static void FolderChangeNotify(Client h, sbyte* path) { Report(1017, S(path)); }

    /// <summary>
    /// The opened documents are the files locked for the users of this process's drives.
    /// </summary>
    internal static void SnapshotOpenedDocuments(Client h)
    {
        List<string> opened = Use(st =>
        {
            List<string> list = new List<string>();
            foreach (KeyValuePair<string, Mark> f in st.Files)
            {
                Mount m = Find(st, f.Key, out string rel);
                if (m != null && m.Pid == Pid && f.Value.Owner == m.User)
                    list.Add(Local(st, m, rel));
            }
            return list;
        });
        lock (h)
            h.Opened = opened;
    }

    internal static uint GetOpenedDocumentCount(Client h) { return (uint)h.Opened.Count; }

    internal static sbyte* GetOpenedDocumentFileName(Client h, uint index) { return R(index < h.Opened.Count ? h.Opened[(int)index] : null); }

    internal static sbyte* GetOpenedDocumentTitle(Client h, uint index) { return R(index < h.Opened.Count ? Path.GetFileName(h.Opened[(int)index]) : null); }

    // The stand-in opens no windows.
    internal static HWND__* GetOpenedDocumentHwnd(Client h, uint index) { return null; }

    #endregion

    #region Server-side requests

    static void CopyTree(string from, string to)
    {
        if (File.Exists(from))
        {
            File.Copy(from, to, true);
            return;
        }
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFileSystemEntries(from))
            CopyTree(f, Path.Combine(to, Path.GetFileName(f)));
    }

    static void Delete(string path)
    {
        if (Directory.Exists(path))
            Directory.Delete(path, true);
        else
            File.Delete(path);
    }

    /// <summary>
    /// Runs compress, decompress, remove, copy or move on the drives' folders. Paths in params are
    /// relative to the drive named, except the local side of a transfer (flag 1: local to server,
    /// 2: server to local).
    /// </summary>
    static bool GeneralRequest(string drive, string destDrive, string command, string parameters, int flag)
    {
        JObject p = JObject.Parse(parameters);
        lastError = "";
        return Use(st =>
        {
            string On(string d, string rel, bool local)
            {
                if (local)
                    return rel;
                Mount m = Find(st, (d ?? drive) + "/" + rel, out string r);
                if (m?.Dir == null)
                    throw new IOException($"{d}{rel} is on no mounted drive");
                return Real(m, r);
            }
            try
            {
                switch (command)
                {
                    case "remove":
                        Delete(On(drive, (string)p["path"], false));
                        return true;
                    case "copy":
                    case "move":
                        string from = On(drive, (string)p["source_path"], flag == 1), to = On(destDrive, (string)p["dest_path"], flag == 2);
                        CopyTree(from, to);
                        if (command == "move")
                            Delete(from);
                        return true;
                    case "compress":
                        string zip = On(drive, (string)p["output"], false), item = Path.Combine(Path.GetDirectoryName(zip), (string)p["path"]);
                        using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Update))
                        {
                            string[] files = Directory.Exists(item) ? Directory.GetFiles(item, "*", SearchOption.AllDirectories) : new[] { item };
                            foreach (string f in files)
                                archive.CreateEntryFromFile(f, f.Substring(Path.GetDirectoryName(zip).Length + 1).Replace('\\', '/'));
                        }
                        return true;
                    case "decompress":
                        string source = On(drive, (string)p["output"], false);
                        ZipFile.ExtractToDirectory(source, Path.Combine(Path.GetDirectoryName(source), ((string)p["input"]).TrimStart('/')));
                        return true;
                }
                Fail($"unknown request {command}");
            }
            catch (Exception e)
            {
                // The server answers a failed request with false; GetGeneralRequestError tells why.
                Fail(e.Message);
            }
            return false;
        });
    }

    internal static bool GeneralRequest(Client h, sbyte* drive, sbyte* destDrive, sbyte* command, sbyte* instanceId, sbyte* parameters, int flag)
    {
        string d = S(drive), dest = S(destDrive), cmd = S(command);
        return GeneralRequest(d, dest, cmd, S(parameters), flag);
    }

    internal static bool GeneralRequest(Client c, string drive, string destDrive, string command, string instanceId, string parameters, int flag)
    {
        return GeneralRequest(drive, destDrive, command, parameters, flag);
    }

    internal static sbyte* GetGeneralRequestError(Client h, int language) { return R(lastError); }

    /// <summary>
    /// A takeout request waits on the server for approval.
    /// </summary>
    internal static bool RequestTakeoutDocuments(Client c, string files, string command)
    {
        Use(st => st.Takeouts.Add(new JObject { ["files"] = JObject.Parse(files), ["command"] = JObject.Parse(command), ["time"] = Now() }));
        return true;
    }

    internal static bool Mega2AddEvent(Client h, sbyte* userID, sbyte* userPwd, sbyte* localIP, sbyte* type, sbyte* data)
    {
        string user = S(userID), ip = S(localIP), t = S(type), d = S(data);
        Use(st => st.Events.Add(new JObject { ["user"] = user, ["address"] = ip, ["type"] = t, ["data"] = d, ["time"] = Now() }));
        return true;
    }

    #endregion

    #region Licence (always refused)

    internal static bool bct(Client c, string file) { return false; }

    /// <summary>
    /// The Team agent's extension (client type 2) reads the status as JSON, the Box agent's as a word.
    /// </summary>
    internal static string bcu(Client c, string file)
    {
        bool team;
        lock (agents)
            team = agents.TryGetValue(2, out Client t) && t == c;
        return team ? Json(new { ValidProductKey = false, LicenseStatus = "INVALID" }) : "INVALID";
    }

    internal static sbyte* BoxApplianceVerificationProductKey(Client h, sbyte* productKey, sbyte* verifyAddress)
    {
        string key = S(productKey);
        return R(Json(new { ProductKeyID = key ?? "", ValidProductKey = false, LicenseExpiredKey = true, LicenseExpiredDate = "", LicenseMaxUsers = 0, LicenseStatus = "INVALID" }));
    }

    internal static void SetExpiredKeyLicense(Client h, bool expired) { Use(st => { st.Setup["expired_key_license"] = expired; }); }

    #endregion

    #region Organization folders

    internal static string GetOrgFolderProhibition(Client c, string loginID)
    {
        return Use(st =>
        {
            Mount own = st.Mounts.Find(m => m.User == loginID && m.OrgId != null);
            string org = own?.OrgId ?? "";
            return Json(new
            {
                OrgAdminUserID = string.Join(",", st.Mounts.Where(m => m.OrgAdmin && m.OrgId == org).Select(m => m.User).Distinct()),
                OrgID = org,
                OrgProhibitionUse = (string)st.Policy["org_prohibition_use"],
                OrgProhibitionDepth = ((int)st.Policy["org_prohibition_depth"]).ToString(),
                OrgProhibitionNamming = (bool)st.Policy["folder_naming_rules"] ? "Y" : "N",
            });
        });
    }

    internal static int OrganizationFolderCreationProhibitionInfo(Client h)
    {
        return Use(st => (string)st.Policy["org_prohibition_use"] == "Y" ? (int)st.Policy["org_prohibition_depth"] : 0);
    }

    internal static void SetUseFolderNamingRules(Client h, bool use) { Use(st => { st.Policy["folder_naming_rules"] = use; }); }

    internal static bool CreateNamingRulesFolder(Client h, sbyte* processName, int processId, sbyte* serverPath)
    {
        string dir = ServerDir(S(serverPath));
        if (Directory.Exists(dir))
            return false;
        Directory.CreateDirectory(dir);
        return true;
    }

    internal static bool MoveNamingRulesFolder(Client h, sbyte* processName, int processId, sbyte* oldServerPath, sbyte* oldDriveLetter, sbyte* newServerPath, sbyte* newDriveLetter)
    {
        string from = ServerDir(S(oldServerPath)), to = ServerDir(S(newServerPath));
        if (!Directory.Exists(from) || Directory.Exists(to))
            return false;
        Directory.Move(from, to);
        return true;
    }

    internal static bool RemoveTrashFile(Client h, sbyte* serverIP, int serverPort, int parentId, int idx, int max, sbyte* file, sbyte* target)
    {
        string path = ServerDir(S(file));
        if (!Reachable(S(serverIP)) || !(File.Exists(path) || Directory.Exists(path)))
            return false;
        Delete(path);
        return true;
    }

    /// <summary>
    /// Copies a server file into the receiver's private folder, if the receiver has one mounted.
    /// </summary>
    internal static bool SendFileToPrivateFolder(Client h, sbyte* serverIP, int serverPort, sbyte* userID, sbyte* receiverID, sbyte* target, sbyte* idx, sbyte* max)
    {
        string ip = S(serverIP), sender = S(userID), receiver = S(receiverID), source = ServerDir(S(target));
        Mount box = Use(st => st.Mounts.Find(m => m.User == receiver && m.Kind == 1));
        if (!Reachable(ip) || box == null || !File.Exists(source))
            return false;
        File.Copy(source, Path.Combine(box.Dir, Path.GetFileName(source)), true);
        return true;
    }

    #endregion

    #region Appliance

    static Mount Session(EngineState st)
    {
        return st.Mounts.Find(m => m.Type == 2 && m.Pid == Pid);
    }

    /// <summary>
    /// Mounts the appliance user's folder; the first user to sign in to an appliance with no
    /// users becomes its administrator.
    /// </summary>
    internal static int BoxApplianceMount(Client h, sbyte* userID, sbyte* password, sbyte* securityKey, sbyte* clientVersion, int language, sbyte letter)
    {
        string user = S(userID), hash = Hash(S(password)), drive = DriveLetter(letter);
        bool signedIn = Use(st =>
        {
            if (st.Users.Count == 0)
            {
                st.Users[user] = new ApplianceUser { Name = user, Password = hash };
                st.Admin = user;
            }
            return st.Users.TryGetValue(user, out ApplianceUser u) && u.Password == hash;
        });
        if (!signedIn)
        {
            Fail("wrong user or password");
            return 0;
        }
        string server = "/appliance/" + user;
        return AddMount(new Mount { Letter = drive, Label = user, ServerPath = server, Dir = ServerDir(server), User = user, Type = 2, Kind = 1 }) ? 1 : 3;
    }

    internal static bool BoxApplianceCanExit(Client h) { return !Use(st => st.Mounts.Exists(m => m.Pid == Pid)); }

    internal static bool BoxApplianceCheckConnection(Client h) { return Use(st => Session(st) != null); }

    internal static sbyte* BoxApplianceGetMountedPrivatePath(Client h)
    {
        return R(Use(st => Session(st) == null ? "" : Local(st, Session(st), "")));
    }

    internal static void BoxApplianceFolderChangeNotify(Client h, sbyte* path) { Report(1017, S(path)); }

    internal static sbyte* BoxApplianceGetGlobalSetup(Client h)
    {
        return R(Use(st =>
        {
            JObject setup = (JObject)st.Setup.DeepClone();
            setup["set_administrator"] = TrueFalse(st.Admin != null);
            setup["private_size"] = Used(Session(st)?.Dir).ToString();
            return setup.ToString();
        }));
    }

    internal static bool BoxApplianceIsAdministrator(Client h) { return Use(st => Session(st) != null && Session(st).User == st.Admin); }

    internal static sbyte* BoxApplianceFoundServers(Client h)
    {
        return R(Json(new { servers = new[] { new { name = Environment.MachineName, address = LocalAddresses().FirstOrDefault() ?? "127.0.0.1", port = 10080 } } }));
    }

    internal static sbyte* BoxApplianceGetLocalAddresses(Client h)
    {
        return R(Json(new { addresses = LocalAddresses().Select(a => new { address = a }) }));
    }

    internal static sbyte* BoxApplianceTestConnection(Client h, sbyte* serverAddress, uint port)
    {
        bool up = Reachable(S(serverAddress));
        return R(Json(new { result = TrueFalse(up), server_name = up ? Environment.MachineName : "" }));
    }

    internal static sbyte* BoxApplianceUsersInfo(Client h)
    {
        return R(Use(st => Json(new { Users = st.Users.Select(u => new { User_id = u.Key, u.Value.Name }) })));
    }

    /// <summary>
    /// Runs a user change for the signed-in administrator (or, when self is allowed, for the user
    /// on themselves) and returns a Marshaller.ErrorCode.
    /// </summary>
    static int AsAdmin(string target, bool self, Func<EngineState, Marshaller.ErrorCode> op)
    {
        return (int)Use(st =>
        {
            Mount session = Session(st);
            if (session == null || (session.User != st.Admin && !(self && session.User == target)))
                return Marshaller.ErrorCode.StatusOnlyAdministrator;
            return op(st);
        });
    }

    internal static int BoxApplianceAddUser(Client h, sbyte* userID, sbyte* userName, sbyte* password)
    {
        string user = S(userID), name = S(userName), hash = Hash(S(password));
        return AsAdmin(user, false, st =>
        {
            if (st.Users.ContainsKey(user))
                return Marshaller.ErrorCode.StatusUserExist;
            st.Users[user] = new ApplianceUser { Name = name, Password = hash };
            return Marshaller.ErrorCode.StatusSuccess;
        });
    }

    internal static int BoxApplianceRemoveUser(Client h, sbyte* userID)
    {
        string user = S(userID);
        return AsAdmin(user, false, st => user == st.Admin ? Marshaller.ErrorCode.MsgCodeRemoveUser
            : st.Users.Remove(user) ? Marshaller.ErrorCode.StatusSuccess : Marshaller.ErrorCode.StatusUserNotFound);
    }

    internal static int BoxApplianceChangeAdmin(Client h, sbyte* userID)
    {
        string user = S(userID);
        return AsAdmin(user, false, st =>
        {
            if (!st.Users.ContainsKey(user))
                return Marshaller.ErrorCode.StatusUserNotFound;
            st.Admin = user;
            return Marshaller.ErrorCode.StatusSuccess;
        });
    }

    internal static int BoxApplianceSetUserInfo(Client h, sbyte* userID, sbyte* userName, sbyte* password)
    {
        string user = S(userID), name = S(userName), hash = Hash(S(password));
        return AsAdmin(user, true, st =>
        {
            if (!st.Users.TryGetValue(user, out ApplianceUser u))
                return Marshaller.ErrorCode.StatusUserNotFound;
            u.Name = name ?? u.Name;
            u.Password = hash ?? u.Password;
            return Marshaller.ErrorCode.StatusSuccess;
        });
    }

    internal static int BoxApplianceChangePassword(Client h, sbyte* password)
    {
        string hash = Hash(S(password));
        return (int)Use(st =>
        {
            Mount session = Session(st);
            if (session == null || !st.Users.ContainsKey(session.User))
                return Marshaller.ErrorCode.StatusUserNotFound;
            st.Users[session.User].Password = hash;
            return Marshaller.ErrorCode.StatusSuccess;
        });
    }

    internal static void BoxApplianceSetManualAccessModeFused(Client h, bool fused) { Use(st => { st.Policy["manual_access_mode"] = fused; }); }

    internal static void UpdateFileFakeMode(Client h, sbyte* mode)
    {
        string m = S(mode);
        Use(st => { st.Setup["fake_file_mode"] = TrueFalse("true".Equals(m, StringComparison.OrdinalIgnoreCase)); });
    }

    internal static int GetUnlockPeriod(Client h) { return Use(st => (int)st.Setup["unlock_period"]); }

    #endregion

    #region Live update

    static string UpdateFile(EngineState st)
    {
        return Path.Combine(Root, "liveupdate", Path.GetFileName((string)st.Update["NewFileName"]));
    }

    internal static void LiveUpdateUploadFileInfo(Client h, sbyte* fileName, sbyte* version, sbyte* hash)
    {
        string name = S(fileName), ver = S(version), sum = S(hash);
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(ver) || string.IsNullOrEmpty(sum))
        {
            Report(931, name);
            return;
        }
        Use(st => { st.Update = new JObject { ["NewFileName"] = name, ["NewVer"] = ver, ["NewHash"] = sum }; });
    }

    internal static void LiveUpdateUploadFile(Client h, sbyte* path)
    {
        string file = S(path);
        uint code = Use(st =>
        {
            if (st.Update == null)
                return 931u;
            if (!File.Exists(file))
                return 933u;
            Directory.CreateDirectory(Path.Combine(Root, "liveupdate"));
            File.Copy(file, UpdateFile(st), true);
            return 930u;
        });
        Report(code, file);
    }

    internal static sbyte* LiveUpdateDownloadFileInfo(Client h, sbyte* currentVersion, sbyte* currentHash)
    {
        return R(Use(st => (st.Update ?? new JObject { ["NewFileName"] = "", ["NewVer"] = "", ["NewHash"] = "" }).ToString()));
    }

    internal static void LiveUpdateDownloadFile(Client h, sbyte* path)
    {
        string file = S(path);
        uint code = Use(st =>
        {
            if (st.Update == null || !File.Exists(UpdateFile(st)))
                return 921u;
            File.Copy(UpdateFile(st), file, true);
            return 920u;
        });
        Report(code, file);
    }

    #endregion
}
