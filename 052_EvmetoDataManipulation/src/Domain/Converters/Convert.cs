/*
 * Converts between XML and JSON text with Json.NET. JsonToXml checks whether the trimmed JSON
 * starts with "[" and routes arrays through JsonArrayToXml. That method wraps the array in a named
 * object and passes it to JsonObjectToXml. Default element names fill in when the caller gives
 * none, so an array always gets a root element.
 */
using System;
using Newtonsoft.Json;

namespace Evmeto.DataManipulation.Domain.Converters
{
    public static class Convert
    {
        private const string ArrayElementNameDefault = "ArrayElement";
        private const string RootElementNameDefault = "RootElement";

        /// <summary>
        /// The input is trimmed before LoadXml, so leading whitespace before an XML declaration
        /// does not make the load fail. With skipRoot true, the root element is left out of the
        /// JSON.
        /// </summary>
        public static string XmlToJson(string xmlText, bool skipRoot = false)
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(xmlText.Trim());
            return JsonConvert.SerializeXmlNode(doc, Formatting.None, skipRoot);

        }

        /// <summary>
        /// With no names given, "[1,2]" becomes {"ArrayElement":[1,2]} under a RootElement root, so
        /// each array item turns into a repeated ArrayElement element.
        /// </summary>
        public static string JsonToXml(string jsonText, string rootElementName = null, string arrayElementName = null)
        {
            string text = jsonText.Trim();

            if (!IsArray(text))
            {
                return JsonObjectToXml(text, rootElementName);
            }
            
            return JsonArrayToXml(text, rootElementName, arrayElementName);
        }

        private static bool IsArray(string strJson)
        {
            return strJson.Trim().StartsWith("[");
        }

        private static string JsonArrayToXml(string jsonText, string rootElementName, string arrayElementName)
        {
            // A null or empty name falls back to the defaults.
            string fixedArrayElementName = string.IsNullOrEmpty(arrayElementName) ? ArrayElementNameDefault : arrayElementName;
            string fixedRootElementName = string.IsNullOrEmpty(rootElementName) ? RootElementNameDefault : rootElementName;
            
            // convert the json array to xml
            string jsonObject = string.Format("{{\"{0}\":{1}}}", fixedArrayElementName, jsonText);
            // The doubled braces in the format string are literal braces around the generated
            // object.
            return JsonObjectToXml(jsonObject, fixedRootElementName);
        }
        
        private static string JsonObjectToXml(string jsonText, string rootElementName = null)
        {
            // Without a root name, Json.NET takes the single top-level property as the root
            // element. An object with several top-level properties then fails to convert.
            if (string.IsNullOrEmpty(rootElementName))
            {
                return JsonConvert.DeserializeXmlNode(jsonText).OuterXml;
            }

            return JsonConvert.DeserializeXmlNode(jsonText, rootElementName).OuterXml;
        }
    }
}
