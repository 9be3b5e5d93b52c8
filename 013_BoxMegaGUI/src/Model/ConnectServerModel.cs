
/*
 * Holds no state or behaviour beyond a parameterless constructor.
 */
namespace BoxMegaGUI.Model
{
    public class ConnectServerModel
    {
        public ConnectServerModel()
        {
        }
    }
}
