/*
 * Updates worklogs belonging to a task of a service desk request, applying one set of field values
 * to each worklog id and streaming the updated worklogs to output.
 */
using System.Collections;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

using static Evmeto.IntegrationModule.Common.Extensions.HashtableExtensions;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Set, "ServiceDeskPlusRequestTaskWorklog")]
    [OutputType(typeof(PSObject))]
    public sealed class SetServiceDeskPlusRequestTaskWorklogCommand : ServiceDeskPlusCommand
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TaskId { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] WorklogId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            // The case-insensitive dictionary is created once per record and shared by every
            // worklog update in it.
            var values = Values.ToDictionary<string, object>(comparer: System.StringComparer.OrdinalIgnoreCase);
            // Nothing is sent until WriteObject enumerates this lazy query, and then each worklog
            // is updated and written in turn.
            var result = WorklogId.Select(x => domainService.UpdateRequestTaskWorklog(RequestId, TaskId, x, values));
            WriteObject(result, true);
        }

        #endregion
    }
}
