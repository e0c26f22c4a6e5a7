/*
 * Returns the output and warnings of a PowerShell call from PsGatewayBase to its callers, as
 * read-only accessors over the collections passed in.
 */
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public class PsResponse
    {
        private readonly ICollection<PSObject> _result;
        private readonly ICollection<WarningRecord> _warnings;

        public PsResponse(ICollection<PSObject> result, ICollection<WarningRecord> warnings)
        {
            _result = result;
            _warnings = warnings;
        }

        /// <summary>
        /// This overload leaves Warnings null.
        /// </summary>
        public PsResponse(ICollection<PSObject> result)
            : this(result, null)
        {
        }

        public ICollection<PSObject> Result => _result;

        public ICollection<WarningRecord> Warnings => _warnings;
    }
}
