/*
 * Carries one Orchestrator event both as activity output and as filter metadata. Each property
 * pairs a published name and its filter relations with an ApiFilter that gives the service-side
 * field name and type. Instances come either from a legacy Event, through the converting
 * constructor, or from the parameterless constructor with properties set afterwards; there,
 * JsonProperty maps the service's CreationTime and Id names onto these properties.
 */
using Evmeto.IntegrationPack.RunbookManagement.SCOService;
using System;
using Evmeto.IntegrationPack.RunbookManagement.Service;
using Newtonsoft.Json;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    [ActivityData]
    public class EventData : ActivityDataBase
    {
        public EventData(Event @event)
        {
            // The legacy service gives UTC clock times with no zone, so they are labelled UTC.
            CreationTimeUtc = DateTime.SpecifyKind(@event.CreationTime, DateTimeKind.Utc);
            Description = @event.Description;
            // Guids are stored as strings in the hyphenated "D" form: 32 hex digits grouped
            // 8-4-4-4-12, without braces.
            EventId = @event.Id.ToString("D");
            SourceId = @event.SourceId.ToString("D");
            SourceName = @event.SourceName;
            Summary = @event.Summary;
            Type = @event.Type;
        }

        public EventData()
        {
        }

        [ActivityOutput("Created", "The date and time that the event was created")]
        [ActivityFilter("Created", Relations = DateTimeFilterRelations)]
        [ApiFilter("CreationTime", Filter.Type.DateTime)]
        public DateTime CreationTimeLocal => CreationTimeUtc.LocalDateTime;

        [JsonProperty("CreationTime")]
        public DateTimeOffset CreationTimeUtc
        {
            get; set;
        }

        [ActivityOutput("Details", "Detailed text included in the event")]
        [ActivityFilter("Details", Relations = StringFilterRelations)]
        [ApiFilter("Description", Filter.Type.String)]
        public string Description
        {
            get; set;
        }

        [ActivityOutput("Event ID", "The unique ID of the event")]
        [ActivityFilter("Event ID", Relations = IdFilterRelations)]
        [ApiFilter("Id", Filter.Type.Guid)]
        [JsonProperty("Id")]
        public string EventId
        {
            get; set;
        }

        [ActivityOutput("Source ID", "The unique ID for the source of the event")]
        [ActivityFilter("Source ID", Relations = IdFilterRelations)]
        [ApiFilter("SourceId", Filter.Type.Guid)]
        public string SourceId
        {
            get; set;
        }

        [ActivityOutput("Source Name", "Name of the source of the event")]
        [ActivityFilter("Source Name", Relations = StringFilterRelations)]
        [ApiFilter("SourceName", Filter.Type.String)]
        public string SourceName
        {
            get; set;
        }

        [ActivityOutput("Summary", "Summary of the event")]
        [ActivityFilter("Summary", Relations = StringFilterRelations)]
        [ApiFilter("Summary", Filter.Type.String)]
        public string Summary
        {
            get; set;
        }

        [ActivityOutput("Event Type", "Type of event")]
        [ActivityFilter("Event Type", Options = "Information,Warning,Error", Relations = StringFilterRelations)]
        [ApiFilter("Type", Filter.Type.String)]
        public string Type
        {
            get; set;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ApiFilterAttribute : Attribute
    {
        public ApiFilterAttribute(string name, Filter.Type type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public Filter.Type Type { get; }
    }
}
