/*
 * Wraps a Newtonsoft JObject for string reads and writes by key, and offers static conversions
 * between objects, JSON text and XML. The instance side needs NMJsonParser or the JsonObject
 * setter to load an object first; until then the indexer and GetJsonKeyValue return null and
 * writes are ignored. Every static conversion except ConvertJsonToXmlDoc catches its exceptions
 * and returns a default value, an empty string, null or default(T), so callers see failure only
 * through that value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Xml;

namespace GartaNo.Util
{
    public class NMJsonPaser
    {
        #region Member Attribute
        protected JObject _jsonObject = null;
        #endregion

        #region Property
        public JObject JsonObject
        {
            get { return _jsonObject; }
            set { _jsonObject = value; }
        }
        /// <summary>
        /// A missing key yields null through the null-conditional operator; a blank key or an
        /// unloaded object also gives null on read and ignores the write.
        /// </summary>
        public string this[string index]
        {
            get
            {
                string strRet = null;
                if ((null != JsonObject) && (!string.IsNullOrWhiteSpace(index)))
                {
                    strRet = JsonObject[index]?.Value<string>();
                }
                return strRet;
            }
            set
            {
                if ((null != JsonObject) && (!string.IsNullOrWhiteSpace(index)))
                {
                    JsonObject[index] = value;
                }
            }
        }
        #endregion

        #region Member Method
        /// <summary>
        /// Parses json and replaces JsonObject; a blank string, or text that fails to parse as a
        /// JSON object, leaves the previous JsonObject in place, and the exception is discarded.
        /// </summary>
        public void NMJsonParser(string json)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(json))
                {
                    JsonObject = JObject.Parse(json);
                }
            }
            catch (Exception exp)
            {
                string strErr = exp.ToString();
            }
            finally
            {
            }
        }
        public string GetJsonKeyValue(string key)
        {
            string strRet = null;
            if ((null != JsonObject) && (!string.IsNullOrWhiteSpace(key)))
                strRet = (string)JsonObject[key];
            return strRet;
        }
        public static string ConvertToJsonString<T>(T obj)
        {
            string json = string.Empty;

            try
            {
                // Exceptions thrown during serialization are discarded, and the method then
                // returns an empty string.
                json = JsonConvert.SerializeObject(obj);
            }
            catch (Exception exp)
            {
                string strErr = exp.ToString();
            }
            finally
            {
            }
            return json;
        }
        public static string ConvertToJsonString(XmlDocument xmlDoc, bool bWithoutRoot = true)
        {
            string json = string.Empty;

            try
            {
                // With bWithoutRoot true the root element's name is dropped:
                // "<Item><Id>1</Id></Item>" gives {"Id":"1"}, and with false it gives
                // {"Item":{"Id":"1"}}.
                json = JsonConvert.SerializeXmlNode(xmlDoc, Newtonsoft.Json.Formatting.None, bWithoutRoot);
            }
            catch (Exception exp)
            {
                string strErr = exp.ToString();
                json = null;
            }
            finally
            {
            }
            return json;
        }
        public static T ConvertJsonToObject<T>(string jsonString)
        {
            T obj = default(T);

            try
            {
                if (!string.IsNullOrWhiteSpace(jsonString))
                {
                    // Parsing to JObject first means only a JSON object is accepted; an array or
                    // malformed text throws and the method returns default(T).
                    JObject parsedContent = JObject.Parse(jsonString);
                    obj = JsonConvert.DeserializeObject<T>(parsedContent.ToString());
                }
            }
            catch (Exception exp)
            {
                string strErr = exp.ToString();
            }
            finally
            {
            }
            return obj;
        }
        public static T ConvertXmlStringToObject<T>(string xmlString, bool bWithoutRoot= true)
        {
            T obj = default(T);

            try
            {
                if (!string.IsNullOrWhiteSpace(xmlString))
                {
                    XmlDocument doc = new XmlDocument();
                    // No external resources are resolved while the XML is loaded.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlString);
                    // When there is more than one top-level node, such as an XML declaration
                    // followed by the root, it is reloaded from the root element only.
                    if(doc.ChildNodes.Count>1)
                    {
                        string realXml = string.Empty;
                        realXml = doc.DocumentElement.OuterXml;
                        doc.LoadXml(realXml);
                    }

                    string json = ConvertToJsonString(doc, bWithoutRoot);

                    // The XML is turned into JSON text and then deserialized, so the same
                    // root-dropping rule decides which level maps onto T.
                    obj = ConvertJsonToObject<T>(json);
                }
            }
            catch (Exception exp)
            {
                string strErr = exp.ToString();
            }
            finally
            {
            }
            return obj;
        }
        public static XmlDocument ConvertJsonToXmlDoc(string jsonString)
        {
            XmlDocument xmlDoc = null;
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                // Exceptions are not caught here. The JSON needs a single top-level property to
                // become the root element, as in {"Item":{"Id":1}}; otherwise Newtonsoft throws
                // and the exception reaches the caller. A blank string returns null.
                xmlDoc = JsonConvert.DeserializeXmlNode(jsonString);
            }

            return xmlDoc;
        }

        #endregion
    }
}
