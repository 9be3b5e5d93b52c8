/*
 * Holds SSO response fields as strings, each starting empty so an unassigned field reads as an
 * empty string rather than null.
 */
namespace Box.Model
{
    public class SSOModel
    {
        public string Agent_id { get; set; } = string.Empty;
        public string Instance_id { get; set; } = string.Empty;
        public string Passport { get; set; } = string.Empty;
        public string Public_key { get; set; } = string.Empty;
        public string Result { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
    }
}
