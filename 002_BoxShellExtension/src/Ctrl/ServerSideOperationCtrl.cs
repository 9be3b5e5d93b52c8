/*
 * Sends file operations on network shares to a server as JSON requests through
 * Common.Instance.GrpCtrl.GeneralRequest, for the shell extension's compress, decompress, delete
 * and copy/cut/paste commands. Copy and Cut send nothing themselves. They store the operation kind
 * as "copy"/"move" strings in HKCU through SetStatusPaste and put the selection into the shared
 * Common.Instance.SelectedItemPath list, so one of them must run before Paste, which reads both
 * back. Paths are turned into a server-relative form with forward slashes by stripping the leading
 * prefix with ExtractPath. Each command makes one Guid that groups its per-item requests. After a
 * cut is pasted, PasteStateConversion clears the state, while a copy state stays for later pastes.
 */
using BoxShellExtension.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using static BoxShellExtension.Ctrl.GrpClientNetController;

namespace BoxShellExtension.Ctrl
{
    /// <summary>
    /// Has no fields: all state it reads or writes lives in Common.Instance and the registry, so
    /// separate instances share the same copy/cut state.
    /// </summary>
    public class ServerSideOperationCtrl
    {
        /// <summary>
        /// Description    : 붙여넣기 상태 변환
        /// </summary>
        public void PasteStateConversion()
        {
            //붙여넣기 상태값 삭제
            SetStatusPaste(false, false);

            //복사/잘라내기 파일 경로 삭제
            Common.Instance.RegEditCtrl.Reg_DeleteKey(RegstrEditHelper.Reg_Type.HKCU_TYPE,
                @"software\EldaDex\FilingBox");
            // After this, GetStatusPaste reads copy=False and move=False and gives TYPE_NONE, and
            // the stored selection is empty, so a later Paste returns early until Copy or Cut runs
            // again.
            Common.Instance.SelectedItemPath.Clear();
        }


