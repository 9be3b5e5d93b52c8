using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ExternalExcuteBox;
using Xunit;

namespace Tests
{
    public class LauncherTests
    {
        /// <summary>Reads one request the way Box's listener does (10-character length header) and answers like it.</summary>
        static string ReadLikeBox(TcpListener box)
        {
            using (var client = box.AcceptTcpClient())
            {
                var stream = client.GetStream();
                byte[] header = new byte[10], body;
                for (int read = 0; read < 10; ) read += stream.Read(header, read, 10 - read);
                body = new byte[int.Parse(Encoding.UTF8.GetString(header))];
                for (int read = 0; read < body.Length; ) read += stream.Read(body, read, body.Length - read);
                byte[] reply = Encoding.UTF8.GetBytes(string.Format("{0,-10}", 0));
                stream.Write(reply, 0, reply.Length);
                return Encoding.UTF8.GetString(body);
            }
        }

        [Fact]
        public async Task ShutdownRequestReachesBoxInItsFraming()
        {
            var helper = new SocketHelper();
            Assert.False(helper.connectsoket());   // nothing listens where Box does

            var box = new TcpListener(IPAddress.Loopback, SocketHelper.sPort);
            box.Start();
            try
            {
                Task<string> received = Task.Run(() => ReadLikeBox(box));
                helper = new SocketHelper();
                Assert.True(helper.connectsoket());
                string packet = string.Format("{{\"request_type\":\"{0}\"}}", Common.ExternalExecuteBox);
                Assert.Equal("", helper.createListener(packet));
                helper.DisConnectSocket();
                Assert.Equal("{\"request_type\":\"ExternalExecuteBox\"}", await received);
            }
            finally
            {
                box.Stop();
            }
        }
    }
}
