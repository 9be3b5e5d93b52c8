/*
 * Runs a client update from start to finish. RunUpdate stops Explorer and builds a file list,
 * either from an XML list fetched from the update server or, after a reboot, from a registry
 * value. It downloads the files into an UPDATE folder under the base directory, applies them and
 * then hands over to End. The list lives in FilesInfo and each later step reads it, while
 * TotalProgress carries the status text and a percentage that moves from 0 to 100 as the steps
 * finish. Applying the files is a fixed series of passes over the list: kill processes, unregister
 * the shell extension, stop or remove services, copy files, start programs, start services,
 * register the shell extension again and delete files. Reboot-bound entries or failed copies set
 * the shared reboot flag, so End saves the pending entries, swaps scheduled tasks and restarts
 * Windows, and the next run with reUpdate set completes them.
 */
using FBUpdate.Controls;
using FBUpdate.Engine;
using InstallHelper.Model.SchTaskModel;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using static FBUpdate.Controls.RegstrCtrl;

namespace FBUpdate.Model
{
    /// <summary>
    /// Meant to be driven by one call to RunUpdate; the other public methods are its steps and
    /// expect FilesInfo to be filled before they run.
    /// </summary>
    public class UpdateModel : ModelBase
    {
        /// <summary>
        /// Entries are only ever added, by ReUpdateFileCkeck or UpdateFileCheck, and never cleared
        /// in this class, so the download, apply and End steps all see the same list.
        /// </summary>
        private ObservableCollection<UpdateFileModel> _FileInfo = new ObservableCollection<UpdateFileModel>();

        public ObservableCollection<UpdateFileModel> FilesInfo
        {
            get
            {
                return _FileInfo;
            }
            set
            {
                _FileInfo = value;

                OnPropertyChanged("TreeViewData");
            }
        }

        /// <summary>
        /// Both Log and progress are written from the UI context and from the thread-pool work
        /// started in RunUpdate; the progress values set across the class step through 0, 10, 20,
        /// 30, 40, 50, 60, 70, 80, 90 and 100.
        /// </summary>
        private ProgressBarModel _TotalProgress = new ProgressBarModel();

        public ProgressBarModel TotalProgress
        {
            get
            {
                return _TotalProgress;
            }
            set
            {
                _TotalProgress = value;

                OnPropertyChanged("TotalProgress");
            }
        }

        /// <summary>
        /// Kept as text for display; RunUpdate sets it from the list size, so three entries give
        /// "3".
        /// </summary>
        private string _UpdateFileCount = "0";

        public string UpdateFileCount
        {
            get { return _UpdateFileCount; }
            set
            {
                _UpdateFileCount = value;

                OnPropertyChanged("UpdateFileCount");
            }
        }

        /// <summary>
        /// Taken from the VER attribute of the file list; it stays empty in a reboot run and when
        /// the list request or parse fails before that attribute is read.
        /// </summary>
        public string UpdateVersion = "";
        public string ChangeURL { get; set; } = string.Empty;

        /// <summary>
        /// Only sets the first status text and a zero progress; nothing is fetched until RunUpdate
        /// is called.
        /// </summary>
        public UpdateModel()
        {
            TotalProgress.Log = Common.Instance.Props.GetString("StatusLog_Checkpolicy");
            TotalProgress.progress = 0;


        }
        /// <summary>
        /// Being async void, this returns to its caller at the first await, so the caller cannot
        /// wait for it; the run ends the application itself through End.
        /// </summary>
        public async void RunUpdate()
        {
            CyraVan.Debug("Smartupdate : FBUpdate.exe Version 3.6.0.0");

            TotalProgress.Log = Common.Instance.Props.GetString("StatusLog_CloseExplorer");
            // Explorer stays stopped while files are checked, downloaded and applied, and is
            // started again only after UpdateFileApply has finished.
            Common.ProcessCtrl.StarttoProcess("TASKKILL", "/F -im explorer.exe");
            TotalProgress.progress = 10;

            TotalProgress.Log = Common.Instance.Props.GetString("StatusLog_CheckUpdateFile");
            // In a run after a reboot the list comes from the registry and no download happens, so
            // applying depends on the files downloaded by the earlier run still being in the
            // UPDATE folder.
            if (Common.Instance.Props.reUpdate)
            {
                //리부팅 후 재업데이트
                ReUpdateFileCkeck();
                UpdateFileCount = FilesInfo.Count().ToString();
                TotalProgress.progress = 20;
            }
            else
            {
                UpdateFileCheck();
                UpdateFileCount = FilesInfo.Count().ToString();
                TotalProgress.progress = 20;

                TotalProgress.Log = Common.Instance.Props.GetString("StatusLog_Download");
                // The download runs on a thread-pool thread; the await brings the rest of the
                // method back to the captured context.
                await Task.Run(() => { UpdateFileDownload(); });
                TotalProgress.progress = 30;
            }
            TotalProgress.Log = Common.Instance.Props.GetString("StatusLog_Apply");
            await Task.Run(() => { UpdateFileApply(); });
            TotalProgress.progress = 80;

            //Start Explorer
            Common.ProcessCtrl.StarttoProcess(Path.Combine(Environment.GetEnvironmentVariable("windir"), "explorer.exe"), "", "", false);
            TotalProgress.progress = 90;

            //Complete (no list version after a reboot or a failed list request: the stored one stays)
            if (!string.IsNullOrEmpty(UpdateVersion))
            {
                CyraVan.Info(string.Format("업데이트 UpdateVersion : [{0}]", UpdateVersion.Substring(0, Math.Min(5, UpdateVersion.Length))));
                Common.RegCtrl.Reg_KeySetValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey_Box, "UpdateVersion", UpdateVersion.Substring(0, Math.Min(5, UpdateVersion.Length)));
            }

