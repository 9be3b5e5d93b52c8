/*
 * Wraps the push client with connection flags and automatic reconnection. DoConnect records
 * whether the connection succeeded. DoDisconnect marks the disconnect as intentional before
 * closing. OnDisconnected retries every two seconds until Reconnect succeeds or an intentional
 * disconnect is marked. Received messages go to Common.OnPushReceived.
 */
using FilingPushClient;
using System;
using System.Threading;

namespace BoxMini.Model
{
    public class Push : PushClient
    {
        public bool IsAuth { get;private set; }
        public bool IsConnect { get; private set; } = true;
        /// <summary>
        /// Both flags start true, so DoDisconnect does nothing until a DoConnect call has
        /// succeeded.
        /// </summary>
        public bool IsDisconnect { get; private set; } = true;

        public bool DoConnect(string serverAddress, int port, string domain, string userId, string loginParam)
        {
            IsConnect = Connect(serverAddress, port, domain, userId, loginParam);
            IsDisconnect = !IsConnect;

            return IsConnect;
        }


        public void DoDisconnect() 
        {
            if (IsConnect == true && IsDisconnect == false)
            {
                // The flags are set before Disconnect, so an OnDisconnected callback it causes
                // sees an intentional disconnect and does not reconnect.
                IsDisconnect = true;
                IsConnect = false;
                Disconnect();
            }
        }

        #region Push

        // Push auth call back
        public override void OnAuthResult(bool passed, string token)
        {
            base.OnAuthResult(passed, token);
            IsAuth = passed;
        }

        // Push receive call back
        public override void OnReceive(string message)
        {
            Common.OnPushReceived(message);
        }

        // Push disconnect call back
        public override void OnDisconnected()
        {
            base.OnDisconnected();

            if (IsDisconnect == false)
            {
                int errcount = 0;
                // Blocks the thread that delivered the callback until reconnection or
                // DoDisconnect. When Reconnect returns false the loop retries without counting;
                // only exceptions increase errcount.
                while (true)
                {
                    if (IsDisconnect == true) break;

                    System.Threading.Thread.Sleep(2 * 1000);
                    try
                    {
                        if (Reconnect() == true)
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        errcount++;
                        // Log only once every 100 failures so the log does not keep growing.

                        if (errcount > 100)
                        {
                            GartaNo.Util.CyraVan.Exception(ex.ToString());
                            errcount = 0;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
