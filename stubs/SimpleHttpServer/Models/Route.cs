// Stand-in for SimpleHttpServer (outside library, served by no package source): its Route model, a
// route of the appliance agent's web server (see HttpServer.cs).
using System;

namespace SimpleHttpServer.Models
{
    /// <summary>
    /// A request whose method equals Method and whose URL matches UrlRegex is answered by Callable.
    /// </summary>
    public class Route
    {
        public string UrlRegex { get; set; }
        public string Method { get; set; }
        public Func<HttpRequest, HttpResponse> Callable { get; set; }
    }
}
