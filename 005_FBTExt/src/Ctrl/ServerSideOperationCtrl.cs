/*
 * Carries out Explorer context-menu actions (compress, decompress, copy, cut, delete and paste) on
 * mounted storage by sending requests through Common.Instance.GrpCtrl.GeneralRequest with a JSON
 * options string, instead of touching the files directly. Copy and Cut only record state in HKCU
 * through RegEditCtrl: a copy/move flag pair and a '|'-joined path list. Paste later reads that
 * state back, picks the transfer direction from the mount records, and sends one request per item.
 * Paths sent out use '/' instead of '\', with the drive or mount prefix stripped by ExtractPath.
 * Compress and Delete send their requests on one background task each, and Paste starts one task
 * per item.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace FBTExt.Ctrl
{
    /// <summary>
    /// Has no fields. Pending clipboard state lives in the registry and in
    /// Common.Instance.SelectedItemPath, so Copy or Cut and a later Paste may run on different
    /// instances.
    /// </summary>
    public class ServerSideOperationCtrl
    {
        /// <summary>
        /// 작업상태
        /// </summary>
        public enum OperationType { TYPE_NONE = 0, TYPE_COPY = 1, TYPE_MOVE = 2 };

        /// <summary>
        /// 복사, 붙여넣기 상태 리셋 처리
        /// </summary>
        public void PasteStateConversion()
        {
            // With both flags false, GetStatusPaste returns TYPE_NONE, so Paste does nothing until
            // Copy or Cut runs again.
            this.SetStatusPaste(false, false);                                                    //붙여넣기 구분 초기화

            // Removes the stored path list (value "0") written by SetFilePath.
            Common.Instance.RegEditCtrl.Reg_DeleteKey(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, @"" + "software" + "\\EldaDex\\FilingBox");
            Common.Instance.SelectedItemPath.Clear();                                             //선택된 항목 경로 초기화
        }

        //==================================================================================================
        //압축
        //==================================================================================================
        /// <summary>
        /// 압축
        /// </summary>
        /// <param name="SelectedItemPaths"></param>
        public void Compress(IEnumerable<string> SelectedItemPaths)
        {
            try
            {
                string driveLetter = string.Empty;
                string srcDriveLetter = string.Empty;

                //압축 파일명은 압축될 파일중에 첫번째 항목에서 파일명에서 확장자는 빼고 띄어쓰기가 나타나면 띄어쓰기 전까지만 처리한 이름+.zip 파일을 만들어 준다.
                string firstSelectedItem = SelectedItemPaths.First();                                                                           //첫번째 항목
                string directoryName = Path.GetDirectoryName(firstSelectedItem);                                                                //첫번째 항목의 디렉토리
                string fileNameOnly = Path.GetFileNameWithoutExtension(firstSelectedItem);                                                      //첫번째 항목의 파일명(확장자 제거)

                // The archive name is the first item's name up to the first space. For example,
                // C:\Docs\Q3 report.docx gives "Q3 report", then "Q3", so dest starts as
                // C:\Docs\Q3.zip.
                int nIndex = fileNameOnly.IndexOf(' ');
                string newFilePath = string.Empty;
                if (nIndex >= 0)
                    newFilePath = fileNameOnly.Substring(0, nIndex);
                else
                    newFilePath = fileNameOnly;

                string dest = Path.Combine(directoryName, newFilePath + ".zip");                                                                 //압축파일명

                // 압축파일 중복처리
                int DuplicateIndex = 0;                                                                                                         //압축 중복체크 숫자
                bool bDuplicateFile = false;                                                                                                    //압축 중복여부
                // Tries base.zip, then base(1).zip, base(2).zip and so on, stopping at the first
                // name that does not exist. After base(20).zip the loop ends anyway, with dest set
                // to that name.
                do
                {
                    if (new FileInfo(dest).Exists == false)
                        break;

                    DuplicateIndex++;
                    bDuplicateFile = true;
                    dest = Path.Combine(directoryName, newFilePath + "(" + DuplicateIndex.ToString() + ").zip");
                } while (DuplicateIndex != 20);

                // 부가 정보 구하기
                driveLetter = dest.Substring(0, 1);

                if (bDuplicateFile == true)                                                                                                     //압축파일 중복일때만
                {
                    dest = Path.Combine(directoryName, newFilePath + "(" + DuplicateIndex.ToString() + ").zip");
                }

                JObject jsonObj = new JObject();
                if (Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount == true)
                {
                    // With WrapupDriveMount on, the first '\' at or after index 3 ends the mount
                    // prefix. For dest "Z:\Box\a.zip", nPos is 6, the output is "/a.zip" and
                    // driveLetter is "Z:\Box". Without the setting, only "Z:" is stripped, giving
                    // "/Box/a.zip", and driveLetter stays "Z".
                    int nPos = dest.IndexOf("\\", 3);
                    if (nPos >= 0)
                    {
                        jsonObj["output"] = this.ExtractPath(dest.Replace('\\', '/'), nPos);
                        driveLetter = dest.Substring(0, nPos);
                    }
                    else
                    {
                        jsonObj["output"] = this.ExtractPath(dest.Replace('\\', '/'), 2);
                    }
                }
                else
                {
                    jsonObj["output"] = this.ExtractPath(dest.Replace('\\', '/'), 2);
                }

                // One GUID is shared by every per-item request, so the server receives them as one
                // operation.
                var aOption = Guid.NewGuid();
                // Runs after Compress returns, so exceptions thrown inside the lambda end up in
                // the Task and never reach the catch below.
                Task.Run(() =>
                {
                    // SelectedItemPaths is enumerated again here, on the background thread, once
                    // to count and once to loop.
                    int nTotal = SelectedItemPaths.Count();
                    int nCount = 1;
                    foreach (string itemPath in SelectedItemPaths)
                    {
                        // The same jsonObj is updated for each item and serialized before each
                        // request, so every request carries output, total and its own count and
                        // path.
                        jsonObj["total"] = nTotal.ToString();
                        jsonObj["count"] = nCount.ToString();
                        // Only the item's file name is sent; its folder part is not included.
                        jsonObj["path"] = Path.GetFileName(itemPath);
                        string options = jsonObj.ToString();
                        // The same prefix is passed as both source and destination drive, and the
                        // return value is not checked.
                        Common.Instance.GrpCtrl.GeneralRequest(driveLetter, driveLetter, "compress", aOption, options, GrpClientNetController.GeneralRequestFlag.ServerToServer);
                        nCount++;
                    }
                    // Runs only after all items have been sent.
                    Common.Instance.RefreshExplorer();
                });
            }
            catch (Exception e)
            {
                this.ExceptionLog(e);
            }
        }

        //==================================================================================================
        //압축 풀기
        //==================================================================================================
        /// <summary>
        /// 압축 풀기
        /// </summary>
        public void DeCompress(string SelectedItemPath)
        {
            // Starts at 0 and is incremented before the first check, so the first renamed folder
            // gets the suffix (1).
            int duplicateIndex = 0;                                                                                 //압축 중복체크 숫자
            string driveLetter = string.Empty;
            string srcDriveLetter = string.Empty;

            string selectedItemFileName = Path.GetFileNameWithoutExtension(SelectedItemPath);                       //선택한 압축파일에 확장자를 제외한 파일명을 가져온다.
            string strItemFileName = selectedItemFileName;                                                          //압축 폴더 중복체크를 위해서 별도로 파일명을 복사해 저장해둔다.

            string directoryName = Path.GetDirectoryName(SelectedItemPath);                                         //선택한 압축파일의 위치를 가져온다.
            string compressFileName = Path.GetFileName(SelectedItemPath);                                           //압축파일에 경로를 제외한 파일명만 가져온다.

            // A new GUID is used per call, because an archive is always extracted as a single
            // request.
            Guid aOption = Guid.NewGuid();
            // Json 구성
            JObject temp = new JObject();
            temp["path"] = compressFileName;

            // "paths" is an array that always holds exactly one entry: the archive's file name.
            JArray jsonArr = new JArray();
            jsonArr.Add(temp);

            //압축파일이 중복되었을 경우 새로운 파일명을 가진다.
            do
            {
                duplicateIndex++;
                // Picks a folder name that is not taken yet. For a.zip where folder "a" exists and
                // "a(1)" does not, the result is "a(1)". The last name tried is "a(20)".
                if (new DirectoryInfo(Path.Combine(directoryName, selectedItemFileName)).Exists == false)
                    break;
                selectedItemFileName = string.Format("{0}({1})", strItemFileName, duplicateIndex.ToString());
            } while (duplicateIndex != 20);

            // 부가 정보 구하기
            JObject jsonObj = new JObject();
            // When there is no '\' at or after index 3, as in "Z:\a.zip", the else branch runs:
            // "input" is never set and driveLetter stays empty.
            int nPos = SelectedItemPath.IndexOf("\\", 3);
            if (nPos >= 0)
            {
                jsonObj["input"] = string.Format("/{0}", selectedItemFileName);
                if (Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount == true)
                {
                    // The output is the archive's folder with the mount prefix stripped, the same
                    // split Compress uses on dest.
                    jsonObj["output"] = this.ExtractPath(directoryName.Replace('\\', '/'), nPos);
                    driveLetter = SelectedItemPath.Substring(0, nPos);
                }
                else
                {
                    jsonObj["output"] = this.ExtractPath(directoryName.Replace('\\', '/'), 2);
                    driveLetter = SelectedItemPath.Substring(0, 1);
                }
            }
            else
            {
                jsonObj["output"] = this.ExtractPath(directoryName.Replace('\\', '/'), 2);
            }
            jsonObj["paths"] = jsonArr;

            // The result is only written to the log, at Debug level, which LogWrite drops unless
            // UsingLogLevel is Trace or Debug.
            bool bRet = Common.Instance.GrpCtrl.GeneralRequest(driveLetter, driveLetter, "decompress", aOption, jsonObj.ToString(), GrpClientNetController.GeneralRequestFlag.ServerToServer);
            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("Call GeneralRequest compress : driveLetter - {0} / params {1} / ret {2}", driveLetter, jsonObj.ToString(), bRet.ToString()));
            // Everything here runs on the caller's thread, so Explorer is refreshed only after the
            // request call returns.
            Common.Instance.RefreshExplorer();
        }

        //==================================================================================================
        //복사
        //==================================================================================================
        /// <summary>
        /// 복사
        /// </summary>
        /// <param name="SelectedItemPaths">선택한 항목</param>
        public void Copy(IEnumerable<string> SelectedItemPaths)
        {
            // Clears old flags and the old path list first, so a pending Cut cannot mix with this
            // Copy.
            this.PasteStateConversion();

            this.SetStatusPaste(true, false);                                                   //붙여넣을때 구분값 셋팅(복사 : True, 잘라서 붙여넣기 : False)
            try
            {
                Common.Instance.SelectedItemPath.Clear();                                       //위치 초기화
                foreach (string itemPath in SelectedItemPaths)
                {
                    Common.Instance.SelectedItemPath.Add(itemPath);
                }

                // Stores the paths as one '|'-joined string in HKCU value "0", which GetFilePath
                // reads back in Paste.
                this.SetFilePath(Common.Instance.SelectedItemPath);
            }
            catch (Exception e)
            {
                this.ExceptionLog(e);
            }
        }

        //==================================================================================================
        //잘라내기
        //==================================================================================================
        /// <summary>
        /// 잘라내기
        /// </summary>
        /// <param name="SelectedItemPaths">선택한 항목</param>
        public void Cut(IEnumerable<string> SelectedItemPaths)
        {
            // Same order as Copy: the old state is cleared before the move flag is set.
            this.PasteStateConversion();
            this.SetStatusPaste(false, true);                                                   //붙여넣을때 구분값 셋팅(복사 : True, 잘라서 붙여넣기 : False)

            try
            {
                Common.Instance.SelectedItemPath.Clear();                                       //위치 초기화

                foreach (string itemPath in SelectedItemPaths)
                {
                    Common.Instance.SelectedItemPath.Add(itemPath);
                }

                // The paths are stored the same way as in Copy; only the flags differ.
                this.SetFilePath(Common.Instance.SelectedItemPath);
            }
            catch (Exception e)
            {
                this.ExceptionLog(e);
            }
        }

        //==================================================================================================
        //삭제하기(컨텍스트 메뉴에서 삭제)
        //==================================================================================================
        /// <summary>
        /// 삭제하기
        /// </summary>
        /// <param name="SelectedItemPaths">선택한 항목</param>
        public void Delete(IEnumerable<string> SelectedItemPaths)
        {
            // Any pending Copy or Cut is dropped before deleting, so a later Paste does nothing.
            this.PasteStateConversion();

            Task.Run(() =>
            {
                try
                {
                    string driveLetter = string.Empty;
                    string srcDriveLetter = string.Empty;
                    string path = string.Empty;

                    // The sequence is counted before the loop so each request can carry its
                    // position as count of total.
                    int nTotal = SelectedItemPaths.Count();
                    int nCount = 1;

                    Guid aOption = Guid.NewGuid();

                    foreach (string itemPath in SelectedItemPaths)
                    {
                        string filePath = string.Empty;

                        if (Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount == true)
                        {
                            int nPos = itemPath.IndexOf("\\", 3);
                            if (nPos >= 0)
                            {
                                // For "Z:\Box\f.txt" with WrapupDriveMount on, path becomes
                                // "/f.txt" and the drive prefix becomes "Z:\Box".
                                filePath = this.ExtractPath(itemPath.Replace('\\', '/'), nPos);
                                driveLetter = itemPath.Substring(0, nPos);
                            }
                            else
                            {
                                // When the item has no second-level folder, the item's own drive
                                // letter is used.
                                filePath = this.ExtractPath(itemPath.Replace('\\', '/'), 2);
                                driveLetter = itemPath.Substring(0, 1);
                            }
                        }
                        else
                        {
                            // Without the mount setting, "Z:\Box\f.txt" becomes "/Box/f.txt".
                            // driveLetter is not set here; srcDriveLetter below takes the first
                            // character instead.
                            filePath = this.ExtractPath(itemPath.Replace('\\', '/'), 2);
                        }

                        JObject jsonTemp = new JObject();
                        jsonTemp["total"] = nTotal.ToString();
                        jsonTemp["count"] = nCount.ToString();
                        jsonTemp["path"] = filePath;

                        path = itemPath;

                        srcDriveLetter = path.Substring(0, 1);
                        if (Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount == true)
                        {
                            // With the mount setting on, the prefix found above replaces the
                            // single letter, so "Z:\Box" is sent rather than "Z".
                            srcDriveLetter = driveLetter;
                        }

                        // No destination drive is passed for removal. Each item is sent as its own
                        // request, sharing aOption.
                        Common.Instance.GrpCtrl.GeneralRequest(srcDriveLetter, null, "remove", aOption, jsonTemp.ToString(), GrpClientNetController.GeneralRequestFlag.ServerToServer);
                        nCount++;
                    }
                    Common.Instance.RefreshExplorer();
                }
                catch (Exception e)
                {
                    this.ExceptionLog(e);
                }
            });
        }


        //==================================================================================================
        //붙여넣기(Drive Index 번호가 없는 Path 항목만)
        //==================================================================================================
        /// <summary>
        /// 붙여넣기
        /// </summary>
        /// <param name="SelectedItemPaths">선택한 항목</param>
        /// <param name="FolderPath">선택한 폴더</param>
        public void Paste(IEnumerable<string> SelectedItemPaths, string FolderPath)
        {
            GrpClientNetController.GeneralRequestFlag aFlag;
            string strCommand = string.Empty;
            string strFolderPath = FolderPath;
            string driveLetter = string.Empty;
            string destDriveLetter = string.Empty;
            int nTotal = 0;
            int nCount = 1;

            // One GUID ties every item of this paste together on the server side.
            Guid aOption = Guid.NewGuid();                                                          //OperationKey

            // 붙여넣기 구분 체크
            ServerSideOperationCtrl.OperationType operationType = this.GetStatusPaste();
            // GetStatusPaste returns exactly one enum value, so these bit tests act as equality
            // checks. Move is tested first.
            if ((operationType & ServerSideOperationCtrl.OperationType.TYPE_MOVE) == ServerSideOperationCtrl.OperationType.TYPE_MOVE)
            {
                strCommand = "move";
            }
            else if ((operationType & ServerSideOperationCtrl.OperationType.TYPE_COPY) == ServerSideOperationCtrl.OperationType.TYPE_COPY)
            {
                strCommand = "copy";
            }
            else
            {
                // TYPE_NONE (neither flag set, or both set) means nothing is pending.
                return;
            }

            try
            {
                // 선택한 항목이 있으면 붙여넣기 하지 않음
                List<string> listSelectedFilename = new List<string>(SelectedItemPaths);
                // Any item passed in stops the paste; it proceeds only when the caller passes an
                // empty selection.
                if (0 < listSelectedFilename.Count)
                {
                    return;
                }

                Common.Instance.SelectedItemPath.Clear();

                //경로 복원
                Common.Instance.SelectedItemPath = GetFilePath();

                nTotal = Common.Instance.SelectedItemPath.Count();

                bool bReadOnlyFolder = false;

                // Mount된 폴더인지 정보확인
                bool bIsMounted = false;
                // Only the first source path decides whether the source is mounted and which
                // prefix all items use. An empty list throws here; the exception is caught, and
                // the move cleanup at the end still runs.
                bIsMounted = Common.Instance.RegEditCtrl.Reg_KeyRead_MountInfo(Common.Instance.SelectedItemPath[0], out bReadOnlyFolder, out driveLetter);
                bool bDestIsMounted = false;
                bDestIsMounted = Common.Instance.RegEditCtrl.Reg_KeyRead_MountInfo(FolderPath, out bReadOnlyFolder, out destDriveLetter);

                // 붙여넣기를 하고자 하는 위치 여부에 따른 GeneralRequest Description 사용여부(CLIENT || SERVER)
                if (bIsMounted && bDestIsMounted == true)
                {
                    aFlag = GrpClientNetController.GeneralRequestFlag.ServerToServer;
                }
                else if (!bIsMounted && bDestIsMounted)
                {
                    aFlag = GrpClientNetController.GeneralRequestFlag.LocalToServer;
                }
                else if (bIsMounted && !bDestIsMounted)
                {
                    aFlag = GrpClientNetController.GeneralRequestFlag.ServerToLocal;
                }
                else
                {
                    // 로컬에서 로컬로의 붙여넣기는 처리하지 않음
                    aFlag = GrpClientNetController.GeneralRequestFlag.None;
                    // Local to local is not sent. A pending cut is cleared, but a pending copy
                    // stays available.
                    if ((operationType & ServerSideOperationCtrl.OperationType.TYPE_MOVE) == ServerSideOperationCtrl.OperationType.TYPE_MOVE)
                    {
                        this.PasteStateConversion();
                    }
                    return;
                }

                //선택된 파일 경로
                foreach (string strFileName in Common.Instance.SelectedItemPath)
                {
                    //폴더 체크
                    if ((File.GetAttributes(strFileName.ToString()) & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        // File.GetAttributes throws for a missing source path, which ends the
                        // whole loop through the catch below. For a folder, the check refuses a
                        // target equal to the folder or inside it: with source "Z:\A", target
                        // "Z:\A\B" leaves "\B" and is refused, while "Z:\AB" leaves "B" and is
                        // allowed.
                        bool bNameCheck = false;

                        // normal caes
                        if (strFolderPath == strFileName)
                        {
                            bNameCheck = true;
                        }
                        // check set folder
                        else if (strFolderPath.ToString().StartsWith(strFileName))
                        {
                            string tmp = strFolderPath.Remove(0, strFileName.Length);
                            if (tmp.Substring(0, 1) == "\\")
                            {
                                bNameCheck = true;
                            }
                        }

                        if (bNameCheck)
                        {
                            Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.FolderPasteWarnning, ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                            // Returns before the move cleanup at the end of the method, so a
                            // pending cut stays pending and later items are not sent.
                            return;
                        }
                    }

                    //파일명만 가져오기
                    string fileNameOnly = Path.GetFileName(strFileName);                                            //선택한 파일 경로에서 파일명만 가져오기
                    // The target is the destination folder plus the source's own name.
                    string newPath = Path.Combine(FolderPath, fileNameOnly);                                        //변경할 경로만들기

                    //동일경로에서 동일파일이름 사본만들기 체크
                    if (CheckFileorFolderExists(newPath))
                    {
                        // 선택하는 원본 파일과 옮기고자하는 폴더가 같은 경우 => 파일명을 이름변경 하여 붙여넣기 처리해 준다..
                        if (strFileName.Equals(newPath))
                        {
                            // Only a copy gets a renamed target; for a move, newPath stays equal
                            // to the source path.
                            if ((operationType & ServerSideOperationCtrl.OperationType.TYPE_COPY) == ServerSideOperationCtrl.OperationType.TYPE_COPY)
                            {
                                bool bIsChecked = false;
                                string strNewFileNameOnly = Path.GetFileNameWithoutExtension(strFileName);
                                string strNewFileExtension = Path.GetExtension(strFileName);
                                // For "Z:\A\r.txt", this first tries "Z:\A\r - copy.txt".
                                string strNewPath = Path.Combine(FolderPath, string.Format("{0} - copy{1}", strNewFileNameOnly, strNewFileExtension));
                                bIsChecked = this.CheckFileorFolderExists(strNewPath);
                                if (bIsChecked == true)
                                {
                                    do
                                    {
                                        // The base name is taken from the last candidate, so the
                                        // suffix stacks: "r - copy - copy.txt", and so on, with no
                                        // upper limit.
                                        strNewFileNameOnly = Path.GetFileNameWithoutExtension(strNewPath);
                                        strNewPath = Path.Combine(FolderPath, string.Format("{0} - copy{1}", strNewFileNameOnly, strNewFileExtension));

                                        bIsChecked = this.CheckFileorFolderExists(strNewPath);
                                    } while (bIsChecked == true);
                                }

                                newPath = strNewPath;
                            }
                        }
                        else
                        {
                            // When the user answers No, the item is skipped before nCount is
                            // incremented, so count stays consecutive over the items actually
                            // sent, while total still counts every stored path.
                            string strTemp = string.Format("{0} {1}", fileNameOnly, LanguageResource.FileOverwrite);
                            if (Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, strTemp, ViewModel.MessageViewModel.ButtonType.TYPE_YESNO) == false)
                                continue;
                        }
                    }

                    JObject jsonTemp = new JObject();
                    jsonTemp["total"] = nTotal.ToString();                                  //전체 항목 개수
                    jsonTemp["count"] = nCount.ToString();                                  //현재 항목 개수

                    if (Common.Instance.BoxSetInfo.XmlInfo.WrapupDriveMount == true)
                    {
                        // Each side's prefix length is stripped. For a mounted side, "Z:\Box"
                        // (length 6) turns "Z:\Box\a.txt" into "/a.txt". For a local side, the
                        // MountLetter is empty, so the full path is kept, such as
                        // "C:/Users/a.txt".
                        jsonTemp["source_path"] = this.ExtractPath(strFileName.Replace('\\', '/'), driveLetter.Length);           //원본 경로 파일
                        jsonTemp["dest_path"] = this.ExtractPath(newPath.Replace('\\', '/'), destDriveLetter.Length);             //복사할 경로 파일
                    }
                    else
                    {
                        // Without the mount setting, only the first two characters are stripped:
                        // "Z:/Box/a.txt" becomes "/Box/a.txt".
                        jsonTemp["source_path"] = this.ExtractPath(strFileName.Replace('\\', '/'), 2);                                                          //원본 경로 파일
                        jsonTemp["dest_path"] = this.ExtractPath(newPath.Replace('\\', '/'), 2);                                                                //복사할 경로 파일
                    }

                    // Serialized now, so each task gets its own string even though jsonTemp is
                    // rebuilt every pass.
                    string jsonString = jsonTemp.ToString();

                    // Requests are started without waiting, so the RefreshExplorer call below may
                    // run before any of them finish.
                    Task.Run(() =>
                    {
                        Common.Instance.GrpCtrl.GeneralRequest(driveLetter, destDriveLetter, strCommand, aOption, jsonString, aFlag);
                    });
                    nCount++;
                }
                Common.Instance.RefreshExplorer();
            }
            catch (Exception e)
            {
                this.ExceptionLog(e);
            }

            // 붙여넣기후에 잘라내기 옵션을 후처리
            if ((operationType & ServerSideOperationCtrl.OperationType.TYPE_MOVE) == ServerSideOperationCtrl.OperationType.TYPE_MOVE)
            {
                // Runs after a normal finish and after a caught exception, but not after the early
                // returns above.
                this.PasteStateConversion();
            }
        }

        /// <summary>
        /// 복사 서버 Property 표시를 위한 정보 Update
        /// </summary>
        /// <param name="bCopy">복사여부</param>
        /// <param name="bMove">잘라내기 여부</param>
        public void SetStatusPaste(bool bCopy, bool bMove)
        {
            try
            {
                // bool.ToString writes "True" or "False", and GetStatusPaste upper-cases the value
                // before comparing it with "TRUE".
                Common.Instance.RegEditCtrl.Reg_KeySetValue(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, @"" + "software" + "\\EldaDex\\Box", "copy", bCopy.ToString());
                Common.Instance.RegEditCtrl.Reg_KeySetValue(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, @"" + "software" + "\\EldaDex\\Box", "move", bMove.ToString());
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
        }

        /// <summary>
        /// 경로 정보 Update
        /// </summary>
        /// <param name="Path">경로</param>
        public void SetFilePath(List<string> Path)
        {
            try
            {
                string fsbobject = @"" + "software" + "\\EldaDex\\FilingBox";       //파일 정보 저장할 곳의 레지스트리 경로
                string regValue = "";                                           //레지스트리 키에 넣을 값

                foreach (string s in Path)              //경로를 값에 계속 추가함
                {
                    // Each path is followed by '|'. For example, ["Z:\a", "Z:\b"] becomes
                    // "Z:\a|Z:\b|", and an empty list stores "".
                    regValue = regValue + s + "|";
                }
                // Written to HKCU value "0", the same value Reg_DeleteKey removes and GetFilePath
                // reads.
                Common.Instance.RegEditCtrl.Reg_KeySetValue(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, fsbobject, "0", regValue);        //레지스트리에 값 쓰기
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
        }

        /// <summary>
        /// 요청 공통 경로 Key만 추출
        /// </summary>
        /// <param name="path">요청 prefix,suffix 처리 경로</param>
        /// <param name="length">Length</param>
        /// <returns>앞부분을 제외한 경로</returns>
        public string ExtractPath(string path, int length)
        {
            try
            {
                int pathLen = path.Length;

                // Drops the first length characters; for example, ("Z:/a", 2) gives "/a". A length
                // equal to the path length gives "". A negative length, or one longer than the
                // path, throws, and the method logs it and returns "".
                return path.Substring(length, pathLen - length);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Exception 로그 기록
        /// </summary>
        /// <param name="err">Exception Message</param>
        public void ExceptionLog(Exception err)
        {
            Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, err.ToString());
        }

        /// <summary>
        /// 복사된 상태 가져오기
        /// </summary>
        /// <returns>붙여넣기 구분</returns>
        public ServerSideOperationCtrl.OperationType GetStatusPaste() //복사 상태 가져오기
        {
            try
            {
                // A missing value reads as "", which counts as false.
                bool bCopy = (Common.Instance.RegEditCtrl.Reg_KeyReadValue(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, @"" + "software" + "\\EldaDex\\Box", "copy").ToUpper().Equals("TRUE")) ? true : false;
                bool bMove = (Common.Instance.RegEditCtrl.Reg_KeyReadValue(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, @"" + "software" + "\\EldaDex\\Box", "move").ToUpper().Equals("TRUE")) ? true : false;
                // Both flags true, or both false, is treated as nothing pending.
                if (bCopy == true && bMove == false)
                    return ServerSideOperationCtrl.OperationType.TYPE_COPY;
                else if (bCopy == false && bMove == true)
                    return ServerSideOperationCtrl.OperationType.TYPE_MOVE;
                else
                    return ServerSideOperationCtrl.OperationType.TYPE_NONE;
            }
            catch (Exception e)
            {
                this.ExceptionLog(e);
                return ServerSideOperationCtrl.OperationType.TYPE_NONE;
            }
        }

        /// <summary>
        /// 경로 정보 가져오기
        /// </summary>
        /// <returns>저장된 경로 목록</returns>
        public List<string> GetFilePath()       //경로 정보 가져오기
        {
            List<string> FilePath = new List<string>();

            try
            {
                string fsbobject = @"" + "software" + "\\EldaDex\\FilingBox";               //파일 정보 저장할 곳의 레지스트리 경로
                string[] FilePath_org = Common.Instance.RegEditCtrl.Reg_KeyReadValue(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, fsbobject, "0").Split('|');
                // Skips the last piece, which is the empty text after the trailing '|'. For
                // "Z:\a|Z:\b|", Split gives three pieces and the loop keeps the first two. An
                // empty stored value gives one piece, so the list comes back empty.
                for (int i = 0; i < FilePath_org.Length - 1; i++)
                {
                    FilePath.Add(FilePath_org[i]);      //가져온 경로를 List로 가공함
                }
                return FilePath;
            }
            catch (Exception e)
            {
                this.ExceptionLog(e);
                return FilePath;
            }
        }

        /// <summary>
        /// 선택한 File,폴더가 있는지 확인
        /// </summary>
        /// <param name="path">경로</param>
        /// <returns>존재 여부</returns>
        public bool CheckFileorFolderExists(string path) //선택한 File,폴더가 있는지 확인
        {
            // 입력받은 경로가 파일명인지 폴더명 만을 가지는지 확인
            bool bExitsMoveFolder = false;
            // The extension only decides which of the two checks runs first; both branches give
            // the same result.
            string strExtension = Path.GetExtension(path);
            // Both a folder and a file are checked, whether or not the name has an extension.
            if (string.IsNullOrEmpty(strExtension))
            {
                if (new DirectoryInfo(path).Exists == true || new FileInfo(path).Exists == true)
                    bExitsMoveFolder = true;
            }
            else
            {
                if (new FileInfo(path).Exists == true || new DirectoryInfo(path).Exists == true)
                    bExitsMoveFolder = true;
            }
            return bExitsMoveFolder;
        }

    }
}
