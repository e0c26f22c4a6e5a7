/*
 * Implements the Close-ServiceDeskPlusRequest cmdlet, which closes ServiceDesk Plus requests given
 * either as ID strings or as piped request objects. The closure options are gathered once into a
 * ClosureInfo and passed with each input to the domain service's CloseRequest. Each returned
 * result goes to the pipeline as its own item.
 */
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Close, "ServiceDeskPlusRequest", DefaultParameterSetName = "InputObject")]
    [OutputType(typeof(PSObject))]
    public sealed class CloseServiceDeskPlusRequestCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// Bound in both parameter sets, like the other closure options; its presence is carried
        /// into ClosureInfo as IsResolutionAcknowledged.
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        public SwitchParameter Acknowledged { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string ClosureCode { get; set; }


        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string ClosureComments { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        public SwitchParameter FirstCallResolution { get; set; }


        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string RequesterComments { get; set; }

        /// <summary>
        /// Supplying RequestId selects this set, and each string is closed as a separate request.
        /// </summary>
        [Parameter(ParameterSetName = "RequestId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] RequestId { get; set; }

        /// <summary>
        /// InputObject is the default set, so binding requires this parameter unless RequestId is
        /// given.
        /// </summary>
        [Parameter(
            ParameterSetName = "InputObject",
            Mandatory = true,
            Position = 1,
            ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        private protected override void ExecuteCommand(IDomainService domainService)
        {
            // Built once before branching, so every request closed in this call receives the same
            // ClosureInfo instance.
            var closureInfo = this.GetClosureInfo();

            if (ParameterSetName == "RequestId")
            {
                // Select is deferred: CloseRequest runs for each ID only as WriteObject enumerates
                // the sequence, so a failure partway leaves earlier results already written.
                var retVal = RequestId
                    .Select(x => domainService.CloseRequest(x, closureInfo));

                this.WriteObject(retVal, enumerateCollection: true);
            }
            else
            {
                var requests = InputObject
                    .Select(x => domainService.CloseRequest(x, closureInfo));

                this.WriteObject(requests, enumerateCollection: true);
            }
        }
        /// <summary>
        /// Options not supplied stay null, and absent switches convert to false.
        /// </summary>
        private ClosureInfo GetClosureInfo()
        {
            return new ClosureInfo()
            {
                ClosureCode = this.ClosureCode,
                ClosureComments = this.ClosureComments,
                RequesterComments = this.RequesterComments,
                IsResolutionAcknowledged = this.Acknowledged,
                IsFirstCallResolution = this.FirstCallResolution
            };
        }
    }
}
