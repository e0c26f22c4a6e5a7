/*
 * Puts service desk requests on hold, by identifier or by request object. One OnHoldSchedulerInfo
 * is built from the optional ScheduledTime, Comments, ChangeToStatus and HeldBy parameters and is
 * shared by every request in the call. The results returned by the domain service are written to
 * output as they are produced.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Set, "ServiceDeskPlusRequestOnHold", DefaultParameterSetName = _parameterSetNameInputObject)]
    [OutputType(typeof(PSObject))]
    public sealed class SetServiceDeskPlusOnHoldCommand : ServiceDeskPlusCommand
    {
        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = false)]
        [Parameter(ParameterSetName = _parameterSetNameRequestId, Mandatory = false)]
        public DateTimeOffset ScheduledTime { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = false)]
        [Parameter(ParameterSetName = _parameterSetNameRequestId, Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Comments { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = false)]
        [Parameter(ParameterSetName = _parameterSetNameRequestId, Mandatory = false)]
        public string ChangeToStatus { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = false)]
        [Parameter(ParameterSetName = _parameterSetNameRequestId, Mandatory = false)]
        public object HeldBy { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameRequestId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] RequestId { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true, Position = _mandatoryPosition, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            var onHoldScheduler = GetOnHoldScheduler();

            if (ParameterSetName == _parameterSetNameRequestId)
            {
                // Select is lazy, so the domain calls run while WriteObject enumerates the
                // sequence. Each result is emitted right after its request is put on hold, and a
                // failure stops the remaining ones.
                var result = RequestId.Select(x => domainService.PutRequestOnHold(x, onHoldScheduler));
                WriteObject(result, true);
            }
            else
            {
                var result = InputObject.Select(x => domainService.PutRequestOnHold(x, onHoldScheduler));
                WriteObject(result, true);
            }
        }

        #endregion

        /// <summary>
        /// The scheduler is built once before branching, so all requests in this record get the
        /// same settings.
        /// </summary>
        private OnHoldSchedulerInfo GetOnHoldScheduler()
        {
            var onHoldSchedulerInfo = new OnHoldSchedulerInfo
            {
                ScheduledTime  = ScheduledTime,
                Comments = Comments,
                ChangeToStatus = ChangeToStatus,
                HeldBy         = HeldBy
            };

            return onHoldSchedulerInfo;
        }
    }
}
