/*
 * Wraps the eWBM biometric device calls in EWBMAPI: finding the device at DeviceIndex, registering
 * a user under RpId, authenticating with saved authenticator data, and cancelling a pending
 * request. EWBMFindDevice stores the name that EWBMRegDevice and EWBMRegCancel pass to the device
 * layer, so it must succeed first; EWBMAuthDevice looks the name up itself. A native result of 0
 * is read as success throughout, and a successful registration leaves its output in AuthDataLength
 * and AuthBase64Data.
 */
using Box.Ctrl;
using GartaNo.Util;
using System;
using System.Text;
using System.Threading.Tasks;

namespace Box.Model
{
    public class EWBMRegModel
    {



    #region << eWBM 생체인증장치 Method >>

        /// <summary>
        /// eWBM 생체인증 Method
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="rpid"></param>
        /// <param name="authBase64"></param>
        public void EWBMAuthDevice(string userid, string rpid, string authBase64)
        {
            int devcnt = EWBMAPI.eWBM_GetDevicesCount();
            if (devcnt <= 0)
            {
                System.Windows.MessageBox.Show("연결된 장치가 없습니다.");
                return;
            }

            StringBuilder devName = new StringBuilder(260);
            int ret = EWBMAPI.eWBM_GetDeviceName(DeviceIndex, devName, devName.Capacity);
            if (ret != 0)
            {
                System.Windows.MessageBox.Show("연결된 장치가 없습니다.");
            }
            else
            {
                DeviceName = devName.ToString();

                EWBMAPI.CTAPDLLAuthenticatorData authData;
                authData = new EWBMAPI.CTAPDLLAuthenticatorData();
                // A default-constructed authenticator value can leave data null, so a 512-byte
                // buffer is attached before the decoded bytes are copied in and length is set to
                // their count.
                if (authData.data == null) authData.data = new byte[512];
                Buffer.BlockCopy(Convert.FromBase64String(authBase64), 0, authData.data, 0, Convert.FromBase64String(authBase64).Length);
                authData.length = (uint)Convert.FromBase64String(authBase64).Length;
                int authRet = EWBMAPI.eWBM_AuthenticateDevice(DeviceName, rpid, ref authData);

                if (authRet == 0)
                {
                    System.Windows.MessageBox.Show("인증");
                }
                else
                {
                    System.Windows.MessageBox.Show("인증 실패");
                }

            }
        }

        public bool EWBMFindDevice()
        {
            try
            {
                int err = EWBMAPI.eWBM_GetDevicesCount();
                if (err <= 0)
                {
                    return false;
                }
                StringBuilder devName = new StringBuilder(260);
                err = EWBMAPI.eWBM_GetDeviceName(DeviceIndex, devName, devName.Capacity);
                if (err != 0)
                {
                    return false;
                }
                // DeviceName is only overwritten on success; a failed lookup leaves any earlier
                // name in place.
                DeviceName = devName.ToString();

                return true;
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
           
        }

        /// <summary>
        /// EWBM 장치 등록
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public async Task<int> EWBMRegDevice(string UserID)
        {
            try
            {
                EWBMAPI.CTAPDLLAuthenticatorData authData;
                authData = new EWBMAPI.CTAPDLLAuthenticatorData();
                if (authData.data == null) authData.data = new byte[512];
                // The native call runs on a thread-pool thread so awaiting callers are not
                // blocked; the lambda captures the local authData, so what the call writes through
                // ref is the same variable read after the await.
                Task<int> ewbmTask = Task.Run(() => EWBMAPI.eWBM_RegistrateDevice(DeviceName, RpId, UserID, UserID.Length, ref authData));
                int ret = await ewbmTask;
                if (ret == 0)
                {
                    AuthDataLength = Convert.ToInt32(authData.length);
                    // Only the first AuthDataLength bytes are encoded, for example a length of 64
                    // turns 64 of the 512 bytes into 88 Base64 characters; on a nonzero code both
                    // properties keep their previous values.
                    AuthBase64Data = Convert.ToBase64String(authData.data, 0, AuthDataLength);
                }

                return ret;
            }
            catch (Exception err)
            {
                CyraVan.Exception(err.ToString());
                // -1 marks an exception caught here; any other nonzero value is the device call's
                // own result code.
                return -1;
            }
        }

        public void EWBMRegCancel()
        {
            try
            {
                // With no name yet, as before EWBMFindDevice succeeds, there is no request to
                // cancel and the call is skipped.
                if (!string.IsNullOrEmpty(DeviceName))
                {
                    EWBMAPI.eWBM_CancelRequest(DeviceName);
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
        }



        #endregion

        public int DeviceIndex { get; set; } = 0;
        public string DeviceName { get; set; } = string.Empty;
        public string RpId { get; set; } = "Autopassword Access Manager";
        public int AuthDataLength { get; set; } = 0;
        public string AuthBase64Data { get; set; } = string.Empty;

    }
}
