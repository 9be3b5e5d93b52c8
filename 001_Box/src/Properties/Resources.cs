using System.Drawing;

namespace Box.Properties
{
    /// <summary>
    /// The program's embedded resources.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The tray icon (Properties/Box_Logo.ico).
        /// </summary>
        internal static Icon Box_Logo
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("Box.Properties.Box_Logo.ico")); }
        }
    }
}
