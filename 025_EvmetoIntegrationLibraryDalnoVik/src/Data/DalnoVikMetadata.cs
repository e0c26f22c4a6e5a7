/*
 * Reads a DalnoVik configuration XML, either from a file path or from inline text, and indexes it
 * into lookup tables: named value lists, each activity's inputs, outputs and filters, and query
 * definitions with their outputs. Nothing is parsed at construction. The first call to a getter,
 * to Queries, or to Xml for a file source runs Load, which parses lists before activities so that
 * List attributes on inputs and outputs resolve against lists already loaded. After that, the
 * _loaded flag makes calls read the tables directly. A name lookup throws when the activity, list,
 * query or field is absent instead of returning null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    public class DalnoVikMetadata
    {
        private readonly string _configFilePath;
        /// <summary>
        /// Holds the inline XML, or after a file load the loaded document's InnerXml, so Xml can
        /// return the text without reading the file again.
        /// </summary>
        private string _metadataXml;
        /// <summary>
        /// Set only at the very end of Load, after lists and activities were both parsed without an
        /// exception.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Element and attribute names matched exactly as written in the XML; the XPath paths and
        /// attribute lookups below are built from them.
        /// </summary>
        private const string Activities = "Activities";
        private const string Activity = "Activity";
        private const string CanSort = "CanSort";
        private const string FilterGuid = "FilterGuid";
        private const string FilterType = "FilterType";
        private const string Guid = "Guid";
        private const string Input = "Input";
        private const string Label = "Label";
        private const string List = "List";
        private const string Lists = "Lists";
        private const string MapListValue = "MapListValue";
        private const string Name = "Name";
        private const string Output = "Output";
        private const string Prefix = "Prefix";
        private const string Query = "Query";
        private const string Required = "Required";
        private const string Type = "Type";
        private const string Value = "Value";
        private const string ViewGuid = "ViewGuid";

        /// <summary>
        /// Per-activity tables keyed by each Activity element's Name. An activity gets a key only
        /// when it adds at least one entry, so an activity with no Input elements is absent from
        /// _inputs, and one with no filterable outputs is absent from _filters.
        /// </summary>
        private readonly IDictionary<string, IList<InputInfo>> _inputs = new Dictionary<string, IList<InputInfo>>();
        private readonly IDictionary<string, IList<OutputInfo>> _outputs = new Dictionary<string, IList<OutputInfo>>();
        private readonly IDictionary<string, IList<FilterInfo>> _filters = new Dictionary<string, IList<FilterInfo>>();
        /// <summary>
        /// List name to its items, filled by LoadLists before any activity is read.
        /// </summary>
        private readonly IDictionary<string, IList<ListItemInfo>> _lists = new Dictionary<string, IList<ListItemInfo>>();
        /// <summary>
        /// Keyed by the QueryInfo object created for each Query element. A query gets a key only
        /// when it has at least one Output child, so a query without outputs never appears in
        /// Queries.
        /// </summary>
        private readonly IDictionary<QueryInfo, IList<OutputInfo>> _queryOutputs = new Dictionary<QueryInfo, IList<OutputInfo>>();

        /// <summary>
        /// Inline XML takes precedence. The path is checked and stored only when metadataXml is
        /// missing, and the file must exist now even though it is read only on first use.
        /// </summary>
        public DalnoVikMetadata(string configFilePath, string metadataXml = null)
        {
            if (metadataXml.IsNullOrEmpty())
            {
                if (configFilePath.IsNullOrEmpty())
                    throw new ArgumentException("configFilePath or metadataXml must be specified.");
                if (!File.Exists(configFilePath))
                    throw new ArgumentException("Specified file " + configFilePath + " does not exist.");

                _configFilePath = configFilePath;
            }
            else
            {
                _metadataXml = metadataXml;
            }
        }

        // Available to support migration of configs to MVP configs
        public string Xml
        {
            get
            {
                // Inline XML is returned without being parsed. For a file source, Load reads the
                // file and LoadXmlDoc stores its text.
                if (!_metadataXml.IsNullOrEmpty()) return _metadataXml;

                Load();

                return _metadataXml;
            }
        }

        /// <summary>
        /// Load-on-first-use pattern shared by GetInputs, GetOutputs, GetFilters and Queries: check
        /// _loaded, otherwise run Load, then read the table.
        /// </summary>
        public IList<ListItemInfo> GetList(string listName)
        {
            if (_loaded) return GetLoadedList(listName);

            Load();

            return GetLoadedList(listName);
        }

        /// <summary>
        /// Also called directly by CreateInputInfo and CreateOutputInfo during Load, while _loaded
        /// is still false, so it reads _lists without triggering a load.
        /// </summary>
        private IList<ListItemInfo> GetLoadedList(string listName)
        {
            if (_lists.ContainsKey(listName)) return _lists[listName];

            throw new DalnoVikServiceException("No list '" + listName + "' found in confiugration.");
        }

        public IList<InputInfo> GetInputs(string activity)
        {
            if (_loaded) return GetLoadedInputs(activity);

            Load();

            return GetLoadedInputs(activity);
        }

        /// <summary>
        /// Throws both for an unknown activity and for a known activity that has no Input elements,
        /// since neither leaves a key in _inputs.
        /// </summary>
        private IList<InputInfo> GetLoadedInputs(string activity)
        {
            if (_inputs.ContainsKey(activity)) return _inputs[activity];

            throw new DalnoVikServiceException("No activity '" + activity + "' found in confiugration.");
        }

        public IList<OutputInfo> GetOutputs(string activity)
        {
            if (_loaded) return GetLoadedOutputs(activity);

            Load();

            return GetLoadedOutputs(activity);
        }

        private IList<OutputInfo> GetLoadedOutputs(string activity)
        {
            if (_outputs.ContainsKey(activity)) return _outputs[activity];

            throw new DalnoVikServiceException("No activity '" + activity + "' found in confiugration.");
        }

        public IList<FilterInfo> GetFilters(string activity)
        {
            if (_loaded) return GetLoadedFilters(activity);

            Load();

            return GetLoadedFilters(activity);
        }

        /// <summary>
        /// Also throws for an existing activity whose outputs declare no usable FilterType, because
        /// AddFilter never ran for it.
        /// </summary>
        private IList<FilterInfo> GetLoadedFilters(string activity)
        {
            if (_filters.ContainsKey(activity)) return _filters[activity];

            throw new DalnoVikServiceException("No activity '" + activity + "' found in confiugration.");
        }

        public ICollection<QueryInfo> Queries
        {
            get
            {
                // Returns the dictionary's live key collection, not a copy.
                if (_loaded) return _queryOutputs.Keys;

                Load();

                return _queryOutputs.Keys;
            }
        }

        /// <summary>
        /// Resolves the QueryInfo by name first, so an unknown name throws from GetQueryInfo before
        /// _queryOutputs is indexed.
        /// </summary>
        public IList<OutputInfo> GetQueryOutputs(string queryName)
        {
            var query = GetQueryInfo(queryName);
            return _queryOutputs[query];
        }

        public QueryInfo GetQueryInfo(string queryName)
        {
            // Linear search by QueryName; when names repeat, the first query loaded wins.
            var query = Queries.FirstOrDefault(q => q.QueryName == queryName);
            if (query != null) return query;

            throw new ApplicationException("No query '" + queryName + "' found in configuration.");
        }

        public InputInfo GetInput(string activity, string name)
        {
            // Accepts either Name or Label and returns the first input, in document order, that
            // matches either one.
            var input = GetInputs(activity).FirstOrDefault(i => i.Name == name || i.Label == name);
            if (input == null)
                throw new DalnoVikServiceException("Input '" + name + "' not found for '" + activity + "' activity.");
            return input;
        }

        public OutputInfo GetOutput(string activity, string name)
        {
            // Also accepts FullName; the first output in document order that matches any of the
            // three wins.
            var output = GetOutputs(activity).FirstOrDefault(o => o.Name == name || o.Label == name || o.FullName == name);
            if (output == null)
                throw new DalnoVikServiceException("Output '" + name + "' not found for '" + activity + "' activity.");
            return output;
        }

        public FilterInfo GetFilter(string activity, string name)
        {
            var input = GetFilters(activity).FirstOrDefault(f => f.Name == name || f.Label == name || f.FullName == name);
            if (input == null)
                throw new DalnoVikServiceException("Filter '" + name + "' not found for '" + activity + "' activity.");
            return input;
        }

        /// <summary>
        /// Order matters: inputs and outputs with a List attribute resolve it through
        /// GetLoadedList, which throws for a list not yet in _lists.
        /// </summary>
        private void Load()
        {
            var xmlDoc = LoadXmlDoc();

            LoadLists(xmlDoc);
            LoadActivities(xmlDoc);
            _loaded = true;
        }

        private XmlDocument LoadXmlDoc()
        {
            XmlDocument xmlDoc;
            // A file source is read once and its text is cached in _metadataXml, so any later
            // parse works on the cached text, not the file.
            if (_metadataXml.IsNullOrEmpty())
            {
                xmlDoc = XmlUtils.LoadFile(_configFilePath);
                // marshal xml for export
                _metadataXml = xmlDoc.InnerXml;
            }
            else
            {
                xmlDoc = XmlUtils.Load(_metadataXml);
            }

            return xmlDoc;
        }
        private void LoadActivities(XmlDocument xmlDoc)
        {
            // Selects Activity elements under an Activities child of the root element, whatever
            // the root is named; finding none aborts the load.
            var activityNodes = xmlDoc.SelectNodes("*/" + Activities + "/" + Activity);
            if (activityNodes == null || activityNodes.Count == 0) throw new ApplicationException(Activity + " nodes not found");
            foreach (XmlNode activityNode in activityNodes)
            {
                if (activityNode.Attributes == null) continue;

                // Every Activity must carry a Name attribute; GetAttrValue throws otherwise.
                var activityName = GetAttrValue(Name, activityNode);

                LoadInputs(activityNode, activityName);
                LoadOutputsAndFilters(activityNode, activityName);
                // Queries go into one table shared by all activities; the activity only scopes
                // where Query elements are searched.
                LoadQueries(activityNode);
            }
        }

        private void LoadQueries(XmlNode activityNode)
        {
            var queryNodes = activityNode.SelectNodes("./"+ Query);
            if (queryNodes == null) return;
            foreach (XmlNode queryNode in queryNodes)
            {
                var name = GetAttrValue(Name, queryNode);
                var guid = GetAttrValue(Guid, queryNode);
                var queryInfo = new QueryInfo(name, guid);

                // FilterGuid and ViewGuid are optional, while Name and Guid above are required.
                if (HasAttr(FilterGuid, queryNode)) queryInfo.FilterGuid = GetAttrValue(FilterGuid, queryNode);
                if (HasAttr(ViewGuid, queryNode)) queryInfo.ViewGuid = GetAttrValue(ViewGuid, queryNode);

                LoadQueryOutputs(queryNode, queryInfo);
            }
        }

        private void LoadQueryOutputs(XmlNode queryNode, QueryInfo queryInfo)
        {
            var outputNodes = queryNode.SelectNodes("./" + Output);
            if (outputNodes == null || outputNodes.Count == 0) return;

            foreach (XmlNode outputNode in outputNodes)
            {
                // Query outputs are built by the same CreateOutputInfo as activity outputs, but
                // any filter they declare is not added to _filters.
                if (outputNode.Attributes == null || !IsOutput(outputNode)) continue;

                var output = CreateOutputInfo(outputNode);

                AddQueryOutput(output, queryInfo);
            }
        }

        private void LoadInputs(XmlNode activityNode, string activityName)
        {
            var inputNodes = activityNode.SelectNodes("./" + Input);
            if (inputNodes == null || inputNodes.Count == 0) return;

            foreach (XmlNode inputNode in inputNodes)
            {
                if (inputNode.Attributes == null || !IsInput(inputNode)) continue;

                var input = CreateInputInfo(inputNode);

                AddInput(input, activityName);
            }
        }

        private void LoadOutputsAndFilters(XmlNode activityNode, string activityName)
        {
            var outputNodes = activityNode.SelectNodes("./" + Output);
            if (outputNodes == null || outputNodes.Count == 0) return;
            foreach (XmlNode outputNode in outputNodes)
            {
                if (outputNode.Attributes == null || !IsOutput(outputNode)) continue;
                
                var output = CreateOutputInfo(outputNode);

                AddOutput(output, activityName);
                // Only outputs whose FilterType parsed to something other than None become
                // filters. The FilterInfo registered is the same object stored on the output.
                if (output.FilterInfo.FilterType != FilterInfo.FilterTypeEnum.None)
                    AddFilter(output.FilterInfo, activityName);
            }
        }

        private void AddInput(InputInfo inputInfo, string activity)
        {
            // Appends, so repeated activity names in the XML merge into one list.
            if (!_inputs.ContainsKey(activity)) _inputs[activity] = new List<InputInfo>();
            _inputs[activity].Add(inputInfo);
        }

        private void AddOutput(OutputInfo outputInfo, string activity)
        {
            if (!_outputs.ContainsKey(activity)) _outputs[activity] = new List<OutputInfo>();
            _outputs[activity].Add(outputInfo);
        }
        private void AddQueryOutput(OutputInfo outputInfo, QueryInfo queryInfo)
        {
            if (!_queryOutputs.ContainsKey(queryInfo)) _queryOutputs[queryInfo] = new List<OutputInfo>();
            _queryOutputs[queryInfo].Add(outputInfo);
        }

        private void AddFilter(FilterInfo filterInfo, string activity)
        {
            if (!_filters.ContainsKey(activity)) _filters[activity] = new List<FilterInfo>();
            _filters[activity].Add(filterInfo);
        }

        private static bool IsInput(XmlNode node)
        {
            return node.Name == Input;
        }

        private static bool IsOutput(XmlNode node)
        {
            return node.Name == Output;
        }

        private InputInfo CreateInputInfo(XmlNode inputNode)
        {
            var input = new InputInfo
            {
                Name = GetAttrValue(Name, inputNode),
                Label = GetAttrValue(Label, inputNode),
                Type = GetAttrValue(Type, inputNode)
            };

            // Required is set only when the attribute is present. bool.Parse accepts only true or
            // false, in any letter case, and throws on other text, aborting the load.
            if (HasAttr(Required, inputNode)) input.Required = bool.Parse(GetAttrValue(Required, inputNode));
            // Inputs without a List attribute stop here. With one, the named list must already be
            // loaded, and MapListValue defaults to true unless its attribute says otherwise.
            if (!HasAttr(List, inputNode)) return input;

            var listName = GetAttrValue(List, inputNode);
            input.ValueList = GetLoadedList(listName);
            input.MapListValue = true;
            if (HasAttr(MapListValue, inputNode))
                input.MapListValue = bool.Parse(GetAttrValue(MapListValue, inputNode));
            return input;
        }

        private OutputInfo CreateOutputInfo(XmlNode outputNode)
        {
            // Defaults for every output: the shared NullFilter (not filterable) and sortable.
            var output = new OutputInfo
            {
                Name = GetAttrValue(Name, outputNode),
                Label = GetAttrValue(Label, outputNode),
                Type = GetAttrValue(Type, outputNode),
                FilterInfo = FilterInfo.NullFilter,
                CanSort = true
            };

            if (HasAttr(List, outputNode))
            {
                var listName = GetAttrValue(List, outputNode);
                output.ValueList = GetLoadedList(listName);
                output.MapListValue = true;
                if (HasAttr(MapListValue, outputNode))
                    output.MapListValue = bool.Parse(GetAttrValue(MapListValue, outputNode));
            }
            if (HasAttr(Prefix, outputNode)) output.Prefix = GetAttrValue(Prefix, outputNode);
            // Runs after List and Prefix are applied, because CreateFilterInfo copies ValueList,
            // MapListValue and Prefix from the output.
            if (HasAttr(FilterType, outputNode)) output.FilterInfo = CreateFilterInfo(output, outputNode);
            if (HasAttr(CanSort, outputNode)) output.CanSort = bool.Parse(GetAttrValue(CanSort, outputNode));

            return output;
        }

        private static FilterInfo CreateFilterInfo(OutputInfo outputInfo, XmlNode outputNode)
        {
            FilterInfo.FilterTypeEnum filterType;
            // FilterType text that Enum.TryParse cannot match, like an explicit None, yields
            // NullFilter, so the output silently stays unfilterable.
            if (!Enum.TryParse(GetAttrValue(FilterType, outputNode), out filterType))
                return FilterInfo.NullFilter;
            if (filterType == FilterInfo.FilterTypeEnum.None)
                return FilterInfo.NullFilter;

            var filter = new FilterInfo
            {
                FilterType = filterType,
                Name = outputInfo.Name,
                Label = outputInfo.Label,
                Type = outputInfo.Type,
                ValueList = outputInfo.ValueList,
                MapListValue = outputInfo.MapListValue,
                Prefix = outputInfo.Prefix
            };

            return filter;
        }

        private void LoadLists(XmlDocument xmlDoc)
        {
            // A List element under a Lists child of the root is required even when no input or
            // output uses a list; without one the load throws.
            var listNodes = xmlDoc.SelectNodes("*/" + Lists + "/" + List);
            if (listNodes == null || listNodes.Count == 0) throw new ApplicationException(Lists + " nodes not found");
            foreach (XmlNode listNode in listNodes)
            {
                if (listNode.Attributes == null) continue;
                var listName = GetAttrValue(Name, listNode);
                var list = CreateList(listNode);
                // Dictionary.Add throws on a second list with the same Name.
                _lists.Add(listName, list);
            }
        }

        private IList<ListItemInfo> CreateList(XmlNode listNode)
        {
            var list = new List<ListItemInfo>();
            // Child nodes with no attribute collection, such as text or comment nodes, are
            // skipped. Every element child must carry Value, and Label falls back to it: an item
            // with Value="3" and no Label gets Label "3".
            foreach (XmlNode itemNode in listNode.ChildNodes)
            {
                if (itemNode.Attributes == null) continue;
                var value = GetAttrValue(Value, itemNode);
                var labelNode = FindAttr(Label, itemNode);
                var item = new ListItemInfo { Value = value, Label = labelNode == null ? value : labelNode.Value };
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Reads a required attribute and throws, naming the node and the attribute, when it is
        /// missing.
        /// </summary>
        private static string GetAttrValue(string attrName, XmlNode node)
        {
            var attr = FindAttr(attrName, node);
            if (attr == null) throw new ApplicationException("Node '" + node.Name + "' has no attribute '" + attrName + "'");
            return attr.Value;
        }

        private static bool HasAttr(string attrName, XmlNode node)
        {
            return FindAttr(attrName, node) != null;
        }

        /// <summary>
        /// The attribute collection's name indexer returns null for a missing attribute, so only a
        /// null node makes this throw.
        /// </summary>
        private static XmlAttribute FindAttr(string attrName, XmlNode node)
        {
            if (node == null) throw new ArgumentNullException();
            if (node.Attributes == null || node.Attributes.Count == 0) return null;
            return node.Attributes[attrName];
        }
    }
}
