/*
 * Plain data shapes for starting a runbook job and for reading back its instances and parameters.
 * Constructors taking SCOService objects turn each Guid into its lowercase hyphenated "D" string,
 * and JsonProperty("Id") maps JSON Id onto each class's own ID property. So the same shapes can be
 * filled either from the legacy service types or from JSON, with IDs always held as strings.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    public class NewJobData
    {
        public string RunbookId { get; set; }
        /// <summary>
        /// A list, so more than one runbook server can be named for the new job.
        /// </summary>
        public List<string> RunbookServers { get; set; }
        /// <summary>
        /// Each entry pairs a parameter name with a value of any type.
        /// </summary>
        public List<RunbookParameterValue> Parameters { get; set; }

        // Not user-settable, used for returning the status of the job once StartRunbook has been called
        public string Status { get; set; }
    }

    public class RunbookParameterValue
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class RunbookInstanceData
    {
        public RunbookInstanceData() 
        { 
        }

        /// <summary>
        /// Copies each field from the legacy instance, with every ID written in the form 8-4-4-4-12
        /// hex digits.
        /// </summary>
        public RunbookInstanceData(SCOService.RunbookInstance instance)
        {
            // The legacy service gives UTC clock times with no zone, so they are labelled UTC.
            CreationTimeUtc = DateTime.SpecifyKind(instance.CreationTime, DateTimeKind.Utc);
            RunbookInstanceId = instance.Id.ToString("D");
            RunbookId = instance.RunbookId.ToString("D");
            JobId = instance.JobId.ToString("D");
            RunbookServerId = instance.RunbookServerId.ToString("D");
            Status = instance.Status;
        }

        /// <summary>
        /// Computed on each read from CreationTimeUtc, so the same instance gives different values
        /// on machines in different time zones.
        /// </summary>
        public System.DateTime CreationTimeLocal { get { return this.CreationTimeUtc.LocalDateTime; } }

        [Newtonsoft.Json.JsonProperty("CreationTime")]
        public System.DateTimeOffset CreationTimeUtc { get; set; }

        [Newtonsoft.Json.JsonProperty("Id")]
        public string RunbookInstanceId { get; set; }

        public string RunbookId { get; set; }
        public string JobId { get; set; }
        public string RunbookServerId { get; set; }
        public string Status { get; set; }
    }

    public class RunbookInstanceParameterData
    {
        public RunbookInstanceParameterData()
        {
        }

        /// <summary>
        /// Copies the fields one to one, converting the three Guid IDs to strings.
        /// </summary>
        public RunbookInstanceParameterData(SCOService.RunbookInstanceParameter instanceParameter)
        {
            Id= instanceParameter.Id.ToString("D");
            RunbookInstanceId = instanceParameter.RunbookInstanceId.ToString("D");
            RunbookParameterId = instanceParameter.RunbookParameterId.ToString("D");
            Name = instanceParameter.Name;
            Value = instanceParameter.Value;
            GroupId = instanceParameter.GroupId;
            Direction = instanceParameter.Direction;
        }

        public string Id { get; set; }
        public string RunbookInstanceId { get; set; }
        public string RunbookParameterId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Nullable, so a parameter without a group keeps null rather than zero.
        /// </summary>
        public int? GroupId { get; set; }
        public string Direction { get; set; }
    }

    public class RunbookParameterData
    {
        public RunbookParameterData()
        {
        }

        /// <summary>
        /// Converts the parameter and runbook Guids to strings; direction, name and type are copied
        /// unchanged.
        /// </summary>
        public RunbookParameterData(SCOService.RunbookParameter parameter)
        {
            Direction = parameter.Direction;
            RunbookParameterId = parameter.Id.ToString("D");
            Name = parameter.Name;
            RunbookId = parameter.RunbookId.ToString("D");
            Type = parameter.Type;
        }

        [Newtonsoft.Json.JsonProperty("Id")]
        public string RunbookParameterId { get; set; }
        public string Direction { get; set; }
        public string Name { get; set; }
        public string RunbookId { get; set; }
        public string Type { get; set; }
    }
}
