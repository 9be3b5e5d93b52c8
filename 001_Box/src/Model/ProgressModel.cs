/*
 * Holds the text and icon for a progress window. Type picks the image path through ProductLogo and
 * the localized caption through Title, and None or any unlisted value falls back to
 * Common.TitleImage and the MainTitle string. Path and Message carry the changing detail, and Init
 * returns Type, Path and Message to their empty state so one instance can be reused.
 */
using Box.Ctrl;
using Box.defines;
using System.Windows;

namespace Box.Model
{
    public class ProgressModel : ModelBase
    {
        /// <summary>
        /// The window reference and id are only stored here; Init leaves them untouched.
        /// </summary>
        public Window win { get; set; } = null;
        public string Instance_id { get; set; } = string.Empty;
        private ProgressType _Type = ProgressType.None;
        public ProgressType Type
        {
            get { return _Type; }
            // ProductLogo and Title are computed from Type, so this setter announces both; no
            // notice is raised under the name Type itself.
            set { _Type = value; OnPropertyChanged("ProductLogo"); OnPropertyChanged("Title"); }
        }
        public string ProductLogo
        {
            get
            {
                switch (Type)
                {
                    case ProgressType.Copy:
                        return @"..\ImageAll\MessagePopup\copy.png";
                    case ProgressType.Delete:
                        return @"..\ImageAll\MessagePopup\Delete.png";
                    case ProgressType.Move:
                        return @"..\ImageAll\MessagePopup\cut.png";
                    case ProgressType.Compress:
                        return @"..\ImageAll\MessagePopup\zip.png";
                    default:
                        return Common.TitleImage;
                }
            }

        }

        public string Title
        {
            get
            {
                switch (Type)
                {
                    case ProgressType.Copy:
                        return Common.Instance.GetString("Copy_Title");
                    case ProgressType.Delete:
                        return Common.Instance.GetString("Remove_Title");
                    case ProgressType.Move:
                        return Common.Instance.GetString("Move_Title");
                    case ProgressType.Compress:
                        return Common.Instance.GetString("Compress_Title");
                    default:
                        return Common.Instance.GetString("MainTitle");
                }
            }
        }

        private string path = string.Empty;
        private string _Message = string.Empty;
        public string Path
        {
            get { return path; }
            set { path = value; OnPropertyChanged("Path"); }
        }
        public string Message
        {
            get { return _Message; }
            set { _Message = value; OnPropertyChanged("Message"); }
        }

        /// <summary>
        /// Setting Type to None raises the logo and title notices, so a bound view goes back to the
        /// default image and caption.
        /// </summary>
        public void Init()
        {
            Type = ProgressType.None;
            Path = string.Empty;
            Message = string.Empty;
        }
    }
}
