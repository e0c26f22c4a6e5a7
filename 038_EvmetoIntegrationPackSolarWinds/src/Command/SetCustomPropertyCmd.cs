/*
 * Updates custom property values on one SolarWinds entity. Design offers only whitelisted entities
 * that have custom-properties metadata. It then designs one required input for each primary key of
 * the chosen entity and one optional input for each custom property of a supported type. At run
 * time the key values locate the entity's URI, the custom-properties name is appended to it, and
 * the entered values are sent in one update. The metadata rows and primary-key lists are cached on
 * the instance and reused after the first lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class SetCustomPropertyCmd : SolarWindsCmd
    {
        /// <summary>
        /// Only properties whose Type is in this list are designed or sent.
        /// </summary>
        private static readonly IList<string> SupportedCustomPropertyTypes = new List<string>
        {
            "System.String",
            "System.Int32",
            "System.Int64",
            "System.Single",
            "System.Boolean",
            "System.DateTime"
        };

        /// <summary>
        /// Intersected with the entity names that metadata reports, so an entity is offered only if
        /// it appears in both.
        /// </summary>
        private static readonly IList<string> SupportedCustomPropertyEntities = new List<string>
        {
            "Orion.AlertConfigurations",
            "Orion.Container",
            "Orion.Groups",
            "Orion.Nodes",
            "Orion.NPM.Interfaces",
            "Orion.Volumes"
        };

        /// <summary>
        /// Primary key names for each entity, filled by PkNames on first use.
        /// </summary>
        private readonly IDictionary<string, IList<string>> _pkNames = new Dictionary<string, IList<string>>();
        /// <summary>
        /// Rows for entities whose base type is System.CustomPropertiesEntity, loaded lazily by
        /// CustomPropertiesMetadata.
        /// </summary>
        private IEnumerable<IDictionary<string, object>> _customPropertiesMetadata;

        private IEnumerable<IDictionary<string, object>> CustomPropertiesMetadata(ISolarWindsContext ctx)
        {
            return _customPropertiesMetadata ?? (_customPropertiesMetadata = GetCustomPropertiesProperties(ctx));
        }

        protected override void DoDesign(IDesignContext ctx)
        {
            var entities = GetParentEntityNames(ctx);
            var firstEntity = entities.FirstOrDefault();

            ctx.DesignInput("Entity")
               .AsString()
               .WithListBrowser(entities)
               .WithDefaultValue(firstEntity)
               .WithRedesign();

            // Before an Entity value exists, the first sorted entity is used. With no entities,
            // First throws InvalidOperationException.
            var selectedEntity = ctx.ContainsInput("Entity") ? ctx["Entity"].AsString() : entities.First();
            DesignIds(ctx, selectedEntity);
            DesignCustomProperties(ctx, selectedEntity);
        }

        private void DesignIds(IDesignContext ctx, string entity)
        {
            foreach (var pkName in PkNames(entity, ctx))
                ctx.DesignInput(pkName).AsString();
        }

        private void DesignCustomProperties(IDesignContext ctx, string parentEntity)
        {
            // A type with CustomProperties as its base will have a CustomProperties child.
            var childEntityName = GetChildEntityName(parentEntity, ctx);
            // Properties are read from the child custom-properties entity, not from the parent.
            var cp = ctx.Metadata.GetProperties(childEntityName, SupportedCustomPropertyTypes);

            foreach (var prop in cp)
            {
                var name = (string) prop["Name"];
                var type = (string) prop["Type"];

                if (PkNames(parentEntity, ctx).Contains(name))
                    continue; // Id inputs are designed earlier
                if (name == "InstanceType")
                    continue;

                // Every property input is a string, and the type only picks the browser. BuildData
                // parses DateTime values and sends the rest as entered text.
                switch (type)
                {
                    case "System.Boolean":
                        ctx.DesignInput(name).AsString().WithBoolBrowser().NotRequired();
                        break;

                    case "System.DateTime":
                        ctx.DesignInput(name).AsString().WithDateTimeBrowser().NotRequired();
                        break;

                    default:
                        ctx.DesignInput(name).AsString().NotRequired();
                        break;
                }
            }
        }

        private IList<string> GetParentEntityNames(ISolarWindsContext ctx)
        {
            var parentEntityNames = CustomPropertiesMetadata(ctx)
                .Select(r => (string) r["EntityName"])
                .Where(e => SupportedCustomPropertyEntities.Contains(e))
                .ToList();
            
            // Sorted so the dropdown order and the default first entity do not depend on metadata
            // order.
            parentEntityNames.Sort();
            return parentEntityNames;
        }

        private static IEnumerable<IDictionary<string, object>> GetCustomPropertiesProperties(ISolarWindsContext ctx)
        {
            return ctx.Metadata.GetPropertiesWithBaseType("System.CustomPropertiesEntity");
        }

        private string GetChildEntityName(string parentEntity, ISolarWindsContext ctx)
        {
            // Single throws InvalidOperationException when no row, or more than one row, has this
            // entity name. The row's Type is the child entity's name.
            var customPropertyMetadata = CustomPropertiesMetadata(ctx)
                .Single(p => (string) p["EntityName"] == parentEntity);
            
            return (string) customPropertyMetadata["Type"];
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var entityName = ctx["Entity"].AsString();
            var childEntityName = GetChildEntityName(entityName, ctx);

            // Get Ids
            var ids = PkNames(entityName, ctx).ToDictionary(pkName => pkName, pkName => ctx[pkName].AsInt64());
            var customProperties = ctx.Metadata.GetProperties(childEntityName, SupportedCustomPropertyTypes);
            var uri = GetUpdateUri(entityName, ids, ctx);

            // The key names are passed so key values are not also sent as properties.
            var data = BuildData(customProperties, ids.Keys, ctx);

            // Send to SolarWinds
            ctx.Service.Update(uri, data);

            return new NullPublisher();
        }

        private static IDictionary<string, object> BuildData(
            IEnumerable<IDictionary<string, object>> customProperties,
            ICollection<string> pkNames,
            IInputContext ctx)
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            foreach (var prop in customProperties)
            {
                var name = (string) prop["Name"];
                var type = (string) prop["Type"];

                // Absent inputs are left out entirely, so the update carries only properties that
                // have an input.
                if (!ctx.ContainsInput(name) || pkNames.Contains(name))
                    continue;

                var value = ctx[name].AsString();

                if (IsNullValue(value))
                {
                    // Value being null indicates the caller wants to clear the value.
                    properties.Add(name, null);
                    continue;
                }
                if (type == "System.DateTime")
                {
                    var dtValue = ctx[name].AsDateTime();
                    // SpecifyKind relabels the value without shifting the clock, so an entered
                    // 14:00 is sent as 14:00 UTC.
                    dtValue = System.DateTime.SpecifyKind(dtValue, System.DateTimeKind.Utc);
                    properties.Add(name, dtValue);
                    continue;
                }

                // Other types, including Boolean and numeric ones, go as the raw input string.
                properties.Add(name, value);
            }

            return properties;
        }

        private static bool IsNullValue(string inputValue)
        {
            return Filter.IsNullValue(inputValue);
        }

        private IList<string> PkNames(string entity, ISolarWindsContext ctx)
        {
            IList<string> pks;
            if (_pkNames.TryGetValue(entity, out pks))
                return pks;

            // Cached under the entity name, so later calls for the same entity do not ask metadata
            // again.
            pks = ctx.Metadata.GetPrimaryKeys(entity);

            _pkNames[entity] = pks;

            return pks;
        }

        private string GetUpdateUri(string parentEntity, IDictionary<string, long> ids, ISolarWindsContext ctx)
        {
            var baseUri = GetEntityUri(parentEntity, ids, ctx);

            var customPropertyMetadata = CustomPropertiesMetadata(ctx)
                .Single(p => (string) p["EntityName"] == parentEntity);

            // The row's Name is the path segment for the custom properties, e.g. a Name of
            // CustomProperties gives the base URI followed by "/CustomProperties".
            var customPropFieldName = (string) customPropertyMetadata["Name"];

            return baseUri + "/" + customPropFieldName;
        }

        private static string GetEntityUri(string entityName, IDictionary<string, long> ids, ISolarWindsContext ctx)
        {
            // Joins key = value pairs with AND. For example, {NodeID: 42} gives "NodeID = 42", and
            // two keys give "A = 1 AND B = 2".
            var constraint = string.Empty;
            foreach (var kvp in ids)
            {
                constraint += constraint.IsNullOrEmpty() ? string.Empty : " AND ";
                constraint += $"{kvp.Key} = {kvp.Value}";
            }

            var uriQuery = "SELECT Uri FROM " + entityName + " WHERE " + constraint;
            // Only the first matching row is used. No row at all raises SolarWindsDomainException
            // naming the constraint.
            var result = ctx.Service.Query(uriQuery).FirstOrDefault();

            if (result == null)
                throw new SolarWindsDomainException($"Cannot find {entityName} record for {constraint}.");

            return (string) result["Uri"];
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Entity must be present first, because the required key inputs depend on which entity
            // is chosen.
            ValidateRequiredInput("Entity", ctx);

            var entity = ctx["Entity"].AsString();
            var ids = PkNames(entity, ctx);

            foreach (var id in ids)
                ValidateRequiredInput(id, ctx);
        }
    }
}
