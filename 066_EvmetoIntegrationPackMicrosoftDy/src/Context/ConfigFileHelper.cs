/*
 * Reads entity support settings and custom entity prefixes from an XML configuration file. The
 * constructor only checks that a path is given and that the file exists. Each property loads its
 * data on first access, caches it and reuses it afterwards, and each load opens and parses the
 * file on its own. Any failure during a load reaches the caller as the exception from
 * ExceptionFactory.ConfigFileLoadError, wrapping the original one.
 */
namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using IntegrationLibrary.Microsoft.Dynamics.Extensions;
	using static IntegrationLibrary.Microsoft.Dynamics.Support.EntitySupport;

	public class ConfigFileHelper
    {
        private readonly string _configFilePath;
        /// <summary>
        /// Null until SupportMap is first read; it stays null if loading throws, so a later read
        /// tries again.
        /// </summary>
        private IDictionary<string, EntitySupportInfo> _supportMap;
        private IList<string> _customEntityPrefixes;

		public ConfigFileHelper(string configFilePath)
        {
            // These checks run at construction, so an empty path or a missing file fails early
            // even though the file is not read yet.
            if(configFilePath.IsNullOrEmpty())
            {
                throw new ArgumentException("configFilePath must be specified.");
            }

            if (!File.Exists(configFilePath))
            {
                throw new ArgumentException("Specified file " + configFilePath + " does not exist.");
            }

            _configFilePath = configFilePath;
        }

        public IDictionary<string, EntitySupportInfo> SupportMap
        {
            get{
                if(_supportMap != null){
                    return _supportMap;
                }

                _supportMap = LoadSupportMap();
                return _supportMap;
            }
        }

        public IList<string> CustomEntityPrefix
        {
            get
            {
                if (_customEntityPrefixes != null)
                {
                    return _customEntityPrefixes;
                }

                _customEntityPrefixes = LoadCustomEntityPrefixes();
                return _customEntityPrefixes;
            }
        }

        private IList<string> LoadCustomEntityPrefixes()
        {
            try
            {
                using (var reader = new XmlTextReader(_configFilePath))
                {
                    // With the resolver cleared, the reader does not fetch external resources that
                    // the file refers to.
                    reader.XmlResolver = null;
                    var customEntityPrefixes = new List<string>();
                    var doc = new XmlDocument();

                    doc.Load(reader);
                    // Each Prefix element's Value attribute becomes one entry, in document order.
                    var nodeList = doc.SelectNodes("Evmeto.IntegrationPack.Microsoft.Dynamics/CustomEntityPrefix/Prefix");

                    if (nodeList == null)
                    {
                        return customEntityPrefixes;
                    }

                    foreach (XmlNode node in nodeList)
                    {
                        // A node without an attribute collection ends the walk and returns the
                        // prefixes gathered so far.
                        if (node.Attributes == null)
                        {
                            return customEntityPrefixes;
                        }

                        // A Prefix element with no Value attribute throws here, and the catch
                        // below turns that into a config load error.
                        var val = node.Attributes["Value"].Value;
                        customEntityPrefixes.Add(val);
                    }

                    return customEntityPrefixes;
                }
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.ConfigFileLoadError(ex);
            }
        }

		private IDictionary<string, EntitySupportInfo> LoadSupportMap()
        {
            try
            {
                var supportMap = new Dictionary<string, EntitySupportInfo>();

                using (var reader = new XmlTextReader(_configFilePath))
                {
                    reader.XmlResolver = null;
                    var doc = new XmlDocument();

                    doc.Load(reader);
                    // Both sections use the same Entity element shape and are merged into one map.
                    var defaultNodes = doc.SelectNodes("Evmeto.IntegrationPack.Microsoft.Dynamics/EntitySupport/Default/Entity");
                    var otherNodes = doc.SelectNodes("Evmeto.IntegrationPack.Microsoft.Dynamics/EntitySupport/Other/Entity");

                    // Default entries are added before Other entries, so an Other entry with the
                    // same LogicalName replaces the default one.
                    Add(defaultNodes, supportMap);
                    Add(otherNodes, supportMap);
                }

                return supportMap;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.ConfigFileLoadError(ex);
            }
        }

		/// <summary>
		/// Every flag attribute must be present and parse as true or false, case-insensitively; a
		/// missing attribute or any other text throws.
		/// </summary>
		private static void Add(XmlNodeList entityNodes, IDictionary<string, EntitySupportInfo> supportMap)
        {
            if (entityNodes == null)
            {
                return;
            }

            foreach (XmlNode node in entityNodes)
            {
	            if (node.Attributes != null)
	            {
		            var entity = new EntitySupportInfo
		            {
			            LogicalName = node.Attributes["LogicalName"].Value,
			            CanCreate = bool.Parse(node.Attributes["CanCreate"].Value),
			            CanUpdate = bool.Parse(node.Attributes["CanUpdate"].Value),
			            CanRetrieve = bool.Parse(node.Attributes["CanRetrieve"].Value),
			            CanMonitor = bool.Parse(node.Attributes["CanMonitor"].Value),
			            CanDelete = bool.Parse(node.Attributes["CanDelete"].Value)
		            };

		            // This is raised inside LoadSupportMap's try block, so callers see it wrapped
		            // as a config load error.
		            if (entity.LogicalName.IsNullOrEmpty())
		            {
			            throw ExceptionFactory.InvalidLogicalName();
		            }

		            // Indexer assignment rather than Add means a repeated LogicalName keeps the
		            // last entry seen instead of throwing.
		            supportMap[entity.LogicalName] = entity;
	            }
            }
        }
    }
}
