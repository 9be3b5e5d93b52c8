/*
 * Declares plain data classes for push messages, with no logic of their own. PushJsonData carries
 * one of two payload shapes, told apart by Type: a PushPacket with header and body for box web
 * messages, or a PushGrpClientNetData for the other kind. Every body and net field is a string,
 * including counts, results and true/false flags, so callers parse them as needed.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using static Box.Common;
using Newtonsoft.Json;
using GartaNo.Security;
using GartaNo.Util;

namespace Box.Model
{
    public class PushJsonData
    {
        public int Type { get; set; } // 1 : box web, 2 : grpclient
        public PushPacket BoxWebData { get; set; }
        public PushGrpClientNetData  GrpNetData { get; set; }
    }

    public class PushPacket
    {
        public PushHeaderData Header { get; set; }
        public PushBodyData Body { get; set; }

    }

    public class PushHeaderData
    {
        public int cmd { get; set; }
        public string domain { get; set; }
        public string description { get; set; }
    }

    public class PushBodyData
    {
        public string userName { get; set; }
        public string orgname { get; set; }
        public string letter { get; set; }
        public string dirtype { get; set; }
        public string path { get; set; }
        public string userid { get; set; }
        public string display { get; set; }
        public string Readonly { get; set; }
        public string old_name { get; set; }
        public string new_name { get; set; }
        public string permission { get; set; }
    }

    /// <summary>
    /// Carries notification text in two languages, the request and approval details, and the list
    /// of exported files.
    /// </summary>
    public class PushGrpClientNetData
    {
        public string korean_message { get; set; }
        public string english_message { get; set; }
        public string internal_push { get; set; }
        public string command { get; set; }
        public string instance_id { get; set; }
        public string response_type { get; set; } //1:내부 노티 결과, 2:GRP 전송 결과
        public string notify { get; set; } // POST:내부 노티(PC->UP), PUT:내부 노티(UP->GRP), GRP:외부 노티(GRP->Agent)
        public string path { get; set; }
        public string count { get; set; }
        public string result { get; set; } //내부요청 결과
        public string error_code { get; set; }
        public string server_address { get; set; }
        public string service_port { get; set; }
        public string takeout_id { get; set; }
        public string requester_user_id { get; set; }
        public string requester_user_name { get; set; }
        public string approver_user_id { get; set; }
        public string approver_user_name { get; set; }
        public string reason { get; set; }
        public string approval_comment { get; set; }
        public List<ExportFile> files { get; set; }

        /// <summary>
        /// These two start with "false" and an empty string when nothing assigns them; every other
        /// string field here starts as null.
        /// </summary>
        public string shutdown { get; set; } = "false";
        public string folder_refresh { get; set; } = "";
    }

    /// <summary>
    /// One entry of the files list, giving a file path, its hash and its logical path.
    /// </summary>
    public class ExportFile
    {
        public string path { get; set; }
        public string hash { get; set; }
        public string logical_path { get; set; }
    }
}
