/*
 * Response shapes for a user list. The envelope carries result, code and message text, and Data
 * holds User_list, a list of user id and name pairs.
 */
using System.Collections.Generic;

namespace Box.Model
{
    /// <summary>
    /// OrgPrivateModel.cs - 수집서버 조직원 ID 정보 Model 
    /// </summary>
    public class Collector_ORGUserList
    {
        public string Result { get; set; }
        public CollectorOrgUserList Data { get; set; }
        public string Code { get; set; }
        public string Msg { get; set; }
    }


    public class CollectorOrgUserList
    {
        public List<CollectorUserInfo> User_list { get; set; }
    }

    public class CollectorUserInfo
    {
        public string Userid { get; set; }
        public string Name { get; set; }
    }


}
