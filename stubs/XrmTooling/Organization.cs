// Stand-in for one Dynamics 365 organization behind the XRM Tooling stand-in: its entity metadata (from the seed),
// records kept in memory, and the requests library 055 sends: Create, Retrieve, Update, Delete, RetrieveMultiple
// (QueryExpression with criteria, order, top count and paging; FetchXML count aggregates), RetrieveAllEntities,
// RetrieveEntity, CloseIncident, IsValidStateTransition and CalculateTotalTimeIncident. Errors come back as
// FaultException<OrganizationServiceFault>, as the organization service sends them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Discovery;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Query;

namespace Microsoft.Xrm.Tooling.Connector
{
    public class Organization
    {
        private const int DoesNotExist = -2147220969;
        private const int NoSuchAttribute = -2147217149;
        private const int NoSuchEntity = -2147220970;
        private const int InvalidArgument = -2147220989;

        private readonly Dictionary<string, EntityMetadata> _metadata = new Dictionary<string, EntityMetadata>();
        private readonly Dictionary<string, Dictionary<Guid, Entity>> _records = new Dictionary<string, Dictionary<Guid, Entity>>();
        private readonly object _lock = new object();

        public string Url { get; }
        public string UniqueName { get; }
        public string ClientId { get; }
        public string ClientSecret { get; }
        public string DiscoveryUrl { get; }
        public string UserName { get; }
        public string Password { get; }

        /// <summary>The incident states and the status reasons that belong to each.</summary>
        private static readonly Dictionary<int, int[]> IncidentStatuses = new Dictionary<int, int[]>
        {
            { 0, new[] { 1, 2, 3, 4 } }, { 1, new[] { 5, 1000 } }, { 2, new[] { 6, 2000 } }
        };

        public Organization(IDictionary<string, object> org, object[] entities, object[] records)
        {
            Url = Str(org, "url");
            UniqueName = Str(org, "uniqueName");
            ClientId = Str(org, "clientId");
            ClientSecret = Str(org, "clientSecret");
            DiscoveryUrl = Str(org, "discoveryUrl");
            UserName = Str(org, "userName");
            Password = Str(org, "password");
            foreach (Dictionary<string, object> e in entities)
            {
                var md = BuildEntity(e);
                _metadata[md.LogicalName] = md;
                _records[md.LogicalName] = new Dictionary<Guid, Entity>();
            }
            foreach (Dictionary<string, object> r in records)
            {
                var entity = new Entity(Str(r, "entity"));
                foreach (var a in (Dictionary<string, object>)r["attributes"])
                {
                    entity[a.Key] = ToValue(Attribute(entity.LogicalName, a.Key), a.Value);
                }
                Create(entity);
            }
        }

        public OrganizationDetail Detail()
        {
            var detail = new OrganizationDetail { UniqueName = UniqueName, FriendlyName = UniqueName, UrlName = UniqueName };
            var endpoints = new EndpointCollection { { EndpointType.WebApplication, Url }, { EndpointType.OrganizationService, Url } };
            Set(detail, "Endpoints", endpoints);
            return detail;
        }

        // ---- records ----

        public Guid Create(Entity entity)
        {
            lock (_lock)
            {
                var md = Entity(entity.LogicalName);
                var id = entity.Id != Guid.Empty ? entity.Id
                    : entity.Attributes.TryGetValue(md.PrimaryIdAttribute, out var pk) && pk is Guid g ? g : Guid.NewGuid();
                if (_records[md.LogicalName].ContainsKey(id)) throw Fault(InvalidArgument, "Cannot insert duplicate key.");
                var stored = new Entity(md.LogicalName, id);
                foreach (var a in md.Attributes.OfType<EnumAttributeMetadata>().Where(a => a.DefaultFormValue.HasValue))
                {
                    stored[a.LogicalName] = new OptionSetValue(a.DefaultFormValue.Value);
                }
                Merge(md, stored, entity);
                stored[md.PrimaryIdAttribute] = id;
                var now = DateTime.UtcNow;
                if (Has(md, "createdon") && !entity.Contains("createdon")) stored["createdon"] = now;
                if (Has(md, "modifiedon") && !entity.Contains("modifiedon")) stored["modifiedon"] = now;
                _records[md.LogicalName][id] = stored;
                return id;
            }
        }

