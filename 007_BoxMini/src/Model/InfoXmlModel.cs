/*
 * Describes an info document for XmlSerializer: an appliance_server element with ip and port
 * attributes, a client element with a ver attribute, and a type_auto_search_server boolean
 * element. The nested objects start non-null.
 */
using System;
using System.Xml.Serialization;

namespace BoxMini.Model
{
    [Serializable]
    [XmlRoot("info")]
    public class InfoXmlModel
    {
        [XmlElement("appliance_server")]

        public ApplianceServer ApplianceSvr { get; set; } = new ApplianceServer();

        [XmlElement("client")]
        public ClientInfo CInfo { get; set; } = new ClientInfo();

        [XmlElement("type_auto_search_server")]
        public bool IsAutoSearchServer { get; set; }
    }
    public class ApplianceServer
    {
        [XmlAttribute("ip")]
        public string ServerIP { get; set; } = "";
        [XmlAttribute("port")]
        public int ServerPort { get; set; }
    }
    public class ClientInfo
    {
        [XmlAttribute("ver")]
        public string Version { get; set; } = "1.7.4";
    }

   
}
