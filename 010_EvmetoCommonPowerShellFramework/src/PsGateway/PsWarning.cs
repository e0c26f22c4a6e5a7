/*
 * Exposes the message of a PowerShell WarningRecord through IPsWarning. The record itself is
 * reachable only from derived classes.
 */
using System.Management.Automation;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    public class PsWarning : IPsWarning
    {
        public PsWarning(WarningRecord warningRec)
        {
            WarningRecord = warningRec;
        }

        public string Message
        {
            get { return WarningRecord.Message; }
        }

        protected WarningRecord WarningRecord { get; private set; }
    }
}
