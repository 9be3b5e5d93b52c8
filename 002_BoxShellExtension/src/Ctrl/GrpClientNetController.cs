/*
 * Wraps the native GrpClientNetWrapper calls behind shell-extension actions: license checks,
 * locking, opening, tagging, co-authoring, revisions, instant access, general requests and
 * document take-out. Almost every method first turns the file path into a client type through
 * Common.Instance.GetClientType and passes it as an int, so the path decides which agent the
 * wrapper talks to. User-facing actions such as File_Lock, File_Open and File_Coauthor run in a
 * fixed order: license check, then the organization folder prohibition check on the parent folder,
 * then the wrapper call, then an Explorer refresh. Replies that come back as JSON text are parsed
 * with Newtonsoft into models or read field by field. Failures are mostly caught, logged through
 * Common.Instance.Log and turned into a neutral return value instead of being rethrown.
 */
using BoxShellExtension.Model;
using BoxShellExtension.ViewModel;
using GrpClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;

namespace BoxShellExtension.Ctrl
{
    /// <summary>
    /// Holds no fields of its own; everything shared lives on Common.Instance, so any instance
    /// behaves the same.
    /// </summary>
    public class GrpClientNetController
    {
        #region Define Enum
        /// <summary>
        /// Sent to the wrapper as its int value, so the declared order matters: ServerToServer is
        /// 0, LocalToServer 1, ServerToLocal 2 and None 3. Reordering the members changes what
        /// GeneralRequest sends.
        /// </summary>
        public enum GeneralRequestFlag
        {
            ServerToServer,
            LocalToServer,
            ServerToLocal,
            None,
        }

        /// <summary>
        /// Status codes placed into the take-out command JSON; RequestTakeOut sets
        /// EXPORT_STATUS_NO_FILE when none of the selected paths is an existing file.
        /// </summary>
        public enum EXPORT_STATUS
        {
            EXPORT_STATUS_NO_FILE = 10003,
        }
        #endregion


        #region PublicMethod

