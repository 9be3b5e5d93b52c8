using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using GrpClient;
using Microsoft.Win32;
using SharpShell.Interop;
using SharpShell.SharpContextMenu;
using SharpShell.SharpIconOverlayHandler;

namespace ShellHost
{
    /// <summary>
    /// Explorer's part for the Box (002) and Team (005) extensions: hands one of them the folder and
    /// the selection, prints the menu it builds and the overlays it draws, and clicks one item.
    /// Usage: ShellHost [-mount X box|boxs|team]... box|team &lt;folder&gt; [&lt;item&gt;...] [-run N]
    /// -mount does the agent's part first: it mounts drive X through GrpClient for as long as this
    /// runs, sets the agent's registry values (the user is this user) and links "X:" in the working
    /// directory to the drive's folder, so that "X:/a.txt" is a path on the drive.
    /// </summary>
    static class Program
    {
        [DllImport("libc")]
        static extern int symlink(string target, string link);

        [DllImport("libc")]
        static extern int unlink(string path);

        [STAThread]
        static void Main(string[] args)
        {
            List<string> rest = new List<string>(args);
            while (rest.Count > 0 && rest[0] == "-mount")
            {
                Mount(rest[1], rest[2]);
                rest.RemoveRange(0, 3);
            }
            int run = rest.IndexOf("-run");
            string click = run < 0 ? null : rest[run + 1];
            if (run >= 0)
                rest.RemoveRange(run, 2);

            bool box = rest[0] == "box";
            SharpContextMenu extension = box ? new BoxShellExtension.BoxShellExtension() : new FBTExt.FBTExt();
            extension.Initialize(rest[1], rest.Skip(2));
            ContextMenuStrip menu = extension.QueryContextMenu();
            for (int i = 0; i < menu.Items.Count; i++)
                if (menu.Items[i] is ToolStripMenuItem item)
                    Console.WriteLine("{0}: {1}{2}", i, item.Text, item.Enabled ? "" : " (disabled)");

            SharpIconOverlayHandler[] overlays = box
                ? new SharpIconOverlayHandler[] { new BoxShellExtension.FilingCloud_1Lock(), new BoxShellExtension.FilingCloud_2MineLock(), new BoxShellExtension.FilingCloud_3Access(), new BoxShellExtension.FilingCloud_4Coahthor() }
                : new SharpIconOverlayHandler[] { new FBTExt.FBT_Lock(), new FBTExt.FBT_MineLock() };
            foreach (string path in rest.Skip(2))
                Console.WriteLine("{0}: overlays [{1}]", path, string.Join(", ", overlays.Where(o => o.IsMemberOf(path, (FILE_ATTRIBUTE)File.GetAttributes(path))).Select(o => o.GetType().Name)));

            if (click == null)
                return;
            try
            {
                ((ToolStripMenuItem)menu.Items[int.Parse(click)]).PerformClick();
                Console.WriteLine("ran {0}", menu.Items[int.Parse(click)].Text);
            }
            catch (Exception ex)
            {
                // A click that opens a WPF window needs Windows.
                Console.WriteLine("{0}: {1}", menu.Items[int.Parse(click)].Text, ex.GetBaseException().Message);
            }
            // Requests that run in the background finish before the drives go with this process.
            Thread.Sleep(2000);
        }

        static void Mount(string letter, string kind)
        {
            string user = Environment.UserName, dir, root = Environment.GetEnvironmentVariable("GRPENGINE_ROOT") ?? Path.Combine(Path.GetTempPath(), "GrpEngine");
            bool mounted;
            if (kind == "team")
            {
                mounted = BridgeWrapper.BoxApplianceMount(user, "secret", "", "1.0", 0, letter) == 1;
                dir = Path.Combine(root, "server", "appliance", user);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"software\EldaDex\FilingBox Team"))
                {
                    key.SetValue("Mounted", letter);
                    key.SetValue("UserID", user);
                }
            }
            else
            {
                if (kind == "boxs")
                {
                    dir = Path.GetFullPath(letter + "-secure");
                    mounted = BridgeWrapper.MountSecuredDriver(dir, "", letter, letter, 0);
                }
                else
                {
                    dir = Path.Combine(root, "server", letter);
                    mounted = BridgeWrapper.Mount("127.0.0.1", 0, "/" + letter, user, "", "", letter, letter, "", "", "", "", 0, "", "1.0", false, 0, false, false, false, "");
                }
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"software\EldaDex\Box"))
                    key.SetValue("UserID", user);
            }
            unlink(letter + ":");
            symlink(dir, letter + ":");
            Console.WriteLine("{0}: {1} drive {2}", letter, kind, mounted ? dir : BridgeWrapper.GetLastError());
        }
    }
}
