/*
 * Models an export request for binding: ExportModel holds the current ExportDataModel, fills it
 * from a ReportData's JSON parameters or replaces it outright, and opens a PDF viewer window for
 * one file. ExportDataModel carries approver, requester, reason and timestamps, maps a numeric
 * status text to ExportType and derives a result label and colour from that type. ExportFileModel
 * describes one file and whether the user gave it a new name; PopupExportDate holds the date range
 * and picker bounds for a search popup. The remaining small classes are plain data holders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GartaNo;
using GartaNo.Util;
using Box.Ctrl;
using Box.defines;

namespace Box.Model
{
    /// <summary>
    /// ApprovalTakeoutResult Class
    /// </summary>
    internal class ApprovalTakeoutResult
    {
        public bool result { get; set; }
        public string error_msg { get; set; }
        public string error_code { get; set; }
    }

    #region << ExportModel Class >>

    /// <summary>
    /// ExportModel Class
    /// </summary>
    public class ExportModel : ModelBase
    {
        #region << memebr >>

        /// <summary>
        /// Starts with an empty instance, so Data.Files can be filled without first assigning Data.
        /// </summary>
        private ExportDataModel _Data = new ExportDataModel();
        /// <summary>
        /// 반출 정보
        /// </summary>
        public ExportDataModel Data
        {
            get { return _Data; }
            set
            {
                _Data = value;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Unlike Data, Item raises no change notification, so bindings do not see later
        /// assignments.
        /// </summary>
        public ExportDataModel Item { get; set; }

        /// <summary>
        /// Holds the ReportData last given to SetExportData; it stays null until that overload
        /// runs.
        /// </summary>
        public ReportData Exportinfo { get; set; } = null;

        #endregion

        #region << Set Method >>

        /// <summary>
        /// 반출에 필요한 자료 세팅
        /// </summary>
        public void SetExportData(ReportData data)
        {
            // Param1 must be a JSON object whose files key holds an array of file entries; if the
            // parse, the lookup or the deserialisation fails, the exception reaches the caller
            // because nothing here catches it.
            Exportinfo = data;
            Data.Type = ExportType.Export;
            JObject param = JObject.Parse(data.Param1);
            List<ExportFileModel> files = JsonConvert.DeserializeObject<List<ExportFileModel>>(param["files"].ToString());
            // Entries are appended to the existing Data.Files rather than replacing it, so two
            // calls leave both batches in the list; each Add raises the collection's own change
            // event.
            foreach (ExportFileModel file in files)
            {
                Data.Files.Add(file);
            }
        }

        public void SetExportData(ExportDataModel data)
        {
            // Replaces the whole Data object and raises Data's notification, whereas the
            // ReportData overload keeps Data and only adds files to it.
            Data = data;
        }

        /// <summary>
        /// 반출 요청
        /// </summary>
        /// <param name="obj"></param>
        public void RequestExport(object obj)
        {

        }

        /// <summary>
        /// 반출 승인
        /// </summary>
        /// <param name="obj"></param>
        public void ApproveExport(object obj)
        {

        }

        /// <summary>
        /// 반출 거부
        /// </summary>
        /// <param name="obj"></param>
        public void RejectExport(object obj)
        {

        }

        #endregion

        #region << File Download Method >>

        /// <summary>
        /// 파일 다운로드
        /// </summary>
        /// <param name="obj"></param>
        public void DownloadFile(object obj)
        {

        }

        #endregion


        #region <<서버 통신 >>

        /// <summary>
        /// popupWindow 에서 Open to PDF
        /// </summary>
        /// <param name="info"></param>
        public void Popup_OpenFileasPDF(ExportFileModel info)
        {
            // A null entry just returns; otherwise each call opens a new, non-modal viewer window
            // and returns at once, so repeated calls stack windows.
            if (info == null)
                return;
            PopupWindows.FileOpenasPDFWindow window = new PopupWindows.FileOpenasPDFWindow();
            window.Initialize(info);
            window.Show();
        }

        #endregion
    }

    #endregion

    #region << ExportDataModel Class >>

    /// <summary>
    /// ExportDataModel Class
    /// </summary>
    public class ExportDataModel : ModelBase
    {
        #region << member >>

        private string _approval_comment = string.Empty;

        /// <summary>
        /// 승인자 코멘트
        /// </summary>
        public string Approval_comment
        {
            get { return _approval_comment; }
            set
            {
                _approval_comment = value;
                OnPropertyChanged(nameof(Approval_comment));
            }
        }

        private string _approver = string.Empty;

        /// <summary>
        /// 승인자
        /// </summary>
        public string Approver
        {
            get { return _approver; }
            set
            {
                _approver = value;
                OnPropertyChanged(nameof(Approver));
            }
        }

        /// <summary>
        /// 승인자 사용자 아이디
        /// </summary>
        private string approver_user_id = string.Empty;
        public string Approver_user_id
        {
            get { return approver_user_id; }
            set
            {
                approver_user_id = value;
                OnPropertyChanged(nameof(Approver_user_id));
            }
        }

        private string _approver_user_name = string.Empty;

        /// <summary>
        /// 승인자 사용자 이름
        /// </summary>
        public string Approver_user_name
        {
            get { return _approver_user_name; }
            set
            {
                _approver_user_name = value;
                OnPropertyChanged(nameof(Approver_user_name));
            }
        }

        private string _created_at = string.Empty;

        /// <summary>
        /// 생성 시각
        /// </summary>
        public string Created_at
        {
            // The raw text is stored as given and trimmed on every read by ParsingDate, which
            // keeps only its first two space-separated parts.
            get { return ParsingDate(_created_at); }
            set
            {
                _created_at = value;
                OnPropertyChanged(nameof(Created_at));
            }
        }

        /// <summary>
        /// 수정 시각
        /// </summary>
        private string _modified_at = string.Empty;
        public string Modified_at
        {
            get { return ParsingDate(_modified_at); }
            set
            {
                _modified_at = value;
                OnPropertyChanged(nameof(Modified_at));
            }
        }

        private string _reason = string.Empty;

        /// <summary>
        /// 반출 사유
        /// </summary>
        public string Reason
        {
            get { return _reason; }
            set
            {
                _reason = value;
                OnPropertyChanged(nameof(Reason));
            }
        }

        private string _requester = string.Empty;

        /// <summary>
        /// 반출 요청자
        /// </summary>
        public string Requester
        {
            get { return _requester; }
            set
            {
                _requester = value;
                OnPropertyChanged(nameof(Requester));
            }
        }

        public bool RequesterCompareLoginID
        {
            get
            {
                // Recomputed on every read by comparing Common.Instance.LoginID with Requester
                // using ordinal string equality; no change notification is raised when either
                // value changes.
                if (Common.Instance.LoginID.Equals(Requester))
                    return true;
                else return false;
            }
        }

        private string _requester_user_name = string.Empty;

        /// <summary>
        /// 반출 요청자 이름
        /// </summary>
        public string Requester_user_name
        {
            get { return _requester_user_name; }
            set
            {
                _requester_user_name = value;
                OnPropertyChanged(nameof(Requester_user_name));
            }
        }

        public string Status
        {
            set
            {
                // Status is write-only and only drives Type: "1" gives Request, "2" Approve, "3"
                // Reject, and any other text, such as "0", gives Export.
                if (value.ToString().Equals("1"))
                    Type = ExportType.Request;
                else if (value.ToString().Equals("2"))
                    Type = ExportType.Approve;
                else if (value.ToString().Equals("3"))
                    Type = ExportType.Reject;
                else
                    Type = ExportType.Export;

                OnPropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// These three are plain auto-properties with no change notification.
        /// </summary>
        public string Takeout_ID { get; set; }
        public string Server_address { get; set; }
        public string Service_port { get; set; }

        #endregion

        #region << RequestApprove bool >>
        /// <summary>
        /// 정책_반출시 승인여부
        /// </summary>
        public bool RequestApprove { get; set; } = Common.Instance.WebPolicy.RequestApprove;
        #endregion


        #region << 반출 Type >>
        /// <summary>
        /// Defaults to Export, the same value any unrecognised Status text yields.
        /// </summary>
        private ExportType _Type = ExportType.Export;
        /// <summary>
        /// 반출 구분
        /// </summary>
        public ExportType Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                OnPropertyChanged(nameof(Type));
                // Export_Result and Export_ResultColor are computed from Type and have no setters,
                // so they are announced here for their bindings to re-read.
                OnPropertyChanged(nameof(Export_Result));
                OnPropertyChanged(nameof(Export_ResultColor));
            }
        }

        /// <summary>
        /// 반환 결과
        /// </summary>
        public string Export_Result
        {
            get
            {
                // Labels are looked up in application resources by key; a missing key or a
                // non-string resource gives null. Export and any other value fall to the default
                // and show the Request label.
                switch (Type)
                {
                    case ExportType.Request:
                        return Application.Current.Resources["Request"] as string;
                    case ExportType.Approve:
                        return Application.Current.Resources["Approve"] as string;
                    case ExportType.Reject:
                        return Application.Current.Resources["Reject"] as string;
                    default: return Application.Current.Resources["Request"] as string;
                }
            }
        }

        /// <summary>
        /// 반환 결과 컬러
        /// </summary>
        public string Export_ResultColor
        {
            get
            {
                // Request and the default share the #444444 code, Approve maps to Red and Reject
                // to Blue, all returned as colour strings.
                switch (Type)
                {
                    case ExportType.Request:
                        return "#444444";
                    case ExportType.Approve:
                        return "Red";
                    case ExportType.Reject:
                        return "Blue";
                    default: return "#444444";
                }
            }
        }
        #endregion

        /// <summary>
        /// ParsingDate Method
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string ParsingDate(string value)
        {
            string result = string.Empty;
            // Null becomes empty text before splitting so Split has input; for example "A B C"
            // gives "A B", "A" gives "A", and null or empty gives empty text.
            string[] date = (value ?? string.Empty).Split(' ');
            if (!string.IsNullOrEmpty(value))
                result = date.Length > 1 ? $"{date[0]} {date[1]}" : date[0];

            return result;
        }

        /// <summary>
        /// Starts as an empty collection; replacing it through the setter raises Files'
        /// notification, while adding items raises only the collection's own events.
        /// </summary>
        private ObservableCollection<ExportFileModel> _files = new ObservableCollection<ExportFileModel>();

        /// <summary>
        /// 파일
        /// </summary>
        public ObservableCollection<ExportFileModel> Files
        {
            get { return _files; }
            set
            {
                _files = value;
                OnPropertyChanged(nameof(Files));
            }
        }
    }

    #endregion

    #region << ExportFileModel Class >>

    /// <summary>
    /// ExportFileModel Class
    /// </summary>
    public class ExportFileModel
    {
        /// <summary>
        /// 반출 번호
        /// </summary>
        public string Takeout_ID { get; set; }

        /// <summary>
        /// 파일 해쉬
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// 파일 위치
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 논리적 경로
        /// </summary>
        public string Logical_path { get; set; }

        /// <summary>
        /// 원본 파일 경로
        /// </summary>
        public string Path { get; set; }

        #region << Property >>

        /// <summary>
        /// 파일 이름
        /// </summary>
        public string Filename { get { return System.IO.Path.GetFileName(Path); } }

        /// <summary>
        /// Null until a new name is assigned; ChangeFileName raises no change notification.
        /// </summary>
        private string _changeFileName = null;

        /// <summary>
        /// 수정된 다른이름
        /// </summary>
        public string ChangeFileName
        {
            get { return _changeFileName; }
            set { _changeFileName = value; }
        }

        /// <summary>
        /// 이름 편집 T/F
        /// </summary>
        public bool IsChangeFileName
        {
            get
            {
                // True only when a non-blank new name differs from Filename by ordinal comparison:
                // with Path ending in b.txt, a new name of b.txt gives false and c.txt gives true;
                // a blank or null new name gives false.
                if (!string.IsNullOrWhiteSpace(ChangeFileName))
                {
                    return (Filename != ChangeFileName);
                }
                return false;
            }
        }
        #endregion
    }

    #endregion

    /// <summary>
    /// TakeoutIDList Class
    /// </summary>
    public class TakeoutIDList
    {
        public List<TakeoutID> takeouts { get; set; }
    }

    /// <summary>
    /// TakeoutID Class
    /// </summary>
    public class TakeoutID
    {
        /// <summary>
        /// TakeoutID
        /// </summary>
        public string takeout_id { get; set; }
    }

    /// <summary>
    /// DownloadProgress Class
    /// </summary>
    public class DownloadProgress : EventArgs
    {
        public string progress { get; set; }
    }

    #region << PopupExportDate Class >>

    /// <summary>
    /// PopupExportDate Class
    /// </summary>
    public class PopupExportDate : ModelBase
    {
        private string _exportBeginDate = string.Empty;
        /// <summary>
        /// 조회 시작일
        /// </summary>
        public string ExportBeginDate
        {
            get 
            { 
                // Only the text before the first space is returned, so "A B" reads as "A"; a value
                // with no space comes back whole, while the setter keeps the full text.
                string[] date = _exportBeginDate.Split(' ');
                return date[0];
            }
            set
            {
                _exportBeginDate = value;
                OnPropertyChanged(nameof(ExportBeginDate));
            }
        }
        private string _exportEndDate = string.Empty;
        /// <summary>
        /// 조회 종료일
        /// </summary>
        public string ExportEndDate
        {
            get
            {
                string[] date = _exportEndDate.Split(' ');
                // Same rule as ExportBeginDate: only the part before the first space is returned.
                return date[0];
            }
            set
            {
                _exportEndDate = value;
                OnPropertyChanged(nameof(ExportEndDate));
            }
        }

        /// <summary>
        /// Field initialisers run once per instance: the display start is two months before
        /// construction time and keeps the current time of day, while the display end is today's
        /// date at midnight.
        /// </summary>
        private DateTime _displayDateStart = DateTime.Now.AddMonths(-2);
        public DateTime DisplayDateStart
        {
            get { return _displayDateStart; }
            set
            {
                _displayDateStart = value;
                OnPropertyChanged(nameof(DisplayDateStart));
            }
        }

        private DateTime _displayDateEnd = DateTime.Now.Date;
        public DateTime DisplayDateEnd
        {
            get { return _displayDateEnd; }
            set
            {
                _displayDateEnd = value;
                OnPropertyChanged(nameof(DisplayDateEnd));
            }
        }

        /// <summary>
        /// The selected range starts with the same defaults as the display range, each evaluated
        /// separately at construction.
        /// </summary>
        private DateTime _BeginSelectedDate = DateTime.Now.AddMonths(-2);
        public DateTime BeginSelectedDate
        {
            get { return _BeginSelectedDate; }
            set
            {
                _BeginSelectedDate = value;
                OnPropertyChanged(nameof(BeginSelectedDate));
            }
        }


        private DateTime _EndSeletedDate = DateTime.Now.Date;
        public DateTime EndSeletedDate
        {
            get { return _EndSeletedDate; }
            set
            {
                 _EndSeletedDate = value;
                OnPropertyChanged(nameof(EndSeletedDate));
            }
        }

       
    }
    #endregion
}
