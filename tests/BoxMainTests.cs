using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Box's local listener (127.0.0.1:10085; the requests test uses a port of its own). Its
    /// requests' jobs need WPF (Common), which cannot load under Mono: the first method Mono
    /// compiles that names Common fails as a whole, later ones fail only where they reach it.
    /// </summary>
    public class BoxMainTests
    {
        static void TouchCommon() { GC.KeepAlive(Box.Common.Instance); }

        static string Frame(string message)
        {
            return string.Format("{0,-10}{1}", Encoding.UTF8.GetByteCount(message), message);
        }

        [Fact]
        public void ListenerRepliesToEachFramedRequest()
        {
            try { TouchCommon(); } catch (Exception) { }

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Type helper = typeof(Box.Ctrl.RegstrCtrl).Assembly.GetType("Box.Ctrl.SocketHelper");
            Thread server = new Thread(() =>
            {
                TcpClient accepted = listener.AcceptTcpClient();
                helper.GetMethod("process").Invoke(Activator.CreateInstance(helper, true), new object[] { accepted });
            }) { IsBackground = true };
            server.Start();

            using (TcpClient client = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 10000;
                // A request split over two writes, then one whose job fails (no main window).
                byte[] first = Encoding.UTF8.GetBytes(Frame("{\"request_type\":\"Unknown\",\"files\":[\"M:\\\\한글.txt\"]}"));
                stream.Write(first, 0, 7);
                Thread.Sleep(100);
                stream.Write(first, 7, first.Length - 7);
                Assert.Equal("0         ", Read(stream));

                byte[] second = Encoding.UTF8.GetBytes(Frame("{\"request_type\":\"ExternalExecuteBox\"}"));
                stream.Write(second, 0, second.Length);
                Assert.Equal("0         ", Read(stream));
            }
            server.Join(10000);
            listener.Stop();
        }

        [Fact]
        public void ListenerEndsWhenItsPortIsTaken()
        {
            TcpListener taken = new TcpListener(IPAddress.Loopback, 10085);
            taken.Start();
            try
            {
                Type type = typeof(Box.Ctrl.RegstrCtrl).Assembly.GetType("Box.Ctrl.InterprocListener");
                Thread listener = new Thread(() => type.GetMethod("createListener").Invoke(Activator.CreateInstance(type), null)) { IsBackground = true };
                listener.Start();
                Assert.True(listener.Join(10000));
            }
            finally
            {
                taken.Stop();
            }
        }

        static string Read(NetworkStream stream)
        {
            byte[] reply = new byte[10];
            int total = 0;
            while (total < reply.Length)
                total += stream.Read(reply, total, reply.Length - total);
            return Encoding.UTF8.GetString(reply);
        }
    }
}
