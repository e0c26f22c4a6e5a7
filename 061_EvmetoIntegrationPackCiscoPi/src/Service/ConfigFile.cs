/*
 * Loads pairs of internal and display names from an XML configuration file and converts between
 * the two forms. ConfigFileHelper selects elements with a fixed XPath for each category and fills
 * a DisplayNameCollection from each element's internal and display attributes. The collection
 * shows names as "Display (internal)" for filters, parses such a string back to the internal name,
 * and maps internal names to display names for output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Evmeto.IntegrationPack.Cisco.Pi.Service
{
    public class DisplayNameCollection
    {
        /// <summary>
        /// Keyed by internal name; Dictionary.Add throws ArgumentException on a repeated key, so a
        /// file listing the same internal value twice fails to load.
        /// </summary>
        private readonly IDictionary<string, string> _displayNameMap = new Dictionary<string, string>();

        public void Add(string internalName, string displayName)
        {
            _displayNameMap.Add(internalName, displayName);
        }

        /// <summary>
        /// Builds a new list on each read, one entry per pair: internal LINK_DOWN with display Link
        /// Down gives "Link Down (LINK_DOWN)".
        /// </summary>
        public ICollection<string> FilterDisplayNames
        {
            get
            {
                List<string> filterNames = new List<string>(_displayNameMap.Keys.Count);

                foreach (var kvPair in _displayNameMap)
                {
                    filterNames.Add(string.Format("{0} ({1})", kvPair.Value, kvPair.Key));
                }

                return filterNames;
            }
        }

        /// <summary>
        /// A live, read-only view of the dictionary keys rather than a copy.
        /// </summary>
        public ICollection<string> InternalNames
        {
            get
            {
                return _displayNameMap.Keys;
            }
        }

        /// <summary>
        /// Internal names with no mapping pass through unchanged.
        /// </summary>
        public string OutputDisplayNameFrom(string internalName)
        {
            if (!_displayNameMap.ContainsKey(internalName))
            {
                return internalName;
            }

            return _displayNameMap[internalName];
        }

        /// <summary>
        /// Inverse of FilterDisplayNames: it takes the text between the last '(' and the last ')',
        /// so "Link Down (LINK_DOWN)" gives LINK_DOWN even when the display name has its own
        /// parentheses; a string missing either bracket comes back as is.
        /// </summary>
        public string InternalNameFrom(string filterDisplayName)
        {
            int nameStartPos = filterDisplayName.LastIndexOf("(", StringComparison.InvariantCulture);
            int nameEndPos = filterDisplayName.LastIndexOf(")", StringComparison.InvariantCulture);

            if (nameStartPos == -1 || nameEndPos == -1)
            {
                return filterDisplayName;
            }

            return filterDisplayName.Substring(nameStartPos + 1, nameEndPos - nameStartPos - 1);
        }
    }

    public class ConfigFileHelper
    {
        public static DisplayNameCollection GetAlarmCategories(string configFilePath)
        {
            return GetDisplayNameCollection(configFilePath, @"Evmeto.IntegrationPack.Cisco.Pi.Configuration/AlarmCategories/Category");
        }

        public static DisplayNameCollection GetAlarmConditions(string configFilePath)
        {
            return GetDisplayNameCollection(configFilePath, @"Evmeto.IntegrationPack.Cisco.Pi.Configuration/AlarmConditions/Condition");
        }

        public static DisplayNameCollection GetEventCategories(string configFilePath)
        {
            return GetDisplayNameCollection(configFilePath, @"Evmeto.IntegrationPack.Cisco.Pi.Configuration/EventCategories/Category");
        }

        public static DisplayNameCollection GetEventConditions(string configFilePath)
        {
            return GetDisplayNameCollection(configFilePath, @"Evmeto.IntegrationPack.Cisco.Pi.Configuration/EventConditions/Condition");
        }

        /// <summary>
        /// Each call reads and parses the whole file again; CiscoPiServiceConfig caches the
        /// results.
        /// </summary>
        private static DisplayNameCollection GetDisplayNameCollection(string configFilePath, string xPath)
        {
            if (!File.Exists(configFilePath))
            {
                throw new CiscoPiServiceException("File does not exist: " + configFilePath + ".");
            }

            using (var reader = new XmlTextReader(configFilePath))
            {
                // With the resolvers set to null, external references in the document, such as
                // DTDs or entities, are not fetched during loading.
                reader.XmlResolver = null;

                DisplayNameCollection displayNames = new DisplayNameCollection();

                XmlDocument settingsDoc = new XmlDocument();
                settingsDoc.XmlResolver = null;
                settingsDoc.Load(reader);

                XmlNodeList nameNodes = settingsDoc.SelectNodes(xPath);
                // An XPath that matches nothing yields an empty collection rather than an error.
                if (nameNodes == null)
                {
                    return displayNames;
                }

                foreach (XmlNode nameNode in nameNodes)
                {
                    // Nodes without attributes are skipped; each node that is kept must have both
                    // an internal and a display attribute.
                    if (nameNode.Attributes == null)
                    {
                        continue;
                    }

                    string internalName = nameNode.Attributes["internal"].Value;
                    string displayName = nameNode.Attributes["display"].Value;

                    displayNames.Add(internalName, displayName);
                }

                return displayNames;
            }
        }
    }
}
