/*
 * Wraps the push client base class with connect and disconnect flags, an auth flag and automatic
 * reconnection. DoConnect and DoDisconnect set IsConnect and IsDisconnect, and the OnDisconnected
 * callback reads IsDisconnect to tell a requested disconnect from a dropped link. On a drop,
 * OnDisconnected uses Task.Run to call StartReconnect. That starts one ReconnectThreadProc thread,
 * which retries once per second until it succeeds, gives up, or sees a stop or disconnect request.
 * Received messages go straight to Common.PushCtrl.DoReceiveMsg.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Box.Model
{
    public class Push : FilingPushClient.PushClient
    {
        bool _IsAuth = false;
        public bool IsAuth { get { return _IsAuth; } private set { _IsAuth = value; } }

        bool _IsConnect = true;
        public bool IsConnect { get { return _IsConnect; } private set { _IsConnect = value; } }

        /// <summary>
        /// Starts true, so OnDisconnected does nothing before the first DoConnect; DoConnect then
        /// sets it to the inverse of the connect result.
        /// </summary>
        bool _IsDisconnect = true;
        public bool IsDisconnect { get { return _IsDisconnect; } private set { _IsDisconnect = value; } }
        /// <summary>
        /// Set by StartReconnect and cleared by ReconnectThreadProc on exit; while it is non-null,
        /// StartReconnect does not create a second reconnect thread.
        /// </summary>
        protected Thread reconnectThread = null;

        public bool DoConnect(string serverAddress, int port, string domain, string userId, string loginParam)
        {
            IsConnect = Connect(serverAddress, port, domain, userId, loginParam);
            GartaNo.Util.CyraVan.Info($"DoConnect({(IsConnect ? "success" : "fail")}) ip={serverAddress}, port={port}, domain={domain}, userId={userId}");
            IsDisconnect = !IsConnect;
            return IsConnect;
        }

        public void DoDisconnect()
        {
            GartaNo.Util.CyraVan.Info($"DoDisconnect. IsConnect={IsConnect}, IsDisconnect={IsDisconnect}");
            if (IsConnect && !IsDisconnect)
            {
                // The flags are set before Disconnect() so that a following OnDisconnected sees
                // IsDisconnect true and does not start a reconnect.
                IsDisconnect = true;
                IsConnect = false;
                Disconnect();
            }
        }

        public override void OnAuthResult(bool passed, string token)
        {
            GartaNo.Util.CyraVan.Info($"OnAuthResult Push auth=[{passed}]");
            base.OnAuthResult(passed, token);

            IsAuth = passed;
        }

        public override void OnReceive(string message)
        {
            GartaNo.Util.CyraVan.Info($"Push OnReceive : {message}");
            {
                Common.PushCtrl.DoReceiveMsg(message);
            }
        }

        public override void OnError(string cause)
        {
            base.OnError(cause);
            GartaNo.Util.CyraVan.Error($"Push OnError : {cause}");
        }

        public override void OnDisconnected()
        {
            base.OnDisconnected();
            GartaNo.Util.CyraVan.Warrning("Push OnDisconnected");

            // A disconnect requested through DoDisconnect returns here, so only drops that were
            // not requested lead to a reconnect.
            if (IsDisconnect)
                return;
            // 약관등 이벤트처리시 재접속하지않도록..20240208
            if (IsRequestStoped)
                return;
            Task.Run(() => { 
                StartReconnect(); });
        }

        private void ReconnectThreadProc()
        {
            GartaNo.Util.CyraVan.Info($" #### Start reconnect thread.");
            
            int count = 0;
            while (!IsRequestStoped)
            {
                // request disconnect
                if (IsDisconnect)
                {
                    break;
                }

                // retry 초과 인경우 실패 로그 표시
                if (count > 20)
                {
                    GartaNo.Util.CyraVan.Error("Push OnDisconnected. stop thread for reconnect to pushserver.");
                    break;
                }

                if (!IsRequestStoped &&  Reconnect())
                {
                    GartaNo.Util.CyraVan.Info("Push OnDisconnected. Successed to reconnectting pushserver.");
                    break;
                }
                count++;
                Thread.Sleep(1000);
            }

            // Cleared before the stop check so a later drop can start a new reconnect thread; on a
            // stop request, DoDisconnect then acts only if the link is marked connected and not
            // yet disconnected.
            reconnectThread = null;
            if (IsRequestStoped)
            {
                DoDisconnect();
            }
            GartaNo.Util.CyraVan.Info($" #### Stop reconnect thread.");
        }

        private void StartReconnect()
        {
            GartaNo.Util.CyraVan.Info($" Create reconnect thread and start.");
            
            if (reconnectThread == null)
            {
                reconnectThread = new Thread(ReconnectThreadProc);
                reconnectThread.Start();
            }
        }
    }
}
