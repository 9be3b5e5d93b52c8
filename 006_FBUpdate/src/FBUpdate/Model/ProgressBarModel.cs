namespace FBUpdate.Model
{
    /// <summary>
    /// The status line and the total progress (0-100) of the run.
    /// </summary>
    public class ProgressBarModel : ModelBase
    {
        private string _Log = string.Empty;

        public string Log
        {
            get { return _Log; }
            set
            {
                _Log = value;

                OnPropertyChanged("Log");
            }
        }

        private int _progress = 0;

        public int progress
        {
            get { return _progress; }
            set
            {
                _progress = value;

                OnPropertyChanged("progress");
            }
        }
    }
}
