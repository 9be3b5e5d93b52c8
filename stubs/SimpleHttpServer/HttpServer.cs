// Stand-in for SimpleHttpServer, the small outside HTTP server library the appliance agent (007) names
// (SimpleHttpServer, .Models, .RouteHandlers) and no package source serves: the HttpServer it starts on
// port 8282 with its routes (Common.GET). Only the members 007 calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SimpleHttpServer.Models;

namespace SimpleHttpServer
{
    /// <summary>
    /// Small HTTP/1.0 server on 127.0.0.1: each connection gets its own thread, one request and
    /// the answer of the first route that matches it (404 when none does).
    /// </summary>
    public class HttpServer
    {
        private readonly int Port;
        private readonly List<Route> Routes;

        public HttpServer(int port, List<Route> routes)
        {
            Port = port;
            Routes = routes;
        }

        /// <summary>
        /// Accepts connections until the thread ends.
        /// </summary>
        public void Listen()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => HandleClient(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void HandleClient(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);

                    // "GET /am_i_admin HTTP/1.1", then headers up to an empty line.
                    string[] requestLine = reader.ReadLine().Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }

                    HttpResponse response = Route(new HttpRequest { Method = requestLine[0], Url = requestLine[1] });

                    byte[] content = Encoding.UTF8.GetBytes(response.ContentAsUTF8 ?? "");
                    string head = string.Format("HTTP/1.0 {0} {1}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                        response.StatusCode, response.ReasonPhrase, content.Length);
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(content, 0, content.Length);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        private HttpResponse Route(HttpRequest request)
        {
            foreach (Route route in Routes)
            {
                if (route.Method == request.Method && Regex.IsMatch(request.Url, route.UrlRegex))
                {
                    return route.Callable(request);
                }
            }
            return new HttpResponse() { StatusCode = "404", ReasonPhrase = "Not Found" };
        }
    }
}
