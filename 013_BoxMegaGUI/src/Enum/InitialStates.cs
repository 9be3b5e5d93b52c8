/*
 * Three initial states: Acount, TwofactorAuth and Success, numbered 0 to 2.
 */
namespace BoxMegaGUI.Enum
{
    public enum InitialStates { Acount, TwofactorAuth, Success } ;
}