        /// <summary>
        /// Description    : 파일 서버사이드 작업 - 압축
        /// </summary>
        public void Compress(IEnumerable<string> SelectedItemPaths)
        {
            // This catch covers the steps up to the start of the background task, including the
            // index error list[0] raises on an empty selection; code inside Task.Run runs after
            // the method has returned.
            try
            {
                // 라이선스 체크 실패시 여기서 리턴함
                List<string> list = new List<string>(SelectedItemPaths);
                // The license is checked against the first selected path only.
                if (!Common.Instance.GrpCtrl.ValidLicenseKey(list[0]))
                {
                    return;
                }

                string currentDirectoryPath = Path.GetDirectoryName(list[0]);
                // Only the folder of the first item is checked against the prohibited folders.
                if (Common.Instance.CheckOrgFolderProhibition(currentDirectoryPath,
                    LanguageResource.Prohibition_folder))
                    return;

                int totalCount = SelectedItemPaths.Count();
                // More than 300 items are refused with a message box and nothing is sent; exactly
                // 300 still goes through.
                if (totalCount > 300)
                {
                    // 메세지 및 로그 기록
                    string strerr = $"{LanguageResource.File_Over_300_Error}";
                    string strtitle = $"{LanguageResource.Compress}";

                    Common.Instance.Log.LogWrite(LogHelper.LogType.Info, $"\n Compress =>>>> totalCount={totalCount}");
                    Common.Instance.ShowMessageBox(null, strtitle, strerr, MessageViewModel.ButtonType.TYPE_OK);

                    return;
                }

                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\n Compress =>>>> totalCount={totalCount}");

                var driveLetter = string.Empty;
                string filePath = string.Empty;
                /**
                 * Multiple selection 할 경우가 있으므로 SelectedItemPaths 의 첫번째(firxt)를 대상으로 함
                 * */
                filePath = SelectedItemPaths.First();
                var DirectoryName = System.IO.Path.GetDirectoryName(filePath);
                string strFileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
                string strFileName1 = string.Empty;
                string filePath1 = string.Empty;
                strFileName1 = strFileName;
                // The archive is named after the first item without its extension and placed in
                // that item's folder, e.g. \\srv\share\report.docx gives \\srv\share\report.zip.
                filePath1 = Path.Combine(DirectoryName, strFileName1 + ".zip");

                int length = 0;
                bool bDup = false;
                // Finds a free archive name by trying name.zip, then name(1).zip and so on. For
                // example, if report.zip exists and report(1).zip does not, the loop ends with
                // length 1 and report(1).zip. After 20 taken names the loop stops with length 20.
                do
                {
                    FileInfo fileInfo = new FileInfo(filePath1);
                    if (!fileInfo.Exists)
                        break;

                    length++;
                    bDup = true;

                    filePath1 = Path.Combine(DirectoryName, strFileName1 + "(" + length + ").zip");
                } while (length != 20);

                driveLetter = filePath.Substring(0);
                // The server prefix is everything before the first backslash found from index 3
                // on, which skips the leading double backslash of a UNC path: \\srv\share\a.txt
                // gives \\srv. A path with no such backslash makes IndexOf return -1 and Substring
                // throw, which the outer catch logs.
                driveLetter = driveLetter.Substring(0, driveLetter.IndexOf('\\', 3));

                if (bDup)
                {
                    // Rebuilds the same name the loop already produced for this length.
                    filePath1 = Path.Combine(DirectoryName, strFileName1 + "(" + length + ").zip");
                }

                /**
                 * 드라이브 마운트 여부에 따라 모드에서 사용할 경로를 다르게 한다.
                 * 드라이브 마운트 하지 않은 경우 '\가 / 로 변환되고 맨앞의 2개의 /는 제거된 경로'를 사용하지만 드라이브 마운트 하는 경우는 원본 경로를 사용한다.
                 * */
                JObject jsonSub = new JObject();

                // Both branches give the archive path below the server. For \\srv\share\a.zip the
                // mount branch cuts the slash form at index 5, the backslash after srv, giving
                // /share/a.zip. The other branch drops two characters and then everything before
                // the next slash, which also gives /share/a.zip.
                if (Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount) // 사용
                {
                    int lengthG = filePath1.IndexOf("\\", 3);
                    if (0 <= lengthG)
                    {
                        filePath1 = ExtractPath(filePath1.Replace('\\', '/'), lengthG);
                        jsonSub["output"] = filePath1;
                    }
                    else
                    {
                        // 미확인 경로 관련
                        filePath1 = ExtractPath(filePath1.Replace('\\', '/'), 2);
                        // Reached only when the path has no backslash after index 3; it uses the
                        // same two-step strip as the non-mount branch.
                        filePath1 = filePath1.Substring(filePath1.IndexOf('/', 1));
                        jsonSub["output"] = filePath1;
                    }
                }
                else // 미사용
                {
                    filePath1 = ExtractPath(filePath1.Replace('\\', '/'), 2);
                    filePath1 = filePath1.Substring(filePath1.IndexOf('/', 1));
                    jsonSub["output"] = filePath1;
                }


                // One Guid is shared by all per-item requests for this archive.
                var gid = Guid.NewGuid();

                // 백그라운드 작업으로 처리
                Task.Run(() =>
                {
                    // The loop reuses one JObject, so the output set above stays and only total,
                    // count and path change per item. Count runs from 1 to total, and path carries
                    // only the item's file name, not its folder.
                    int count = 1;
    
                    foreach (var item in SelectedItemPaths)
                    {
                        jsonSub["total"] = totalCount.ToString();
                        jsonSub["count"] = count.ToString();
                        jsonSub["path"] = System.IO.Path.GetFileName(item);

                        var strJsonSub = jsonSub.ToString();

                        Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\nCompress =>>>> driveLetter={driveLetter}, filePath={item}, output={filePath1}, ");

                        // Source and target prefix are the same because the archive is written
                        // next to the first item. Requests go out one after another on the task's
                        // thread.
                        Common.Instance.GrpCtrl.GeneralRequest(driveLetter, driveLetter, "compress", gid, strJsonSub
                            , GeneralRequestFlag.ServerToServer);

                        count++;
                    }
                    // Explorer is refreshed once, after the last request has returned.
                    Common.Instance.RefreshExplorer();
                });

            }
            catch (Exception e)
            {
                ExceptionLog(e);
            }
        }

