/*
 * Holds a file-explorer action request deserialized from JSON and turns it into a title and a
 * prompt for a confirmation box. Message picks a localized sentence from the command, compared by
 * upper-casing, and then appends each file's source path on its own line.
 */
using System.Collections.Generic;
using System.Text;

namespace BoxMini.Model
{
    public class TrustExplorerModel
    {
        #region Properties
        public string Command { get; set; }
        public string Process { get; set; }
        public string Pid { get; set; }
        public List<TrustExplorerSourceFile> Files { get; set; }

        /// <summary>
        /// Built once at construction from two localized strings joined by a space; a Title value
        /// in the JSON replaces it during deserialization.
        /// </summary>
        public string Title { get; set; } = $"{Common.GetString("MainTitle")} {Common.GetString("TrustFileExplorer_Title")}";

        public string Message
        {
            get
            {
                StringBuilder szMsg = new StringBuilder();

                // A null Command throws here when Message is read, so "copy" and "COPY" both match
                // but a missing command does not.
                if(Command.ToUpper().Equals("COPY"))
                {
                    // Only the first file is checked, with a case-sensitive comparison; an empty
                    // Files list throws on this index.
                    if (Files[0].Source.Equals(Files[0].Target))
                    {
                        szMsg.AppendLine(Common.GetString("TrustFileExplorer_Copy"));
                    }
                    else
                    {
                        szMsg.AppendLine(Common.GetString("TrustFileExplorer_OverWrite"));
                    }
                }
                else if(Command.ToUpper().Equals("MOVE"))
                {
                    szMsg.AppendLine(Common.GetString("TrustFileExplorer_OverWrite"));
                }
                else if (Command.ToUpper().Equals("DELETE"))
                {
                    szMsg.AppendLine(Common.GetString("TrustFileExplorer_Delete"));
                }
                else if (Command.ToUpper().Equals("RENAME"))
                {
                    szMsg.AppendLine(Common.GetString("TrustFileExplorer_Rename"));
                }
                else
                {
                    // An unrecognized command is shown as its raw text.
                    szMsg.AppendLine(Command);
                }

                // 대상 표시
                foreach (var t in Files)
                {                    
                    szMsg.AppendLine(t.Source);
                }

                return szMsg.ToString();
            }
        }
        #endregion

        #region Functions
        public bool ComparePath(string source, string target)
        {
            bool ret = false;

            return ret;
        }
        #endregion
    }
}
