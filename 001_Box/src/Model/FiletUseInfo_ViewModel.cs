using System;
using System.ComponentModel;

namespace Box.Model
{
	/// <summary>
	/// Holds the usage mode of the selected file and exposes its display text for binding.
	/// </summary>
	public class FiletUseInfo_ViewModel : INotifyPropertyChanged
	{
	#region << Enum Object>>

	    /// <summary>
	    /// Enum FileMode
	    /// </summary>
	    public enum FileMode
        {
            /// <summary>
            /// Members follow declaration order, so MODE_NONE is 0 through MODE_SECURE_EDITE at 4.
            /// </summary>
            MODE_NONE,
            MODE_SECURE,
            MODE_EDITE,
            MODE_ACCESS,
            MODE_SECURE_EDITE
        };
 	    
        /// <summary>
        /// 선택된 파일의 mode 상태값
        /// </summary>
		private FileMode mode = FileMode.MODE_NONE;

        /// <summary>
        /// mode 상태값 
        /// </summary>
		public FileMode Mode
		{
			get { return mode; }
			set
			{
				mode = value;
                // An empty name tells WPF that all properties changed, so the derived Status
                // refreshes too.
                OnPropertyChanged("");
			}
		}
		
		/// <summary>
		/// 선택된 파일의 상태 - View단 바인딩될 데이터
		/// </summary>
		public string Status
		{
			get
			{
                switch (Mode)
                {
	                case FileMode.MODE_SECURE:
		                return "보안";
	                case FileMode.MODE_EDITE:
		                return "편집";
	                case FileMode.MODE_ACCESS:
		                return "열람";
	                case FileMode.MODE_SECURE_EDITE:
		                return "보안/편집";
					default:
						// MODE_NONE and unknown values show no status text.
						return string.Empty;
                }
			}
		}

		/// <summary>
		/// 상태 정보가 포함된 파일의 Path
		/// </summary>
		private string filePath = string.Empty;
		/// <summary>
		/// 상태 정보가 포함된 파일의 Path
		/// </summary>
		public string FilePath
		{
			get { return filePath; }
			set
			{
				filePath = value;
                OnPropertyChanged("FilePath");
			}
		}

	    #endregion

        /// <summary>
        /// 바인딩 - this
        /// </summary>
        public FiletUseInfo_ViewModel Item
        {
            // Returns this object so the view can bind to the model itself through one property.
            get { return this; }
        }

        #region << Implements INotifyPropertyChanged >>

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string info)
        {
            // No handlers are attached until the view binds, so the event can be null.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
}
