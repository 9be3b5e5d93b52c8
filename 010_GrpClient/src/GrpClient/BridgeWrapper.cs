/*
 * Exposes a native client engine to managed code as static methods. Each method converts its
 * string arguments with Module1.rza, calls the matching Module1 function and, where text comes
 * back, turns the engine's UTF-8 result into a managed string with Module1.Utf8ToString. Every
 * engine call passes Module1.xak() first, so they all act on one shared native object, except in
 * setLogPath, GetOpenedDocumentTitle and GetOpenedDocumentHwnd. Init stores the managed report
 * handler before starting the engine, and CallReport later hands codes and texts to that handler.
 * Several calls reduce a drive-letter string to its first byte, and the paired First/Next methods
 * read lists one item at a time from state held inside the native object.
 */
namespace GrpClient
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds no instance state: all members are static, and the only managed state is the report
    /// handler field, so the class works as a process-wide front over the one native object.
    /// </summary>
    public class BridgeWrapper
    {
        /// <summary>
        /// Hands the shared object from Module1.xak() to Module1.Release; no managed state is reset
        /// here, so reportCallbackFunc keeps whatever handler Init stored.
        /// </summary>
        public unsafe static void Release()
        {
            Module1.Release(Module1.xak());
        }

        /// <summary>
        /// Targets the object from Module1.Logger() rather than the Module1.xak() object that the
        /// other methods share.
        /// </summary>
        public unsafe static void setLogPath(string path)
        {
            Module1.SetLogPath(Module1.Logger(), Module1.rza(path));
        }

        /// <summary>
        /// Takes the drive letter already as a single sbyte, unlike Mount or Unmount, which take a
        /// string and keep its first byte; the third engine argument is always false, so callers
        /// cannot set it.
        /// </summary>
        public unsafe static string GetDeviceID(sbyte driverLetter)
        {
            return Module1.Utf8ToString(Module1.GetDeviceID(Module1.xak(), driverLetter, false));
        }

        /// <summary>
        /// Converts the engine's UTF-8 error text into a managed string; the text is read from the
        /// same Module1.xak() object that the other wrappers use.
        /// </summary>
        public unsafe static string GetLastError()
        {
            return Module1.Utf8ToString(Module1.GetLastError(Module1.xak()));
        }

        /// <summary>
        /// maxSize is cast from ulong to long; in C#'s default unchecked context a value above
        /// long.MaxValue wraps, e.g. 9223372036854775808 arrives as -9223372036854775808. The bool
        /// result and the bool parameters marked U1 are one-byte values at the interop boundary.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool Mount(string serverIP, uint serverPort, string path, string userID, string password, string securityKey, string driverLetter, string driverLabel, string trashFolder, string folderId, string trashId, string corporationId, ulong maxSize, string maxSizeBasePath, string clientVersion, [MarshalAs(UnmanagedType.U1)] bool @readonly, int mediaType, [MarshalAs(UnmanagedType.U1)] bool manualLockMode, [MarshalAs(UnmanagedType.U1)] bool isOrganizationDrive, [MarshalAs(UnmanagedType.U1)] bool isAdministratorOfOrganization, string organizationId)
        {
            // Dereferencing the converted pointer passes only its first byte, so any characters
            // after the letter, such as a colon, have no effect.
            sbyte* letter = Module1.rza(driverLetter);
            return Module1.MountDriver(Module1.xak(), Module1.rza(serverIP), serverPort, Module1.rza(path), Module1.rza(userID), Module1.rza(password), *letter, Module1.rza(driverLabel), Module1.rza(trashFolder), Module1.rza(folderId), Module1.rza(trashId), Module1.rza(corporationId), (long)maxSize, Module1.rza(maxSizeBasePath), Module1.rza(clientVersion), @readonly, mediaType, manualLockMode, isOrganizationDrive, isAdministratorOfOrganization, Module1.rza(organizationId));
        }

        /// <summary>
        /// Uses the same conversion pattern as Mount, but forwards securityKey and takes no path,
        /// size or folder details.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool MountVaultDriver(string serverIP, uint serverPort, string userID, string password, string securityKey, string driverLetter, string driverLabel, string clientVersion)
        {
            sbyte* letter = Module1.rza(driverLetter);
            return Module1.MountVaultDriver(Module1.xak(), Module1.rza(serverIP), serverPort, Module1.rza(userID), Module1.rza(password), Module1.rza(securityKey), *letter, Module1.rza(driverLabel), Module1.rza(clientVersion));
        }

        /// <summary>
        /// mediaType is cast from uint to int; under the default unchecked conversion a value above
        /// int.MaxValue, such as 4294967295, arrives as -1.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool WrapupDrivesMount(string driveLetter, string driveLabel, uint mediaType)
        {
            sbyte* letter = Module1.rza(driveLetter);
            return Module1.WrapupDrivesMount(Module1.xak(), *letter, Module1.rza(driveLabel), (int)mediaType);
        }

        /// <summary>
        /// Takes Mount's folder arguments plus a name and a folderKind, but no drive letter;
        /// maxSize is converted to long the same way as in Mount, and folderKind is passed as a
        /// uint unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool AddNamedFolder(string serverIP, uint serverPort, string path, string name, string userID, string password, string trashFolder, string folderId, string trashId, string corporationId, ulong maxSize, string maxSizeBasePath, string clientVersion, [MarshalAs(UnmanagedType.U1)] bool @readonly, [MarshalAs(UnmanagedType.U1)] bool manualLockMode, [MarshalAs(UnmanagedType.U1)] bool isOrganizationFolder, [MarshalAs(UnmanagedType.U1)] bool isAdministratorOfOrganization, string organizationId, uint folderKind)
        {
            return Module1.AddNamedFolder(Module1.xak(), Module1.rza(serverIP), serverPort, Module1.rza(path), Module1.rza(name), Module1.rza(userID), Module1.rza(password), Module1.rza(trashFolder), Module1.rza(folderId), Module1.rza(trashId), Module1.rza(corporationId), (long)maxSize, Module1.rza(maxSizeBasePath), Module1.rza(clientVersion), @readonly, manualLockMode, isOrganizationFolder, isAdministratorOfOrganization, Module1.rza(organizationId), folderKind);
        }

        /// <summary>
        /// Needs only the folder's name, with none of the server or user details that
        /// AddNamedFolder takes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool RemoveNamedFolder(string folderName)
        {
            return Module1.RemoveNamedFolder(Module1.xak(), Module1.rza(folderName));
        }

        /// <summary>
        /// reviewID is passed unchanged as a 64-bit value, the same type that
        /// RegisterReviewDocumnet takes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool EndReview(long reviewID)
        {
            return Module1.EndReview(Module1.xak(), reviewID);
        }

        /// <summary>
        /// Unlike EndReview and ReleaseReview, this returns the engine's text answer rather than a
        /// bool.
        /// </summary>
        public unsafe static string RegisterReviewDocumnet(long reviewID, string review_file)
        {
            return Module1.Utf8ToString(Module1.RegisterReviewDocument(Module1.xak(), reviewID, Module1.rza(review_file)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool ReleaseReview(string review_file_server_path)
        {
            return Module1.ReleaseReview(Module1.xak(), Module1.rza(review_file_server_path));
        }

        /// <summary>
        /// The size information comes back as text; nothing here parses it, so callers must.
        /// </summary>
        public unsafe static string GetNamedFolderSizeInfo(string name)
        {
            return Module1.Utf8ToString(Module1.GetNamedFolderSizeInfo(Module1.xak(), Module1.rza(name)));
        }

        /// <summary>
        /// Each direction of path conversion is a separate engine call; both send one path and
        /// return the engine's UTF-8 text as a managed string.
        /// </summary>
        public unsafe static string ConvertToServerPath(string localPath)
        {
            return Module1.Utf8ToString(Module1.ConvertToServerPath(Module1.xak(), Module1.rza(localPath)));
        }

        public unsafe static string ConvertToLocalPath(string serverPath)
        {
            return Module1.Utf8ToString(Module1.ConvertToLocalPath(Module1.xak(), Module1.rza(serverPath)));
        }

        /// <summary>
        /// Unlike Mount, maxSize is already a long and passes through unchanged, and there is no
        /// server address, only a local mount path and a security key.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool MountSecuredDriver(string mountPath, string securityKey, string driverLetter, string driverLabel, long maxSize)
        {
            sbyte* letter = Module1.rza(driverLetter);
            return Module1.MountSecuredDriver(Module1.xak(), Module1.rza(mountPath), Module1.rza(securityKey), *letter, Module1.rza(driverLabel), maxSize);
        }

        /// <summary>
        /// Passes the access token to the engine; ResetSocialLogin is its counterpart and takes no
        /// argument.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool SetSocialLogin(string accessToken)
        {
            return Module1.SetSocialLogin(Module1.xak(), Module1.rza(accessToken));
        }

        public unsafe static void ResetSocialLogin()
        {
            Module1.ResetSocialLogin(Module1.xak());
        }

        /// <summary>
        /// Returns the engine's int result unchanged rather than a bool, so callers must read the
        /// value itself.
        /// </summary>
        public unsafe static int MountFilingDiskCloudDrives(string userId, string password, string clientVersion)
        {
            return Module1.MountFilingDiskCloudDrives(Module1.xak(), Module1.rza(userId), Module1.rza(password), Module1.rza(clientVersion));
        }

        /// <summary>
        /// RegisterSession and UnregisterSession take no arguments beyond the shared object.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool RegisterSession()
        {
            return Module1.RegisterSession(Module1.xak());
        }

        public unsafe static void UnregisterSession()
        {
            Module1.UnregisterSession(Module1.xak());
        }

        /// <summary>
        /// Lock and the two OpenWith variants return the engine's answer as text, not a bool, so
        /// success has to be read from the returned string.
        /// </summary>
        public unsafe static string Lock(string file)
        {
            return Module1.Utf8ToString(Module1.Lock(Module1.xak(), Module1.rza(file)));
        }

        public unsafe static string OpenWithLock(string file)
        {
            return Module1.Utf8ToString(Module1.OpenWithLock(Module1.xak(), Module1.rza(file)));
        }

        public unsafe static string OpenWithRentalLock(string file)
        {
            return Module1.Utf8ToString(Module1.OpenWithRentalLock(Module1.xak(), Module1.rza(file)));
        }

        /// <summary>
        /// forcedUnlock is forwarded as a one-byte bool; UnlockAllFiles, below, takes no file at
        /// all.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool Unlock(string file, [MarshalAs(UnmanagedType.U1)] bool forcedUnlock)
        {
            return Module1.Unlock(Module1.xak(), Module1.rza(file), forcedUnlock);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool UnlockAllFiles()
        {
            return Module1.UnlockAllFiles(Module1.xak());
        }

        /// <summary>
        /// Reports lock state as text rather than a bool.
        /// </summary>
        public unsafe static string IsLocked(string file)
        {
            return Module1.Utf8ToString(Module1.IsLocked(Module1.xak(), Module1.rza(file)));
        }

        /// <summary>
        /// FinishSecureDocAccessMode takes only the file, so the password given here is not needed
        /// to end the mode.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool StartSecureDocAccessMode(string file, string password)
        {
            return Module1.StartSecureDocAccessMode(Module1.xak(), Module1.rza(file), Module1.rza(password));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool FinishSecureDocAccessMode(string file)
        {
            return Module1.FinishSecureDocAccessMode(Module1.xak(), Module1.rza(file));
        }

        /// <summary>
        /// SetSecureDoc and UpdateSecureDoc take identical arguments and differ only in the engine
        /// function they call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool SetSecureDoc(string file, int secureLevel, string extra)
        {
            return Module1.SetSecureDoc(Module1.xak(), Module1.rza(file), secureLevel, Module1.rza(extra));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool UpdateSecureDoc(string file, int secureLevel, string extra)
        {
            return Module1.UpdateSecureDoc(Module1.xak(), Module1.rza(file), secureLevel, Module1.rza(extra));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool ReleaseSecureDoc(string file)
        {
            return Module1.ReleaseSecureDoc(Module1.xak(), Module1.rza(file));
        }

        public unsafe static string GetSecureDocInfo(string file)
        {
            return Module1.Utf8ToString(Module1.GetSecureDocInfo(Module1.xak(), Module1.rza(file)));
        }

        /// <summary>
        /// Coauthor files, and access files below, follow the same trio: the Set call returns text,
        /// the Release or Reset call returns a bool, and the Is query returns text.
        /// </summary>
        public unsafe static string SetCoauthorFile(string file)
        {
            return Module1.Utf8ToString(Module1.SetCoauthorFile(Module1.xak(), Module1.rza(file)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool ReleaseCoauthorFile(string file)
        {
            return Module1.ReleaseCoauthorFile(Module1.xak(), Module1.rza(file));
        }

        public unsafe static string IsCoauthorFile(string file)
        {
            return Module1.Utf8ToString(Module1.IsCoauthorFile(Module1.xak(), Module1.rza(file)));
        }

        public unsafe static string SetAccessFile(string file)
        {
            return Module1.Utf8ToString(Module1.SetAccessFile(Module1.xak(), Module1.rza(file)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool ResetAccessFile(string file)
        {
            return Module1.ResetAccessFile(Module1.xak(), Module1.rza(file));
        }

        public unsafe static string IsAccessFile(string file)
        {
            return Module1.Utf8ToString(Module1.IsAccessFile(Module1.xak(), Module1.rza(file)));
        }

        /// <summary>
        /// The fifth engine argument is always false; only autoRelease is left to the caller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool SetInstantAccessFile(string processName, string file, [MarshalAs(UnmanagedType.U1)] bool autoRelease)
        {
            return Module1.SetInstantAccessFile(Module1.xak(), Module1.rza(processName), Module1.rza(file), autoRelease, false);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool ResetInstantAccessFile(string processName, string file)
        {
            return Module1.ResetInstantAccessFile(Module1.xak(), Module1.rza(processName), Module1.rza(file));
        }

        /// <summary>
        /// Starts a lock-file listing under path; includeInstantLock is forwarded as a one-byte
        /// bool.
        /// </summary>
        public unsafe static string GetFirstLockFile(string path, [MarshalAs(UnmanagedType.U1)] bool includeInstantLock)
        {
            return Module1.Utf8ToString(Module1.GetFirstLockFile(Module1.xak(), Module1.rza(path), includeInstantLock));
        }

        /// <summary>
        /// Takes no path, so it relies on the listing state left in the native object by an earlier
        /// GetFirstLockFile.
        /// </summary>
        public unsafe static string GetNextLockFile()
        {
            return Module1.Utf8ToString(Module1.GetNextLockFile(Module1.xak()));
        }

        /// <summary>
        /// Like the lock-file listing, GetNextFileHistory depends on state set up by this call in
        /// the shared native object.
        /// </summary>
        public unsafe static string GetFirstFileHistory(string file)
        {
            return Module1.Utf8ToString(Module1.GetFirstFileHistory(Module1.xak(), Module1.rza(file)));
        }

        public unsafe static string GetNextFileHistory()
        {
            return Module1.Utf8ToString(Module1.GetNextFileHistory(Module1.xak()));
        }

        /// <summary>
        /// Same First/Next pattern as the file history, for view history.
        /// </summary>
        public unsafe static string GetFirstFileViewHistory(string file)
        {
            return Module1.Utf8ToString(Module1.GetFirstFileViewHistory(Module1.xak(), Module1.rza(file)));
        }

        public unsafe static string GetNextFileViewHistory()
        {
            return Module1.Utf8ToString(Module1.GetNextFileViewHistory(Module1.xak()));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool CreateLink(string sourcePath, string destPath)
        {
            return Module1.CreateLink(Module1.xak(), Module1.rza(sourcePath), Module1.rza(destPath));
        }

        /// <summary>
        /// Returns the engine's int result rather than a bool.
        /// </summary>
        public unsafe static int CreateRevision(string file, string comment)
        {
            return Module1.CreateRevision(Module1.xak(), Module1.rza(file), Module1.rza(comment));
        }

        /// <summary>
        /// The count here and the seq argument of the per-revision calls below are plain ints that
        /// the engine interprets; no range check is made in managed code.
        /// </summary>
        public unsafe static int GetRevisionCount(string file)
        {
            return Module1.GetRevisionCount(Module1.xak(), Module1.rza(file));
        }

        /// <summary>
        /// The revision size comes back as a 64-bit value, passed straight through.
        /// </summary>
        public unsafe static long GetRevisionSize(string file, int seq)
        {
            return Module1.GetRevisionSize(Module1.xak(), Module1.rza(file), seq);
        }

        public unsafe static string GetRevisionCreateTime(string file, int seq)
        {
            return Module1.Utf8ToString(Module1.GetRevisionCreateTime(Module1.xak(), Module1.rza(file), seq));
        }

        public unsafe static string GetRevisionUserId(string file, int seq)
        {
            return Module1.Utf8ToString(Module1.GetRevisionUserId(Module1.xak(), Module1.rza(file), seq));
        }

        public unsafe static string GetRevisionUserName(string file, int seq)
        {
            return Module1.Utf8ToString(Module1.GetRevisionUserName(Module1.xak(), Module1.rza(file), seq));
        }

        public unsafe static string GetRevisionComment(string file, int seq)
        {
            return Module1.Utf8ToString(Module1.GetRevisionComment(Module1.xak(), Module1.rza(file), seq));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool SetRevisionComment(string file, int seq, string comment)
        {
            return Module1.SetRevisionComment(Module1.xak(), Module1.rza(file), seq, Module1.rza(comment));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool BackToRevision(string file, int seq)
        {
            return Module1.BackToRevision(Module1.xak(), Module1.rza(file), seq);
        }

        /// <summary>
        /// The reviewid pointer is passed to the engine unchanged, so the caller must supply it
        /// from unsafe code, for example a fixed or stack variable, and keep it valid for the whole
        /// call.
        /// </summary>
        public unsafe static string GetRevision(string file, int seq, long* reviewid)
        {
            return Module1.Utf8ToString(Module1.GetRevision(Module1.xak(), Module1.rza(file), seq, reviewid));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool CleansingRevision(string file, int seq)
        {
            return Module1.CleansingRevision(Module1.xak(), Module1.rza(file), seq);
        }

        /// <summary>
        /// Identifies the server by a mounted drive's first byte, whereas GetServerConfiguratonEx
        /// takes an address and port directly.
        /// </summary>
        public unsafe static string GetServerConfiguration(string driveLetter)
        {
            sbyte* letter = Module1.rza(driveLetter);
            return Module1.Utf8ToString(Module1.GetServerConfiguration(Module1.xak(), *letter));
        }

        public unsafe static string GetServerConfiguratonEx(string serverAddress, uint servicePort)
        {
            return Module1.Utf8ToString(Module1.GetServerConfigurationEx(Module1.xak(), Module1.rza(serverAddress), servicePort));
        }

        public unsafe static string GetTags(string file)
        {
            return Module1.Utf8ToString(Module1.GetTags(Module1.xak(), Module1.rza(file)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool SetTags(string file, string tags)
        {
            return Module1.SetTags(Module1.xak(), Module1.rza(file), Module1.rza(tags));
        }

        public unsafe static void FolderChangeNotify(string path)
        {
            Module1.FolderChangeNotify(Module1.xak(), Module1.rza(path));
        }

        /// <summary>
        /// Unlike Mount or Unmount, both drive-letter arguments are passed as whole converted
        /// strings, not reduced to their first byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool GeneralRequest(string driveLetter, string destDriveLetter, string command, string instanceId, string @params, int flag)
        {
            return Module1.GeneralRequest(Module1.xak(), Module1.rza(driveLetter), Module1.rza(destDriveLetter), Module1.rza(command), Module1.rza(instanceId), Module1.rza(@params), flag);
        }

        /// <summary>
        /// language is passed as a plain int code.
        /// </summary>
        public unsafe static string GetGeneralRequestError(int language)
        {
            return Module1.Utf8ToString(Module1.GetGeneralRequestError(Module1.xak(), language));
        }

        /// <summary>
        /// Only the first byte of the converted driverLetter reaches the engine.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool Unmount(string driverLetter)
        {
            sbyte* letter = Module1.rza(driverLetter);
            return Module1.Unmount(Module1.xak(), *letter);
        }

        /// <summary>
        /// UnmountAll and Shutdown pass only the shared object.
        /// </summary>
        public unsafe static void UnmountAll()
        {
            Module1.UnmountAll(Module1.xak());
        }

        public unsafe static void Shutdown()
        {
            Module1.Shutdown(Module1.xak());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool IsOffLineLocalDriver(string driverLetter)
        {
            sbyte* letter = Module1.rza(driverLetter);
            return Module1.IsOffLineLocalDriver(Module1.xak(), *letter);
        }

        public unsafe static string GetClientAddress(string driveLetter)
        {
            sbyte* letter = Module1.rza(driveLetter);
            return Module1.Utf8ToString(Module1.GetClientAddress(Module1.xak(), *letter));
        }

        /// <summary>
        /// Must run before GetOpenedDocumentCount and GetOpenedDocumentFileName, which read from
        /// the same Module1.xak() object.
        /// </summary>
        public unsafe static void SnapshotOpenedDocuments()
        {
            Module1.SnapshotOpenedDocuments(Module1.xak());
        }

        public unsafe static uint GetOpenedDocumentCount()
        {
            return Module1.GetOpenedDocumentCount(Module1.xak());
        }

        /// <summary>
        /// index is a uint, so negative positions cannot be passed.
        /// </summary>
        public unsafe static string GetOpenedDocumentFileName(uint index)
        {
            return Module1.Utf8ToString(Module1.GetOpenedDocumentFileName(Module1.xak(), index));
        }

        /// <summary>
        /// Unlike its neighbours, this call goes through Module1.OpenedDocuments() rather than Module1.xak(),
        /// so it reads from a different native object than the snapshot taken by
        /// SnapshotOpenedDocuments.
        /// </summary>
        public unsafe static string GetOpenedDocumentTitle(uint index)
        {
            return Module1.Utf8ToString(Module1.GetOpenedDocumentTitle(Module1.OpenedDocuments(), index));
        }

        /// <summary>
        /// Returns a raw native window handle, uses Module1.OpenedDocuments() like GetOpenedDocumentTitle, and
        /// is not converted into a managed type.
        /// </summary>
        public unsafe static HWND__* GetOpenedDocumentHwnd(uint index)
        {
            return Module1.GetOpenedDocumentHwnd(Module1.OpenedDocuments(), index);
        }

        /// <summary>
        /// Volume sizes come back as 64-bit values; both calls identify the volume by the first
        /// converted byte of driverLetter.
        /// </summary>
        public unsafe static long GetVolumeSize(string driverLetter)
        {
            sbyte* letter = Module1.rza(driverLetter);
            return Module1.GetVolumeSize(Module1.xak(), *letter);
        }

        public unsafe static long GetVolumeFreeSize(string driverLetter)
        {
            sbyte* letter = Module1.rza(driverLetter);
            return Module1.GetVolumeFreeSize(Module1.xak(), *letter);
        }

        /// <summary>
        /// The port is forwarded as a uint; the result is a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool CheckConnectable(string serverAddress, uint port)
        {
            return Module1.CheckConnectable(Module1.xak(), Module1.rza(serverAddress), port);
        }

        public unsafe static string GetMacAddress()
        {
            return Module1.Utf8ToString(Module1.GetMacAddress(Module1.xak()));
        }

        /// <summary>
        /// Calls Module1.ReleaseErrorReport with the converted file name and returns nothing.
        /// </summary>
        public unsafe static void ReleseErrorReport(string fileName)
        {
            Module1.ReleaseErrorReport(Module1.xak(), Module1.rza(fileName));
        }

        public unsafe static void StartSleepMode()
        {
            Module1.StartSleepMode(Module1.xak());
        }

        /// <summary>
        /// A report carries a 16-bit code and two strings, and the handler's int result is returned
        /// to whoever called CallReport.
        /// </summary>
        public delegate int ReportCallback(ushort code, string param1, string param2);

        /// <summary>
        /// Set only by Init; it is null until then and is replaced, not combined, by each later
        /// Init.
        /// </summary>
        public static ReportCallback reportCallbackFunc;

        /// <summary>
        /// Narrows code to 16 bits before calling the handler: under the default unchecked
        /// conversion 65537 becomes 1, so high bits are dropped. If Init has not run, the field is
        /// null and invoking it throws NullReferenceException.
        /// </summary>
        public static int CallReport(uint code, string param1, string param2)
        {
            return reportCallbackFunc((ushort)code, param1, param2);
        }

        /// <summary>
        /// All five strings are converted with Module1.rza and forwarded in order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool Mega2AddEvent(string userID, string userPwd, string LocalIP, string type, string data)
        {
            return Module1.Mega2AddEvent(Module1.xak(), Module1.rza(userID), Module1.rza(userPwd), Module1.rza(LocalIP), Module1.rza(type), Module1.rza(data));
        }

        /// <summary>
        /// Starts the engine for the given Grp server and registers the report handler that
        /// CallReport serves.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool Init(string startupPath, [MarshalAs(UnmanagedType.U1)] bool secureMode, string serverIP, ushort serverPort, ReportCallback report)
        {
            // Storing the handler first means any report raised while Module1.Init runs already
            // finds it; it stays stored even if Init returns false.
            reportCallbackFunc = report;
            return Module1.Init(Module1.xak(), Module1.rza(startupPath), secureMode, Module1.rza(serverIP), serverPort);
        }

        /// <summary>
        /// serverPort is an int here, whereas Mount and CheckConnectable take a uint port.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool RemoveTrashFile(string serverIP, int serverPort, int parentId, int idx, int max, string file, string target)
        {
            return Module1.RemoveTrashFile(Module1.xak(), Module1.rza(serverIP), serverPort, parentId, idx, max, Module1.rza(file), Module1.rza(target));
        }

        /// <summary>
        /// idx and max are strings here, though RemoveTrashFile takes values of the same names as
        /// ints.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool SendFileToPrivateFolder(string serverIP, int serverPort, string userID, string receiverID, string target, string idx, string max)
        {
            return Module1.SendFileToPrivateFolder(Module1.xak(), Module1.rza(serverIP), serverPort, Module1.rza(userID), Module1.rza(receiverID), Module1.rza(target), Module1.rza(idx), Module1.rza(max));
        }

        /// <summary>
        /// Returns the engine's int result unchanged.
        /// </summary>
        public unsafe static int OrganizationFolderCreationProhibitionInfo()
        {
            return Module1.OrganizationFolderCreationProhibitionInfo(Module1.xak());
        }

        public unsafe static void SetUseFolderNamingRules([MarshalAs(UnmanagedType.U1)] bool use)
        {
            Module1.SetUseFolderNamingRules(Module1.xak(), use);
        }

        /// <summary>
        /// processName and processId are forwarded with the server path unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool CreateNamingRulesFolder(string processName, int processId, string serverPath)
        {
            return Module1.CreateNamingRulesFolder(Module1.xak(), Module1.rza(processName), processId, Module1.rza(serverPath));
        }

        /// <summary>
        /// The drive letters here are passed as whole converted strings, not reduced to their first
        /// byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool MoveNamingRulesFolder(string processName, int processId, string oldServerPath, string oldDriveLetter, string newServerPath, string newDriveLetter)
        {
            return Module1.MoveNamingRulesFolder(Module1.xak(), Module1.rza(processName), processId, Module1.rza(oldServerPath), Module1.rza(oldDriveLetter), Module1.rza(newServerPath), Module1.rza(newDriveLetter));
        }

        /// <summary>
        /// Personal and organization activity histories each come back as one text value.
        /// </summary>
        public unsafe static string GetPersonalActivityHistory()
        {
            return Module1.Utf8ToString(Module1.GetPersonalActivityHistory(Module1.xak()));
        }

        public unsafe static string GetOrganizeActivityHistory()
        {
            return Module1.Utf8ToString(Module1.GetOrganizeActivityHistory(Module1.xak()));
        }

        /// <summary>
        /// Returns 1 once the drive is mounted; 0 for an unknown user or a wrong password.
        /// </summary>
        public unsafe static int BoxApplianceMount(string userID, string password, string securityKey, string clientVersion, int language, string driveLetter)
        {
            // As in Mount, only the first byte of driveLetter reaches the engine.
            sbyte* letter = Module1.rza(driveLetter);
            // language is passed as a plain int, as in GetGeneralRequestError.
            return Module1.BoxApplianceMount(Module1.xak(), Module1.rza(userID), Module1.rza(password), Module1.rza(securityKey), Module1.rza(clientVersion), language, *letter);
        }

        /// <summary>
        /// BoxApplianceCanExit and BoxApplianceCheckConnection take no arguments and return
        /// one-byte bools.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool BoxApplianceCanExit()
        {
            return Module1.BoxApplianceCanExit(Module1.xak());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool BoxApplianceCheckConnection()
        {
            return Module1.BoxApplianceCheckConnection(Module1.xak());
        }

        /// <summary>
        /// The path comes back as UTF-8 text converted to a managed string.
        /// </summary>
        public unsafe static string BoxApplianceGetMountedPrivatePath()
        {
            return Module1.Utf8ToString(Module1.BoxApplianceGetMountedPrivatePath(Module1.xak()));
        }

        public unsafe static void BoxApplianceFolderChangeNotify(string path)
        {
            Module1.BoxApplianceFolderChangeNotify(Module1.xak(), Module1.rza(path));
        }

        public unsafe static string BoxApplianceGetGlobalSetup()
        {
            return Module1.Utf8ToString(Module1.BoxApplianceGetGlobalSetup(Module1.xak()));
        }

        /// <summary>
        /// Both the product key and the verification address are converted with Module1.rza.
        /// </summary>
        public unsafe static string BoxApplianceVerificationProductKey(string productKey, string verifyAddress)
        {
            return Module1.Utf8ToString(Module1.BoxApplianceVerificationProductKey(Module1.xak(), Module1.rza(productKey), Module1.rza(verifyAddress)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool BoxApplianceIsAdministrator()
        {
            return Module1.BoxApplianceIsAdministrator(Module1.xak());
        }

        /// <summary>
        /// The server list and the local address list each come back as one text value; nothing
        /// here splits it.
        /// </summary>
        public unsafe static string BoxApplianceFoundServers()
        {
            return Module1.Utf8ToString(Module1.BoxApplianceFoundServers(Module1.xak()));
        }

        public unsafe static string BoxApplianceGetLocalAddresses()
        {
            return Module1.Utf8ToString(Module1.BoxApplianceGetLocalAddresses(Module1.xak()));
        }

        /// <summary>
        /// Unlike CheckConnectable, this returns the engine's text answer rather than a bool.
        /// </summary>
        public unsafe static string BoxApplianceTestConnection(string serverAddress, uint port)
        {
            return Module1.Utf8ToString(Module1.BoxApplianceTestConnection(Module1.xak(), Module1.rza(serverAddress), port));
        }

        public unsafe static string BoxApplianceUsersInfo()
        {
            return Module1.Utf8ToString(Module1.BoxApplianceUsersInfo(Module1.xak()));
        }

        /// <summary>
        /// The user management calls return a Marshaller.ErrorCode value; StatusSuccess is 0.
        /// </summary>
        public unsafe static int BoxApplianceAddUser(string userID, string userName, string password)
        {
            return Module1.BoxApplianceAddUser(Module1.xak(), Module1.rza(userID), Module1.rza(userName), Module1.rza(password));
        }

        /// <summary>
        /// Removing a user or changing the admin takes only the user ID.
        /// </summary>
        public unsafe static int BoxApplianceRemoveUser(string userID)
        {
            return Module1.BoxApplianceRemoveUser(Module1.xak(), Module1.rza(userID));
        }

        public unsafe static int BoxApplianceChangeAdmin(string userID)
        {
            return Module1.BoxApplianceChangeAdmin(Module1.xak(), Module1.rza(userID));
        }

        /// <summary>
        /// A null password keeps the user's current one.
        /// </summary>
        public unsafe static int BoxApplianceSetUserInfo(string userID, string userName, string password)
        {
            return Module1.BoxApplianceSetUserInfo(Module1.xak(), Module1.rza(userID), Module1.rza(userName), Module1.rza(password));
        }

        /// <summary>
        /// Unlike BoxApplianceSetUserInfo, no user ID is passed here.
        /// </summary>
        public unsafe static int BoxApplianceChangePassword(string password)
        {
            return Module1.BoxApplianceChangePassword(Module1.xak(), Module1.rza(password));
        }

        public unsafe static void BoxApplianceSetManualAccessModeFused([MarshalAs(UnmanagedType.U1)] bool fused)
        {
            Module1.BoxApplianceSetManualAccessModeFused(Module1.xak(), fused);
        }

        /// <summary>
        /// mode is the text "true" or "false" (any case).
        /// </summary>
        public unsafe static void UpdateFileFakeMode(string mode)
        {
            Module1.UpdateFileFakeMode(Module1.xak(), Module1.rza(mode));
        }

        /// <summary>
        /// expired is forwarded as a one-byte bool with no result returned.
        /// </summary>
        public unsafe static void SetExpiredKeyLicense([MarshalAs(UnmanagedType.U1)] bool expired)
        {
            Module1.SetExpiredKeyLicense(Module1.xak(), expired);
        }

        /// <summary>
        /// Returns the engine's int result unchanged.
        /// </summary>
        public unsafe static int GetUnlockPeriod()
        {
            return Module1.GetUnlockPeriod(Module1.xak());
        }

        /// <summary>
        /// The live-update calls answer through the report callback (codes 920 to 934).
        /// </summary>
        public unsafe static void LiveUpdateUploadFileInfo(string fileName, string version, string hash)
        {
            Module1.LiveUpdateUploadFileInfo(Module1.xak(), Module1.rza(fileName), Module1.rza(version), Module1.rza(hash));
        }

        /// <summary>
        /// Takes only a path; the file details go through LiveUpdateUploadFileInfo.
        /// </summary>
        public unsafe static void LiveUpdateUploadFile(string path)
        {
            Module1.LiveUpdateUploadFile(Module1.xak(), Module1.rza(path));
        }

        /// <summary>
        /// Unlike the other live-update calls, this returns text directly, built from the current
        /// version and hash.
        /// </summary>
        public unsafe static string LiveUpdateDownloadFileInfo(string currentVersion, string currentHash)
        {
            return Module1.Utf8ToString(Module1.LiveUpdateDownloadFileInfo(Module1.xak(), Module1.rza(currentVersion), Module1.rza(currentHash)));
        }

        /// <summary>
        /// Takes only a destination path and returns nothing.
        /// </summary>
        public unsafe static void LiveUpdateDownloadFile(string path)
        {
            Module1.LiveUpdateDownloadFile(Module1.xak(), Module1.rza(path));
        }
    }
}
