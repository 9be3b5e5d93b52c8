using System.Runtime.InteropServices;
using System.Text;

namespace Box.Model
{
    /// <summary>
    /// The eWBM fingerprint (FIDO CTAP) device library. Every call returns 0 on success, except
    /// eWBM_GetDevicesCount, which returns the number of attached devices.
    /// </summary>
    public static class EWBMAPI
    {
        const string DLL = "CTAPDLL.dll";

        [StructLayout(LayoutKind.Sequential)]
        public struct CTAPDLLAuthenticatorData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public byte[] data;
            public uint length;
        }

        [DllImport(DLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int eWBM_GetDevicesCount();

        [DllImport(DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int eWBM_GetDeviceName(int index, StringBuilder name, int size);

        [DllImport(DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int eWBM_AuthenticateDevice(string device, string rpId, ref CTAPDLLAuthenticatorData authData);

        [DllImport(DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int eWBM_RegistrateDevice(string device, string rpId, string userId, int userIdLength, ref CTAPDLLAuthenticatorData authData);

        [DllImport(DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int eWBM_CancelRequest(string device);
    }
}
