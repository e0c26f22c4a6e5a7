/*
 * Lists the per-command field descriptions a provider exposes. Input lists describe the fields a
 * write command accepts and drive the mapping of Values hashtables. Output lists describe the
 * fields a read command returns and shape its PSObjects. Metadata resolves user-facing field names
 * for field lists, sorting and filters.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DalnoVik.Common
{
    public interface IDalnoVikProvider
    {
        /// <summary>
        /// Passed to the field-name helpers and the filter builder, which look names up by command
        /// name.
        /// </summary>
        DalnoVikMetadata Metadata { get; }
        IList<InputInfo> CloseRequestInputs { get; }
        IList<InputInfo> CompleteActionInputs { get; }
        IList<InputInfo> NewActionInputs { get; }
        IList<InputInfo> NewRequestInputs { get; }
        IList<InputInfo> ResumeRequestInputs { get; }
        IList<InputInfo> SetActionInputs { get; }
        IList<InputInfo> SetRequestInputs { get; }
        IList<InputInfo> SuspendRequestInputs { get; }
        IList<OutputInfo> GetActionOutputs { get; }
        IList<OutputInfo> GetDepartmentOutputs { get; }
        IList<OutputInfo> GetEmployeeOutputs { get; }
        IList<OutputInfo> GetLocationOutputs { get; }
        /// <summary>
        /// Shapes Get-DalnoVikRequest output and provides its default field list.
        /// </summary>
        IList<OutputInfo> GetRequestOutputs { get; }
        IList<OutputInfo> GetRequestCatalogOutputs { get; }
    }
}
