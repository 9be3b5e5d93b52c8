/*
 * Runs one folder-manager job (create folder, copy, move, rename, delete, upload or download) on a
 * background thread and reports its progress through events. StartProcess launches ThreadProc,
 * which resets WorkInfo, starts a second thread that renews the explorer lock once a second while
 * the popup is shown, and then dispatches on the popup model's PopupType to one Process_ method.
 * Each Process_ method reads InputDataArray and TargetData from the popup model, tallies totals,
 * fires the start event and calls the matching explorer operation. Per-item results arrive through
 * the static NMFile.OnProcessing event, where they are counted and forwarded to the UI thread. An
 * exception from the dispatch goes to the error path, and FireProcess_Completed runs afterwards
 * whether the dispatch returned or threw.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.ViewModel;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace BoxMegaGUI.Model
{
    /// <summary>
    /// The worker thread and the UI thread both touch this model. State changes and counters are
    /// written from the worker or the NMFile event thread, while handlers are run through
    /// Common.RunUI.
    /// </summary>
    public class FolderManagerProcessingModel : ModelBase
    {
        /// <summary>
        /// This class sets Start in ThreadProc, Ing in each Process_ method, Error in
        /// FireProcess_Error and Completed in FireProcess_Completed. None is only the value before
        /// the first run.
        /// </summary>
        public enum Status
        {
            None,
            Start,
            Ing,
            Error,
            Completed,
        }

        /// <summary>
        /// OnProcessingStart, OnProcessingError and OnProcessingCompleted carry WorkInfo as Data,
        /// and OnProcessing forwards the NMFile event args unchanged. Each of these four is invoked
        /// inside Common.RunUI. OnConfirmCompleted is the one raised directly on the caller's
        /// thread.
        /// </summary>
        public event EventHandler<NMEventArgs> OnProcessingStart = null;
        public event EventHandler<NMEventArgs> OnProcessingCompleted = null;
        public event EventHandler<NMEventArgs> OnProcessing = null;
        public event EventHandler<NMEventArgs> OnProcessingError = null;
        public event EventHandler<NMEventArgs> OnConfirmCompleted = null;

        /// <summary>
        /// Set by StartProcess and cleared at the start of FireProcess_Completed, so it is non-null
        /// only while a job is between those two points.
        /// </summary>
        Thread _thread = null;
        /// <summary>
        /// Created anew by every ThreadProc run. The lock thread sets it back to null itself when
        /// its loop ends.
        /// </summary>
        Thread _thread_update_lock = null;
        

        /// <summary>
        /// The same instance is reused across runs and handed to every event as Data, so handlers
        /// see live counters rather than a snapshot. ThreadProc calls Init on it before each job.
        /// </summary>
        public NMFolderMangerWorkInfo WorkInfo { get; private set; } = new NMFolderMangerWorkInfo();

        Status _processingState = Status.None;
        /// <summary>
        /// PropertyChanged is raised on every assignment, even when the value does not change. Most
        /// assignments happen on the worker thread.
        /// </summary>
        public Status ProcessingState
        {
            get { return _processingState; }
            set
            {
                _processingState = value;
                OnPropertyChanged("ProcessingState");
            }
        }

        /// <summary>
        /// The handler is removed before it is added, so repeated calls leave exactly one
        /// subscription on the static NMFile.OnProcessing event. IsBackground lets the process exit
        /// without waiting for an unfinished job.
        /// </summary>
        public void StartProcess()
        {
            _thread = new Thread(ThreadProc);
            _thread.IsBackground = true;
            NMFile.OnProcessing -= NMFile_OnProcessing;
            NMFile.OnProcessing += NMFile_OnProcessing;

            _thread.Start();
        }

        /// <summary>
        /// Handles one per-item result from NMFile. A failure stores its message, and it stores the
        /// result's Target for Delete or its Src for other job types in ErrorFile, so ErrorFile
        /// holds only the latest failure. Counting is skipped for Upload and Rename. Upload_File is
        /// not excluded, so it is counted here. For example, a copy where two files succeed and one
        /// folder fails ends with Completed_File 2 and Failed_Dir 1.
        /// </summary>
        private void NMFile_OnProcessing(object sender, NMEventArgs e)
        {
            NMFileResult result = e.Data as NMFileResult;
            if(result.Result == false)
            {
                WorkInfo.ErrorMsg = result.Msg;
                if (Common.Engine.FolderManagerPopupModel.PopupType == POPUP_TYPE.Delete)
                {
                    WorkInfo.ErrorFile = result.Target;
                }
                else
                {
                    WorkInfo.ErrorFile = result.Src;
                }
            }

            if (Common.Engine.FolderManagerPopupModel.PopupType == POPUP_TYPE.Upload)
            {
                //업로드 작업은 별도 카운팅을 로직을 가지고 있다. 상위폴더에서는 카운팅을 하지 않기 때문에 Count하지 않아야 함.
            }
            else if (Common.Engine.FolderManagerPopupModel.PopupType == POPUP_TYPE.Rename)
            {
                //Rename은 생성/수정 이벤트상에서 처리됨. 
            }
            else
            {
                if (result != null)
                {
                    if (result.Result)
                    {
                        if (result.FileType == PathType.File)
                        {
                            WorkInfo.Completed_File += 1;
                        }
                        else
                        {
                            WorkInfo.Completed_Dir += 1;
                        }
                    }
                    else
                    {
                        if (result.FileType == PathType.File)
                        {
                            WorkInfo.Failed_File += 1;
                        }
                        else
                        {
                            WorkInfo.Failed_Dir += 1;
                        }
                    }
                }
            }

            //2021.11.30 결과 전파는 프로세스 실패/성공 관계없이 전인
            Common.RunUI(() => {
               if (OnProcessing != null)
               {
                   try
                   {
                       OnProcessing(sender, e);
                   }
                   catch (Exception ex)
                   {
                       CyraVan.Exception(ex.Message);
                       CyraVan.Exception(ex.StackTrace);
                   }
               }
            });
        }

        /// <summary>
        /// Raises OnProcessing on the UI thread with the given args, like NMFile_OnProcessing but
        /// without touching any WorkInfo counter or error field. The null check runs inside the
        /// delegate, so it sees the subscribers present when the UI thread runs it.
        /// </summary>
        public void FireProcessing(object sender, NMEventArgs e)
        {
            Common.RunUI(() => {
                if (OnProcessing != null)
                {
                    try
                    {
                        OnProcessing(sender, e);
                    }
                    catch (Exception ex)
                    {
                        CyraVan.Exception(ex.Message);
                        CyraVan.Exception(ex.StackTrace);
                    }
                }
            });
        }

        /// <summary>
        /// Returns at once when nobody is subscribed, checked on the calling thread. Otherwise it
        /// invokes the handler on the UI thread with the shared WorkInfo. It does not change
        /// ProcessingState, and each Process_ method sets Ing before calling it.
        /// </summary>
        public void FireProcess_Start(string cmd)
        {
            if (OnProcessingStart == null)
                return;

            Common.RunUI(() =>
            {
                try
                {
                    try
                    {
                        CyraVan.Info(string.Format("Fire OnProcessingStart: {0}", cmd));
                        OnProcessingStart(null, new NMEventArgs() { Command = cmd, Data = WorkInfo });
                    }
                    catch (Exception ex)
                    {
                        CyraVan.Exception(ex.Message);
                        CyraVan.Exception(ex.StackTrace);
                    }
                }
                finally
                {
                }
            });
        }

        /// <summary>
        /// ProcessingState is switched to Error only when a handler is subscribed. Without one, the
        /// state stays at its previous value (usually Ing). FireProcess_Completed then records
        /// IsTermination_Due_ToErrro as false.
        /// </summary>
        public void FireProcess_Error(string cmd)
        {
            if(OnProcessingError == null)
            {
                CyraVan.Warrning(string.Format("FireProcess_Error: {0}, OnProcessingError is null.", cmd));
            }
            else
            {
                CyraVan.Info(string.Format("FireProcess_Error: {0}, {1}", cmd, Status.Error));

                ProcessingState = Status.Error;
                Common.RunUI(() =>
                {
                    try
                    {
                        try
                        {
                            CyraVan.Info(string.Format("Fire OnProcessingCompleted: {0}", cmd));
                            OnProcessingError(null, new NMEventArgs() { Command = cmd, Data = WorkInfo });
                        }
                        catch (Exception ex)
                        {
                            CyraVan.Exception(ex.Message);
                            CyraVan.Exception(ex.StackTrace);
                        }
                    }
                    finally
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Nothing in this class calls this method. It runs the handler synchronously on the
        /// caller's thread, and the Command is the current PopupType's name; cmd appears only in
        /// the warning log.
        /// </summary>
        public void FireConfirm_ProcessCompleted(string cmd)
        {
            if(OnConfirmCompleted == null)
            {
                CyraVan.Warrning(string.Format("FireConfirm_ProcessCompleted: {0}, FireConfirm_ProcessCompleted is null.", cmd));
            }
            else
            {
                CyraVan.Info(string.Format("Fire Confirm ProcessCompleted: {0}", Common.Engine.FolderManagerPopupModel.PopupType));
                OnConfirmCompleted(null, new NMEventArgs() { Command = string.Format("{0}", Common.Engine.FolderManagerPopupModel.PopupType), Data = null });
            }
        }

        /// <summary>
        /// _thread is cleared before the subscriber check, so it is reset even when no completion
        /// handler exists.
        /// </summary>
        public void FireProcess_Completed(string cmd)
        {
            _thread = null;
            CyraVan.Info(string.Format("FireProcess_Completed: {0}", Common.Engine.FolderManagerPopupModel.PopupType));
            if (OnProcessingCompleted == null)
            {
                CyraVan.Warrning(string.Format("FireProcess_Completed: {0}, OnProcessingCompleted is null.", cmd));
            }
            else
            {
                CyraVan.Info(string.Format("FireProcess_Completed: {0}, {1}", Common.Engine.FolderManagerPopupModel.PopupType, Status.Completed));

                // This must read the state before the next line overwrites it with Completed. For
                // example, after an exception the state is Error, so the flag becomes true and the
                // state then becomes Completed.
                WorkInfo.IsTermination_Due_ToErrro = ProcessingState == Status.Error;

                ProcessingState = Status.Completed;
                Common.RunUI(() =>
                {
                    try
                    {
                        try
                        {
                            CyraVan.Info(string.Format("Fire OnProcessingCompleted: {0}", Common.Engine.FolderManagerPopupModel.PopupType));
                            OnProcessingCompleted(null, new NMEventArgs() { Command = cmd, Data = WorkInfo });
                        }
                        catch (Exception ex)
                        {
                            CyraVan.Exception(ex.Message);
                            CyraVan.Exception(ex.StackTrace);
                        }
                    }
                    finally
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Polls IsShowPopup rather than the job thread, so renewal continues after the job
        /// finishes for as long as the popup stays open, and ends within about a second after it
        /// closes. If the popup is not shown when this starts, the loop body never runs and
        /// LockMonitor is never reset.
        /// </summary>
        private void UpdateLock_ThreadProc()
        {
            //팝업 종료시까지 Lock을 갱신한다
            while (Common.Engine.IsShowPopup)
            {
                Common.Engine.MegaExplorer.LockMonitor.Reset();
                Thread.Sleep(1000); //1초 마다 명시적으로 Lock을 갱신한다
            }

            CyraVan.Info(string.Format("@@@@@@@ Stop UpdateLock_ThreadProc @@@@@@@@@@@@@@"));
            _thread_update_lock = null;
        }

        /// <summary>
        /// Body of the job thread. cmd is never reassigned here, so the Error and Completed events
        /// raised from this method carry an empty Command.
        /// </summary>
        private void ThreadProc()
        {
            // WorkFiles is emptied before dispatch, because Process_Delete adds every enumerated
            // entry to it during the run.
            Common.Engine.MegaExplorer.WorkFiles.Reset();

            // Init runs before any event of this run is raised, so start handlers never see the
            // previous job's counters.
            WorkInfo.Init();
            ProcessingState = Status.Start;

            _thread_update_lock = new Thread(UpdateLock_ThreadProc);
            _thread_update_lock.IsBackground = true;
            _thread_update_lock.Start();

            string cmd = string.Empty;

            try
            {

                // Upload and Upload_File share one path. Any other type falls to Process_Unknown,
                // which raises no start event.
                switch (Common.Engine.FolderManagerPopupModel.PopupType)
                {
                    case POPUP_TYPE.CreateFolder:
                        Process_Create();
                        break;
                    case POPUP_TYPE.Copy:
                        Process_Copy();
                        break;
                    case POPUP_TYPE.Move:
                        Process_Move();
                        break;
                    case POPUP_TYPE.Rename:
                        Process_Rename();
                        break;
                    case POPUP_TYPE.Delete:
                        Process_Delete();
                        break;
                    case POPUP_TYPE.Upload:
                    case POPUP_TYPE.Upload_File:
                        Process_Upload();
                        break;
                    case POPUP_TYPE.Download:
                        Process_Download();
                        break;
                    default:
                        Process_Unknown();
                        break;
                }
            }
            catch (Exception ex)
            {
                string stackmsg = ex.ToString();
                WorkInfo.ErrorMsg = ex.Message;
                FireProcess_Error(cmd);
            }
            finally
            {

            }

            // Also reached after a Process_ method returns early because the user declined an
            // overwrite, so such a run ends as Completed without ever raising a start event.
            FireProcess_Completed(cmd);
        }

        /// <summary>
        /// Unknown
        /// </summary>
        private void Process_Unknown()
        {
            // Only switches the popup view to the notice state. ProcessingState stays at Start and
            // the completion event still follows.
            Common.Engine.FolderManagerPopupViewState = BoxMegaGUI.Enum.FolderManagerPopupViewStates.Explorer_Notice;
        }

        /// <summary>
        /// Process
        /// 폴더 생성
        /// </summary>
        private void Process_Create()
        {
            bool ret = false;

            // Create needs exactly one parent path. With null input, or with zero or several
            // paths, nothing fires except the completion event.
            if (Common.Engine.FolderManagerPopupModel.InputDataArray != null
                && Common.Engine.FolderManagerPopupModel.InputDataArray.Length == 1)
            {
                string parentPath = Common.Engine.FolderManagerPopupModel.InputDataArray[0];
                // TargetData holds the new folder's name, not a path.
                string folderName = Common.Engine.FolderManagerPopupModel.TargetData;

                ProcessingState = Status.Ing;
                string errMsg = string.Empty;

                FireProcess_Start("create");
                // The parent path is passed as a copy so the engine never holds the popup's own
                // array entry.
                ret = Common.Engine.MegaExplorer.CreateFolder(parentPath.Clone() as string, folderName, ref errMsg);

                // ret and errMsg are only logged. This method does not change WorkInfo.
                CyraVan.Info(string.Format("{0} Create Folder.", ret ? "Sucess" : "Failed"));
            }
        }

        /// <summary>
        /// Process
        /// 파일,폴더 복사 Multi Selection
        /// </summary>
        private void Process_Copy()
        {
            bool ret = false;

            // With null or empty input nothing happens, and the state stays at Start.
            if (Common.Engine.FolderManagerPopupModel.InputDataArray != null && Common.Engine.FolderManagerPopupModel.InputDataArray.Length >= 1)
            {
                string[] srcPaths = Common.Engine.FolderManagerPopupModel.InputDataArray;
                string targetPath = Common.Engine.FolderManagerPopupModel.TargetData;

                CyraVan.Info($"Process Info :: Copy >>>>>>>>>>>>>>>>>>>>>>>>>>");
                foreach (string srcPath in srcPaths)
                {
                    CyraVan.Info(string.Format("Process Info :: Copy source=[{0}]", srcPath));
                }
                CyraVan.Info(string.Format("Process Info :: Copy target=[{0}]", targetPath));
                CyraVan.Info($"Process Info :: Copy <<<<<<<<<<<<<<<<<<<<<<<<<<");

                ProcessingState = Status.Ing;

                int fileCount = 0;
                int dirCount = 0;
                // Totals come from a local recursive walk of each source. For example, folder A
                // holding two subfolders and five files at any depth plus a loose file b gives
                // dirCount 1+2=3 and fileCount 5+1=6.
                foreach (string srcPath in srcPaths)
                {
                    if (NMFile.IsDirectory(srcPath))
                    {
                        dirCount += 1;

                        // Both enumerations are lazy. Each one is walked once by the loops below,
                        // and access errors surface during those loops and propagate to
                        // ThreadProc.
                        IEnumerable<string> subDirs = System.IO.Directory.EnumerateDirectories(srcPath, "*", System.IO.SearchOption.AllDirectories);
                        IEnumerable<string> subFiles = System.IO.Directory.EnumerateFiles(srcPath, "*", System.IO.SearchOption.AllDirectories);
                        int dirCnt = 0;
                        foreach (string dirName in subDirs)
                        {
                            ++dirCnt;
                            CyraVan.Debug(string.Format("[{0}] Dir: {1}", dirCnt, dirName));
                        }

                        int fileCnt = 0;
                        foreach (string fileName in subFiles)
                        {
                            ++fileCnt;
                            CyraVan.Debug(string.Format("[{0}] File: {1}", fileCnt, fileName));
                        }

                        dirCount += dirCnt;
                        fileCount += fileCnt;
                    }
                    else
                    {
                        fileCount += 1;
                    }
                }

                WorkInfo.Totoal_Dir = dirCount;
                WorkInfo.Totoal_File = fileCount;

                Dictionary<string, string> overWriteList = null;
                // The overwrite dialog runs through Common.RunUI, and its answer is captured by
                // the closure.
                if(Common.Engine.MegaExplorer.Check_IsExist(srcPaths, targetPath, out overWriteList))
                {
                    //경고 팝업을 띄어줌.
                    string warningMsg = string.Format(Common.GetResString("Msg_Warnnig_OverWrite"), overWriteList.Count);
                    // result starts at No, so unless the dialog has set Yes by the time RunUI
                    // returns, the copy is abandoned. That return comes before FireProcess_Start,
                    // leaving the totals set and the state at Ing.
                    MessageBoxResult result = MessageBoxResult.No;
                    Common.RunUI(() =>
                    {
                        result = MessageBox.Show(warningMsg, Common.GetResString("MainTitle"), MessageBoxButton.YesNo);
                    });

                    if (result == MessageBoxResult.No)
                    {
                        CyraVan.Trace("Leave");
                        return;
                    }
                }

                StringBuilder log = new StringBuilder();
                log.Append(string.Format("{0}개 파일 이동요청", srcPaths.Length));
                srcPaths.ToList().ForEach(p => log.Append(string.Format("{0} ", p)));
                CyraVan.Info(log.ToString());

                FireProcess_Start("copy");
                string errMsg = string.Empty;
                // errMsg and ret are only logged. Per-item outcomes reach WorkInfo through
                // NMFile_OnProcessing.
                ret = Common.Engine.MegaExplorer.Copy(srcPaths, targetPath, ref errMsg);

                CyraVan.Info(string.Format("{0} Copy", ret ? "Sucess" : "Failed"));
            }
        }

        /// <summary>
        /// Process
        /// 파일,폴더 이동 Multi Selection
        /// </summary>
        private void Process_Move()
        {
            bool ret = false;

            // With null or empty input nothing happens, and the state stays at Start.
            if (Common.Engine.FolderManagerPopupModel.InputDataArray != null && Common.Engine.FolderManagerPopupModel.InputDataArray.Length >= 1)
            {
                string[] srcPaths = Common.Engine.FolderManagerPopupModel.InputDataArray;
                string targetPath = Common.Engine.FolderManagerPopupModel.TargetData;

                ProcessingState = Status.Ing;

                int fileCount = 0;
                int dirCount = 0;
                // Uses the same counting as the copy path: each top folder counts as one
                // directory, plus everything beneath it at any depth.
                foreach (string srcPath in srcPaths)
                {
                    if (NMFile.IsDirectory(srcPath))
                    {
                        dirCount += 1;

                        IEnumerable<string> subDirs = System.IO.Directory.EnumerateDirectories(srcPath, "*", System.IO.SearchOption.AllDirectories);
                        IEnumerable<string> subFiles = System.IO.Directory.EnumerateFiles(srcPath, "*", System.IO.SearchOption.AllDirectories);
                        int dirCnt = 0;
                        foreach (string dirName in subDirs)
                        {
                            ++dirCnt;
                            CyraVan.Debug(string.Format("[{0}] Dir: {1}", dirCnt, dirName));
                        }

                        int fileCnt = 0;
                        foreach (string fileName in subFiles)
                        {
                            ++fileCnt;
                            CyraVan.Debug(string.Format("[{0}] File: {1}", fileCnt, fileName));
                        }

                        dirCount += dirCnt;
                        fileCount += fileCnt;
                    }
                    else
                    {
                        fileCount += 1;
                    }
                }
                WorkInfo.Totoal_Dir = dirCount;
                WorkInfo.Totoal_File = fileCount;

                // Unlike copy and delete, the start event fires before the existence check, so
                // listeners see a start even when the move is then skipped.
                FireProcess_Start("move");
                Dictionary<string, string> overWriteList = null;
                // Any existing target blocks the whole move. The dialog offers only OK, its answer
                // is not used, and Move is not called.
                if (Common.Engine.MegaExplorer.Check_IsExist(srcPaths, targetPath, out overWriteList))
                {
                    //경고 팝업을 띄어줌.
                    string warningMsg = string.Format(Common.GetResString("Msg_Warnnig_Move"), overWriteList.Count);
                    MessageBoxResult result = MessageBoxResult.No;
                    Common.RunUI(() =>
                    {
                        result = MessageBox.Show(warningMsg, Common.GetResString("MainTitle"), MessageBoxButton.OK);
                    });
                }
                else
                {
                    StringBuilder log = new StringBuilder();
                    log.Append(string.Format("{0}개 파일 이동요청. ", srcPaths.Length));
                    srcPaths.ToList().ForEach(p => log.Append(string.Format("{0} ", p)));
                    CyraVan.Info(log.ToString());

                    
                    string errMsg = string.Empty;
                    // The move runs only when Check_IsExist reports no conflicts. ret is only
                    // logged.
                    ret = Common.Engine.MegaExplorer.Move(srcPaths, targetPath, ref errMsg);

                    CyraVan.Info(string.Format("{0} Move", ret ? "Sucess" : "Failed"));
                }
            }
        }

        /// <summary>
        /// Process
        /// 이름 바꾸기
        /// POPUP CALL시 Inputdata를 대상 파일/폴더의 Full Path로 할당함.
        /// </summary>
        private void Process_Rename()
        {
            bool ret = false;

            // Rename needs exactly one source path. With null input, or with zero or several
            // paths, only the completion event follows.
            if (Common.Engine.FolderManagerPopupModel.InputDataArray != null
                && Common.Engine.FolderManagerPopupModel.InputDataArray.Length == 1)
            {
                string srcPath = Common.Engine.FolderManagerPopupModel.InputDataArray[0];
                // TargetData holds only the new name, which is passed to Rename together with the
                // full source path.
                string nweName = Common.Engine.FolderManagerPopupModel.TargetData;

                ProcessingState = Status.Ing;
                string errMsg = string.Empty;

                FireProcess_Start("rename");
                ret = Common.Engine.MegaExplorer.Rename(srcPath, nweName, ref errMsg);

                CyraVan.Info(string.Format("{0} Rename", ret ? "Sucess" : "Failed"));
            }
        }

        /// <summary>
        /// 파일/폴더 삭제
        /// </summary>
        private void Process_Delete()
        {
            bool ret = false;

            // With null or empty input nothing happens, and the state stays at Start.
            if (Common.Engine.FolderManagerPopupModel.InputDataArray != null && Common.Engine.FolderManagerPopupModel.InputDataArray.Length >= 1)
            {
                ProcessingState = Status.Ing;

                CyraVan.Info($"Process Info :: Delete >>>>>>>>>>>>>>>>>>>>>>>>>>");
                foreach (string srcPath in Common.Engine.FolderManagerPopupModel.InputDataArray)
                {
                    CyraVan.Info(string.Format("Process Info :: Delete target=[{0}]", srcPath));
                }
                CyraVan.Info($"Process Info :: Delete <<<<<<<<<<<<<<<<<<<<<<<<<<");

                int fileCount = 0;
                int dirCount = 0;
                // Unlike the other paths, each entry under a folder is registered in WorkFiles,
                // which ThreadProc emptied at the start of the run.
                foreach (string srcPath in Common.Engine.FolderManagerPopupModel.InputDataArray)
                {
                    if (NMFile.IsDirectory(srcPath))
                    {
                        IEnumerable<string> subDirs = System.IO.Directory.EnumerateDirectories(srcPath, "*", System.IO.SearchOption.AllDirectories);
                        IEnumerable<string> subFiles = System.IO.Directory.EnumerateFiles(srcPath, "*", System.IO.SearchOption.AllDirectories);

                        int dirCnt = 0;
                        foreach (string dirName in subDirs)
                        {
                            // dirCnt takes the value returned by AddDir instead of a local
                            // increment. After the loop it holds whatever the last AddDir call
                            // returned, or 0 for a folder without subfolders. fileCnt below is set
                            // the same way from AddFile.
                            dirCnt = Common.Engine.MegaExplorer.WorkFiles.AddDir(dirName);
                            CyraVan.Debug(string.Format("[{0}] Dir: {1}", dirCnt, dirName));
                        }

                        int fileCnt = 0;
                        foreach (string fileName in subFiles)
                        {
                            fileCnt = Common.Engine.MegaExplorer.WorkFiles.AddFile(fileName);
                            CyraVan.Debug(string.Format("[{0}] File: {1}", fileCnt, fileName));
                        }
                        // The top folder itself is counted here, after its contents have been
                        // enumerated.
                        dirCount += 1;
                        dirCount += dirCnt;
                        fileCount += fileCnt;
                    }
                    else
                    {
                        fileCount += 1;
                    }
                }

                WorkInfo.Totoal_Dir = dirCount;
                WorkInfo.Totoal_File = fileCount;
                // Delete has no existence or confirmation check, so the start event always
                // precedes the Delete call once input is present.
                FireProcess_Start("delete");

                // The popup's own array is passed as is, with no copy and no error-message output.
                ret = Common.Engine.MegaExplorer.Delete(Common.Engine.FolderManagerPopupModel.InputDataArray);

                CyraVan.Info(string.Format("### {0} Delete", ret ? "Sucess" : "Failed"));
            }
        }

        /// <summary>
        /// Process
        /// 업로드
        /// </summary>
        private void Process_Upload()
        {
            bool ret = false;

            // The state becomes Ing before the input check, so an empty or null input returns with
            // Ing set and no start event.
            ProcessingState = Status.Ing;

            string targetPath = Common.Engine.FolderManagerPopupModel.TargetData;
            //여러개의 파일을 선택해 업로드 진행시 InputData의 allitem은 유지하되, 하나의 파일이 완료되면 inputdata의 선택 데이터를 완료된 파일 체크 해제
            //100개의 파일의 경우 업로드 완료시 InputDataArray의 데이터는 0이 될수 있기 때문에 
            if (Common.Engine.FolderManagerPopupModel.InputDataArray == null || (Common.Engine.FolderManagerPopupModel.InputDataArray != null
                && Common.Engine.FolderManagerPopupModel.InputDataArray.Length == 0))
            {
                CyraVan.Trace("Leave");
                return;

            }
            // The clone is a shallow copy of the array. The Korean comment above says the popup
            // unchecks finished items in InputDataArray during the upload, and working on the copy
            // keeps the list being uploaded and counted fixed.
            string[] srcFiles = Common.Engine.FolderManagerPopupModel.InputDataArray.Clone() as string[];

            CyraVan.Debug($"Process Info :: Upload >>>>>>>>>>>>>>>>>>>>>>>>>>");
            foreach (string file in srcFiles)
            {
                CyraVan.Info(string.Format("Process Info :: Upload source=[{0}]", file));
            }
            CyraVan.Debug(string.Format("Process Info :: Upload target=[{0}]", targetPath));
            CyraVan.Debug($"Process Info :: Upload <<<<<<<<<<<<<<<<<<<<<<<<<<");

            int fileCount = 0;
            int dirCount = 0;
            // Counts the local sources the same way the copy path does, before anything is sent.
            foreach (string srcPath in srcFiles)
            {
                if (NMFile.IsDirectory(srcPath))
                {
                    dirCount += 1;

                    IEnumerable<string> subDirs = System.IO.Directory.EnumerateDirectories(srcPath, "*", System.IO.SearchOption.AllDirectories);
                    IEnumerable<string> subFiles = System.IO.Directory.EnumerateFiles(srcPath, "*", System.IO.SearchOption.AllDirectories);
                    int dirCnt = 0;
                    foreach (string dirName in subDirs)
                    {
                        ++dirCnt;
                        CyraVan.Debug(string.Format("[{0}] Dir: {1}", dirCnt, dirName));
                    }

                    int fileCnt = 0;
                    foreach (string fileName in subFiles)
                    {
                        ++fileCnt;
                        CyraVan.Debug(string.Format("[{0}] File: {1}", fileCnt, fileName));
                    }

                    dirCount += dirCnt;
                    fileCount += fileCnt;
                }
                else
                {
                    fileCount += 1;
                }
            }

            WorkInfo.Totoal_Dir = dirCount;
            WorkInfo.Totoal_File = fileCount;

            // The start event fires before the overwrite check. If the user then declines,
            // listeners have seen a start, no upload runs, and the completion event follows.
            FireProcess_Start("upload");

            //ADO2021.11.05 원격저장소에서 파일리스트를 가져와서 덮어쓰기 검사함
            Dictionary<string, string> overWriteList = null;
            if (Common.Engine.MegaExplorer.Check_IsExist(srcFiles, targetPath, out overWriteList))
            {
                //경고 팝업을 띄어줌.
                string warningMsg = string.Format(Common.GetResString("Msg_Warnnig_Upload"), overWriteList.Count);
                MessageBoxResult result = MessageBoxResult.No;
                // result starts at No, so unless the dialog has set Yes by the time RunUI returns,
                // the upload is abandoned.
                Common.RunUI(() =>
                {
                    result = MessageBox.Show(warningMsg, Common.GetResString("MainTitle"), MessageBoxButton.YesNo);
                });

                if (result == MessageBoxResult.No)
                {
                    CyraVan.Trace("Leave");
                    return;
                }
            }

            string errMsg2 = string.Empty;
            // ret and errMsg2 are only logged. Upload_File results are still counted in
            // NMFile_OnProcessing, while Upload results are not.
            ret = Common.Engine.MegaExplorer.Upload(srcFiles, targetPath, ref errMsg2);

            CyraVan.Info(string.Format("{0} Upload", ret ? "Sucess" : "Failed"));
        }

        /// <summary>
        /// 다운로드
        /// </summary>
        private void Process_Download()
        {
            bool ret = false;

            // The state becomes Ing before the input is read.
            ProcessingState = Status.Ing;

            // InputDataArray is not checked for null here. A null array makes the foreach below
            // throw, and ThreadProc turns that into the error path.
            string[] srcPaths = Common.Engine.FolderManagerPopupModel.InputDataArray;
            string targetPath = Common.Engine.FolderManagerPopupModel.TargetData;

            int fileCount = 0;
            int dirCount = 0;
            // Counts the sources with NMFile.IsDirectory and a recursive System.IO walk, the same
            // way the copy path does.
            foreach (string srcPath in srcPaths)
            {
                if (NMFile.IsDirectory(srcPath))
                {
                    dirCount += 1;

                    IEnumerable<string> subDirs = System.IO.Directory.EnumerateDirectories(srcPath, "*", System.IO.SearchOption.AllDirectories);
                    IEnumerable<string> subFiles = System.IO.Directory.EnumerateFiles(srcPath, "*", System.IO.SearchOption.AllDirectories);
                    int dirCnt = 0;
                    foreach (string dirName in subDirs)
                    {
                        ++dirCnt;
                        CyraVan.Debug(string.Format("[{0}] Dir: {1}", dirCnt, dirName));
                    }

                    int fileCnt = 0;
                    foreach (string fileName in subFiles)
                    {
                        ++fileCnt;
                        CyraVan.Debug(string.Format("[{0}] File: {1}", fileCnt, fileName));
                    }

                    dirCount += dirCnt;
                    fileCount += fileCnt;
                }
                else
                {
                    fileCount += 1;
                }
            }

            WorkInfo.Totoal_Dir = dirCount;
            WorkInfo.Totoal_File = fileCount;

            // The start event fires before the overwrite check, so declining below still leaves a
            // start followed only by completion.
            FireProcess_Start("download");

            Dictionary<string, string> overWriteList = null;
            if (Common.Engine.MegaExplorer.Check_IsExist(srcPaths, targetPath, out overWriteList))
            {
                //경고 팝업을 띄어줌.
                string warningMsg = string.Format(Common.GetResString("Msg_Warnnig_Download"), overWriteList.Count);
                MessageBoxResult result = MessageBoxResult.No;
                // result starts at No, so unless the dialog has set Yes by the time RunUI returns,
                // the download is abandoned.
                Common.RunUI(() =>
                {
                    result = MessageBox.Show(warningMsg, Common.GetResString("MainTitle"), MessageBoxButton.YesNo);
                });

                if (result == MessageBoxResult.No)
                {
                    CyraVan.Trace("Leave");
                    return;
                }
            }

            string errMsg = string.Empty;
            // The return value of Download is not stored, and errMsg is not read afterwards.
            Common.Engine.MegaExplorer.Download(srcPaths, targetPath, ref errMsg);

            CyraVan.Info(string.Format("{0} Download", ret ? "Sucess" : "Failed"));
        }
    }
}
