/*
 * Turns numeric status codes, each sent with two string parameters, into UI and system actions:
 * Report logs every call and then switches on the code. A mount report refreshes shell icon
 * overlays, kills explorer processes, builds the tray icon (and the setup window for admins),
 * stores the drive info and, when a drive letter is given, opens that drive in explorer.
 * Product-key, live-update and explorer-refresh codes are each handed to one Common.Instance
 * method through Common.RunUI. A trust-explorer query builds a TrustExplorerModel from JSON in
 * param1 and returns the user's OK or cancel as 1 or -1.
 */
using System.Diagnostics;
using System.Threading;

namespace BoxMini.Model
{
    public class BridgeReportModel
    {
        #region Definitions
        const int BRIDGE_REPORT_MOUNT = 1;
        const int BRIDGE_REPORT_UNMOUNT = 100;
        const int BRIDGE_REPORT_LOCK = 2;
        const int BRIDGE_REPORT_UNREGISTERED_SESSION = 3;
        const int BRIDGE_REPORT_LOCK_WITH_INVALID_SESSION = 4;
        const int BRIDGE_REPORT_MOUNT_FAILED = 5;
        const int BRIDGE_REPORT_MOUNT_FAILED_ERROR_CONNECT_SERVER = 10;
        const int BRIDGE_REPORT_MOUNT_FAILED_ERROR_CLIENT_VERSION = 11;
        const int BRIDGE_REPORT_INVALID_PRODUCT_KEY = 12;
        const int BRIDGE_REPORT_DRIVE_IS_FULL = 20;

        const int BRIDGE_REPORT_REQUEST_TAKEOUT_DOCUMENTS = 1001;
        const int BRIDGE_REPORT_NOTIFY_BLOCKING_OUTFLOW = 1002;

        const int LOCAL_FILEDOWNLOAD_START = 200;
        const int LOCAL_FILEDOWNLOAD_PROGRESS = 201;
        const int LOCAL_FILEDOWNLOAD_CLOSE = 202;
        const int LOCAL_FILEDOWNLOAD_ERROR = 203;

        const int LOCAL_FILEUPLOAD_START = 210;
        const int LOCAL_FILEUPLOAD_PROGRESS = 211;
        const int LOCAL_FILEUPLOAD_CLOSE = 212;
        const int LOCAL_FILEUPLOAD_ERROR = 213;

        const int BRIDGE_REPORT_TRY_TO_FORMAT = 300;
        const int BRIDGE_REPORT_EJECTED = 301;

        const int BRIDGE_REPORT_APPROVED_TAKEOUT_DOCUMENT_DOWNLOAD_START = 400;
        const int BRIDGE_REPORT_APPROVED_TAKEOUT_DOCUMENT_DOWNLOADING = 401;
        const int BRIDGE_REPORT_APPROVED_TAKEOUT_DOCUMENT_DOWNLOAD_END = 402;
        const int BRIDGE_REPORT_APPROVED_TAKEOUT_DOCUMENT_DOWNLOAD_END_WITH_ERROR = 403;

        const int BRIDGE_REPORT_TRANSFER_LOCAL_TO_SERVER_START = 601;
        const int BRIDGE_REPORT_TRANSFER_LOCAL_TO_SERVER_PROGRESS = 602;
        const int BRIDGE_REPORT_TRANSFER_LOCAL_TO_SERVER_END = 603;
        const int BRIDGE_REPORT_TRANSFER_LOCAL_TO_SERVER_END_WITH_ERROR = 604;

        const int BRIDGE_REPORT_TRANSFER_SERVER_TO_LOCAL_START = 611;
        const int BRIDGE_REPORT_TRANSFER_SERVER_TO_LOCAL_PROGRESS = 612;
        const int BRIDGE_REPORT_TRANSFER_SERVER_TO_LOCAL_END = 613;
        const int BRIDGE_REPORT_TRANSFER_SERVER_TO_LOCAL_END_WITH_ERROR = 614;

