/*
 * Keeps a list of cloud servers that is read from and written to Mini.xml in the folder of the
 * executing assembly. LoadXml deserializes the file with XmlSerializer into Configuration and
 * Server, then stores each server keyed by address and port, so duplicates collapse into one.
 * SaveXml writes the same element layout with LINQ to XML, which lets LoadXml read back what it
 * saved. IsSelectCloudServer reports whether SelectServer matches one of the loaded keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace BoxMini.Model
{
    public class CloudServerManagerModel
    {
        [System.Serializable]
        public class Server
        {
            [XmlElement("ip")]
            public string Address { get; set; }
            [XmlElement("port")]
            public int Port { get; set; }
        }

        [System.Serializable]
        [XmlRoot("configuration")]
        public class Configuration
        {
            [XmlArray("serverlist"), XmlArrayItem("server")]
            public List<Server> ServerList { get; set; }
        }

        /// <summary>
        /// Keyed as Address, a colon, then Port. It holds only what the last LoadXml call read.
        /// </summary>
        Dictionary<string, Server> _servers = new Dictionary<string, Server>();

        public Server SelectServer { get; private set; } = new Server();
        public CloudServerManagerModel()
        {
        }

        /// <summary>
        /// Clears the list first, so a missing or unreadable file leaves it empty. A missing file
        /// returns true with no servers, and a parse error returns false. When two entries share
        /// address and port, the first one read is kept.
        /// </summary>
        public bool LoadXml()
        {
            _servers.Clear();

            Configuration configuration = null;

            string modulePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string path = System.IO.Path.Combine(modulePath, "Mini.xml");
 
            if (File.Exists(path))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(path))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(Configuration));

                        configuration = serializer.Deserialize(reader) as Configuration;
                        reader.Close();
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            if (configuration != null)
            {
                foreach (Server server in configuration.ServerList)
                {
                    string key = $"{server.Address}:{server.Port}";
                    if (_servers.ContainsKey(key) == false)
                        _servers.Add(key, server);
                }
            }

            return true;
        }

        public List<Server> GetServerList()
        {
            return _servers.Values.ToList();
        }

        /// <summary>
        /// Builds configuration/serverlist/server elements with ip and port children, matching the
        /// attributes on Configuration and Server, and overwrites Mini.xml. Items are written as
        /// given, without removing duplicates, and _servers is not updated until the next LoadXml.
        /// It returns true on every path that does not throw, and save errors reach the caller.
        /// </summary>
        public bool SaveXml(List<Server> items)
        {
            XDocument FilingBoxClientConfig = new XDocument(new XDeclaration("1.0", "UTF-16", null));
            XElement configuration = new XElement("configuration");
            XElement serverlist = new XElement("serverlist");
            for (int i = 0; i < items.Count(); i++)
            {
                XElement server = new XElement("server",
                new XElement("ip", items[i].Address),
                new XElement("port", items[i].Port));
                serverlist.Add(server);
            }

            configuration.Add(serverlist);

            FilingBoxClientConfig.Add(configuration);

            // Mini.xml
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            path = System.IO.Path.Combine(path, "Mini.xml");

            FilingBoxClientConfig.Save(path);

            return true;
        }

        /// <summary>
        /// Builds the key the same way as LoadXml. With the default SelectServer (null address,
        /// port 0) the key is ":0".
        /// </summary>
        public bool IsSelectCloudServer
        {
            get {
                return _servers.ContainsKey($"{ SelectServer.Address}:{SelectServer.Port}");
            }
        }
    }
}
