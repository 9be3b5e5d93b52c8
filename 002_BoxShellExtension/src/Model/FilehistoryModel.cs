#if FBTEXT
namespace FBTExt.Model
#else
namespace BoxShellExtension.Model
#endif
{
    public class FilehistoryModel
    {
        public string User_id { get; set; } = "";
        public string User_name { get; set; } = "";
        public string Relative_path { get; set; } = "";
        public string Date { get; set; } = "";
        public string Operation
        {
            get
            {
                return _Operation;
            }
            set
            {
                // Matching is case-sensitive. Any code other than CREATE, UPDATE or DELETE is
                // shown as Move.
                if( value.Equals( "CREATE" ) )
                {
                    _Operation = LanguageResource.Create;
                }
                else if( value.Equals( "UPDATE" ) )
                {
                    _Operation = LanguageResource.Update;
                }
                else if( value.Equals( "DELETE" ) )
                {
                    _Operation = LanguageResource.Delete;
                }
                else
                {
                    _Operation = LanguageResource.Move;
                }
            }
        }
        private string _Operation = string.Empty;
        /// <summary>
        /// Keeps the first two space-separated parts of Date, e.g. "d t z" gives "d t".
        /// </summary>
        public string SubDate
        {
            get
            {
                var tmp = Date.Split(' ');
                return $"{tmp[0]} {tmp[1]}";
            }
        }

    }
}
