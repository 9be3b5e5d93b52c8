/*
 * Eighteen main view states; values follow declaration order, so LoadConfig is 0 and
 * RevisionManager is 17.
 */
namespace BoxMegaGUI.Enum
{
    public enum MainViewStates
    {
        LoadConfig,
        Connect,
        Account,
        Twofactorauth,
        TwofactorauthNew,
        NewPassword,
        NewPasswordOnly,
        TwofactorauthOTP,
        Complete,
        MenuView,
        AllowedInfo,
        AdminVerify,
        AdminVerifyPassword,
        AdminVerifyFolder,
        Loading,
        Start,
        Login,
        RevisionManager
    }
}
