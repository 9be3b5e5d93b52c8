using System;
using System.Collections.Generic;

namespace FBUpdate
{
    /// <summary>
    /// Settings of one update run. ServerIP and Arg come from the command line (or, after a reboot,
    /// ServerIP from Box's key); HttpProtocol follows Box's UseSSL.
    /// </summary>
    public class Props
    {
        public string ServerIP = string.Empty;
        public string Arg = string.Empty;
        public string HttpProtocol = "http://";

        public string UpdateFileListURL = "/admin/jsp/smartupdate/currentFiles.jsp";
        public string UpdateFileDownURL = "/admin/jsp/smartupdate/download.jsp?no=";
        public string UpdateSuccessURL = "/admin/jsp/smartupdate/updated.jsp";

        public string RegKey_Box = @"software\EldaDex\Box";
        public string RegKey = @"software\EldaDex\FBUpdate";
        public string ShellIconOverlayKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers\";

        /// <summary>
        /// Ends in a backslash; Box.exe, RegAsm.exe and the UPDATE folder lie here.
        /// </summary>
        public string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public string ProgramFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        public string RunProgramName = "Box.exe";

        public bool reUpdate = false;   // started by the "BoxUpdate" task after a reboot
        public bool reboot = false;

        static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
        {
            { "MainTitle", "Box Update" },
            { "StatusLog_Checkpolicy", "Checking the update policy..." },
            { "StatusLog_CloseExplorer", "Closing Explorer..." },
            { "StatusLog_CheckUpdateFile", "Checking for updated files..." },
            { "StatusLog_Download", "Downloading" },
            { "StatusLog_Apply", "Applying the update" },
            { "StatusLog_DelBoxshellKey", "Removing the shell extension keys" },
            { "StatusLog_Boxshell", "Registering the shell extension" },
            { "StatusLog_Complete", "The update is complete." },
            { "ReStart", "Windows will now restart to finish the update." },
        };

        public string GetString(string key)
        {
            string value;
            return Strings.TryGetValue(key, out value) ? value : key;
        }
    }
}
