using System.Runtime.InteropServices;
using System.Text;

namespace GartaNo.Util
{
    /// <summary>
    /// kernel32 volume calls used to build the PC-ID.
    /// </summary>
    internal static class NMWin32FileLib
    {
        [System.Flags]
        public enum FileSystemFeature : uint
        {
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize,
            out uint volumeSerialNumber, out uint maximumComponentLength, out FileSystemFeature fileSystemFlags,
            StringBuilder fileSystemNameBuffer, int fileSystemNameSize);
    }
}
