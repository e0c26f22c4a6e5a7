/*
 * Holds shared constants and enums for the pack's activities. Names groups readable labels:
 * activity titles, labels for alarm, event and model fields, monitor settings, and connection
 * settings for the Spectrum server and an optional proxy. The two enums give fixed numeric values
 * to maintenance-mode and monitor choices. IntegrationPack carries a single folder identifier
 * string. Nothing here holds state or runs logic, and other code reads these values by name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ServiceModel;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.ServiceModel.Web;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain
{
    /// <summary>
    /// Values are plain literals with no mapping layer, so editing one changes the text seen by
    /// every user of that constant. No two constants here share a value.
    /// </summary>
    public static class Names
    {
        public const string SetMaintenanceMode = "Set Maintenance Mode";
        public const string CreateEvent = "Create Event";
        public const string AcknowledgeAlarm = "Acknowledge Alarm";
        public const string UpdateAlarm = "Update Alarm";
        public const string ClearAlarm = "Clear Alarm";
        public const string GetAlarm = "Get Alarm";
        public const string MonitorAlarm = "Monitor Alarm";
        public const string GetModel = "Get Model";

        public const string MaintenanceModeState = "Maintenance Mode State";

        /// <summary>
        /// Labels for alarm, event and model fields, one constant per field.
        /// </summary>
        public const string EventCode = "Event Code";
        public const string EventId = "Event Id";
        public const string AlarmCount = "Alarm Count";
        public const string ModelHandle = "Model Handle";
        public const string AlarmId = "Alarm Id";
        public const string EventIdList = "Event Id List";
        public const string Troubleshooter = "Troubleshooter";
        public const string TroubleshooterModel = "Troubleshooter Model";
        public const string ClearedByName = "Cleared by Name";
        public const string CauseCount = "Cause Count";
        public const string AlarmSource = "Alarm Source";
        public const string ModelHandleOfAlarmedModel = "Model Handle of Alarmed Model";
        public const string PrimaryAlarm = "Primary Alarm";
        public const string Resolved = "Resolved";
        public const string TroubleshooterModelHandle = "Troubleshooter Model Handle";
        public const string UserClearable = "User Clearable";
        public const string ModelId = "Model ID";
        public const string ModelTypeId = "Model Type ID";
        public const string OriginatingEvent = "Originating Event";
        public const string SymptomList = "Symptom List";
        public const string CauseList = "Cause List";
        public const string SymptomCount = "Symptom Count";
        public const string WebContextUrl = "Web Context URL";
        public const string EventSymptomList = "Event Symptom List";
        public const string EventSymptomCount = "Event Symptom Count";

        /// <summary>
        /// Several labels here are short generic words, such as "Name" for ModelName, "Status" for
        /// AlarmStatus and "Date/Time" for CreationDate, so the constant name and its text differ.
        /// </summary>
        public const string IpToDomainMap = "IP to Domain Map";
        public const string IsManaged = "Is Managed";
        public const string Severity = "Severity";
        public const string CreationDate = "Date/Time";
        public const string ModelName = "Name";
        public const string NetworkAddress = "Network Address";
        public const string SecureDomain = "Secure Domain";
        public const string Acknowledged = "Acknowledged";
        public const string AlarmTitle = "Alarm Title";
        public const string ModelTypeName = "Model Type Name";
        public const string TroubleTicketId = "Trouble Ticket Id";
        public const string AlarmStatus = "Status";
        public const string Occurrences = "Occurrences";
        public const string Clearable = "Clearable";
        public const string CauseCode = "Cause Code";

        /// <summary>
        /// Monitor settings: an interval, labels that keep new alarms apart from updated ones, and
        /// the monitor type choice.
        /// </summary>
        public const string MonitorInterval = "Monitor Interval";
        public const string NewAlarms = "New Alarms";
        public const string UpdatedAlarms = "Updated Alarms";
        public const string MonitorType = "Monitor Type";

        /// <summary>
        /// Connection labels. The constant names begin with Spectrum or Proxy but their texts do
        /// not; for example, SpectrumServer is "Server URL".
        /// </summary>
        public const string SpectrumServer = "Server URL";
        public const string SpectrumServerPort = "Server Port";
        public const string SpectrumUser = "User Name";
        public const string SpectrumPassword = "Password";
        public const string ProxyServer = "Proxy Address";
        public const string ProxyUserName = "Proxy User Name";
        public const string ProxyPassword = "Proxy Password";
        public const string ProxyDomain = "Proxy Domain";
        public const string SkipCertificateValidation = "Skip Certificate Validation";
    }

    /// <summary>
    /// Enable is 0, so a default or uninitialized MaintenanceModeState value means Enable, not
    /// Disable.
    /// </summary>
    public enum MaintenanceModeState
    {
        Enable = 0,
        Disable = 1
    }

    /// <summary>
    /// New is 0 and so is the default value. Updated and Cleared follow as 1 and 2, and casting any
    /// other int yields an unnamed value without error.
    /// </summary>
    public enum MonitorType
    {
        New = 0,
        Updated = 1,
        Cleared = 2
    }

    public static class IntegrationPack
    {
        /// <summary>
        /// Fixed identifier string in GUID form, kept as a constant.
        /// </summary>
        public const string FolderName = "a741c3a6-ab83-4065-a410-676a36038ea3";
    }
}
