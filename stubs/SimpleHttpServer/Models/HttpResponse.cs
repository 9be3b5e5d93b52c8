// Stand-in for SimpleHttpServer (outside library, served by no package source): its HttpResponse model,
// the answer a route of the appliance agent's web server returns (see HttpServer.cs).
namespace SimpleHttpServer.Models
{
    public class HttpResponse
    {
        public string StatusCode { get; set; }
        public string ReasonPhrase { get; set; }
        public string ContentAsUTF8 { get; set; }
    }
}