        // 파일 탐색기 보안 기능 요청
        const int BRIDGE_REPORT_QUERY_TRUSTFILE_EXPLORER_ACTIONS = 800;
        
        const int BRIDGE_REPORT_REFRESH_EXPLORER = 1017;

        const int BRIDGE_REPORT_EXPIRED_PRODUCTKEY = 1018;
        const int BRIDGE_REPORT_INVALID_PRODUCTKEY = 1019;

        const int BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILE_SUCCESS = 920;
        const int BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILEINFO_ERROR = 921;
        const int BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILE_OPEN_ERROR = 922;
        const int BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILE_READ_ERROR = 923;
        const int BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILE_WRITE_ERROR = 924;

        const int BRIDGE_REPORT_LIVEUPDATE_UPLOADFILE_SUCCESS = 930;
        const int BRIDGE_REPORT_LIVEUPDATE_UPLOADFILEINFO_ERROR = 931;
        const int BRIDGE_REPORT_LIVEUPDATE_UPLOADFILE_SIZE_ERROR = 932;
        const int BRIDGE_REPORT_LIVEUPDATE_UPLOADFILE_OPEN_ERROR = 933;
        const int BRIDGE_REPORT_LIVEUPDATE_UPLOADFILE_WRITE_ERROR = 934;

        #endregion

        /// <summary>
        /// 관리자 설정 창을 띄운다.
        /// </summary>
        public void ShowAdmin()
        {
            Common.ShowAdminSetupWindow();
        }

