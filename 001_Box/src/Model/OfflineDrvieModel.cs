/*
 * Keeps a per-user store of offline passwords and registered drives, and mounts and unmounts a
 * secured drive letter backed by a folder under the user profile. Init sets the repository root
 * and loads the store through NMFile.ReadByAES128 from the start-up folder. SavePassword,
 * RegisterUser and RegisterDrive change the store and write it back. AuthOffLineDrive checks a
 * password and fixes UserID, which MountDrive then uses to find the repository folder and any
 * previously registered letter and label. MountDrive records each drive in _drives,
 * SetMountedCompleted and SetUnMountedCompleted advance it, and registry mount entries are written
 * or cleared only after a mount made from an offline login.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Box.Model
{
    public class OfflineDrvieModel : IDisposable
    {
        /// <summary>
        /// Set by AuthOffLineDrive after a check, or by MountDrive from Common.Instance.LoginID
        /// when no offline check has passed.
        /// </summary>
        public string UserID { get { return _userID; } private set { _userID = value; } }
        public string OffLineLocalDrive_RepositoryRoot { get; private set; } = string.Empty;

        /// <summary>
        /// True only after MountDrive succeeds with isLoginedInOffLine true, and cleared by
        /// UnMountDrive. It decides whether registry mount entries are written and removed.
        /// </summary>
        public bool IsLoginedInOffLine { get; private set; }
        public bool IsMounted { get; private set; } = false;
        /// <summary>
        /// Result of the latest AuthOffLineDrive. When true, MountDrive keeps UserID instead of
        /// taking the online login id.
        /// </summary>
        public bool IsVerify_OffLine_Drive_User { get; private set; } = false;

        /// <summary>
        /// Outcome codes of MountDrive: Empty_Drive when the letter scan finds nothing, Exist_Drive
        /// when the letter is already tracked, NotExistDisk when the repository's root drive is not
        /// found, NoSpace when it lacks room, and False for other failures.
        /// </summary>
        public enum MountResult
        {
            Success = 0,
            False,
            Exist_Drive,
            Empty_Drive,
            NotExistDisk,
            NoSpace
        }

        /// <summary>
        /// Stage of a tracked drive. MountDrive sets Mountting, SetMountedCompleted sets Mounted,
        /// and SetUnMountedCompleted sets UnMounted just before removing the entry.
        /// </summary>
        public enum Mount_Status
        {
            None = 0,
            Mountting,
            Mounted,
            UnMountting,
            UnMounted,
        }

        /// <summary>
        /// Guards _drives, the store reference and the mount and login flags.
        /// </summary>
        private object _sync = new object();
        private string _userID = string.Empty;

        /// <summary>
        /// Drives started by MountDrive, keyed by upper-case letter such as "X". An entry stays
        /// until SetUnMountedCompleted removes it or the mount call fails.
        /// </summary>
        Dictionary<string, DriveInfo> _drives = new Dictionary<string, DriveInfo>();
        private OffLineVerifyDB _verifyDB = new OffLineVerifyDB();
        /// <summary>
        /// Store file name, combined with Common.Instance.StartUpPath on both load and save.
        /// </summary>
        private string _fileVerifyInfo = "offdb.info";

        public bool IsInit { get; private set; } = false;

        public OfflineDrvieModel()
        {
        }
        ~OfflineDrvieModel()
        {
        }

        /// <summary>
        /// Runs once, because IsInit is set before any work and later calls return at once. Each
        /// user's drive later gets a subfolder, named by UserID, under the Drive folder in roaming
        /// AppData. A failed load leaves the empty store created with the field.
        /// </summary>
        public void Init()
        {
            if (IsInit)
                return;

            IsInit = true;
            OffLineLocalDrive_RepositoryRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "AppData\\Roaming\\Filing Box\\Drive");
            LoadVerify();
        }

        /// <summary>
        /// Holds the serialized list _db plus an index by box_user_id that points at the same
        /// OffLineVerifyInfo objects. Only _db carries a DataMember, so after deserializing, Sync
        /// must run to rebuild the index before any lookup.
        /// </summary>
        [DataContract(Name = "OffLineVerifyDB")]
        class OffLineVerifyDB
        {
            private object _sync = new object();
            public List<OffLineVerifyInfo> DB
            {
                get { lock (_sync) return _db; }
                private set { _db = value; }
            }

            private Dictionary<string, OffLineVerifyInfo> _verifyDB = new Dictionary<string, OffLineVerifyInfo>();

            [DataMember(Name = "db", Order = 0)]
            private List<OffLineVerifyInfo> _db = new List<OffLineVerifyInfo>();
            public OffLineVerifyDB()
            {
            }

            public void Sync()
            {
                // ToDictionary needs unique keys, so this throws if two entries share a
                // box_user_id.
                _verifyDB = _db.ToDictionary(item => item.box_user_id, item => item);
            }

            public bool ContainsID(string id)
            {
                lock (_sync)
                {
                    var bCont = _verifyDB.ContainsKey(id);
                    return _verifyDB.ContainsKey(id);
                }
            }
            /// <summary>
            /// Returns true only when the id exists and the stored password is equal by ordinal
            /// string comparison; the stored user name is then returned. Otherwise userName stays
            /// empty.
            /// </summary>
            public bool Verify(string id, string pwd, out string userName)
            {
                userName = string.Empty;
                lock (_sync)
                {
                    if (_verifyDB.ContainsKey(id))
                    {
                        if (_verifyDB[id].off_line_local_pwd == pwd)
                        {
                            userName = _verifyDB[id].box_user_name;
                            return true;
                        }
                    }
                }

                return false;
            }
            /// <summary>
            /// For a known id, the password and name are replaced only when the password differs,
            /// and isChage reports that; the same password changes nothing, not even the name. A
            /// new id goes into both the index and _db so that it is persisted. The return value is
            /// true in both paths.
            /// </summary>
            public bool Add(string id, string pwd, string userName, out bool isChage)
            {
                isChage = false;

                lock (_sync)
                {
                    if (_verifyDB.ContainsKey(id))
                    {
                        if (_verifyDB[id].off_line_local_pwd != pwd)
                        {
                            _verifyDB[id].off_line_local_pwd = pwd;
                            _verifyDB[id].box_user_name = userName;

                            isChage = true;
                        }
                    }
                    else
                    {
                        _verifyDB.Add(id, new OffLineVerifyInfo()
                        {
                            box_user_id = id,
                            off_line_local_pwd = pwd,
                            box_user_name = userName
                        }
                        );
                        // Adding the same object to _db keeps the serialized list and the index in
                        // step.
                        _db.Add(_verifyDB[id]);

                        isChage = true;
                    }

                    return true;
                }
            }

            /// <summary>
            /// Blank arguments are only logged, and the method carries on. The path is stored
            /// upper-cased as both key and rep_path, and the letter upper-cased, so "c:\x" and
            /// "C:\X" count as one path. A path already registered for the user keeps its first
            /// entry and returns false, as does an unknown user.
            /// </summary>
            public bool RegisterDrive(string loginUserID, string drive_rep_path, string guid, string drive_label, string drive_letter)
            {
                if (string.IsNullOrWhiteSpace(loginUserID))
                    GartaNo.Util.CyraVan.Error("failed to RegisterDrive. loginUserID is  NullOrWhiteSpace.");

                if (string.IsNullOrWhiteSpace(drive_rep_path))
                    GartaNo.Util.CyraVan.Error("failed to RegisterDrive. drive_rep_path is  NullOrWhiteSpace.");

                if (string.IsNullOrWhiteSpace(drive_label))
                    GartaNo.Util.CyraVan.Error("failed to RegisterDrive. driveLabel is  NullOrWhiteSpace.");

                if (string.IsNullOrWhiteSpace(drive_letter))
                    GartaNo.Util.CyraVan.Error("failed to RegisterDrive. secDriveLetter is  NullOrWhiteSpace.");

                if (ContainsID(loginUserID))
                {
                    if (!_verifyDB[loginUserID].Drives.ContainsKey(drive_rep_path.ToUpper()))
                    {
                        _verifyDB[loginUserID].Drives.Add(drive_rep_path.ToUpper(), new OffLineDriveInfo() { rep_path = drive_rep_path.ToUpper(), name = drive_label, letter = drive_letter.ToUpper(), uuid = guid });
                        return true;
                    }
                    else
                    {
                        GartaNo.Util.CyraVan.Warrning(string.Format("Already exist path( id={0}, drive_rep_path={1} ).", loginUserID, drive_rep_path.ToUpper()));
                    }
                }
                else
                {
                    GartaNo.Util.CyraVan.Error(string.Format("Can't find user-id. {0}", loginUserID));
                }

                return false;
            }

            /// <summary>
            /// Looks up the upper-cased path, matching how RegisterDrive stores its keys. On any
            /// miss, all three outputs stay empty and false is returned. Clone on a string returns
            /// the same instance.
            /// </summary>
            public bool GetRegisterDrive(string loginUserID, string drive_rep_path, out string guid, out string drive_label, out string drive_letter)
            {
                guid = string.Empty;
                drive_label = string.Empty;
                drive_letter = string.Empty;

                // drive_rep_path must not be null, because ToUpper runs before any check.
                var path = drive_rep_path.ToUpper();
                if (!string.IsNullOrWhiteSpace(loginUserID))
                {
                    if (ContainsID(loginUserID))
                    {
                        if (_verifyDB[loginUserID].Drives.ContainsKey(path))
                        {
                            guid = _verifyDB[loginUserID].Drives[path].uuid.Clone() as string;
                            drive_label = _verifyDB[loginUserID].Drives[path].name.Clone() as string;
                            drive_letter = _verifyDB[loginUserID].Drives[path].letter.Clone() as string;
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Per-user store record: the id, the offline password, the display name, and the drives
        /// registered for that user, keyed by upper-case repository path.
        /// </summary>
        class OffLineVerifyInfo
        {
            [DataMember(Name = "box_user_id", Order = 0)]
            public string box_user_id { get; set; }
            [DataMember(Name = "off_line_local_pwd", Order = 1)]
            public string off_line_local_pwd { get; set; }
            [DataMember(Name = "box_user_name", Order = 0)]
            public string box_user_name { get; set; }
            [DataMember(Name = "drives", Order = 0)]
            public Dictionary<string, OffLineDriveInfo> Drives { get; set; } = new Dictionary<string, OffLineDriveInfo>();

            public OffLineVerifyInfo()
            {
            }
        }

        /// <summary>
        /// One registered drive: its generated id, label, letter and repository path, as saved in
        /// the store.
        /// </summary>
        class OffLineDriveInfo
        {
            [DataMember(Name = "id", Order = 0)]
            public string uuid { get; set; }
            [DataMember(Name = "name", Order = 0)]
            public string name { get; set; }
            [DataMember(Name = "letter", Order = 1)]
            public string letter { get; set; }
            [DataMember(Name = "rep_path", Order = 0)]
            public string rep_path { get; set; }
            public OffLineDriveInfo()
            {
            }
        }

        /// <summary>
        /// In-memory state of a drive in _drives, never saved. This nested name hides
        /// System.IO.DriveInfo inside the class, which is why CheckDiskFreeSpace spells out the
        /// full name.
        /// </summary>
        class DriveInfo
        {
            public string letter;
            public string rep_path;
            public Mount_Status MountStatus;
            public string DriveLabel;
            /// <summary>
            /// Size in bytes passed to the mount call.
            /// </summary>
            public ulong DriveSize;
            public DriveInfo()
            {
            }
        }

        /// <summary>
        /// The match is case-insensitive because keys are stored upper case.
        /// </summary>
        public bool IsExistDrive(string letter)
        {
            lock (_sync)
                return _drives.ContainsKey(letter.ToUpper());
        }

        /// <summary>
        /// Marks a tracked letter as Mounted, and after an offline login rewrites the registry
        /// entries for all mounted drives. An unknown letter is ignored.
        /// </summary>
        public void SetMountedCompleted(string letter)
        {
            lock (_sync)
            {
                if (_drives.ContainsKey(letter.ToUpper()))
                {
                    _drives[letter.ToUpper()].MountStatus = Mount_Status.Mounted;
                    if (IsLoginedInOffLine)
                        SetRegistry_MountDriveInfo();
                }
            }
        }

        public void SetUnMountedCompleted(string letter)
        {
            lock (_sync)
            {
                if (_drives.ContainsKey(letter.ToUpper()))
                {
                    // The status change is followed at once by removal, so the entry leaves
                    // _drives; registry entries are cleared after an offline login.
                    _drives[letter.ToUpper()].MountStatus = Mount_Status.UnMounted;
                    _drives.Remove(letter.ToUpper());
                    if (IsLoginedInOffLine)
                        UnSetRegistry_MountDriveInfo();
                }
            }
        }

        /// <summary>
        /// Serializes the whole store object to JSON and writes it with NMFile.SaveByAES128 into
        /// the start-up folder under _fileVerifyInfo, returning that call's success flag.
        /// </summary>
        private bool SaveVerify()
        {
            bool ret = false;
            lock (_sync)
            {
                var folder = Common.Instance.StartUpPath;
                var pathFile = System.IO.Path.Combine(folder, _fileVerifyInfo);

                var jsonList = GartaNo.Util.NMJsonPaser.ConvertToJsonString(_verifyDB);

                ret = GartaNo.Util.NMFile.SaveByAES128(folder, _fileVerifyInfo, jsonList);
            }

            return ret;
        }

        /// <summary>
        /// A missing file counts as success and leaves the current store. When the file reads and
        /// is non-blank, the store is replaced and then indexed with Sync. A failed read returns
        /// false and keeps the current store.
        /// </summary>
        private bool LoadVerify()
        {
            bool ret = false;
            lock (_sync)
            {
                var folder = Common.Instance.StartUpPath;
                var pathFile = System.IO.Path.Combine(folder, _fileVerifyInfo);

                if (System.IO.File.Exists(pathFile))
                {
                    string jstr = string.Empty;

                    ret = GartaNo.Util.NMFile.ReadByAES128(folder, _fileVerifyInfo, out jstr);

                    if (ret && !string.IsNullOrWhiteSpace(jstr))
                    {
                        _verifyDB = GartaNo.Util.NMJsonPaser.ConvertJsonToObject<OffLineVerifyDB>(jstr);
                        _verifyDB.Sync();
                    }
                }
                else
                {
                    return true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Stores pwd for the current online login id, with WebPolicy.Name as the user name, and
        /// writes the file only when Add reports a change. With no change it returns Add's true
        /// result without saving. Any exception is logged and gives false.
        /// </summary>
        public bool SavePassword(string pwd)
        {
            bool isChanged = false;
            bool ret = false;
            try
            {
                lock (_sync)
                {
                    string stateParam = Common.Instance.WebPolicy.Name.Clone() as string;
                    string boxID = Common.Instance.LoginID.Clone() as string;

                    ret = _verifyDB.Add(boxID, pwd, stateParam, out isChanged);
                }

                if (isChanged)
                {
                    return SaveVerify();

                }
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Logs each blank argument, but guid is tested only in the combined check below. The store
        /// is written only when the inner RegisterDrive adds a new path, so an existing
        /// registration returns false without saving.
        /// </summary>
        public bool RegisterDrive(string loginUserID, string drive_rep_path, string guid, string driveLabel, string secDriveLetter)
        {
            if (string.IsNullOrWhiteSpace(loginUserID))
                GartaNo.Util.CyraVan.Error("failed to RegisterDrive. loginUserID is  NullOrWhiteSpace.");

            if (string.IsNullOrWhiteSpace(drive_rep_path))
                GartaNo.Util.CyraVan.Error("failed to RegisterDrive. drive_rep_path is  NullOrWhiteSpace.");

            if (string.IsNullOrWhiteSpace(driveLabel))
                GartaNo.Util.CyraVan.Error("failed to RegisterDrive. driveLabel is  NullOrWhiteSpace.");

            if (string.IsNullOrWhiteSpace(secDriveLetter))
                GartaNo.Util.CyraVan.Error("failed to RegisterDrive. secDriveLetter is  NullOrWhiteSpace.");


            if (!string.IsNullOrWhiteSpace(loginUserID)
                && !string.IsNullOrWhiteSpace(drive_rep_path)
                && !string.IsNullOrWhiteSpace(guid)
                && !string.IsNullOrWhiteSpace(driveLabel)
                && !string.IsNullOrWhiteSpace(secDriveLetter))
            {

                if (_verifyDB.RegisterDrive(loginUserID, drive_rep_path, guid, driveLabel, secDriveLetter))
                {
                    return SaveVerify();
                }
            }

            return false;
        }

        /// <summary>
        /// Adds an entry only for an id not yet in the store and saves at once; a known id is left
        /// unchanged.
        /// </summary>
        public void RegisterUser(string loginUserID, string loginUserName)
        {
            if (!_verifyDB.ContainsID(loginUserID))
            {
                {
                    bool isChange = true;
                    _verifyDB.Add(loginUserID, loginUserID, loginUserName, out isChange);
                    SaveVerify();
                }
            }
        }

        /// <summary>
        /// Checks the password under the lock. Success sets IsVerify_OffLine_Drive_User and sets
        /// UserID to box_id. Failure clears UserID, so a later MountDrive falls back to the online
        /// login id.
        /// </summary>
        public bool AuthOffLineDrive(string box_id, string pwd, out string userName)
        {
            userName = string.Empty;
            bool ret = false;
            lock (_sync)
            {
                ret = _verifyDB.Verify(box_id, pwd, out userName);

                IsVerify_OffLine_Drive_User = ret;
                UserID = IsVerify_OffLine_Drive_User ? box_id : string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// Finds the system drive whose root matches the path's root, then compares its free bytes
        /// with the part of the allocation not yet used by files under path. notFound becomes true
        /// when the drive is found. Example: 10 GB requested and 3 GB of files present leaves 7 GB
        /// needed, so more than 7516192768 bytes must be free. If the folder already exceeds the
        /// allocation, the amount needed is negative and the check passes.
        /// </summary>
        private bool CheckDiskFreeSpace(string path, double allocationSize, out bool notFound)
        {
            var ret = false;
            notFound = false;
            string rootDirectory = System.IO.Path.GetPathRoot(path).ToUpper();
            System.IO.DriveInfo drive = System.IO.DriveInfo.GetDrives()
                .Where(p => p.Name.ToUpper().Equals(rootDirectory)).FirstOrDefault();  // 대상 드라이브의 시스템 정보를 가져옴
            if (drive != null)
            {
                long rootFreeSpace = drive.TotalFreeSpace;  // 해당 드라이브의 남은 용량
                notFound = true;

                // allocationSize is in gigabytes, so 2.5 becomes 2684354560 bytes.
                long folderSize = (long)(1024.0 * 1024.0 * 1024.0 * allocationSize);

                // Enumerating needs path to exist, which MountDrive ensures by creating it first.
                string[] filelist = Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).ToArray();

                FileInfo finfo;
                long nowSize = 0;
                for (int i = 0; i < filelist.Length; i++)
                {
                    finfo = new System.IO.FileInfo(filelist[i]);//파일당 용량
                    nowSize += finfo.Length;
                }

                var allocFinalSize = folderSize - nowSize;

                if (rootFreeSpace > allocFinalSize)
                {
                    ret = true;
                }
            }

            return ret;
        }

        public MountResult MountDrive(string driveLabel, double driveAllocationSize, out string mountDrive, bool isLoginedInOffLine)
        {
            mountDrive = string.Empty;
            lock (_sync)
            {
                // Searches letters downward from Z for one whose root does not exist as a
                // directory. The loop stops before testing C: if Z through D all exist, the step
                // from D to C ends the loop with mLetter empty, which gives Empty_Drive.
                var sLetter = 'Z';

                var mLetter = string.Empty;

                while (true)
                {
                    string drive_letter = string.Format("{0}:", sLetter);
                    if (System.IO.Directory.Exists(drive_letter))
                    {
                        sLetter--;
                        if (sLetter <= 'C')
                        {
                            break;
                        }
                    }
                    else
                    {
                        mLetter = drive_letter.Substring(0, 1);
                        break;
                    }

                }

                if (string.IsNullOrWhiteSpace(mLetter))
                {
                    GartaNo.Util.CyraVan.Error(string.Format("drive-letter is empty. letter=[{0}]", mLetter));
                    return MountResult.Empty_Drive;
                }

                var key = "0123456789abcdef";

                var repo_root = string.Empty;

                // Without a passed offline check, the current online login id becomes UserID;
                // otherwise the id fixed by AuthOffLineDrive is kept.
                if (!IsVerify_OffLine_Drive_User)
                {
                    if (!string.IsNullOrWhiteSpace(Common.Instance.LoginID))
                    {
                        UserID = Common.Instance.LoginID.Clone() as string;
                    }
                }

                if (string.IsNullOrWhiteSpace(UserID))
                {
                    GartaNo.Util.CyraVan.Error(string.Format("user-id is empty for mount of offline-drive."));
                    return MountResult.False;
                }

                repo_root = Path.Combine(OffLineLocalDrive_RepositoryRoot, UserID);
                var guid = string.Empty;
                var registerDriveLabel = string.Empty;
                var registerDriveLetter = string.Empty;

                // A letter and label saved for this user's repository path win over the scan and
                // the argument. The saved letter is used only when that drive does not exist now.
                if (_verifyDB.GetRegisterDrive(UserID, repo_root, out guid, out registerDriveLabel, out registerDriveLetter))
                {
                    if (!string.IsNullOrWhiteSpace(registerDriveLetter) && !System.IO.Directory.Exists(string.Format("{0}:\\", registerDriveLetter)))
                        mLetter = registerDriveLetter.ToUpper();

                    if (!string.IsNullOrWhiteSpace(registerDriveLabel))
                        driveLabel = registerDriveLabel;
                }

                // Same gigabyte-to-byte conversion as CheckDiskFreeSpace, so 1.0 gives 1073741824.
                var volumeSize = (long)(1024.0 * 1024.0 * 1024.0 * driveAllocationSize);

                // The repository folder must exist before its files are counted and before it is
                // mounted.
                System.IO.Directory.CreateDirectory(repo_root);
                bool bNotFound = false;
                var fullDisk = CheckDiskFreeSpace(repo_root, driveAllocationSize, out bNotFound);

                GartaNo.Util.CyraVan.Debug(string.Format("Return value of CheckDiskFreeSpace is [ findDisk={0}, isEnoughDiskSpace={1} ].", bNotFound, fullDisk));

                // Both flags must hold. The failure branches report a missing disk first, then
                // lack of space.
                if (bNotFound & fullDisk)
                {
                    if (!_drives.ContainsKey(mLetter.ToUpper()))
                    {
                        // The entry is recorded as Mountting before the call, so IsExistDrive and
                        // SetMountedCompleted can see it. It is removed again if the mount call
                        // fails.
                        _drives.Add(mLetter, new DriveInfo() { letter = mLetter, MountStatus = Mount_Status.Mountting, rep_path = repo_root, DriveLabel = driveLabel, DriveSize = (ulong)volumeSize });

                        GartaNo.Util.CyraVan.Log(GartaNo.Util.LogLevel.Info, string.Format("###################### Offline-Drive is MountDrive. letter=[{0}]", mLetter));
                        IsMounted = Common.Instance.BridgeWrapperController.MountSecuredDriver(repo_root, key, mLetter.ToUpper(), driveLabel, volumeSize);

                        GartaNo.Util.CyraVan.Info(string.Format("Return value of BridgeWrapper.MountSecuredDriver is {0}. Repo= {1}", IsMounted, repo_root));

                        if (!IsMounted)
                            _drives.Remove(mLetter);
                        else
                        {
                            // IsLoginedInOffLine is set only after a successful mount.
                            // Registration with a new GUID is tried only while the online login
                            // state is set; for a path already registered it returns false and the
                            // first GUID, letter and label are kept.
                            IsLoginedInOffLine = isLoginedInOffLine;
                            if (Common.Instance.bLoginState)
                            {
                                RegisterDrive(UserID, repo_root, Guid.NewGuid().ToString(), driveLabel, mLetter);
                            }
                        }

                        // mountDrive is filled even when the mount failed.
                        mountDrive = string.Format("{0}", mLetter);

                        if (!IsMounted)
                        {
                            GartaNo.Util.CyraVan.Error(string.Format("failed to MountSecuredDriver for mount of offline-drive."));

                            return MountResult.False;
                        }

                        GartaNo.Util.CyraVan.Info(string.Format("Success to mounted of offline-drive."));
                        return MountResult.Success;
                    }
                    else
                    {
                        GartaNo.Util.CyraVan.Error(string.Format("Exist of offline-drive."));
                        return MountResult.Exist_Drive;
                    }
                }
                else
                {
                    if (!bNotFound)
                        return MountResult.NotExistDisk;
                    else if (!fullDisk)
                        return MountResult.NoSpace;
                }

                return MountResult.False;
            }
        }

        /// <summary>
        /// Takes a snapshot of the keys, so the loop does not iterate the live dictionary.
        /// </summary>
        public void UnMountDriveAll()
        {
            var keys = _drives.Keys.ToList();

            keys.ForEach(p => UnMountDrive(p.ToUpper()));
        }

        /// <summary>
        /// Asks the bridge to unmount a tracked letter but keeps its entry, which
        /// SetUnMountedCompleted removes. After an offline login, registry entries are cleared and
        /// the flag reset even when the letter was not tracked.
        /// </summary>
        public void UnMountDrive(string letter)
        {
            lock (_sync)
            {
                if (_drives.ContainsKey(letter.ToUpper()))
                {
                    GartaNo.Util.CyraVan.Info(string.Format("Unmount drive of offline-letter. letter=[{0}]", letter.ToUpper()));

                    GrpClient.BridgeWrapper.Unmount(letter.ToUpper());
                }

                if (IsLoginedInOffLine)
                {
                    UnSetRegistry_MountDriveInfo();
                    IsLoginedInOffLine = false;
                }
            }
        }

        /// <summary>
        /// Numbers entries after the existing cifsInfos count: with two CIFS entries and one
        /// mounted drive, that drive is written as entry 3. Drives not yet Mounted are skipped and
        /// use no number.
        /// </summary>
        public void SetRegistry_MountDriveInfo()
        {
            int count = Common.Instance.cifsInfos.Count;

            foreach (var dps in _drives.Values)
            {
                if (dps.MountStatus != Mount_Status.Mounted)
                {
                    continue;
                }

                count++;

                GartaNo.Util.CyraVan.Log(GartaNo.Util.LogLevel.Trace, string.Format("#### Call SetRegistry_MountOffLineDriveInfo : {0}", dps.letter));
                SetRegistry_MountOffLineDriveInfo(count, dps.letter.ToUpper());
            }
        }

        public void UnSetRegistry_MountDriveInfo()
        {
            Common.Instance.RegConfig.DeleteRegistry_MountDriveInfo();
        }

        /// <summary>
        /// Disposing unmounts every tracked drive.
        /// </summary>
        void IDisposable.Dispose()
        {
            UnMountDriveAll();
        }

        /// <summary>
        /// Writes the letter under the name num in the current user's Mounted key, and the status
        /// value "letter|N|Y" under the local machine's Mounted\Status key. Failures are logged,
        /// not thrown.
        /// </summary>
        public void SetRegistry_MountOffLineDriveInfo(int num, string driveLetter)
        {
            try
            {
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box\Mounted", num.ToString(), driveLetter);
                Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, @"software\EldaDex\Box\Mounted\Status", num.ToString(), $"{driveLetter}|{"N"}|{"Y"}");

            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
        }
    }
}
