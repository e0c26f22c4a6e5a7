/*
 * Common shape of a field definition returned by the service: identity, labels, timestamps, type,
 * workspace, choices and nested fields. TicketField and ProblemField derive from it and add their
 * own properties.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class FreshserviceField
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public string Description { get; set; }
        public string FieldType { get; set; }
        public string WorkspaceId { get; set; }

        public List<FieldChoice> Choices { get; set; }
        public List<NestedField> NestedFields { get; set; }

        public bool RequiredForClosure { get; set; }
        public bool DefaultField { get; set; }
    }
}
