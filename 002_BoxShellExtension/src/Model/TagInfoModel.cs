/*
 * Tag query result kept as text. bResult is true only for "true" in any letter case.
 */
using System;

namespace BoxShellExtension.Model
{
    public class TagInfoModel
    {
        public string result { get; set; } = string.Empty;
        public bool bResult {
            get
            {
                if( result.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }
                return false;
            }
        }
        public string tags { get; set; } = string.Empty;
        /// <summary>
        /// Any non-empty tags text counts as tagged, e.g. "a,b" or even ",". Null or empty gives
        /// false.
        /// </summary>
        public bool bTaged
        {
            get
            {
                if( string.IsNullOrEmpty( tags ) )
                {
                    return false;
                }

                if( tags.Split( ',' ).Length == 0 )
                {
                    return false;
                }

                return true;
            }
        }

        public string tagusers { get; set; } = string.Empty;
    }
}
