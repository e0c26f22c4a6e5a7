/*
 * Packs the query's required values into named string inputs and checks each one with the base
 * class's validation.
 */
using System.Globalization;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent
{
    public class GetEventInputs : ActivityInputs
    {
        public GetEventInputs(string cellName, string eventClass, int queryTimeout)
        {
            SetInput("Primary Cell Name", cellName);
            SetInput("Event Class", eventClass);
            // Stored as invariant text so GetEventExecutionContext can parse it back with the same
            // culture; for example 30 becomes "30".
            SetInput("Query Timeout (seconds)", queryTimeout.ToString(CultureInfo.InvariantCulture));
        }

        public override void Validate()
        {
            ValidateRequiredOrConfigInput("Primary Cell Name");
            ValidateRequiredOrConfigInput("Event Class");
            ValidateRequiredOrConfigInput("Query Timeout (seconds)");
        }
    }
}
