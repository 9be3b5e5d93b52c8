using System.Drawing;

namespace BoxMini.Properties
{
    /// <summary>
    /// The resources the code reads: the tray icon (a blank placeholder), embedded beside this file.
    /// </summary>
    internal class Resources
    {
        internal static Icon ransomfreedisk_favi_128px
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("BoxMini.Properties.ransomfreedisk_favi_128px.ico")); }
        }
    }
}
