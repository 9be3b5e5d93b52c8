/*
 * Keeps one TCP connection to a push server. Connect opens the socket, sends an authentication
 * block and starts a receive thread that reads length-prefixed frames. ReadHeder reads a four-byte
 * decimal length, RecvBody reads that many UTF-8 bytes and parses them with PushMessage.Set, and
 * Run_New dispatches on the task code to OnAuthResult or OnReceive. Every failed read on that
 * thread goes through _Disconnect before OnDisconnected, and then the thread ends. Connect stores
 * its settings so Reconnect can repeat it, and the stop flag set by Disconnect lasts until the
 * next Connect.
 */
using Cutie;
using GartaNo.Util;
using System;
using System.Text;
using System.Threading;
using System.Net.Sockets;

namespace FilingPushClient
{
    abstract class BasePushClient
    {
        /// <summary>
        /// Set by connect, send and receive failures: the SocketException error code, or -1 for any
        /// other exception. A later success does not clear it.
        /// </summary>
        public int LastErrorCode { get; private set; }
        public string LastError { get; private set; }
        /// <summary>
        /// True after Disconnect until the next Connect; errors on the receive thread do not set
        /// it.
        /// </summary>
        public bool IsStopRequested { get { return stopRequested; } }

        /// <summary>
        /// Settings of the last Connect, kept for Reconnect. Before any Connect they are null and
        /// 0, so TcpClient.Connect throws for the null host, the general catch handles it and
        /// Reconnect returns false.
        /// </summary>
        protected string serverAddress = null;
        protected string domain = null;
        protected string userId = null;
        protected string loginParam = null;
        protected int port = 0;

        /// <summary>
        /// Replaced on each Connect and set to null by _Disconnect; Run_New's loop ends once either
        /// is null.
        /// </summary>
        protected TcpClient tcpClient = null;
        protected NetworkStream stream = null;
        protected Thread recvThread = null;
        protected bool forceTheadStop = false;

        /// <summary>
        /// volatile because the receive thread and caller threads read and write these flags
        /// without a lock.
        /// </summary>
        protected volatile bool connected = false;
        protected volatile bool stopRequested = false;

        /// <summary>
        /// Time of the last Info-level heartbeat log. It starts at object creation, so the first
        /// heartbeat logs at Info only if it comes 10 or more seconds after that.
        /// </summary>
        protected DateTime LastHearBeat = DateTime.Now;
        /// <summary>
        /// Serializes _Disconnect between a caller thread and the receive thread, which can both
        /// close the connection at the same time.
        /// </summary>
        private readonly object syncDisconnect = new object();

        /// <summary>
        /// All four callbacks are called only from the receive thread, in Run_New, ReadHeder and
        /// RecvBody, and never from Connect or Disconnect.
        /// </summary>
        public abstract void OnDisconnected();      // 切断を通知
        public abstract void OnError(string cause); //  エラーを通知
        public abstract void OnAuthResult(bool passed, string token);   // 認証結果通知
        public abstract void OnReceive(string message);     // メッセージを受信

        /// <summary>
        /// Closes the stream first, then the socket, and can run several times in a row because
        /// each object is closed only while it is non-null. requestStop true sets the stop flag;
        /// false leaves the flag as it is, so an earlier Disconnect stays in force.
        /// </summary>
        private void _Disconnect(bool requestStop = false)
        {
            lock (syncDisconnect)
            {
                try
                {
                    if (requestStop)
                    {
                        stopRequested = requestStop;
                    }
                    if (stream != null)
                    {
                        CyraVan.Info(" close network stream.");
                        stream.Close();
                        stream = null;
                    }
                    if (tcpClient != null)
                    {
                        CyraVan.Info(" close tcpclient.");
                        tcpClient.Close();
                        tcpClient = null;
                    }
                    else
                    {
                        CyraVan.Trace2(" close tcpclient( already object is null.)");
                    }
                }
                catch (Exception ex)
                {
                    CyraVan.Exception($"_Disconnect {ex.Message}");
                }
                finally
                {
                    // Runs even when Close throws, so neither Run_New nor the next Connect sees
                    // the old client.
                    tcpClient = null;
                    CyraVan.Trace2(" set tcpclient = null.");
                }

                connected = false;
            }
        }

