/*
 * Plain result of a file operation: success flag, command, path kind, message, and source and
 * target paths, set by callers.
 */
using GartaNo.Util;

namespace GartaNo.Util
{
    public class NMFileResult
    {
        public bool Result { get; set; }
        public string Command { get; set; }
        public PathType FileType { get; set; }
        public string Msg { get; set; }
        public string Src { get; set; }
        public string Target { get; set; }

        public NMFileResult()
        {
        }

    }
}
