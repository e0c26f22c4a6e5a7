/*
 * Exposes, for each cmdlet, the input or output field lists that the metadata defines, keyed by
 * cmdlet name strings. Every property is evaluated on each read, calling GetInputs or GetOutputs
 * again. Each reaches the metadata through the base class, which throws if it was never loaded.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

namespace Evmeto.DalnoVik.Common
{
    public class DalnoVikProvider : DalnoVikProviderBase, IDalnoVikProvider
    {
        public DalnoVikProvider(IDalnoVikService service) : base(service)
        {
        }

        /// <summary>
        /// Public view of the base's metadata, carrying the same initialization check.
        /// </summary>
        public DalnoVikMetadata Metadata => DalnoVikMetadata;

        /// <summary>
        /// The string must match a command name in the metadata configuration exactly as written,
        /// so renaming it on one side only breaks the lookup.
        /// </summary>
        public IList<InputInfo> CloseRequestInputs => Metadata.GetInputs("Close-DalnoVikRequest");

        public IList<InputInfo> CompleteActionInputs => Metadata.GetInputs("Complete-DalnoVikAction");

        public IList<InputInfo> NewActionInputs => Metadata.GetInputs("New-DalnoVikAction");

        public IList<InputInfo> NewRequestInputs => Metadata.GetInputs("New-DalnoVikRequest");

        public IList<InputInfo> ResumeRequestInputs => Metadata.GetInputs("Resume-DalnoVikRequest");

        public IList<InputInfo> SetActionInputs => Metadata.GetInputs("Set-DalnoVikAction");

        public IList<InputInfo> SetRequestInputs => Metadata.GetInputs("Set-DalnoVikRequest");

        public IList<InputInfo> SuspendRequestInputs => Metadata.GetInputs("Suspend-DalnoVikRequest");


        public IList<OutputInfo> GetActionOutputs => Metadata.GetOutputs("Get-DalnoVikAction");

        public IList<OutputInfo> GetDepartmentOutputs => Metadata.GetOutputs("Get-DalnoVikDepartment");

        public IList<OutputInfo> GetEmployeeOutputs => Metadata.GetOutputs("Get-DalnoVikEmployee");

        public IList<OutputInfo> GetLocationOutputs => Metadata.GetOutputs("Get-DalnoVikLocation");

        public IList<OutputInfo> GetRequestOutputs => Metadata.GetOutputs("Get-DalnoVikRequest");

        public IList<OutputInfo> GetRequestCatalogOutputs => Metadata.GetOutputs("Get-DalnoVikRequestCatalog");
    }
}
