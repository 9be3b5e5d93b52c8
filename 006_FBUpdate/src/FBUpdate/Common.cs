using FBUpdate.Controls;
using GartaNo;
using System;

namespace FBUpdate
{
    /// <summary>
    /// The run's settings (Props) and the helpers every step shares.
    /// </summary>
    public class Common
    {
        public static Common Instance { get; } = new Common();

        public Props Props = new Props();

        public static ProcessCtrl ProcessCtrl = new ProcessCtrl();
        public static RegstrCtrl RegCtrl = new RegstrCtrl();
        public static HttpRequestCtrl HttpRequester = new HttpRequestCtrl();
        public static MD5hashCtrl MD5Ctrl = new MD5hashCtrl();
        public static FileFolderCtrl FileFolderCtrl = new FileFolderCtrl();

        /// <summary>
        /// On the UI thread once App has called GartaNoCommon.Init, else on the caller's thread.
        /// </summary>
        public static void RunUI(Action act)
        {
            GartaNoCommon.RunUI(act);
        }
    }
}
