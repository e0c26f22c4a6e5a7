/*
 * Holds one field mapping of a transform map, from a source field to a target field, with a date
 * format and a coalesce flag. ToString renders it as, for example, "imp.a => inc.b".
 */
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class TransformEntry
    {
        public string Map { get; set; }

        public string SourceTable { get; set; }

        public string SourceField { get; set; }

        public string TargetTable { get; set; }

        public string TargetField { get; set; }

        public string DateTimeFormat { get; set; }

        public bool Coalesce { get; set; }

        public override string ToString()
        {
            return "{0}.{1} => {2}.{3}".FormatWith(SourceTable, SourceField, TargetTable, TargetField);
        }
    }
}