        /// <summary>
        /// Returns 1 or -1 only for the trust-explorer query, by the user's answer, and 0 for every
        /// other code; param2 is only written to the log.
        /// </summary>
        public int Report(ushort code, string param1, string param2)
        {
            // Only the two local progress codes are logged at Debug; every other code, handled or
            // not, is logged at Info on entry.
            if (code == LOCAL_FILEDOWNLOAD_PROGRESS ||
               code == LOCAL_FILEUPLOAD_PROGRESS)
            {
                GartaNo.Util.CyraVan.Debug($"Enter code={code}, param1={param1}, param2={param2}");
            }
            else
            {
                GartaNo.Util.CyraVan.Info($"Enter code={code}, param1={param1}, param2={param2}");
            }

            switch (code)
            {
                // 드라이브가 마운트 되었을 때 호출
                case BRIDGE_REPORT_MOUNT:

                    // The Team overlays ahead of the others, before the explorer below restarts and reads them.
                    Common.CheckShellIconOverlay();
                    // 탐색기 종료
                    Common.Instance.KillProcess("explorer");
                    Thread.Sleep(BRIDGE_REPORT_UNMOUNT);

                    // 메인에서 Invoke
                    Common.RunUI(() =>
                    {
                        // 트레이 아이콘 생성
                        Common.CreateTrayIcon();

                        // 라우팅 표시 필요
                        if (Common.Instance.IsAdmin)
                        {
                            GartaNo.Util.CyraVan.Info($"BRIDGE_REPORT_MOUNT => ShowAdminSetupWindow()");
                            Common.ShowAdminSetupWindow();
                        }
                    });

                    GartaNo.Util.CyraVan.Info($"Mount : {param1}");

                    // 연결 정보를 전역 저장소에 보관
                    Common.SetRegistryMountDriveInfo(param1);


                    // IsMounted is set even when param1 is blank; only opening the drive window
                    // depends on having a letter.
                    Common.Instance.IsMounted = true;
                    if (!string.IsNullOrWhiteSpace(param1))
                    {
                        // param1 is taken as a drive letter, so "Z" becomes the argument Z:\ and
                        // explorer opens the root of the mounted drive.
                        Process.Start("explorer.exe", $"{param1}:\\");
                    }

                    break;

                // 드라이브가 언마운트 되었을 때 호출
                case BRIDGE_REPORT_UNMOUNT:
                    // Unmount only logs; IsMounted is not reset here.
                    GartaNo.Util.CyraVan.Info($"UnMount : {param1}");
                    break;

                // Format attempts and full-drive reports make the same DisplayError call, with no
                // owner, zero and empty strings, so only the code tells them apart.
                case BRIDGE_REPORT_TRY_TO_FORMAT:
                    Common.DisplayError(null, code, 0, "", "");
                    break;

                case BRIDGE_REPORT_DRIVE_IS_FULL:
                    Common.DisplayError(null, code, 0, "", "");
                    break;

                // This and the following cases each forward to one Common.Instance method inside
                // Common.RunUI and then return 0.
                case BRIDGE_REPORT_REFRESH_EXPLORER:
                    Common.RunUI(() =>
                    {
                        Common.Instance.RefreshExplorer();
                    });
                    break;

                case BRIDGE_REPORT_EXPIRED_PRODUCTKEY:
                    Common.RunUI(() =>
                    {
                        Common.Instance.ExpiredProductkeyMessage();
                    });
                    break;

                case BRIDGE_REPORT_INVALID_PRODUCTKEY:
                    Common.RunUI(() =>
                    {
                        Common.Instance.InvalidProductkeyMessage(null);
                    });
                    break;

                case BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILE_SUCCESS:
                    Common.RunUI(() =>
                    {
                        Common.Instance.LiveUpdateDownloadFileSuccess();
                    });
                    break;

                // The four download error codes share one handler; the lambda captures code, so
                // the handler learns which one occurred, for example 923 for a read error.
                case BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILEINFO_ERROR:
                case BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILE_OPEN_ERROR:
                case BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILE_READ_ERROR:
                case BRIDGE_REPORT_LIVEUPDATE_DOWNLOADFILE_WRITE_ERROR:
                    Common.RunUI(() =>
                    {
                        Common.Instance.LiveUpdateDownloadFileError(code);
                    });
                    break;

                case BRIDGE_REPORT_LIVEUPDATE_UPLOADFILE_SUCCESS:
                    Common.RunUI(() =>
                    {
                        Common.Instance.LiveUpdateUploadFileSuccess();
                    });
                    break;

                // As with downloads, the four upload error codes share one handler that receives
                // the code, for example 932 for a size error.
                case BRIDGE_REPORT_LIVEUPDATE_UPLOADFILEINFO_ERROR:
                case BRIDGE_REPORT_LIVEUPDATE_UPLOADFILE_SIZE_ERROR:
                case BRIDGE_REPORT_LIVEUPDATE_UPLOADFILE_OPEN_ERROR:
                case BRIDGE_REPORT_LIVEUPDATE_UPLOADFILE_WRITE_ERROR:
                    Common.RunUI(() =>
                    {
                        Common.Instance.LiveUpdateUploadFileError(code);
                    });
                    break;

                case BRIDGE_REPORT_QUERY_TRUSTFILE_EXPLORER_ACTIONS:

                    // param1 must hold a JSON object: it is parsed with JObject.Parse, turned back
                    // into text and deserialized, and text that is not an object makes Parse throw
                    // out of Report.
                    var model = Newtonsoft.Json.JsonConvert.DeserializeObject<TrustExplorerModel>(Newtonsoft.Json.Linq.JObject.Parse(param1).ToString());

                    // Unlike the other UI cases, this message box is not wrapped in Common.RunUI,
                    // and its bool result decides the return value. Building Message needs a
                    // non-null Command and at least one file.
                    if (Common.Instance.ShowMessageBox(null, model.Title, model.Message, BoxMini.ViewModel.MessageViewModel.ButtonType.TYPE_OKCANCEL))
                    {
                        return 1;
                    }
                    
                    return -1;
            }

            // Codes without a case, and every handled case except the trust query, end here with
            // 0.
            return 0;
        }
    }
}
