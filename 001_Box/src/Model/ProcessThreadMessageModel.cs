/*
 * Message shapes declared as structs: a header naming a command, process and process id, and a
 * body with a uuid, end flag, action, count and source/destination file pairs. As value types they
 * are copied on assignment, but the files list inside is shared by reference.
 */
using System.Collections.Generic;

namespace Box.Model
{
    public struct QueryActionHeader
    {
        public string command { get; set; }
        public string process { get; set; }
        public long pid { get; set; }
    }

    public struct QueryActionBody_Privacy
    {
        [Newtonsoft.Json.JsonProperty("uuid")]
        public string UUID { get; set; }

        [Newtonsoft.Json.JsonProperty("end_data")]
        public bool IsEndData { get; set; }

        public string action { get; set; }
        public List<OerationFile> files { get; set; }
        public int count { get; set; }
    }


    public struct OerationFile
    {
        public string src { get; set; }
        public string dst { get; set; }
    }

}