            // End decides between a reboot and a normal finish and shuts the application down in
            // both cases.
            End();
        }

        #region ReUpdateFileCkeck
        /// <summary>
        /// Rebuilds list entries from the "reupdate" value that End writes as FileName^Path^Etc
        /// items, each ended by '|'.
        /// </summary>
        public void ReUpdateFileCkeck()
        {
            string[] splitreUpdate = Common.RegCtrl.Reg_KeyReadValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey, "reupdate").Split('|');
            // Splitting "a.dll^bin^X|" on '|' gives "a.dll^bin^X" and an empty piece; the empty
            // trailing piece is skipped. A piece with fewer than two '^' separators makes the
            // indexing throw, and this method has no catch.
            foreach (string strFilelistInfo in splitreUpdate)
            {
                if (!string.IsNullOrEmpty(strFilelistInfo))
                {
                    string[] splitFilelistInfo = strFilelistInfo.Split('^');
                    UpdateFileModel filaInfos = new UpdateFileModel();
                    filaInfos.FileName = splitFilelistInfo[0];
                    filaInfos.Path = splitFilelistInfo[1];
                    filaInfos.Etc = splitFilelistInfo[2];
                    // Only name, path and Etc are restored; no FileNo, Md5 or version is set, and
                    // progress is shown as complete because the file was already downloaded.
                    filaInfos.Progress = 100;

                    FilesInfo.Add(filaInfos);
                }
            }
        }
        #endregion

        #region UpdateFileCheck
        /// <summary>
        /// Asks the server for the file list and keeps only the entries that need work on this
        /// machine.
        /// </summary>
        public void UpdateFileCheck()
        {
            CyraVan.Trace2("Enter");

            try
            {
                // Any exception below is caught at the end of the method, so a failed request or a
                // malformed list leaves FilesInfo holding only the entries added before the
                // failure.
                string results = string.Empty;
                string request_str = String.Format("product_nm=box");

                //ver Update
                string strVersion = Common.RegCtrl.Reg_KeyReadValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey_Box, "UpdateVersion");
                if (!string.IsNullOrEmpty(strVersion))
                {
                    CyraVan.Info(string.Format("현재 UpdateVersion : [{0}]", strVersion));
                    // With a stored version "1.2.3" the request body becomes
                    // "product_nm=box&ver=1.2.3"; without one, only the product name is sent.
                    request_str = string.Format("{0}&ver={1}", request_str, strVersion);
                }

                Common.HttpRequester.HttpRequestFunc(string.Format("{0}{1}{2}", Common.Instance.Props.HttpProtocol, Common.Instance.Props.ServerIP, Common.Instance.Props.UpdateFileListURL), request_str, out results);

                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the response are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.Load(new StringReader(results));

                // If the root element is not FILELIST this is null and the next line throws into
                // the catch, leaving UpdateVersion unchanged and the list empty.
                XmlNode filelists = doc.SelectSingleNode("/FILELIST");
                XmlAttribute attrver = filelists.Attributes["VER"];
                UpdateVersion = attrver != null ? attrver.Value : string.Empty;

                foreach (XmlNode updateNode in doc.SelectNodes("/FILELIST/FILE"))
                {
                    //업데이트 정보
                    UpdateFileModel filaInfos = new UpdateFileModel();
                    // Each FILE node must have all nine child elements; a missing one yields null
                    // here, and the exception stops the loop.
                    filaInfos.FileNo = updateNode["FILE_NO"].InnerText;
                    filaInfos.Ver = updateNode["VER"].InnerText;
                    filaInfos.Md5 = updateNode["MD5"].InnerText;
                    filaInfos.Comment = updateNode["COMMENT"].InnerText;
                    filaInfos.FileName = updateNode["NAME"].InnerText;
                    filaInfos.OSversion = updateNode["OS"].InnerText;
                    filaInfos.Etc = updateNode["ETC"].InnerText;
                    filaInfos.Path = updateNode["PATH"].InnerText;
                    filaInfos.Byte = updateNode["BYTE"].InnerText;

                    //FBUpdate
                    if (filaInfos.FileName.Equals("FBUpdate.exe"))
                    {
                        //check CMD_CHANGEURL 
                        if (filaInfos.Command == UpdateCMD.CMD_CHANGEURL)
                        {
                            CyraVan.Info(string.Format("URL 변경 : [{0}]", filaInfos.Option[0]));
                            Common.RegCtrl.Reg_KeySetValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey_Box, "ServerIP", filaInfos.Option[0]);
                        }
                        continue;
                    }
                    //x64 체크
                    if (Environment.Is64BitOperatingSystem)
                    {
                        if (filaInfos.OSversion.Equals("x32"))
                            continue;
                    }
                    else
                    {
                        if (filaInfos.OSversion.Equals("x64"))
                            continue;
                    }

                    string strFilePath = String.Format(@"{0}\{1}\{2}", Common.Instance.Props.ProgramFilesDir, filaInfos.Path, filaInfos.FileName);
                    FileInfo fileinfo = new FileInfo(strFilePath);
                    //파일 있을 시
                    if (fileinfo.Exists)
                    {
                        // The server hash is uppercased before an exact string comparison, so a
                        // match needs the local hash to come back in the same case.
                        string serverMd5 = filaInfos.Md5.ToUpper();
                        string localMd5 = Common.MD5Ctrl.GetMD5HashFromFile(strFilePath);

                        CyraVan.Info("업데이트 대상 확인 : " + filaInfos.FileName);
                        CyraVan.Debug("업데이트 대상 확인 : " + filaInfos.FileName + " / Server md5 : " + serverMd5 + " / Local md5 : " + localMd5);
                        if (filaInfos.Command == UpdateCMD.CMD_DELETE)
                        {
                            filaInfos.Status = UpdateType.STATUS_CHANGE;
                        }
                        else
                        {
                            //md5 체크
                            if (serverMd5.Equals(localMd5))
                                continue;
                            filaInfos.Status = UpdateType.STATUS_CHANGE;
                        }
                    }
                    else
                    {
                        filaInfos.Status = UpdateType.STATUS_ADD;
                    }

                    FilesInfo.Add(filaInfos);
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2("Leave");
        }
        #endregion

        #region UpdateFileDownload
        /// <summary>
        /// Saves each listed file as BaseDirectory + "UPDATE\" + FileName; entries that share a
        /// file name write to the same path.
        /// </summary>
        public void UpdateFileDownload()
        {
            CyraVan.Trace2("Enter");

            try
            {
                // BaseDirectory is joined to "UPDATE" with no separator in between, and
                // UpdateFileApply builds its source path the same way.
                string updateDir = String.Format("{0}UPDATE", Common.Instance.Props.BaseDirectory);

                Common.FileFolderCtrl.CreateDirectory(updateDir);

                for (int i = 0; i < FilesInfo.Count; i++)
                {
                    TotalProgress.Log = string.Format("{0} [{1}]", Common.Instance.Props.GetString("StatusLog_Download"), FilesInfo[i].FileName);
                    // The file is fetched by its FileNo, e.g. the download URL with FileNo "17"
                    // appended; the list entry is passed along with it.
                    string downURL = string.Format("{0}{1}{2}{3}", Common.Instance.Props.HttpProtocol, Common.Instance.Props.ServerIP, Common.Instance.Props.UpdateFileDownURL, FilesInfo[i].FileNo);
                    string downPath = String.Format(@"{0}\{1}", updateDir, FilesInfo[i].FileName);
                    if (Common.HttpRequester.HttpFileDownload(downPath, downURL, string.Empty, FilesInfo[i]))
                    {
                        // A file whose MD5 differs from the list's is deleted, so it is not applied
                        // (a file listed for deletion is compared with nothing).
                        if (FilesInfo[i].Command != UpdateCMD.CMD_DELETE && !string.IsNullOrEmpty(FilesInfo[i].Md5) && !FilesInfo[i].Md5.ToUpper().Equals(Common.MD5Ctrl.GetMD5HashFromFile(downPath)))
                        {
                            File.Delete(downPath);
                            CyraVan.Warrning(string.Format("file hash mismatch: {0}", FilesInfo[i].FileName));
                        }
                        else
                            CyraVan.Info(string.Format("file download success: {0}", FilesInfo[i].FileName));
                    }
                    else
                    {
                        CyraVan.Warrning(string.Format("file download fail: {0}", FilesInfo[i].FileName));
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here stops the remaining downloads; files already saved stay in the
                // folder.
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2("Leave");
        }
        #endregion

        #region UpdateFileApply
        /// <summary>
        /// The passes over FilesInfo run in a fixed order, and each pass sees the effects of the
        /// ones before it: processes die before files are copied, and services stop before and
        /// start after the copies.
        /// </summary>
        public void UpdateFileApply()
        {
            CyraVan.Trace2("Enter");

            try
            {
                //BOXShellExtenstion.dll
                bool bReloadShellExtension = false;
                // First pass: kill every process named in the options of the kill commands, and
                // note whether any entry asks for a shell extension reload.
                foreach (UpdateFileModel filainfo in FilesInfo)
                {
                    // update 중 프로세스 킬 
                    if (filainfo.Command == UpdateCMD.CMD_KILL_PROCESS || filainfo.Command == UpdateCMD.CMD_KILL_START || filainfo.Command == UpdateCMD.CMD_REBOOT_KILL)
                    {

                        TotalProgress.Log = string.Format("프로세스 종료 [{0}]", string.Join(",", filainfo.Option));
                        for (int i = 0; i < filainfo.Option.Length; i++)
                        {
                            Common.ProcessCtrl.KilltoProcess(filainfo.Option[i]);
                        }
                    }
                    if (filainfo.Command == UpdateCMD.CMD_SHELLEXTENSION)
                    {
                        bReloadShellExtension = true;
                    }
                }

                TotalProgress.progress = 40;

                //shell extension
                if (bReloadShellExtension)
                {
                    // Unregistering before the copy pass lets the extension DLL and its overlay
                    // keys be replaced; it is registered again after the services are started.
                    Setting_ShellExtension(false);
                }

                foreach (UpdateFileModel filainfo in FilesInfo)
                {
                    // Each named service is stopped and set to manual start; if stopping reports
                    // failure, a process with the same name is killed and the stop is tried once
                    // more.
                    if (filainfo.Command == UpdateCMD.CMD_SERVICE || filainfo.Command == UpdateCMD.CMD_REBOOT_SERVICE)
                    {
                        TotalProgress.Log = string.Format("서비스 중지 [{0}]", string.Join(",", filainfo.Option));
                        for (int i = 0; i < filainfo.Option.Length; i++)
                        {
                            if (!ServiceHelper.StopServiceApi(filainfo.Option[i], true, ServiceStartMode.Manual))
                            {
                                Common.ProcessCtrl.KilltoProcess(filainfo.Option[i]);
                                ServiceHelper.StopServiceApi(filainfo.Option[i], true, ServiceStartMode.Manual);
                            }
                        }
                    }
                    else if (filainfo.Command == UpdateCMD.CMD_DELETE_SERVICE)
                    {
                        TotalProgress.Log = string.Format("서비스 삭제 [{0}]", string.Join(",", filainfo.Option));

                        // Runs the installed copy of this entry's file with its first option as
                        // arguments, before the copy pass can replace that file.
                        Common.ProcessCtrl.StarttoProcess(String.Format(@"{0}\{1}\{2}", Common.Instance.Props.ProgramFilesDir, filainfo.Path, filainfo.FileName), filainfo.Option[0]);
                    }
                }

                TotalProgress.progress = 50;

                foreach (UpdateFileModel filainfo in FilesInfo)
                {
                    //update Reboot Service, Reboot Kill 일때는 리부팅 시작 프로그램에 등록 후 
                    if (filainfo.Command != UpdateCMD.CMD_REBOOT_SERVICE && filainfo.Command != UpdateCMD.CMD_REBOOT_KILL || Common.Instance.Props.reUpdate)
                    {
                        TotalProgress.Log = string.Format("[{0}] 적용", filainfo.FileName);
                        //리부팅 재모드에서는 적용 
                        string CurrentFilePath = string.Format(@"{0}UPDATE\{1}", Common.Instance.Props.BaseDirectory, filainfo.FileName);
                        string NewFilePath = string.Format(@"{0}\{1}\{2}", Common.Instance.Props.ProgramFilesDir, filainfo.Path, filainfo.FileName);

                        // On a failed copy, the process holding the target file is killed and the
                        // copy is tried once more; if that second copy fails, the entry is marked
                        // unsuccessful and, in a normal run, a reboot is requested so End saves it
                        // for later.
                        if (!Common.FileFolderCtrl.CopyFile(CurrentFilePath, NewFilePath))
                        {
                            CyraVan.Info("업데이트 실패 : " + filainfo.FileName);

                            CyraVan.Info("사용중인 프로세스 확인");
                            //프로세스 킬 후 복사 재시도
                            if (Common.ProcessCtrl.killtoProcessLokingFile(NewFilePath))
                            {
                                CyraVan.Info("## 파일 업데이트 재 시도");
                                if (!Common.FileFolderCtrl.CopyFile(CurrentFilePath, NewFilePath))
                                {
                                    filainfo.UpdateSuccess = false;

                                    if (!Common.Instance.Props.reUpdate)
                                        Common.Instance.Props.reboot = true;
                                }
                                else
                                {
                                    filainfo.UpdateSuccess = true;
                                }
                            }
                        }
                        else
                        {
                            filainfo.UpdateSuccess = true;
                        }
                    }
                }

                TotalProgress.progress = 60;

                //파일 다운로드인 프로그램 실행, 서비스 실행, 프로세스 종료 후
                foreach (UpdateFileModel filainfo in FilesInfo)
                {
                    // REBOOT_KILL programs are started only in the run after the reboot, as their
                    // files are copied only then; KILL_START programs are started again right
                    // after their replacement.
                    if (filainfo.Command == UpdateCMD.CMD_INSTALL || (filainfo.Command == UpdateCMD.CMD_REBOOT_KILL && Common.Instance.Props.reUpdate) || filainfo.Command == UpdateCMD.CMD_KILL_START)
                    {
                        CyraVan.Info(string.Format("[{0}] 실행", filainfo.FileName));
                        TotalProgress.Log = string.Format("[{0}] 실행", filainfo.FileName);

                        //exe Arg
                        if (filainfo.Command == UpdateCMD.CMD_INSTALL)
                        {
                            string arg = string.Empty;
                            // The options are joined with single spaces, so ["/S", "/q"] becomes
                            // "/S /q" and an empty option array gives an empty argument string.
                            for (int i = 0; i < filainfo.Option.Length; i++)
                            {
                                if (i == 0)
                                {
                                    arg = filainfo.Option[i];
                                }
                                else
                                {
                                    arg = string.Format("{0} {1}", arg, filainfo.Option[i]);
                                }
                            }

                            TotalProgress.Log = string.Format("> [{0}] [{1}] 실행", filainfo.FileName, arg);
                            Common.ProcessCtrl.StarttoProcess(String.Format(@"{0}\{1}\{2}", Common.Instance.Props.ProgramFilesDir, filainfo.Path, filainfo.FileName), arg);
                        }
                        else
                        {
                            Common.ProcessCtrl.StarttoProcess(String.Format(@"{0}\{1}\{2}", Common.Instance.Props.ProgramFilesDir, filainfo.Path, filainfo.FileName));
                        }
                    }
                }
                TotalProgress.progress = 70;

                foreach (UpdateFileModel filainfo in FilesInfo)
                {
                    if (filainfo.Command == UpdateCMD.CMD_SERVICE || (filainfo.Command == UpdateCMD.CMD_REBOOT_SERVICE && Common.Instance.Props.reUpdate))
                    {
                        CyraVan.Info(string.Format("[{0}] 서비스 실행", filainfo.FileName));
                        TotalProgress.Log = string.Format("[{0}] 서비스 실행", filainfo.FileName);

                        for (int i = 0; i < filainfo.Option.Length; i++)
                        {
                            // Each named service is started with automatic start mode, and the
                            // entry's installed file path is passed along.
                            ServiceHelper.StartServiceApi(filainfo.Option[i], true, ServiceStartMode.Automatic, String.Format(@"{0}\{1}\{2}", Common.Instance.Props.ProgramFilesDir, filainfo.Path, filainfo.FileName));
                        }
                    }
                    // In a normal run, any reboot-bound entry turns on the reboot flag, so End
                    // writes that entry to the registry for the next run.
                    if ((filainfo.Command == UpdateCMD.CMD_REBOOT_SERVICE || filainfo.Command == UpdateCMD.CMD_REBOOT_KILL) && !Common.Instance.Props.reUpdate)
                    {
                        Common.Instance.Props.reboot = true;
                    }
                }

                //shell extension
                if (bReloadShellExtension)
                {
                    Setting_ShellExtension(true);
                }

                // Deletion runs last, after services and programs have been restarted; a file that
                // is already missing is passed over without error.
                foreach (UpdateFileModel filainfo in FilesInfo)
                {
                    if (filainfo.Command == UpdateCMD.CMD_DELETE)
                    {
                        TotalProgress.Log = string.Format("파일 삭제 [{0}]", filainfo.FileName);
                        string CurrentFilePath = string.Format(@"{0}\{1}\{2}", Common.Instance.Props.ProgramFilesDir, filainfo.Path, filainfo.FileName);

                        FileInfo fileinfo = new FileInfo(CurrentFilePath);
                        //파일 있을 시
                        if (fileinfo.Exists)
                        {
                            CyraVan.Debug(string.Format("UpdateFileApply => CMD_DELETE CurrentFilePath={0}", CurrentFilePath));
                            File.Delete(CurrentFilePath);
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // An exception in any pass skips all later passes, including re-registration of
                // the shell extension, yet the completion lines below still run.
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Info("Update complete");
            TotalProgress.Log = Common.Instance.Props.GetString("StatusLog_Apply");
            System.Console.WriteLine("##### Update complete");
            CyraVan.Trace2("Leave");
        }
        #endregion

        #region IP, MACADDRESS
        /// <summary>
        /// Returns the last IPv4 address in the host's address list, or an empty string when there
        /// is none or the lookup throws.
        /// </summary>
        public string GetIP()
        {
            string myIP = string.Empty;
            try
            {
                IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
                for (int i = 0; i < host.AddressList.Length; i++)
                {
                    //IPv4 Address만 가져옴
                    if (host.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        myIP = host.AddressList[i].ToString();
                }
            }
            catch (Exception) { myIP = ""; }
            return myIP;
        }

        /// <summary>
        /// The ip argument is not used: the result is the physical address of the first network
        /// interface the system lists, written as hex digits with no separators, or empty if the
        /// call throws or there are no interfaces.
        /// </summary>
        public string GetMacAddress(string ip)
        {
            string macAddresses = string.Empty;
            try
            {
                macAddresses = NetworkInterface.GetAllNetworkInterfaces()[0].GetPhysicalAddress().ToString();
            }
            catch (Exception)
            {
                macAddresses = "";
            }
            return macAddresses;
        }
        #endregion

        #region Setting_ShellExtension()
        /// <summary>
        /// With false, it unregisters the extension through RegAsm and deletes its overlay keys;
        /// with true, it registers the extension and renames the new keys. Either way it returns
        /// true only if no exception occurs.
        /// </summary>
        public bool Setting_ShellExtension(bool bSetType)
        {
            CyraVan.Trace2("Enter");

            bool bRes = false;
            try
            {
                if (bSetType == false)
                {
                    //shell extension  등록 해제
                    CyraVan.Info("BoxShellExtensoin 삭제");
                    // Unregistration is attempted from both the base directory and the extension's
                    // folder under ProgramFilesDir, and that folder is deleted after its own
                    // RegAsm run.
                    if (File.Exists(string.Format(@"{0}RegAsm.exe", Common.Instance.Props.BaseDirectory)))
                    {
                        Common.ProcessCtrl.StarttoProcess(string.Format(@"{0}RegAsm.exe", Common.Instance.Props.BaseDirectory), "BoxShellExtension.dll /u", "", true);
                    }
                    if (File.Exists(string.Format(@"{0}\BoxShellExtension\RegAsm.exe", Common.Instance.Props.ProgramFilesDir)))
                    {
                        Common.ProcessCtrl.StarttoProcess(string.Format(@"{0}\BoxShellExtension\RegAsm.exe", Common.Instance.Props.ProgramFilesDir), "BoxShellExtension.dll /u", "", true);

                        //폴더 삭제
                        Common.FileFolderCtrl.DeleteFolder(string.Format(@"{0}\BoxShellExtension", Common.Instance.Props.ProgramFilesDir));
                    }

                    Thread.Sleep(1000);
                    //shell extension  키 삭제
                    List<string> shellKeyList = new List<string>();
                    // Color 4
                    shellKeyList.Add("    FilingCloud_1Lock");
                    shellKeyList.Add("    FilingCloud_2MineLock");
                    shellKeyList.Add("    FilingCloud_3Access");
                    shellKeyList.Add("    FilingCloud_4Coahthor");

                    // Color 4
                    shellKeyList.Add("    FBE_Lock");
                    shellKeyList.Add("    FBE_MineLock");
                    shellKeyList.Add("    FBE_Access");
                    shellKeyList.Add("    FBE_Coahthor");

                    // The eight space-prefixed key names are deleted one by one under the overlay
                    // key in HKLM, with a half-second pause after each; the log shows the index, 0
                    // through 7.
                    for (int i = 0; i < shellKeyList.Count; i++)
                    {
                        TotalProgress.Log = string.Format("{0} - {1}[{2}]", Common.Instance.Props.GetString("StatusLog_Apply"), Common.Instance.Props.GetString("StatusLog_DelBoxshellKey"), i.ToString());
                        Common.RegCtrl.Reg_DeleteKey(Reg_Type.HKLM_TYPE, Common.Instance.Props.ShellIconOverlayKey + shellKeyList[i]);
                        Thread.Sleep(500);
                    }
                    shellKeyList.Clear();
                }
                else
                {
                    CyraVan.Info("BoxShellExtensoin 등록");
                    TotalProgress.Log = string.Format("{0} - {1}", Common.Instance.Props.GetString("StatusLog_Apply"), Common.Instance.Props.GetString("StatusLog_Boxshell"));
                    //shell extension  등록
                    Common.ProcessCtrl.StarttoProcess(string.Format(@"{0}\RegAsm.exe", Common.Instance.Props.BaseDirectory), "BoxShellExtension.dll /codebase", "", true);
                    Thread.Sleep(2000);

                    // 1Lock
                    string currRegKey = "";
                    string changeRegKey = "";
                    currRegKey = Common.Instance.Props.ShellIconOverlayKey + "FBE_Lock";
                    changeRegKey = Common.Instance.Props.ShellIconOverlayKey + "    FBE_Lock";
                    Common.RegCtrl.reNameRegKey(Reg_Type.HKLM_TYPE, currRegKey, changeRegKey);
                    // 2MineLock
                    currRegKey = Common.Instance.Props.ShellIconOverlayKey + "FBE_MineLock";
                    changeRegKey = Common.Instance.Props.ShellIconOverlayKey + "    FBE_MineLock";
                    Common.RegCtrl.reNameRegKey(Reg_Type.HKLM_TYPE, currRegKey, changeRegKey);
                    // 3Access
                    currRegKey = Common.Instance.Props.ShellIconOverlayKey + "FBE_Access";
                    changeRegKey = Common.Instance.Props.ShellIconOverlayKey + "    FBE_Access";
                    Common.RegCtrl.reNameRegKey(Reg_Type.HKLM_TYPE, currRegKey, changeRegKey);
                    // 4Coahthor
                    currRegKey = Common.Instance.Props.ShellIconOverlayKey + "FBE_Coahthor";
                    changeRegKey = Common.Instance.Props.ShellIconOverlayKey + "    FBE_Coahthor";
                    Common.RegCtrl.reNameRegKey(Reg_Type.HKLM_TYPE, currRegKey, changeRegKey);
                }

                bRes = true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave");

            return bRes;
        }
        #endregion

        #region EditSchtasks
        /// <summary>
        /// The run before a reboot and the run after it are paired here: what the first removes,
        /// the second restores.
        /// </summary>
        public void EditSchtasks()
        {
            try
            {
                //application path
                string strFilePath = Assembly.GetExecutingAssembly().Location;
                string filename = Path.GetFileName(strFilePath);
                // The name of the folder that holds the executable is read here.
                string appDir = new DirectoryInfo(Path.GetDirectoryName(strFilePath)).Name;

                string regScript = string.Empty;
                SchTaskApi SchTaskApi = new SchTaskApi();

                //Regsigster
                if (Common.Instance.Props.reUpdate)
                {
                    //BoxUpdate 등록 해제
                    SchTaskApi.UnRegisterTask("BoxUpdate");

                    //reboot에서 재업데이트일 때 box 작업 스케줄러 등록
                    if (Common.RegCtrl.Reg_KeyReadValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey, "StartUpBox").Equals("true"))
                    {
                        CyraVan.Info("작업 스케줄러 FilingBox 등록");
                        regScript = "FilingBox_reg_schtask.xml";
                        SchTaskApi.RegisterTask("FilingBox", Common.Instance.Props.RunProgramName, String.Empty, regScript, 30);
                        Common.RegCtrl.Reg_DeleteValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey, "StartUpBox");
                    }
                }
                else
                {
                    //reboot에서의 box 작업 스케줄러 삭제
                    if (SchTaskApi.IsRegister("FilingBox"))
                    {
                        CyraVan.Info("작업 스케줄러 FilingBox 등록 삭제");
                        SchTaskApi.UnRegisterTask("FilingBox");
                        Common.RegCtrl.Reg_KeySetValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey, "StartUpBox", "true");
                    }

                    //BoxUpdate 등록
                    regScript = "BoxUpdate_reg_schtask.xml";
                    // The task is registered with this executable's file name, which is how the
                    // updater is run again after the restart.
                    SchTaskApi.RegisterTask("BoxUpdate", filename, String.Empty, regScript, 30);
                }


            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }
        #endregion

        #region End
        /// <summary>
        /// Chooses between a reboot and a normal finish, using the reboot flag set during
        /// UpdateFileApply.
        /// </summary>
        public void End()
        {

            if (Common.Instance.Props.reboot)
            {
                TotalProgress.Log = "윈도우 재부팅 후 업데이트 진행";
                string reup = string.Empty;
                foreach (UpdateFileModel filainfo in FilesInfo)
                {
                    //리부팅 필요 : 리부팅 서비스, 아직 완료되지 않은것
                    if (filainfo.Command == UpdateCMD.CMD_REBOOT_SERVICE || !filainfo.UpdateSuccess)
                    {
                        reup += string.Format("{0}^{1}^{2}|", filainfo.FileName, filainfo.Path, filainfo.Etc);
                    }
                }
                Common.RegCtrl.Reg_KeySetValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey, "reupdate", reup);

                EditSchtasks();

                //reboot
                CyraVan.Info("<<< Windows reboot >>>");
                MessageBox.Show(Common.Instance.Props.GetString("ReStart"), Common.Instance.Props.GetString("MainTitle"), MessageBoxButton.OK, MessageBoxImage.Information);
                // The -r -f -t 0 switches restart Windows at once and force running applications
                // to close.
                Process.Start("shutdown.exe", "-r -f -t 0");
                Application.Current.Shutdown();
            }
            else
            {
                TotalProgress.Log = Common.Instance.Props.GetString("StatusLog_Complete");
                //update Complete message & 리부팅 후 파일 업데이트에서 필요한 작업 스케줄러 등록 해제
                if (Common.Instance.Props.reUpdate)
                {
                    EditSchtasks();
                    Common.RegCtrl.Reg_DeleteValue(Reg_Type.HKCU_TYPE, Common.Instance.Props.RegKey, "reupdate");
                }

                //send update finishing msg
                CyraVan.Info("Run FilingBox");
                string url = string.Format("{0}{1}{2}", Common.Instance.Props.HttpProtocol, Common.Instance.Props.ServerIP, Common.Instance.Props.UpdateSuccessURL);
                StringBuilder Arg = new StringBuilder();
                Arg.Append("action=updated&");
                Arg.Append(string.Format("ip={0}&", GetIP()));
                // The body has the form action=updated&ip=…&mac=…, using the last IPv4 address and
                // the first interface's physical address; the server response is not checked.
                Arg.Append(string.Format("mac={0}", GetMacAddress(GetIP())));

                string HttpResult;
                Common.HttpRequester.HttpRequestFunc(url, Arg.ToString(), out HttpResult);


                //run filingbox
                string strArg = "U";
                // The main program is always given "U"; with a stored argument "-x" it receives "U
                // -x".
                if (!string.IsNullOrEmpty(Common.Instance.Props.Arg))
                {
                    strArg = string.Format("U {0}", Common.Instance.Props.Arg);
                }
                Common.ProcessCtrl.StarttoProcess(string.Format("{0}{1}", Common.Instance.Props.BaseDirectory, Common.Instance.Props.RunProgramName), strArg, "", false);
            }

            //exit program
            TotalProgress.progress = 100;

            // Shutdown is queued on the dispatcher even on the reboot path, which has already
            // called Application.Current.Shutdown.
            System.Windows.Application.Current.Dispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Normal);
        }
        #endregion

    }
}
