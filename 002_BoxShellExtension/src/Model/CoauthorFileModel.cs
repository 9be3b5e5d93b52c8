#if FBTEXT
namespace FBTExt.Model
#else
namespace BoxShellExtension.Model
#endif
{
    /// <summary>
    /// Server flags kept as text. bResult and bCoauthorfile are true only for "true" in any case,
    /// and the empty defaults read false.
    /// </summary>
    public class CoauthorFileModel
    {
        public string Result { get; set; } = string.Empty;
        public bool bResult
        {
            get
            {
                if( !Result.ToUpper().Equals( "TRUE" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public string Coauthor_file { get; set; } = string.Empty;
        public string Owner { get; set; } = string.Empty;
        public bool bCoauthorfile
        {
            get
            {
                if( !Coauthor_file.ToUpper().Equals( "TRUE" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public CoauthorFileModel()
        {
        }
    }
}
