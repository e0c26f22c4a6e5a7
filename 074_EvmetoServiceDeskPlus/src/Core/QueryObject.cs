/*
 * Turns a collected list of search criteria into ServiceDesk Plus search condition objects, each
 * an ExpandoObject with `field`, `condition` and, when a value is given, `values`. Query resolves
 * each criterion's field name, which is either plain or of the form "field.attribute", against the
 * resource info from the data map. It then dispatches on the field type: reference fields resolve
 * to a primary key or display value, date-time fields become Unix millisecond timestamps,
 * composite fields are flattened into a dotted name and dispatched again, and all other fields
 * have their value converted to the field's type. Conditions after the first are joined with
 * "and". Resolving a reference by name may fetch the referenced object through a mapper from the
 * factory, so Query can trigger a request to the desk.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Collections;
using System.Collections.ObjectModel;
using System.Management.Automation;
using EnsureThat;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Core
{
    /// <summary>
    /// Data structure for querying ServiceDesk Plus based on single or multiple criteria.
    /// </summary>
    internal sealed class QueryObject
    {
        private readonly IResourceMapperFactory _mapperFactory;
        private readonly IResourceDataMap _dataMap;
        private readonly ResourceType _resourceType;
        /// <summary>
        /// Criteria are kept in insertion order, which is also the order of the conditions Query
        /// returns.
        /// </summary>
        private readonly IList<SearchCriteria> _searchCriteria = new List<SearchCriteria>();

        public QueryObject(ResourceType resourceType, IResourceDataMap dataMap, IResourceMapperFactory mapperFactory)
        {
            _mapperFactory = Ensure.Any.IsNotNull(mapperFactory, nameof(mapperFactory));
            _dataMap = Ensure.Any.IsNotNull(dataMap, nameof(dataMap));
            _resourceType = Ensure.Any.IsNotNull(resourceType, nameof(resourceType));
        }

        /// <summary>
        /// True until a criterion has been added through either AddCriteria overload.
        /// </summary>
        public bool IsEmpty
        {
            get { return !_searchCriteria.Any(); }
        }

        /// <summary>
        /// Adds field criterion. 
        /// </summary>
        /// <param name="item">Criterion</param>
        public void AddCriteria(SearchCriteria item)
        {
            Ensure.Any.IsNotNull(item, nameof(item));
            _searchCriteria.Add(item);
        }

        /// <summary>
        /// Adds collection of field criteria. 
        /// </summary>
        /// <param name="items">Collection of criteria</param>
        public void AddCriteria(IEnumerable<SearchCriteria> items)
        {
            Ensure.Any.IsNotNull(items, nameof(items));
            // Only the sequence itself is checked for null; its elements are added as given.
            _searchCriteria.AddRange(items);
        }

        public IEnumerable<dynamic> Query()
        {
            // The method group binds to the private Query(SearchCriteria) overload. ToList
            // materialises the conditions so that the loop below mutates the same objects that are
            // returned, and any mapping exception surfaces here rather than during later
            // enumeration.
            var items = _searchCriteria.Select(Query).ToList();

            // The first condition gets no logical_operator. With three criteria, only the second
            // and third get "and"; with zero or one criterion the loop does nothing.
            foreach (dynamic item in items.Skip(1))
            {
                item.logical_operator = "and";
            }

            return items;
        }

        private ResourceFieldInfo GetDisplayValueField(ResourceType resourceType)
        {
            return _dataMap.GetDisplayValueField(resourceType);
        }

        /// <summary>
        /// For example, a value that converts to 1 minute 30 seconds yields 90000.
        /// </summary>
        private static double GetDurationInMilliseconds(object value)
        {
            return value.ConvertToTimeSpan().TotalMilliseconds;
        }

        private (ResourceFieldInfo Field, ResourceFieldInfo Attribute) GetFieldAndAttribute(string name)
        {
            var resourceInfo = GetResourceInfo();

            // "closure_info.closure_code" splits into two parts (field, attribute). A name with
            // two or more dots gives three or more parts and falls to the default branch, which
            // throws.
            var parts = name.Split(".".ToCharArray());

            switch (parts.Length)
            {
                case 1:
                {
                    var field = resourceInfo.GetField(parts[0]);
                    return (field, null);
                }
                case 2:
                {
                    var field = resourceInfo.GetField(parts[0]);
                    var attribute = field.Attributes[parts[1]];

                    return (field, attribute);
                }
                default:
                    throw new ServiceDeskPlusException($"Unable to get field for search critieria '{name}'");
            }
        }

        /// <summary>
        /// Converts the raw criterion value to the CLR type matching the field type. Types not
        /// listed, such as Reference, pass the value through unchanged.
        /// </summary>
        private static dynamic Map(ResourceFieldInfo fieldInfo, object value)
        {
            switch (fieldInfo.FieldType)
            {
                case ResourceFieldType.Boolean:
                    return value.ConvertToBool();
                case ResourceFieldType.String:
                case ResourceFieldType.Html:
                    return value.ConvertToString();
                case ResourceFieldType.Integer:
                    return value.ConvertToInt();
                case ResourceFieldType.Long:
                    return value.ConvertToLong();
                case ResourceFieldType.Double:
                    return value.ConvertToDouble();
                case ResourceFieldType.TimeDiff:
                    return GetDurationInMilliseconds(value);
                default:
                    return value;
            }
        }

        private static string Map(FilterOperator source)
        {
            switch (source)
            {
                // Each operator maps to the text condition understood by the desk.
                // Operators not listed here throw.
                case FilterOperator.EqualTo:
                    return "is";
                case FilterOperator.NotEqualTo:
                    return "is not";
                case FilterOperator.LessThan:
                    return "lesser than";
                case FilterOperator.GreaterThan:
                    return "greater than";
                case FilterOperator.LessThanOrEqualTo:
                    return "lesser or equal";
                case FilterOperator.GreaterThanOrEqualTo:
                    return "greater or equal";
                case FilterOperator.StartsWith:
                    return "starts with";
                case FilterOperator.EndsWith:
                    return "ends with";
                case FilterOperator.Contains:
                    return "contains";
                case FilterOperator.DoesNotContain:
                    return "does not contain";
                default:
                    throw new ArgumentException($"The value '{source}' is not a valid seach criteria operator.");
            }
        }

        private dynamic Query(SearchCriteria criteria)
        {
            // For a plain field name, attribute is null.
            var (field, attribute) = GetFieldAndAttribute(criteria.FieldName);

            return Query(criteria, field, attribute);
        }

        private dynamic Query(SearchCriteria criteria, ResourceFieldInfo fieldInfo, ResourceFieldInfo attributeInfo = null)
        {
            // Composite field types need an attribute, so a bare name such as "closure_info" fails
            // the Ensure check below instead of producing a condition.
            switch (fieldInfo.FieldType)
            {
                case ResourceFieldType.Reference:
                    return QueryReferredField(fieldInfo, criteria);
                case ResourceFieldType.DateTime:
                    return QueryDateTimeField(fieldInfo, criteria);
                case ResourceFieldType.ClosureInfo:
                case ResourceFieldType.OnHoldScheduler:
                case ResourceFieldType.ServiceApprovers:
                    {
                        Ensure.Any.IsNotNull(attributeInfo, nameof(attributeInfo));

                        return QueryFieldAttribute(criteria, fieldInfo, attributeInfo);
                    }
                default:
                    return QueryField(criteria, fieldInfo);
            }
        }

        private static dynamic QueryDateTimeField(ResourceFieldInfo fieldInfo, SearchCriteria criteria)
        {
            dynamic expando = new ExpandoObject();
            expando.field = fieldInfo.Name + ".value";
            expando.condition = Map(criteria.Operator);

            // A null value produces a condition with no `values` member at all, not an empty
            // array.
            if (criteria.Value == null) return expando;

            // The value is converted to a DateTime and then expressed as milliseconds since the
            // Unix epoch, wrapped in a one-element array.
            var unixTimestamp = criteria.Value.ConvertToDateTime().ToUnixTimeInMilliseconds();
            expando.values = new [] {unixTimestamp};

            return expando;
        }

        private static dynamic QueryField(SearchCriteria criteria, ResourceFieldInfo fieldInfo)
        {
            dynamic expando = new ExpandoObject();
            expando.field = fieldInfo.Name;
            expando.condition = Map(criteria.Operator);

            if (criteria.Value == null) return expando;

            // The value is converted through Map(fieldInfo, value) according to the field type.
            expando.values = new [] {Map(fieldInfo, criteria.Value)};

            return expando;
        }

        private dynamic QueryFieldAttribute(SearchCriteria criteria, ResourceFieldInfo fieldInfo, ResourceFieldInfo attributeInfo)
        {
            // Builds a synthetic field named "field.attribute" that has the attribute's type.
            // ReferenceInfo is copied so that a reference-typed attribute resolves against the
            // attribute's referenced resource. The recursive call passes no attribute, so an
            // attribute that is itself of a composite type fails the Ensure check.
            var queryFieldInfo = new ResourceFieldInfo($"{fieldInfo.Name}.{attributeInfo.Name}", attributeInfo.FieldType)
            {
                ReferenceInfo = attributeInfo.ReferenceInfo
            };

            return Query(criteria, queryFieldInfo);
        }
        private dynamic QueryReferredField(ResourceFieldInfo fieldInfo, SearchCriteria criteria)
        {
            // Case order matters. A plain string and a PSObject wrapping a string are both handled
            // as a single id or name. Dictionaries, hashtables and other PSObjects are converted
            // to a dictionary of properties. The string cases bind to the object overload, since
            // no string overload exists.
            switch (criteria.Value)
            {
                case string email:
                    return QueryReferredField(fieldInfo, criteria.Operator, email);
                case IDictionary<string, dynamic> values:
                    return QueryReferredField(fieldInfo, criteria.Operator, values);
                case Hashtable values:
                    return QueryReferredField(fieldInfo, criteria.Operator, values.ToDictionary());
                case PSObject o when o.BaseObject?.GetType() == typeof(string):
                    return QueryReferredField(fieldInfo, criteria.Operator, (string)o.BaseObject);
                case PSObject o:
                    return QueryReferredField(fieldInfo, criteria.Operator, o.ToDictionary());
            }

            // Null matches none of the type patterns above, so it is handled here. Any other
            // non-null type reaches the throw.
            if (criteria.Value == null)
            {
                return QueryReferredField(fieldInfo, criteria.Operator);
            }
            
            throw new ServiceDeskPlusException($"Cannot convert {criteria.Value} to SeviceDesk Plus reference.");
        }

        /// <summary>
        /// With no value there is nothing to resolve, so the condition targets the reference field
        /// itself and has no `values`.
        /// </summary>
        private static dynamic QueryReferredField(ResourceFieldInfo fieldInfo, FilterOperator @operator)
        {
            dynamic expando = new ExpandoObject();
            expando.condition = Map(@operator);
            expando.field = fieldInfo.Name;

            return expando;
        }

        private dynamic QueryReferredField(ResourceFieldInfo fieldInfo, FilterOperator @operator, IDictionary<string, object> values)
        {
            dynamic expando = new ExpandoObject();
            expando.condition = Map(@operator);

            // Dictionary keys are matched against field display names, while the emitted field
            // path uses the internal field name. When both the key and the display value are
            // present, the primary key wins.
            var primaryKeyField = GetPrimaryKeyField(fieldInfo.ReferenceInfo.ResourceType);

            if (values.TryGetValue(primaryKeyField.DisplayName, out string id))
            {
                expando.field = fieldInfo.Name + "." + primaryKeyField.Name;
                expando.values = new []{id};

                return expando;
            }
            
            var displayValueField = GetDisplayValueField(fieldInfo.ReferenceInfo.ResourceType);

            if (values.TryGetValue(displayValueField.DisplayName, out string name))
            {
                expando.field = fieldInfo.Name + "." + displayValueField.Name;
                expando.values = new []{name};
                return expando;
            }

            // Reached when the dictionary holds neither the primary key's display name nor the
            // display value field's display name.
            throw ExceptionFactory.InvalidResourceReference(fieldInfo.ReferenceInfo.ResourceType);
        }

        private dynamic QueryReferredField(ResourceFieldInfo fieldInfo, FilterOperator @operator, object value)
        {
            dynamic expando = new ExpandoObject();
            expando.condition = Map(@operator);

            var referenceInfo = fieldInfo.ReferenceInfo;

            string displayValue = value.ConvertToString();

            // A value consisting only of digits is taken as a primary key. For example, "42"
            // yields field "<reference>.<primary key name>" with values ["42"]. As a result, a
            // display name made up only of digits can never be matched by name.
            if (displayValue.IsIntegerNumber())
            {
                var primaryKeyField = GetPrimaryKeyField(referenceInfo.ResourceType);

                expando.field = fieldInfo.Name + "." + primaryKeyField.Name;
                expando.values = new []{displayValue};
                return expando;
            }

            // Some referenced resources can only be filtered by key. In that case the name is
            // looked up on the desk, which throws if nothing matches, and the found object's
            // primary key is used instead of the name.
            if (referenceInfo.MustUsePrimaryKey)
            {
                object referencedObject = GetObjectByName(referenceInfo.ResourceType, displayValue);

                var primaryKeyField = GetPrimaryKeyField(referenceInfo.ResourceType);
                string primaryKeyValue = _dataMap.GetPrimaryKey(referenceInfo.ResourceType, referencedObject);

                expando.field = fieldInfo.Name + "." + primaryKeyField.Name;
                expando.values = new []{primaryKeyValue};
            }
            else
            {
                var displayValueField = GetDisplayValueField(referenceInfo.ResourceType);

                expando.field = fieldInfo.Name + "." + displayValueField.Name;
                expando.values = new []{displayValue};
            }

            return expando;
        }

        public dynamic GetObjectByName(ResourceType resourceType, string name)
        {
            Ensure.Any.IsNotNull(resourceType, nameof(resourceType));
            Ensure.String.IsNotNullOrEmpty(name, nameof(name));

            // The lookup always filters on the "Name" field with equality and keeps only the first
            // result.
            var search = new SearchInfo(SearchCriteria.EqualTo("Name", name));

            var result = CreateResourceMapper(resourceType).Get(search);
            // An empty result raises a resource-not-found exception naming the resource type and
            // the name searched for, rather than returning null.
            return result.FirstOrDefault() ?? throw ExceptionFactory.ResourceNotFoundException(resourceType, name);
        }

        public ResourceInfo GetResourceInfo(ResourceType resourceType = null)
        {
            // When no resource type is passed, the resource type given to the constructor is used.
            return _dataMap.GetResourceInfo(resourceType ?? _resourceType);
        }

        private IServiceDeskMapper CreateResourceMapper(ResourceType resourceType)
        {
            return _mapperFactory.CreateMapper(resourceType);
        }

        private ResourceFieldInfo GetPrimaryKeyField(ResourceType resourceType)
        {
            return _dataMap.GetPrimaryKeyField(resourceType);
        }
    }
}
