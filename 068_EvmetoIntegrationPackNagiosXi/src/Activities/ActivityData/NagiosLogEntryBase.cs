/*
 * Holds the raw fields shared by log entries and alerts. It parses the semicolon-separated
 * EntryData into host name, service description, state type and trailing text. Each parser catches
 * any exception and returns an "Error retrieving ..." string instead, so a malformed or null entry
 * does not throw to the caller. Equality and hashing use entry time, type and data.
 */
using System;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    public abstract class NagiosLogEntryBase : ActivityData
    {
        /// <summary>
        /// Each member is a distinct power of two, from 1 (2^0) to 1048576 (2^20), so no two values
        /// coincide.
        /// </summary>
        public enum LogEntryType
        {
            RUNTIME_ERROR = 1,
            RUNTIME_WARNING = 2,
            VERIFICATION_ERROR = 4,
            VERIFICATION_WARNING = 8,
            CONFIG_ERROR = 16,
            CONFIG_WARNING = 32,
            PROCESS_INFO = 64,
            EVENT_HANDLER = 128,
            NOTIFICATION = 256,
            EXTERNAL_COMMAND = 512,
            HOST_UP = 1024,
            HOST_DOWN = 2048,
            HOST_UNREACHABLE = 4096,
            SERVICE_OK = 8192,
            SERVICE_UNKNOWN = 16384,
            SERVICE_WARNING = 32768,
            SERVICE_CRITICAL = 65536,
            PASSIVE_CHECK = 131072,
            INFO_MESSAGE = 262144,
            HOST_NOTIFICATION = 524288,
            SERVICE_NOTIFICATION = 1048576,
        }

        protected int InstanceId { get; set; }
        protected DateTime EntryTime { get; set; }
        protected LogEntryType EntryType { get; set; }
        protected string EntryData { get; set; }
        private string[] _entryData;

        /// <summary>
        /// Splits EntryData on first use and keeps the array, so EntryData must be set before any
        /// parser runs; a later change to EntryData is not seen. A null EntryData throws here, and
        /// the callers' catch blocks turn that into error text.
        /// </summary>
        private string[] EntryDataList { get { return _entryData ?? (_entryData = EntryData.Split(';')); } }

        protected string GetHostName()
        {
            try
            {
                // Takes the text between the first and second colon of the first field. For
                // "SERVICE ALERT: web01;HTTP;CRITICAL;HARD;3;Connection refused" this gives
                // "web01". If the field has no colon, index 1 is out of range and the catch
                // returns error text.
                return EntryDataList[0].Split(':')[1].Trim();
            }
            catch (Exception)
            {
                return ErrorText("Host Name");
            }
         }

        protected string GetServiceDescription()
        {
            try
            {
                // Non-service entries yield an empty string; in the example above, the second
                // field gives "HTTP".
                return IsServiceEntry ? EntryDataList[1].Trim() : string.Empty;
            }
            catch (Exception)
            {
                return ErrorText("Service Description");
            }
        }

        private bool IsServiceEntry
        {
            get
            {
                return EntryType == LogEntryType.SERVICE_OK || EntryType == LogEntryType.SERVICE_UNKNOWN ||
                       EntryType == LogEntryType.SERVICE_WARNING || EntryType == LogEntryType.SERVICE_CRITICAL ||
                       EntryType == LogEntryType.SERVICE_NOTIFICATION;
            }
        }

        protected string GetEntryText()
        {
            try
            {
                // Returns the last field, "Connection refused" in the example. An entry with no
                // semicolon returns its whole text, trimmed.
                return EntryDataList[EntryDataList.Count() - 1].Trim();
            }
            catch (Exception)
            {
                return ErrorText("Alert Text");
            }
        }

        protected string GetStateType()
        {
            try
            {
                // The third field from the end fits both layouts. The 6-field service example
                // gives index 3, "HARD", and "HOST ALERT: db01;DOWN;SOFT;1;PING CRITICAL" has 5
                // fields, giving index 2, "SOFT". With fewer than 3 fields the index is negative
                // and error text comes back.
                return EntryDataList[EntryDataList.Count() - 3].Trim().ToUpper();
            }
            catch (Exception)
            {
                return ErrorText("State Type");
            }
        }

        static string ErrorText(string outputName)
        {
            return "Error retrieving " + outputName + ".";
        }

        /// <summary>
        /// InstanceId is not part of equality.
        /// </summary>
        protected bool Equals(NagiosLogEntryBase other)
        {
            return EntryTime.Equals(other.EntryTime) && EntryType == other.EntryType && string.Equals(EntryData, other.EntryData);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact runtime type match, so a NagiosAlert and a NagiosLogEntry with the
            // same fields are never equal.
            if (obj.GetType() != GetType()) return false;
            return Equals((NagiosLogEntryBase) obj);
        }

        /// <summary>
        /// Combines the same three fields as Equals with the multiply-by-397 and XOR pattern,
        /// letting overflow wrap.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = EntryTime.GetHashCode();
                hashCode = (hashCode*397) ^ (int) EntryType;
                hashCode = (hashCode*397) ^ (EntryData != null ? EntryData.GetHashCode() : 0);
                return hashCode;
            }
        }

    }
}