        public Entity Retrieve(string entityName, Guid id, ColumnSet columnSet)
        {
            lock (_lock)
            {
                return Project(Find(entityName, id), columnSet);
            }
        }

        public void Update(Entity entity)
        {
            lock (_lock)
            {
                var md = Entity(entity.LogicalName);
                var id = entity.Id != Guid.Empty ? entity.Id
                    : entity.Attributes.TryGetValue(md.PrimaryIdAttribute, out var pk) && pk is Guid g ? g
                    : throw Fault(InvalidArgument, "Entity Id must be specified for Update");
                var stored = Find(entity.LogicalName, id);
                Merge(md, stored, entity);
                if (Has(md, "modifiedon")) stored["modifiedon"] = DateTime.UtcNow;
            }
        }

        public void Delete(string entityName, Guid id)
        {
            lock (_lock)
            {
                Find(entityName, id);
                // No cascade runs in this stub; the real service deletes or unlinks related
                // records as each relationship's cascade settings require.
                _records[entityName].Remove(id);
            }
        }

        private void Merge(EntityMetadata md, Entity stored, Entity input)
        {
            foreach (var a in input.Attributes)
            {
                // Values are stored as given, with no check of type, length, IsValidForCreate or
                // IsValidForUpdate, whereas the real service rejects a value of the wrong type.
                if (!Has(md, a.Key)) throw Fault(NoSuchAttribute, $"'{md.LogicalName}' entity doesn't contain attribute with Name = '{a.Key}'.");
                if (a.Value is EntityReference r && r.Id != Guid.Empty) Find(r.LogicalName, r.Id);
                stored[a.Key] = a.Value;
            }
        }

        private Entity Find(string entityName, Guid id)
        {
            var md = Entity(entityName);
            if (!_records[md.LogicalName].TryGetValue(id, out var e)) throw Fault(DoesNotExist, $"{entityName} With Id = {id} Does Not Exist");
            return e;
        }

        private static Entity Project(Entity e, ColumnSet columns)
        {
            var result = new Entity(e.LogicalName, e.Id);
            foreach (var a in e.Attributes)
            {
                if (columns == null || columns.AllColumns || columns.Columns.Contains(a.Key)) result[a.Key] = a.Value;
            }
            return result;
        }

        // ---- queries ----

        public EntityCollection RetrieveMultiple(QueryBase query)
        {
            lock (_lock)
            {
                switch (query)
                {
                    case QueryExpression qe: return Query(qe);
                    case FetchExpression fe: return Fetch(fe.Query);
                    default: throw Fault(InvalidArgument, "Query type " + query?.GetType().Name + " is not supported");
                }
            }
        }

        /// <summary>
        /// Link entities, Distinct and NoLock are ignored in this stub, whereas the real service
        /// joins the linked entities into the query.
        /// </summary>
        private EntityCollection Query(QueryExpression qe)
        {
            var md = Entity(qe.EntityName);
            foreach (var c in qe.ColumnSet.Columns.Concat(qe.Orders.Select(o => o.AttributeName)))
            {
                if (!Has(md, c)) throw Fault(NoSuchAttribute, $"'{md.LogicalName}' entity doesn't contain attribute with Name = '{c}'.");
            }
            IEnumerable<Entity> rows = _records[md.LogicalName].Values.Where(e => Matches(md, e, qe.Criteria));
            IOrderedEnumerable<Entity> ordered = null;
            foreach (var o in qe.Orders)
            {
                Func<Entity, object> key = e => Comparable(e.Contains(o.AttributeName) ? e[o.AttributeName] : null);
                ordered = ordered == null
                    ? (o.OrderType == OrderType.Descending ? rows.OrderByDescending(key, ValueComparer.Instance) : rows.OrderBy(key, ValueComparer.Instance))
                    : (o.OrderType == OrderType.Descending ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance));
            }
            var list = (ordered ?? rows).ToList();
            var result = new EntityCollection { EntityName = md.LogicalName };
            if (qe.TopCount.HasValue) list = list.Take(qe.TopCount.Value).ToList();
            else if (qe.PageInfo != null && qe.PageInfo.Count > 0)
            {
                var page = Math.Max(qe.PageInfo.PageNumber, 1);
                var skip = (page - 1) * qe.PageInfo.Count;
                result.MoreRecords = list.Count > skip + qe.PageInfo.Count;
                // This cookie only names the page, and an incoming cookie is never read. The real
                // service builds its cookie from the boundary record ids.
                result.PagingCookie = result.MoreRecords ? "<cookie page=\"" + page + "\" />" : null;
                list = list.Skip(skip).Take(qe.PageInfo.Count).ToList();
            }
            foreach (var e in list) result.Entities.Add(Project(e, qe.ColumnSet));
            return result;
        }