        /// <summary>
        /// Description    : 파일 서버사이드 작업 - 압축해제
        /// </summary>
        public void DeCompress(string SelectedItemPath)
        {
            // 라이선스 체크 실패시 여기서 리턴함
            if (!Common.Instance.GrpCtrl.ValidLicenseKey(SelectedItemPath))
            {
                return;
            }

            int i = 0;
            string driveLetter = string.Empty;
    
            string strFileName = System.IO.Path.GetFileNameWithoutExtension(SelectedItemPath);
            string strFileName1 = strFileName;
            string strDirPath = System.IO.Path.GetDirectoryName(SelectedItemPath);
            Guid gid = Guid.NewGuid();

            if (Common.Instance.CheckOrgFolderProhibition(strDirPath,
                LanguageResource.Prohibition_folder))
                return;

            // Picks the folder the archive unpacks into: its name without extension, then name(1),
            // name(2) and so on. Each pass checks the name set in the previous pass. For a.zip
            // with folder a present and a(1) absent, pass 1 sees a and sets a(1), and pass 2 finds
            // a(1) free and breaks. The loop stops after pass 20.
            do
            {
                i++;

                DirectoryInfo DirPath = new DirectoryInfo(Path.Combine(strDirPath, strFileName));
                if (!DirPath.Exists)
                    break;

                strFileName = $"{strFileName1}({i})";
            } while (i != 20);

            JObject jsonSub = new JObject();

            /**
             * 드라이브 마운트 여부에 따라 모드에서 사용할 경로를 다르게 한다.
             * 드라이브 마운트 하지 않은 경우 '\가 / 로 변환되고 맨앞의 2개의 /는 제거된 경로'를 사용하지만 드라이브 마운트 하는 경우는 원본 경로를 사용한다.
             * */
            int length = SelectedItemPath.IndexOf("\\", 1);
            string filePath1 = SelectedItemPath.Substring(0);
            // A path without a backslash from index 3 on has no server prefix; it is logged and
            // dropped without a request.
            int driveEnd = filePath1.IndexOf('\\', 3);
            if (driveEnd < 0)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, $"\nDeCompress =>>>> no server prefix, SelectedItemPath={SelectedItemPath}");
                return;
            }
            driveLetter = filePath1.Substring(0, driveEnd);
            // For a UNC path, length is 1. The slash form //srv/share/a.zip is cut to
            // /srv/share/a.zip and then to /share/a.zip for output, while input holds only the
            // chosen folder name with a leading slash.
            if (0 <= length)
            {
                jsonSub["input"] = $"/{strFileName}";
                filePath1 = ExtractPath(SelectedItemPath.Replace('\\', '/'), length);
                filePath1 = filePath1.Substring(filePath1.IndexOf('/', 1));
                jsonSub["output"] = filePath1;

            }
            else
            {
                filePath1 = ExtractPath(SelectedItemPath.Replace('\\', '/'), 2);
                filePath1 = filePath1.Substring(filePath1.IndexOf('/', 1));
                jsonSub["output"] = filePath1;
            }
            // One archive is one request, so total and count are both 1.
            int total = 1;
            int count = 1;
            jsonSub["total"] = total.ToString();
            jsonSub["count"] = count.ToString();

            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\nDeCompress =>>>> driveLetter={driveLetter}, SelectedItemPath={SelectedItemPath}, filePath1={filePath1}, DirectoryName={strDirPath}, Len={length}");

            // Unlike the other commands, this request is sent on the calling thread, and its
            // boolean result is only logged.
            bool ret = Common.Instance.GrpCtrl.GeneralRequest(driveLetter, driveLetter, "decompress", gid, jsonSub.ToString()
                , GeneralRequestFlag.ServerToServer);

            Common.Instance.Log.LogWrite(LogHelper.LogType.Info, $"Call GeneralRequest decompress : driveLetter - {driveLetter} / params {jsonSub.ToString()} / ret {ret.ToString()}");