        /// <summary>
        /// 라이선스 키 체크
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool ValidLicenseKey_Internal(string filePath)
        {
            // Stays false when the wrapper throws, so a check that fails through an exception
            // returns false without showing any message box.
            bool ret = false;

            try
            {
                // Checks against the Box agent type whatever the path is, unlike ValidLicenseKey,
                // which derives the type from filePath.
                ret = GrpClientNetWrapper.GetValidLicenseKey((int)Common.MountAgentType.Box, filePath);
                if (!ret)
                {
                    string licenseStatus = "";
                    // Queried only after a failed check; the status string picks which error
                    // message the user sees.
                    licenseStatus = GrpClientNetWrapper.GetValidLicenseKeyStatus((int)Common.MountAgentType.Box, filePath);

                    // "INVALID" and "ABUSE" get their own messages; any other status, an empty one
                    // included, falls through to the generic product key error.
                    if(licenseStatus == "INVALID")
                    {
                        Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.InvalidProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                    }
                    else if(licenseStatus == "ABUSE")
                    {
                        Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.AbuseProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                    }
                    else
                    {
                        Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.ProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                    }
                    // Written only on failure; a successful check logs nothing.
                    Common.Instance.Log.LogWrite(LogHelper.LogType.Info, string.Format("ValidLicenseKey_Internal = {0}, licenseStatus = {1}, filePath = {2}, ClientType = {3}", ret, licenseStatus, filePath, (int)Common.MountAgentType.Box));
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// 라이선스 키 체크
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool ValidLicenseKey(string filePath)
        {
            bool ret = false;

            try
            {
                // The client type comes from the path, so the same method serves Box and other
                // mounted agents; the type is looked up again for the status query and for the log
                // line.
                ret = GrpClientNetWrapper.GetValidLicenseKey((int)Common.Instance.GetClientType(filePath), filePath);
                if (!ret)
                {
                    string licenseStatus = "";
                    licenseStatus = GrpClientNetWrapper.GetValidLicenseKeyStatus((int)Common.Instance.GetClientType(filePath), filePath);

                    if (licenseStatus == "INVALID")
                    {
                        Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.InvalidProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                    }
                    else if (licenseStatus == "ABUSE")
                    {
                        Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.AbuseProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                    }
                    else
                    {
                        Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.ProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                    }
                    Common.Instance.Log.LogWrite(LogHelper.LogType.Info, string.Format("GetValidLicenseKey = {0}, licenseStatus = {1}, filePath = {2}, ClientType = {3}", ret, licenseStatus, filePath, (int)Common.Instance.GetClientType(filePath)));
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// 조직 폴더 하위 생성 methodDepth 읽기
        /// </summary>
        /// <returns></returns>
        public int GetOrgFolderProhibitionDepth()
        {
            // Returned unchanged when parsing fails or when the folder-naming rule is not fully
            // enabled.
            int retdepth = 0;

            try
            {
                // The wrapper answers with a JSON object for the current user; a malformed reply
                // throws in JObject.Parse, lands in the catch and leaves the return at 0.
                dynamic jsonObject = JObject.Parse(GrpClientNetWrapper.GetOrgFolderProhibition((int)Common.MountAgentType.Box, Common.Instance.BoxSetInfo.UserID));

                if (jsonObject != null)
                {
                    string UserID = jsonObject.OrgAdminUserID;
                    Common.Instance.OrgID = jsonObject.OrgID;
                    // Contains is a substring test, so the flag is true whenever the current user
                    // ID appears anywhere inside OrgAdminUserID.
                    Common.Instance.isAdministratorOfOrganization = UserID.Contains(Common.Instance.BoxSetInfo.UserID);

                    string methodUse = jsonObject.OrgProhibitionUse;
                    string methodDepth = jsonObject.OrgProhibitionDepth;
                    string methodNamimg = jsonObject.OrgProhibitionNamming;

                    // The returned depth needs both flags, while the shared Common value below
                    // needs only OrgProhibitionUse. Example: Use="Y", Namming="N", Depth="3"
                    // returns 0, yet Common.Instance.OrgProhibitionDepth becomes 3 and
                    // OrgProhibitionNamming false.
                    if (methodUse.Equals("Y") && methodNamimg.Equals("Y"))
                    {
                        // int.Parse throws on a non-numeric depth, which skips the remaining
                        // assignments and returns 0; OrgID and the admin flag set above keep their
                        // new values.
                        retdepth = int.Parse(methodDepth);
                    }

                    Common.Instance.OrgProhibitionDepth = methodUse.Equals("Y") ? int.Parse(methodDepth) : 0;
                    Common.Instance.OrgProhibitionNamming = methodNamimg.Equals("Y") ? true : false;

                    Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, String.Format("## GetOrgFolderProhibitionDepth : OrgProhibitionUse={0}, OrgProhibitionDepth={1}, OrgProhibitionNamming={2}, depth={3}, AdminUserID={4}, OrgID={5}",
                        methodUse, methodDepth, methodNamimg, Common.Instance.OrgProhibitionDepth, UserID, Common.Instance.OrgID));
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
            return retdepth;
        }

        /// <summary>
        /// 파일 잠금
        /// </summary>
        /// <param name="SelectedItemPaths"></param>
        public void File_Lock(IEnumerable<string> SelectedItemPaths)
        {
            try
            {
                // Copies the sequence so the first path can be indexed; the license and
                // prohibition checks look only at that first path and then cover the whole
                // selection.
                List<string> selectedFiles = new List<string>(SelectedItemPaths);
                if (!ValidLicenseKey(selectedFiles[0]))
                {
                    return;
                }

                // The prohibition check runs on the parent folder of the first item; a true result
                // means the folder is blocked and nothing is locked.
                string ServerPath = Path.GetDirectoryName(selectedFiles[0]);
                if (Common.Instance.CheckOrgFolderProhibition(ServerPath, LanguageResource.Prohibition_folder))
                {
                    return;
                }

                if (SelectedItemPaths != null)
                {
                    foreach (string file in SelectedItemPaths)
                    {
                        // Each file is locked with its own client type, so a mixed selection
                        // reaches the matching agent file by file.
                        GrpClientNetWrapper.Lock((int)Common.Instance.GetClientType(file), file);
                    }
                }
                // Runs once after all lock requests so Explorer redraws the new lock state.
                Common.Instance.RefreshExplorer();
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }

        }

        /// <summary>
        /// 파일 잠금 해제
        /// </summary>
        /// <param name="SelectedItemPaths"></param>
        public void File_UnLock(IEnumerable<string> SelectedItemPaths)
        {
            try
            {
                List<string> selectedFiles = new List<string>(SelectedItemPaths);
                // Unlocking checks the license but, unlike locking, not the organization folder
                // prohibition.
                if (!ValidLicenseKey(selectedFiles[0]))
                {
                    return;
                }

                if (SelectedItemPaths != null)
                {
                    foreach (string file in SelectedItemPaths)
                    {
                        GrpClientNetWrapper.Unlock((int)Common.Instance.GetClientType(file), file, true);
                    }
                }
                Common.Instance.RefreshExplorer();
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
        }


        /// <summary>
        /// 파일 열기
        /// </summary>
        /// <param name="SelectedItemPaths"></param>
        public void File_Open(IEnumerable<string> SelectedItemPaths)
        {
            // The license and prohibition checks below sit outside the try block, so exceptions
            // raised by them are not caught in this method.
            if (SelectedItemPaths == null)
            {
                return;   
            }

            List<string> selectedFiles = new List<string>(SelectedItemPaths);
            if (!ValidLicenseKey(selectedFiles[0]))
            {
                return;
            }

            string ServerPath = Path.GetDirectoryName(selectedFiles[0]);
            if (Common.Instance.CheckOrgFolderProhibition(ServerPath, LanguageResource.Prohibition_folder))
            {
                return;
            }

            try
            {
                // For Box and BoxS paths a revision is stored before the file is opened;
                // CreateRevision's result message is discarded and never stops the open.
                if (Common.Instance.GetClientType(selectedFiles[0]) == Common.MountAgentType.Box || Common.Instance.GetClientType(selectedFiles[0]) == Common.MountAgentType.BoxS)
                {
                    CreateRevision(selectedFiles[0], string.Empty);
                }
                // OpenWithLock returns JSON that maps onto FileInfoModel; only a true bResult
                // leads to launching the file.
                string jsonStr = GrpClientNetWrapper.OpenWithLock((int)Common.Instance.GetClientType(selectedFiles[0]), selectedFiles[0]);
                FileInfoModel infoData = JsonConvert.DeserializeObject<FileInfoModel>(JObject.Parse(jsonStr).ToString());
                if (infoData.bResult )
                {
                    // Waits half a second between the lock request and starting the file's
                    // associated application.
                    Thread.Sleep(500);
					// Starting a document path goes through the shell and its associated program;
					// when no association exists this throws the exception handled below.
					Process.Start(selectedFiles[0]);
                }

                Common.Instance.RefreshExplorer();
            }
            catch (Exception e)
            {
                // For this HResult the Windows "Open with" dialog is shown for the file through
                // rundll32 and shell32's OpenAs_RunDLL; any other exception is only logged, and in
                // both cases RefreshExplorer is skipped.
                if (e.HResult == -2147467259) // 프로그램을 연결 할 수 없습니다.
                {
                    Process.Start("RUNDLL32.EXE", string.Format("shell32.dll,OpenAs_RunDLL {0}", selectedFiles[0]));
                }
                else
                {
                    Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                }
            }
        }

        /// <summary>
        /// FBE(Drive) 파일 열기
        /// </summary>
        /// <param name="SelectedItemPaths"></param>
        public void FileOpen_BoxS(IEnumerable<string> SelectedItemPaths)
        {
            // Unlike File_Open, performs no license or prohibition check and requests no lock.
            if (SelectedItemPaths == null)
            {
                return;
            }
            List<string> selectedFiles = new List<string>(SelectedItemPaths);

            try
            {
                // 즉시 접근 허용 설정
                setInstanceAccessMode(selectedFiles[0]);

                // Runs whether or not setting instant access succeeded, and opens the file through
                // the shell "open" verb with its associated program; Start's bool result is only
                // logged.
                bool ret = new Process()
                {
                    StartInfo =
                    {
                        Verb = "open",
                        FileName = selectedFiles[0]
                    }
                }.Start();
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"FileOpen_BoxS(InstantAccess) - Start-Result : {ret} / filePath : {selectedFiles[0]}");

            } 
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
        }

        /// <summary>
        /// 파일이 열려있는지 시스템 체크
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool isAccessFile(string file, out bool isAccessFile)
        {
            // Defaults to false so every early exit leaves the out value false.
            isAccessFile = false;
            string isAccessFileReturn = GrpClientNetWrapper.IsAccessFile((int)Common.Instance.GetClientType(file), file);
            // A blank reply counts as a failed query; a reply that is not JSON throws from
            // JObject.Parse, which sits outside the try block.
            if (string.IsNullOrWhiteSpace(isAccessFileReturn))
            {
                return false;
            }
            dynamic jsonObject = JObject.Parse(isAccessFileReturn);
            bool result = false;
            try
            {
                // result tells whether the query succeeded; access_file is read only in that case,
                // so a failed query never reports the file as accessed.
                result = jsonObject["result"];
                if (result)
                {
                    isAccessFile = jsonObject["access_file"];
                }
            }
            catch (Exception er)
            {
                // A missing or non-boolean field is treated the same as a failed query.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Follows the isAccessFile pattern: the return value tells whether the wrapper's reply was
        /// usable, while success carries its processed field.
        /// </summary>
        public bool setAccessFile(string file, out bool success)
        {
            success = false;
            string setAccessFileReturn = GrpClientNetWrapper.SetAccessFile((int)Common.Instance.GetClientType(file), file);
            if (string.IsNullOrWhiteSpace(setAccessFileReturn))
            {
                return false;
            }
            dynamic jsonObject = JObject.Parse(setAccessFileReturn);
            bool result = false;
            try
            {
                result = jsonObject["result"];
                if (result)
                {
                    success = jsonObject["processed"];
                }
            }
            catch (Exception er)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns the wrapper's bool directly, with no parsing and no exception handling.
        /// </summary>
        public bool resetAccessFile(string file)
        {
            bool success = GrpClientNetWrapper.ResetAccessFile((int)Common.Instance.GetClientType(file), file);
            return success;
        }

        /// <summary>
        /// Requests instant access for the file with an empty process name and forceProcess false;
        /// FileOpen_BoxS calls this right before opening the file.
        /// </summary>
        public bool setInstanceAccessMode(string file)
        {
            string processName = string.Empty;
            bool forceProcess = false;

            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"@FileOpen_BoxS -> SetInstantAccessFile(Before) - processName={processName}, filePath={file}");

            bool setResult = GrpClientNetWrapper.SetInstantAccessFile((int)Common.Instance.GetClientType(file), file, processName, forceProcess);
            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"@FileOpen_BoxS -> SetInstantAccessFile(After), IsSet : {setResult} - processName={processName}, filePath={file}");

            return setResult;
        }

        /// <summary>
        /// Clears instant access for the file; the wrapper call receives an empty process name.
        /// </summary>
        public void resetInstantAccessFile(string file)
        {
            string processName = string.Empty;
            if (string.IsNullOrEmpty(processName))
            {
                processName = Process.GetCurrentProcess().MainModule.ModuleName;
            }
            processName = string.Empty;

            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"@FileOpen_BoxS -> SetInstantAccessFile(Before) - processName={processName}, filePath={file}");

            bool responseResult = GrpClientNetWrapper.ResetInstantAccessFile((int)Common.Instance.GetClientType(file), file, processName);
            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, $"@FileOpen_BoxS -> SetInstantAccessFile(After), IsSet : {responseResult} - processName={processName}, filePath={file}");
        }

        /// <summary>
        /// 파일 잠금 여부
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public FileInfoModel IsLocked(string path)
        {
            // A default model is returned when the wrapper reply cannot be parsed or mapped.
            FileInfoModel locked = new FileInfoModel();

            try
            {
                // The reply is parsed first and then re-serialized for mapping, so invalid JSON
                // fails in JObject.Parse and ends in the catch.
                dynamic jsonObject = JObject.Parse(GrpClientNetWrapper.IsLocked((int)Common.Instance.GetClientType(path), path));
                locked = JsonConvert.DeserializeObject<FileInfoModel>(jsonObject.ToString());
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
            return locked;
        }

        /// <summary>
        /// 파일 태그 정보
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public TagInfoModel GetTagUserInfo(string path)
        {
            // Returned as it is when the reply is empty or parsing fails.
            TagInfoModel model = new TagInfoModel();

            try
            {
                string GetTagUserInfo = GrpClientNetWrapper.GetTagUserInfo((int)Common.Instance.GetClientType(path), path);
                // The raw reply is logged before parsing, which shows what the wrapper sent even
                // when mapping fails.
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, String.Format("TagInfo : ret={0}", GetTagUserInfo));
                if(!string.IsNullOrEmpty(GetTagUserInfo))
                {
                    dynamic jsonObject = JObject.Parse(GetTagUserInfo);
                    model = JsonConvert.DeserializeObject<TagInfoModel>(jsonObject.ToString());
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }

            return model;
        }

        /// <summary>
        /// 태그정보 셋
        /// </summary>
        /// <param name="path"></param>
        /// <param name="tags"></param>
        /// <returns></returns>
        public bool SetTagUserInfo(string path, string tags)
        {
            try
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, String.Format("SetTagUserInfo : path={0}, tags={1}", path, tags));
                // Tags go through as a single string in whatever format the caller built; nothing
                // here splits or checks them.
                bool SetTagUserInfo = GrpClientNetWrapper.SetTagUserInfo((int)Common.Instance.GetClientType(path), path, tags);
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, String.Format("SetTagUserInfo : ret={0}", SetTagUserInfo));
                // Only an explicit false from the wrapper produces a false return.
                if (!SetTagUserInfo)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }

            return true;
        }

        /// <summary>
        /// 공동 작업 정보
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public CoauthorFileModel IsCoauthorFile(string path)
        {
            // Returned as it is when the reply is empty or parsing fails.
            CoauthorFileModel model = new CoauthorFileModel();

            try
            {
                string IsCoauthorFile = GrpClientNetWrapper.IsCoauthorFile((int)Common.Instance.GetClientType(path), path);
                if(!string.IsNullOrEmpty(IsCoauthorFile))
                {
                    dynamic jsonObject = JObject.Parse(IsCoauthorFile);
                    model = JsonConvert.DeserializeObject<CoauthorFileModel>(jsonObject.ToString());
                }

            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }

            return model;
        }

        #endregion

        #region 공동작업
        /// <summary>
        /// 공동작업 등록
        /// </summary>
        /// <param name="path"></param>
        public void File_Coauthor(string path)
        {
            try
            {
                // Checks run in the same order as in File_Lock: license first, then the
                // prohibition rule on the parent folder.
                if (!ValidLicenseKey(path))
                {
                    return;
                }

                string ServerPath = Path.GetDirectoryName(path);
                if (Common.Instance.CheckOrgFolderProhibition(ServerPath, LanguageResource.Prohibition_folder))
                {
                    return;
                }
                GrpClientNetWrapper.SetCoauthorFile((int)Common.Instance.GetClientType(path), path);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
            // Outside the try, so Explorer is refreshed after a successful call or a caught
            // exception, but not after the early returns above.
            Common.Instance.RefreshExplorer();
        }

        /// <summary>
        /// 공동작업 해제
        /// </summary>
        /// <param name="path"></param>
        public void File_ReleaseCoauthor(string path)
        {
            try
            {
                if(!ValidLicenseKey(path))
                {
                    return;
                }
                // Releasing checks the license only, with no prohibition check, the same as
                // unlocking.
                GrpClientNetWrapper.ReleaseCoauthorFile((int)Common.Instance.GetClientType(path), path);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
            Common.Instance.RefreshExplorer();
        }
        #endregion

        #region Revision

        /// <summary>
        /// Turns the wrapper's int into a localized message: any positive value gives
        /// Revision_Success, any negative value Revision_Same and 0 Revision_Fail. Example: 3 gives
        /// Revision_Success, -1 gives Revision_Same, 0 gives Revision_Fail.
        /// </summary>
        public string CreateRevision(string filePath, string Comment)
        {
            // A failed license check returns the failure message without asking the wrapper for a
            // revision.
            if (!ValidLicenseKey(filePath))
            {
                return LanguageResource.Revision_Fail;
            }

            try
            {
                //Revision 변경
                int ret = GrpClientNetWrapper.CreateRevision((int)Common.Instance.GetClientType(filePath), filePath, Comment);


                if (0 < ret)
                {
                    return LanguageResource.Revision_Success;
                }
                else if(ret < 0)
                {
                    return  LanguageResource.Revision_Same;
                }

                return LanguageResource.Revision_Fail;
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return LanguageResource.Revision_Fail;
            }
        }
        
        /// <summary>
        /// Returns -1 on exception, so an error differs from a real count of 0.
        /// </summary>
        public int GetRevisionCount(string filePath)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionCount((int)Common.Instance.GetClientType(filePath), filePath);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return -1;
            }
        }

        /// <summary>
        /// The revision getters below share one pattern: Seq selects the revision, the path selects
        /// the client type, and an exception is logged and mapped to an empty string, -1 or false.
        /// </summary>
        public string GetRevisionCreateTime(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionCreateTime((int)Common.Instance.GetClientType(filePath), filePath, Seq);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns -1 when the wrapper throws.
        /// </summary>
        public long GetRevisionSize(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionSize((int)Common.Instance.GetClientType(filePath), filePath, Seq);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return -1;
            }
        }

        public string GetRevisionUserId(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionUserId((int)Common.Instance.GetClientType(filePath), filePath, Seq).ToString();
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }

        public string GetRevisionUserName(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionUserName((int)Common.Instance.GetClientType(filePath), filePath, Seq).ToString();
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }

        public string GetRevisionComment(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionComment((int)Common.Instance.GetClientType(filePath), filePath, Seq).ToString();
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false both when the wrapper reports failure and when it throws.
        /// </summary>
        public bool SetRevisionComment(string filePath, int Seq, string Comment)
        {
            try
            {
                return GrpClientNetWrapper.SetRevisionComment((int)Common.Instance.GetClientType(filePath), filePath, Seq, Comment);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return false;
            }
        }


        /// <summary>
        /// Marked unsafe because the wrapper takes a pointer: it gets the address of the local id,
        /// writes the review id there, and the value is copied to reviewid after the call returns.
        /// </summary>
        public unsafe string getRevision(string filePath, int Seq, out long reviewid)
        {
            // Set first so the out value is 0 when an exception occurs.
            reviewid = 0;

            try
            {
                string revPath = string.Empty;
                long id = 0;
                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, string.Format("#1 FileOpen getRevision. ClientType=[{0}], reviewid=[{1}], SelectPath=[{2}]", Common.Instance.GetClientType(filePath).ToString(), Seq, filePath));
                revPath = GrpClientNetWrapper.GetRevision((int)Common.Instance.GetClientType(filePath), filePath, Seq, &id);
                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, string.Format("#2 FileOpen getRevision. reviewid=[{0}], path=[{1}]", id, revPath));
                reviewid = id;
                return revPath;
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Registers a review by the id that getRevision handed out; returns the wrapper's string,
        /// or an empty string on exception.
        /// </summary>
        public string registerReview(string filePath, long reviewid)
        {
            try
            {
                return GrpClientNetWrapper.RegisterReview((int)Common.Instance.GetClientType(filePath), filePath, reviewid);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Counterpart of registerReview, taking the same review id; returns an empty string on
        /// exception.
        /// </summary>
        public string releaseReview(string filePath, long reviewid)
        {
            try
            {
                return GrpClientNetWrapper.ReleaseReview((int)Common.Instance.GetClientType(filePath), filePath, reviewid);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false both on a wrapper failure and on an exception.
        /// </summary>
        public bool BacktoRevision(string filePath, int Seq)
        {
            try
            {

                return GrpClientNetWrapper.BackToRevision((int)Common.Instance.GetClientType(filePath), filePath, Seq);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return false;
            }
        }

        public string GetFirstFileHistory(string FilePath)
        {
            try
            {
                return GrpClientNetWrapper.GetFirstFileHistory((int)Common.Instance.GetClientType(FilePath), FilePath);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }
        /// <summary>
        /// filePath only selects the client type; no path is sent to the wrapper.
        /// </summary>
        public string GetNextFileHistory(string filePath)
        {
            try
            {
                return GrpClientNetWrapper.GetNextFileHistory((int)Common.Instance.GetClientType(filePath));
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return string.Empty;
            }
        }
        #endregion

        #region OpenCloudFile

        /// <summary>
        /// General Request
        /// </summary>
        /// <param name="Letter"></param>
        /// <param name="DestLetter"></param>
        /// <param name="Command"></param>
        /// <param name="ID"></param>
        /// <param name="Params"></param>
        /// <returns></returns>
        public bool GeneralRequest(string Letter, string DestLetter, string Command, Guid ID, string Params, GeneralRequestFlag flag)
        {
            try
            {
                // When DestLetter is null the source Letter decides the client type; the wrapper
                // still receives DestLetter unchanged, null included.
                string lPathAlbet = DestLetter;
                if (DestLetter == null)
                {
                    lPathAlbet = Letter;
                }

                int driveType = (int)Common.Instance.GetClientType(lPathAlbet);
                StringBuilder strLog = new StringBuilder();
                strLog.AppendLine(" ");
                strLog.AppendLine("---------- GeneralRequest ----------");
                strLog.AppendLine(string.Format("Drive : : {0} => (Unmount = 0, Box = 1)", driveType.ToString()));
                strLog.AppendLine(string.Format("Letter : {0}", Letter));
                strLog.AppendLine(string.Format("DestLetter {0}", DestLetter));
                strLog.AppendLine(string.Format("Command : {0}", Command));
                strLog.AppendLine(string.Format("guid : {0}", ID.ToString()));
                // Params.ToString() throws on null, which the catch turns into a false return
                // before the wrapper is ever called.
                strLog.AppendLine(string.Format("Params : {0}", Params.ToString()));
                strLog.AppendLine(string.Format("flag : {0}", flag.ToString()));
                strLog.AppendLine("---------- End ----------");

                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, strLog.ToString());

                // The Guid is passed as its string form and the flag as its int value.
                return GrpClientNetWrapper.GeneralRequest(driveType, Letter, DestLetter, Command, ID.ToString(), Params, (int)flag);
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return false;
            }
        }
        #endregion

        #region TakeOut
        /// <summary>
        /// 문서 반출 등록
        /// </summary>
        /// <param name="SelectedItemPaths"></param>
        public void RequestTakeOut(IEnumerable<string> SelectedItemPaths)
        {
            // takeOut collects the files, while command carries the folder count and status; each
            // is serialized into its own JSON string.
            TaskOutFileList takeOut = new TaskOutFileList();
            CommandSet command = new CommandSet();

            bool ret = false;
            string jsonFiles = string.Empty;
            string jsonCommand = string.Empty;

            try
            {
                List<string> selectedFiles = new List<string>(SelectedItemPaths);
                // Each path that exists as a file goes into the file list; every other path,
                // whether a folder or a path that no longer exists, only increments dir_count.
                // Example: two folders and one file give one entry in files and a dir_count of 2.
                selectedFiles.ForEach(file => {
                    if (File.Exists(file))
                    {
                        takeOut.files.Add(new TaskOutFile() { path = file.Clone() as string });
                    }
                    else
                    {
                        command.dir_count += 1;
                    }
                });

                // With no files the request is still sent, marked with EXPORT_STATUS_NO_FILE
                // (10003).
                if(takeOut.files.Count <= 0)
                {
                    command.export_status_code = (int)EXPORT_STATUS.EXPORT_STATUS_NO_FILE;
                }
                jsonFiles = JsonConvert.SerializeObject(takeOut);
                jsonCommand = JsonConvert.SerializeObject(command);

                // The client type comes from the first real file if there is one, otherwise from
                // the first selected path.
                string clientPath = takeOut.files.Count > 0 ? takeOut.files[0].path : selectedFiles[0];
                // ret is only logged; the method returns nothing, so callers cannot tell whether
                // the request succeeded.
                ret = GrpClientNetWrapper.requestTakeoutDocuments((int)Common.Instance.GetClientType(clientPath), jsonFiles, jsonCommand);
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("requestTakeoutDocuments is {0}", ret ? "successed" : "failed"));
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("jsonFiles={0}", jsonFiles));
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("jsonCommand={0}", jsonCommand));
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }
        }

        #endregion
    }
}