        /// <summary>FetchXML with one entity whose attribute carries aggregate='count' (or 'countcolumn').</summary>
        private EntityCollection Fetch(string fetchXml)
        {
            // Only count and countcolumn aggregates work here; real FetchXML also handles plain
            // queries, other aggregates and grouping.
            var entityElement = XDocument.Parse(fetchXml).Root?.Element("entity") ?? throw Fault(InvalidArgument, "fetch has no entity");
            var md = Entity((string)entityElement.Attribute("name"));
            var result = new EntityCollection { EntityName = md.LogicalName };
            var row = new Entity(md.LogicalName);
            foreach (var attr in entityElement.Elements("attribute"))
            {
                var name = (string)attr.Attribute("name");
                var alias = (string)attr.Attribute("alias") ?? name;
                var aggregate = (string)attr.Attribute("aggregate");
                if (!Has(md, name)) throw Fault(NoSuchAttribute, $"'{md.LogicalName}' entity doesn't contain attribute with Name = '{name}'.");
                if (aggregate != "count" && aggregate != "countcolumn") throw Fault(InvalidArgument, "aggregate " + aggregate + " is not supported");
                // Filter and link elements in the fetch are not applied, so every record of the
                // entity is counted, whereas the real service counts only the rows that match.
                var values = _records[md.LogicalName].Values;
                var count = aggregate == "count" ? values.Count : values.Count(e => e.Contains(name) && e[name] != null);
                row[alias] = new AliasedValue(md.LogicalName, name, count);
            }
            result.Entities.Add(row);
            return result;
        }

        private bool Matches(EntityMetadata md, Entity e, FilterExpression filter)
        {
            if (filter == null) return true;
            var results = filter.Conditions.Select(c => Matches(md, e, c)).Concat(filter.Filters.Select(f => Matches(md, e, f))).ToList();
            if (results.Count == 0) return true;
            return filter.FilterOperator == LogicalOperator.Or ? results.Any(r => r) : results.All(r => r);
        }

