/*
 * Holds one row of a download-link file list for data binding: a count text, the file's full path
 * and name, its link URL and a check flag. Every setter stores the value and then raises a change
 * notification through ModelBase's OnPropertyChanged, even when the new value equals the old one.
 */
namespace Box.Model
{
    /// <summary>
    /// DownloadLinkFiles Class
    /// </summary>
    public class DownloadLinkFiles : ModelBase
    {
        #region << member >>

        /// <summary>
        /// Num is kept as text rather than a number, so callers format the count themselves; it
        /// starts empty, not null.
        /// </summary>
        private string _Num = string.Empty;
        /// <summary>
        /// 선택한 리스트 아이템 갯수
        /// </summary>
        public string Num
        {
            get { return _Num; }
            set
            {
                _Num = value;
                OnPropertyChanged(nameof(Num));
            }
        }

        private string _FilePath = string.Empty;
        /// <summary>
        /// 파일 Full Path
        /// </summary>
        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                _FilePath = value;
                OnPropertyChanged(nameof(FilePath));
            }
        }

        private string _FileName = string.Empty;
        /// <summary>
        /// 파일 이름
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        private string _LinkUrl = string.Empty;
        /// <summary>
        /// 링크 URL
        /// </summary>
        public string LinkUrl
        {
            get { return _LinkUrl; }
            set
            {
                _LinkUrl = value;
                OnPropertyChanged(nameof(LinkUrl));
            }
        }


        /// <summary>
        /// Starts true, so a newly created row is already checked until the user clears it.
        /// </summary>
        private bool _IsSelected = true;
        /// <summary>
        /// 파일 체크 여부
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }


        #endregion
    }
}
