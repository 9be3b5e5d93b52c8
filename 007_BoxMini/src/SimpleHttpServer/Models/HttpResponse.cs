namespace SimpleHttpServer.Models
{
    public class HttpResponse
    {
        public string StatusCode { get; set; }
        public string ReasonPhrase { get; set; }
        public string ContentAsUTF8 { get; set; }
    }
}