        private bool Matches(EntityMetadata md, Entity e, ConditionExpression c)
        {
            if (!Has(md, c.AttributeName)) throw Fault(NoSuchAttribute, $"'{md.LogicalName}' entity doesn't contain attribute with Name = '{c.AttributeName}'.");
            var actual = Comparable(e.Contains(c.AttributeName) ? e[c.AttributeName] : null);
            var value = c.Values.Count > 0 ? Comparable(c.Values[0]) : null;
            var text = actual as string;
            var pattern = value?.ToString() ?? "";
            switch (c.Operator)
            {
                case ConditionOperator.Null: return actual == null;
                case ConditionOperator.NotNull: return actual != null;
                case ConditionOperator.Equal: return actual != null && ValueComparer.Instance.Compare(actual, value) == 0;
                case ConditionOperator.NotEqual: return actual == null || ValueComparer.Instance.Compare(actual, value) != 0;
                case ConditionOperator.GreaterThan: return actual != null && ValueComparer.Instance.Compare(actual, value) > 0;
                case ConditionOperator.GreaterEqual: return actual != null && ValueComparer.Instance.Compare(actual, value) >= 0;
                case ConditionOperator.LessThan: return actual != null && ValueComparer.Instance.Compare(actual, value) < 0;
                case ConditionOperator.LessEqual: return actual != null && ValueComparer.Instance.Compare(actual, value) <= 0;
                case ConditionOperator.Like: return text != null && Like(text, pattern);
                case ConditionOperator.NotLike: return text == null || !Like(text, pattern);
                case ConditionOperator.BeginsWith: return text != null && text.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
                case ConditionOperator.EndsWith: return text != null && text.EndsWith(pattern, StringComparison.OrdinalIgnoreCase);
                case ConditionOperator.Contains: return text != null && text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
                case ConditionOperator.DoesNotContain: return text == null || text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) < 0;
                // Only these operators work in this stub; the real service also takes In, Between,
                // the date operators and many more.
                default: throw Fault(InvalidArgument, "Condition operator " + c.Operator + " is not supported");
            }
        }

        private static bool Like(string text, string pattern)
        {
            var regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>Reduces SDK value types to what compares: option and money values to numbers, references to ids.</summary>
        private static object Comparable(object v)
        {
            switch (v)
            {
                case OptionSetValue o: return (decimal)o.Value;
                case Money m: return m.Value;
                case EntityReference r: return r.Id;
                case AliasedValue a: return Comparable(a.Value);
                case int i: return (decimal)i;
                case long l: return (decimal)l;
                case double d: return (decimal)d;
                case float f: return (decimal)f;
                case DateTime t: return t.ToUniversalTime();
                default: return v;
            }
        }

        private class ValueComparer : IComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
                if (x is Guid gx) return gx.CompareTo(y is Guid gy ? gy : Guid.Parse(y.ToString()));
                if (x is decimal dx) return dx.CompareTo(y is decimal dy ? dy : Convert.ToDecimal(y, CultureInfo.InvariantCulture));
                if (x is bool bx) return bx.CompareTo(y is bool by ? by : bool.Parse(y.ToString()));
                if (x is DateTime tx) return tx.CompareTo(y is DateTime ty ? ty : DateTime.Parse(y.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal));
                return string.Compare(x.ToString(), y.ToString(), StringComparison.OrdinalIgnoreCase);
            }
        }

        // ---- requests ----

        public OrganizationResponse Execute(OrganizationRequest request)
        {
            lock (_lock)
            {
                switch (request)
                {
                    case RetrieveAllEntitiesRequest _:
                        // EntityFilters is ignored and every entity comes back with all its
                        // attributes, unlike the real service, which returns only the parts the
                        // filters ask for.
                        return Response(new RetrieveAllEntitiesResponse(), "EntityMetadata", _metadata.Values.ToArray());
                    case RetrieveEntityRequest r:
                        return Response(new RetrieveEntityResponse(), "EntityMetadata", Entity(r.LogicalName));
                    case CloseIncidentRequest r:
                        return CloseIncident(r);
                    case IsValidStateTransitionRequest r:
                        return Response(new IsValidStateTransitionResponse(), "IsValid", IsValidStateTransition(r));
                    case CalculateTotalTimeIncidentRequest r:
                        return Response(new CalculateTotalTimeIncidentResponse(), "TotalTime", TotalTime(r.IncidentId));
                    default:
                        // Any other request throws here, while the real service answers many more
                        // messages.
                        throw Fault(InvalidArgument, "The request " + request?.RequestName + " is not supported");
                }
            }
        }

        private static OrganizationResponse Response(OrganizationResponse response, string key, object value)
        {
            response.Results[key] = value;
            return response;
        }

        /// <summary>Creates the completed resolution and moves the active case to Resolved with the status given.</summary>
        private OrganizationResponse CloseIncident(CloseIncidentRequest r)
        {
            var resolution = r.IncidentResolution;
            var incidentRef = resolution.GetAttributeValue<EntityReference>("incidentid") ?? throw Fault(InvalidArgument, "incidentid is required");
            var incident = Find("incident", incidentRef.Id);
            if (State(incident) != 0) throw Fault(InvalidArgument, "This case has already been resolved or canceled.");
            if (!IncidentStatuses[1].Contains(r.Status.Value)) throw Fault(InvalidArgument, $"{r.Status.Value} is not a valid status code for state code IncidentState.Resolved.");
            var rec = new Entity(resolution.LogicalName);
            foreach (var a in resolution.Attributes) rec[a.Key] = a.Value;
            rec["statecode"] = new OptionSetValue(1);
            rec["statuscode"] = new OptionSetValue(2);
            Create(rec);
            incident["statecode"] = new OptionSetValue(1);
            incident["statuscode"] = new OptionSetValue(r.Status.Value);
            incident["modifiedon"] = DateTime.UtcNow;
            return new CloseIncidentResponse();
        }

        /// <summary>A case may move to the state named when the status belongs to it and differs from the case's own.</summary>
        private bool IsValidStateTransition(IsValidStateTransitionRequest r)
        {
            var record = Find(r.Entity.LogicalName, r.Entity.Id);
            var states = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase) { { "Active", 0 }, { "Resolved", 1 }, { "Canceled", 2 }, { "Cancelled", 2 } };
            if (r.Entity.LogicalName != "incident" || !states.TryGetValue(r.NewState ?? "", out var newState))
                throw Fault(InvalidArgument, $"{r.NewState} is not a valid state for {r.Entity.LogicalName}.");
            var status = record.GetAttributeValue<OptionSetValue>("statuscode")?.Value;
            return IncidentStatuses[newState].Contains(r.NewStatus) && status != r.NewStatus;
        }

        /// <summary>Minutes spent on the case: the time of its resolutions that were not canceled.</summary>
        private long TotalTime(Guid incidentId)
        {
            Find("incident", incidentId);
            return _records["incidentresolution"].Values
                .Where(e => e.GetAttributeValue<EntityReference>("incidentid")?.Id == incidentId && State(e) != 2)
                .Sum(e => (long)e.GetAttributeValue<int>("timespent"));
        }

        private static int State(Entity e) => e.GetAttributeValue<OptionSetValue>("statecode")?.Value ?? 0;

        // ---- metadata ----

        private EntityMetadata Entity(string logicalName)
        {
            if (logicalName != null && _metadata.TryGetValue(logicalName, out var md)) return md;
            throw Fault(NoSuchEntity, $"Could not find an entity with name {logicalName}.");
        }

        private AttributeMetadata Attribute(string entity, string name) =>
            Entity(entity).Attributes.FirstOrDefault(a => a.LogicalName == name) ?? throw Fault(NoSuchAttribute, $"'{entity}' entity doesn't contain attribute with Name = '{name}'.");

        private static bool Has(EntityMetadata md, string attribute) => md.Attributes.Any(a => a.LogicalName == attribute);

        private static EntityMetadata BuildEntity(Dictionary<string, object> e)
        {
            var md = new EntityMetadata
            {
                LogicalName = Str(e, "logicalName"),
                SchemaName = Str(e, "logicalName"),
                DisplayName = new Label(Str(e, "displayName") ?? "", 1033),
                OwnershipType = OwnershipTypes.UserOwned,
                IsActivity = e.TryGetValue("isActivity", out var act) && (bool)act,
                MetadataId = Guid.NewGuid()
            };
            Set(md, "PrimaryIdAttribute", Str(e, "primaryId"));
            Set(md, "PrimaryNameAttribute", Str(e, "primaryName"));
            Set(md, "IsCustomEntity", (bool?)(e.TryGetValue("isCustom", out var custom) && (bool)custom));
            var attributes = ((object[])e["attributes"]).Cast<Dictionary<string, object>>().Select(a => BuildAttribute(md, a)).ToArray();
            Set(md, "Attributes", attributes);
            return md;
        }

        private static AttributeMetadata BuildAttribute(EntityMetadata entity, Dictionary<string, object> a)
        {
            var type = Str(a, "type");
            var options = a.TryGetValue("options", out var o) ? ((Dictionary<string, object>)o).Select(p => new OptionMetadata(new Label(p.Key, 1033), Convert.ToInt32(p.Value))).ToArray() : new OptionMetadata[0];
            AttributeMetadata md;
            switch (type)
            {
                case "String": md = new StringAttributeMetadata { MaxLength = 4000 }; break;
                case "Memo": md = new MemoAttributeMetadata { MaxLength = 1048576 }; break;
                case "Integer": md = new IntegerAttributeMetadata(); break;
                case "BigInt": md = new BigIntAttributeMetadata(); break;
                case "Decimal": md = new DecimalAttributeMetadata(); break;
                case "Double": md = new DoubleAttributeMetadata(); break;
                case "Money": md = new MoneyAttributeMetadata(); break;
                case "Boolean": md = new BooleanAttributeMetadata(new BooleanOptionSetMetadata(new OptionMetadata(new Label("Yes", 1033), 1), new OptionMetadata(new Label("No", 1033), 0))); break;
                case "DateTime": md = new DateTimeAttributeMetadata(Str(a, "format") == "DateOnly" ? DateTimeFormat.DateOnly : DateTimeFormat.DateAndTime); break;
                case "Picklist": md = new PicklistAttributeMetadata { OptionSet = new OptionSetMetadata(new OptionMetadataCollection(options)) }; break;
                case "State": md = new StateAttributeMetadata { OptionSet = new OptionSetMetadata(new OptionMetadataCollection(options)) }; break;
                case "Status": md = new StatusAttributeMetadata { OptionSet = new OptionSetMetadata(new OptionMetadataCollection(options)) }; break;
                case "Uniqueidentifier": md = new UniqueIdentifierAttributeMetadata(); break;
                case "EntityName": md = new EntityNameAttributeMetadata(); break;
                case "Lookup":
                case "Customer":
                case "Owner":
                    md = new LookupAttributeMetadata { Targets = ((object[])a["targets"]).Cast<string>().ToArray() };
                    Set(md, "AttributeType", (AttributeTypeCode?)Enum.Parse(typeof(AttributeTypeCode), type));
                    Set(md, "AttributeTypeName", typeof(AttributeTypeDisplayName).GetField(type + "Type").GetValue(null));
                    break;
                default: throw new ArgumentException("Attribute type " + type + " is not known to the stand-in");
            }
            if (md is EnumAttributeMetadata en && a.TryGetValue("default", out var d)) en.DefaultFormValue = Convert.ToInt32(d);
            var name = Str(a, "name");
            md.LogicalName = name;
            md.SchemaName = name;
            md.DisplayName = new Label(Str(a, "displayName") ?? "", 1033);
            md.RequiredLevel = new AttributeRequiredLevelManagedProperty(Flag(a, "required", false) ? AttributeRequiredLevel.ApplicationRequired : AttributeRequiredLevel.None);
            var isPrimaryId = name == entity.PrimaryIdAttribute;
            md.IsValidForCreate = Flag(a, "create", true);
            md.IsValidForUpdate = Flag(a, "update", !isPrimaryId);
            Set(md, "EntityLogicalName", entity.LogicalName);
            Set(md, "IsValidForRead", (bool?)Flag(a, "read", true));
            Set(md, "IsPrimaryId", (bool?)isPrimaryId);
            Set(md, "IsPrimaryName", (bool?)(name == entity.PrimaryNameAttribute));
            Set(md, "IsLogical", (bool?)false);
            Set(md, "AttributeOf", Str(a, "attributeOf"));
            return md;
        }

        /// <summary>Turns a seed value into the SDK type the attribute holds.</summary>
        private object ToValue(AttributeMetadata md, object v)
        {
            if (v == null) return null;
            switch (md.AttributeType)
            {
                case AttributeTypeCode.Picklist:
                case AttributeTypeCode.State:
                case AttributeTypeCode.Status: return new OptionSetValue(Convert.ToInt32(v));
                case AttributeTypeCode.Money: return new Money(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                case AttributeTypeCode.Decimal: return Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                case AttributeTypeCode.Double: return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case AttributeTypeCode.Integer: return Convert.ToInt32(v);
                case AttributeTypeCode.BigInt: return Convert.ToInt64(v);
                case AttributeTypeCode.Uniqueidentifier: return Guid.Parse((string)v);
                case AttributeTypeCode.DateTime: return DateTime.Parse((string)v, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                case AttributeTypeCode.Lookup:
                case AttributeTypeCode.Customer:
                case AttributeTypeCode.Owner:
                    var parts = ((string)v).Split(':');
                    return new EntityReference(parts[0], Guid.Parse(parts[1]));
                default: return v;
            }
        }

        private static bool Flag(Dictionary<string, object> a, string key, bool dflt) => a.TryGetValue(key, out var v) ? (bool)v : dflt;

        private static string Str(IDictionary<string, object> d, string key) => d.TryGetValue(key, out var v) ? v as string : null;

        /// <summary>Sets a metadata property whose setter the SDK keeps internal (the service fills them when it deserializes).</summary>
        private static void Set(object target, string property, object value)
        {
            var p = target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            p.GetSetMethod(true).Invoke(target, new[] { value });
        }

        private static FaultException<OrganizationServiceFault> Fault(int code, string message) =>
            new FaultException<OrganizationServiceFault>(new OrganizationServiceFault { ErrorCode = code, Message = message }, new FaultReason(message));
    }
}
