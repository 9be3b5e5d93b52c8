using System.Collections.Generic;
using System.Runtime.Serialization;

#if FBTEXT
namespace FBTExt.Model
#else
namespace BoxShellExtension.Model
#endif
{
    public class TakeOutFileModel
    {
        public TakeOutFileModel()
        {
        }


    }
    /// <summary>
    /// Name and Order fix the serialized key names and their order. command defaults to
    /// "request_by_shell".
    /// </summary>
    [DataContract()]
    public class CommandSet
    {
        [DataMember( Name = "command", Order = 0 )]
        public string command { get; set; } = "request_by_shell";

        [DataMember( Name = "target_folder", Order = 1 )]
        public string target_folder { get; set; } = "";

        [DataMember( Name = "dir_count", Order = 2 )]
        public int dir_count { get; set; }

        [DataMember( Name = "export_status_code", Order = 3 )]
        public int export_status_code { get; set; }
    }

    [DataContract()]
    public class TaskOutFile
    {
        [DataMember( Name = "path", Order = 0 )]
        public string path { get; set; }

        /// <summary>
        /// Defaults to "secure" unless the caller sets it.
        /// </summary>
        [DataMember( Name = "location", Order = 1 )]
        public string location { get; set; } = "secure";
    }

    [DataContract()]
    public class TaskOutFileList
    {
        [DataMember( Name = "files", Order = 0 )]
        public List<TaskOutFile> files { get; set; } = new List<TaskOutFile>();
    }
}
