/*
 * Tallies one folder-manager job: totals, completed and failed counts for directories and files,
 * the last error, and a string-to-string fail list. Init zeroes everything so one instance can be
 * reused between jobs.
 */
using System.Collections.Generic;

namespace BoxMegaGUI.Model
{
    public class NMFolderMangerWorkInfo
    {

        public int Totoal_Dir { get; set; }
        public int Totoal_File { get; set; }

        public int Completed_Dir { get; set; }
        public int Completed_File { get; set; }

        public int Failed_Dir { get; set; }
        public int Failed_File { get; set; }

        public string ErrorMsg { get; set; }
        public string ErrorFile { get; set; }
        /// <summary>
        /// Error state follows ErrorFile only, so setting ErrorMsg alone leaves IsError false.
        /// </summary>
        public bool IsError { get { return ! string.IsNullOrWhiteSpace( ErrorFile ); } }

        public bool IsTermination_Due_ToErrro { get; set; }

        public Dictionary<string, string> FailList { get; private set; } = new Dictionary<string, string>();

        public void Init()
        {
            Totoal_Dir = 0;
            Totoal_File = 0;

            Completed_Dir = 0;
            Completed_File = 0;

            Failed_Dir = 0;
            Failed_File = 0;

            ErrorFile = string.Empty;
            ErrorMsg = string.Empty;
            IsTermination_Due_ToErrro = false;

            // The dictionary is cleared in place rather than replaced, so anyone holding this
            // reference sees it emptied.
            FailList.Clear();
        }
    }
}
