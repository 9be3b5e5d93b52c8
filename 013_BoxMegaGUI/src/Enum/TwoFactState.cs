/*
 * Fail and Failure are aliases for Failed, so all three are equal.
 */
namespace BoxMegaGUI.Enum
{
    public enum TwoFactState { None, Redy, Ing, Success, Failed, Fail = Failed, Failure = Failed }
}
