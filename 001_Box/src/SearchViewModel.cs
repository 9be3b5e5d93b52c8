/*
 * Holds one bindable flag that shows or hides the search-loading popup. Every assignment raises
 * PropertyChanged on the calling thread.
 */
using System.ComponentModel;
using System;

namespace Box
{
    public class SearchViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #region 검색결과 로딩중, 마운트전체 찾기 중 문구 띄우기 bool
        private bool _PopupSearchLoding_IsOpen = false;
        /// <summary>
        /// The setter raises the notification even when the new value equals the old one, so
        /// bindings refresh on every assignment.
        /// </summary>
        public bool PopupSearchLoding_IsOpen
        {
            get { return _PopupSearchLoding_IsOpen; }
            set
            {
                _PopupSearchLoding_IsOpen = value;
                NotifyPropertyChanged("PopupSearchLoding_IsOpen");
            }
        }
        #endregion
    }
}
