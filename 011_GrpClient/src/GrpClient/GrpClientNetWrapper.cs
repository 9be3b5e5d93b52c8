/*
 * Forwards file lock, access, revision, review, tag, history, coauthoring, licence-key and path
 * requests to Module1 for a client selected by an integer clientType. Each method first calls
 * Module1.asu(clientType) and returns a fixed fallback when that gives null: null for string
 * results, false for bool results and 0 for int or long results. Otherwise it calls asu again and
 * passes that value as the first argument to the matching Module1 function. String arguments go
 * through Module1.bee and string results through Module1.bef, while ints, longs, bools and the
 * review pointer pass through unchanged. The class keeps no state of its own.
 */
using System.Runtime.InteropServices;

namespace GrpClient
{
    /// <summary>
    /// Has no fields, so calls are independent of one another; every call evaluates asu(clientType)
    /// anew, once for the null check and once for the forwarded call.
    /// </summary>
    public class GrpClientNetWrapper
    {
        public static string Lock(int clientType, string file)
        {
            // A null from asu short-circuits before bee is applied to file, so in that case the
            // file argument is never converted or inspected.
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.Lock(Module1.asu(clientType), Module1.bee(file)));
        }

        public static string IsAccessFile(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.IsAccessFile(Module1.asu(clientType), Module1.bee(file)));
        }

        public static string SetAccessFile(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.SetAccessFile(Module1.asu(clientType), Module1.bee(file)));
        }

        /// <summary>
        /// MarshalAs U1 makes the result cross to native or COM callers as a single byte instead of
        /// the default four-byte boolean; the same attribute is on every bool result and bool
        /// parameter in this class.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ResetAccessFile(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.ResetAccessFile(Module1.asu(clientType), Module1.bee(file));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetInstantAccessFile(int clientType, string file, string process, [MarshalAs(UnmanagedType.U1)] bool autoRelease)
        {
            if (Module1.asu(clientType) == null)
                return false;
            // The wrapper's parameters are ordered file then process, but
            // Module1.SetInstantAccessFile receives them as process then file; autoRelease is
            // passed unchanged.
            return Module1.SetInstantAccessFile(Module1.asu(clientType), Module1.bee(process), Module1.bee(file), autoRelease);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ResetInstantAccessFile(int clientType, string file, string process)
        {
            if (Module1.asu(clientType) == null)
                return false;
            // Same reordering as SetInstantAccessFile: process goes before file in the forwarded
            // call.
            return Module1.ResetInstantAccessFile(Module1.asu(clientType), Module1.bee(process), Module1.bee(file));
        }

        public static string OpenWithLock(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.OpenWithLock(Module1.asu(clientType), Module1.bee(file)));
        }

        public static string OpenWithRentalLock(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.OpenWithRentalLock(Module1.asu(clientType), Module1.bee(file)));
        }

        public static string IsLocked(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.IsLocked(Module1.asu(clientType), Module1.bee(file)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Unlock(int clientType, string file, [MarshalAs(UnmanagedType.U1)] bool forceUnlock)
        {
            if (Module1.asu(clientType) == null)
                return false;
            // forceUnlock is passed as given; a false result may mean either a null from asu or a
            // false from Module1.Unlock.
            return Module1.Unlock(Module1.asu(clientType), Module1.bee(file), forceUnlock);
        }

        public static int CreateRevision(int clientType, string file, string comment)
        {
            // The fallback 0 here cannot be told apart from a native result of 0, so callers that
            // need to know about the client must check it another way.
            if (Module1.asu(clientType) == null)
                return 0;
            return Module1.CreateRevision(Module1.asu(clientType), Module1.bee(file), Module1.bee(comment));
        }

        public static int GetRevisionCount(int clientType, string file)
        {
            // When asu gives null the result is 0, the same value a native count of 0 would
            // produce.
            if (Module1.asu(clientType) == null)
                return 0;
            return Module1.GetRevisionCount(Module1.asu(clientType), Module1.bee(file));
        }

        public static long GetRevisionSize(int clientType, string file, int seq)
        {
            // The int literal 0 widens to long for this method's return type.
            if (Module1.asu(clientType) == null)
                return 0;
            // seq is forwarded without any range check; whatever range the native side accepts is
            // the only limit.
            return Module1.GetRevisionSize(Module1.asu(clientType), Module1.bee(file), seq);
        }

        public static string GetRevisionCreateTime(int clientType, string file, int seq)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetRevisionCreateTime(Module1.asu(clientType), Module1.bee(file), seq));
        }

        public static string GetRevisionUserId(int clientType, string file, int seq)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetRevisionUserId(Module1.asu(clientType), Module1.bee(file), seq));
        }

        public static string GetRevisionUserName(int clientType, string file, int seq)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetRevisionUserName(Module1.asu(clientType), Module1.bee(file), seq));
        }

        public static string GetRevisionComment(int clientType, string file, int seq)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetRevisionComment(Module1.asu(clientType), Module1.bee(file), seq));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetRevisionComment(int clientType, string file, int seq, string comment)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.SetRevisionComment(Module1.asu(clientType), Module1.bee(file), seq, Module1.bee(comment));
        }

        /// <summary>
        /// reviewid is a raw pointer handed to Module1.GetRevision unchanged. The caller must
        /// supply memory that stays valid, and stays fixed if it is managed, for the whole call,
        /// for example the address of a local long taken inside an unsafe block. When asu gives
        /// null the pointer is never passed on, so the value it points at is left as it was.
        /// </summary>
        public static unsafe string GetRevision(int clientType, string file, int seq, long* reviewid)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetRevision(Module1.asu(clientType), Module1.bee(file), seq, reviewid));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool BackToRevision(int clientType, string file, int seq)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.BackToRevision(Module1.asu(clientType), Module1.bee(file), seq);
        }

        /// <summary>
        /// Unlike GetRevision, reviewid here is a plain long passed by value.
        /// </summary>
        public static string RegisterReview(int clientType, string file, long reviewid)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.RegisterReview(Module1.asu(clientType), Module1.bee(file), reviewid));
        }

        public static string ReleaseReview(int clientType, string file, long reviewid)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.ReleaseReview(Module1.asu(clientType), Module1.bee(file), reviewid));
        }

        public static string GetTagUserInfo(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetTagUserInfo(Module1.asu(clientType), Module1.bee(file)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetTagUserInfo(int clientType, string file, string tags)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.SetTagUserInfo(Module1.asu(clientType), Module1.bee(file), Module1.bee(tags));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool DeleteTagUserInfo(int clientType, string file, string tags)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.DeleteTagUserInfo(Module1.asu(clientType), Module1.bee(file), Module1.bee(tags));
        }

        public static string GetOrgFolderProhibition(int clientType, string LoginID)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetOrgFolderProhibition(Module1.asu(clientType), Module1.bee(LoginID)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GeneralRequest(int clientType, string driveLetter, string destDriveLetter, string command, string instanceId, string @params, int flag)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.GeneralRequest(Module1.asu(clientType), Module1.bee(driveLetter), Module1.bee(destDriveLetter), Module1.bee(command), Module1.bee(instanceId), Module1.bee(@params), flag);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetValidLicenseKey(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return false;
            // Forwards to Module1.bct rather than to a function named after this method;
            // GetValidLicenseKeyStatus below uses Module1.bcu in the same way.
            return Module1.bct(Module1.asu(clientType), Module1.bee(file));
        }

        public static string GetValidLicenseKeyStatus(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.bcu(Module1.asu(clientType), Module1.bee(file)));
        }

        public static string GetTags(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetTags(Module1.asu(clientType), Module1.bee(file)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetTags(int clientType, string file, string tags)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.SetTags(Module1.asu(clientType), Module1.bee(file), Module1.bee(tags));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool requestTakeoutDocuments(int clientType, string files, string command)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.RequestTakeoutDocuments(Module1.asu(clientType), Module1.bee(files), Module1.bee(command));
        }

        public static string GetFirstFileHistory(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetFirstFileHistory(Module1.asu(clientType), Module1.bee(file)));
        }

        public static string GetFirstFileViewHistory(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetFirstFileViewHistory(Module1.asu(clientType), Module1.bee(file)));
        }

        /// <summary>
        /// Takes no file argument: the value from asu(clientType) is the only thing forwarded, and
        /// the Module1 function called is named GetNextHistory.
        /// </summary>
        public static string GetNextFileHistory(int clientType)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.GetNextHistory(Module1.asu(clientType)));
        }

        public static string IsCoauthorFile(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.IsCoauthorFile(Module1.asu(clientType), Module1.bee(file)));
        }

        public static string SetCoauthorFile(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.SetCoauthorFile(Module1.asu(clientType), Module1.bee(file)));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ReleaseCoauthorFile(int clientType, string file)
        {
            if (Module1.asu(clientType) == null)
                return false;
            return Module1.ReleaseCoauthorFile(Module1.asu(clientType), Module1.bee(file));
        }

        /// <summary>
        /// Forwards to Module1.ConvertToServerPath, whose word order differs from this method's
        /// name, so a search for either name will not find the other.
        /// </summary>
        public static string getConvertServerToPath(int clientType, string path)
        {
            if (Module1.asu(clientType) == null)
                return null;
            return Module1.bef(Module1.ConvertToServerPath(Module1.asu(clientType), Module1.bee(path)));
        }
    }
}
