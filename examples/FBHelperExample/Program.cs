using System;
using FBHelper;

namespace FBHelperExample
{
    /// <summary>
    /// The installer's part: one FBHelperClass, each entry point called once.
    /// Usage: FBHelperExample &lt;server URL&gt; &lt;file URL&gt; &lt;save path&gt; &lt;status URL&gt;
    /// </summary>
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            FBHelperClass helper = new FBHelperClass();
            Run("DownloadFile", () => helper.DownloadFile(args[1], args[2]));
            Run("SendFBSetupStatusLog", () => helper.SendFBSetupStatusLog(args[3], "CompleteInstalled"));
            Run("UninstallPassword", () => helper.UninstallPassword(args[0]));
            Run("KillProcess", () => helper.KillProcess("Box"));
        }

        // The last two need WPF (dialog, message box): without it they report the missing assembly.
        static void Run(string name, Func<object> call)
        {
            try
            {
                Console.WriteLine("{0}: {1}", name, call());
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}: {1}", name, ex.Message);
            }
        }
    }
}
