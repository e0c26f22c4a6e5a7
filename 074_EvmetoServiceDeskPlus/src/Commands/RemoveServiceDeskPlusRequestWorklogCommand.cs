/*
 * Removes worklogs attached directly to a service desk request, one identifier at a time, and
 * emits each identifier once its removal returns.
 */
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Remove, "ServiceDeskPlusRequestWorklog")]
    [OutputType(typeof(string))]
    public sealed class RemoveServiceDeskPlusRequestWorklogCommand : ServiceDeskPlusCommand
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] WorklogId { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            foreach (var worklogId in WorklogId)
            {
                // A throw here stops the loop, so ids after the failing one are neither removed
                // nor written in this record.
                domainService.RemoveRequestWorklog(RequestId, worklogId);
                WriteObject(worklogId);
            }
        }

        #endregion
    }
}
