/*
 * Reads the inner text of one XPath-selected node from an XML file and returns true only when that
 * text is non-empty. When it returns false, ret is empty: the file is missing, the load failed,
 * the node is absent or its text is empty.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows;

namespace FBUpdate.Controls
{
    public class XmlFileCtrl
    {
        public bool XmlRead_SingleNode(String filePath, String SingleNode, out String ret)
        {
            ret = string.Empty;
            try
            {
                FileInfo file_conf = new FileInfo(filePath);

                if (!file_conf.Exists) {
                    return false;
                }

                System.Xml.XmlDocument xm = new System.Xml.XmlDocument();
                xm.Load(file_conf.ToString());
                System.Xml.XmlNode xn = xm.SelectSingleNode(SingleNode);
                // A missing node leaves xn null, so this line throws; the exception is logged and
                // the method returns false.
                ret = xn.InnerText;
                if (string.IsNullOrEmpty(ret) == true)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                GartaNo.Util.CyraVan.Exception(e.ToString());
                return false;
            }

            return true;
        }
    }
}
