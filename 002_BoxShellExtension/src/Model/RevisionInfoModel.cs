/*
 * One row of the revision list: version, date, size, user and memo, all as text. Only Memo raises
 * PropertyChanged when set, so a bound view refreshes the memo alone.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BoxShellExtension.Model
{
    public class RevisionInfoModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged( string info )
        {
            if( null != PropertyChanged )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( info ) );
            }
        }

        public string Ver { get; set; }
        public string Date { get; set; }
        public string Size { get; set; }
        public string User { get; set; }
        public string Memo { get { return _memo; }
            set
            {
                _memo = value;
                OnPropertyChanged(nameof(Memo));
           }
         }
        /// <summary>
        /// Public backing field; writing it directly skips the notification.
        /// </summary>
        public string _memo = "";
    }
}
