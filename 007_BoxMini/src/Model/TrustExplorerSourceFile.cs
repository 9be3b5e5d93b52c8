/*
 * One file entry of a trust-explorer request: source path, target path and a count, all held as
 * strings.
 */
namespace BoxMini.Model
{
    public class TrustExplorerSourceFile
    {
        #region Properties
        public string Source { get; set; }
        public string Target { get; set; }
        public string Count { get; set; }
        #endregion
    }
}
