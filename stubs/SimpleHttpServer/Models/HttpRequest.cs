// Stand-in for SimpleHttpServer (outside library, served by no package source): its HttpRequest model,
// the request a route of the appliance agent's web server is handed (see HttpServer.cs).
namespace SimpleHttpServer.Models
{
    public class HttpRequest
    {
        public string Method { get; set; }
        public string Url { get; set; }
    }
}
