/*
 * Updates worklogs on a service desk request directly, applying the same field values to each
 * worklog id and streaming the results.
 */
using System.Collections;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

using static Evmeto.IntegrationModule.Common.Extensions.HashtableExtensions;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Set, "ServiceDeskPlusRequestWorklog")]
    [OutputType(typeof(PSObject))]
    public sealed class SetServiceDeskPlusRequestWorklogCommand : ServiceDeskPlusCommand
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] WorklogId { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            // Keys are compared with OrdinalIgnoreCase, so differently cased field names in Values
            // resolve to the same entry.
            var values = Values.ToDictionary<string, object>(comparer: System.StringComparer.OrdinalIgnoreCase);
            // Updates run lazily during WriteObject enumeration, one worklog at a time in input
            // order.
            var result = WorklogId.Select(x => domainService.UpdateRequestWorklog(RequestId, x, values));
            WriteObject(result, true);
        }

        #endregion
    }
}
