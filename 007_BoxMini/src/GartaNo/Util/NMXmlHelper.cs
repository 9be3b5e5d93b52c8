/*
 * Saves and loads one object of type T as an XML file through XmlSerializer. Both methods catch
 * every exception raised while writing or reading and report it to GartaNoCommon.Fire_LogEvent at
 * Critical level. They signal failure through their return value instead of throwing.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace GartaNo.Util
{
	public class NMXmlHelper
	{
		public static bool XmlSerializerToFile<T>(T obj, string xmlFile)
		{
			bool ret = false;

			//sanity check
			if (null == obj) return ret;
			if (string.IsNullOrWhiteSpace(xmlFile)) return ret;

			try
			{
                using (var writer = new StreamWriter(xmlFile))
				{
					XmlSerializer s = new XmlSerializer(typeof(T));
					s.Serialize(writer, obj);
					ret = true;
				}
			}
			catch (Exception ex)
			{
				string errMsg = ex.ToString();
				GartaNoCommon.Fire_LogEvent(LogLevel.Critical, errMsg);
			}

			return ret;
		}


		/// <summary>
		/// Returns default(T), which is null for reference types, when the path is blank, the file
		/// does not exist or deserialization fails.
		/// </summary>
		public static T DeserializeFromFile<T>(string xmlFile)
		{
			T retval = default(T);

			if (string.IsNullOrWhiteSpace(xmlFile)) return retval;
			if (!File.Exists(xmlFile)) return retval;
			
			try
			{
				using (var reader = new StreamReader(xmlFile))
				{
					XmlSerializer s = new XmlSerializer(typeof(T));
					retval = (T)s.Deserialize(reader);
				}
			}
			catch (Exception ex)
			{
				string errMsg = ex.ToString();
				GartaNoCommon.Fire_LogEvent(LogLevel.Critical, errMsg);
			}

			return retval;
		}

	}
}
