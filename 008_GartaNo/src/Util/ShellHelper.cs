using System.Diagnostics;

namespace GartaNo.Util
{
    public static class ShellHelper
    {
        /// <summary>
        /// Opens the folder in Explorer.
        /// </summary>
        public static void OpenExplorer(string path)
        {
            Process.Start("explorer.exe", string.Format("\"{0}\"", path));
        }
    }
}
