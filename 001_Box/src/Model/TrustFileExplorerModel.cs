/*
 * Builds the text of a report about a file operation. Title is composed from two localized strings
 * when an instance is created, and Message is rebuilt on each read from Command and Files.
 */
using System;
using System.Collections.Generic;
using static Box.Common;

namespace Box.Model
{
    public class TrustExplorerReportModel
    {
        public string Title { get; set; } = string.Format("{0} {1}", Common.Instance.GetString("MainTitle"), Common.Instance.GetString("TrustFileExplorer_Title"));
        public string Command { get; set; }
        public string Process { get; set; }
        public string Pid { get; set; }
        public List<TrustExplorerSourceFile> Files { get; set; }
        public string Message
        {
            get
            {
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                // Command is matched case-insensitively through ToUpper and must not be null; an
                // unknown command is shown as given.
                if (Command.ToUpper().Equals("COPY"))
                {
                    // For COPY, only the first file decides the wording: a source equal to its
                    // target gives the copy text, otherwise the overwrite text. Files must hold at
                    // least one entry here.
                    if (Files[0].Source.Equals(Files[0].Target))
                        strBuilder.AppendLine(Common.Instance.GetString("TrustFileExplorer_Copy"));
                    else
                        strBuilder.AppendLine(Common.Instance.GetString("TrustFileExplorer_OverWrite"));
                }
                else if (Command.ToUpper().Equals("MOVE"))
                    strBuilder.AppendLine(Common.Instance.GetString("TrustFileExplorer_OverWrite"));
                else if (Command.ToUpper().Equals("DELETE"))
                    strBuilder.AppendLine(Common.Instance.GetString("TrustFileExplorer_Delete"));
                else if (Command.ToUpper().Equals("RENAME"))
                    strBuilder.AppendLine(Common.Instance.GetString("TrustFileExplorer_Rename"));
                else
                    strBuilder.AppendLine(Command);

                // Each source path follows on its own line, one per file.
                foreach (TrustExplorerSourceFile file in Files)
                {
                    strBuilder.AppendLine(file.Source);
                }
                return strBuilder.ToString();
            }
        }

        public bool ComparePath(string source, string target)
        {
            bool bResult = false;
            return bResult;
        }
    }

    public class TrustExplorerSourceFile
    {
        public string Source { get; set; }
        public string Target { get; set; }
        public string Count { get; set; }
    }
}
