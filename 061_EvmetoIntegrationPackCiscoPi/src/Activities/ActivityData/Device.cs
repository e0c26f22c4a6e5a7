/*
 * Holds one device record, as ICiscoPiService.GetDevices returns it, and publishes its fields to
 * Orchestrator as outputs and filters. Each property pairs an ActivityOutput display name with an
 * InternalName key; the same lowercase keys also appear in Strings.Internal. String properties
 * start at the base class's Null value, and each timestamp is stored once but published twice, in
 * local and UTC form. ManufacturerPartNrsJsonConverter turns the manufacturerPartNrs JSON value
 * into text so it can be published as one string.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData
{
    [ActivityData]
    public class Device : ActivityData
    {
        /// <summary>
        /// Every string output starts at Null rather than a C# null, so a field the deserializer
        /// never sets still publishes a defined value. CollectionTime and CreationTime are value
        /// types and start at DateTime.MinValue.
        /// </summary>
        public Device()
        {
            Id = Null;
            DeviceId = Null;
            AdminStatus = Null;
            CollectionStatus = Null;
            CollectionDetail = Null;
            DeviceName = Null;
            DeviceType = Null;
            IpAddress = Null;
            Location = Null;
            ManagementStatus = Null;
            ManufacturerPartNrs = Null;
            ProductFamily = Null;
            Reachability = Null;
            SoftwareType = Null;
            SoftwareVersion = Null;
        }

        /// <summary>
        /// Id and DeviceId are held as strings but filtered with numeric relations.
        /// </summary>
        [ActivityOutput("ID")]
        [ActivityFilter("ID", Relations = NumericFilterRelations)]
        [InternalName("id")]
        public string Id { get; set; }

        [ActivityOutput("Device ID")]
        [ActivityFilter("Device ID", Relations = NumericFilterRelations)]
        [InternalName("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Filters with EnumFilterRelations take their choices from a comma-joined constant, so a new
        /// allowed value has to go into that List string as well.
        /// </summary>
        [ActivityOutput("Admin Status")]
        [ActivityFilter("Admin Status",
            Options = Strings.Display.AdminStatusOptions.List,
            Relations = EnumFilterRelations)]
        [InternalName("adminStatus")]
        public string AdminStatus { get; set; }

        [ActivityOutput("Collection Detail")]
        [ActivityFilter("Collection Detail", Relations = StringFilterRelations)]
        [InternalName("collectionDetail")]
        public string CollectionDetail { get; set; }

        [ActivityOutput("Collection Status")]
        [ActivityFilter("Collection Status",
            Options = Strings.Display.CollectionStatusOptions.List,
            Relations = EnumFilterRelations)]
        [InternalName("collectionStatus")]

        public string CollectionStatus { get; set; }

        /// <summary>
        /// Both this output and the UTC one carry the key collectionTime, so one stored value feeds
        /// two outputs. ToLocalTime converts a Utc or Unspecified value using the runbook server's
        /// zone: 12:00 UTC on a server at UTC+2 becomes 14:00. A value already marked Local is
        /// returned unchanged.
        /// </summary>
        [ActivityOutput("Collection Time")]
        [InternalName("collectionTime")]
        public DateTime CollectionTimeLocal
        {
            get { return CollectionTime.ToLocalTime(); }
        }

        /// <summary>
        /// Returns the stored value untouched, so it is UTC only if the deserialized value was.
        /// </summary>
        [ActivityOutput("Collection Time (UTC)")]
        [InternalName("collectionTime")]
        public DateTime CollectionTimeUtc
        {
            get { return CollectionTime; }
        }

        /// <summary>
        /// Has no ActivityOutput attribute, so it is never published itself and is only reached
        /// through the two wrappers above.
        /// </summary>
        public DateTime CollectionTime { get; set; }

        /// <summary>
        /// Works like the Collection Time pair: one stored CreationTime published in local and UTC
        /// form.
        /// </summary>
        [ActivityOutput("Creation Time")]
        [InternalName("creationTime")]
        public DateTime CreationTimeLocal
        {
            get { return CreationTime.ToLocalTime(); }
        }

        [ActivityOutput("Creation Time (UTC)")]
        [InternalName("creationTime")]
        public DateTime CreationTimeUtc
        {
            get { return CreationTime; }
        }

        public DateTime CreationTime { get; set; }

        [ActivityOutput("Device Name")]
        [ActivityFilter("Device Name", Relations = StringFilterRelations)]
        [InternalName("deviceName")]
        public string DeviceName { get; set; }

        [ActivityOutput("Device Type")]
        [ActivityFilter("Device Type", Relations = StringFilterRelations)]
        [InternalName("deviceType")]
        public string DeviceType { get; set; }

        [ActivityOutput("IP Address")]
        [ActivityFilter("IP Address", Relations = StringFilterRelations)]
        [InternalName("ipAddress")]
        public string IpAddress { get; set; }

        [ActivityOutput("Location")]
        [ActivityFilter("Location", Relations = StringFilterRelations)]
        [InternalName("location")]
        public string Location { get; set; }

        [ActivityOutput("Management Status")]
        [ActivityFilter("Management Status",
            Options = Strings.Display.ManagementStatusOptions.List,
            Relations = EnumFilterRelations)]
        [InternalName("managementStatus")]
        public string ManagementStatus { get; set; }

        /// <summary>
        /// Has no ActivityFilter and is not in SortFields. The converter stores whatever JSON shape
        /// the field has as text.
        /// </summary>
        [ActivityOutput("Manufacturer Part Numbers")]
        [InternalName("manufacturerPartNrs")]
        [JsonConverter(typeof(ManufacturerPartNrsJsonConverter))]
        public string ManufacturerPartNrs { get; set; }

        [ActivityOutput("Product Family")]
        [ActivityFilter("Product Family", Relations = StringFilterRelations)]
        [InternalName("productFamily")]
        public string ProductFamily { get; set; }

        [ActivityOutput("Reachability")]
        [ActivityFilter("Reachability",
            Options = Strings.Display.ReachabilityOptions.List,
            Relations = EnumFilterRelations)]
        [InternalName("reachability")]
        public string Reachability { get; set; }

        [ActivityOutput("Software Type")]
        [ActivityFilter("Software Type", Relations = StringFilterRelations)]
        [InternalName("softwareType")]
        public string SoftwareType { get; set; }

        [ActivityOutput("Software Version")]
        [ActivityFilter("Software Version", Relations = StringFilterRelations)]
        [InternalName("softwareVersion")]
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Display names of the 14 sortable outputs, in alphabetical order. They come from
        /// Strings.Display constants, while the attributes above spell the same text out, so the
        /// two agree only while the strings stay identical.
        /// </summary>
        public static IList<string> SortFields = new List<string>
        {
            Strings.Display.CollectionDetail,
            Strings.Display.CollectionTime,
            Strings.Display.CreationTime,
            Strings.Display.DeviceId,
            Strings.Display.DeviceName,
            Strings.Display.DeviceType,
            Strings.Display.Id,
            Strings.Display.IpAddress,
            Strings.Display.Location,
            Strings.Display.ManagementStatus,
            Strings.Display.ProductFamily,
            Strings.Display.Reachability,
            Strings.Display.SoftwareType,
            Strings.Display.SoftwareVersion
        };
    }

    /// <summary>
    /// Read-only Newtonsoft converter that keeps a JSON value as its text instead of mapping it
    /// onto a type.
    /// </summary>
    public class ManufacturerPartNrsJsonConverter : JsonConverter
    {
        /// <summary>
        /// Returns true for any type. Here it is attached to a single property through
        /// JsonConverterAttribute, and Newtonsoft does not ask CanConvert in that case.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// False tells Newtonsoft to write the property with its default serializer, so WriteJson
        /// is not called.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// Loads the whole token under the reader and returns JToken.ToString(). A plain string
        /// token gives its bare text, while an array or object such as ["A","B"] gives its indented
        /// JSON text. Either way the reader is left past the value, as Newtonsoft requires.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return JToken.Load(reader).ToString();
        }

        /// <summary>
        /// Only reached if something calls it directly, since CanWrite is false.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
