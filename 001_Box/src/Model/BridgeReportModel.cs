using System.Threading;
using Box.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Box.Model
{
    /// <summary>
    /// The engine's report callback, handed to BridgeWrapper.Init.
    /// </summary>
    public class BridgeReportModel
    {
        #region Definitions
        /// <summary>
        /// These codes must match the values the storage driver sends to Report.
        /// </summary>
        internal const int BRIDGE_REPORT_MOUNT = 1;
        internal const int BRIDGE_REPORT_UNMOUNT = 100;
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
        #endregion

        /// <summary>
        /// Returns 1 when the user allows a trust explorer action, -1 when they refuse, and 0 for
        /// every other code. Mount reports go to the main window, a take-out request opens the
        /// export view.
        /// </summary>
        public int Report(ushort code, string param1, string param2)
        {
            if (code == LOCAL_FILEDOWNLOAD_PROGRESS || code == LOCAL_FILEUPLOAD_PROGRESS ||
                code == BRIDGE_REPORT_TRANSFER_LOCAL_TO_SERVER_PROGRESS || code == BRIDGE_REPORT_TRANSFER_SERVER_TO_LOCAL_PROGRESS)
                GartaNo.Util.CyraVan.Debug($"Enter code={code}, param1={param1}, param2={param2}");
            else
                GartaNo.Util.CyraVan.Info($"Enter code={code}, param1={param1}, param2={param2}");

            switch (code)
            {
                case BRIDGE_REPORT_MOUNT:
                case BRIDGE_REPORT_UNMOUNT:
                case BRIDGE_REPORT_MOUNT_FAILED:
                case BRIDGE_REPORT_MOUNT_FAILED_ERROR_CONNECT_SERVER:
                case BRIDGE_REPORT_MOUNT_FAILED_ERROR_CLIENT_VERSION:
                    (Common.Main_Window as MainWindow)?.Report_MainviewEvent(this, new ReportEventArg { Data = new ReportData { Code = code, Param1 = param1, Param2 = param2 } });
                    break;

                case BRIDGE_REPORT_UNREGISTERED_SESSION:
                    Common.Instance.BridgeWrapperController.RegisterSession();
                    break;

                case BRIDGE_REPORT_REQUEST_TAKEOUT_DOCUMENTS:
                    Common.RunUI(() =>
                    {
                        View.ExportView view = new View.ExportView();
                        ((ExportViewModel)view.DataContext).ExportData.SetExportData(new ReportData { Code = code, Param1 = param1, Param2 = param2 });
                        view.ShowDialog();
                    });
                    break;

                case BRIDGE_REPORT_QUERY_TRUSTFILE_EXPLORER_ACTIONS:
                    var model = JsonConvert.DeserializeObject<TrustExplorerReportModel>(JObject.Parse(param1).ToString());
                    // Blocks until the user answers, so the driver waits on the decision.
                    return Common.Instance.ShowMessageBox(model.Message, null, Message_ViewModel.ButtonType.TYPE_OKCANCEL, model.Title) ? 1 : -1;

                case BRIDGE_REPORT_REFRESH_EXPLORER:
                    Common.RefreshWindowsExplorer();
                    break;
            }
            return 0;
        }
    }
}
