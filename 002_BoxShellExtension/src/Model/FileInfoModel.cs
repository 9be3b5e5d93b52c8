using System;

#if FBTEXT
namespace FBTExt.Model
#else
namespace BoxShellExtension.Model
#endif
{
    /// <summary>
    /// Lock, co-author and secure-document state for one file, kept as text. Each b property is
    /// true only for "true" in any case.
    /// </summary>
    public class FileInfoModel
    {
        public string result { get; set; } = string.Empty;
        public bool bResult
        {
            get
            {
                if( result.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }
                return false;
            }
        }
        public string locked { get; set; } = string.Empty;
        public bool bLocked
        {
            get
            {
                if( locked.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }
                return false;
            }
        }

        // lock mode
        public string unlockable { get; set; } = string.Empty;

        // lock mode : lock user
        public string owner { get; set; } = string.Empty;

        // lock mode
        public string local_path { get; set; } = string.Empty;

        public string access_file { get; set; } = string.Empty;
        public bool bAccessFile
        {
            get
            {
                if( access_file.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }

                return false;
            }
        }
        
        /// <summary>
        /// When "(" appears after the first character, this returns the text between it and the
        /// last character, e.g. "u01(Admin)" gives "Admin". Otherwise owner is returned whole.
        /// </summary>
        public string OwnerID
        {
            get
            {
                int length = owner.Length;
                int index = owner.IndexOf( "(" );
                if( 0 < index )
                {
                    int lastIndex = owner.IndexOf( ")" );
                    return owner.Substring( index + 1, length - index -2 );
                }
                return owner;
            }
        }

        public string coauthor_file { get; set; } = string.Empty; // true or false

        /// <summary>
        /// A field rather than a property, created non-null with empty strings.
        /// </summary>
        public CoauthorFileModel CoauthorInfo = new CoauthorFileModel();

        /// <summary>
        /// secure doc fields
        /// </summary>
        public string secure_doc { get; set; } = string.Empty; // true or false
        public string secure_doc_accessible { get; set; } = string.Empty; // true or false
        public string secure_doc_access_mode { get; set; } = string.Empty;
    }
}
