/*
 * Converts between XML and JSON text with Newtonsoft.Json, trimming the input first. A JSON array
 * has no single root, so it is wrapped in an object under a default or given element name before
 * the XML conversion.
 */
using System.Xml;
using Newtonsoft.Json;

namespace Evmeto.DataManipulation.Domain.Converters
{
    public static class Convert
    {
        private const string ArrayElementNameDefault = "ArrayElement";
        private const string RootElementNameDefault = "RootElement";

        /// <summary>
        /// skipRoot drops the XML root element from the JSON, so
        /// &lt;a&gt;&lt;b&gt;1&lt;/b&gt;&lt;/a&gt; becomes {"b":"1"} instead of {"a":{"b":"1"}}.
        /// </summary>
        public static string XmlToJson(string xmlText, bool skipRoot = false)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xmlText.Trim());
            return JsonConvert.SerializeXmlNode(xmlDocument, Newtonsoft.Json.Formatting.None, skipRoot);
        }

        public static string JsonToXml(string jsonText, string rootElementName = null, string arrayElementName = null)
        {
            var trimmedJson =  jsonText.Trim();

            return IsArray(trimmedJson) ? 
                JsonArrayToXml(trimmedJson, rootElementName, arrayElementName) : 
                JsonObjectToXml(trimmedJson, rootElementName);
        }

        private static bool IsArray(string strJson)
        {
            return strJson.Trim().StartsWith("[");
        }

        private static string JsonArrayToXml(string jsonText, string rootElementName, string arrayElementName)
        {
            var arrayElement = string.IsNullOrEmpty(arrayElementName) ? ArrayElementNameDefault : arrayElementName;
            var rootElement = string.IsNullOrEmpty(rootElementName) ? RootElementNameDefault : rootElementName;

            // Example: [1,2] with no names becomes {"ArrayElement":[1,2]}, giving
            // <RootElement><ArrayElement>1</ArrayElement><ArrayElement>2</ArrayElement></RootElement>.
            return JsonObjectToXml($"{{\"{arrayElement}\":{jsonText}}}", rootElement);
        }

        private static string JsonObjectToXml(string jsonText, string rootElementName = null)
        {
            // Without a root name, the JSON object needs exactly one top-level property to act as
            // the XML root, or DeserializeXmlNode throws.
            return string.IsNullOrEmpty(rootElementName) ? 
                JsonConvert.DeserializeXmlNode(jsonText).OuterXml : 
                JsonConvert.DeserializeXmlNode(jsonText, rootElementName).OuterXml;
        }
    }
}
