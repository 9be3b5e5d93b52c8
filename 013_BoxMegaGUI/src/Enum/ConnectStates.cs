/*
 * Four connection states: ready, connecting, connected and connect failed.
 */
namespace BoxMegaGUI.Enum
{
    public enum ConnectStates
    {
        STATE_CONNECT_READY,
        STATE_CONNECTING,
        STATE_CONNECTED,
        STATE_CONNECT_FAIL
    }
}
