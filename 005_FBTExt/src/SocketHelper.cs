using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

#if FBTEXT
namespace FBTExt
#else
namespace BoxShellExtension
#endif
{
    class SocketHelper
    {
        /// <summary>
        /// Static and volatile, so every instance and the listener and worker threads see a stop
        /// request without locking.
        /// </summary>
        public static volatile bool stopRequested = false;
        public static volatile bool stopped = false;
        public Socket socket;
        /// <summary>
        /// Fixed 10 KB buffers. A single Receive reads at most this many bytes.
        /// </summary>
        public byte[] getbyte = new byte[1024 * 10];
        public byte[] setbyte = new byte[1024 * 10];
        /// <summary>
        /// One port serves both the outgoing connection and the listener, always on loopback.
        /// </summary>
        public const int sPort = 10085;
        private TcpClient mscClient;

        [STAThread]
        public bool connectsoket()
        {
            bool flag = true;

            try
            {
                // Loopback only, so only processes on this machine can reach the endpoint.
                IPEndPoint iep = new IPEndPoint(IPAddress.Parse("127.0.0.1"), sPort);

                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(iep);

                if (socket.Connected)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            catch (Exception exception)
            {
                flag = false;
                Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Exception, exception.ToString());
            }
            return flag;
        }

        [STAThread]
        public string createListener(string packet)
        {
            string pszMsg = null;
            string receiveMsg = "";

            pszMsg = packet;

            if (pszMsg != string.Empty)
            {
                setbyte = Encoding.UTF8.GetBytes(pszMsg);

                socket.Send(setbyte, 0, setbyte.Length, SocketFlags.None);

                // The reply is a 10-character length field and the message it counts, in one or
                // more pieces: the bytes received are read until it is whole or the peer closes.
                MemoryStream reply = new MemoryStream();
                int count, length;
                while ((count = socket.Receive(getbyte, 0, getbyte.Length, SocketFlags.None)) > 0)
                {
                    reply.Write(getbyte, 0, count);
                    receiveMsg = Encoding.UTF8.GetString(reply.ToArray());
                    if (receiveMsg.Length >= 10 && int.TryParse(receiveMsg.Substring(0, 10), out length) && receiveMsg.Length >= 10 + length)
                        break;
                }

                // The length field is skipped before the message is returned.
                receiveMsg = receiveMsg.Substring(Math.Min(10, receiveMsg.Length));

                pszMsg = "";
            }
            // A fresh buffer keeps bytes from this reply out of the next one.
            getbyte = new byte[1024 * 10];

            return receiveMsg;
        }

        public void DisConnectSocket()
        {
            socket.Disconnect(false);
        }

        /// <summary>
        /// Returns the index of the last non-zero byte, not a count. For example, {5,0,7,0} gives
        /// 2, and an empty or all-zero array gives 0.
        /// </summary>
        public static int byteArrayDefrag(byte[] sData)
        {
            int count = 0;

            for (int i = 0; i < sData.Length; i++)
            {
                if (sData[i] != 0)
                {
                    count = i;
                }

            }

            return count;
        }

        public void BoxListener()
        {
            TcpListener tcpl = null;
            IPAddress ip = System.Net.IPAddress.Parse("127.0.0.1");

            try
            {
                tcpl = new TcpListener(ip, sPort);
                tcpl.Start();
            }
            catch (Exception exception)
            {
                Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Exception, exception.ToString());
            }

            while (!stopRequested)
            {
                System.Threading.Thread.Sleep(10);
                var client = tcpl.AcceptTcpClient();
                // Checked again because AcceptTcpClient blocks, and a stop may have been requested
                // while it waited.
                if (stopRequested)
                    break;

                // Each client gets its own thread, so a slow client does not hold up the accept
                // loop.
                new Thread(() =>
                {
                    process(client);
                }).Start();
            }

            stopped = true;
        }

        public void process(TcpClient client)
        {
            mscClient = client;
            NetworkStream stream = client.GetStream();
            while (!stopRequested)
            {
                // Framing is a 4-byte decimal text length followed by that many payload bytes. For
                // example, "0012" is followed by 12 bytes.
                byte[] szPrefix = new byte[4];
                int nIndex = 0, nReadCnt = 0;

                while (nIndex < 4)
                {
                    nReadCnt = stream.Read(szPrefix, nIndex, 4 - nIndex);
                    // A zero-byte read means the peer closed the connection, which ends this
                    // client's loop.
                    if (nReadCnt <= 0)
                        break;
                    nIndex += nReadCnt;
                }

                if (nIndex != 4)
                {
                    break;
                }

                int nSize = 0;
                try
                {
                    // A prefix that is not a number lands in the catch and ends the connection.
                    nSize = Int16.Parse(Encoding.UTF8.GetString(szPrefix));
                }
                catch (Exception)
                {
                    break;
                }
                szPrefix = new byte[nSize];

                nIndex = 0;
                nReadCnt = 0;
                while (nIndex < nSize)
                {
                    nReadCnt = stream.Read(szPrefix, nIndex, nSize - nIndex);
                    if (nReadCnt <= 0)
                        break;
                    nIndex += nReadCnt;
                }

                if (nSize != nIndex)
                {
                    break;
                }
                processMsg(szPrefix);
            }
        }

        public void processMsg(byte[] bytesReceived)
        {
            try
            {
                string sendData = Encoding.UTF8.GetString(bytesReceived, 0, bytesReceived.Length);

            }
            catch (Exception)
            {
            }
        }
    }
}
