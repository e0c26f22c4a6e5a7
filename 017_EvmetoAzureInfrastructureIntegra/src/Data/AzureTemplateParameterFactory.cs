/*
 * Builds AzureTemplateParameter descriptions from an Azure Resource Manager template JObject. For
 * each entry under 'parameters' it copies type, default, allowed values and description, then
 * scans the 'resources' array for resources that reference the parameter by the exact expression
 * [parameters('name')] in their location, name or certain JSON paths. Those matches mark location
 * parameters, offer fixed choices for public IP SKU and allocation method, and attach a
 * DatasourceInfo for locations, resource names, VM sizes and OS disk types. The resources array is
 * fetched through the required template child and deserialized again on each of these scans.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureTemplateParameterFactory : AzureTemplatePartFactory
    {
        public AzureTemplateParameterFactory(JObject template) : base(template)
        {
        }


        /// <summary>
        /// Mapping is lazy: each enumeration of the result rebuilds every parameter and rescans the
        /// resources; a template with no parameters yields an empty list.
        /// </summary>
        public static IEnumerable<AzureTemplateParameter> CreateParameters(JObject template)
        {
            var factory = new AzureTemplateParameterFactory(template);

            return factory.TemplateParameters?
                       .ToObject<Dictionary<string, Parameter>>()
                        .Select(factory.AzureTemplateParameter)
                   ?? new List<AzureTemplateParameter>();
        }

        private AzureTemplateParameter AzureTemplateParameter(KeyValuePair<string, Parameter> p)
        {
            return new AzureTemplateParameter
            {
                Name = p.Key,
                Type = p.Value?.Type,
                DefaultValue = p.Value?.DefaultValue,
                AllowedValues = AllowedValues(p.Key, p.Value),
                Description = p.Value?.Metadata != null && p.Value.Metadata.TryGetValue("description", out var description) ? description : null,
                Datasource = DataSource(p.Key),
                IsLocation = IsLocation(p.Key)
            };
        }
        
        /// <summary>
        /// True as soon as any resource's location is exactly the parameter expression, e.g.
        /// parameter 'loc' with "location": "[parameters('loc')]"; a resource using
        /// "[resourceGroup().location]" does not count.
        /// </summary>
        private bool IsLocation(string paramName)
        {
            foreach (var item in TemplateResources.ToObject<List<JToken>>())
            {
                var res = item.ToObject<Resource>();

                if (IsLocation(paramName, res)) return true;
            }

            return false;
        }

        private JToken TemplateParameters => GetTemplateChild("parameters");

        private JToken TemplateResources => GetRequiredTemplateChild("resources");

        private class Parameter
        {
            public string Type { get; set; }
            /// <summary>
            /// Lets defaults of any JSON kind land in a string property.
            /// </summary>
            [JsonConverter(typeof(RawStringConverter))]
            public string DefaultValue { get; set; }
            public List<string> AllowedValues { get; set; }

            public Dictionary<string, string> Metadata { get; set; }
        }

        private class RawStringConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(string);

            /// <summary>
            /// Scalars become invariant-culture text, so 3 gives '3' and 1.5 gives '1.5' under any
            /// culture, a JSON string stays as is, and objects or arrays become compact JSON such
            /// as {"a":1}.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token is JValue v)
                {
                    return v.Value is IFormattable f
                        ? f.ToString(null, System.Globalization.CultureInfo.InvariantCulture)
                        : v.Value?.ToString();
                }

                return token.ToString(Formatting.None);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Writes the string back as a plain JSON value.
                writer.WriteValue(value);
            }
        }

        /// <summary>
        /// Only the type, name and location of each resource are read; deeper JSON paths are
        /// checked on the raw JToken instead.
        /// </summary>
        private class Resource
        {
            public string Type { get; set; }
            public string Name { get; set; }

            public string Location { get; set; }
        }

        /// <summary>
        /// Its static fields register through Parse when the class is first used, and FieldNames
        /// lists their names as allowed values.
        /// </summary>
        public class IPAllocationMethod : ExpandableStringEnum<IPAllocationMethod>
        {
            public static readonly IPAllocationMethod Static = Parse("Static");
            public static readonly IPAllocationMethod Dynamic = Parse("Dynamic");
        }

        /// <summary>
        /// Listed the same way, giving Basic and Standard.
        /// </summary>
        public class PublicIPAddressSkuName : ExpandableStringEnum<PublicIPAddressSkuName>
        {
            public static readonly PublicIPAddressSkuName Basic = Parse("Basic");
            public static readonly PublicIPAddressSkuName Standard = Parse("Standard");
        }

        /// <summary>
        /// E.g. 'vmSize' gives "[parameters('vmSize')]"; all matching against resources compares
        /// whole strings with this, so expressions that merely contain the reference, such as
        /// concat(...), never match.
        /// </summary>
        private static string FormatParameter(string name)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[parameters('{0}')]", name);
        }

        /// <summary>
        /// Explicit allowedValues in the template win; otherwise only public IP address resources
        /// are searched, checking sku.name before properties.publicIpAllocationMethod, and the
        /// first hit returns. Null, not an empty list, comes back when nothing matches, which
        /// leaves HasAllowedValues false.
        /// </summary>
        private IEnumerable<string> AllowedValues(string paramName, Parameter paramInfo)
        {
            var paramValues =  paramInfo?.AllowedValues;

            if (paramValues != null && paramValues.Any())
            {
                return paramValues;
            }

            foreach (var res in TemplateResources.ToObject<List<JToken>>())
            {
                if (!IsPublicIpAddressResource(res.ToObject<Resource>())) continue;

                if (ParamIsPublicIpSku(paramName, res, out var skus))
                {
                    return skus;
                }

                if (ParamIsPublicIpAllocationMethod(paramName, res, out var allocationMethods))
                {
                    return allocationMethods;
                }
            }

            return null;
        }

        private static bool IsPublicIpAddressResource(Resource res)
        {
            return res.Type.EqualsIgnoreCase("Microsoft.Network/publicIpAddresses");
        }
        
        /// <summary>
        /// Per resource, checks run in this order: location, name, then for virtual machines the VM
        /// size and OS disk type paths; the first resource and check that match decide the data
        /// source, so later resources are not examined.
        /// </summary>
        private AzureTemplateParameter.DatasourceInfo DataSource(string paramName)
        {
            foreach (var item in TemplateResources.ToObject<List<JToken>>())
            {
                var res = item.ToObject<Resource>();

                if (ParamIsLocation(paramName, res, out var ds))
                {
                    return ds;
                }

                if (ParamIsResourceName(paramName, res, out var rnDs))
                {
                    return rnDs;
                }

                if (IsVirtualMachineResource(res))
                {
                    if (ParamIsVmSize(paramName, item, out var vmSizeDs))
                    {
                        return vmSizeDs;
                    }

                    if (ParamIsOsDiskType(paramName, item, out var diskTypeDs))
                    {
                        return diskTypeDs;
                    }
                }
            }

            return null;
        }

        private static bool IsVirtualMachineResource(Resource res)
        {
            return res.Type.EqualsIgnoreCase("Microsoft.Compute/virtualMachines");
        }

        private static bool ParamIsLocation(string paramName, Resource res, out AzureTemplateParameter.DatasourceInfo ds)
        {
            // Same exact-match test that IsLocation applies across all resources.
            ds = IsLocation(paramName, res)
                ? DatasourceInfoFactory.CreateLocationNameDatasource()
                : null;

            return ds != null;
        }

        private static bool IsLocation(string paramName, Resource res)
        {
            return res.Location == FormatParameter(paramName);
        }

        private static bool ParamIsResourceName(string paramName, Resource res, out AzureTemplateParameter.DatasourceInfo ds)
        {
            // The data source is built for this resource's own type string, e.g.
            // Microsoft.Network/virtualNetworks.
            ds = IsResourceName(paramName, res)
                ? DatasourceInfoFactory.CreateResourceNameDatasource(res.Type)
                : null;

            return ds != null;
        }

        private static bool IsResourceName(string paramName, Resource res)
        {
            return res.Name == FormatParameter(paramName);
        }

        private static bool ParamIsPublicIpAllocationMethod(string paramName, JToken resource, out IEnumerable<string> allocationMethods)
        {
            allocationMethods = ParamMatchesJsonValue(paramName, resource, "properties.publicIpAllocationMethod")
                ? FieldNames(typeof(IPAllocationMethod))
                : null;

            return allocationMethods != null;
        }

        private static bool ParamIsPublicIpSku(string paramName, JToken resource, out IEnumerable<string> skus)
        {
            skus = ParamMatchesJsonValue(paramName, resource, "sku.name")
                ? FieldNames(typeof(PublicIPAddressSkuName))
                : null;

            return skus != null;
        }

        private static bool ParamIsVmSize(string paramName, JToken resource, out AzureTemplateParameter.DatasourceInfo ds)
        {
            ds =  ParamMatchesJsonValue(paramName, resource, "properties.hardwareProfile.vmSize")
                ? DatasourceInfoFactory.CreateComputeSkuDatasource("VirtualMachines")
                : null;

            return ds != null;
        }

        private static bool ParamIsOsDiskType(string paramName, JToken resource, out AzureTemplateParameter.DatasourceInfo ds)
        {
            ds = ParamMatchesJsonValue(paramName, resource,
            "properties.storageProfile.osDisk.managedDisk.storageAccountType")
                ? DatasourceInfoFactory.CreateComputeSkuDatasource("Disks")
                : null;

            return ds != null;
        }

        private static bool ParamMatchesJsonValue(string paramName, JToken parentToken, string tokenPath)
        {
            // SelectToken follows the dotted path; a missing path or an object or array there
            // returns false. E.g. {"sku":{"name":"[parameters('ipSku')]"}} matches parameter
            // 'ipSku'.
            if (!(parentToken.SelectToken(tokenPath) is JValue skuValue)) return false;

            return FormatParameter(paramName) == skuValue.Value.ToString();
        }

        private static IEnumerable<string> FieldNames(Type type)
        {
            // Only public static fields declared with the class's own type are named, so field
            // names, not Value text, become the choices; for the two classes above both coincide.
            return type.GetFields(BindingFlags.Static | BindingFlags.Public)
                .Where(f => f.FieldType == type)
                .Select(f => f.Name);
        }
        
        /// <summary>
        /// String-backed enum whose set can grow: Parse returns one shared instance per value,
        /// case-insensitively, and creates and registers a new one for unseen text, so values
        /// outside the declared fields are still accepted.
        /// </summary>
        public abstract class ExpandableStringEnum<T> where T : ExpandableStringEnum<T>, new()
        {
            internal string value;

            /// <summary>
            /// Gets the value of the instance.
            /// </summary>
            public string Value
            {
                get { return value; }
                private set
                {
                    this.value = value;
                    // The registry key is lowercased, and (k, v) => v keeps an already registered
                    // instance, so the first instance for a value stays canonical.
                    values.AddOrUpdate(value.ToLower(), (T)(object)this, (k, v) => v);
                }
            }

            /// <summary>
            /// Being static in a generic class, there is one registry per closed type T, so
            /// IPAllocationMethod and PublicIPAddressSkuName never share entries.
            /// </summary>
            private static ConcurrentDictionary<string, T> values = new ConcurrentDictionary<string, T>();

            /// <summary>
            /// Returns a string that represents the enum instance.
            /// </summary>
            /// <returns>The .NET enum value equivalent.</returns>
            public override string ToString()
            {
                return value;
            }

            /// <summary>
            /// Gets the hash code of the instance;
            /// </summary>
            /// <returns>The hash code.</returns>
            public override int GetHashCode()
            {
                return value.GetHashCode();
            }

            /// <summary>
            /// Determines if two instance objects are for the same enum value.
            /// </summary>
            /// <param name="lhs">First object.</param>
            /// <param name="rhs">Second object.</param>
            /// <returns>True if same enum value, false otherwise.</returns>
            public static bool operator ==(ExpandableStringEnum<T> lhs, T rhs)
            {
                // A null left side equals only a null right side; otherwise Equals(object)
                // decides.
                return lhs?.Equals(rhs) ?? ReferenceEquals(rhs, null);
            }

            /// <summary>
            /// Determines if two instance objects are for different enum values.
            /// </summary>
            /// <param name="lhs">First object.</param>
            /// <param name="rhs">Second object.</param>
            /// <returns>True if different enum values, false otherwise.</returns>
            public static bool operator !=(ExpandableStringEnum<T> lhs, T rhs)
            {
                return !(lhs == rhs);
            }

            /// <summary>
            /// Creates an instance of the enum given its string value.
            /// </summary>
            /// <param name='value'>The string value.</param>
            /// <returns>The instance.</returns>
            public static T Parse(string value)
            {
                if (value == null)
                {
                    return null;
                }

                T instance;

                // E.g. once Static exists, Parse("static") returns that same instance, whose Value
                // stays "Static".
                if (values.TryGetValue(value.ToLower(), out instance))
                {
                    return instance;
                }

                instance = new T();
                // Assigning Value through the private setter is what registers the new instance.
                instance.Value = value;

                return instance;
            }

            /// <summary>
            /// Determines if the given string is equal to this enum value.
            /// </summary>
            /// <param name='value'>The string value.</param>
            /// <returns>True if they are the same, false otherwise.</returns>
            public bool Equals(string value)
            {
                if (value != null)
                {
                    // Ignores case by lowercasing both sides; a null argument matches only an
                    // instance with no value.
                    return value.ToLower().Equals(this.value.ToLower());
                }
                else
                {
                    return this.value == null;
                }
            }

            /// <summary>
            /// Determines if the given object is equal to this enum value.
            /// </summary>
            /// <param name='obj'>The value being compared to.</param>
            /// <returns>True if both are the same type and value, false otherwise.</returns>
            public override bool Equals(object obj)
            {
                var enumVal = this.ToString();
                T enumValObj = ((T)obj);

                if (!(obj is T))
                {
                    return false;
                }
                else if (Object.ReferenceEquals(obj, this))
                {
                    return true;
                }
                else if (enumVal != null)
                {
                    // Text compared ignoring case, matching the case-insensitive registry used by
                    // Parse.
                    return enumVal.Equals(enumValObj.value, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    return enumValObj.value == null;
                }
            }
        }


    }

}
