/*
 * Carries an operation's result flag, exit code and message; the defaults are false, -1 and
 * "Success.".
 */
namespace MegaHelper.Model
{
    public class ResponseModel
    {
        public bool Result { get; set; } = false;
        public int ExitCode { get; set; } = -1;
        public string Msg { get; set; } = "Success.";
    }
}
