using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EnsureThat;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Execute: the runbook's inputs and filters, the portal clients, and publishing of resources
    /// under the names their outputs were designed with.
    /// </summary>
    public sealed class ExecuteContext : ContextBase, IExecuteContext
    {
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;

        public ExecuteContext(IActivityRequest request, IActivityResponse response, IAutomationPortalService portalService)
            : base(portalService)
        {
            // A null request or response fails here rather than at the first input read or
            // publish.
            _request = Ensure.Any.IsNotNull(request, nameof(request));
            _response = Ensure.Any.IsNotNull(response, nameof(response));
            PortalService = portalService;
        }

        public IAutomationPortalService PortalService { get; }

        public IAutomationRequestClient Requests => PortalService.Requests;

        public IRequestAttachmentClient Attachments => PortalService.Attachments;

        public IAutomationServiceClient Services => PortalService.Services;

        public IAutomationOfferingClient Offerings => PortalService.Offerings;

        public IInputCollection Inputs => _request.Inputs;

        /// <summary>
        /// Adds an action to the request's history and returns the entry the portal created.
        /// </summary>
        public AutomationRequestHistory AddHistory(int requestId, string action)
        {
            return PortalService.RequestHistory.Create(new CreateRequestHistory { RequestId = requestId, Action = action });
        }

        /// <summary>
        /// A missing or blank "Request ID" throws InvalidActivityException instead of yielding 0.
        /// </summary>
        public int GetRequestId() => GetValueOrThrow<int>("Request ID");

        public T GetValueOrDefault<T>(string name, T defaultValue = default) => Inputs.GetValueOrDefault(name, defaultValue);

        public T GetValueOrThrow<T>(string name)
        {
            // An input that is present but empty counts as missing.
            if (!Inputs.Contains(name) || string.IsNullOrEmpty(Inputs[name].AsString()))
                throw new InvalidActivityException($"The property '{name}' is required.");
            return Inputs[name].As<T>();
        }

        /// <summary>
        /// The runbook's filters on T as portal query parameters: filter.{field}.{operator} with the
        /// value in the form the portal reads (enum descriptions, ISO 8601 UTC times).
        /// </summary>
        public IList<KeyValuePair<string, object>> GetFilters<T>() where T : ResourceBase
        {
            var result = new List<KeyValuePair<string, object>>();
            foreach (var filter in _request.Filters)
            {
                // A filter name no public property carries as its DiscoveryProperty long name
                // stops the call, so no filter is dropped silently.
                var property = FindProperty<T>(filter.Name)
                    ?? throw new InvalidActivityException($"The filter '{filter.Name}' is not supported.");
                var discovery = property.GetCustomAttribute<DiscoveryPropertyAttribute>();
                // FilterOverride, when set, replaces the JSON field name in the parameter key.
                var field = string.IsNullOrEmpty(discovery.FilterOverride) ? GetFieldName(property) : discovery.FilterOverride;
                // For example a property serialized as "status" filtered with EqualTo gives the
                // key filter.status.eq.
                result.Add(new KeyValuePair<string, object>($"filter.{field}.{GetOperator(filter.Relation)}", GetFilterValue(property.PropertyType, filter.Value)));
            }

            return result;
        }

        /// <summary>
        /// The portal field of the "Order By" choice; null when none is chosen.
        /// </summary>
        public string ResolveSortOrder<T>() where T : ResourceBase
        {
            // An empty "Order By" means no sort; a name no property carries throws.
            var orderBy = GetValueOrDefault<string>("Order By");
            if (string.IsNullOrEmpty(orderBy))
                return null;
            var property = FindProperty<T>(orderBy)
                ?? throw new InvalidActivityException($"The portal cannot sort by '{orderBy}'.");
            // Sorting always uses the JSON field name, even where the filter uses FilterOverride.
            return GetFieldName(property);
        }

        public void Publish(ResourceBase resource) => _response.Publish(AutomationResourceMapper.GetResource(resource));

        /// <summary>
        /// The mapped resources are collected into a list before they are handed to PublishRange.
        /// </summary>
        public void Publish(IEnumerable<ResourceBase> resources) => _response.PublishRange(AutomationResourceMapper.ListResource(resources).ToList());

        /// <summary>
        /// One request data value under its field name; table and list values as their JSON text.
        /// </summary>
        public void Publish(RequestDataOutput output)
        {
            // JToken values go out as compact one-line JSON text; all other values pass through
            // unchanged.
            _response.Publish(output.Name, output.Value is JToken token ? token.ToString(Formatting.None) : output.Value);
        }

        public void Publish(string name, object value) => _response.Publish(name, value);

        private static PropertyInfo FindProperty<T>(string longName)
        {
            // Exact, case-sensitive match on the long name; the first matching public instance
            // property wins.
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.GetCustomAttribute<DiscoveryPropertyAttribute>()?.LongName == longName);
        }

        private static string GetFieldName(PropertyInfo property)
        {
            // Falls back to the CLR property name when no JsonProperty name is set.
            return property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? property.Name;
        }

        private static string GetOperator(Relation relation)
        {
            switch (relation)
            {
                case Relation.EqualTo: return "eq";
                case Relation.NotEqualTo: return "ne";
                case Relation.Contains: return "contains";
                case Relation.DoesNotContain: return "notContains";
                case Relation.StartsWith: return "startsWith";
                case Relation.EndsWith: return "endsWith";
                // The date relations After and Before share the gt and lt operators with the
                // numeric ones.
                case Relation.After:
                case Relation.GreaterThan: return "gt";
                case Relation.Before:
                case Relation.LessThan: return "lt";
                case Relation.GreaterThanOrEqualTo: return "gte";
                case Relation.LessThanOrEqualTo: return "lte";
                // Any relation not listed above throws instead of sending an unknown operator.
                default: throw new InvalidActivityException($"The filter relation '{relation}' is not supported.");
            }
        }

        private static object GetFilterValue(Type type, IRuntimeValue value)
        {
            // Nullable properties take their underlying type, so a DateTime? filter still gets the
            // date format.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
                return value.AsString();
            if (type == typeof(bool))
                return value.AsBoolean();
            if (type == typeof(DateTimeOffset) || type == typeof(DateTime))
                return value.AsDateTime().ToUniversalTime().ToString("O", CultureInfo.InvariantCulture);
            if (type == typeof(string))
                return value.AsString();
            // Any other type is converted by the runtime value itself.
            return value.As(type);
        }
    }
}
