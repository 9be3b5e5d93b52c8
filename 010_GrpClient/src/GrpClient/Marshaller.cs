namespace GrpClient
{
    /// <summary>
    /// Result codes of the engine's appliance user calls (BridgeWrapper.BoxAppliance*User*).
    /// </summary>
    public class Marshaller
    {
        public enum ErrorCode
        {
            StatusSuccess = 0,
            // The caller is not the appliance administrator.
            StatusOnlyAdministrator = 5,
            StatusUserExist = 21,
            StatusUserNotFound = 22,
            // The administrator cannot be removed.
            MsgCodeRemoveUser = 23,
        }
    }
}
