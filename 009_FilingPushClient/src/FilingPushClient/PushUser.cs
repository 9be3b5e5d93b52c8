using System;

namespace FilingPushClient
{
    public class PushUser
    {
        public string domain;
        public string uuid;
        public string userId;

        public PushUser(string domain, string userId)
        {
            this.domain = domain;
            this.userId = userId;
        }

        public PushUser(string domain, string uuid, string userId)
        {
            this.domain = domain;
            this.uuid = uuid;
            this.userId = userId;
        }

        public PushUser(string line)
        {
            Set(line);
        }

        /// <summary>
        /// Writes the form Set reads back: domain "d", uuid "u1" and userId "x" give "d:(u1)x"; a
        /// null or empty uuid drops the parentheses, giving "d:x".
        /// </summary>
        public string GetString()
        {
            if (!string.IsNullOrEmpty(uuid))
                return $"{domain}:({uuid}){userId}";
            return $"{domain}:{userId}";
        }

        public void Set(string line)
        {
            // Splits at the first colon only, so any later colon stays in userId.
            int colon = line.IndexOf(':');
            // With no colon nothing is assigned, so an instance built from such a line keeps every
            // field null.
            if(colon!=-1)
            {
                domain = line.Substring(0, colon);
                string therest = line.Substring(colon+1);
                if(therest.StartsWith("("))
                {
                    int rp = therest.IndexOf(')');
                    // A "(" with no ")" is kept as part of userId, and uuid is cleared.
                    if(rp==-1)
                    {
                        userId = therest;
                        uuid = "";
                    }
                    else
                    {
                        // For "(u1)x", rp is 3, so uuid takes the 2 characters "u1" and userId
                        // gets "x".
                        uuid = therest.Substring(1, rp - 1);
                        userId = therest.Substring(rp + 1);
                    }
                }
                else
                {
                    userId = therest;
                    uuid = "";
                }
            }
        }
    }
}
