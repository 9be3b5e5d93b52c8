/*
 * Wraps GrpClientNetWrapper calls for shell-extension file commands: locking, unlocking and
 * opening selected files, checking and setting access rights, co-authoring flags, revision
 * history, reviews, general drive requests and take-out requests. Nearly every call first maps the
 * path to a mount client type through Common.Instance.GetClientType and passes it to the wrapper
 * as an int. Several wrapper replies are JSON text, which is parsed with JObject and either read
 * field by field or deserialized into Model types. Shared state lives only in the Common.Instance
 * singleton: its log, its ValidProductKey flag, message boxes and the explorer refresh. Most
 * methods catch and log exceptions and return a fallback such as false, -1 or an empty string.
 */
using FBTExt.ViewModel;
using GrpClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace FBTExt.Ctrl
{

    /// <summary>
    /// Holds no fields, so one instance can serve every command. Calls may come in any order.
    /// getRevision hands back a review id through its out parameter, and that id is a long of the
    /// same type that registerReview and releaseReview accept.
    /// </summary>
    public class GrpClientNetController
    {
        /// <summary>
        /// Locks each selected path with that path's own client type. The license is checked only
        /// once, against the first path, and a failed check aborts the whole batch. A null
        /// selection throws in the List constructor and an empty one throws on List[0]; both land
        /// in the catch, are only logged, and skip the refresh.
        /// </summary>
        public void File_Lock(IEnumerable<string> SelectedItemPaths)
        {
            try
            {
                List<string> List = new List<string>(SelectedItemPaths);

                if (!Common.Instance.GrpCtrl.ValidLicenseKey(List[0]))
                {
                    return;
                }


                if (SelectedItemPaths != null)
                {
                    foreach (string path in SelectedItemPaths)
                    {
                        // If one Lock call throws, the paths before it stay locked, later ones are
                        // skipped, and the explorer refresh below does not run.
                        GrpClientNetWrapper.Lock((int)Common.Instance.GetClientType(path), path);
                    }
                }

                // Refreshes the shell view once after the whole batch rather than once per path.
                Common.Instance.RefreshExplorer();

            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }
        }


        /// <summary>
        /// Mirror of File_Lock that calls Unlock for each path with a third argument of true. The
        /// same license gate on the first path applies, and null, empty and failing input get the
        /// same catch-and-log handling.
        /// </summary>
        public void File_UnLock(IEnumerable<string> SelectedItemPaths)
        {
            try
            {

                List<string> List = new List<string>(SelectedItemPaths);

                if (!Common.Instance.GrpCtrl.ValidLicenseKey(List[0]))
                {
                    return;
                }

                if (SelectedItemPaths != null)
                {
                    foreach (string path in SelectedItemPaths)
                    {
                        GrpClientNetWrapper.Unlock((int)Common.Instance.GetClientType(path), path, true);
                    }
                }

                Common.Instance.RefreshExplorer();

            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// Opens only the first selected path, even when several are selected. The order is:
        /// license check, a revision for Box and BoxS drives, a lock-on-open request, a shell
        /// launch if the lock reply reports success, and finally an explorer refresh.
        /// </summary>
        public void File_Open(IEnumerable<string> SelectedItemPaths)
        {
            if (SelectedItemPaths == null)
                return;

            // Built before the try so the catch block can still reach List[0] when it starts the
            // Open With dialog.
            List<string> List = new List<string>(SelectedItemPaths);

            try
            {

                if (!Common.Instance.GrpCtrl.ValidLicenseKey(List[0]))
                {
                    return;
                }

                // The revision is created before OpenWithLock. Its returned status text is
                // discarded, so a failed revision does not block the open.
                if (Common.Instance.GetClientType(List[0]) == Common.MountAgentType.Box || Common.Instance.GetClientType(List[0]) == Common.MountAgentType.BoxS) // SharePoint는 Revision 관리 안함
                    this.CreateRevision(List[0], string.Empty);

                // OpenWithLock returns JSON text, which is parsed to a JObject and re-serialized
                // before being deserialized into FileInfoModel. Malformed JSON therefore throws
                // here and ends in the catch.
                var check_lock = JsonConvert.DeserializeObject<Model.FileInfoModel>(JObject.Parse(GrpClientNetWrapper.OpenWithLock((int)Common.Instance.GetClientType(List[0]), List[0])).ToString());
                // Only a true bResult leads to a launch, which comes after a fixed 500 ms wait.
                // When bResult is false the file is not started, but the explorer is still
                // refreshed.
                if (check_lock.bResult)
                {
                    System.Threading.Thread.Sleep(500);
                    Process.Start(List[0]);
                }

                Common.Instance.RefreshExplorer();
            }
            catch (Exception ex)
            {
                // One specific HResult is handled by showing the Windows Open With dialog for the
                // first path through rundll32; any other exception is only logged.
                if (ex.HResult == -2147467259) // 앱을 선택하지 않은 경우
                {
                    Process.Start("RUNDLL32.EXE", string.Format("shell32.dll,OpenAs_RunDLL {0}", List[0]));
                }
                else
                {
                    Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
                }
            }
        }


        /// <summary>
        /// Asks the wrapper for the license status of the drive holding filePath and returns its
        /// ValidProductKey flag. The flag is also stored in Common.Instance.ValidProductKey until
        /// the next call overwrites it. The reply is JSON with ValidProductKey and LicenseStatus
        /// fields. For an invalid key, one message box is shown: INVALID and ABUSE each get their
        /// own text, and any other status gets the generic register error. Any exception, including
        /// a non-JSON reply, is logged and yields false.
        /// </summary>
        public bool ValidLicenseKey(string filePath)
        {
            bool RetValue = false;

            try
            {
                string licenseStatus = "";
                licenseStatus = GrpClientNetWrapper.GetValidLicenseKeyStatus((int)Common.Instance.GetClientType(filePath), filePath);

                dynamic json = JObject.Parse(licenseStatus);
                if (json != null)
                {
                    // The dynamic value is converted to bool at run time. A missing or non-boolean
                    // field throws here and leaves RetValue false.
                    Common.Instance.ValidProductKey = json.ValidProductKey;
                    RetValue = Common.Instance.ValidProductKey;
                    // licenseStatus is reused to hold the status text so the log line below
                    // records it.
                    licenseStatus = json.LicenseStatus;

                    if (!RetValue)
                    {
                        if (licenseStatus == "INVALID")  
                            Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.InvalidProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                        else
                        {
                            if (licenseStatus == "ABUSE")
                                Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.AbuseProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                            else
                                Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.ProductkeyRegisterError, MessageViewModel.ButtonType.TYPE_OK);
                        }
                }

                    // Logged for valid and invalid keys alike. GetClientType is evaluated again
                    // only for the log text.
                    Common.Instance.Log.LogWrite(LogHelper.LogType.Info, string.Format("GetValidLicenseKeyStatus = {0}, licenseStatus = {1}, filePath = {2}, ClientType = {3}", RetValue, licenseStatus, filePath, (int)Common.Instance.GetClientType(filePath)));
                }

                
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return RetValue;
        }


        /// <summary>
        /// 복사된(인증 완료된 사용자) 파일 열기
        /// </summary>
        /// <param name="SelectedItemPaths"></param>
        public void FileOpen_BoxS(IEnumerable<string> SelectedItemPaths)
        {
            // Only the first selected path is used. Instant access is set first, but its boolean
            // result is ignored, so the file is launched with the shell open verb even when that
            // step fails. The Start result is only logged. Unlike File_Open, there is no license
            // check, lock or revision step.
            if (SelectedItemPaths == null)
                return;
            List<string> List = new List<string>(SelectedItemPaths);

            try
            {
                this.setInstanceAccessMode(List[0]);
                Process process = new Process()
                {
                    StartInfo = { Verb = "open", FileName = List[0] }
                };
                bool _result = process.Start();
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("FileOpen_BoxS(InstantAccess) - Start-Result : {0} / filePath : {1}", _result, List[0]));
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }
        }


        /// <summary>
        /// 파일 접근 권한 체크
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool isAccessFile(string file, out bool isAccessFile)
        {
            // The return value says whether the query could be read; the access answer comes back
            // through isAccessFile, which stays false whenever the return value is false. An empty
            // or whitespace reply returns false without parsing.
            isAccessFile = false;
            string result = GrpClientNetWrapper.IsAccessFile((int)Common.Instance.GetClientType(file), file);

            if (string.IsNullOrWhiteSpace(result))
                return false;

            // Parsing runs outside the try, so a reply that is not a JSON object throws out to the
            // caller.
            dynamic data = JObject.Parse(result);

            bool isSuccess = false;
            try
            {
                // When result is false, the method returns false with isAccessFile false. A
                // missing or non-boolean result or access_file field throws and is caught, which
                // also gives false.
                if ((bool)data["result"])
                {
                    isAccessFile = (bool)data["access_file"];
                    isSuccess = true;
                }
            }
            catch (Exception)
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// 파일 접근 권한 설정
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool setAccessFile(string file, out bool success)
        {
            // Same pattern as isAccessFile: the return value is true only when the reply has
            // result true, and success carries its processed field. Empty replies return false, a
            // non-JSON reply throws out of JObject.Parse, and missing fields are caught and give
            // false.
            success = false;
            string result = GrpClientNetWrapper.SetAccessFile((int)Common.Instance.GetClientType(file), file);

            if (string.IsNullOrWhiteSpace(result))
                return false;

            dynamic data = JObject.Parse(result);

            bool isSuccess = false;
            try
            {
                if ((bool)data["result"])
                {
                    success = (bool)data["processed"];
                    isSuccess = true;
                }
            }
            catch (Exception)
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// 파일 접근 권한 제거
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool resetAccessFile(string file)
        {
            // Passes the wrapper's boolean straight through with no try, so exceptions reach the
            // caller.
            return GrpClientNetWrapper.ResetAccessFile((int)Common.Instance.GetClientType(file), file);
        }

        /// <summary>
        /// 파일 접근 권한 설정(SharePoint Only)
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool setInstanceAccessMode(string file)
        {
            // Calls SetInstantAccessFile with an empty process name and showMessage false, logging
            // before and after. Exceptions are not caught here; FileOpen_BoxS catches them around
            // its call.
            string processName = string.Empty;

            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("@FileOpen_BoxS -> SetInstantAccessFile(Before) - processName={0}, filePath={1}", processName, file));

            bool showMessage = false;
            bool bRet = GrpClientNetWrapper.SetInstantAccessFile((int)Common.Instance.GetClientType(file), file, processName, showMessage);
            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("@FileOpen_BoxS -> SetInstantAccessFile(After), IsSet : {0} - processName={1}, filePath={2}", bRet, processName, file));

            return bRet;
        }

        /// <summary>
        /// 파일 접근 권한 제거(SharePoint Only)
        /// </summary>
        /// <param name="file"></param>
        public void resetInstantAccessFile(string file)
        {
            string processName = string.Empty;
            if (string.IsNullOrEmpty(processName))
            {
                processName = System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
            }
            // The wrapper receives an empty process name, matching what setInstanceAccessMode
            // sends.
            processName = string.Empty;

            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("@FileOpen_BoxS -> SetInstantAccessFile(Before) - processName={0}, filePath={1}", processName, file));
            // The boolean result is only logged, and exceptions propagate to the caller.
            bool bRet =  GrpClientNetWrapper.ResetInstantAccessFile((int)Common.Instance.GetClientType(file), file, processName);
            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("@FileOpen_BoxS -> SetInstantAccessFile(After), IsSet : {0} - processName={1}, filePath={2}", bRet, processName, file));
        }

        /// <summary>
        /// The client type here is the fixed value 2 rather than one derived from the path. On any
        /// failure, including malformed JSON, a default FileInfoModel from its parameterless
        /// constructor is returned instead of null.
        /// </summary>
        public Model.FileInfoModel IsLocked(string path)
        {
            Model.FileInfoModel packet = new Model.FileInfoModel();
            try
            {
                var result = GrpClientNetWrapper.IsLocked(2, path);
                var data = JObject.Parse(result);

                packet = JsonConvert.DeserializeObject<Model.FileInfoModel>(data.ToString());
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return packet;
        }

        /// <summary>
        /// An empty or null reply, or any exception, returns the default CoauthorFileModel rather
        /// than null, so the result is never null.
        /// </summary>
        public Model.CoauthorFileModel IsCoauthorFile(string path)
        {
            Model.CoauthorFileModel packet = new Model.CoauthorFileModel();

            try
            {
                var result = GrpClientNetWrapper.IsCoauthorFile((int)Common.Instance.GetClientType(path), path);

                if (!string.IsNullOrEmpty(result))
                {
                    var data = JObject.Parse(result);
                    packet = JsonConvert.DeserializeObject<Model.CoauthorFileModel>(data.ToString());
                }
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return packet;
        }

        /// <summary>
        /// The explorer refresh sits after the try/catch, so it runs even when SetCoauthorFile
        /// throws.
        /// </summary>
        public void File_Coauthor(string Path)
        {
            try
            {
                GrpClientNetWrapper.SetCoauthorFile((int)Common.Instance.GetClientType(Path), Path);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            Common.Instance.RefreshExplorer();
        }

        /// <summary>
        /// Same as File_Coauthor but for releasing; the refresh likewise runs even on failure.
        /// </summary>
        public void File_ReleaseCoauthor(string Path)
        {
            try
            {
                GrpClientNetWrapper.ReleaseCoauthorFile((int)Common.Instance.GetClientType(Path), Path);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            Common.Instance.RefreshExplorer();
        }

        /// <summary>
        /// Maps the wrapper's integer to localized text by its sign. For example, a result of 1
        /// gives Revision_Success, -1 gives Revision_Same, and 0 or an exception gives
        /// Revision_Fail.
        /// </summary>
        public string CreateRevision(string filePath, string Comment)
        {
            try
            {
                int res = GrpClientNetWrapper.CreateRevision((int)Common.Instance.GetClientType(filePath), filePath, Comment);

                if (0 < res)
                {
                    return LanguageResource.Revision_Success;
                }
                else if (res < 0)
                {
                    return LanguageResource.Revision_Same;
                }

                return LanguageResource.Revision_Fail;
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
                return LanguageResource.Revision_Fail;
            }
        }

        /// <summary>
        /// Returns the wrapper's count, or -1 when the call throws.
        /// </summary>
        public int GetRevisionCount(string filePath)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionCount((int)Common.Instance.GetClientType(filePath), filePath);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Like the other revision accessors below, this one takes a revision sequence number Seq
        /// with the path. On an exception it returns string.Empty, -1 or false, depending on the
        /// return type.
        /// </summary>
        public string GetRevisionCreateTime(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionCreateTime((int)Common.Instance.GetClientType(filePath), filePath, Seq);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }

        public long GetRevisionSize(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionSize((int)Common.Instance.GetClientType(filePath), filePath, Seq);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return -1;
        }

        public string GetRevisionUserId(string filePath, int Seq)
        {
            try
            {
                // ToString is applied to the wrapper result inside the try, so any exception is
                // logged and string.Empty is returned.
                return GrpClientNetWrapper.GetRevisionUserId((int)Common.Instance.GetClientType(filePath), filePath, Seq).ToString();
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }

        public string GetRevisionUserName(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionUserName((int)Common.Instance.GetClientType(filePath), filePath, Seq).ToString();
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }


        public string GetRevisionComment(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.GetRevisionComment((int)Common.Instance.GetClientType(filePath), filePath, Seq).ToString();
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }


        /// <summary>
        /// Returns the wrapper's boolean, or false when the call throws.
        /// </summary>
        public bool SetRevisionComment(string filePath, int Seq, string Comment)
        {
            try
            {
                return GrpClientNetWrapper.SetRevisionComment((int)Common.Instance.GetClientType(filePath), filePath, Seq, Comment);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Marked unsafe because the wrapper receives a pointer to a local id, which it fills in
        /// while returning the revision path as a string. reviewid is zeroed first, so it is 0
        /// whenever the method returns string.Empty after an exception.
        /// </summary>
        public unsafe string  getRevision(string filePath, int Seq, out long reviewid)
        {
            reviewid = 0;

            try
            {
                string path = string.Empty;
                long id = 0;

                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, string.Format("#1 FileOpen getRevision. ClientType=[{0}], reviewid=[{1}], SelectPath=[{2}]", Common.Instance.GetClientType(filePath).ToString(), Seq, filePath));
                // id is a stack local, so taking its address needs no fixed statement. Its value
                // is copied into the out parameter only after the call returns.
                path =  GrpClientNetWrapper.GetRevision((int)Common.Instance.GetClientType(filePath), filePath, Seq, &id);
                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, string.Format("#2 FileOpen getRevision. reviewid=[{0}], path=[{1}]", id, path));
                
                reviewid = id;
                return path;
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Sends the review id for the path and returns the wrapper's string reply, or string.Empty
        /// on an exception.
        /// </summary>
        public string registerReview(string filePath,  long reviewid)
        {
            try
            {
                return GrpClientNetWrapper.RegisterReview((int)Common.Instance.GetClientType(filePath), filePath, reviewid);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Counterpart of registerReview, with the same arguments and error handling.
        /// </summary>
        public string releaseReview(string filePath, long reviewid)
        {
            try
            {
                return GrpClientNetWrapper.ReleaseReview((int)Common.Instance.GetClientType(filePath), filePath, reviewid);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the wrapper's boolean, or false when the call throws.
        /// </summary>
        public bool BacktoRevision(string filePath, int Seq)
        {
            try
            {
                return GrpClientNetWrapper.BackToRevision((int)Common.Instance.GetClientType(filePath), filePath, Seq);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// Returns the wrapper's history text for the path, or string.Empty on an exception.
        /// </summary>
        public string GetFirstFileHistory(string FilePath)
        {
            try
            {
                return GrpClientNetWrapper.GetFirstFileHistory((int)Common.Instance.GetClientType(FilePath), FilePath);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }


        /// <summary>
        /// Only the client type derived from filePath reaches the wrapper; the path itself is not
        /// passed.
        /// </summary>
        public string GetNextFileHistory(string filePath)
        {
            try
            {
                return GrpClientNetWrapper.GetNextFileHistory((int)Common.Instance.GetClientType(filePath));
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Values go to the wrapper as ints in declaration order: ServerToServer 0, LocalToServer
        /// 1, ServerToLocal 2, None 3. Reordering the members changes what is sent.
        /// </summary>
        public enum GeneralRequestFlag
        {
            ServerToServer,                   //0
            LocalToServer,                  //1
            ServerToLocal,
            None,
        }

        /// <summary>
        /// Logs a multi-line dump of every argument at Debug level, then forwards them. A null
        /// Params throws in its ToString call inside the try; like any wrapper exception, that is
        /// logged and returns false.
        /// </summary>
        public bool GeneralRequest(string Letter, string DestLetter, string Command, Guid ID, string Params, GeneralRequestFlag flag)
        {
            try
            {
                // The client type comes from DestLetter when it is non-null and from Letter
                // otherwise, yet both letters are still sent. The @ prefix is a verbatim
                // identifier and has no effect.
                string szDrvLetter = @DestLetter == null ? Letter : DestLetter;
                var DriveType = (int)Common.Instance.GetClientType(szDrvLetter);

                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" ");
                sb.AppendLine("---------- GeneralRequest ----------");
                sb.AppendLine(string.Format("Drive : : {0} => (Unmount = 0, Box = 1)", DriveType.ToString()));
                sb.AppendLine(string.Format("Letter : {0}", Letter));
                sb.AppendLine(string.Format("DestLetter {0}", DestLetter));
                sb.AppendLine(string.Format("Command : {0}", Command));
                sb.AppendLine(string.Format("guid : {0}", ID.ToString()));
                sb.AppendLine(string.Format("Params : {0}", Params.ToString()));
                sb.AppendLine(string.Format("flag : {0}", flag.ToString()));
                sb.AppendLine("---------- End ----------");
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, sb.ToString());
                
                // The Guid is sent in its default string form, and flag as its underlying int.
                return GrpClientNetWrapper.GeneralRequest(DriveType, Letter, DestLetter, Command, ID.ToString(), Params, (int)flag);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            return false;
        }


        /// <summary>
        /// file, directory(option)취득 요청
        /// </summary>
        /// <param name="SelectedItemPaths">선택 리스트</param>
        public void RequestTakeOut(IEnumerable<string> SelectedItemPaths)
        {
            // Sorts the selection into existing files, which go into the take-out list, and
            // everything else, which is only counted in command.dir_count. Both objects are
            // serialized and sent in one wrapper call. For example, a.docx plus folder X gives one
            // file and dir_count 1. Only X gives no files, dir_count 1 and export_status_code
            // 10003, and the request is still sent.
            bool result = false;
            Model.CommandSet command = new Model.CommandSet();
            Model.TaskOutFileList takeOut = new Model.TaskOutFileList();
            string jsonFiles = string.Empty;
            string jsonCommand = string.Empty;

            try
            {
                // A null selection throws here. An empty selection throws later on List[0] when
                // the client type is picked. Both are only logged.
                List<string> List = new List<string>(SelectedItemPaths);

                List.ForEach(file =>
                {
                    // File.Exists is false for directories and for paths that no longer exist, so
                    // both kinds are counted in dir_count.
                    if(File.Exists(file))
                    {
                        takeOut.files.Add(new Model.TaskOutFile() { path = file.Clone() as string });
                    }
                    // 드라이브에서 폴더 선택할 수 있지만, 선택된 폴더 파일들은 개별 파일로 구성 되어 있으므로, takeOut 비즈니스 정책에 맞추어 개별 사용자가 폴더만 선택도 불가 하도록 함
                    else
                    {
                        ++command.dir_count;
                    }
                });

                // The request is not skipped when there are no files; the status code travels in
                // jsonCommand instead.
                if(takeOut.files.Count <= 0)
                {
                    command.export_status_code = 10003;
                }

                jsonFiles = JsonConvert.SerializeObject(takeOut);
                jsonCommand = JsonConvert.SerializeObject(command);

                // The drive client type is taken from the first file in the list, or from the first
                // selected item when the list is empty.
                result = GrpClientNetWrapper.requestTakeoutDocuments((int)Common.Instance.GetClientType(takeOut.files.Count > 0 ? takeOut.files[0].path : List[0]), jsonFiles, jsonCommand);
                
                // The result and both JSON payloads are only logged. The method returns nothing,
                // so callers cannot see whether the request succeeded.
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("requestTakeoutDocuments is {0}", result ? "successed" : "failed"));
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("jsonFiles={0}", jsonFiles));
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("jsonCommand={0}", jsonCommand));
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }
        }
    }
}
