/*
 * Removes worklogs from a task on a service desk request, addressing each one by request, task and
 * worklog identifiers, and emits each worklog id after its removal.
 */
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Remove, "ServiceDeskPlusRequestTaskWorklog")]
    [OutputType(typeof(string))]
    public sealed class RemoveServiceDeskPlusRequestTaskWorklogCommand : ServiceDeskPlusCommand
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TaskId { get; set; }

        /// <summary>
        /// Only WorklogId takes pipeline input. When piped, each record binds a one-element array,
        /// while RequestId and TaskId stay fixed for the whole run.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] WorklogId { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            foreach (var worklogId in WorklogId)
            {
                domainService.RemoveRequestTaskWorklog(RequestId, TaskId, worklogId);
                WriteObject(worklogId);
            }
        }

        #endregion
    }
}
