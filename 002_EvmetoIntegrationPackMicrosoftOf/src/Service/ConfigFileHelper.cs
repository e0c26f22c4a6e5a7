/*
 * Reads the language and locale choices from an XML configuration file. Both methods follow the
 * same steps: a missing file gives an empty list, the file is loaded with external resolution
 * turned off, and each element under the SharePoint options path becomes an object built from its
 * Name and LCID attributes. The LCID text is parsed to an unsigned integer by the Language and
 * Locale constructors.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class ConfigFileHelper
    {
        public static IList<Language> GetLanguageOptions(string configFilePath)
        {
            var languages = new List<Language>();

            if (!File.Exists(configFilePath))
            {
                return languages;
            }
            
            using (var xmlTextReader = new XmlTextReader(configFilePath))
            {
                // A null XmlResolver stops the reader from fetching external DTDs or entities that
                // the file refers to.
                xmlTextReader.XmlResolver = null;
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(xmlTextReader);
                // The path starts at the root element, so a file whose root has any other name
                // yields no nodes and an empty list.
                XmlNodeList languageNodes = xmlDocument.SelectNodes("Evmeto.IntegrationPack.Microsoft.Office365.Configuration/SharePoint/LanguageOptions/Language");
                
                if (languageNodes == null)
                {
                    return languages;
                }

                foreach (XmlNode languageNode in languageNodes)
                {
                    // Attributes is null for nodes that are not elements; such nodes are skipped.
                    if (languageNode.Attributes == null)
                    {
                        continue;
                    }
                    string name = languageNode.Attributes["Name"].Value;
                    string lcid = languageNode.Attributes["LCID"].Value;
                    // The string constructor parses the LCID, so non-numeric text throws
                    // FormatException and ends the whole read.
                    languages.Add(new Language(name, lcid));
                }
            }

            return languages;
        }

        public static IList<Locale> GetLocaleOptions(string configFilePath)
        {
            var locales = new List<Locale>();

            if (!File.Exists(configFilePath))
            {
                return locales;
            }
            
            using (var xmlTextReader = new XmlTextReader(configFilePath))
            {
                // The same guard against external resolution as in the language reader.
                xmlTextReader.XmlResolver = null;
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(xmlTextReader);
                XmlNodeList localeNodes = xmlDocument.SelectNodes("Evmeto.IntegrationPack.Microsoft.Office365.Configuration/SharePoint/LocaleOptions/Locale");
                
                if (localeNodes == null)
                {
                    return locales;
                }

                foreach (XmlNode languageNode in localeNodes)
                {
                    if (languageNode.Attributes == null)
                    {
                        continue;
                    }
                    string name = languageNode.Attributes["Name"].Value;
                    string lcid = languageNode.Attributes["LCID"].Value;
                    locales.Add(new Locale(name, lcid));
                }
            }

            return locales;
        }
    }
}
