using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Box.View
{
    /// <summary>
    /// The partner tree of the send-file window: a partner company and its users.
    /// </summary>
    public class PartnerPopup
    {
        public class PartnerInfo
        {
            public string OrgName { get; set; } = string.Empty;
            public ICollection<PartnerUser> Partners { get; set; } = new ObservableCollection<PartnerUser>();
        }

        public class PartnerUser
        {
            public string UserName { get; set; } = string.Empty;
            public string corpid { get; set; } = string.Empty;
        }
    }
}
