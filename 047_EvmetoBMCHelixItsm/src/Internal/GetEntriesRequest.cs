/*
 * Collects the settings for an entry search on one form: query, filters, paging, sort field and
 * direction, requested fields and output naming. By default the order is descending, output uses
 * field names and the field list is empty, while paging and query stay unset.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public class GetEntriesRequest
    {
        public GetEntriesRequest(string form)
        {
            Form = Ensure.String.IsNotNullOrEmpty(form, nameof(form));
            Fields = new List<string>();
            IsAscending = false;
            OutputOptions = OutputOptions.FieldName;
        }

        public string Form { get; }

        public string Query { get; set; }

        public int? Limit { get; set; }

        public int? Offset { get; set; }

        public string Sort { get; set; }

        public bool IsAscending { get; set; }

        public PSObject[] Filters { get; set; }

        public List<string> Fields { get; }

        public OutputOptions OutputOptions { get; set; }
    }
}
