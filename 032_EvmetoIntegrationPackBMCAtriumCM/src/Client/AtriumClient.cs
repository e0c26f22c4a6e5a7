using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Newtonsoft.Json.Linq;
using RemedyServer;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Client
{
    /// <summary>
    /// The CMDB through the AR System API: a class is the form "Namespace:Class", its attributes are
    /// the form's fields (core attributes carry their OBJSTR_ATTR_ID_* id) and its instances the
    /// entries, each in the dataset its DatasetId attribute names. Datasets are the instances of
    /// BMC.CORE.CONFIG:BMC_Dataset.
    /// </summary>
    public class AtriumClient : IAtriumClient
    {
        private const string DatasetClass = "BMC.CORE.CONFIG:BMC_Dataset";
        private const string DatasetIdAttribute = "OBJSTR_ATTR_ID_DATA_SET_ID";
        private const string InstanceIdAttribute = "OBJSTR_ATTR_ID_INSTANCE_ID";

        private ArClient _client;

        /// <summary>
        /// This must run before any other member, since every other call goes through the client
        /// set here.
        /// </summary>
        public void Open(string server, string user, string password, string authentication)
        {
            _client = Call(() => new ArClient(server, user, password, authentication));
        }

        public IEnumerable<ClassInfo> GetClassList()
        {
            // Only form names with a colon count as classes, split at the first colon.
            // "BMC.CORE.CONFIG:BMC_Dataset" gives namespace "BMC.CORE.CONFIG" and class
            // "BMC_Dataset".
            return Call(() => _client.GetForms("data").Where(x => x.Contains(":"))
                .Select(x => new ClassInfo(x.Substring(0, x.IndexOf(':')), x.Substring(x.IndexOf(':') + 1))).ToList());
        }

        public IEnumerable<InstanceInfo> GetDatasetList()
        {
            return GetInstances(DatasetClass, string.Empty, null, true, 0, 0);
        }

        public IEnumerable<AttributeInfo> GetAttributeList(ClassInfo classInfo)
        {
            return Fields(classInfo.NamespaceName + ":" + classInfo.ClassName).Select(x => x.Item1).ToList();
        }

        public IEnumerable<InstanceInfo> GetInstanceList(GetInstanceRequest request)
        {
            var form = request.Namespace + ":" + request.ClassId;
            return GetInstances(form, InDataset(form, request.DatasetId, request.Qualifier), request.SortBy, request.Ascending,
                (int)request.FirstRetrieve, (int)request.MaxRetrieve);
        }

        public string CreateInstance(CreateInstanceRequest request)
        {
            var form = request.Namespace + ":" + request.ClassId;
            var values = ToValues(form, request);
            var entryId = Call(() => _client.CreateEntry(form, values));
            var fields = Fields(form);
            // The server returns only the entry id, so the entry is read back by field 1 to get
            // the instance id it assigned. Single throws unless exactly one entry matches.
            var created = GetInstances(form, "'1' = \"" + entryId + "\"", null, true, 0, 0).Single();
            return created.GetValue(fields.Single(x => x.Item1.Id == InstanceIdAttribute).Item1).GetValue<string>();
        }

        public void UpdateInstance(UpdateInstanceRequest request)
        {
            var form = request.Namespace + ":" + request.ClassId;
            var values = ToValues(form, request);
            // Call needs a function with a result, so the void call returns 0. The entry is found
            // by instance id within the dataset before it is changed.
            Call(() => { _client.SetEntry(form, EntryId(form, request.DatasetId, request.InstanceId), values); return 0; });
        }

        public void DeleteInstance(DeleteInstanceRequest request)
        {
            var form = request.Namespace + ":" + request.ClassId;
            Call(() => { _client.DeleteEntry(form, EntryId(form, request.DatasetId, request.InstanceId)); return 0; });
        }

        public void Dispose()
        {
            // This only drops the reference; later calls fail until Open runs again.
            _client = null;
        }

        /// <summary>
        /// Only ArException is wrapped, kept as the inner exception; other exceptions pass through
        /// unchanged.
        /// </summary>
        private static T Call<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (ArException e)
            {
                throw new AtriumClientException(e.Message, e);
            }
        }

        /// <summary>
        /// The attributes of a class's form, each with the field id that holds it.
        /// </summary>
        private List<Tuple<AttributeInfo, uint>> Fields(string form)
        {
            // The field list is read from the server on every call; nothing is kept between calls.
            return Call(() => _client.GetFields(form)).Select(x =>
            {
                var type = (RemedyDataType)(int)x["type"];
                // Uses the attribute id when the field has one, otherwise the field's own id as
                // text.
                var attribute = new AttributeInfo((string)x["attributeId"] ?? (string)x["id"], (string)x["name"])
                {
                    DataType = type,
                    EntryMode = (EntryMode)((int?)x["option"] ?? (int)EntryMode.Optional)
                };
                if (x["default"] != null)
                {
                    attribute.DefaultValue = ToValue(type, x["default"]);
                }

                // An enum field without an "enum" list gets an empty list of choices.
                attribute.Limits = type == RemedyDataType.Enum
                    ? new EnumLimit((x["enum"] ?? new JArray()).Select(e => (string)e))
                    : new AttributeLimit(type);

                return Tuple.Create(attribute, (uint)x["id"]);
            }).ToList();
        }

        private uint FieldOf(List<Tuple<AttributeInfo, uint>> fields, string attribute)
        {
            // Matches by name or by attribute id; the first match wins.
            var field = fields.FirstOrDefault(x => x.Item1.Name == attribute || x.Item1.Id == attribute);
            if (field == null)
            {
                throw new AtriumClientException("The class has no attribute '" + attribute + "'.", null);
            }

            return field.Item2;
        }

        /// <summary>
        /// Dataset "D" with qualifier "x" gives '&lt;field&gt;' = "D" AND (x), with double quotes
        /// in the dataset id doubled. When both are empty the result is an empty qualification. The
        /// parentheses keep an OR in the qualifier inside the AND.
        /// </summary>
        private string InDataset(string form, string datasetId, string qualifier)
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(datasetId))
            {
                parts.Add("'" + FieldOf(Fields(form), DatasetIdAttribute) + "' = \"" + datasetId.Replace("\"", "\"\"") + "\"");
            }

            if (!string.IsNullOrEmpty(qualifier))
            {
                parts.Add("(" + qualifier + ")");
            }

            return string.Join(" AND ", parts);
        }

        /// <summary>
        /// A null instance id is searched as empty. With an empty dataset id, the first entry with
        /// that instance id in any dataset is used.
        /// </summary>
        private string EntryId(string form, string datasetId, string instanceId)
        {
            var qualifier = "'" + FieldOf(Fields(form), InstanceIdAttribute) + "' = \"" + (instanceId ?? string.Empty).Replace("\"", "\"\"") + "\"";
            var entry = Call(() => _client.GetEntries(form, InDataset(form, datasetId, qualifier), new uint[] { 1 }, 1, true, 0, 0)).FirstOrDefault();
            if (entry == null)
            {
                throw new AtriumClientException("No instance '" + instanceId + "' in dataset '" + datasetId + "'.", null);
            }

            return (string)entry["id"];
        }

        private List<InstanceInfo> GetInstances(string form, string qualification, string sortBy, bool ascending, int first, int max)
        {
            var fields = Fields(form);
            // Without sortBy, entries are sorted by field 1.
            var sort = string.IsNullOrEmpty(sortBy) ? 1u : FieldOf(fields, sortBy);
            var entries = Call(() => _client.GetEntries(form, qualification, fields.Select(x => x.Item2), sort, ascending, first, max));
            return entries.Select(entry =>
            {
                var instance = new InstanceInfo();
                foreach (var field in fields)
                {
                    var value = entry["values"][field.Item2.ToString()];
                    // Fields absent from the entry are left unset, so GetValue returns
                    // RemedyValue.Null for them.
                    if (value != null)
                    {
                        instance.SetValue(field.Item1.Name, ToValue(field.Item1.DataType, value));
                    }
                }

                return instance;
            }).ToList();
        }

        private JObject ToValues(string form, CreateInstanceRequest request)
        {
            var fields = Fields(form);
            var values = new JObject();
            if (!string.IsNullOrEmpty(request.DatasetId))
            {
                // The dataset id is set before the attributes, so an attribute that maps to the
                // same field id replaces it.
                values[FieldOf(fields, DatasetIdAttribute).ToString()] = request.DatasetId;
            }

            foreach (var attribute in request.AttributeValues)
            {
                var value = attribute.Value.Value;
                // A currency value is sent as its "12.50 USD" text, and a null value as JSON null.
                values[FieldOf(fields, attribute.Name).ToString()] = value == null ? JValue.CreateNull()
                    : value is CurrencyValue ? new JValue(value.ToString()) : JToken.FromObject(value);
            }

            return values;
        }

        private static RemedyValue ToValue(RemedyDataType type, JToken value)
        {
            // A JSON null gives RemedyValue.Null, of type Illegal, whatever the field type.
            if (value.Type == JTokenType.Null)
            {
                return RemedyValue.Null;
            }

            switch (type)
            {
                // Dates and times are carried as integers.
                case RemedyDataType.Integer:
                case RemedyDataType.DateTime:
                case RemedyDataType.DateOnly:
                case RemedyDataType.Time:
                    return new RemedyValue(type, (int)value);
                case RemedyDataType.Enum:
                case RemedyDataType.Ulong:
                    return new RemedyValue(type, (uint)value);
                case RemedyDataType.Real:
                    return new RemedyValue(type, (double)value);
                case RemedyDataType.Decimal:
                    return new RemedyValue(type, (decimal)value);
                case RemedyDataType.Currency:
                    return new RemedyValue(type, CurrencyValue.Parse((string)value));
                // Character, Diary and any type number without a name here arrive as text.
                default:
                    return new RemedyValue(type, (string)value);
            }
        }
    }
}
