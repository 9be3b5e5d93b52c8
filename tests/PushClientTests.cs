using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FilingPushClient;
using Xunit;

namespace Tests
{
    public class PushClientTests
    {
        class Client : PushClient
        {
            public readonly BlockingCollection<string> Events = new BlockingCollection<string>();
            public override void OnReceive(string message) { Events.Add("msg " + message); }
            public override void OnAuthResult(bool passed, string token) { Events.Add("auth " + passed + " " + token); }
            public bool ReconnectOnDrop;
            public override void OnDisconnected()
            {
                Events.Add("disconnected");
                // As 007's Push does: reconnect on the receive thread that reports the drop.
                if (ReconnectOnDrop) { ReconnectOnDrop = false; Reconnect(); }
            }
        }

        static string Next(Client client)
        {
            Assert.True(client.Events.TryTake(out string e, 5000), "no event");
            return e;
        }

        /// <summary>Accepts one client, returns its login block and keeps the socket for frames.</summary>
        static string AcceptLogin(TcpListener listener, out NetworkStream stream)
        {
            var socket = listener.AcceptTcpClient();
            stream = socket.GetStream();
            var login = new StringBuilder();
            while (!login.ToString().EndsWith("\n\n"))
                login.Append((char)stream.ReadByte());
            return login.ToString();
        }

        static void Send(NetworkStream stream, int code, string text)
        {
            byte[] frame = Encoding.UTF8.GetBytes(new PushMessage(code, text).GetString());
            stream.Write(frame, 0, frame.Length);
        }

        [Fact]
        public void LogsInReceivesAndReceivesAgainAfterDisconnect()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var client = new Client();

            Assert.True(client.Connect("127.0.0.1", port, "dom", "user1", "param"));
            string login = AcceptLogin(listener, out NetworkStream stream);
            Assert.Matches(@"^dom:\([0-9a-f-]{36}\)user1\nparam\n\n$", login);

            Send(stream, PushMessage.TASKCODE_AUTH_RESULT, "true:token");
            Send(stream, PushMessage.TASKCODE_HEARTBEAT, "");
            Send(stream, PushMessage.TASKCODE_MESSAGE, "{\"command\":\"a:b\"} 한글");
            Assert.Equal("auth True token", Next(client));
            Assert.Equal("msg {\"command\":\"a:b\"} 한글", Next(client));

            client.Disconnect();
            Assert.True(client.IsRequestStoped);

            // The receive thread reports the disconnect unless it saw the stop between two frames.
            if (client.Events.TryTake(out string stopped, 2000))
                Assert.Equal("disconnected", stopped);

            Assert.True(client.Connect("127.0.0.1", port, "dom", "user1", "param"));
            AcceptLogin(listener, out stream);
            Assert.False(client.IsRequestStoped);
            Send(stream, PushMessage.TASKCODE_MESSAGE, "again");
            Assert.Equal("msg again", Next(client));

            client.ReconnectOnDrop = true;
            stream.Close();
            Assert.Equal("disconnected", Next(client));
            AcceptLogin(listener, out stream);
            Send(stream, PushMessage.TASKCODE_MESSAGE, "after the drop");
            Assert.Equal("msg after the drop", Next(client));

            // A reconnect while the receive thread waits in Read: the old thread's drop report
            // leaves the new connection open.
            Assert.True(client.Reconnect());
            AcceptLogin(listener, out stream);
            Assert.Equal("disconnected", Next(client));
            Send(stream, PushMessage.TASKCODE_MESSAGE, "after the reconnect");
            Assert.Equal("msg after the reconnect", Next(client));
            client.Disconnect();
            listener.Stop();
        }

        [Fact]
        public void ConnectFailsWhenNothingListens()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.False(new Client().Connect("127.0.0.1", port, "dom", "user1", ""));
        }
    }
}
