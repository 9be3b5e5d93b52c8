/*
 * Declares an empty model class whose only member is a parameterless constructor, so it holds no
 * state and does no work.
 */
using GrpClient;

using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GartaNo.Util;

using System.Dynamic;
using System.IO.Compression;
using System.ServiceProcess;
using System.Windows.Forms;

namespace BoxMini.Model
{
    public class AWS_Verify_Model
    {
        public AWS_Verify_Model() 
        {

        }


    }
}
