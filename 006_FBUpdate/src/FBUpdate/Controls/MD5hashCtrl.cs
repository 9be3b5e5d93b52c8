using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using GartaNo.Util;

namespace FBUpdate.Controls
{
    public class MD5hashCtrl
    {
        public string GetMD5HashFromFile(string fileName)
        {
            CyraVan.Trace2("Enter");
            string returnValue = "";
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(fileName))
                    {
                        returnValue = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
                    }
                }
            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
            }
            CyraVan.Trace2("Leave");
            return returnValue;

        }


    }
}
