/*
 * Base type for activity output rows, with AccessPointDetails as one such row shape. Each output
 * property carries up to three attributes: ActivityOutput gives the display name, ActivityFilter
 * gives the comparisons allowed from the Relation sets defined here, and InternalName gives the
 * field name on the data side. Static reflection helpers translate between these names: a display
 * name resolves to a property type or internal name, and an internal name resolves to a writable
 * property that receives a value. Lookups scan public instance properties and take the first
 * match; an unknown display name throws, while an unknown internal name is silently ignored.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Domain;

using Microsoft.SystemCenter.Orchestrator.Integration;

using System;
using System.Collections.Generic;
using System.Reflection;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData
{
    public abstract class ActivityData
    {
        /// <summary>
        /// Derived constructors put this marker into their string properties, so a field that is
        /// never filled reads as this text rather than null.
        /// </summary>
        public const string Null = "$null";
        /// <summary>
        /// Filter relation sets are combined flags, chosen per property by the kind of value it
        /// holds and passed as ActivityFilter.Relations.
        /// </summary>
        public const Relation StringFilterRelations = Relation.EqualTo |
                                                      Relation.NotEqualTo |
                                                      Relation.Contains |
                                                      Relation.DoesNotContain |
                                                      Relation.StartsWith |
                                                      Relation.EndsWith;
        public const Relation NumericFilterRelations = Relation.EqualTo |
                                                       Relation.NotEqualTo |
                                                       Relation.LessThan |
                                                       Relation.GreaterThan |
                                                       Relation.LessThanOrEqualTo |
                                                       Relation.GreaterThanOrEqualTo;
        /// <summary>
        /// Dates offer only ordering comparisons and no equality; booleans and enums below offer
        /// only equal and not equal.
        /// </summary>
        public const Relation DateTimeFilterRelations = Relation.LessThan |
                                                        Relation.GreaterThan |
                                                        Relation.LessThanOrEqualTo |
                                                        Relation.GreaterThanOrEqualTo;
        public const Relation BooleanFilterRelations  = Relation.EqualTo |
                                                        Relation.NotEqualTo;
        public const Relation EnumFilterRelations     = Relation.EqualTo |
                                                        Relation.NotEqualTo;

        /// <summary>
        /// Matching is an exact, case-sensitive comparison with the ActivityOutput name; for
        /// example, GetPropertyType&lt;AccessPointDetails&gt;("Model") returns typeof(string), and
        /// an unknown name throws.
        /// </summary>
        public static Type GetPropertyType<T>(string displayName)
        {
            var property = GetPropertyByDisplayName(typeof(T), displayName);
            if (property == null)
            {
                var errorMessage = ExceptionFactory.InvalidDisplayName(displayName, typeof(T).Name);
                throw errorMessage;
            }
            return property.PropertyType;
        }

        /// <summary>
        /// The matched property must also carry InternalName, or the attribute lookup yields null
        /// and reading Name throws; GetInternalName&lt;AccessPointDetails&gt;("Access Point Type")
        /// returns "apType".
        /// </summary>
        public static string GetInternalName<T>(string displayName)
        {
            var property = GetPropertyByDisplayName(typeof(T), displayName);
            if (property == null)
            {
                var errorMessage = ExceptionFactory.InvalidDisplayName(displayName, typeof(T).Name);
                throw errorMessage;
            }
            return property.GetCustomAttribute<InternalNameAttribute>().Name;
        }

        /// <summary>
        /// A name with no matching property is skipped without error. For AccessPointDetails,
        /// "ipAddress" matches the getter-only IpAddressValue, so the value is dropped by the
        /// CanWrite check below.
        /// </summary>
        public static void SetPropertyValue(object obj, string internalName, object value)
        {
            var property = GetPropertyByInternalName(obj, internalName);
            if(property == null)
            {
                return;
            }

            SetPropertyValue(obj, property, value);
        }

        /// <summary>
        /// The value must be assignable to the property's type, or reflection's SetValue throws.
        /// </summary>
        private static void SetPropertyValue(object obj, PropertyInfo property, object value)
        {
            if (property == null || !property.CanWrite)
            {
                return;
            }
            property.SetValue(obj, value, null);
        }

        private static PropertyInfo GetPropertyByInternalName(object obj, string internalName)
        {
            return GetPropertyByInternalName(obj.GetType(), internalName);
        }

        /// <summary>
        /// Linear scan on every call with no caching; properties without InternalName are never
        /// matched.
        /// </summary>
        private static PropertyInfo GetPropertyByInternalName(Type type, string internalName)
        {
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in properties)
            {
                var attribute = property.GetCustomAttribute<InternalNameAttribute>();
                {
                    if(attribute == null || attribute.Name != internalName)
                    {
                        continue;
                    }
                    return property;
                }
            }
            return null;
        }

        /// <summary>
        /// Properties without ActivityOutput, such as the nested IpAddress and MacAddress objects,
        /// cannot be found by display name.
        /// </summary>
        private static PropertyInfo GetPropertyByDisplayName(Type type, string displayName)
        {
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in properties)
            {
                var attribute = property.GetCustomAttribute<ActivityOutputAttribute>();
                {
                    if (attribute == null || attribute.Name != displayName)
                    {
                        continue;
                    }
                    return property;
                }
            }
            return null;
        }
    }

	[ActivityDataAttribute]
	public class AccessPointDetails : ActivityData
	{
		/// <summary>
		/// Only plain string properties get the marker; IpAddress and MacAddress stay null until
		/// set.
		/// </summary>
		public AccessPointDetails()
		{
			Id = Null; 
			ApType = Null; 
			MapLocation = Null; 
			Model = Null; 
			Name = Null; 
			ReachabilityStatus = Null; 
			SerialNumber = Null; 
			SoftwareVersion = Null; 
		}
		
		/// <summary>
		/// Every entry matches an ActivityOutput name on this class, including IP Address and MAC
		/// Address, which have no filter.
		/// </summary>
		public static IList<string> SortFields = new List<string> { "Access Point Name", "Access Point Type", "ID", "IP Address", "MAC Address", "Map Location", "Model", "Reachability Status", "Serial Number", "Software Version" };


		/// <summary>
		/// The ID is held as a string but is offered the numeric comparisons.
		/// </summary>
		[ActivityOutput("ID")]
		[ActivityFilter("ID", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.NumericFilterRelations)]
		[InternalName("id")]
		public string Id { get; set; }
		[ActivityOutput("Access Point Type")]
		[ActivityFilter("Access Point Type", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("apType")]
		public string ApType { get; set; }
		/// <summary>
		/// Flattens the nested address into one output string; a missing nested object gives an
		/// empty string, while an AddressValue whose Address was never set gives the "$null"
		/// marker.
		/// </summary>
		[ActivityOutput("IP Address")]
		[InternalName("ipAddress")]
		public string IpAddressValue {
			get {
				return (IpAddress == null) ? string.Empty : IpAddress.Address;
			}
		}
		public AddressValue IpAddress { get; set; }	
		/// <summary>
		/// Same flattening as the IP address; a null MacAddress gives an empty string.
		/// </summary>
		[ActivityOutput("MAC Address")]
		[InternalName("macAddress")]
		public string MacAddressValue {
			get {
				return (MacAddress == null) ? string.Empty : MacAddress.Octets;
			}
		}
		public OctetsValue MacAddress { get; set; }	
		[ActivityOutput("Access Point Name")]
		[ActivityFilter("Access Point Name", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("name")]
		public string Name { get; set; }
		[ActivityOutput("Map Location")]
		[ActivityFilter("Map Location", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("mapLocation")]
		public string MapLocation { get; set; }
		[ActivityOutput("Model")]
		[ActivityFilter("Model", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("model")]
		public string Model { get; set; }
		/// <summary>
		/// Options lists the fixed values the enum filter offers.
		/// </summary>
		[ActivityOutput("Reachability Status")]
		[ActivityFilter("Reachability Status", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.EnumFilterRelations, Options = "AGENT_UNLOADED,AGENT_UNREACHABLE,PING_REACHABLE,PING_UNREACHABLE,REACHABLE,UNKNOWN,UNREACHABLE")]
		[InternalName("reachabilityStatus")]
		public string ReachabilityStatus { get; set; }
		[ActivityOutput("Serial Number")]
		[ActivityFilter("Serial Number", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("serialNumber")]
		public string SerialNumber { get; set; }
		[ActivityOutput("Software Version")]
		[ActivityFilter("Software Version", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("softwareVersion")]
		public string SoftwareVersion { get; set; }

        /// <summary>
        /// Nested holder for the address object; the constructor starts Address at the "$null"
        /// marker.
        /// </summary>
        public class AddressValue
        {
            public AddressValue()
            {
                Address = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.Null;
            }

            public string Address { get; set; }
        }
        /// <summary>
        /// Nested holder for the MAC octets string, which also starts at the "$null" marker.
        /// </summary>
        public class OctetsValue
        {
            public OctetsValue()
            {
                Octets = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.Null;
            }

            public string Octets { get; set; }
        }
	}
}
