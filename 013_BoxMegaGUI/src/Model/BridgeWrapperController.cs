/*
 * Forwards an event record to GrpClient.BridgeWrapper.Mega2AddEvent and turns any exception into a
 * false result plus error text.
 */
using System;

namespace BoxMegaGUI.Model
{
    public class BridgeWrapperController
    {
        public BridgeWrapperController()
        {
        }

        /// <summary>
        /// Mega 서버에 이벤트 로깅
        /// </summary>
        public bool AddEvent(string UserID, string UserPwd, string LocalIP, string Type, string Data, out string ErrMsg)
        {
            // Cleared first, so ErrMsg stays empty whenever no exception occurs, even when the
            // call returns false.
            ErrMsg = string.Empty;
            try
            {
                bool result = GrpClient.BridgeWrapper.Mega2AddEvent(UserID, UserPwd, LocalIP, Type, Data);
                return result;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.ToString();
                return false;
            }
        }

    }
}