            Common.Instance.RefreshExplorer();
        }

        /// <summary>
        /// Description    : 파일 서버사이드 작업 - 복사
        /// </summary>
        public void Copy(IEnumerable<string> SelectedItemPaths)
        {
            // 라이선스 체크 실패시 여기서 리턴함
            List<string> list = new List<string>(SelectedItemPaths);
            // An empty selection makes list[0] throw here, outside any try. Copy checks only the
            // license and the item count, not prohibited folders.
            if (!Common.Instance.GrpCtrl.ValidLicenseKey(list[0]))
            {
                return;
            }

            int totalCount = SelectedItemPaths.Count();
            if (totalCount > 300)
            {
                // 메세지 및 로그 기록
                string strerr = $"{LanguageResource.File_Over_300_Error}";
                string strtitle = $"{LanguageResource.Copy}";

                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, $"\n Copy =>>>> totalCount={totalCount}");
                Common.Instance.ShowMessageBox(null, strtitle, strerr, MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\n Copy =>>>> totalCount={totalCount}");


            // The state is written before the selection is stored; Paste needs both the registry
            // state and a non-empty Common.Instance.SelectedItemPath.
            SetStatusPaste(true, false);

            //복사/잘라내기 파일 경로 저장

            try
            {
                // The previous selection is replaced, not appended to.
                Common.Instance.SelectedItemPath.Clear();
                foreach (var selected in SelectedItemPaths)
                {
                    Common.Instance.SelectedItemPath.Add(selected);
                }
            }
            catch (Exception err)
            {
                ExceptionLog(err);
            }
        }

        /// <summary>
        /// Description    : 파일 서버사이드 작업 - 잘라내기
        /// </summary>
        public void Cut(IEnumerable<string> SelectedItemPaths)
        {
            // 라이선스 체크 실패시 여기서 리턴함
            List<string> list = new List<string>(SelectedItemPaths);
            if (!Common.Instance.GrpCtrl.ValidLicenseKey(list[0]))
            {
                return;
            }

            // Unlike Copy, Cut checks the source folder of the first item against the prohibited
            // folders.
            string currentDirectoryPath = Path.GetDirectoryName(list[0]);
            if (Common.Instance.CheckOrgFolderProhibition(currentDirectoryPath,
                LanguageResource.Prohibition_folder))
                return;

            int totalCount = SelectedItemPaths.Count();
            if (totalCount > 300)
            {
                // 메세지 및 로그 기록
                string strerr = $"{LanguageResource.File_Over_300_Error}";
                string strtitle = $"{LanguageResource.Cut}";

                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, $"\n Cut =>>>> totalCount={totalCount}");
                Common.Instance.ShowMessageBox(null, strtitle, strerr, MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\n Cut =>>>> totalCount={totalCount}");

            // copy=False and move=True make GetStatusPaste return TYPE_MOVE, so the next Paste
            // sends move and then clears the state.
            SetStatusPaste(false, true);

            //복사/잘라내기 파일 경로 저장

            try
            {
                Common.Instance.SelectedItemPath.Clear();
                foreach (var selected in SelectedItemPaths)
                {
                    Common.Instance.SelectedItemPath.Add(selected);
                }
            }
            catch (Exception err)
            {
                ExceptionLog(err);
            }
        }

        /// <summary>
        /// Description    : 파일 서버사이드 작업 - 삭제
        /// </summary>
        public void Delete(IEnumerable<string> SelectedItemPaths)
        {
            // 라이선스 체크 실패시 여기서 리턴함
            List<string> list = new List<string>(SelectedItemPaths);
            if (!Common.Instance.GrpCtrl.ValidLicenseKey(list[0]))
            {
                return;
            }

            string currentDirectoryPath = Path.GetDirectoryName(list[0]);
            if (Common.Instance.CheckOrgFolderProhibition(currentDirectoryPath,
                LanguageResource.Prohibition_folder))
                return;

            int totalCount = SelectedItemPaths.Count();
            if (totalCount > 300)
            {
                // 메세지 및 로그 기록
                string strerr = $"{LanguageResource.File_Over_300_Error}";
                string strtitle = $"{LanguageResource.Delete}";

                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, $"\n Delete =>>>> totalCount={totalCount}");
                Common.Instance.ShowMessageBox(null, strtitle, strerr, MessageViewModel.ButtonType.TYPE_OK);

                return;
            }

            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\n Delete =>>>> totalCount={totalCount}");

            try
            {
                // The selection is copied into a local list before the task starts, because the
                // task reads item [0] from it to get the server prefix.
                list.Clear();
                foreach (var selected in SelectedItemPaths)
                {
                    list.Add(selected);
                }
            }
            catch (Exception err)
            {
                ExceptionLog(err);
            }

            // 백그라운드 작업으로 처리
            Task.Run(() =>
            {
                try
                {
                    string driveLetter = string.Empty;
                    string strOut = string.Empty;
                    int count = 1;
                    Guid gid = Guid.NewGuid();

                    /**
                   * Multiple selection 할 경우가 있으므로 SelectedItemPaths 의 첫번째(firxt)를 대상으로 함
                   * 드라이브 마운트를 할 경우와 하지 않을 경우의 경로 차이를 해결하기 위해 미리 'driveLetter'를 구해놓는다.
                   * */
                    string filePath1 = list[0].Substring(0);
                    // The server prefix is taken from the first item and used for every request,
                    // so all items are sent to that one prefix; e.g. \\srv\share\a.txt gives
                    // \\srv.
                    driveLetter = filePath1.Substring(0, filePath1.IndexOf('\\', 3));
                    
                    // Enumerates the caller's sequence again, not the copied list, and numbers
                    // items 1 to totalCount.
                    foreach (var item in SelectedItemPaths)
                    {
                        string filePath = string.Empty;

                        Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\nDelete =>>>> driveLetter={driveLetter}, filePath={item}");

                        /**
                         * 드라이브 마운트 여부에 따라 모드에서 사용할 경로를 다르게 한다.
                         * 드라이브 마운트 하지 않은 경우 '\가 / 로 변환되고 맨앞의 2개의 /는 제거된 경로'를 사용하지만 드라이브 마운트 하는 경우는 원본 경로를 사용한다.
                         * */
                        if (Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount)
                        {
                            // For a UNC item, IndexOf from index 1 finds index 1, so
                            // \\srv\share\a.txt becomes /srv/share/a.txt. Without a mount, two
                            // characters are dropped, giving srv/share/a.txt.
                            int length = item.IndexOf("\\", 1);
                            if (0 <= length)
                            {
                                filePath = ExtractPath(item.Replace('\\', '/'), length);
                            }
                            else
                            {
                                filePath = ExtractPath(item.Replace('\\', '/'), 2);
                            }
                        }
                        else
                        {
                            filePath = ExtractPath(item.Replace('\\', '/'), 2);
                        }

                        JObject jsonSub = new JObject
                        {
                            ["total"] = totalCount.ToString(),
                            ["count"] = count.ToString()
                        };

                        // Dropping one character and then everything before the next slash gives
                        // /share/a.txt from either form above. That path below the server is sent
                        // as path.
                        filePath1 = filePath.Substring(1);
                        filePath1 = filePath1.Substring(filePath1.IndexOf('/'));
                        jsonSub["path"] = filePath1;

                        Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\nDelete =>>>> driveLetter={driveLetter}, filePath={item}, filePath1={filePath1}");

                        strOut = jsonSub.ToString();
                        // One remove request per item, sent in turn; all share the same Guid.
                        Common.Instance.GrpCtrl.GeneralRequest(driveLetter, driveLetter, "remove", gid, strOut
                            , GrpClientNetController.GeneralRequestFlag.ServerToServer);

                        count++;
                    }

                    // Explorer is refreshed once, after all requests have returned.
                    Common.Instance.RefreshExplorer();
                }
                catch (Exception err)
                {
                    ExceptionLog(err);
                }
            });

        }

        /// <summary>
        /// Description    : 파일 서버사이드 작업 - 붙여넣기
        /// </summary>
        public void Paste(IEnumerable<string> SelectedItemPaths, string FolderPath)
        {
            GrpClientNetController.GeneralRequestFlag mode;

            string command = string.Empty;
            string destAbsolutePath = FolderPath;

            string driveLetter = string.Empty;
            string destDriveLetter = string.Empty;
            
            int totalCount = 0;
            int count = 1;
            Guid gid = Guid.NewGuid();

            // OperationType values are 0, 1 and 2, so these masks match exactly TYPE_MOVE and
            // TYPE_COPY. TYPE_NONE, as after PasteStateConversion or before any Copy/Cut, ends the
            // paste at once.
            OperationType opt = GetStatusPaste();
            if ((opt & OperationType.TYPE_MOVE) == OperationType.TYPE_MOVE)
            {
                command = "move";
            }
            else if ((opt & OperationType.TYPE_COPY) == OperationType.TYPE_COPY)
            {
                command = "copy";
            }
            else
            {
                return;
            }

            try
            {
                if (Common.Instance.SelectedItemPath.Count <= 0)
                {
                    return;
                }

                // The license is checked against the first stored source path, and the prohibition
                // against the destination folder.
                if (!Common.Instance.GrpCtrl.ValidLicenseKey(Common.Instance.SelectedItemPath[0]))
                {
                    return;
                }

                if (Common.Instance.CheckOrgFolderProhibition(FolderPath,
                            LanguageResource.Prohibition_folder))
                    return;

                totalCount = Common.Instance.SelectedItemPath.Count();
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\n Paste =>>>> totalCount={totalCount}");

                bool isMount = false;
                bool bSrcFile = false;
                bool bDstFile = false;

                // Reg_KeyRead_MountInfo tells whether a path is on a server and gives its prefix.
                // The source side is judged by the first stored path only, and isMount is
                // overwritten by the second call.
                bSrcFile = Common.Instance.RegEditCtrl.Reg_KeyRead_MountInfo(Common.Instance.SelectedItemPath[0], out isMount, out driveLetter);
                bDstFile = Common.Instance.RegEditCtrl.Reg_KeyRead_MountInfo(FolderPath, out isMount, out destDriveLetter);

                // The two results pick the transfer direction; & on bools evaluates both sides,
                // which here only reads two locals.
                if (bSrcFile & bDstFile)
                {
                    mode = GrpClientNetController.GeneralRequestFlag.ServerToServer;
                }
                else if (!bSrcFile & bDstFile)
                {
                    mode = GrpClientNetController.GeneralRequestFlag.LocalToServer;
                }
                else if (bSrcFile & !bDstFile)
                {
                    mode = GrpClientNetController.GeneralRequestFlag.ServerToLocal;
                }
                else
                {
                    // Local to local sends nothing; a pending cut state is cleared and the paste
                    // returns.
                    mode = GrpClientNetController.GeneralRequestFlag.None;
                    if ((opt & OperationType.TYPE_MOVE) == OperationType.TYPE_MOVE)
                    {
                        PasteStateConversion();
                    }
                    return;
                }

                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\n cmd={command}, WrapupDriveMount={Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount}");
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\n Paste=>>>> driveLetter={driveLetter}, destDriveLetter={destDriveLetter}");

                foreach (string orgAbsolutePath in Common.Instance.SelectedItemPath)
                {
                    // File.GetAttributes throws if a stored source no longer exists; the catch
                    // below logs it and the loop stops there.
                    if ((File.GetAttributes(orgAbsolutePath.ToString()) & FileAttributes.Directory) ==
                                    FileAttributes.Directory)
                    {
                        // Pasting a folder into itself or into one of its subfolders stops the
                        // whole paste with a warning. Items already sent are not recalled, and a
                        // cut state stays because the method returns before the final clear. The
                        // next-character test tells a subfolder from a sibling with a longer name:
                        // for source \\srv\s\A, \\srv\s\A\B leaves \B and is refused, while
                        // \\srv\s\AB leaves B and is allowed.
                        bool bSubFolder = false;

                        // 원본과 대상이 같거나 대상이 원본의 하위 폴더인 경우는 지원하지 않음
                        if (destAbsolutePath == orgAbsolutePath)
                        {
                            bSubFolder = true;
                        }
                        else if (destAbsolutePath.ToString().StartsWith(orgAbsolutePath)
                            && destAbsolutePath.Remove(0, orgAbsolutePath.Length).Substring(0, 1) == "\\")
                        {
                            bSubFolder = true;
                        }

                        if (bSubFolder)
                        {
                            Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.FolderPasteWarnning,
                                MessageViewModel.ButtonType.TYPE_OK);
                            return;
                        }
                    }

                    string orgFileName = System.IO.Path.GetFileName(orgAbsolutePath);
                    string destFileName = Path.Combine(destAbsolutePath, orgFileName);

                    // If the target name exists, a copy into the source's own folder gets a new
                    // name and a move there keeps the name. Any other clash asks whether to
                    // overwrite.
                    if (CheckFileorFolderExists(destFileName))
                    {
                        if (orgAbsolutePath.Equals(destFileName))
                        {
                            if ((opt & OperationType.TYPE_COPY) == OperationType.TYPE_COPY)
                            {
                                string newfilename = Path.GetFileNameWithoutExtension(orgAbsolutePath);
                                string extension = Path.GetExtension(orgAbsolutePath);
                                string destFileUniq = Path.Combine(destAbsolutePath, $"{newfilename} - copy{extension}");

                                // Appends " - copy" until the name is free, building on the last
                                // try: a.txt becomes a - copy.txt, then a - copy - copy.txt.
                                while (CheckFileorFolderExists(destFileUniq))
                                {
                                    newfilename = Path.GetFileNameWithoutExtension(destFileUniq);
                                    destFileUniq = Path.Combine(destAbsolutePath, $"{newfilename} - copy{extension}");
                                }

                                //copy 시 중복이면 이름을 변경한다.
                                destFileName = destFileUniq;
                            }
                        }
                        else
                        {
                            string strMessage = $"{orgFileName} {LanguageResource.FileOverwrite}";
                            // Answering No skips only this item. Count is not advanced for it, so
                            // later counts stay consecutive while total still includes the skipped
                            // item.
                            if (Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, strMessage,
                                    MessageViewModel.ButtonType.TYPE_YESNO) == false)
                                continue;
                        }
                    }

                    JObject jsonSub = new JObject
                    {
                        ["total"] = totalCount.ToString(),
                        ["count"] = count.ToString()
                    };

                    Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"\n Paste=>>>> filePath={orgAbsolutePath}, PasteFile={destFileName}");

                    /**
                     * 드라이브 마운트 여부에 따라 모드에서 사용할 경로를 다르게 한다.
                     * 드라이브 마운트 하지 않은 경우 '\가 / 로 변환되고 맨앞의 2개의 /는 제거된 경로'를 사용하지만 드라이브 마운트 하는 경우는 원본 경로를 사용한다.
                     * ex) 'newdir1'를 복사 : orgFilePath = /G/newdir1, destFileName = /G/newdir2/newdir1
                    */
                    if (Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount)
                    {
                        // ex) '/newdir1', '/newdir2/dir1'
                        string orgFilePath = ExtractPath(orgAbsolutePath.Replace('\\', '/'), driveLetter.Length);
                        // Each side is cut by the length of its own prefix from the registry
                        // lookup, since source and destination prefixes can differ.
                        jsonSub["source_path"] = orgFilePath;

                        // ex) '/newdir2/newdir1', '/newdir2/newdir1/dir1'
                        string destPath = ExtractPath(destFileName.Replace('\\', '/'), destDriveLetter.Length);
                        jsonSub["dest_path"] = destPath;
                    }
                    else
                    {
                        // Without a mount, both sides get the same two-step strip as Compress:
                        // //srv/share/a.txt becomes /share/a.txt.
                        string orgFilePath = ExtractPath(orgAbsolutePath.Replace('\\', '/'), 2);
                        orgFilePath = orgFilePath.Substring(orgFilePath.IndexOf('/', 1));
                        jsonSub["source_path"] = orgFilePath;

                        string destPath = ExtractPath(destFileName.Replace('\\', '/'), 2);
                        destPath = destPath.Substring(destPath.IndexOf('/', 1));
                        jsonSub["dest_path"] = destPath;
                    }

                    // The JSON is made into a string before Task.Run, so each task captures its
                    // own text rather than a later item's values.
                    string jsonString = jsonSub.ToString();

                    // Each item's request runs on its own task and the loop does not wait.
                    // Requests may finish in any order, and the method can return before any of
                    // them.
                    Task.Run(() =>
                    {
                        Common.Instance.GrpCtrl.GeneralRequest(driveLetter, destDriveLetter, command, gid, jsonString, mode);
                    });

                    count++;
                }

                // Explorer is refreshed right after dispatch, without waiting for the tasks.
                Common.Instance.RefreshExplorer();
            }
            catch (Exception err)
            {
                ExceptionLog(err);
            }

            // A move is one-shot: after the loop, or after a caught error, the state is cleared. A
            // copy state stays, so the same items can be pasted again.
            if ((opt & OperationType.TYPE_MOVE) == OperationType.TYPE_MOVE)
            {
                PasteStateConversion();
            }
        }

        /// <summary>
        /// Description    : Copy/Cut 명령 처리인지 상태 값 설정
        /// </summary>
        public void SetStatusPaste(bool bCopy, bool bMove)
        {
            try
            {
                // bool.ToString writes True or False, which GetStatusPaste compares with TRUE
                // after ToUpper. Registry errors are only logged, so the state may be left partly
                // written.
                Common.Instance.RegEditCtrl.Reg_KeySetValue(RegstrEditHelper.Reg_Type.HKCU_TYPE,
                    @"software\EldaDex\Box","copy",
                    bCopy.ToString());

                Common.Instance.RegEditCtrl.Reg_KeySetValue(RegstrEditHelper.Reg_Type.HKCU_TYPE,
                    @"software\EldaDex\Box", "move",
                    bMove.ToString());
            }
            catch (Exception err)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
            }
        }

        /// <summary>
        /// Description    : Source Filepath 설정
        /// </summary>
        public void SetFilePath(List<string> Path)
        {
            try
            {
                string Key = @"software\EldaDex\FilingBox";
                string FilePath = "";
                foreach (string selected in Path)
                {
                    // Every path gets a trailing '|', e.g. [a, b] is stored as a|b|. GetFilePath
                    // drops the last split element on that basis, and an empty list stores an
                    // empty string.
                    FilePath = FilePath + selected + "|";
                }
                Common.Instance.RegEditCtrl.Reg_KeySetValue(RegstrEditHelper.Reg_Type.HKCU_TYPE, Key,"0",FilePath);
            }
            catch (Exception err)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
            }
        }

        /// <summary>
        /// Description    : FilePath 중 쓸데 없는 Path 제거
        /// </summary>
        public string ExtractPath(string path, int length)
        {
            try
            {
                int pathlength = path.Length;

                // Returns the text from index length to the end, e.g. ExtractPath("//srv/x", 2) is
                // srv/x. A negative length or one beyond the string throws, which is logged and
                // turns into an empty string; a length equal to the string's length gives an empty
                // string without error.
                return path.Substring(length, pathlength - length);
            }
            catch (Exception err)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Description    : 예외처리
        /// </summary>
        public void ExceptionLog(Exception err)
        {
            Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
        }

        /// <summary>
        /// Description    : Copy/Cut 중에 무슨 작업이냐
        /// </summary>
        public enum OperationType
        {
            /// <summary>
            /// Values are the implicit 0, 1 and 2, so each bitwise test in Paste matches one member
            /// only: TYPE_COPY &amp; TYPE_MOVE is 0.
            /// </summary>
            TYPE_NONE,
            TYPE_COPY,
            TYPE_MOVE
        }

        /// <summary>
        /// Description    : Copy/Cut 명령 처리인지 상태 값 받기
        /// </summary>
        public OperationType GetStatusPaste()
        {
            try
            {
                bool bCopy = Common.Instance.RegEditCtrl.Reg_KeyReadValue(RegstrEditHelper.Reg_Type.HKCU_TYPE,
                    @"software\EldaDex\Box", "copy").ToUpper().Equals("TRUE");

                bool bMove = Common.Instance.RegEditCtrl.Reg_KeyReadValue(RegstrEditHelper.Reg_Type.HKCU_TYPE,
                    @"software\EldaDex\Box", "move").ToUpper().Equals("TRUE");

                // Only exactly one true value picks an operation; both true or both false give
                // TYPE_NONE. If reading throws, the result is also TYPE_NONE.
                if (bCopy == true && bMove == false)
                    return OperationType.TYPE_COPY;

                if (bCopy == false && bMove == true)
                    return OperationType.TYPE_MOVE;

                return OperationType.TYPE_NONE;
            }
            catch (Exception err)
            {
                ExceptionLog(err);
                return OperationType.TYPE_NONE;
            }
        }

        /// <summary>
        /// Description    : 원본 파일 리스트
        /// </summary>
        public List<string> GetFilePath()
        {
            List<string> Path = new List<string>();
            try
            {
                string Key = @"software\EldaDex\FilingBox";
                string[] FilePath = Common.Instance.RegEditCtrl.Reg_KeyReadValue(RegstrEditHelper.Reg_Type.HKCU_TYPE, 
                    Key, "0").Split('|');
                // Stops one short of the split length to drop the empty piece after the trailing
                // '|': a|b| splits into a, b and an empty string. On an error, the partly filled
                // list is returned.
                for (int i = 0; i < FilePath.Length - 1; i++)
                {
                    Path.Add(FilePath[i]);
                }
                return Path;
            }
            catch (Exception err)
            {
                ExceptionLog(err);
                return Path;
            }
        }

        /// <summary>
        /// Description    : 파일과 폴더 존재 유무 확인
        /// </summary>
        public bool CheckFileorFolderExists(string path)
        {
            bool filecheck = false;

            // The extension decides which kind is checked first; the other kind is checked as
            // well, so a folder with a dot or a file without an extension is still found.
            if (string.IsNullOrEmpty(Path.GetExtension(path)))
            {
                var dirInfo = new DirectoryInfo(path);
                if (dirInfo.Exists || File.Exists(path))
                {
                    filecheck = true;
                }
            }
            else
            {
                var fileInfo = new FileInfo(path);
                if (fileInfo.Exists || Directory.Exists(path))
                {
                    filecheck = true;
                }
            }

            return filecheck;
        }

        /// <summary>
        /// Description    : 폴더 존재 유무 확인
        /// </summary>
        public bool CheckFolderExists(string path)
        {
            bool filecheck = false;

            // Only a path with no extension is checked, so a folder whose name contains a dot,
            // such as v1.2, reports false here, unlike in CheckFileorFolderExists.
            if (string.IsNullOrEmpty(Path.GetExtension(path)))
            {
                var dirInfo = new DirectoryInfo(path);
                if (dirInfo.Exists)
                {
                    filecheck = true;
                }
            }

            return filecheck;
        }
    }
}
