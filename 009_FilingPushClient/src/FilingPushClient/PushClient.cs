namespace FilingPushClient
{
    /// <summary>
    /// プッシュ通知クライアント。
    /// </summary>
    public abstract class PushClient
    {
        private Client client = null;

        /// <summary>
        /// サーバからのメッセージを受信
        /// </summary>
        /// <param name="message">サーバから受信したメッセージ</param>
        public abstract void OnReceive(string message);

        /// <summary>
        /// 認証結果を受信すると呼ばれる。
        /// </summary>
        /// <param name="passed">認証の成否</param>
        /// <param name="token">サーバから受信した認証情報</param>
        public virtual void OnAuthResult(bool passed, string token)
        {
            GartaNo.Util.CyraVan.Debug($"OnAuthResult Push auth : passed={passed}, Token=[***]");
        }

        /// <summary>
        /// クライアントと通信が切れた時に呼ばれる。
        /// </summary>
        public virtual void OnDisconnected()
        {
        }

        /// <summary>
        /// サーバとの通信エラーが起きた時に呼ばれる。
        /// </summary>
        public virtual void OnError(string cause)
        {
        }

        /// <summary>
        /// True after Disconnect until the next Connect or Reconnect.
        /// </summary>
        public bool IsRequestStoped { get {  return client == null || client.IsStopRequested; } }

        public PushClient()
        {
            client = new Client(this);
        }

        /// <summary>
        /// サーバに対して接続を開始します。
        /// </summary>
        /// <param name="serverAddress">サーバアドレス</param>
        /// <param name="port">ポート</param>
        /// <param name="domain">ドメイン情報。業務IDを指定。</param>
        /// <param name="userId">ユーザー情報</param>
        /// <param name="loginParam">プッシュサーバーにログインする為のパラメーター</param>
        /// <returns>true 成功、false エラー</returns>
        public bool Connect(string serverAddress, int port, string domain, string userId, string loginParam)
        {
            return client.Connect(serverAddress, port, domain, userId, loginParam);
        }
        /// <summary>
        /// サーバに接続を再開します。
        /// </summary>
        /// <returns>true 成功、false エラー</returns>
        public bool Reconnect()
        {
            return client.Reconnect();
        }
        /// <summary>
        /// サーバとの通信を切断します。
        /// </summary>
        public void Disconnect()
        {
            client.Disconnect();
        }

        /// <summary>
        /// Adapter that routes BasePushClient's abstract callbacks to the owning PushClient, so the
        /// socket logic stays internal.
        /// </summary>
        private class Client : BasePushClient
        {
            // オーナーのクラス
            PushClient super = null;

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="pushClient">アプリケーションで継承したクラス。</param>
            public Client(PushClient pushClient)
            {
                super = pushClient;
            }

            public override void OnDisconnected()
            {
                super.OnDisconnected();
            }

            public override void OnError(string cause)
            {
                super.OnError(cause);
            }

            public override void OnAuthResult(bool passed, string token)
            {
                super.OnAuthResult(passed, token);
            }

            public override void OnReceive(string message)
            {
                super.OnReceive(message);
            }
        }
    }
}
