/*
 * Reads an XML settings file describing SolarWinds objects, their fields, the table text for each
 * object, and shared lists and maps of choices, and serves them by name. The constructor only
 * checks the path. The file is parsed on the first lookup whose name is not yet cached, and one
 * parse fills all four caches. Lists and maps are loaded before objects so that field definitions
 * can attach the choice list or map they name. Each lookup returns the cached instance, so callers
 * share the same collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using XmlUtils = Evmeto.Common.XmlUtils;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class ConfigFileHelper
    {
        /// <summary>
        /// Name of the root element; every XPath below starts from it, so a file with a different
        /// root finds no lists and the load fails.
        /// </summary>
        private const string IntegrationPackNode = "Evmeto.IntegrationPack.SolarWinds";
        private readonly IDictionary<string, IList<FieldInfo>> _fields = new Dictionary<string, IList<FieldInfo>>();
        private readonly IDictionary<string, IEnumerable<string>> _lists = new Dictionary<string, IEnumerable<string>>();
        private readonly IDictionary<string, IDictionary<long, string>> _maps = new Dictionary<string, IDictionary<long, string>>();
        private readonly IDictionary<string, string> _tables = new Dictionary<string, string>();
        private readonly string _configFilePath;
        public ConfigFileHelper(string configFilePath)
        {
            // Existence is checked only here; the file is read later, so the first lookup sees
            // whatever the file holds at that time.
            if (configFilePath.IsNullOrEmpty())
            {
                throw new ArgumentException("configFilePath must be specified.");
            }

            if (!File.Exists(configFilePath))
            {
                throw new ArgumentException($"Specified file {configFilePath} does not exist.");
            }

            _configFilePath = configFilePath;
        }

        public IList<FieldInfo> GetFields(string objectName)
        {
            if (_fields.ContainsKey(objectName))
            {
                return _fields[objectName];
            }

            // A miss triggers a full parse of the file, after which the name must be present for
            // the indexer to succeed.
            Load();
            return _fields[objectName];
        }

        public string GetTables(string objectName)
        {
            if (_tables.ContainsKey(objectName))
            {
                return _tables[objectName];
            }

            Load();
            // The value is the raw inner text of the object's Tables element, stored without
            // parsing.
            return _tables[objectName];
        }

        private IEnumerable<string> GetList(string listName)
        {
            if (_lists.ContainsKey(listName))
            {
                return _lists[listName];
            }

            Load();
            return _lists[listName];
        }

        private IDictionary<long, string> GetMap(string mapName)
        {
            if (_maps.ContainsKey(mapName))
            {
                return _maps[mapName];
            }

            Load();
            return _maps[mapName];
        }

        private void Load()
        {
            // Order matters: objects come last because CreateFieldInfo resolves List and Map
            // attributes through GetList and GetMap, which would otherwise find empty caches and
            // parse again.
            var xmlDoc = XmlUtils.LoadFile(_configFilePath);
            LoadLists(xmlDoc);
            LoadMaps(xmlDoc);
            LoadObjects(xmlDoc);
        }

        private void LoadObjects(XmlNode xmlDoc)
        {
            var objectNodes = xmlDoc.SelectNodes($"{IntegrationPackNode}/Objects/Object");
            // Each of the Objects, Lists and Maps sections must hold at least one entry, or the
            // whole load fails with ApplicationException.
            if (objectNodes == null || objectNodes.Count == 0)
            {
                throw new ApplicationException("No objects found");
            }

            foreach (XmlNode objNode in objectNodes)
            {
                LoadObject(objNode);
            }
        }

        private void LoadLists(XmlNode xmlDoc)
        {
            var listNodes = xmlDoc.SelectNodes($"{IntegrationPackNode}/Lists/List");
            if (listNodes == null || listNodes.Count == 0)
            {
                throw new ApplicationException("No lists found");
            }

            foreach (XmlNode listNode in listNodes)
            {
                LoadList(listNode);
            }
        }

        private void LoadList(XmlNode listNode)
        {
            var listName = GetAttrStr(listNode, "Name");
            if (listName.IsNullOrEmpty())
            {
                throw new ApplicationException("No list name specified");
            }

            var itemNodes = listNode.SelectNodes("Item");
            if (itemNodes == null || itemNodes.Count == 0)
            {
                throw new ApplicationException("Item nodes not found");
            }

            // Item values keep document order; an Item without a Value attribute adds null.
            var items = new List<string>();
            foreach (XmlNode itemNode in itemNodes)
            {
                var itemVal = GetAttrStr(itemNode, "Value");
                items.Add(itemVal);
            }

            // Add, unlike the indexer used for fields and tables, throws on a list name repeated
            // in the file.
            _lists.Add(listName, items);
        }

        private void LoadMaps(XmlNode xmlDoc)
        {
            var mapNodes = xmlDoc.SelectNodes($"{IntegrationPackNode}/Maps/Map");
            if (mapNodes == null || mapNodes.Count == 0)
            {
                throw new ApplicationException("No maps found");
            }

            foreach (XmlNode mapNode in mapNodes)
            {
                LoadMap(mapNode);
            }
        }

        private void LoadMap(XmlNode mapNode)
        {
            var mapName = GetAttrStr(mapNode, "Name");
            if (mapName.IsNullOrEmpty())
            {
                throw new ApplicationException("No map name specified");
            }

            var itemNodes = mapNode.SelectNodes("Item");
            if (itemNodes == null || itemNodes.Count == 0)
            {
                throw new ApplicationException("Item nodes not found");
            }

            var items = new Dictionary<long, string>();
            foreach (XmlNode itemNode in itemNodes)
            {
                // A missing Id gives null to long.Parse, which throws, and a repeated Id throws
                // from the Add below. For example Id="3" Name="Down" maps 3 to "Down".
                var key = long.Parse(GetAttrStr(itemNode, "Id"));
                var itemVal = GetAttrStr(itemNode, "Name");
                items.Add(key, itemVal);
            }

            _maps.Add(mapName, items);
        }

        private void LoadObject(XmlNode objNode)
        {
            LoadFields(objNode);
            LoadTables(objNode);
        }

        private void LoadFields(XmlNode objNode)
        {
            var objName = GetAttrStr(objNode, "Name");
            var fieldNodes = objNode.SelectNodes("Fields/Field");
            if (fieldNodes == null || fieldNodes.Count == 0)
            {
                throw new ApplicationException($"{objName} Field nodes not found");
            }

            var fields = new List<FieldInfo>();
            foreach (XmlNode node in fieldNodes)
            {
                // Nodes with no attribute collection are skipped instead of failing in GetAttrStr.
                if (node.Attributes == null) continue;
                var f = CreateFieldInfo(node);
                fields.Add(f);
            }

            // Assigned by indexer, so a second Object with the same Name replaces the earlier
            // field list.
            _fields[objName] = fields;
        }

        private FieldInfo CreateFieldInfo(XmlNode fieldNode)
        {
            var name = GetAttrStr(fieldNode, "Name");
            var displayName = GetAttrStr(fieldNode, "DisplayName");
            var type = GetAttrStr(fieldNode, "Type");
            var field = new FieldInfo(name, displayName, type)
            {
                Xpath = GetAttrStr(fieldNode, "XPath"),
                CanCreate = GetAttrBool(fieldNode, "CanCreate"),
                CanUpdate = GetAttrBool(fieldNode, "CanUpdate"),
                Required = GetAttrBool(fieldNode, "Required"),
                WriteOnly = GetAttrBool(fieldNode, "WriteOnly")
            };

            // A field may name a list, a map, or both; each is attached by reference from the
            // shared cache.
            var listName = GetAttrStr(fieldNode, "List");
            if (!listName.IsNullOrEmpty())
            {
                field.BrowserList = GetList(listName);
            }

            var mapName = GetAttrStr(fieldNode, "Map");
            if (!mapName.IsNullOrEmpty())
            {
                field.BrowserMap = GetMap(mapName);
            }

            return field;
        }

        private static string GetAttrStr(XmlNode node, string attrName)
        {
            if (node == null) throw new ArgumentNullException(nameof(node));
            if (attrName.IsNullOrEmpty()) throw new ArgumentNullException(nameof(attrName));
            // A node with no attributes at all is an error, whereas a node that merely lacks the
            // requested attribute yields null.
            if (node.Attributes == null || node.Attributes.Count == 0)
            {
                throw new ApplicationException("Node has no attributes");
            }

            return node.Attributes[attrName]?.Value;
        }

        private static bool GetAttrBool(XmlNode node, string attrName)
        {
            var attr = GetAttrStr(node, attrName);
            // Only "true" in any letter case counts; a missing attribute or any other text, such
            // as "yes" or "1", gives false.
            return attr != null && attr.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private void LoadTables(XmlNode objNode)
        {
            var objName = GetAttrStr(objNode, "Name");
            var tablesNode = objNode.SelectSingleNode("Tables");
            if (tablesNode == null)
            {
                throw new ApplicationException($"{objName} Tables node not found");
            }

            // The Tables element must exist and have text, since GetTables hands that text out as
            // is.
            if (tablesNode.InnerText.IsNullOrEmpty())
            {
                throw new ApplicationException($"{objName} Tables must be specified");
            }

            _tables[objName] = tablesNode.InnerText;
        }
    }
}
