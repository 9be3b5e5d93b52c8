/*
 * Handles two local TCP roles on loopback port 10085. As a client, connectsoket opens socket, and
 * createListener sends one text message with a 10-character byte-count header and gathers the
 * reply, so connectsoket must succeed before createListener or DisConnectSocket is called. As a
 * server, BoxListener accepts connections until stopRequested is set, starting a thread per client
 * that reads 4-character length headers and message bodies and passes each body to processMsg. The
 * static flags are shared by all instances and are volatile, so writes from one thread are seen by
 * the others.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using GartaNo.Util;
using System.Threading;

namespace ExternalExcuteBox
{
    class SocketHelper
    {
        /// <summary>
        /// Checked by the accept loop and every client read loop, but each notices it only after
        /// its blocking accept or read returns.
        /// </summary>
        public static volatile bool stopRequested = false;
        /// <summary>
        /// Set true by BoxListener once its accept loop ends.
        /// </summary>
        public static volatile bool stopped = false;
        /// <summary>
        /// A 10,240-byte buffer that each Receive fills and createListener replaces after every
        /// exchange.
        /// </summary>
        public byte[] getbyte = new byte[1024 * 10];
        public byte[] setbyte = new byte[1024 * 10];
        public Socket socket;

        public const int sPort = 10085;

        /// <summary>
        /// Every process call overwrites this, so with several clients it holds the most recent
        /// one.
        /// </summary>
        TcpClient mscClient;

        /// <summary>
        /// 로컬소켓서버통신
        /// </summary>
        [STAThread]
        public bool connectsoket()
        {
            // Starts false, so an exception from Connect is logged and reports failure.
            bool connect = false;
            try
            {
                // Loopback only, so this reaches a server on the same machine, such as
                // BoxListener.
                IPEndPoint ipep = new IPEndPoint(IPAddress.Parse("127.0.0.1"), sPort);
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                socket.Connect(ipep);

                if (socket.Connected)
                {
                    connect = true;

                }
                else
                {
                    connect = false;
                }
            }
            catch (Exception ef)
            {
                CyraVan.Exception(ef.ToString());
            }
            return connect;

        }

        [STAThread]
        public string createListener(string packet)
        {
            // Returns the reply with its length field removed; an empty packet sends nothing and
            // returns an empty string.
            string sendpacket = (string.Empty);
            string output = (string.Empty);

            sendpacket = packet;

            if (sendpacket != (string.Empty))
            {
                // Box reads a 10-character length header (byte count, left-aligned) before the body.
                setbyte = Encoding.UTF8.GetBytes(string.Format("{0,-10}{1}", Encoding.UTF8.GetByteCount(sendpacket), sendpacket));
                // For example "hello" goes out as "5", nine spaces, then "hello", 15 bytes in all;
                // the count is in UTF-8 bytes, so a Korean syllable adds 3.
                socket.Send(setbyte, 0, setbyte.Length, SocketFlags.None);


                // The reply is a 10-character length field and the message it counts, in one or
                // more pieces: the bytes received are read until it is whole or the peer closes.
                System.IO.MemoryStream reply = new System.IO.MemoryStream();
                int count, length;
                while ((count = socket.Receive(getbyte, 0, getbyte.Length, SocketFlags.None)) > 0)  //Receive받은 packet 생성
                {
                    reply.Write(getbyte, 0, count);
                    output = Encoding.UTF8.GetString(reply.ToArray());
                    // The whole buffer is decoded again after each chunk, so a character split
                    // across chunks decodes correctly once complete; int.TryParse allows trailing
                    // spaces, so "5         hello" gives length 5 and 15 ≥ 15 ends the loop.
                    if (output.Length >= 10 && int.TryParse(output.Substring(0, 10), out length) && output.Length >= 10 + length)
                        break;
                }
                // The length field is dropped as a header.
                output = output.Substring(Math.Min(10, output.Length));

                sendpacket = string.Empty;
            }
            // A fresh receive buffer is allocated after every call, the empty-packet case
            // included.
            getbyte = new byte[1024 * 10];
            return output;
        }

        /// <summary>
        /// 현재 연결되어 있는 소켓해제
        /// </summary>
        public void DisConnectSocket()
        {
            // Disconnect(false) ends the connection and leaves the socket unusable for a new
            // connection.
            socket.Disconnect(false);
        }

        /// <summary>
        /// Returns the index of the last non-zero byte, not a length: {1,0,2,0} gives 2, and an
        /// all-zero array or one whose only non-zero byte is first gives 0.
        /// </summary>
        public static int byteArrayDefrag(byte[] sData)
        {
            int iTotalLength = 0;
            for (int iDefragLength = 0; iDefragLength < sData.Length; iDefragLength++)
            {
                if (sData[iDefragLength] != 0x00)
                {
                    iTotalLength = iDefragLength;
                }
            }

            return iTotalLength;
        }

        public void BoxListener()
        {            
            TcpListener server = null;
            IPAddress ipAddress = IPAddress.Parse("127.0.0.1");

            try
            {
                // Binds to loopback, so only local processes can connect; a failure to start, such
                // as the port being in use, is reported.
                server = new TcpListener(ipAddress, sPort);
                server.Start();
            }
            catch (Exception ef)
            {
                CyraVan.Exception(ef.ToString());
            }

            while (stopRequested == false)
            {
                // wait for client connection
                Thread.Sleep(10); ;

                // Blocks until a client connects; the stop flag is checked again afterwards, so a
                // stop request takes effect only when a connection arrives, and that connection is
                // not served.
                TcpClient newClient = server.AcceptTcpClient();

                if (stopRequested == true)
                {
                    break;
                }

                // One thread per connection; each reads its own client's stream.
                Thread t = new Thread(new ThreadStart(() => { process(newClient); }));
                t.Start();
            }

            stopped = true;
        }

        /// <summary>
        /// Each frame is four characters giving the body length, then that many bytes: "0012" and
        /// 12 bytes make one message; the loop ends when stopRequested is set, the peer closes, or
        /// a header does not parse.
        /// </summary>
        public void process(TcpClient client)
        {
            mscClient = client;

            NetworkStream stream = client.GetStream();
            while (stopRequested == false)
            {
                // first packet is packet header
 
                byte[] recvMsg = new byte[4]; // wHeader, pacjet length
                
                int recvCount = 0;
                int recvLen = 0;

                while (recvCount < 4)
                {
                    // Read can return fewer bytes than requested, so reads add up until 4 arrive;
                    // 0 means the peer closed.
                    recvLen = stream.Read(recvMsg, recvCount, 4 - recvCount);
                    if (recvLen <= 0)
                        break;

                    recvCount += recvLen;
                }

                if (recvCount != 4)
                {
                    break;
                }

                int packetLen = 0;

                try
                {
                    // short.Parse allows surrounding spaces, so " 12 " parses as 12, while "abcd"
                    // throws and ends this client's loop; 0 gives an empty body that is still
                    // passed to processMsg.
                    packetLen = short.Parse(System.Text.Encoding.UTF8.GetString(recvMsg));
                }
                catch (Exception)
                {
                    break;
                }

                // second packet is packet content
                recvMsg = new byte[packetLen];

                recvCount = 0;
                recvLen = 0;

                while (recvCount < packetLen)
                {
                    recvLen = stream.Read(recvMsg, recvCount, packetLen - recvCount);
                    if (recvLen <= 0)
                        break;

                    recvCount += recvLen;
                }

                // A short count means the peer closed mid-body; the partial data is dropped and
                // the loop ends.
                if (packetLen != recvCount)
                {
                    break;
                }

                // process packet content
                processMsg(recvMsg);
            }
        }
   

        public void processMsg(byte[] bytesReceived)
        {
            // convert request
            try
            {
                string receiveMsg = Encoding.UTF8.GetString(bytesReceived, 0, bytesReceived.Length);
            }
            catch (Exception)
            {
            }
        }
    }
}
