/*
 * Service states None, Running and Stop, numbered 0 to 2.
 */
namespace BoxMegaGUI.Enum
{
    public enum ServiceState { None, Running, Stop}
}
