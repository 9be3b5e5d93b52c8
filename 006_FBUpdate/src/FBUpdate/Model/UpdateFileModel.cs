using FBUpdate.Engine;
using System;
using System.Linq;

namespace FBUpdate.Model
{
    /// <summary>
    /// One FILE entry of the server's update list. ETC holds the command and its options,
    /// comma-separated: "&lt;command&gt;[,&lt;option&gt;...]", the command as its UpdateCMD number or
    /// name, e.g. "6,Box" (kill Box) or "1,MegaService" (restart that service).
    /// </summary>
    public class UpdateFileModel : ModelBase
    {
        public string FileNo { get; set; } = string.Empty;
        public string Ver { get; set; } = string.Empty;
        public string Md5 { get; set; } = string.Empty;
        public string Comment { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;
        public string OSversion { get; set; } = string.Empty;
        public string Etc { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        public string Byte { get; set; } = string.Empty;

        public UpdateType Status { get; set; }
        public bool UpdateSuccess { get; set; }

        private int _Progress = 0;

        public int Progress
        {
            get { return _Progress; }
            set
            {
                _Progress = value;

                OnPropertyChanged("Progress");
            }
        }

        public UpdateCMD Command
        {
            get
            {
                UpdateCMD cmd;
                return Enum.TryParse(Etc.Split(',')[0].Trim(), out cmd) ? cmd : UpdateCMD.CMD_NONE;
            }
        }

        public string[] Option
        {
            get { return Etc.Split(',').Skip(1).Select(o => o.Trim()).Where(o => o != "").ToArray(); }
        }
    }
}
