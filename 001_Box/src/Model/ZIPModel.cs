/*
 * Shapes a server response for download-link settings: DownloadLinkModel carries result and
 * message text, and its data holds downLinkPolicy. DownloadLinkPolicy is a bindable model whose
 * setters raise change notifications. Two of its setters read useDefault, so that flag must be set
 * before limitDate and PwdChecked for them to follow it.
 */
using System;
using System.Windows;

namespace Box.Model
{
    /// <summary>
    /// 다운로드 링크 공유 정보 설정 (예외 사항)
    /// </summary>
    public class DownloadLinkModel
    {
        public string result { get; set; }
        public string msg { get; set; }
        public ServerPolicyDdata data { get; set; }
    }

    /// <summary>
    /// 서버에서 POST 요청 값 반환 리턴
    /// </summary>
    public class ServerPolicyDdata
    {
        public DownloadLinkPolicy downLinkPolicy { get; set; }
    }

    /// <summary>
    /// 다운로드 제한 사항 리스트
    /// </summary>
    public class DownloadLinkPolicy : GartaNo.Projects.Member.ModelBase
    {
        private string _limitCount;
        private string _limitDate;
        private DateTime _StartDate;
        private DateTime _EndDate;
        private bool _useDefault;
        private string _approveNotice;
        private bool _PwdChecked;
        private bool _NolimitDate;
        private string _Reason;

        public string limitCount
        {
            get { return _limitCount; }
            set
            {
                _limitCount = value;
                OnPropertyChanged("limitCount");
            }
        }
        public string limitDate
        {
            get { return _limitDate; }
            set
            {
                // Only when useDefault is already true is the text parsed with Convert.ToDateTime
                // and copied into StartDate. In that case it must be a valid date, because empty
                // or malformed text throws FormatException. With useDefault false, the text is
                // stored as is.
                _limitDate = value;
                //만료 설정 사용안함이 설정되었을 경우 만료일 안보이도록 코드수정
                if (useDefault)
                {
                    //만료기간 사용함이 설정되었을때
                    DateTime date = Convert.ToDateTime(limitDate);
                    StartDate = date;
                }

                OnPropertyChanged("limitDate");
            }
        }

        public DateTime StartDate
        {
            get { return _StartDate; }
            set
            {
                _StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                _EndDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// Setting this does not revise StartDate or PwdChecked; those react only when limitDate or
        /// PwdChecked are themselves set.
        /// </summary>
        public bool useDefault
        {
            get { return _useDefault; }
            set
            {
                _useDefault = value;
                OnPropertyChanged("limitDate");
            }
        }

        public string approveNotice
        {
            get { return _approveNotice; }
            set
            {
                _approveNotice = value;
                OnPropertyChanged("limitDate");
            }
        }

        public bool PwdChecked
        {
            get { return _PwdChecked; }
            set
            {
                // While useDefault is true, the value is forced to true whatever was assigned.
                // Setting useDefault later does not change a value stored earlier.
                if (useDefault) _PwdChecked = true;
                else _PwdChecked = value;
                OnPropertyChanged("PwdChecked");
            }
        }

        public bool NolimitDate
        {
            get { return _NolimitDate; }
            set
            {
                _NolimitDate = value;
                OnPropertyChanged("NolimitDate");
            }
        }

        public string Reason
        {
            get { return _Reason; }
            set
            {
                _Reason = value;
                OnPropertyChanged("Reason");
            }
        }

        public Visibility ReasonVisibility
        {
            get
            {
                // Read from the shared WebPolicy on every get, and no change notification is
                // raised for it.
                return (Common.Instance.WebPolicy.UseDownloadLinklist) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 다운로드 사용 가능한 횟수 설정
        /// </summary>
        public string LinklimitCount { get; set; }
        /// <summary>
        /// 다운로드 사용 가능한 날짜 설정
        /// </summary>
        public string LinkLimitDate { get; set; }
      

        public DownloadLinkPolicy()
        {
            _limitCount = string.Empty;
            _limitDate = string.Empty;
            // Date drops the time of day, so the defaults are midnight tomorrow and midnight 90
            // days from today, in local time.
            _StartDate = DateTime.Now.Date.AddDays(1);
            _EndDate = DateTime.Now.Date.AddDays(90);
            _useDefault = false;
            _approveNotice = string.Empty;
            _PwdChecked = false;
            _NolimitDate = false;
            _Reason = string.Empty;
        }
    }
}
