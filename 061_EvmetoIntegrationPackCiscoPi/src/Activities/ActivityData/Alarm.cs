/*
 * Output row for one alarm, built on ActivityData with the same three-attribute pattern. Nested
 * values (category, condition and address) are stored in raw properties and exposed through
 * getter-only string projections that fall back to the "$null" marker. Each timestamp is stored
 * once and published twice, as local time and as the stored value under a "(UTC)" name, with both
 * outputs sharing one internal name. IpAddress is a minimal holder for the nested address.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Domain;

using Microsoft.SystemCenter.Orchestrator.Integration;

using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData
{
	[ActivityDataAttribute]
	public class Alarm : ActivityData
	{
		public Alarm()
		{
			AlarmId = Null; 
			AcknowledgementStatus = Null; 
			DeviceName = Null; 
			Message = Null; 
			// The address object is created empty, so its Address is null and the projection still
			// yields the "$null" marker; Category and Condition stay null and also project to the
			// marker.
			Nttyaddrss7_Address = new IpAddress(); 
			Owner = Null; 
			Severity = Null; 
			Source = Null; 
			WirelessSpecificAlarmId = Null; 
		}
		
		public static IList<string> SortFields = new List<string> { "Acknowledged", "Alarm Found At", "Alarm ID", "Category", "Condition", "Device Name", "Last Updated At", "Message", "NTTY Address", "Severity", "Source", "Wireless Specific Alarm ID" };

		[ActivityOutput("Alarm ID")]
		[ActivityFilter("Alarm ID", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.NumericFilterRelations)]
		[InternalName("alarmId")]
		public string AlarmId { get; set; }
		[ActivityOutput("Acknowledged")]
		[ActivityFilter("Acknowledged", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.BooleanFilterRelations, Options = "True,False")]
		[InternalName("acknowledgementStatus")]
		public string AcknowledgementStatus { get; set; }
		[ActivityOutput("Alarm Found At")]
		[InternalName("alarmFoundAt")]
		public DateTime AlarmFoundAtLocal {
			get {
				return AlarmFoundAt.ToLocalTime();
			}
		}
		/// <summary>
		/// Shares the internal name with the local-time property; both are getter-only, so setting
		/// by internal name cannot fill them, and AlarmFoundAt must be assigned directly.
		/// </summary>
		[ActivityOutput("Alarm Found At (UTC)")]
		[InternalName("alarmFoundAt")]
		public DateTime AlarmFoundAtUtc {
			get {
				return AlarmFoundAt;
			}
		}
		public DateTime AlarmFoundAt { get; set; }	
		[ActivityOutput("Category")]
		[InternalName("category")]
		public string CategoryValue {
			get {
				// A null Category gives the "$null" marker, whereas AccessPointDetails falls back
				// to an empty string for its nested values.
				return (Category == null) ? Null : Category.Value;
			}
		}
		public OrdinalValuePair Category { get; set; }	
		[ActivityOutput("Condition")]
		[InternalName("condition")]
		public string ConditionValue {
			get {
				return (Condition == null) ? Null : Condition.Value;
			}
		}
		public OrdinalValuePair Condition { get; set; }	
		[ActivityOutput("Device Name")]
		[ActivityFilter("Device Name", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("deviceName")]
		public string DeviceName { get; set; }
		[ActivityOutput("Last Updated At")]
		[InternalName("lastUpdatedAt")]
		public DateTime LastUpdatedAtLocal {
			get {
				return LastUpdatedAt.ToLocalTime();
			}
		}
		[ActivityOutput("Last Updated At (UTC)")]
		[InternalName("lastUpdatedAt")]
		public DateTime LastUpdatedAtUtc {
			get {
				return LastUpdatedAt;
			}
		}
		public DateTime LastUpdatedAt { get; set; }	
		[ActivityOutput("Message")]
		[ActivityFilter("Message", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("message")]
		public string Message { get; set; }
		[ActivityOutput("NTTY Address")]
		[ActivityFilter("NTTY Address", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("nttyaddrss7_address")]
		public string Nttyaddrss7_AddressValue {
			get {
				// A null object and a null Address both fall through to the marker.
				return Nttyaddrss7_Address?.Address ?? Null;
			}
		}
		public IpAddress Nttyaddrss7_Address { get; set; }	
		[ActivityOutput("Owner")]
		[ActivityFilter("Owner", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("owner")]
		public string Owner { get; set; }
		[ActivityOutput("Severity")]
		[ActivityFilter("Severity", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.EnumFilterRelations, Options = "CLEARED,CRITICAL,INFORMATION,MAJOR,MINOR,WARNING")]
		[InternalName("severity")]
		public string Severity { get; set; }
		[ActivityOutput("Source")]
		[ActivityFilter("Source", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("source")]
		public string Source { get; set; }
		[ActivityOutput("Wireless Specific Alarm ID")]
		[ActivityFilter("Wireless Specific Alarm ID", Relations = Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData.ActivityData.StringFilterRelations)]
		[InternalName("wirelessSpecificAlarmId")]
		public string WirelessSpecificAlarmId { get; set; }
	}
	
	public class IpAddress
    {
       public string Address { get; set; }
	}
}
