/*
 * Holds a parsed JSON object for lookups by key and provides static conversions between objects,
 * JSON text and XML. NMJsonParser is an ordinary method, not a constructor. A new instance
 * therefore has a null JsonObject, and every lookup returns null until that method is called or
 * JsonObject is set. The conversions catch and log exceptions and return a default value, except
 * ConvertJsonToXmlDoc, which lets them propagate. XML becomes an object by way of JSON:
 * XmlDocument, then SerializeXmlNode, then DeserializeObject.
 */
using System;

namespace GartaNo.Util
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Xml;

    public class NMJsonPaser
    {
        private JObject _jsonObject;
        public JObject JsonObject
        {
            get { return _jsonObject; }
            set { _jsonObject = value; }
        }

        public string this[string index]
        {
            get
            {
                string result = null;

                if (JsonObject != null &&
                    !string.IsNullOrWhiteSpace(index))
                {
                    // A missing key gives null and scalar values come back as text, so 5 yields
                    // "5". A nested object or array cannot be cast to string and throws, since
                    // nothing here catches.
                    result = (string)JsonObject[index];
                }

                return result;
            }

            set
            {
                if (JsonObject != null &&
                    !string.IsNullOrWhiteSpace(index))
                {
                    // Adds the key if it is absent. Assigning null stores a JSON null instead of
                    // removing the key.
                    JsonObject[index] = value;
                }
            }
        }

        public void NMJsonParser(string json)
        {
            try
            {
                // Blank input and input that fails to parse both leave the previous JsonObject in
                // place. The text must be a JSON object, so a top-level array is logged as an
                // exception.
                if (!string.IsNullOrWhiteSpace(json))
                {
                    JsonObject = JObject.Parse(json);
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }
        }

        public string GetJsonKeyValue(string key)
        {
            string result = null;

            if (JsonObject != null && !string.IsNullOrWhiteSpace(key))
            {
                result = (string)JsonObject[key];
            }

            return result;
        }



        #region Convert
        public static string ConvertToJsonString<T>(T obj)
        {
            string strRet = string.Empty;
            try
            {
                strRet = JsonConvert.SerializeObject(obj);
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            return strRet;
        }

        public static string ConvertToJsonString(XmlDocument xmlDoc, bool bWithoutRoot = true)
        {
            string strRet = string.Empty;
            try
            {
                // With bWithoutRoot true the root element name is dropped, so "<r><a>1</a></r>"
                // gives {"a":"1"}, while false gives {"r":{"a":"1"}}. Element values come out as
                // JSON strings. On failure this overload returns null, where the generic overload
                // returns an empty string.
                strRet = JsonConvert.SerializeXmlNode(xmlDoc, Newtonsoft.Json.Formatting.None, bWithoutRoot);
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
                strRet = null;
            }

            return strRet;
        }

        public static T ConvertJsonToObject<T>(string jsonString)
        {
            T objRet = default(T);

            try
            {
                if (!string.IsNullOrWhiteSpace(jsonString))
                {
                    // Parsing into a JObject first means only a JSON object is accepted. An array
                    // or bare value throws and is logged, and blank input returns default(T) with
                    // no log entry.
                    objRet = JsonConvert.DeserializeObject<T>(JObject.Parse(jsonString).ToString());
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            return objRet;
        }

        public static T ConvertXmlStringToObject<T>(string xmlString, bool bWithoutRoot = true)
        {
            T objRet = default(T);

            try
            {
                if (!string.IsNullOrWhiteSpace(xmlString))
                {
                    XmlDocument xd = new XmlDocument();
                    xd.LoadXml(xmlString);

                    // When the document has more than one top-level node, such as an XML
                    // declaration followed by the root, it is reloaded from the root element only.
                    if (xd.ChildNodes.Count > 1)
                    {
                        string strInner = string.Empty;
                        strInner = xd.DocumentElement.OuterXml;
                        xd.LoadXml(strInner);
                    }


                    // A null from ConvertToJsonString becomes default(T) here, because
                    // ConvertJsonToObject skips blank input.
                    objRet = ConvertJsonToObject<T>(ConvertToJsonString(xd, bWithoutRoot));
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.ToString();
                GartaNoCommon.Fire_LogEvent(LogLevel.Exception, strEx);
            }

            return objRet;
        }

        public static XmlDocument ConvertJsonToXmlDoc(string jsonString)
        {
            XmlDocument xmlRet = null;


            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                // DeserializeXmlNode needs a JSON object with a single property to form the root
                // element; any other input throws to the caller.
                xmlRet = JsonConvert.DeserializeXmlNode(jsonString);
            }
            return xmlRet;
        }

        #endregion



    }
}
