/*
 * Gathers every input that is neither required by the concrete activity nor a connection setting
 * into an ActivityInputs of strings, for activities that accept arbitrary extra fields.
 */
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    public abstract class ActivityWithOptionalInputs : ActivityBase
    {
        protected ActivityInputs BuildOptionalInputs(IActivityRequest request)
        {
            var optionalInputs = new ActivityInputs();
            foreach (var name in request.Inputs.Names)
            {
                if (IsOptionalInput(name))
                {
                    // Values are read as strings; a null value becomes an empty string rather than
                    // being dropped.
                    optionalInputs.SetInput(name, GetInputValueAsString(name, request));
                }
            }

            return optionalInputs;
        }

        protected bool IsOptionalInput(string inputName)
        {
            return !IsRequiredInput(inputName) && !IsConfigInput(inputName);
        }

        protected abstract bool IsRequiredInput(string inputName);
    }
}