        /// <summary>
        /// Returns true once the authentication block is written and the receive thread is running;
        /// the server's verdict arrives later in an AUTH_RESULT frame passed to OnAuthResult. After
        /// a failed connect or send, LastError and LastErrorCode hold the cause.
        /// </summary>
        public bool Connect(string serverAddress, int port, string domain, string userId, string loginParam)
        {
            this.serverAddress = serverAddress;
            this.port = port;
            this.domain = domain;
            this.userId = userId;
            this.loginParam = loginParam;

            // A new connect clears the stop flag set by an earlier Disconnect.
            _Disconnect(false);
            // An earlier receive thread ends on the closed stream before the new connection is
            // made, so that its error handling cannot close the new one. A reconnect from that
            // thread itself (OnDisconnected) has nothing to wait for.
            if (recvThread != null && recvThread != Thread.CurrentThread)
                recvThread.Join();
            stopRequested = false;

            // Socketの生成....> tcpClient
            tcpClient = new TcpClient();

            try
            {
                CyraVan.Debug($" Connect ({serverAddress}, {port})");
                tcpClient.Connect(serverAddress, port);
            }
            catch (SocketException ex)
            {
                LastErrorCode = ex.ErrorCode;
                LastError = ex.Message;
                CyraVan.Exception($" Connect SocketException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                return false;
            }
            catch (ObjectDisposedException ex)
            {
                LastErrorCode = -1;
                LastError = ex.Message;
                CyraVan.Exception($" Connect ObjectDisposedException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                return false;
            }
            catch (Exception ex)
            {
                LastErrorCode = -1;
                LastError = ex.Message;
                CyraVan.Exception($" Connect Exception Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                return false;
            }

            // The authentication block is the PushUser text, a newline, loginParam and a blank
            // line. A new GUID is made on each connect.
            string dat = "";

            // Authentication data
            PushUser user = new PushUser(domain, Guid.NewGuid().ToString(), userId);
            dat += user.GetString();
            dat += "\n";
            dat += loginParam;
            dat += "\n\n";

            // Authenticate.
            byte[] bAuthDataBytes = Encoding.UTF8.GetBytes(dat);

            // Set network stream.
            stream = tcpClient.GetStream();
            if (stream == null)
            {
                CyraVan.Error($" Failed to GetStream. {user.GetString()}");
                return false;
            }

            // send authentication data.
            try
            {
                CyraVan.Debug($" Send auth data. {user.GetString()}");
                // The whole block is written and flushed before the receive thread starts reading
                // replies.
                stream.Write(bAuthDataBytes, 0, bAuthDataBytes.Length);
                stream.Flush();

                // Start receive 
                connected = true;
                // connected is set before Start, so the flag is already true when the receive
                // thread begins.
                Start();

                return true;
            }
            catch (SocketException ex)
            {
                LastErrorCode = ex.ErrorCode;
                LastError = ex.Message;
                CyraVan.Exception($" Send SocketException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
            }
            catch (ObjectDisposedException ex)
            {
                LastErrorCode = -1;
                LastError = ex.Message;
                CyraVan.Exception($" Send ObjectDisposedException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
            }
            catch (Exception ex)
            {
                LastErrorCode = -1;
                LastError = ex.ToString();
                CyraVan.Exception($" Send Exception Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                _Disconnect(false);
            }
            return false;
        }
        /// <summary>
        /// Repeats Connect with the stored settings. It can be called from OnDisconnected on the
        /// receive thread, because Connect and Start do not join the current thread.
        /// </summary>
        public bool Reconnect()
        {
            CyraVan.Trace2($" Reconnect");
            bool ret = Connect(serverAddress, port, domain, userId, loginParam);
            CyraVan.Trace2($" Reconnect ret=[{ret}]");
            return ret;
        }
        /// <summary>
        /// A receive thread blocked in Read then fails on the closed stream and still calls
        /// OnDisconnected; IsStopRequested is true in that call, which tells it apart from a lost
        /// connection.
        /// </summary>
        public void Disconnect()
        {
            CyraVan.Trace2($"*** Disconnect *** ");
            _Disconnect(true);
        }

        /// <summary>
        /// Waits for any previous receive thread to finish before starting a new one, unless this is
        /// that thread (a reconnect from OnDisconnected), which ends once the handler returns. If that
        /// thread is blocked in Read, Join returns only after the read ends or the stream is
        /// closed.
        /// </summary>
        private void Start()
        {
            CyraVan.Info($" Create recv thread and start.");
            if (recvThread != null)
            {
                // Tells an older thread's read loops to stop before the join. After Connect has
                // already joined that thread, this Join returns at once.
                forceTheadStop = true;
                if (recvThread != Thread.CurrentThread)
                    recvThread.Join();
                recvThread = null;
            }
            forceTheadStop = false;

            recvThread = new Thread(this.Run_New);
            recvThread.Start();
        }

        /// <summary>
        /// Loops until four bytes are read, because one Read can return fewer than asked, for
        /// example 2 and then 2. A zero return means the peer closed the connection. Each failure
        /// closes the connection, calls OnDisconnected and returns false, which ends Run_New.
        /// </summary>
        private bool ReadHeder(ref byte[] bSize)
        {
            CyraVan.Trace2(" Wait recv for push header.");
            // size
            int nReadLength = 0;
            while (nReadLength < 4 && !stopRequested && !forceTheadStop)
            {
                try
                {
                    int n = stream.Read(bSize, nReadLength, 4 - nReadLength);
                    if (n <= 0)
                    {
                        CyraVan.Error($" ReadHeder recv error. readSize=[{n}]");
                        _Disconnect(false);
                        OnDisconnected();
                        return false;
                    }

                    nReadLength += n;
                    // Checked again after each read, so a Disconnect made while Read was blocked
                    // ends the thread before the body is read.
                    if (stopRequested == true)
                    {
                        CyraVan.Warrning($" ReadHeder request stoped.");
                        _Disconnect(false);
                        OnDisconnected();
                        return false;
                    }
                }
                catch (SocketException ex)
                {
                    LastErrorCode = ex.ErrorCode;
                    LastError = ex.Message;
                    CyraVan.Exception($" ReadHeder SocketException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                    _Disconnect(false);
                    OnDisconnected();
                    return false;
                }
                catch (ObjectDisposedException ex)
                {
                    LastErrorCode = -1;
                    LastError = ex.Message;
                    CyraVan.Exception($" ReadHeder ObjectDisposedException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                    _Disconnect(false);
                    OnDisconnected();
                    return false;
                }
                catch (Exception ex)
                {
                    LastErrorCode = -1;
                    LastError = ex.ToString();
                    CyraVan.Exception($" ReadHeder Exception Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                    _Disconnect(false);
                    OnDisconnected();
                    return false;
                }
            }
            CyraVan.Trace2($" Recv for push header.");
            return true;
        }
        private bool RecvBody(byte[] bSize, PushMessage message)
        {
            int nRecvLength = 0;
            int nDataLength = 0;
            int n = 0;

            try
            {
                // Data array.
                string s = "";
                // The header is the byte length as four decimal characters, left-padded with
                // spaces by PushMessage.GetString. Int32.Parse accepts the leading spaces, so "
                // 10" gives 10. A header that is not a number throws into the outer catch.
                nDataLength = Int32.Parse(s.GetString(bSize));

                // Data string
                if (nDataLength > 0)
                {
                    nRecvLength = 0;
                    byte[] bData = new byte[nDataLength];
                    CyraVan.Trace2($" Wait recv for push data.");
                    // Uses the same partial-read loop as ReadHeder to fill bData until nDataLength
                    // bytes have arrived.
                    while (nRecvLength < nDataLength && !stopRequested && !forceTheadStop)
                    {
                        try
                        {
                            n = stream.Read(bData, nRecvLength, nDataLength - nRecvLength);
                            if (n <= 0)
                            {
                                CyraVan.Error($"RecvBody push data. size=[{n}].");
                                _Disconnect(false);
                                OnDisconnected();
                                return false;
                            }

                            nRecvLength += n;
                            if (stopRequested == true)
                            {
                                CyraVan.Error($"RecvBody push data. stopRequested=[{stopRequested}].");
                                _Disconnect(false);
                                OnDisconnected();
                                return false;
                            }
                        }
                        catch (SocketException ex)
                        {
                            LastErrorCode = ex.ErrorCode;
                            LastError = ex.Message;
                            CyraVan.Exception($" RecvBody SocketException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                            _Disconnect(false);
                            OnDisconnected();
                            return false;
                        }
                        catch (ObjectDisposedException ex)
                        {
                            LastErrorCode = -1;
                            LastError = ex.Message;
                            CyraVan.Exception($" RecvBody ObjectDisposedException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                            _Disconnect(false);
                            OnDisconnected();
                            return false;
                        }
                        catch (Exception ex)
                        {
                            LastErrorCode = -1;
                            LastError = ex.ToString();
                            CyraVan.Exception($" RecvBody ObjectDisposedException Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                            _Disconnect(false);
                            OnDisconnected();
                            return false;
                        }
                    }
                    // Decoded only after all bytes have arrived, so a multi-byte UTF-8 character
                    // split across reads is decoded whole.
                    message.Set(bData.GetString());
                }
            }
            catch (Exception ex)
            {
                // Reached when the header does not parse. This path calls OnError before
                // OnDisconnected, which the read failures do not.
                LastErrorCode = -1;
                LastError = ex.ToString();
                CyraVan.Exception($"Exception Err-Code=[{LastErrorCode}], Msg={ex.Message})");
                _Disconnect(false);
                OnError("Unsupported encoding exception has occurred");
                OnDisconnected();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one frame per pass. It stops on a failed read, on either stop flag, or when
        /// _Disconnect has nulled tcpClient or stream. A failed read has already called
        /// OnDisconnected, so the breaks below only leave the loop.
        /// </summary>
        private void Run_New()
        {
            CyraVan.Info("#### >> Recv thread start. >>>>");
            while (!stopRequested && !forceTheadStop && tcpClient != null && stream != null)
            {
                // Connected shows the socket state as of its last operation, so this check finds a
                // connection already known to be down before the thread blocks in a new read.
                if (!tcpClient.Connected || !tcpClient.Client.Connected)
                {
                    _Disconnect(false);
                    OnError($"The socket connection has ended.");
                    OnDisconnected();
                    CyraVan.Info($"The socket connection is closed.");
                    break;
                }

                // ヘッダー
                byte[] bSize = new byte[4];
                if (!ReadHeder(ref bSize))
                {
                    CyraVan.Error("Failed to recv for push header.");
                    break;
                }
                // メッセージ
                PushMessage message = new PushMessage();
                if (!RecvBody(bSize, message))
                {
                    CyraVan.Error("Failed to recv for push body.");
                    break;
                }

                // Handler exceptions are caught and logged, so a failing callback does not end the
                // receive thread.
                switch (message.taskCode)
                {
                    case PushMessage.TASKCODE_HEARTBEAT:
                        var now = DateTime.Now;
                        // With heartbeats every 3 seconds from creation at 0, the ones at 3, 6 and
                        // 9 log at Debug. The one at 12 logs at Info and resets the mark, and the
                        // next Info log is at 24.
                        if ((now - LastHearBeat).TotalSeconds >= 10)
                        {
                            LastHearBeat = now;
                            CyraVan.Info($"♥♥♥ PushMessage HEARTBEAT 10Sec");
                        }
                        else
                        {
                            CyraVan.Debug($"♥ PushMessage HEARTBEAT");
                        }
                        break;

                    case PushMessage.TASKCODE_AUTH_RESULT:
                        CyraVan.Info($" PushMessage AUTH_RESULT");
                        try
                        {
                            // For a body of "true:abc" this calls OnAuthResult(true, "abc"). Only
                            // the first two colon-separated parts are used, so a token that
                            // contains a colon is cut at it. A body with no colon fails at the
                            // index and is only logged.
                            var touken = message.message.Split(':');
                            OnAuthResult(bool.Parse(touken[0]), touken[1]);
                        }
                        catch (Exception ex)
                        {
                            CyraVan.Exception($"{ex.ToString()}");
                        }
                        break;

                    case PushMessage.TASKCODE_MESSAGE:
                        CyraVan.Info($" PushMessage MESSAGE");
                        try
                        {
                            OnReceive(message.message);
                        }
                        catch (Exception ex)
                        {
                            CyraVan.Exception($"{ex.ToString()}");
                        }
                        break;

                    default:
                        // Unknown task codes are only logged, and the loop goes on to the next
                        // frame.
                        CyraVan.Warrning($" Recv unkown message.");
                        break;
                }
            }
            CyraVan.Info("#### << Recv thread stop. <<<<");
        }
    }
}
