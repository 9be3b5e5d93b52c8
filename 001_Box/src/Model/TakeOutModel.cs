/*
 * JSON shapes for an export exchange. TakeOut_CommandSet maps snake_case JSON names onto a command
 * with its uuid, end-of-data flag, target folder, status code, and file, current and directory
 * counts. TakeOut_Files lists file paths, and Export_Info pairs one of each.
 */
using System.Collections.Generic;

namespace Box.Model
{
    public class TakeOut_CommandSet
    {
        [Newtonsoft.Json.JsonProperty("uuid")]
        public string UUID { get; set; }

        [Newtonsoft.Json.JsonProperty("is_eof")]
        public bool Is_EOF { get; set; }

        [Newtonsoft.Json.JsonProperty("command")]
        public string Command { get; set; }

        [Newtonsoft.Json.JsonProperty("target_folder")]
        public string Target_Folder { get; set; }

        [Newtonsoft.Json.JsonProperty("export_status_code")]
        public string Export_Status_Code { get; set; }

        [Newtonsoft.Json.JsonProperty("file_count")]
        public int File_Count { get; set; }

        [Newtonsoft.Json.JsonProperty("cur_count")]
        public int Cur_Count { get; set; }

        [Newtonsoft.Json.JsonProperty("dir_count")]
        public int Dir_Count { get; set; }

        public TakeOut_CommandSet()
        {
        }
    }

    public class TakeOut_Files
    {
        /// <summary>
        /// These lower-case names have no JsonProperty attribute, so under default naming the JSON
        /// keys are "files" and "path".
        /// </summary>
        public List<TakeOutFile> files { get; set; }

        public class TakeOutFile
        {
            public string path { get; set; }
        }
    }



    public class Export_Info
    {
        public TakeOut_CommandSet CommandSet { get; set; }
        public TakeOut_Files Docs { get; set; }
    }
}
