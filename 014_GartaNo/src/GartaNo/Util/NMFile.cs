/*
 * Static helpers query, move, copy, delete and create files and folders by Windows-style paths.
 * The move, copy and delete paths share one retry pattern. On an exception they log the kernel32
 * last-error code, wait TermOfRetries times the failure count in milliseconds, and after
 * NumberOfRetries failures throw a new Exception carrying only the original message. Most steps
 * report their success or final failure through FireProcessing, which raises OnProcessing on a
 * thread-pool task so the file work does not wait for subscribers. Exist, IsDirectory and IsFile
 * classify a path by its attributes and decide the file or folder branch in every operation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace GartaNo.Util
{
    public partial class NMFile
    {
        #region –¡–¿€ Kernel32
        /// <summary>
        /// Returns the calling thread's last Win32 error code; every catch block below logs it next
        /// to the exception message.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();
        #endregion

        /// <summary>
        /// Number of failed attempts after which a move, copy or delete stops retrying and throws;
        /// with 20, the twentieth failure throws, and any value of 1 or less means the first
        /// failure throws.
        /// </summary>
        public static int NumberOfRetries { get; set; } = 20;
        /// <summary>
        /// Base delay in milliseconds; after the nth failure the thread sleeps TermOfRetries * n.
        /// With the defaults the waits run 100, 200, … 1900 ms, about 19 seconds in total before
        /// the twentieth failure throws.
        /// </summary>
        public static int TermOfRetries { get; set; } = 100;
        /// <summary>
        /// Base name CreateFolder uses when no folder name is passed; when both it and the argument
        /// are blank, CreateFolder returns false.
        /// </summary>
        public static String DefFolderName { get; private set; } = string.Empty;


        /// <summary>
        /// Raised with a null sender; handlers run on a thread-pool thread, not on the thread doing
        /// the file work.
        /// </summary>
        public static event EventHandler<NMEventArgs> OnProcessing;
        /// <summary>
        /// Packs the arguments into an NMFileResult and raises OnProcessing from Task.Run, so the
        /// caller continues at once and events from consecutive calls may reach handlers in any
        /// order. An exception thrown by a handler is caught inside the task and passed to
        /// CyraVan.Exception instead of reaching the caller. With no subscriber it returns before
        /// building the result. The cmd values used here are "move", "copy", "delete" and "create".
        /// </summary>
        public static void FireProcessing(PathType fileType, string cmd, bool result, string src, string target, string msg = "")
        {
            if (OnProcessing == null) return;
            NMFileResult fileResult = new NMFileResult();
            fileResult.FileType = fileType;
            fileResult.Command = cmd;
            fileResult.Result = result;
            fileResult.Src = src;
            fileResult.Target = target;
            fileResult.Msg = msg;

            Task.Run(() => {
                try
                {
                    OnProcessing(null, new NMEventArgs() { Data = fileResult });
                }
                catch (Exception exp)
                {
                    CyraVan.Exception(exp.ToString());
                }
            });
        }
        /// <summary>
        /// Returns an empty string for a null or blank path; otherwise Path.GetDirectoryName, so
        /// "C:\a\b.txt" gives "C:\a" and a root such as "C:\" gives null.
        /// </summary>
        public static String GetParentPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return String.Empty;

            string outPath = Path.GetDirectoryName(path);

            return outPath;
        }
        /// <summary>
        /// Returns the last write time of a file or folder; for a path that does not exist it
        /// returns the current time, so a missing path looks like one just written.
        /// </summary>
        public static DateTime GetDate(string path)
        {
            DateTime dt = DateTime.Now;

            if(!Exist(path))
                return dt;

            if (IsDirectory(path))
            {
                dt = Directory.GetLastWriteTime(path);
            }
            else
            {
                dt = File.GetLastWriteTime(path);
            }
            return dt;
        }
        /// <summary>
        /// Returns a file's length in bytes, and -1 for a folder or for a path Exist rejects.
        /// </summary>
        public static long GetSize(string path)
        {
            long size = -1;
            if(!Exist(path)) return size;
            if (IsDirectory(path))
            {
                size = -1;
            }
            else
            {
                FileInfo info = new FileInfo(path);
                if(info != null)
                    size = info.Length;
            }
            return size;
        }

        /// <summary>
        /// Returns the last path segment, or an empty string for a blank path; a path ending in a
        /// separator, such as "C:\a\", also yields an empty string.
        /// </summary>
        public static string GetName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return String.Empty;

            string name = Path.GetFileName(path);

            return name;
        }
        /// <summary>
        /// Reads the attributes first to choose between Directory.Exists and File.Exists. A blank
        /// path gives false, and any exception from GetAttributes, such as a missing path or denied
        /// access, also gives false instead of propagating.
        /// </summary>
        public static bool Exist(string path)
        {
            bool isExist = false;

            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    FileAttributes attr = System.IO.File.GetAttributes(path);
                    FileAttributes flagDir = attr & FileAttributes.Directory;
                    if (flagDir == FileAttributes.Directory)
                    {
                        isExist = Directory.Exists(path);

                    }
                    else
                    {
                        isExist = System.IO.File.Exists(path);
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return isExist;

        }
        /// <summary>
        /// True only when the attributes carry the Directory flag; a missing or unreadable path
        /// logs a warning and returns false, so false does not mean the path is a file.
        /// </summary>
        public static bool IsDirectory(string path)
        {
            try
            {
                FileAttributes attr = System.IO.File.GetAttributes(path);
                FileAttributes flagDir = attr & FileAttributes.Directory;

                return (flagDir == FileAttributes.Directory) ? true : false;
            }
            catch (Exception exp)
            {
                CyraVan.Warrning(exp.Message);
            }

            return false;
        }
        /// <summary>
        /// Mirror of IsDirectory: a missing or unreadable path also returns false here, so IsFile
        /// and IsDirectory can both be false for the same path.
        /// </summary>
        public static bool IsFile(string path)
        {
            try
            {
                FileAttributes attr = System.IO.File.GetAttributes(path);
                FileAttributes flagDir = attr & FileAttributes.Directory;

                return (flagDir != FileAttributes.Directory) ? true : false;
            }
            catch (Exception exp)
            {
                CyraVan.Warrning(exp.Message);
            }

            return false;
        }
        /// <summary>
        /// Compares the path with its volume root, ignoring case: "C:\" equals its root, while
        /// "C:\Data" has the root "C:\" and does not. A path that is not a file, including one that
        /// does not exist, reaches GetDirectoryRoot, which works on the string.
        /// </summary>
        public static bool IsRootPath(string path)
        {
            if (IsFile(path)) return false;

            string root = Directory.GetDirectoryRoot(path);
            return root.Equals(path, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Renames or moves one file or folder to changePath, retrying on failure. Blank arguments
        /// return false without throwing. On success it returns true and clears outMsg; after the
        /// last failed attempt it reports the failure, sets outMsg and throws, so the caller never
        /// sees false for a real attempt.
        /// </summary>
        public static Boolean RenameOrMove(string srcPath, string  changePath, ref string outMsg)
        {
            bool result = false;

            if (string.IsNullOrWhiteSpace(srcPath) || string.IsNullOrWhiteSpace(changePath))
                return result;

            try
            {
                string oldPaht = Path.GetDirectoryName(srcPath);
                string newPath = Path.GetDirectoryName(changePath);

                // Parent folders are compared as plain strings; a rename inside the same folder
                // skips the walk over the tree.
                if ((oldPaht != newPath) && IsDirectory(srcPath))
                {
                    // Clears the read-only attribute on every folder below the source, and the
                    // next loop does the same for every file, before the move itself is attempted.
                    string[] arrDirs = Directory.GetDirectories(srcPath, "*", SearchOption.AllDirectories);
                    foreach (string d in arrDirs)
                    {
                        DirectoryInfo info = new DirectoryInfo(d);
                        if (info != null)
                        {
                            FileAttributes attributes = info.Attributes & FileAttributes.ReadOnly;
                            if (attributes == FileAttributes.ReadOnly)
                            {
                                info.Attributes &= ~FileAttributes.ReadOnly;
                            }
                            info = null;
                        }
                    }


                    string[] arrFiles = Directory.GetFiles(srcPath, "*", SearchOption.AllDirectories);
                    foreach (string file in arrFiles)
                    {
                        FileInfo info = new FileInfo(file);
                        if (info != null)
                        {
                            if (info.IsReadOnly)
                            {
                                info.IsReadOnly = false;
                            }
                            info = null;
                        }
                    }

                }



                // Counts failed attempts; it drives both the stop condition and the growing sleep.
                int index = 0;
                while (true)
                {
                    // Starts as Folder, so if GetAttributes itself throws, the final failure is
                    // reported as a folder operation.
                    PathType type = PathType.Folder;
                    try
                    {
                        FileAttributes attr = System.IO.File.GetAttributes(srcPath);
                        FileAttributes flagDir = attr & FileAttributes.Directory;
                        if (flagDir == FileAttributes.Directory)
                        {
                            //폴더
                            type = PathType.Folder;
                            DirectoryInfo info = new DirectoryInfo(srcPath);

                            FileAttributes attributes = info.Attributes & FileAttributes.ReadOnly;
                            if (attributes == FileAttributes.ReadOnly)
                            {
                                info.Attributes &= ~FileAttributes.ReadOnly;
                            }
                            // DirectoryInfo.MoveTo throws when changePath already exists, and that
                            // exception goes to the retry path like any other.
                            info.MoveTo(changePath);
                            FireProcessing(type, "move", true, srcPath, changePath);
                            CyraVan.Info(String.Format("Move Directory {0} {1}", info.FullName, changePath));
                            result = true;
                        }
                        else
                        {
                            type = PathType.File;
                            FileInfo info = new FileInfo(srcPath);
                            if(info.IsReadOnly)
                            {
                                info.IsReadOnly = false;
                            }
                            // FileInfo.MoveTo with one argument does not overwrite, so an existing
                            // target file also ends in retries and then an exception.
                            info.MoveTo(changePath);
                            FireProcessing(type, "move", true, srcPath, changePath);
                            CyraVan.Info(String.Format("Move File {0} {1}", info.FullName, changePath));
                        }

                        result = true;
                        break;


                    }
                    catch (Exception exp)
                    {
                        uint errorCode = GetLastError();

                        CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. Move Src={2} Target={3}", errorCode, exp.Message, srcPath, changePath));
                        index++;
                        if (index >= NumberOfRetries)
                        {
                            FireProcessing(type, "move", false, srcPath, changePath, exp.Message);
                            // This exception is caught by the outer catch, which sets outMsg, logs
                            // it and throws again with the same message.
                            throw new Exception(exp.Message);
                        }
                        else
                        {
                            CyraVan.Warrning(string.Format("Request to move the file again. Number of re-requests {0}. Src={1} -> Target={2}", index, srcPath, changePath));
                            // Blocks the calling thread; with the defaults a source that never
                            // moves holds it for about 19 seconds before the exception.
                            System.Threading.Thread.Sleep(TermOfRetries * index);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                outMsg = exp.Message;
                CyraVan.Exception(exp.ToString());

                throw new Exception(exp.Message);
            }


            // outMsg is left untouched on any path that returns false, and only cleared after a
            // successful move.
            if(result) outMsg= string.Empty;

            return result;
        }
        /// <summary>
        /// Copies a file to the full path dst, overwriting, or copies a folder tree into dst under
        /// the folder's own name. Folders are created first, then every file is copied with
        /// retries; an empty source folder is recreated as an empty folder. A failed folder
        /// creation returns false, while a file that keeps failing sets outMsg and throws. Example:
        /// src "C:\in\data" with dst "D:\out" produces "D:\out\data\…".
        /// </summary>
        public static Boolean Copy(string src, string dst, ref string outMsg)
        {
            bool result = false;
            string recentSrc = string.Empty;
            string dstFilePath = string.Empty;
            string recentdst = string.Empty;
            try
            {
                // IsFile is false for a missing source, so such a path goes to the folder branch,
                // where GetDirectories throws into the outer catch.
                if (IsFile(src))
                {
                    #region Single file copy
                    int index = 0;
                    recentSrc = src;
                    recentdst = dst;
                    while (true)
                    {
                        try
                        {
                            // The third argument true overwrites an existing dst file.
                            File.Copy(src, dst, true);
                            FireProcessing(PathType.File, "copy", true, src, dst);
                            CyraVan.Info(string.Format("Copy File {0} -> {1}", src, dst));
                            result = true;
                            break;
                        }
                        catch (Exception exp)
                        {
                            uint errorCode = GetLastError();
                            CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. Copy Src={2} Target={3}", errorCode, exp.Message, recentSrc, recentdst));
                            index++;
                            if (index >= NumberOfRetries)
                            {
                                FireProcessing(PathType.File, "copy", false, src, dst, exp.Message);
                                throw new Exception(exp.Message);
                            }
                            else
                            {
                                CyraVan.Warrning(string.Format("Request to copy the file again. Number of re-requests {0}. Src={1} -> Target={2}", index, recentSrc, recentdst));
                                System.Threading.Thread.Sleep(TermOfRetries * index);
                            }
                        }
                    }
                    // The single-file case returns here and never reaches the folder logic below.
                    return result;
                    #endregion
                }


                string srcFileName = Path.GetFileName(src);
                // The source minus its last segment, so relative paths keep the folder's own name:
                // "C:\in\data" gives "C:\in\", and "C:\in\data\x" becomes "data\x". A source
                // ending in "\" gives an empty name and srcFilePath equal to src, so the folder's
                // own name is not kept.
                string srcFilePath = src.Substring(0, src.Length - srcFileName.Length);

                // Every folder level is listed and created before any file is copied, so each
                // file's target folder normally already exists.
                string[] arrDirs = Directory.GetDirectories(src, "*", SearchOption.AllDirectories);
                foreach (string d in arrDirs)
                {
                    string folderRelativePath = d.Substring(srcFilePath.Length);
                    // Path.Combine returns the second argument unchanged when it starts with a
                    // separator, which would drop dst, so leading backslashes are removed first.
                    while (folderRelativePath.StartsWith("\\"))
                    {
                        folderRelativePath = folderRelativePath.Substring(1);
                    }
                    string dstFolder = Path.Combine(dst, folderRelativePath);
                    if (!Exist(dstFolder))
                    {
                        // The true argument builds each missing level; a false result stops the
                        // copy at once and returns false, leaving folders already created in
                        // place.
                        bool result2 = CreateDirectory(dstFolder, true);
                        FireProcessing(PathType.Folder, "copy", true, d, dstFolder);
                        if (result2)
                        {
                            CyraVan.Debug(string.Format("CreateDirectory {0} {1}", (result2) ? "Success" : "Fail", dstFolder));
                        }
                        else
                        {
                            CyraVan.Warrning(string.Format("CreateDirectory {0} {1}", (result2) ? "Success" : "Fail", dstFolder));
                            return result2;
                        }
                    }
                }


                // Lists files at every depth; each one is copied to dst plus its path relative to
                // srcFilePath.
                string[] arrFiles = Directory.GetFiles(src, "*", SearchOption.AllDirectories);
                foreach (string file in arrFiles)
                {
                    recentSrc = file;
                    recentdst = string.Empty;
                    dstFilePath = string.Empty;


                    // Re-checks each listed file so one removed since the listing is skipped
                    // rather than retried.
                    if (Exist(recentSrc))
                    {
                        recentdst = file.Substring(srcFilePath.Length);
                        dstFilePath = Path.Combine(dst, recentdst);
                        int index = 0;
                        while (true)
                        {

                            try
                            {
                                FileInfo info = new FileInfo(recentSrc);

                                CyraVan.Trace(string.Format("Start Copy File. {0} -> {1}", recentSrc, dstFilePath));

                                // Creates the target folder if it is missing; this is inside the
                                // try, so a failure here is retried like a failed copy.
                                string dstFilePathDir = Path.GetDirectoryName(dstFilePath);
                                if (!Exist(dstFilePathDir))
                                {
                                    CreateDirectory(dstFilePathDir, true);
                                }

                                // Overwrites an existing target file.
                                info.CopyTo(dstFilePath, true);
                                CyraVan.Info(string.Format("End Copy File. {0} -> {1}", recentSrc, dstFilePath));
                                FireProcessing(PathType.File, "copy", true, recentSrc, dstFilePath);
                                break;
                            }
                            catch (Exception exp)
                            {
                                uint errorCode = GetLastError();
                                CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. Copy Src={2} Target={3}", errorCode, exp.Message, recentSrc, dstFilePath));
                                index++;
                                if (index >= NumberOfRetries)
                                {
                                    // outMsg is set before the throw; the outer catch sets it
                                    // again and throws a new Exception with the same message.
                                    outMsg = exp.Message;
                                    FireProcessing(PathType.File, "copy", false, recentSrc, dstFilePath, exp.Message);
                                    throw new Exception(exp.Message);
                                }
                                else
                                {
                                    CyraVan.Warrning(string.Format("Request to copy the file again. Number of re-requests {0}. Src={1} -> Target={2}", index, recentSrc, dstFilePath));
                                    System.Threading.Thread.Sleep(TermOfRetries * index);
                                }
                            }
                        }
                    }
                }

                // Reached only when every folder was created and every file copied or skipped.
                result = true;

                //drag and drop empty folder
                if (arrDirs.Length == 0 && arrFiles.Length == 0)
                {
                    //empty folder
                    if (!Exist(Path.Combine(dst, srcFileName)))
                    {
                        // With no subfolders and no files the loops created nothing, so the source
                        // folder itself is created under dst: "C:\in\empty" with dst "D:\out"
                        // gives "D:\out\empty". An existing target keeps result true.
                        result = CreateDirectory(Path.Combine(dst, srcFileName), true);
                    }
                }

            }
            catch (Exception exp)
            {
                // Every failure inside Copy ends here and reaches the caller as a new Exception
                // with the original message.
                outMsg = exp.Message;
                CyraVan.Exception(string.Format("{0} Copy Src={1} Target={2}", exp.Message, recentSrc, recentSrc));
                throw new Exception(exp.Message);
            }

            return result;
        }
        /// <summary>
        /// Deletes each file, clearing read-only first, and returns the number deleted or already
        /// gone; null or an empty array returns -1. A file that keeps failing throws, so a normal
        /// return for a non-empty array always equals its length, which Delete relies on.
        /// </summary>
        static int DeleteFiles(FileInfo[] files)
        {
            int deleteCount = 0;

            if (files == null) return -1;
            if (files.Length <= 0) return -1;

            CyraVan.Info(string.Format("Start deleting files. Number to delete: {0}", files.Length));

            foreach (FileInfo f in files)
            {
                string filePath = f.FullName;
                if (Exist(filePath))
                {
                    int index = 0;
                    while (true)
                    {
                        CyraVan.Debug(String.Format("######[{0}/{1}] Delete files {2}", deleteCount+1, files.Length, filePath));
                        try
                        {
                            CyraVan.Trace(string.Format("Start delete file. [{0}]={1}", deleteCount+1, f.FullName));

                            // FileInfo.Delete throws on a read-only file, so the attribute is
                            // cleared on every attempt.
                            f.IsReadOnly = false;
                            f.Delete();
                            FireProcessing(PathType.File, "delete", true, string.Empty, filePath);
                            CyraVan.Trace(string.Format("End delete file. [{0}]={1}", deleteCount+1, f.FullName));
                            deleteCount++;
                        }
                        catch (Exception exp)
                        {
                            uint errorCode = GetLastError();
                            CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. Delete Target={2}", errorCode, exp.Message, filePath));
                            index++;
                            if (index >= NumberOfRetries)
                            {
                                FireProcessing(PathType.File, "delete", false, string.Empty, filePath, exp.Message);
                                throw new Exception(exp.Message);
                            }
                            else
                            {
                                CyraVan.Warrning(string.Format("Request to delete the file again. Number of re-requests {0}. Target={1}", index, filePath));
                                System.Threading.Thread.Sleep(TermOfRetries * index);
                                // continue retries the same file; the break below is reached only
                                // after a successful delete.
                                continue;
                            }
                        }
                        break;
                    }

                }
                else
                {
                    deleteCount++;
                }
            }

            return deleteCount;
        }
        /// <summary>
        /// Deletes the given folders one by one, from the last element to the first, and returns
        /// how many were deleted or already gone; null entries are skipped and not counted, and
        /// null or an empty array returns 0. DirectoryInfo.Delete() without arguments throws on a
        /// folder that still has contents, and that exception is retried and finally thrown. When
        /// the listing places parents before their subfolders, the reverse walk removes subfolders
        /// first.
        /// </summary>
        static int DeleteDirectorys(DirectoryInfo[] dirs)
        {
            int deleteCount = 0;
            if (dirs == null) return deleteCount;
            if (dirs.Length <= 0) return deleteCount;

            CyraVan.Info(string.Format("Start deleting folder. Number to delete: {0}", dirs.Length));

            int totCount = dirs.Length;
            for (int i=dirs.Length-1; i>=0; i--)
            {
                DirectoryInfo dir = dirs[i];
                if (dir == null) continue;
                    
                string folderPath = dir.FullName;
                if (Exist(folderPath))
                {
                    // Shows a 1-based position: the first folder handled, at i = Length - 1,
                    // prints as 1 of Length.
                    CyraVan.Debug(String.Format("######[{0}/{1}] Delete folder  {2}", totCount-i, totCount, folderPath));
                    int index = 0;
                    while (true)
                    {
                        try
                        {
                            CyraVan.Trace(String.Format("Start delete folder. {0}", folderPath));

                            dir.Delete();
                            FireProcessing(PathType.Folder, "delete", true, string.Empty, folderPath);

                            CyraVan.Trace(String.Format("End delete folder. {0}", folderPath));

                            deleteCount++;
                            System.Threading.Thread.Sleep(5);
                        }
                        catch (Exception exp)
                        {
                            uint errorCode = GetLastError();
                            CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. Delete Target={2}", errorCode, exp.Message, folderPath));
                            index++;
                            if (index >= NumberOfRetries)
                            {
                                FireProcessing(PathType.Folder, "delete", false, string.Empty, folderPath, exp.Message);
                                throw new Exception(exp.Message);
                            }
                            else
                            {
                                CyraVan.Warrning(string.Format("Request to delete the folder again. Number of re-requests {0}. Target={1}", index, folderPath));
                                System.Threading.Thread.Sleep(TermOfRetries * index);
                                continue;
                            }
                        }
                        break;
                    }
                }
                else
                {
                    deleteCount++;
                }
            }

            return deleteCount;
        }
        /// <summary>
        /// Deletes a file, or a folder's files and then the folder itself, with retries; a path
        /// that is neither returns false. With recursive true, files at every depth go first, then
        /// all subfolders, then the folder. With recursive false only top-level files are removed,
        /// so the final delete succeeds only for a folder without subfolders and otherwise ends in
        /// an exception after the retries.
        /// </summary>
        public static Boolean Delete(string dst, bool recursive = false)
        {
            bool result = false;
            
            try
            {
                string dstFolder = string.Empty;

                if (IsFile(dst))
                {
                    FileInfo[] files = new FileInfo[] { new FileInfo(dst) };

                    int success = DeleteFiles(files);
                    // DeleteFiles returns the array length on a normal return, so a single
                    // existing or vanished file gives true.
                    result = (success == files.Length)?true:false;

                    return result;
                }
                else if (IsDirectory(dst))
                {
                    dstFolder = dst;
                    DirectoryInfo info = new DirectoryInfo(dstFolder);
                    FileInfo[] files = info.GetFiles("*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    if (files.Length > 0)
                    {
                        int success = DeleteFiles(files);
                        if (success != files.Length)
                            return false;
                    }

                    if (recursive)
                    {
                        DirectoryInfo[] dirs = info.GetDirectories("*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                        int success = DeleteDirectorys(dirs);
                    }

                    int index = 0;
                    // If the folder disappeared after its contents were removed, result stays
                    // false even though nothing failed.
                    if (Exist(dstFolder))
                    {
                        while (true)
                        {
                            try
                            {
                                CyraVan.Debug(String.Format("Start delete folder. {0}", dstFolder));
                                info.Delete();
                                CyraVan.Debug(String.Format("End delete folder. {0}", dstFolder));
                                result = true;
                                break;
                            }
                            catch (Exception exp)
                            {
                                uint errorCode = GetLastError();
                                CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. Delete Target={2}", errorCode, exp.Message, dstFolder));
                                index++;
                                if (index >= NumberOfRetries)
                                {
                                    throw new Exception(exp.Message);
                                }
                                else
                                {
                                    CyraVan.Warrning(string.Format("Request to delete the folder again. Number of re-requests {0}. Target={1}", index, dstFolder));
                                    System.Threading.Thread.Sleep(TermOfRetries * index);
                                    continue;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                CyraVan.Exception(exp.Message);
                // The new exception keeps the message and the caught exception's own inner
                // exception, which is null for the exceptions raised by the retry loops in this
                // class.
                throw new Exception(exp.Message, exp.InnerException);
            }

            return result;
        }
        /// <summary>
        /// Creates parentPath\folderName, or, when folderName is blank, the first free name among
        /// DefFolderName, "DefFolderName (1)", "DefFolderName (2)" and so on. Failures are logged
        /// and return false rather than throwing. Directory.CreateDirectory does not fail on an
        /// existing folder, so an explicit name that already exists still returns true and raises
        /// the create event.
        /// </summary>
        public static Boolean CreateFolder(string parentPath, string folderName, ref string outMsg)
        {
            bool result = false;

            if(string.IsNullOrWhiteSpace(folderName) && string.IsNullOrWhiteSpace(DefFolderName))
                return false;

            string tempName = DefFolderName;
            string dirPath = string.Empty;
            
            try
            {
                #region Make Folder
                if (string.IsNullOrWhiteSpace(folderName))
                {
                    dirPath = Path.Combine(parentPath, DefFolderName);
                    if (Directory.Exists(dirPath))
                    {
                        // Suffixes start at 1 and rise until a name is free; the check uses
                        // Directory.Exists only, so an existing file with that name does not make
                        // the name skip.
                        int index = 1;
                        while (true)
                        {
                            string tempFolderName = string.Format("{0} ({1})", DefFolderName, index);
                            string tempDirPath = Path.Combine(parentPath, tempFolderName);
                            if (!Directory.Exists(tempDirPath))
                            {
                                dirPath = tempDirPath;
                                break;
                            }
                            index++;
                        }
                    }
                }
                else
                {
                    dirPath = Path.Combine(parentPath, folderName);
                }
                #endregion

                DirectoryInfo info = Directory.CreateDirectory(dirPath);
                // The create event reports success and passes the created folder's name as target.
                FireProcessing(PathType.Folder, "create", true, parentPath, Path.GetFileName(dirPath));
                CyraVan.Debug(String.Format("CreateDirectory {0}", dirPath));


                result = true;
            }
            catch (Exception exp)
            {
                uint errorCode = GetLastError();
                CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. CreateDirectory Target={2}", errorCode, exp.Message, dirPath));
                CyraVan.Exception(exp.Message);
                CyraVan.Exception(exp.ToString());
            }
            return result;
        }
        /// <summary>
        /// Ensures a folder exists and returns true, or false when an exception escapes. An
        /// existing path returns true at once. The path is normalised to backslashes without
        /// trailing separators. With createSubdirectory it builds the path one segment at a time,
        /// creating each missing level and only logging per-level errors; the final
        /// Directory.CreateDirectory then makes the full path.
        /// </summary>
        public static Boolean CreateDirectory(string dirPath, bool createSubdirectory = false)
        {
            bool result = false;
            CyraVan.Trace("Enter");
            try
            {
                if (NMFile.Exist(dirPath))
                    return true;
                
                
                // After this, "C:/a/b/" becomes "C:\a\b", so the split below sees no empty
                // trailing segment.
                dirPath = dirPath.Replace('/', '\\');
                while(dirPath.EndsWith("\\" )) {
                    dirPath = dirPath.Substring(0, dirPath.Length - 1);
                }

                if (createSubdirectory)
                {
                    StringBuilder sb = new StringBuilder();
                    // Empty segments append a separator, which rebuilds a leading "\\":
                    // "\\server\share\a" splits into "", "", "server", "share", "a" and is rebuilt
                    // as "\\", then "\\server", "\\server\share" and so on. For "C:\a\b" the
                    // levels tried are "C:", "C:\a" and "C:\a\b".
                    string[] arrDir = dirPath.Split('\\');
                    
                    int index = 0;
                    foreach (string d in arrDir)
                    {
                        //sepcial case path[\\]
                        if(string.IsNullOrWhiteSpace(d)) {
                            sb.Append("\\");
                            continue;
                        }
                        
                        sb.Append(d);
                        string path = sb.ToString();
                        if (!Exist(path))
                        {
                            try
                            {
                                // A failure at one level is logged and the loop moves on, so
                                // creation can still succeed at deeper levels or in the final
                                // call.
                                DirectoryInfo info = Directory.CreateDirectory(path);
                            }
                            catch (Exception exp)
                            {
                                uint errorCode = GetLastError();
                                CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. CreateDirectory Target={2}", errorCode, exp.Message, path));
                            }
                        }
                        //sepcial case path[\\]
                        if (index < arrDir.Length)   sb.Append("\\");
                        index++;
                    }

                }

                // Directory.CreateDirectory creates all missing parents itself, so the full path
                // is attempted even when createSubdirectory is false.
                if(!NMFile.Exist(dirPath))
                {
                    DirectoryInfo info = Directory.CreateDirectory(dirPath);
                }


                result = true;
            }
            catch (Exception exp)
            {
                uint errorCode = GetLastError();
                CyraVan.Exception(string.Format("ErrorCode=[{0}], {1}. CreateDirectory", errorCode, exp.Message));
            }
            CyraVan.Trace("Leave");

            return result;
        }
        
    }
}
